/*
 * One chat bubble. setChatData stores the message, sets the avatar, records whether the local
 * player sent it and lays out the text. The height it reports to the panel for stacking is the
 * text's preferred height, but never less than 80.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class ChatItemHolder : MonoBehaviour {
    public RectTransform headRoot;
    public Image profileImage;

    public Text msg;

    private ChatData chatdata;
    private float height;
    private bool _isMySaid;

    public void setChatData(ChatData data,Sprite img)
    {
        chatdata = data;
        profileImage.sprite = img;
        _isMySaid = data.playerid == ZBTexasPokeGame.getInstance().player.getId();
        updateView();
    }

    public void updateSprite(Sprite sprite)
    {
        profileImage.sprite = sprite;
    }

    private void updateView()
    {
        msg.text = chatdata.said;
        RectTransform myTransform = msg.GetComponent<RectTransform>();
        // The text rect takes the text's preferred height, so long messages wrap into a taller
        // bubble.
        myTransform.sizeDelta = new Vector2(myTransform.sizeDelta.x, msg.preferredHeight);
        // A one-line text with preferred height 40 reports 80; one of 200 reports 200.
        height = Mathf.Max(msg.preferredHeight, 80f);
        // Own messages keep the prefab layout; the other side's are anchored top-left with the
        // avatar at x 75 and the text at x 361, aligned left.
        if (!isMySaid())
        {
            headRoot.anchorMax = new Vector2(0f, 1f);
            headRoot.anchorMin = new Vector2(0f, 1f);
            headRoot.anchoredPosition = new Vector2(75f, headRoot.anchoredPosition.y);

            myTransform.anchorMax = new Vector2(0f, 1f);
            myTransform.anchorMin = new Vector2(0f, 1f);
            myTransform.anchoredPosition = new Vector2(361f, myTransform.anchoredPosition.y);
            msg.alignment = TextAnchor.UpperLeft;
        }

    }

    private bool isDivider()
    {
        return profileImage == null;
    }

    public float getHeight()
    {
        return height;
    }

    public bool isMySaid()
    {
        return _isMySaid;
    }
}
