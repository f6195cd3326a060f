/*
 * Runs a fixed number of free spins on the scene's slotMachine. StartBonus resets counters, sets
 * the game state and subscribes: each machine stop-spin event bumps SpinProcess, each finish-end
 * event bumps RepeatProcess, and each round end starts the next spin through DoSpin. When
 * RepeatProcess reaches RepeatTimes, FinishBonus undoes those subscriptions, settles the state and
 * raises OnFinishBonus. In wild mode SetAllWild turns marked reels wild after each wild check.
 */
using UnityEngine;
using DG.Tweening;

public class SpinBehaviour : BonusActionBehaviour {


    public delegate void SpinProcessDelegate();

    /// <summary>
    /// Static, so shared by all instances: set to 1 when a bonus lands during auto spin and at once
    /// stepped to 2 by the FinishBonus that follows; the next FinishBonus on any instance resets it
    /// and restores auto spin.
    /// </summary>
    private static int autoSpinPlusBonus = 0;

    public event SpinProcessDelegate SpinEvent;
    public event SpinProcessDelegate OnSpinStop;
    public event SpinProcessDelegate OnSlotRoundEnd;
    public event SpinProcessDelegate AfterFreeSpin;

    private bool playerToggleAutoSpinOn;

    /// <summary>
    /// Set by PrepareToStop so FinishBonus ends in the StopAutoSpin state instead of Normal;
    /// FinishBonus clears it.
    /// </summary>
    private bool playerStopAutoSpin;

    public bool PlayerToggleAutoSpinOn
    {
        get { return playerToggleAutoSpinOn; }
        set { playerToggleAutoSpinOn = value; }
    }

    private slotMachine slot;
    public slotMachine Slot
    {
        get {

            // Looked up by name on first use and cached; the scene needs an object named
            // slotMachine with that component.
            if (slot == null)
            {
                slot = GameObject.Find("slotMachine").GetComponent<slotMachine>();

            }
            return slot;

        }

    }

    private GameHandler handler;
    public GameHandler Handler
    {

        get {

            if (handler == null)
            {
                // Looked up on first use from the scene object named Player and cached.
                handler = GameObject.Find("Player").GetComponent<GameHandler>();

            }
            return handler;

        }

    }


    private int spinProcess;
    public int SpinProcess
    {
        get {
            return spinProcess;
        }
        set {
            // Values above five wrap by subtracting five once, so 6 stores 1; reaching exactly 5
            // raises OnSpinStop, which StartBonus ties to the machine's FinishSpinAnimation.
            if (value > 5)
            {
                value -= 5;
            }
            spinProcess = value;

            if (spinProcess == 5)
            {



                if (OnSpinStop != null)
                {
                    OnSpinStop();
                }
            }
        }

    }

    private int repeatProcess;
    public int RepeatProcess
    {
        get { 
            return repeatProcess;
        }
        set {
            repeatProcess = value;
            // Below RepeatTimes the remaining-spins display is updated; e.g. RepeatTimes 5 and
            // value 2 shows 3 left.
            if (value < RepeatTimes)
            {
                Slot.LeftSpinCounts = RepeatTimes - repeatProcess;
                Slot.updateLeftSpinText();

                // A bonus landed during this run: ends this bonus, marks auto spin to resume
                // later, and asks the handler to enter the new bonus after 0.5 seconds.
                if (Slot.BonusDuringAutoSpin)
                {
                    Slot.BonusDuringAutoSpin = false;
                    autoSpinPlusBonus = 1;
                    FinishBonus();
                    Handler.IntoBonus(0.5f);
                   
                }
                else if (OnSlotRoundEnd != null)
                {
                    // Otherwise the round end starts the next spin through DoSpin, which
                    // StartBonus subscribed.
                    OnSlotRoundEnd();
                }
        
            } 
            else if(value >= RepeatTimes)
            {
                // Reaching or passing RepeatTimes ends the bonus.
                FinishBonus();
            }
            else if (value == 1024)//just a flag to stop auto spin
            {
                FinishBonus();
            }

 

        }

    }

    /// <summary>
    /// Prepares to stop free spin immediately
    /// </summary>
    public void PrepareToStop(bool sync=true)
    {
        // Flags a player stop so FinishBonus ends in StopAutoSpin; with sync true the handler's
        // SpinProcess is first set from this one, then forcing RepeatProcess to RepeatTimes runs
        // FinishBonus through the setter.
        playerStopAutoSpin = true;

        if(sync)
            handler.SpinProcess = SpinProcess;
        RepeatProcess = RepeatTimes;
    }

    /// <summary>
    /// Stop all free spin right now
    /// </summary>
    public void StopRihhtNow()
    {

        // Same forced finish as PrepareToStop but without the player-stop flag, so the state ends
        // as Normal unless that flag is already set.
        RepeatProcess = RepeatTimes;
    }

    private bool IsWild;

    public int RepeatTimes;

    public SpinBehaviour(int repeatTimes,bool wildMode=false)
    {
        RepeatTimes = repeatTimes;
        if (wildMode)
        {
            IsWild = true;
        }
    }

    /// <summary>
    /// Starts the free spin with specific types of actions.
    /// </summary>
    public override void StartBonus()
    {
        // Resets the field directly so the RepeatProcess setter's display update and finish checks
        // do not fire; SpinProcess 0 raises nothing.
        repeatProcess = 0;
        SpinProcess = 0;

        Debug.Log("spin" + RepeatTimes);
        if (IsWild)
        {
            Slot.OnWildCheckDone += SetAllWild;
        }
        // With player auto spin on, the state is AutoSpin and the left-spin display is skipped;
        // otherwise the count and bonus record are shown.
        if (PlayerToggleAutoSpinOn)
        {
            SlotState.getInstance().State = SlotState.gameState.AutoSpin;
        } else
        {
            SlotState.getInstance().State = SlotState.gameState.Bonus;
            Slot.LeftSpinCounts = RepeatTimes;
            Slot.showLeftSpinCount();
            Slot.ShowBonusRecord();

        }

        Handler.isAutoSpinOn = true;
        // These subscriptions are removed in FinishBonus, so StartBonus and FinishBonus must
        // alternate or each handler gets added twice and fires twice.
        OnSlotRoundEnd += DoSpin;
        OnSpinStop += Slot.FinishSpinAnimation;

        Slot.OnSlotStopSpin += spinprocessAdd;
        Slot.OnSlotFinishEnd += repeatprocessAdd;

        // The first spin starts right away; later spins come from OnSlotRoundEnd.
        DoSpin();//do slot machine spin
    }

    /// <summary>
    /// Finish bonus.
    /// </summary>
    public override void FinishBonus()
    {


        // Resets the field rather than the property, so finishing does not run the setter and
        // re-enter FinishBonus.
        repeatProcess = 0;
        Handler.isAutoSpinOn = false;

        if (IsWild)
        {
            Slot.OnWildCheckDone -= SetAllWild;
        }


        if (PlayerToggleAutoSpinOn)
        {

            Handler.SpinHandler.ChangeTextForNormal();
            PlayerToggleAutoSpinOn = false;
        }
        else
        {
            Slot.HideLeftSpinText();
            Slot.HideBonusRecord();
        }

        OnSlotRoundEnd -= DoSpin;
        // OnSpinStop is cleared outright, dropping any other subscribers along with
        // FinishSpinAnimation.
        OnSpinStop = null;

        Slot.OnSlotStopSpin -= spinprocessAdd;
        Slot.OnSlotFinishEnd -= repeatprocessAdd;
        if (!playerStopAutoSpin)
        {


            SlotState.getInstance().State = SlotState.gameState.Normal;
        }
        else
        {
            playerStopAutoSpin = false;
            SlotState.getInstance().State = SlotState.gameState.StopAutoSpin;
        }
            

        // Raises OnFinishBonus only after the state is set, so listeners see the final state.
        FinishBonusEvent();

        // Steps the shared flag: 1 becomes 2 on the finish that queued the new bonus; 2 means that
        // bonus is now over, so auto spin resumes.
        if (autoSpinPlusBonus == 1)
        {
            autoSpinPlusBonus++;
        }
        else if (autoSpinPlusBonus == 2)
        {
            autoSpinPlusBonus = 0;
            RestoreAutoSpin();

        }
    }

    /// <summary>
    /// Starts the slot machine to do spin.
    /// </summary>
    public void DoSpin()
    {


        // One spin; the next is chained through the machine's events until RepeatProcess reaches
        // RepeatTimes.
        Slot.spinPanels();
    }
       

    private void spinprocessAdd()
    {

        SpinProcess++;

    }

    private void repeatprocessAdd()
    {

        RepeatProcess++;

    }

    /// <summary>
    /// Clears events and resets the shared auto-spin flag; this class is not a MonoBehaviour, so
    /// this runs only when called.
    /// </summary>
    public override void OnDestroy()
    {
        OnSlotRoundEnd = null;
        OnSpinStop = null;
        SpinEvent = null;
        autoSpinPlusBonus = 0;

    }

    void SetAllWild()
    {
        // Skips the last spin: with RepeatTimes 5, wilds apply while RepeatProcess is 0 to 3 but
        // not at 4.
        if (RepeatProcess >= RepeatTimes - 1)
        {
            return;
        }

        int[] infos = Slot.wildInfo;

        // wildInfo is read per panel index, so it needs one entry per panel; a nonzero entry makes
        // that panel's Line tile all wild.
        for (int i = 0, len = Slot.panels.Length; i < len; i++)
        {
            if (infos[i] != 0)
            {
                Slot.panels[i].GetComponent<Line>().TileAllWild();
                 
            }
        }
    }

    void RestoreAutoSpin()
    {
        // Uses GameHandler.Instance rather than the cached Handler to switch long-press auto spin
        // back on.
        GameHandler.Instance.SpinHandler.ToggleLongPressFromOutside();
    }

    void DoAfterBonus()
    {
        // Fires once: subscribers are dropped after the call.
        if (AfterFreeSpin != null)
        {
            AfterFreeSpin();
            AfterFreeSpin = null;
        }
    }


}
