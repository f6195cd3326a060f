/*
 * Bonus check for slot05 that counts bonus symbols only along played paylines: for each of the
 * first BetController.PlayedLines rules in SlotPayTable.payRules it reads one cell per reel over
 * five reels, the rule giving the row.
 */
using UnityEngine;

/// <summary>
/// L5 bonus observer. To check if L5 behing triggered and go bonus if it is.
/// </summary>
public class L5BonusObserver:BonusObserver {


    public L5BonusObserver()
    {
        slotID = "slot05";
    }

    public override bool CheckIfHaveBonus(string[,] results, bool checkToAddBonus = false)
    {
        bool haveBonus = false;

        int bonusCount = 0;

        for (int i = 0; i < BetController.PlayedLines; i++)
        {
            int lineBonusCount = 0;

            // Each rule needs at least five entries, each a valid row index into results.
            int[] row = SlotPayTable.payRules[i];

            for (int j = 0; j < 5; j++)
            {
                if (string.Equals(results[row[j], j], BonusManager.BonusImgName))
                {
                    lineBonusCount++;
                }
                // bonusCount is overwritten by each line that reaches three, so a later line's
                // count replaces an earlier one, e.g. 4 then 3 leaves 3.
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
