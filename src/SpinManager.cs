/*
 * Turns presses on the spin button into single spins, auto spin starts and auto spin stops.
 * TouchDown starts a 0.5 s hold timer that TouchUp cancels; if the timer finishes first,
 * TouchStateChange makes the later TouchUp do nothing and the press counts as a long press. Each
 * action reads the phase from SlotState and checks money against the bet, opening OutOfMoneyPanel
 * when the bet is zero or unaffordable. Auto spin asked for mid-spin is deferred by subscribing
 * SetDelayRepeat to SlotState's one-shot Normal event; gameHandler does the spinning itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SpinManager : MonoBehaviour {

    private static SpinManager mInstance = null;
    public Image AutoSpinInsideLight;
    public Image spinBtn;
    public Sprite normalSpinImage, AutoSpinImage;
    private bool autospinOn;
    public GameObject OutOfMoneyPanel;
    public GameHandler gameHandler;
    private GameObject payline;
    public Text SPINbtnTitle, SPINbtnSubtitle;

    public static SpinManager Instance {
        get {
            if (mInstance == null)
            {
            }

            return mInstance;
        }
    }

    private void Start()
    {
        ChangeTextForNormal();
    }

    /// <summary>
    /// Only runs in Normal. When money is below the bet or the bet is zero, the spin goes ahead
    /// only if betHandle.MinusBetWhenAuto() returns true; otherwise the out-of-money panel opens.
    /// </summary>
    public void spinSlots() {
        BetController betHandle = gameHandler.BetHandler;

        if (SlotState.getInstance().State != SlotState.gameState.Normal) {
            return;
        }

        if (PlayerDataSlot.Instance.Money < betHandle.betMoney() || betHandle.betMoney() == 0) {
            if (!betHandle.MinusBetWhenAuto()) {
                OutOfMoneyPanel.SetActive(true);
                return;
            }
        }

        gameHandler.SlotMachine.buttonGray();
        gameHandler.SlotMachine.spinPanels();

    }

    /// <summary>
    /// Each press resets TouchStateChange and makes a new timer; during Bonus or AutoSpin the timer
    /// is not started, so holding does nothing then.
    /// </summary>
    public void TouchDown()
    {
        coroutine = startHoldTimer();
        TouchStateChange = false;

        if (SlotState.getInstance().State != SlotState.gameState.Bonus && SlotState.getInstance().State != SlotState.gameState.AutoSpin)
            StartCoroutine(coroutine);
    }

    public void TouchUp()
    {
        // A tap in Normal spins once and in AutoSpin stops auto spin; in other phases it only
        // stops the timer.
        if (SlotState.getInstance().State != SlotState.gameState.Bonus && TouchStateChange == false)
        {
            StopCoroutine(coroutine);

            if (SlotState.getInstance().State == SlotState.gameState.Normal)
            {
                TapOnNormal();
            }
            else if (SlotState.getInstance().State == SlotState.gameState.AutoSpin)
            {
                TapOnAutoSpin();
            }
        }

    }

    private bool TouchStateChange;
    IEnumerator coroutine;
    IEnumerator startHoldTimer()
    {


        yield return new WaitForSeconds(0.5f);
        TouchStateChange = true;

        // The phase is read again after the wait; any phase other than Normal, Bonus or AutoSpin
        // goes to LongPressOnSpinning, which acts only on StopAutoSpin, Spinning, AfterSpin and
        // Settle.
        if (SlotState.getInstance().State == SlotState.gameState.Normal)
        {
            LongPressOnNormal();
        }
        else if (SlotState.getInstance().State != SlotState.gameState.Bonus && SlotState.getInstance().State != SlotState.gameState.AutoSpin)
        {
            LongPressOnSpinning();
        }
    }

    public void setRepeatTime(int time)
    {
        ChangeTextForAuto();
        // Cleared here because LongPressOnNormal sets it just before calling, so a later long
        // press is not blocked.
        isActivateAuto = false;
        gameHandler.SlotMachine.buttonGray();
        gameHandler.SlotMachine.ButtonGrayExecptSpin();
        gameHandler.ToggleAutoSpinForTime(time);
    }

    /// <summary>
    /// Runs from the one-shot Normal event after a mid-spin long press, whose ChangeTextForAuto
    /// already set the stop look.
    /// </summary>
    public void SetDelayRepeat()
    {
        isActivateAuto = false;
        gameHandler.SlotMachine.buttonGray();
        gameHandler.SlotMachine.ButtonGrayExecptSpin();
        gameHandler.ToggleAutoSpinForTime(1024);
    }

    public void ChangeTextForAuto()
    {
        autospinOn = true;
        changeLight();
        spinBtn.sprite = AutoSpinImage;
        SPINbtnTitle.text = Language.LanguageService.Instance.GetStringByKey("STOP", "STOP");
        SPINbtnSubtitle.text = Language.LanguageService.Instance.GetStringByKey("TAP TO STOP", "TAP TO STOP");
    }

    public void ChangeTextForNormal()
    {
        autospinOn = false;
        changeLight();
        spinBtn.sprite = normalSpinImage;
        SPINbtnTitle.text = Language.LanguageService.Instance.GetStringByKey("SPIN", "SPIN");
        SPINbtnSubtitle.text = Language.LanguageService.Instance.GetStringByKey("HOLD FOR AUTO", "HOLD FOR AUTO");
    }

    public void StopAutoSpin(bool sync = true)
    {
        autospinOn = false;
        ChangeTextForNormal();
        gameHandler.StopAutoSpin(sync);
        gameHandler.SlotMachine.buttonNormal();
    }

    /// <summary>
    /// While autospinOn is true, each 2.5 s fade goes to the opposite alpha, e.g. 0.2 to 0.8 and
    /// back, and its completion calls changeLight again; once autospinOn turns false, the next call
    /// fades to 0 in 0.3 s and the pulse ends.
    /// </summary>
    private void changeLight()
    {
        if (autospinOn)
        {
            var startColor = AutoSpinInsideLight.color.a;
            AutoSpinInsideLight.DOFade(1 - startColor, 2.5f).OnComplete(() => changeLight());
        }
        else
        {
            AutoSpinInsideLight.DOFade(0, 0.3f);
        }
    }

    private void TapOnNormal()
    {
        ChangeTextForNormal();
        gameHandler.SlotMachine.buttonNormal();
        spinSlots();
    }

    private void TapOnAutoSpin()
    {
        // StopAutoSpin is set before stopping, so a long press after this tap takes the deferred
        // path in LongPressOnSpinning.
        SlotState.getInstance().State = SlotState.gameState.StopAutoSpin;
        StopAutoSpin();
    }

    /// <summary>
    /// Set on a mid-spin long press and cleared by SetDelayRepeat, so further long presses are
    /// ignored while auto spin waits for Normal.
    /// </summary>
    private bool isActivateAuto = false;
    private void LongPressOnNormal()
    {
        if (!isActivateAuto)
        {
            if (PlayerDataSlot.Instance.Money >= gameHandler.BetHandler.betMoney())
            {
                if (gameHandler.BetHandler.betMoney() != 0)
                {
                    isActivateAuto = true;
                    setRepeatTime(1024);
                }
                else
                    OutOfMoneyPanel.SetActive(true);
            }
            else
                OutOfMoneyPanel.SetActive(true);
        }
    }

    private void LongPressOnSpinning()
    {
        if (!isActivateAuto)
        {
            if (SlotState.getInstance().State == SlotState.gameState.StopAutoSpin)
            {
                if (PlayerDataSlot.Instance.Money >= gameHandler.BetHandler.betMoney())
                {
                    if (gameHandler.BetHandler.betMoney() != 0)
                    {
                        ChangeTextForAuto();
                        isActivateAuto = true;
                        // Clearing first leaves SetDelayRepeat as the only waiter on the next
                        // Normal.
                        SlotState.getInstance().ClearNormalEnterEvent();
                        SlotState.getInstance().OnStateEnterNormal += SetDelayRepeat;
                    }
                    else
                        OutOfMoneyPanel.SetActive(true);
                }
                else
                    OutOfMoneyPanel.SetActive(true);
            }
            else if (SlotState.getInstance().State == SlotState.gameState.Spinning ||
                SlotState.getInstance().State == SlotState.gameState.AfterSpin ||
                SlotState.getInstance().State == SlotState.gameState.Settle)
            {
                if (PlayerDataSlot.Instance.Money >= gameHandler.BetHandler.betMoney())
                {
                    if (gameHandler.BetHandler.betMoney() != 0)
                    {
                        ChangeTextForAuto();
                        isActivateAuto = true;
                        SlotState.getInstance().ClearNormalEnterEvent();
                        SlotState.getInstance().OnStateEnterNormal += SetDelayRepeat;
                    }
                    else
                        OutOfMoneyPanel.SetActive(true);
                }
                else
                    OutOfMoneyPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Skips the phase check that startHoldTimer makes; the money and bet checks in
    /// LongPressOnNormal still apply.
    /// </summary>
    public void ToggleLongPressFromOutside()
    {
        LongPressOnNormal();
    }

    public void DelayToggleLongPressFromOutside()
    {
        StartCoroutine(delayLongPress());
    }

    IEnumerator delayLongPress()
    {
        yield return new WaitForSeconds(0.5f);
        LongPressOnNormal();
    }
}
