/*
 * Bonus action that opens a UI panel: StartBonus loads the prefab at the path given to the
 * constructor from Resources and places a new copy under the scene's Canvas, and FinishBonus hides
 * it.
 */
using UnityEngine;

/// <summary>
/// This class is for Bonus "City", so far have not shared by others.
/// </summary>
public class ShowUIBehaviour : BonusActionBehaviour {

    public string DestinationUI;
    public GameObject DisplayedUI;

    public ShowUIBehaviour(string destinationUI)
    {
        DestinationUI = destinationUI;
    }


    public override void StartBonus()
    {
        GameObject canvasObj = GameObject.Find("Canvas");
        GameObject prefab = Resources.Load(DestinationUI) as GameObject;
        DisplayedUI = GameObject.Instantiate(prefab);
        // Passing false keeps the prefab's local layout rather than its world position.
        DisplayedUI.transform.SetParent(canvasObj.transform, false);
        DisplayedUI.transform.localScale = Vector3.one;
        DisplayedUI.SetActive(true);
    }

    public override void FinishBonus()
    {
        // Only deactivates the panel; each StartBonus makes a fresh copy and replaces this
        // reference.
        DisplayedUI.SetActive(false);
    }

   
}
