/*
 * Displays one day of the sign-in row: setup fills the day label, reward and icon for an index,
 * and two toggles show the checked and lit states.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class SignItem : MonoBehaviour
{

    public GameObject lightImg;
    public GameObject checkImg;

    public Image dayImg;
    public Text dayText;
    public Text chipsText;

    public Sprite[] daySprites;

    void Start()
    {

    }


    public void setup(int idx)
    {
        // The localization key uses the zero-based index, while the fallback text counts from one.
        dayText.text = Language.LanguageService.Instance.GetStringByKey("Day" + idx.ToString(), "Day " + (idx + 1));
        chipsText.text = "X"+ZBTexasPokeGame.getTotalStrForChips(SignDialog.signAwardArray[idx]);
        dayImg.sprite = daySprites[idx];
    }

    public void setCheck(bool check)
    {
        checkImg.gameObject.SetActive(check);
    }

    public void setLight(bool light)
    {
        lightImg.gameObject.SetActive(light);
    }
}
