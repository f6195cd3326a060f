/*
 * Sets an optional button caption and, on tap, raises FeedBackEvent once, clears its subscribers
 * and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTViewHandler : MesViewHandler {

    public Text FeedbackbuttonTitle;
    public event ButtonDelegate FeedBackEvent;

    public string Feedback
    {
        set
        {
            if (FeedbackbuttonTitle != null)
            {
                FeedbackbuttonTitle.text = value;
            }
        }
    }

    public void FeedBackTap()
    {
        if (FeedBackEvent != null)
        {
            FeedBackEvent();
            FeedBackEvent = null;
        }

        Destroy(this.gameObject);
    }
}
