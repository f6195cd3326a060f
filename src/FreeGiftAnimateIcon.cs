/*
 * Keeps the gift icon's state, 1 when openable and 0 after opening, in step with the animator's
 * canOpen flag.
 */
using UnityEngine;

public class FreeGiftAnimateIcon : MonoBehaviour {

	public Animator animator;

	int state;

	// Use this for initialization
	void Start () {
		
	}

	public int getState() {
		return state;
	}

	public void startCanOpen() {
		state = 1;
		animator.SetBool ("canOpen", true);
	}

	public void startOpen() {
		state = 0;
		animator.SetBool ("canOpen", false);
	}
}
