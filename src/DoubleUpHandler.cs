/*
 * Runs a dice double-up on the stake in moneyGetThisRoundToPlay. selectMyBetNumber starts a roll:
 * changeSZ ticks every sixth of a second, and changeShaiziImage steps through the roll frames,
 * then draws a face, ends the roll and calls checkOut. checkOut sets MoneyMultiples, whose setter
 * multiplies the stake and counts the display toward the new amount through jumpMoneyText.
 * leaveDoubleUpPanel pays the stake out and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Language;
using ZBTexasPoker;


public class DoubleUpHandler : MonoBehaviour
{
    public Text takeText;
    public int animateIndex;
    public Image shaizi;
    private int selectBet;
    public int selectShaiziIndex;
    public int resultShaiziIndex;
    public bool dropShaizi;

    public Text moneyDisplay;
    /// <summary>
    /// Shared by every instance and kept between openings; each result multiplies it in place, so
    /// 600 becomes 1200 on a ×2 win.
    /// </summary>
    public static long moneyGetThisRoundToPlay = 600;

    private int moneyMultiples = 1;
    public int MoneyMultiples
    {
        set
        {
            moneyMultiples = value;
            long shown = moneyGetThisRoundToPlay;
            moneyGetThisRoundToPlay = moneyGetThisRoundToPlay * value;

            dynamicSetMoneyText(shown, moneyGetThisRoundToPlay);

            // A multiple of 0 means the stake is gone, so the take button turns into a leave
            // button.
            if (value == 0)
            {
                takeText.text = LanguageService.Instance.GetStringByKey("LEAVE", "LEAVE");
            }
        }

        get
        {
            return moneyMultiples;
        }
    }

    public int SelectBet
    {
        set
        {
            selectBet = value;
            foreach (var item in selectBetPanels)
            {
                item.SetActive(false);
            }

            selectBetPanels[value].SetActive(true);
        }

        get
        {
            return selectBet;
        }
    }

    public Sprite[] AnimateSprites;

    public GameObject[] selectBetPanels;

    public Button[] buttonToSelect;
    public Sprite[] EnableButtonSprites;
    public Sprite[] DisableButtonSprites;


    public GameObject helpPanel;
    public GameObject[] helpPages;
    public Button takeMoneyBtn;

    public GameObject leftButton;
    public GameObject rightButton;

    void Start()
    {
        SelectBet = 0;
        moneyDisplay.text = ZBTexasPokeGame.getShotStrForSlot(moneyGetThisRoundToPlay);
        dropShaizi = false;
        animateIndex = 0;
    }

    void OnEnable()
    {
        SelectBet = 0;
        // Writes the field rather than the property, so reopening neither multiplies the stake nor
        // starts a count-up.
        moneyMultiples = 1;
        dropShaizi = false;
        moneyDisplay.text = ZBTexasPokeGame.getShotStrForSlot(moneyGetThisRoundToPlay);
        takeText.text = LanguageService.Instance.GetStringByKey("TAKE", "TAKE");
        animateIndex = 0;
    }

    public void ShowHelpPanel()
    {
        helpPanel.SetActive(!helpPanel.activeSelf);
        if (helpPanel.activeSelf)
        {
            leftButtonClick();
        }
    }

    public void selectBetMode(int bet)
    {
        SelectBet = bet;
        for (int i = 0, count = buttonToSelect.Length; i < count; i++)
        {
            Button button = buttonToSelect[i];
            button.GetComponent<Image>().sprite = DisableButtonSprites[i];
        }

        Button highLightButton = buttonToSelect[bet];
        highLightButton.GetComponent<Image>().sprite = EnableButtonSprites[bet];
    }

    void changeShaiziImage()
    {
        // Each tick shows the next roll frame; the tick after the last frame draws the result.
        if (animateIndex < AnimateSprites.Length)
        {
            shaizi.sprite = AnimateSprites[animateIndex];
            animateIndex++;
        }
        else if (animateIndex == AnimateSprites.Length)
        {
            // Random.Range with int bounds excludes 6, so index runs from 1 to 6.
            int index = Random.Range(0, 6) + 1;
            resultShaiziIndex = index;
            var nameStrBuilder = new System.Text.StringBuilder();
            nameStrBuilder.Append("游戏界面/骰子/number_");
            nameStrBuilder.Append(index.ToString());
            shaizi.sprite = Resources.Load<Sprite>(nameStrBuilder.ToString());
            animateIndex = 0;
            dropShaizi = !dropShaizi;
            // Stopping coroutines before checkOut matters: checkOut starts the count-up coroutine,
            // which would otherwise be stopped too.
            StopAllCoroutines();

            checkOut();
        }
    }

    public void toggleChange()
    {
        // While a roll is running a click is ignored, unless the multiple is 0; then the flip
        // below ends the roll without a result.
        if (dropShaizi)
        {
            if (MoneyMultiples != 0)
            {
                return;
            }
        }

        dropShaizi = !dropShaizi;
        animateIndex = 0;
        StartCoroutine(changeSZ());
    }

    public void selectMyBetNumber(int myBet)
    {
        selectShaiziIndex = myBet;
        toggleChange();
    }

    IEnumerator changeSZ()
    {
        // Re-arms itself while dropShaizi stays true; clearing the flag ends the loop at the next
        // tick.
        yield return new WaitForSeconds(1.0f / 6.0f);

        if (dropShaizi)
        {
            changeShaiziImage();
            StartCoroutine(changeSZ());
        }
    }

    void checkOut()
    {
        // In mode 0, (result - 1) / 3 maps faces 1–3 to 0 and 4–6 to 1, so selectShaiziIndex 0 or
        // 1 picks low or high, and a hit doubles the stake. In mode 1 the guess must equal the
        // face, 1 to 6, for ×6.
        if (SelectBet == 0)
        {
            //猜大小一半概率，高
            if ((resultShaiziIndex - 1) / 3 == selectShaiziIndex)
            {
                //玩家赢了 ！
                MoneyMultiples = 2;
            }
            else
            {
                MoneyMultiples = 0;
            }
        }
        else if (SelectBet == 1)
        {
            //猜点数6倍，低
            if (resultShaiziIndex == selectShaiziIndex)
            {
                //玩家赢了 ！
                MoneyMultiples = 6;
            }
            else
            {
                MoneyMultiples = 0;
            }
        }
    }

    void dynamicSetMoneyText(long start, long money)
    {
        // Counts from the stake shown before, not from the display, which shortens 1200 to "1.2K".
        long delta = (money - start);
        // Example: 700 doubled gives a delta of 700, fifteen steps of 46 and a remainder of 10
        // added last; a loss of 600 steps down by 40.
        long each = delta / 15;
        long left = delta % 15;
        StartCoroutine(jumpMoneyText(start, each, left));
    }

    IEnumerator jumpMoneyText(long start, long delta, long left)
    {
        long from = start;
        for (int i = 0; i < 15; i++)
        {
            from += delta;
            moneyDisplay.text = ZBTexasPokeGame.getShotStrForSlot(from);
            // Yielding a plain number waits one frame, so the count runs one step per frame.
            yield return 0.01;
        }

        if (left != 0)
        {
            yield return 0.01;
            from += left;
            moneyDisplay.text = ZBTexasPokeGame.getShotStrForSlot(from);
        }
    }

    //离开双倍
    public void leaveDoubleUpPanel()
    {
        // Pays out the whole stake, even while its count-up is still showing a part of it.
        MonoSingletion<PlayerDataSlot>.Instance.Money += moneyGetThisRoundToPlay;

        this.gameObject.SetActive(false);
        // Moves the hidden panel to its parent's first child position, the back of the UI draw
        // order.
        transform.SetAsFirstSibling();
    }

    public void leftButtonClick()
    {
        leftButton.SetActive(false);
        rightButton.SetActive(true);

        helpPages[0].SetActive(true);
        helpPages[1].SetActive(false);
    }

    public void rightButtonClick()
    {
        leftButton.SetActive(true);
        rightButton.SetActive(false);

        helpPages[0].SetActive(false);
        helpPages[1].SetActive(true);
    }
}
