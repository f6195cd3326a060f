/*
 * Links the slot machine, bet controller, spin manager and bonus handler. On Start, InitCompoment
 * finds each one by scene object name, and each setter hands it back a reference to this handler.
 * The slot machine's FinishSpinAnimation is subscribed to OnHandlerSpinStop, which SpinProcess
 * raises when it is set to 5. Auto-spin goes through a lazily created SpinBehaviour, and IntoBonus
 * shows a bonus banner before starting the bonus handler's action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameHandler : MonoBehaviour
{
    private static GameHandler mIns = null;
    public static GameHandler Instance
    {
        get
        {
            // Looks up the component on the scene object named Player on first use and caches it;
            // that object must exist.
            if (mIns == null)
            {
                GameObject root = GameObject.Find("Player");
                mIns = root.GetComponent<GameHandler>();
            }
            return mIns;
        }
    }

    public delegate void SpinProcessDelegate();

    private int spinProcess;
    public int SpinProcess
    {
        set
        {
            // Only one 5 is taken off: 7 stores 2, and 10 stores 5, which raises OnHandlerSpinStop
            // just like setting 5 directly.
            if (value > 5)
            {
                value -= 5;
            }

            spinProcess = value;
            if (spinProcess == 5 && OnHandlerSpinStop != null)
            {
                OnHandlerSpinStop.Invoke();
            }
        }
        get
        {
            return spinProcess;
        }
    }

    private SpinBehaviour autoSpinManager;

    public SpinBehaviour AutoSpinManager
    {
        get
        {
            if (autoSpinManager == null)
            {
                autoSpinManager = new SpinBehaviour(0, false);
            }
            return autoSpinManager;
        }
    }

    private slotMachine _slotMachine;
    public event SpinProcessDelegate OnHandlerSpinStop;

    public slotMachine SlotMachine
    {
        set
        {
            _slotMachine = value;
            // A null value throws here; each assignment adds another FinishSpinAnimation
            // subscription.
            value.gameHandler = this;
            OnHandlerSpinStop += _slotMachine.FinishSpinAnimation;
        }
        get
        {
            return _slotMachine;
        }
    }

    private BetController _betHandler;
    public BetController BetHandler
    {
        set
        {
            _betHandler = value;
            value.gameHandler = this;
        }
        get
        {
            return _betHandler;
        }
    }

    private SpinManager spinHandler;
    public SpinManager SpinHandler
    {
        set
        {
            spinHandler = value;
            value.gameHandler = this;
        }
        get
        {
            return spinHandler;
        }
    }

    private BonusHandler _bonusHandler;
    public BonusHandler bonusHandler
    {
        get
        {
            return _bonusHandler;
        }

        set
        {
            _bonusHandler = value;
        }
    }

    void Start()
    {
        InitCompoment();
    }

    void OnDestroy()
    {
        isAutoSpinOn = false;
        // bonusHandler is read without a null check, so it must be set before destruction.
        if (bonusHandler.ActionBehaviour != null)
        {
            bonusHandler.ActionBehaviour.OnDestroy();
        }

        if (OnHandlerSpinStop != null)
        {
            if (_slotMachine != null)
            {
                OnHandlerSpinStop -= _slotMachine.FinishSpinAnimation;
            }
            else
            {
                // With no slot machine to unsubscribe, all subscribers are dropped.
                OnHandlerSpinStop = null;
            }
        }
    }

    void InitCompoment()
    {
        GameObject slotobj = GameObject.Find("slotMachine");
        SlotMachine = slotobj.GetComponent<slotMachine>();

        GameObject betManager = GameObject.Find("betManager");
        BetHandler = betManager.GetComponent<BetController>();

        GameObject canvas = GameObject.Find("Canvas");
        SpinHandler = canvas.GetComponentInChildren<SpinManager>();

        bonusHandler = UISwitchManager.Instance.bonusHandler;
    }

    public GameObject bonusText;

    public void IntoBonus(float delayTime)
    {
        StartCoroutine(ShowBonusText(delayTime)); 
    }

    IEnumerator ShowBonusText(float dt)
    {
        yield return new WaitForSeconds(dt);

        bonusText.SetActive(true);

        ZBTexasPoker.ZBTexasPokeGame.getInstance().getSoundManager().playBonus4();
        bonusText.GetComponent<Animator>().Play("BonusTextAnimation");
        yield return new WaitForSeconds(1.5f);
        bonusText.SetActive(false);

        // The bonus starts only after the 1.5 s banner and takes its level from BonusManager.
        bonusHandler.BonusLV = BonusManager.BonusLevl;
        bonusHandler.ActionBehaviour.StartBonus();
    }

    public int MoneyMultiple = 1;

    public void ToggleAutoSpinForTime(int time)
    {
        AutoSpinManager.RepeatTimes = time;
        AutoSpinManager.PlayerToggleAutoSpinOn = true;
        AutoSpinManager.StartBonus();
    }

    public bool IsGameHandlerAutoSpinning()
    {
        return AutoSpinManager.PlayerToggleAutoSpinOn;
    }

    public void StopAutoSpin(bool sync = true)
    {
        AutoSpinManager.PrepareToStop(sync);
    }

    public bool isAutoSpinOn;

    public bool BonusAboutToEnd()
    {
        // The property call on the left creates the manager first, so the field on the right is
        // set. With 10 repeats this is true from process 8.
        return AutoSpinManager.RepeatProcess >= autoSpinManager.RepeatTimes - 2;
    }
}
