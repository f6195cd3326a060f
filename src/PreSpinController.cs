/*
 * Generates reel outcomes and picks among random spins by their payout. SimulateForOne or
 * SimulateForReel fills the shared view buffer with 5 reels of 3 symbols. checkWinPreviously then
 * turns view into PreviousResult and sums payline wins into PreviousMoneyCanGet and the bonus
 * flag. Each public spin method rerolls until the payout lands in a target band or a shared
 * attempt counter runs out. SpinReelPreviously also keeps a spin counter in PlayerPrefs so that a
 * large win is forced every BigWinFrequence spins.
 */
using System;
using UnityEngine;

public class PreSpinController : MonoBehaviour {
    /// <summary>
    /// Number of spins between forced large wins, checked against currentFrequence in
    /// SpinReelPreviously.
    /// </summary>
    public static int BigWinFrequence = 20;
    public static int currentFrequence = 0;
    /// <summary>
    /// Set after a spin paid more than the total bet; the next SpinReelPreviously call then rerolls
    /// such wins away until the periodic reset clears it.
    /// </summary>
    public static bool DidReturnBigWin = false;
    /// <summary>
    /// Shared buffer indexed [reel][row]; every Simulate method overwrites it and returns this same
    /// array, so a returned grid changes on the next simulation.
    /// </summary>
    public static int[][] view;
    /// <summary>
    /// Same symbols as view but indexed [row, reel], the layout the payline lookup uses.
    /// </summary>
    public static int[,] PreviousResult = new int[3, 5];
    public static long PreviousMoneyCanGet = 0;
    /// <summary>
    /// Rerolls used by the current spin method; the break checks run after the increment, so a loop
    /// stops once it reaches the cap.
    /// </summary>
    public static int MaxCheckRepeat = 0;
    public static bool priviousBonusFlag = true;

    /// <summary>
    /// Counts the initial spin in currentFrequence and persists it before the forced-win check. All
    /// loops share MaxCheckRepeat without a reset, so the forced-win loop gets only the attempts
    /// left; if the cap is already spent it still rerolls once.
    /// </summary>
    public static void SpinReelPreviously()
    {
        MaxCheckRepeat = 0;
        currentFrequence = PlayerPrefs.GetInt("currentFrequence", 0);
        SimulateForOne();
        checkWinPreviously();
        var bet = BetController.StaticBetPerLine * BetController.StaticPlayedLines;
        // Forced-win target is ten times the total bet, capped at 1000; a total bet of 50 gives
        // 500, one of 200 gives 1000.
        var hugeWinMoney = bet * 10 > 1000 ? 1000 : bet * 10;
        var bigWinMoney = bet;

        if (DidReturnBigWin)
        {
            // A large win was already given, so reroll until the payout is at most the bet and no
            // bonus appears.
            while (PreviousMoneyCanGet > bigWinMoney || priviousBonusFlag)
            {
                SimulateForOne();
                checkWinPreviously();
                MaxCheckRepeat++;
                if (MaxCheckRepeat >= 12) break;
            }

        }
        else if (PreviousMoneyCanGet > bigWinMoney)
        {
            DidReturnBigWin = true;
        }
        else
        {
            // No large win, so reroll toward a zero payout without a bonus; the first payout above
            // the bet is instead kept and marks DidReturnBigWin.
            while (PreviousMoneyCanGet != 0 || priviousBonusFlag)
            {

                SimulateForOne();
                checkWinPreviously();
                MaxCheckRepeat++;
                if (MaxCheckRepeat >= 12) break;
            }
        }

        currentFrequence++;
        PlayerPrefs.SetInt("currentFrequence", currentFrequence);

        // Periodic forced win: reroll until the payout reaches hugeWinMoney, then reset the
        // counter and the big-win flag.
        if (currentFrequence >= BigWinFrequence)
        {
            while (PreviousMoneyCanGet < hugeWinMoney)
            {
                SimulateForOne();
                checkWinPreviously();
                MaxCheckRepeat++;
                if (MaxCheckRepeat >= 12) break;
            }
            //reset frequence
            currentFrequence = 0;
            PlayerPrefs.SetInt("currentFrequence", currentFrequence);
            DidReturnBigWin = false;
        }
    }

    public static int[][] SimulateInHardWay()
    {
        MaxCheckRepeat = 0;
        SimulateForOne();
        checkWinPreviously();
        // Rerolls toward a zero payout, up to 12 extra spins.
        while (PreviousMoneyCanGet != 0)
        {
            SimulateForOne();
            checkWinPreviously();
            MaxCheckRepeat++;
            if (MaxCheckRepeat >= 12) break;
        }
        return view;
    }
    public static int[][] SimulateInNormalWay()
    {
        MaxCheckRepeat = 0;
        SimulateForOne();
        checkWinPreviously();
        var bet = BetController.StaticBetPerLine * BetController.StaticPlayedLines;
        // Accepts any payout no larger than the total bet.
        while (PreviousMoneyCanGet > bet)
        {
            SimulateForOne();
            checkWinPreviously();
            MaxCheckRepeat++;
            if (MaxCheckRepeat >= 12) break;
        }
        return view;
    }
    public static int[][] SimulateInEasyWay()
    {
        MaxCheckRepeat = 0;
        SimulateForOne();
        checkWinPreviously();
        var bet = BetController.StaticBetPerLine * BetController.StaticPlayedLines;
        // Accepts a payout between one and two times the total bet; with a total bet of 100 that
        // is 100 to 200.
        while (PreviousMoneyCanGet < bet || PreviousMoneyCanGet > bet *2)
        {
            SimulateForOne();
            checkWinPreviously();
            MaxCheckRepeat++;
            if (MaxCheckRepeat >= 12) break;
        }
        return view;
    }
    public static int[][] SimulateInBetterWay()
    {
        MaxCheckRepeat = 0;
        // Draws from HuuugeWinReels and aims for 7 to 10 times the total bet, allowing 15 rerolls.
        SimulateForReel(ReelImageController.HuuugeWinReels);
        checkWinPreviously();
        var maxBound = BetController.StaticBetPerLine * BetController.StaticPlayedLines * 10;
        var minBound = BetController.StaticBetPerLine * BetController.StaticPlayedLines * 7;
        while (PreviousMoneyCanGet > maxBound || PreviousMoneyCanGet < minBound)
        {
            SimulateForReel(ReelImageController.HuuugeWinReels);
            checkWinPreviously();
            MaxCheckRepeat++;
            if (MaxCheckRepeat >= 15) break;
        }
        return view;
    }

    public static int[][] SimulateInBestWay()
    {
        MaxCheckRepeat = 0;
        SimulateForReel(ReelImageController.HuuugeWinReels);
        checkWinPreviously();
        // Same strips as SimulateInBetterWay, aiming higher: 20 to 35 times the total bet.
        var maxBound = BetController.StaticBetPerLine * BetController.StaticPlayedLines * 35;
        var minBound = BetController.StaticBetPerLine * BetController.StaticPlayedLines * 20;
        while (PreviousMoneyCanGet > maxBound || PreviousMoneyCanGet < minBound)
        {
            SimulateForReel(ReelImageController.HuuugeWinReels);
            checkWinPreviously();
            MaxCheckRepeat++;
            if (MaxCheckRepeat >= 15) break;
        }
        return view;
    }

    private static int[][] SLOTREELSTRIPS;
    public static int[][] SimulateForOne() {
        if (view == null) {
            view = new int[5][] { new[] { -1, -1, -1 }, new[] { -1, -1, -1 }, new[] { -1, -1, -1 }, new[] { -1, -1, -1 }, new[] { -1, -1, -1 } };
        }
        int reel = view.Length;
        int length = ReelImageController.ReelStrips.Length;

        // Bonus state draws from FreeReels; any other state draws from ReelStrips.
        if (SlotState.getInstance().State == SlotState.gameState.Bonus) {
            SLOTREELSTRIPS = ReelImageController.FreeReels;
        } else {
            SLOTREELSTRIPS = ReelImageController.ReelStrips;
        }

        // The reel count is bounded by ReelStrips.Length even when FreeReels is in use.
        for (int i = 0; i < reel && i < length; i++) {
            // Each reel shows three consecutive strip symbols from a random start, wrapping at the
            // end; start 9 on a 10-symbol strip yields positions 9, 0, 1.
            var ran = UnityEngine.Random.Range(0, SLOTREELSTRIPS[i].Length);
            var ran1 = ran + 1;
            var ran2 = ran + 2;
            ran1 %= SLOTREELSTRIPS[i].Length;
            ran2 %= SLOTREELSTRIPS[i].Length;
            view[i][0] = SLOTREELSTRIPS[i][ran];
            view[i][1] = SLOTREELSTRIPS[i][ran1];
            view[i][2] = SLOTREELSTRIPS[i][ran2];
        }
        return view;
    }

    public static int[][] SimulateForReel(int[][] forceReel)
    {
        if (view == null)
        {
            view = new int[5][] { new[] { -1, -1, -1 }, new[] { -1, -1, -1 }, new[] { -1, -1, -1 }, new[] { -1, -1, -1 }, new[] { -1, -1, -1 } };
        }
        int size = view.Length;
        int length = ReelImageController.ReelStrips.Length;
        for (int i = 0; i < size && i < length; i++)
        {
            var ran = UnityEngine.Random.Range(0, forceReel[i].Length);
            var ran1 = ran + 1;
            var ran2 = ran + 2;
            ran1 %= forceReel[i].Length;
            ran2 %= forceReel[i].Length;
            view[i][0] = forceReel[i][ran];
            view[i][1] = forceReel[i][ran1];
            view[i][2] = forceReel[i][ran2];
        }
        return view;
    }

    /// <summary>
    /// Rebuilds a 3x5 grid of rows by columns from view and sums the played paylines. Any call to
    /// a Simulate method must be followed by this call before the payout is read.
    /// </summary>
    public static void checkWinPreviously()
    {
        PreviousMoneyCanGet = 0;
        PreviousResult = new int[3, 5];
        for (int i = 0; i < 5; i++)
        {

            for (int x = 0; x < 3; x++)
            {
                PreviousResult[x, i] = view[i][x];
            }

        }
        // Only the first StaticPlayedLines entries of payRules are paid.
        for (int i = 0; i < BetController.StaticPlayedLines; i++)
        {
            int[] payline = SlotPayTable.payRules[i];
            getMoneyPreviously(payline);
        }
        // Stored for the spin methods, which treat a bonus as something to reroll away when
        // limiting wins.
        priviousBonusFlag = BonusManager.getInstance().CheckPreviousResultHaveBonus(PreviousResult);

    }

    /// <summary>
    /// Each payline entry is the row to read on the reel at that index. Symbol 8 matches anything
    /// after the first reel. The count runs from reel 0 until the first mismatch. The first reel
    /// always matches itself, so a paying line counts 2 to 5. For example, symbols 3, 8, 3, 5, 3
    /// give a count of 3 and pay iconScore[name][3] times the bet per line.
    /// </summary>
    public static void getMoneyPreviously(int[] payline)
    {
        //first icon is 0
        int first = PreviousResult[payline[0], 0];
        int second = PreviousResult[payline[1], 1];

        if (first == second || second == 8)
        {
            int concurrenceIconCount = 0;
            //complete with 5 icons
            for (int i = 0; i < 5; i++)
            {
                if (first == PreviousResult[payline[i], i] || PreviousResult[payline[i], i] == 8)
                {
                    concurrenceIconCount++;
                }
                else
                {
                    break;
                }
            }

            //get money of first-in-line's icon
            string name = SceneInfoManager.Instance.iconList[first];
            int[] score = SlotPayTable.iconScore[name];
            // The score array is indexed by match count, so it needs entries up to index 5.
            PreviousMoneyCanGet += (long)score[concurrenceIconCount] * BetController.StaticBetPerLine;
        }

    }

    private static bool checkBonusPresiously() {
        return BonusManager.getInstance().CheckPreviousResultHaveBonus(PreviousResult);
    }

}
