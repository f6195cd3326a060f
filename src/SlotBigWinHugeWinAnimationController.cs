using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sits on the big win and huge win panels and makes their title image pulse while the win is
/// counted up.
/// </summary>
public class SlotBigWinHugeWinAnimationController : MonoBehaviour {

	public RectTransform textImage;

	/// <summary>
	/// Grows and shrinks the title image in steps of 0.2 s, 100 times over, as the score text does,
	/// unless the end of the count-up stops it first.
	/// </summary>
	public void ScaleTextImage () {
		textImage.localScale = Vector3.one;
		Sequence seq = DOTween.Sequence ();
		seq.Append (textImage.DOScale (new Vector3 (1.15f, 1.15f, 1.15f), 0.2f));
		seq.Append (textImage.DOScale (new Vector3 (0.85f, 0.85f, 0.85f), 0.2f));
		seq.SetLoops (100).SetTarget (textImage);
	}
}
