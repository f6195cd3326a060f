/*
 * Switches between two paired pages and tab buttons, and on Start fills the icon images with the
 * slot's icon sprites in order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ptController : MonoBehaviour {

    public GameObject[] buttons;
    public GameObject[] panels;
    public Image[] shownIcons;

    //0 - conditions
    //1 - pt
    public void showPage(int index)
    {
        // index must be 0 or 1; the other page's button is shown and the chosen one hidden.
        buttons[1 - index].SetActive(true);
        buttons[index].SetActive(false);
        panels[1 - index].SetActive(false);
        panels[index].SetActive(true);
    }

	// Use this for initialization
	void Start () {
        setupShownIcons();
	}

    void setupShownIcons()
    {
        for (int i = 0, count = shownIcons.Length; i < count; i++)
        {
            shownIcons[i].sprite = Setting.iconsSprites[i];
        }
    }
}
