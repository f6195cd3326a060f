/*
 * Holds a numberRange string and min and max integers as public data on a GameObject.
 */
using UnityEngine;

public class BetAreaCollider : MonoBehaviour {

    public string numberRange;
    public int min;
    public int max;
}
