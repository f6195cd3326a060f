/*
 * Launches the image upward at 20 units a second and halts it after a random 0.2–0.3 s. It hides
 * the image 0.1 s later while the particle burst plays, then destroys the object after 2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Firework : MonoBehaviour {

    Rigidbody2D rb;
    Image image;
    public ParticleSystem firework;
    

    float speed=20f;

	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
        rb = GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(0, 20);

        StartCoroutine(explosive());
    }

    IEnumerator explosive() {
        float delay = Random.Range(0.2f, 0.3f);
        yield return new WaitForSeconds(delay);
        rb.velocity = new Vector2(0, 0);
        yield return new WaitForSeconds(0.1f);
        // A transparent colour hides the shell but keeps the object alive for the burst.
        image.color = new Color(0, 0, 0, 0);
        firework.Play();
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }

    private void slowDown() {
        rb.velocity = Vector2.Lerp(new Vector2(0, 5), new Vector2(0, 0), speed * Time.unscaledDeltaTime);
    }
}
