/*
 * Singleton that holds the player's level, experience, money and sound setting. Level and
 * experience are stored in PlayerPrefs; money is kept in a field seeded by setStartUpMoney.
 * Changes go out through events: updatePlayerData for level, experience and money,
 * updatePlayerExperience for experience, and OnLevelUp when experience reaches the threshold.
 * Adding experience through the Experience setter can roll over into a level-up, and a money
 * increase is counted up over 15 frames by a coroutine. The class also turns bet totals into
 * experience gains and provides bonus amounts and bet tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZBTexasPoker;

public class PlayerDataSlot: MonoSingletion<PlayerDataSlot> {

    public int[] lockList = { 2, 5, 7, 9, 11 };
    public int[] lockSlot = { 5, 6, 1, 2, 4 };
    public string[] lockSlotImage = { "dragon", "luxurious", "ocean world", "magic paradise", "gems world" };
    public int BuyMoney;
    private Dictionary<string, int> maxBetDic = new Dictionary<string, int>();
    /// <summary>
    /// Holds the same values as the keys that MaxBetDic fills in.
    /// </summary>
    private int[] keyList = { 1, 2, 3, 4, 6, 7, 8, 9, 12, 14, 16, 18, 20, 25, 30, 35, 40, 50, 55, 60 };
    public List<int> betNumberList = new List<int>{
        5,10,25,50,100,
        250,500,1000,2500,5000,
        10000,25000,50000,100000,250000,
        500000,1000000,2500000,5000000,10000000
                     
    };
    private int[] maxBetArray = {
        5,6,15,20,25,
        50,100,200,250,500,
        1000,2000,2500,5000,10000,
        20000,25000,50000,100000,500000,
        1000000,10000000
    };

    /// <summary>
    /// level and experience are caches, and the Level and Experience getters reload them from
    /// PlayerPrefs on each read.
    /// </summary>
    private int level = 0;
    private float experience = 0;
    private long money = 0;
    private bool soundOn = false;
    private float levelupEX = 0;

    public delegate void UpdateInfoDelegate();
    public event UpdateInfoDelegate updatePlayerData;
    public event UpdateInfoDelegate updatePlayerExperience;
    public event UpdateInfoDelegate OnLevelUp;
    public event UpdateInfoDelegate OnLevelUpViewDisappear;
    public event UpdateInfoDelegate SoundSettingChange;

    /// <summary>
    /// True when updatePlayerData has no subscribers.
    /// </summary>
    public bool isEventEmpty()
    {
        return updatePlayerData == null;
    }

    /// <summary>
    /// Reads Level first, which reloads the field from PlayerPrefs, so the threshold is the saved
    /// level's.
    /// </summary>
    public float LevelupEX
    {
        get { //密度曲线
            float correspondEX = 0;
            if (Level < 5)
            {
                // Levels below 1 fall through to default, which gives a threshold of 0.
                switch (level)
                {
                    case 1: correspondEX = 50; break;
                    case 2: correspondEX = 150; break;
                    case 3: correspondEX = 200; break;
                    case 4: correspondEX = 400; break;
                    default: correspondEX = 0; break;
                }
            }
            else if (level >= 5) {
                // Integer arithmetic. Level 5 gives (240 + 126 - 308) * 10 = 580, and level 8
                // gives (384 + 78 - 308) * 10 = 1540, because 630/8 truncates to 78.
                correspondEX = (48 * level + 630 / level - 308) * 10;
            }
            return correspondEX;
        }
    }

    public int Level
    {
        get
        {
            // On the first read, 1 is saved so that later reads find the key.
            if (!PlayerPrefs.HasKey("level"))
            {
                PlayerPrefs.SetInt("level", 1);
                level = 1;
            }
            else
            {
                level = PlayerPrefs.GetInt("level", 1);
            }
            return level;
        }
        set {
            level =  value;
            PlayerPrefs.SetInt("level", level);
            updateBetNumberList();
            updatePlayerData();
        }
    }

    public float Experience
    {
        get {
            // With no saved key, experience starts at 1 and that value is saved.
            if (!PlayerPrefs.HasKey("experience"))
            {
                PlayerPrefs.SetFloat("experience", 1);
                experience = 1;
            }
            else {
                experience = PlayerPrefs.GetFloat("experience", 0);
            }
            return experience;
        }
        set {
            experience = value;
            // Only one level-up happens per set. For example, at level 1 (threshold 50), setting
            // 260 leaves 210 at level 2, which stays above the 150 threshold until the next set.
            if (value >= LevelupEX)
            {
                // LevelupEX is read again before levelup() runs, so the subtraction uses the old
                // level's threshold.
                experience -= LevelupEX;
                levelup();
            }
            else {
                // Outside Bonus and AutoSpin, the slot state goes back to Normal; levelup() does
                // the same on the other branch.
                if (SlotState.getInstance().State != SlotState.gameState.Bonus && SlotState.getInstance().State != SlotState.gameState.AutoSpin)
                {
                    SlotState.getInstance().State = SlotState.gameState.Normal;
                }
            }
            // The value saved is the one after any carry-over subtraction.
            PlayerPrefs.SetFloat("experience", experience);
            if (updatePlayerExperience != null) {
                updatePlayerExperience();
            }
            if (updatePlayerData != null) updatePlayerData();
        }
    }

    /// <summary>
    /// Raises OnLevelUp; the Experience setter notifies the other listeners after it returns.
    /// </summary>
    private void levelup()
    {
        // level holds the value the LevelupEX read in the Experience setter has just loaded from
        // PlayerPrefs.
        level = level + 1;
        PlayerPrefs.SetInt("level", level);
        updateBetNumberList();
        if (SlotState.getInstance().State != SlotState.gameState.Bonus && SlotState.getInstance().State != SlotState.gameState.AutoSpin)
        {
            SlotState.getInstance().State = SlotState.gameState.Normal;
        }
        if (OnLevelUp != null) OnLevelUp();
    }

    //启动金币
    public void setStartUpMoney(long startUpMoney)
    {
        money = startUpMoney;
    }

    public long Money
    {
        get
        {
            return money;
        }
        set {
            // A decrease or an unchanged value applies at once with a single notification.
            if (value <= money)
            {
                money = value;
                if (updatePlayerData != null)
                {
                    updatePlayerData();
                }
                return;
            }
            // The increase is split into 15 equal steps plus a remainder; for example, going from
            // 100 to 1010 gives steps of 60 and a remainder of 10.
            long d = (value - money) / 15;
            long m = (value - money) % 15;
            // The coroutine runs to its first yield right away, so after this set, Money already
            // reads start plus one step, not the target. Each step adds to the balance, so a
            // change made meanwhile is kept.
            StartCoroutine(jumpMoneyText(d, m));
        }
    }

    private IEnumerator jumpMoneyText(long delta,long left)
    {
        for (int j = 0; j < 15; j++)
        {
            money += delta;
            if (updatePlayerData != null)
            {
                updatePlayerData();
            }
            // Yielding a plain number makes Unity resume on the next frame, so the steps are one
            // frame apart.
            yield return 0.05;
        }
        if (left != 0)
        {
            yield return 0.05;
            money += left;
            if (updatePlayerData != null)
            {
                updatePlayerData();
            }
        }
        yield break;
    }

    public bool SoundOn
    {
        // The state is the one SettingDialogHolder keeps.
        get {
            return SettingDialogHolder.isMusicOn();
        }
        set {
            // Stores 1 for on and 0 for off under the SettingDialogHolder.MUSIC key.
            PlayerPrefs.SetInt(SettingDialogHolder.MUSIC, value ? 1 : 0);
        }
    }

    /// <summary>
    /// The bands cover every positive total without gaps; for example, 350 adds 4.5. A total of
    /// zero or less adds nothing. Each gain goes through the Experience setter, so it can cause a
    /// level-up.
    /// </summary>
    public void addEXForTotalBet(int totalbet)
    {
        if (totalbet >= 1 && totalbet <= 100)
        {
            Experience += 2;
        }
        else if (totalbet >= 101 && totalbet <= 300)
        {
            Experience += 3;
        }
        else if (totalbet >= 301 && totalbet <= 400)
        {
            Experience += 4.5f;
        }
        else if (totalbet >= 401 && totalbet <= 1000)
        {
            Experience += 7.5f;
        }
        else if (totalbet >= 1001 && totalbet <= 2000)
        {
            Experience += 12;
        }
        else if (totalbet >= 2001 && totalbet <= 5000)
        {
            Experience += 15;
        }
        else if (totalbet >= 5001 && totalbet <= 10000)
        {
            Experience += 22.5f;
        }
        else if (totalbet >= 10001 && totalbet <= 20000)
        {
            Experience += 30;
        }
        else if (totalbet >= 20001 && totalbet <= 50000)
        {
            Experience += 37.5f;
        }
        else if (totalbet >= 50001 && totalbet <= 100000)
        {
            Experience += 45;
        }
        else if (totalbet >= 100001 && totalbet <= 200000)
        {
            Experience += 52.5f;
        }
        else if (totalbet >= 200001 && totalbet <= 500000)
        {
            Experience += 60;
        }
        else if (totalbet >= 500001 && totalbet <= 1000000)
        {
            Experience += 67.5f;
        }
        else if (totalbet >= 1000001 && totalbet <= 20000000)
        {
            Experience += 75;
        }
        else if (totalbet >= 20000001)
        {
            Experience += 90;
        }
    }

    /// <summary>
    /// 超人品经验值累计
    /// </summary>
    /// <param name="totalbet"></param>
    public void AddEXForCasino(long totalbet)
    {
        // The bands are contiguous from 1 upward; for example, 20000 adds 25, and zero or less
        // adds nothing.
        if (totalbet >= 1 && totalbet <= 500)
        {
            Experience += 3;
        }
        else if (totalbet >= 501 && totalbet <= 1000)
        {
            Experience += 5;
        }
        else if (totalbet >= 1001 && totalbet <= 10000)
        {
            Experience += 10;
        }
        else if (totalbet >= 10001 && totalbet <= 50000)
        {
            Experience += 25;
        }
        else if (totalbet >= 50001 && totalbet <= 100000)
        {
            Experience += 30;
        }
        else if (totalbet >= 100001 && totalbet <= 1000000)
        {
            Experience += 40;
        }
        else if (totalbet >= 1000001 && totalbet <= 50000000)
        {
            Experience += 50;
        }
        else if (totalbet >= 50000001 && totalbet <= 100000000)
        {
            Experience += 60;
        }
        else if (totalbet > 100000000)
        {
            Experience += 70;
        }
    }
    

    /// <summary>
    /// 升级bonus金币
    /// </summary>
    /// <returns></returns>
    public int levelUPBonusCoins()
    {
        // Reads the cached level field, so level 2 gives 1000, level 5 gives 2500 and level 1
        // gives 500.
        return 1000 + (level - 2) * 500;
    }

    public Dictionary<string, int> MaxBetDic
    {
        get
        {
            // All entries are added together on the first read, so checking for the "1" key
            // detects whether they have been filled.
            if (!maxBetDic.ContainsKey("1"))
            {
                maxBetDic["1"] = 15;
                    maxBetDic["2"] = 20;
                    maxBetDic["3"] = 25;
                    maxBetDic["4"] = 50;
                    maxBetDic["6"] = 100;
                    maxBetDic["7"] = 200;
                    maxBetDic["8"] = 250;
                    maxBetDic["9"] = 500;
                    maxBetDic["12"] = 1000;
                    maxBetDic["14"] = 2000;
                    maxBetDic["16"] = 2500;
                    maxBetDic["18"] = 5000;
                    maxBetDic["20"] = 10000;
                    maxBetDic["25"] = 20000;
                    maxBetDic["30"] = 25000;
                    maxBetDic["35"] = 50000;
                    maxBetDic["40"] = 100000;
                    maxBetDic["50"] = 500000;
                    maxBetDic["55"] = 1000000;
                    maxBetDic["60"] = 10000000;
            }
            return maxBetDic;
        }
    }

    public void updateBetNumberList()
    {
    }

    public int maxBetNumber()
    {
        // Returns the last entry, 10000000 while the list keeps its initial contents.
        return betNumberList[betNumberList.Count - 1];
    }

    //mega bonus
    public int MegaBonus()
    {
        // Integer division pairs the levels: levels 1 and 2 give 150 and levels 3 and 4 give 200.
        // The value reaches the cap of 1000 at level 35, where (34/2)*50 + 150 = 1000.
        int result = 150 + (level - 1) / 2 * 50;
        if (result >= 1000)
        {
            result = 1000;
        }
        return result;
    }

    /// <summary>
    /// Forwards to the OnLevelUpViewDisappear listeners, if there are any.
    /// </summary>
    public void OnLevelUpViewDisappearEvent()
    {
        if (OnLevelUpViewDisappear != null)
        {
            OnLevelUpViewDisappear();
        }
    }
}
