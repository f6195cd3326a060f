/*
 * The chat panel for a conversation with one player. setChatTarget has to run before the panel is
 * enabled: it sets the name and online status and rebuilds the message rows from the game's stored
 * history. OnEnable subscribes to the new-chat event and loads both avatars asynchronously,
 * patching the existing rows as each one arrives; OnDisable unsubscribes. Rows are stacked through
 * their anchored y, and the content height is kept equal to the sum of the row heights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class ChatInfoHolder : MonoBehaviour {
    public Image profileImage;
    public Text friendName;
    public Text online;
    public Transform chatContent;
    public InputField chatInput;
    public ChatItemHolder chatItemPrefab;

    private Sprite targetSprite;
    private Sprite mySprite;
    /// <summary>
    /// Rows in the order they were created, used for shifting and for avatar updates.
    /// </summary>
    private List<ChatItemHolder> chatHistory;

    private PlayerData chatTarget;

    private void OnEnable()
    {
        ZBTexasPokeGame.getInstance().onChatListAdded += onChatListAdded;

        if (targetSprite == null)
        {
            StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(chatTarget.getProfileImage(), (sprite) =>
            {
                targetSprite = sprite;
                profileImage.sprite = sprite;
                updateSprite(true);
            }));
        }

        if (mySprite == null)
        {
            StartCoroutine(ZBTexasPokeGame.loadSpriteFromString(ZBTexasPokeGame.getInstance().player.getProfileImage(), (sprite) =>
            {
                mySprite = sprite;
                updateSprite(false);
            }));
        }
    }

    private void OnDisable()
    {
        ZBTexasPokeGame instance = ZBTexasPokeGame.getInstance();
        if (instance != null)
        {
            instance.onChatListAdded -= onChatListAdded;
        }
    }

    public void setChatTarget(PlayerData pdata)
    {
        chatTarget = pdata;
        updateView();
    }

    private void updateView()
    {
        // Clearing both sprites makes the next OnEnable reload the avatars for the new target;
        // rows built meanwhile get null sprites until the loads finish.
        targetSprite = null;
        mySprite = null;
        friendName.text = chatTarget.getName();
        // A negative lastOnline counts as online.
        online.text = chatTarget.basicInfo.lastOnline < 0 ? Language.LanguageService.Instance.GetStringByKey("Home.Feiends.Online", "Online"):Language.LanguageService.Instance.GetStringByKey("Home.Feiends.Offline", "Offline");
        createChatList();
    }

    private void createChatList()
    {
        if (chatHistory != null)
        {
            foreach (ChatItemHolder item in chatHistory)
            {
                Destroy(item.gameObject);
            }
            chatHistory.Clear();
        }
        else
        {
            chatHistory = new List<ChatItemHolder>();
        }

        List<ChatData> chatdatalist = ZBTexasPokeGame.getInstance().getChatWith(chatTarget);

        float height = 0f;

        // Walking the list backwards, each row's y is the running total including its own height:
        // with heights 80 and 120, the last entry sits at 80 and the first at 200.
        for (int i = chatdatalist.Count - 1; i >= 0; i--)
        {
            ChatItemHolder newitem = Instantiate(chatItemPrefab, Vector3.zero, Quaternion.identity);
            newitem.setChatData(chatdatalist[i], chatdatalist[i].playerid == ZBTexasPokeGame.getInstance().player.getId()? mySprite : targetSprite);

            RectTransform myTransform = newitem.GetComponent<RectTransform>();
            height += newitem.getHeight();
            myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, height);
            chatHistory.Add(newitem);
            newitem.transform.SetParent(chatContent, false);
        }

        RectTransform chatTransform = chatContent.GetComponent<RectTransform>();
        chatTransform.sizeDelta = new Vector2(0, height);
        // Resets the content offset to zero after the resize.
        chatTransform.anchoredPosition = new Vector2(chatTransform.anchoredPosition.x, 0);
    }

    /// <summary>
    /// A new message with the chat target goes to the bottom at its own height and every existing item shifts up by that
    /// height.
    /// </summary>
    public void onChatListAdded(int type, ChatData chat)
    {
        // Messages that neither come from nor go to the target are ignored. A new 100-unit row
        // sits at y 100, a row that was at 80 moves to 180, and the content grows by 100.
        if (chat.playerid != chatTarget.getId() && chat.to != chatTarget.getId()) return;
        ChatItemHolder newitem = Instantiate(chatItemPrefab, Vector3.zero, Quaternion.identity);
        newitem.setChatData(chat, chat.playerid == ZBTexasPokeGame.getInstance().player.getId() ? mySprite : targetSprite);
        RectTransform myTransform = newitem.GetComponent<RectTransform>();
        float height = newitem.getHeight();
        myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, height);
        newitem.transform.SetParent(chatContent, false);

        for (int i = 0; i < chatHistory.Count; i++)
        {
           
            myTransform = chatHistory[i].GetComponent<RectTransform>();
            print(myTransform.anchoredPosition);
            myTransform.anchoredPosition = new Vector2(myTransform.anchoredPosition.x, (myTransform.anchoredPosition.y + height));
        }

        chatHistory.Add(newitem);
        RectTransform chatTransform = chatContent.GetComponent<RectTransform>();
        chatTransform.sizeDelta = new Vector2(0, chatTransform.sizeDelta.y + height);
    }

    /// <summary>
    /// Every row is reassigned by sender, so either avatar load can call this; a sprite that has
    /// not loaded yet stays null on its rows.
    /// </summary>
    private void updateSprite(bool tarteSprite)
    {
        for (int i = 0; i < chatHistory.Count; i++)
        {
            if (chatHistory[i].isMySaid())
            {
                chatHistory[i].updateSprite(mySprite);
            }else
            {
                chatHistory[i].updateSprite(targetSprite);
            }
        }
    }

    /// <summary>
    /// Angle brackets and newlines are removed before sending, so "&lt;b&gt;hi&lt;/b&gt;" goes out
    /// as "bhi/b"; the input is then cleared.
    /// </summary>
    public void sendMsg(string text)
    {
        text = text.Replace("<", string.Empty);
        text = text.Replace(">", string.Empty);
        text = text.Replace("\n", string.Empty);
        ZBTexasPokeGame.getInstance().sendChat(chatTarget.getId(),text);
        chatInput.text = string.Empty;
    }
}
