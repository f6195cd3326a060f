/*
 * Swings the two ball images 30 degrees apart over half a second on enable, then shows the
 * particle; on disable it snaps them back and hides the particle.
 */
using UnityEngine;
using DG.Tweening;

public class CaiQiuAnimation : MonoBehaviour {

    public RectTransform LeftBall;
    public RectTransform RightBall;
    public GameObject particle;

    void OnEnable()
    {
        LeftBall.DOLocalRotate(new Vector3(0, 0, -30), 0.5f);
        RightBall.DOLocalRotate(new Vector3(0, 0, 30), 0.5f).OnComplete(() => { particle.SetActive(true); });
    }

    private void OnDisable()
    {
        LeftBall.DOLocalRotate(new Vector3(0, 0, 30), 0.01f);
        RightBall.DOLocalRotate(new Vector3(0, 0, -30), 0.01f).OnComplete(() => { particle.SetActive(false); });
    }
}
