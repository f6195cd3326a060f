/*
 * Holds the title and detail texts of the level-not-enough view.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNotEnoughViewScript : MonoBehaviour {

    public Text title;
    public Text detail;

}
