/*
 * Pops up a chip reward dialog. createAndShow instantiates the prefab, writes the amount prefixed
 * with "X", parents it and starts a scale-in that destroys the dialog about 2.76 seconds later
 * (0.2 + 0.05 + 2.5 + 0.01), while a light image spins in an endless linear loop. Tapping the
 * background closes it early.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GetChipsAlertDialog : MonoBehaviour {

	public Text chipsText;

	public Image image;

	public Image lightImage;

	void Start () {
		
	}


	public static GetChipsAlertDialog createAndShow (GetChipsAlertDialog prefab, Transform parent, string chips) {
		GetChipsAlertDialog dialog = GameObject.Instantiate (prefab, Vector3.zero, Quaternion.identity);
		dialog.setChips (chips);


		dialog.transform.SetParent(parent, false);
        dialog.showAnimation();
		return dialog;
	}


	public void setChips(string chips) {
		chipsText.text = "X" + chips;
	}

	public void showAnimation() {

		image.transform.localScale = new Vector3 (0.2f, 0.2f, 1);
		Sequence seq = DOTween.Sequence ();

		seq.Append (image.transform.DOScale (new Vector3 (1.1f, 1.1f, 1), 0.2f));
		seq.Append (image.transform.DOScale (new Vector3 (1f, 1f, 1), 0.05f));
		// A scale step that changes nothing; its 2.5 second delay holds the dialog open before
		// close runs.
		seq.Append (image.transform.DOScale (new Vector3 (1f, 1f, 1), 0.01f).SetDelay(2.5f).OnComplete(close));
		seq.Play ();

		lightImage.transform.DORotate (new Vector3 (0, 0, 360), 5, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);

	}

	public void onClickBg() {
		close ();
	}

	public void close () {
		Destroy (gameObject);
	}
}
