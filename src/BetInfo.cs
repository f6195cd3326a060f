/*
 * Records one bet: the numbers it covers, its chip sprite, its last position and its amount. It
 * pays betMoney times a multiplier that depends on how many numbers are covered.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BetInfo
{
    public List<int> selectNumbers = new List<int>();
    public Vector3 lastPosition = Vector3.zero;
    public Sprite betImage;
    public long betMoney;

    public int Rate
    {
        get
        {
			// For example, a 2-number bet of 50 pays 50*18 = 900 when the result is one of those
			// numbers. Counts not listed, such as 5, give 0, so that bet pays nothing.
			switch (selectNumbers.Count)
			{
				case 1:
					return 36;
				case 2:
					return 18;
				case 3:
					return 12;
				case 4:
					return 8;
				case 6:
					return 6;
				case 12:
					return 3;
				case 16:
				case 18:
				case 20:
					return 2;
				default:
					return 0;
			}
		}
    }

    private bool DidBetWinNumber(int result)
    {
        if (selectNumbers.Contains(result))
        {
            return true;
        }
        return false;
    }

    public long MoneyCanGetFromNumber(int result)
    {
        long returnMoney = 0;
        if (DidBetWinNumber(result))
        {
            returnMoney = betMoney * Rate;
        }
        else
        {
            returnMoney = 0;
        }
        return returnMoney;
    }

    public void AddBetNumber(int number)
    {
        // Duplicates are skipped, so Count is the number of distinct numbers, which is what Rate
        // relies on.
        if (!selectNumbers.Contains(number))
        {
            selectNumbers.Add(number);
        }
    }
}
