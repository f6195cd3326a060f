/*
 * At start, loads the all-in sprite from Resources at Sprites/game/<current language name>/allin
 * and assigns it to callPanelAllIn's Image.
 */
using UnityEngine;
using Language;
using UnityEngine.UI;

public class GamePageLanguageManager : MonoBehaviour {

    public GameObject callPanelAllIn;

	void Start () {
        string language = LanguageService.Instance.Language.Name;
        Sprite allInSprite = Resources.Load<Sprite>("Sprites/game/" + language + "/allin");
        callPanelAllIn.GetComponent<Image>().sprite = allInSprite;
    }
	
	void Update () {
		
	}
}
