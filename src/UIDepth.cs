/*
 * Holds an order value and an isUI flag for an object, with no behaviour of its own.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {

	public int order;
    public bool isUI = true;		//UI的物件不用改sortingOrder
}
