/*
 * One-shot banner that slides down to y -40, waits 3.5 seconds, slides back up and then destroys
 * its GameObject. onClose cuts the wait short.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TopMessagePanel : MonoBehaviour
{
	public Text text;

	public RectTransform trans;

	public Sprite bgImg;

	public Image image;

	private void Start ()
	{
	}

	public void setMessage (string message)
	{
		text.text = message;
	}

	public void setBgImage(bool hasImage)
	{
		if (hasImage)
		{
			image.sprite = bgImg;
			image.color = Color.white;
		}
		else
		{
			image.sprite = null;
			// Without the image, a plain dark grey background is used.
			image.color = new Color (0x3F / 255.0f, 0x3F / 255.0f, 0x3F / 255.0f);
		}
	}

	public void show ()
	{
		this.trans.anchoredPosition = new Vector2 (0, 40);
		this.trans.DOAnchorPosY (-40, 0.5f).OnComplete (completeShow);
	}

	private void completeShow ()
	{
		this.trans.DOAnchorPosY (40, 0.5f).SetDelay (3.5f).OnComplete (onComlepte);
	}

	private void onComlepte ()
	{
		GameObject.Destroy (this.gameObject);
	}

	public void onClose ()
	{
		// Kills the delayed slide-up first so only one tween reaches onComlepte.
		this.trans.DOKill ();
		this.trans.DOAnchorPosY (40, 0.5f).OnComplete (onComlepte);
	}
}
