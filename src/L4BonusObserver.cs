/*
 * Bonus check for slot04 that counts bonus symbols only along played paylines: for each of the
 * first BetController.PlayedLines rules in SlotPayTable.payRules it reads one cell per reel across
 * five reels, using the rule's entry as the row.
 */
using UnityEngine;

public class L4BonusObserver : BonusObserver {

    public L4BonusObserver()
    {
        slotID = "slot04";
    }

    public override bool CheckIfHaveBonus(string[,] results, bool checkToAddBonus = false)
    {
        bool haveBonus = false;

        int bonusCount = 0;

        for (int i = 0; i < BetController.PlayedLines; i++)
        {
            int lineBonusCount = 0;

            int[] row = SlotPayTable.payRules[i];

            for (int j = 0; j < 5; j++)
            {
                if (string.Equals(results[row[j], j], BonusManager.BonusImgName))
                {
                    lineBonusCount++;
                }
                // Once a line reaches three, bonusCount takes that line's running count, so the
                // result comes from the last line to reach three, not the largest; e.g. a line
                // with 5 then a line with 3 gives 3.
                if (lineBonusCount >= 3)
                {
                    bonusCount = lineBonusCount;
                }


            }
        }
        haveBonus = bonusCount >= 3;
        if (haveBonus)
        {
            // Level is 0 for three, 1 for four and 2 for five.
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
