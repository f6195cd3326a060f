/*
 * Shows a progress number that pops up and fades away each time progress is set, using DOTween to
 * scale this object's RectTransform and fade its Image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class L2BonusIndicator : MonoBehaviour {

    RectTransform rect;
    Image image;

    public Text progressText;
    int _progress;

    public int progress
    {
        set {
            _progress = value;
            progressText.text = value.ToString();
            Sequence mySquence = DOTween.Sequence();
            // Covers a set before Start ran: fetches the components and starts the image fully
            // transparent so the fade-in begins from zero.
            if (rect == null)
            {
                rect = GetComponent<RectTransform>();
                image = GetComponent<Image>();
                Color c = image.color;
                c.a = 0;
                image.color = c;

            }
            image.DOFade(1, 0.3f);
            // The fade-out waits 1.3 s, which is the 0.3 s fade-in plus a 1 s hold.
            image.DOFade(0, 0.3f).SetDelay(1.3f);
            // Grows the panel to full size in 0.3 s with overshoot, holds 1 s, then shrinks it to
            // zero in 0.3 s, in step with the fades.
            mySquence.Append(

                rect.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack)

            );
            mySquence.Append(
                rect.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).SetDelay(1f)

            );
        }
    }

	// Use this for initialization
	void Start ()
    {

        rect = GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }
}
