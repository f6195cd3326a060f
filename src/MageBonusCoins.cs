/*
 * Animates a clickable coin object. A mouse click on it plays the reverse state by clearing the
 * animator's rotate flag and raises CoinTouchEvent, while PlayRotateAnimation sets the flag.
 * AnimatorEnd records whether the particles stay on based on that flag, and ShowCoins restores
 * this choice after hideCoins hid the mesh and particles.
 */
using UnityEngine;

public class MageBonusCoins : MonoBehaviour {
    public delegate void CoinTouchDelegate();
    public event CoinTouchDelegate CoinTouchEvent;

    public GameObject Particle;
    public Animator animator = null;
    bool particleOn;
	// Use this for initialization
	void Start () {
        animator = GetComponent<Animator>();
        animator.enabled = false;
        Particle.SetActive(true);
	}

    private void OnDestroy() {
        // Dropping all handlers on destroy releases the subscribers that the event still
        // references.
        CoinTouchEvent = null;
    }

    private void OnMouseUpAsButton()
    {
        PlayReverseAnimation();
        if (CoinTouchEvent != null)
        {
            CoinTouchEvent();
        }
    }

    public void PlayRotateAnimation()
    {
        animator.enabled = true;
        animator.speed = 1;
        animator.SetBool("rotate", true);
    }

    public void PlayReverseAnimation()
    {
        Particle.SetActive(true);
        animator.speed = 1;
        animator.SetBool("rotate", false);
    }

    public void AnimatorEnd()
    {
        if (animator.GetBool("rotate")) {
            Particle.SetActive(true);
            particleOn = true;
        } else {
            Particle.SetActive(false);
            particleOn = false;
        }
    }

    public void hideCoins()
    {
        GetComponent<MeshRenderer>().enabled = false;
        Particle.SetActive(false);
    }
    public void ShowCoins()
    {
        GetComponent<MeshRenderer>().enabled = true;
        Particle.SetActive(particleOn);

    }
}
