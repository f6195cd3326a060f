/*
 * A dialog with a title, a message and one to three buttons. Callers fill in the texts through the
 * setters; the two- and three-button overloads activate the extra buttons and spread them across
 * the width by horizontal anchors. Any button press plays a click sound, passes its index to
 * onButton and then destroys the dialog. A background click also destroys it unless
 * setDontCloseOnClickBg was called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleAlertDialog : MonoBehaviour
{
    public Text title;
    public Text msg;
    public Button button;

    public Button negativeBtn;
    public Button cancelBtn;

    /// <summary>
    /// May stay null; onDialogButton checks for this before invoking it.
    /// </summary>
    public OnButton onButton;

    public delegate void OnButton(int btnidx);

    /// <summary>
    /// False by default, so a background click closes the dialog until setDontCloseOnClickBg is
    /// called.
    /// </summary>
    bool dontCloseOnClickBg;
    public void setTitle(string content)
    {
        title.text = content;
    }

    public void setMsg(string content)
    {
        msg.text = content;
    }

    public void setPositive(string text)
    {
        Text txt = button.GetComponentInChildren<Text>();
        txt.text = text;
    }

    public void setButtons(string positive, string negative)
    {
        Text txt = button.GetComponentInChildren<Text>();
        txt.text = positive;
        RectTransform rect = button.GetComponent<RectTransform>();
        // Equal x anchors pin the button's position to a point one third of the way across. Both y
        // anchors take the previous anchorMin.y.
        rect.anchorMin = new Vector2(0.33f, rect.anchorMin.y);
        rect.anchorMax = new Vector2(0.33f, rect.anchorMin.y);

        Text negativetxt = negativeBtn.GetComponentInChildren<Text>();
        negativetxt.text = negative;
        // The negative button is activated here so it appears alongside the repositioned positive
        // button.
        negativeBtn.gameObject.SetActive(true);
        rect = negativeBtn.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.66f, rect.anchorMin.y);
        rect.anchorMax = new Vector2(0.66f, rect.anchorMin.y);
    }

    public void setButtons(string positive, string negative, string cancel)
    {
        Text txt = button.GetComponentInChildren<Text>();
        txt.text = positive;
        RectTransform rect = button.GetComponent<RectTransform>();
        // With three buttons, the anchors go to the quarter points 0.25, 0.5 and 0.75.
        rect.anchorMin = new Vector2(0.25f, rect.anchorMin.y);
        rect.anchorMax = new Vector2(0.25f, rect.anchorMin.y);

        Text negativetxt = negativeBtn.GetComponentInChildren<Text>();
        negativetxt.text = negative;
        negativeBtn.gameObject.SetActive(true);
        rect = negativeBtn.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.5f, rect.anchorMin.y);
        rect.anchorMax = new Vector2(0.5f, rect.anchorMin.y);

        Text canceltxt = cancelBtn.GetComponentInChildren<Text>();
        canceltxt.text = cancel;
        cancelBtn.gameObject.SetActive(true);
        rect = cancelBtn.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.75f, rect.anchorMin.y);
        rect.anchorMax = new Vector2(0.75f, rect.anchorMin.y);
    }

    /// <summary>
    /// The order is sound, then callback, then close. The callback still sees a live dialog,
    /// because Destroy only takes effect after the current frame's update.
    /// </summary>
    public void onDialogButton(int idx)
    {
        ZBTexasPoker.ZBTexasPokeGame.getInstance().getSoundManager().playButtonHitSound();
        if (onButton != null)
        {
            onButton(idx);
        }
        close();
    }

    public void setDontCloseOnClickBg()
    {
        dontCloseOnClickBg = true;
    }

    public void onClickBg()
    {
        if(dontCloseOnClickBg)
        {
            return;
        }
        close();
    }

    public void close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The title and message are set before parenting. SetParent with false keeps the local
    /// transform values, so the dialog sits at its parent's origin.
    /// </summary>
    public static SimpleAlertDialog createAndAdd(SimpleAlertDialog prefab, Transform parent, string title, string msg)
    {
        SimpleAlertDialog dialog = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        dialog.setTitle(title);
        dialog.setMsg(msg);
        dialog.transform.SetParent(parent, false);
        return dialog;
    }
}
