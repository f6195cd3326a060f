/*
 * A message dialog whose text and background are set through write-only properties; callers
 * subscribe to OKEvent or CancelEvent. OKPress or CancelPress runs the matching handlers once,
 * then destroys the dialog's GameObject.
 */
using UnityEngine.UI;
using UnityEngine;


public class MesViewHandler : MonoBehaviour
{
    public Text title;
    public Text detail;
    public Text OkbuttonTitle;
    public Text CancelbuttonTitle;
    public Image background;

    public delegate void ButtonDelegate();
    public event ButtonDelegate OKEvent;
    public event ButtonDelegate CancelEvent;

    public string Title
    {
        set
        {
            // Each setter does nothing when its UI reference is unassigned, so unused Text or
            // Image fields may stay empty.
            if (title != null)
                title.text = value;
        }
    }

    public string Detail
    {
        set
        {
            if (detail != null)
                detail.text = value;
        }
    }

    public string OkText
    {
        set
        {
            if (OkbuttonTitle != null)
                OkbuttonTitle.text = value;
        }
    }

    public string CancelText
    {
        set
        {
            if (CancelbuttonTitle != null)
                CancelbuttonTitle.text = value;
        }
    }

    public Sprite BGSprite
    {
        set
        {
            if (background != null)
            {
                background.sprite = value;
            }
        }
    }

    public void OKPress()
    {
        if (OKEvent != null)
        {
            OKEvent();
            // Clearing after invoking stops a second press from rerunning handlers before the
            // deferred Destroy takes effect.
            OKEvent = null;

        }
        // Runs even with no subscribers, so every press closes the dialog.
        Destroy(gameObject);
    }

    public void CancelPress()
    {
        if (CancelEvent != null)
        {
            CancelEvent();
            CancelEvent = null;
        }
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        OKEvent = null;
        CancelEvent = null;
    }

}
