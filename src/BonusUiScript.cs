/*
 * Drives a guessing bonus panel: initButtons hands each GuessButton this panel and its reward, and
 * the WinCount and LostCount setters raise change events for listeners. When the lost count hits
 * stopTarget the panel raises OnUIDismiss, and closeUI destroys the panel and puts the slot state
 * back to Normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUIScript : MonoBehaviour {

    public delegate void BonusUIDelegate();


    public Sprite HiddenImageSprite;
    public Sprite MaskImageSprite;

    /// <summary>
    /// resultImage that display obtained node
    /// </summary>
    public GameObject resultImage;


    /// <summary>
    /// resultText that display obtained unit
    /// </summary>
    public Text resultText;

    public Text winText;
    public Text lostText;

    private int winCount;
    private int lostCount;


    public GameObject[] allButtons;
    public int[] rewards;

    /// <summary>
    /// Losses that end the panel; compared only for an exact match each time LostCount is set.
    /// </summary>
    public int stopTarget;

    public event BonusUIDelegate OnUIDismiss;
    public event BonusUIDelegate OnWinCountChange;
    public event BonusUIDelegate OnLostCountChange;

    public int WinCount
    {
        get { return winCount; }
        set {
            winCount = value;
            if (OnWinCountChange != null)
            {
                OnWinCountChange();
            }
        }
    }

    public int LostCount
    {
        get { return lostCount; }
        set {
            lostCount = value;
            if (OnLostCountChange != null)
            {
                OnLostCountChange();
            }

            if (lostCount == stopTarget)
            {
                if (OnUIDismiss != null)
                {
                    OnUIDismiss();

                }

            }
        }
    }

    public void initButtons()
    {
        // rewards is read with the same index, so it needs at least as many entries as allButtons,
        // and each button needs a GuessButton component.
        for (int i = 0, len = allButtons.Length; i < len; i++)
        {
            GameObject singleBtn = allButtons[i];
            GuessButton gb = singleBtn.GetComponent<GuessButton>();
            gb.parentUI = this;
            gb.Reward = rewards[i];
        }
    }

    /// <summary>
    /// Shuffles the given array in place from the last slot down, swapping each slot with a random
    /// slot at or before it, and returns that same array; e.g. {1,2,3} may come back as {3,1,2}.
    /// </summary>
    public int[] RandomArray(int[] btns)
    {
        //get a random array
        for (int n = btns.Length - 1; n >= 0; n--)
        {
          
            // Unity's int Range excludes the max, so pick is from 0 to n and an element may stay in
            // place.
            int pick = Random.Range(0, n + 1);
           
            int temp = btns[pick];
            btns[pick] = btns[n];
            btns[n] = temp;

        }

        return btns;
    }

    /// <summary>
    /// for close my self
    /// </summary>
    public void closeUI()
    {

        // Unity destroys the object only at the end of the frame, so the state change below still
        // runs in this call.
        Destroy(gameObject);
        SlotState.getInstance().State = SlotState.gameState.Normal;
    }
}
