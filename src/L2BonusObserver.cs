/*
 * Bonus check for slot02 that builds up progress over many spins instead of judging one grid. Each
 * bonus symbol seen while checkToAddBonus is set adds one to a counter, and a popup indicator
 * shows the new value. When the counter reaches ten it resets to zero, the bonus level is set to 0
 * and the check reports a bonus; SaveData and RestoreData keep the counter in PlayerPrefs between
 * sessions.
 */
using UnityEngine;

public class L2BonusObserver:BonusObserver {

    private L2BonusIndicator _pi;

    public L2BonusIndicator processIndicator
    {
        get {

            // First use loads the indicator prefab, starts it at zero scale so it stays hidden
            // until progress is set, and parents it under the scene object named Canvas keeping
            // its local layout.
            if (_pi == null)
            {
                GameObject prefab = Resources.Load("prefab/game/L2_Bonus_Indicator") as GameObject;
                GameObject indicator = GameObject.Instantiate(prefab);
                Transform trans = indicator.GetComponent<Transform>();
                trans.localScale = Vector3.zero;
                GameObject canvas = GameObject.Find("Canvas");
                trans.SetParent(canvas.GetComponent<Transform>(), false);
                _pi = indicator.GetComponent<L2BonusIndicator>();

            }

            return _pi;
            
        }
    }

    private int _bonusPrecessFrequency;
    private const int BonusTriggerTime = 10;

    public int BonusProcessFrequency
    {
        get {

            return _bonusPrecessFrequency;
            
        }
        set {

            _bonusPrecessFrequency = value;
        }
    }

    public L2BonusObserver()
    {
        slotID = "slot02";
    }

    public override bool CheckIfHaveBonus(string[,] results, bool checkToAddBonus = false)
    {
        // Symbols count only when checkToAddBonus is true; each matching cell adds one, so three
        // symbols in one spin add three.
        if (checkToAddBonus)
        {

            foreach (string s in results)
            {
                if (string.Equals(s, BonusManager.BonusImgName))
                {
                    ProcessBonus();
                }
            }

        }

        // Checked even when nothing was added, so a counter restored at ten or more triggers on
        // the next check; e.g. 9 plus two symbols gives 11, which triggers and drops back to 0.
        if (BonusProcessFrequency >= BonusTriggerTime)
        {
            BonusProcessFrequency = 0;
            BonusManager.BonusLevl = 0;
            return true;
        }

        return false;
    }

    public override void ProcessBonus()
    {
        Debug.LogError("BonusProcess:" + BonusProcessFrequency);
        BonusProcessFrequency++;
        Debug.LogError("BonusProcessNew:" + BonusProcessFrequency);
        // Setting progress replays the indicator's pop-up animation with the new count.
        processIndicator.progress = BonusProcessFrequency;
    }

    public override void StartBonus()
    {
        
    }

    public override void SaveData()
    {
        PlayerPrefs.SetInt("BonusProcessFrequency", BonusProcessFrequency);
    }

    public override void RestoreData()
    {
        BonusProcessFrequency = PlayerPrefs.GetInt("BonusProcessFrequency", 0);
    }
}
