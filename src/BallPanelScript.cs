/*
 * When ballStopEvent is called, it sets the Animator's "stop" bool and then asks SpinController to
 * show the result.
 */
using UnityEngine;

public class BallPanelScript : MonoBehaviour {

    public Animator anima;

	// Use this for initialization
	void Start () {
        anima = GetComponent<Animator>();
	}

    public void ballStopEvent()
    {
        anima.SetBool("stop", true);
        SpinController.Instance.ShowResult();
    }
}
