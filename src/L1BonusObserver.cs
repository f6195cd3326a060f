/*
 * Bonus check for slot01: counts every cell of the result grid equal to BonusManager.BonusImgName,
 * anywhere on the grid, and reports a bonus at three or more.
 */
using UnityEngine;

public class L1BonusObserver:BonusObserver {

    public L1BonusObserver()
    {
        slotID = "slot01";
    }

    public override bool CheckIfHaveBonus(string[,] results, bool checkToAddBonus = false)
    {


        bool haveBonus = false;

        int bonusCount = 0;
        foreach (string s in results)
        {
            if (string.Equals(s, BonusManager.BonusImgName))
            {
                bonusCount++;
            }
        }

        haveBonus = bonusCount >= 3;

        if (haveBonus)
        {
            // Maps the count to a level: 3 gives 0, 4 gives 1, 5 or more gives 2.
            BonusManager.BonusLevl = bonusCount >= 5 ? 2 : bonusCount - 3; 
        }

        return haveBonus;
    }

    public override void ProcessBonus()
    {
        
    }

    public override void StartBonus()
    {
        
    }
}
