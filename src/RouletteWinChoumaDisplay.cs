/*
 * Holds one Inspector-assigned Text reference and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouletteWinChoumaDisplay : MonoBehaviour {
    public Text numberText;
}
