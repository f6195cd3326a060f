/*
 * Shows the player's level as a label and a fill bar whose width tracks the fractional part of the
 * level, and briefly shows a gained-XP label. While enabled it listens to the game's grade-update
 * event, and it draws the current level once at Start. Every update goes through setValue, which
 * splits the value into level and fraction and resizes the mask. A rise in whole level snaps the
 * bar and asks the game to show a level-up message; otherwise the bar animates to its new width.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ZBTexasPoker;
using DG.Tweening;

public class GradeProgressBar : MonoBehaviour
{
    public RectTransform mask;
    public RectTransform levelbar;
    public Text levelText;
    public Text addxpText;
    public Image particleMask;

    /// <summary>
    /// Level from the previous update. A value of 0 means there is none yet, so the first update
    /// only seeds it and never counts as a level-up.
    /// </summary>
    int lastSaveNumberValue = 0;
    float decimalValue;
    int numberValue;

    void OnEnable()
    {
        ZBTexasPokeGame.getInstance().onPlayerGradeUpdateEvent += updateGrade;
    }
    void OnDisable()
    {
        ZBTexasPokeGame sc = ZBTexasPokeGame.getInstance();
        if(sc!=null)
        {
            sc.onPlayerGradeUpdateEvent -= updateGrade;
        }
    }
    void Start()
    {
        updateGrade( ZBTexasPokeGame.getInstance().player.getLevel(), 0 );  
    }
    void updateGrade( float grade, int addxp)
    {
        setValue( grade, addxp);
    }
    void setValue(float value, int addxp )
    {
        Debug.Log("目前等级 : " + value);
        numberValue = Mathf.FloorToInt(value);
        // The fraction is clamped to 0..1; for example, 3.4 gives level 3 and fill 0.4, so a
        // 200-wide bar gets an 80-wide mask.
        decimalValue = Mathf.Max(0, Mathf.Min(1, value - numberValue));
        updateMaskSize();
        if (levelText) {
            levelText.text = "Lv." + numberValue;           
        }
        if (addxpText) {
            if (addxp > 0 )
            {
                addxpText.text = "+" + addxp + "XP" ;
                addxpText.gameObject.SetActive(true);
                // An earlier gain's pending fade-out would hide this one early.
                addxpText.DOKill();
                addxpText.DOFade(1f, 0.2f);
                StartCoroutine(hideAddXpTextWithDelay());
            } else
            {
                addxpText.gameObject.SetActive(false);
            }
            
        }
    }

    IEnumerator hideAddXpTextWithDelay()
    {
        // The fade-out starts 4 seconds after the gain is shown and lasts 1 second.
        addxpText.DOFade(0.0f, 1.0f).SetDelay(4.0f);
        yield return new WaitForSeconds(2.0f);
        yield return null;
    }
    

    void updateMaskSize()
    {
        if (mask)
        {
            float sizeX = levelbar.sizeDelta.x * decimalValue;
            Vector2 maskDelta = new Vector2(sizeX, levelbar.sizeDelta.y);
            if (lastSaveNumberValue == 0)
            {
                lastSaveNumberValue = numberValue;
            }
                           
            if (numberValue > lastSaveNumberValue)
            {
                mask.sizeDelta = maskDelta;
                ZBTexasPokeGame.getInstance().showLevelUpMessage(numberValue);
            }
            else
            {
                mask.DOSizeDelta(maskDelta, 1.0f);
            }
            lastSaveNumberValue = numberValue;
        }
    }
}
