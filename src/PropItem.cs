/*
 * Plays a prop's "play" animation at a target point and destroys the object 1.6 seconds later;
 * show places it at `to` at once and starts this sequence.
 */
using UnityEngine;
using System.Collections;

public class PropItem : MonoBehaviour
{

    public Animator anim;
    // Use this for initialization
    void Start()
    {

    }

    public void show(Vector3 from, Vector3 to)
    {
        transform.position = to;
        moveOnComplete();
        
    }
    public void moveOnComplete()
    {
        Debug.LogError("1111");
        anim.SetBool("play", true);
        StartCoroutine(destory());
    }
    IEnumerator destory()
    {
        yield return new WaitForSeconds(1.6f);
        Destroy(gameObject);
    }
}
