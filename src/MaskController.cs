/*
 * Maps a bet area to the cell indices 0 to 37 it covers and can highlight them through MaskUI.
 * Start finds the MaskUI on the GreenMask object and builds BetDic, so named bets resolve only
 * after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaskController : MonoBehaviour
{
    public MaskUI maskUI;

    public int[] betIndex;

    public Dictionary<string, int[]> BetDic = new Dictionary<string, int[]>();

    private void generateDictionary()
    {
        // betIndex holds 0 to 37 in order, one entry per cell.
        betIndex = new int[38];
        int mun = betIndex.Length;
        for (int i = 0; i < mun; i++)
        {
            betIndex[i] = i;
        }
        //球里的指定数字
        BetDic.Add("0", new int[] { 36 });
        // Indices 36 and 37 are the two cells outside the grid; "000" covers both.
        BetDic.Add("00", new int[] { 37 });
        BetDic.Add("000", new int[] { 36, 37 });
        //red
        BetDic.Add("red", new int[] { 0, 2, 4, 6, 8, 11, 13, 15, 17, 18, 20, 22, 24, 26, 29, 31, 33, 35 });
        BetDic.Add("black", new int[] { 1, 3, 5, 7, 9, 10, 12, 14, 16, 19, 21, 23, 25, 27, 28, 30, 32, 34 });
    }


    // Use this for initialization
    void Start()
    {
        GameObject go = GameObject.Find("GreenMask");
        maskUI = go.GetComponent<MaskUI>();
        generateDictionary();
    }

    public void ChangeGreenAreaForRange(string range, BetAreaCollider sender, out List<int> selectNumbers, bool shouldMaskAsGreen = true) //绿色区域变化
    {
        // Any highlight is cleared first, even when shouldMaskAsGreen is false; selectNumbers is
        // set in every case.
        DisMissAllGreen();
        List<int> numbers = new List<int>();

        if (range == "continue")
        {

            for (int i = sender.min; i <= sender.max; i++)
            {
                numbers.Add(i);
            }
        }
        else if (range == "dengcha")
        {
            // "dengcha" steps by 3 from sender.min while below 36, so min 1 yields 1, 4, ..., 34,
            // twelve cells.
            for (int i = sender.min; i < 36; i += 3)
            {
                numbers.Add(i);
            }
        }
        else if (range == "even")
        {
            // "even" yields the indices 1, 3, ..., 35 and "odd" yields 0, 2, ..., 34, eighteen
            // each.
            for (int i = 1; i < 36; i += 2)
            {
                numbers.Add(i);
            }
        }
        else if (range == "odd")
        {
            for (int i = 0; i < 36; i += 2)
            {
                numbers.Add(i);
            }
        }
        else
        //direct number
        {
            // Other ranges look up sender.numberRange rather than range, and a key absent from
            // BetDic throws KeyNotFoundException.
            int[] this_numbers = BetDic[sender.numberRange];
            for (int i = 0; i < this_numbers.Length; i++)
            {
                numbers.Add(this_numbers[i]);
            }
        }
        selectNumbers = numbers;
        if (shouldMaskAsGreen)
        {
            maskUI.ActivateGreenMask(numbers);
        }
    }

    public void DisMissAllGreen()
    {
        maskUI.dismissAllGreenMask();
    }
}
