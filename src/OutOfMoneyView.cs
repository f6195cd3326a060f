/*
 * Puts the panel in front of its siblings each time it is enabled; Close and GoToStore each only
 * hide it.
 */
using UnityEngine;

public class OutOfMoneyView : MonoBehaviour {

    public GameObject storePrefab;

    public void OnEnable()
    {
        transform.SetAsLastSibling();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void GoToStore()
    {
        gameObject.SetActive(false);
    }

    public void WatchVideo()
    {
    }
}
