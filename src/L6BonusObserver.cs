using UnityEngine;

public class L6BonusObserver:BonusObserver {

    public L6BonusObserver()
    {
        slotID = "slot06";
    }

    public override bool CheckIfHaveBonus(string[,] results, bool checkToAddBonus = false)
    {
        bool haveBonus = false;

        int bonusCount = 0;

        // Same line scan as L4 and L5: the last line with three or more matches wins.
        for (int i = 0; i < BetController.PlayedLines; i++)
        {
            int temp = 0;

            int[] row = SlotPayTable.payRules[i];

            for (int j = 0; j < 5; j++)
            {
                string test = results[row[j], j];

                if (string.Equals(test, BonusManager.BonusImgName))
                {
                    temp++;
                }
                if (temp >= 3)
                {
                    bonusCount = temp;
                }


            }
        }
        haveBonus = bonusCount >= 3;
        if (haveBonus)
        {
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
