/*
 * Holds a panel reference set in the inspector; no behaviour.
 */
using UnityEngine;

public class ADSensor : MonoBehaviour {

    public GameObject ADPanel;
}
