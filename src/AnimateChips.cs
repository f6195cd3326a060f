/*
 * Tweens a chip object in a straight line at a constant rate from start to destination, then
 * passes itself to the caller's callback so the caller decides its fate; the speed argument is the
 * tween's duration.
 */
using UnityEngine;
using DG.Tweening;
using ZBTexasPoker;

public class AnimateChips : MonoBehaviour {
	public delegate void OnMoveComplete(AnimateChips chips);
	OnMoveComplete onMoveComplete;
	public void setStartAndDestinationAndSpeed(Vector3 start, Vector3 destination, float speed,OnMoveComplete onMoveComplete)
	{
        this.onMoveComplete = onMoveComplete;
        transform.position = start;
        transform.DOMove(destination, speed).SetEase(Ease.Linear).OnComplete(remove);
	}

	void remove()
	{
        if (onMoveComplete != null)
        {
            onMoveComplete(this);
        }
    }
}
