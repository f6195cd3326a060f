/*
 * Runs a large batch of simulated spins through PreSpinController and logs totals, RTP, bonus
 * rate, maximum win and big-win rates. The counters are static and never reset, so repeated runs
 * add up.
 */
using System;
using UnityEngine;

public class SlotSimulationController : MonoBehaviour
{
    private static long SimulateLostMoney;
    private static long SimulateWonMoney = 0;
    private static long MaxWin;
    private static int SimulateTime;
    private static long zeroCount;
    private static long bigWinCount;
    private static long huuugeWinCount;
    private static int ranN;
    private static int SimulateBonusTime;

    public static void ToggleSimulation()
    {
        var bet = BetController.StaticBetPerLine*BetController.StaticPlayedLines;
        // Ten million spins at the current total bet.
        SimulationForTimes(10000000, bet);
    }

    public static void SimulationForTimes(long times, int betMoney)
    {

        for (int i = 0; i < times; i++)
        {
            simulateSlot(betMoney);
        }

        // The Win field is the payout of the last simulated spin only.
        Debug.LogError(string.Format("Bet:{0},Win:{1},TotalBet:{2},TotalWin:{3},RTP:{4:P2},SimulateTimes:{5}",
            betMoney, PreSpinController.PreviousMoneyCanGet, SimulateLostMoney, SimulateWonMoney,((float)SimulateWonMoney)/((float)SimulateLostMoney),SimulateTime));
        Debug.LogError(string.Format("Bonus:{0},Bonus%:{1:P2},MaxWin:{2},Zero:{3}",SimulateBonusTime,(float)SimulateBonusTime/(float)SimulateTime,MaxWin,zeroCount));
        Debug.LogError(string.Format("Bigwin:{0},Bigwin%:{1:P2},HuuuugeWin:{2},Huuugewin%{3:P2}",bigWinCount,(float)bigWinCount/(float)SimulateTime,huuugeWinCount,(float)huuugeWinCount/(float)SimulateTime));
    }

    private static void simulateSlot(int betMoney)
    {
        ranN = UnityEngine.Random.Range(0, 1000);
        // The shaped spin runs when ranN exceeds the limit: 599 of 1000 draws once TOTALPLAY
        // passes 120, 339 of 1000 before.
        var rLimited = RTPController.TOTALPLAY > 120 ? 400 : 660;
        if (ranN > rLimited) {
            // This path also writes currentFrequence to PlayerPrefs on every simulated spin.
            PreSpinController.SpinReelPreviously();
        }
        else {
            PreSpinController.SimulateForOne();
        }
        SimulateLostMoney += betMoney;
        // Recomputes payout and bonus for whichever grid view now holds, so both branches are read
        // the same way.
        PreSpinController.checkWinPreviously();
        if (PreSpinController.priviousBonusFlag)
        {
            SimulateBonusTime++;
        }
        SimulateWonMoney += PreSpinController.PreviousMoneyCanGet;
        SimulateTime++;
        if (PreSpinController.PreviousMoneyCanGet > MaxWin)
        {
            MaxWin = PreSpinController.PreviousMoneyCanGet;
        }
        if (PreSpinController.PreviousMoneyCanGet == 0)
        {
            zeroCount++;
        }
        if (PreSpinController.PreviousMoneyCanGet > 7 * betMoney)
        {
            bigWinCount++;
        }
        // A payout above 30 times the bet also counted as a big win above, so huge wins are a
        // subset of big wins.
        if (PreSpinController.PreviousMoneyCanGet > 30 * betMoney)
        {
            huuugeWinCount++;
        }
    }
}
