/*
 * Tracks lifetime bets and winnings and reports their ratio as RTP. The totals, the play count and
 * a zero-spin count are persisted in PlayerPrefs, with the long totals stored as strings.
 */
using System;
using UnityEngine;

public class RTPController : MonoBehaviour
{
    public static int[] first50 = new int[50] {    1,0,0,1,0,1,0,2,1,1,
                                                1,1,0,1,0,2,0,1,0,1,
                                                0,0,0,0,1,0,0,0,1,1,
                                                0,1,1,1,1,1,0,1,1,1,
                                                0,0,2,1,0,1,1,0,0,0};

    public static float RTP
    {
        get
        {
            if (TotalLost!=0)
                {
                // Recomputed on every read while TotalLost is nonzero; otherwise the last stored
                // value is returned.
                RTPController.rtp = (float)TotalWin / (float)TotalLost;
            }
            return RTPController.rtp;
        }
        set
        {
            RTPController.rtp = value;
        }
    }

    public static long TotalWin;
    public static long TotalLost;
    public static int TOTALPLAY;
    public static int zeroSpinCount;
    public static float rtp = 0;
    /// <summary>
    /// RestoreData replaces this with 5 or 6, because Random.Range with int arguments excludes its
    /// upper bound.
    /// </summary>
    public static int MaxZeroLimited = 7;

    public static void SaveData()
    {
        PlayerPrefs.SetInt("TOTALPLAYSLOT", TOTALPLAY);
        PlayerPrefs.SetInt("zeroSpinCount", zeroSpinCount);
        // Long totals are written as decimal strings, which RestoreData parses back with
        // long.Parse.
        PlayerPrefs.SetString("TotalWin", TotalWin.ToString());
        PlayerPrefs.SetString("TotalLost", TotalLost.ToString());
        PlayerPrefs.Save();
    }
    public static void RestoreData()
    {
        TOTALPLAY = PlayerPrefs.GetInt("TOTALPLAYSLOT", 0);
        zeroSpinCount = PlayerPrefs.GetInt("zeroSpinCount", 0);
        TotalWin = long.Parse(PlayerPrefs.GetString("TotalWin", "0"));
        TotalLost = long.Parse(PlayerPrefs.GetString("TotalLost", "0"));
        MaxZeroLimited = UnityEngine.Random.Range(5, 7);
        if (TotalLost != 0)
        {
            RTP = (float)TotalWin / (float)TotalLost;
        }
    }

}
