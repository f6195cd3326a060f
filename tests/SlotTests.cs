/*
 * Drives the slot machine end to end. Each test signs in as a guest and opens the slot from Home
 * with EnterSlot, then presses the spin button, calls bet handlers or writes machine state
 * directly. It checks balances, shown texts and the updateChips bodies sent to the server. The
 * slot balance comes from PlayerDataSlot and changes at once, while the poker player's total
 * matches it only after the server's updateChips reply. Spins stop on a result prepared beforehand
 * by PreSpinController, and the GameRun seed and the saved TOTALPLAYSLOT count decide which result
 * a spin gets, so tests can expect particular outcomes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZBTexasPoker;

namespace Tests
{
    /// <summary>The slot machine (issue 10), entered from Home after a guest sign-in.</summary>
    public class SlotTests
    {
        /// <summary>Sign-in, Home, then the slot through Home's button. PREFS runs before the start (saved data).</summary>
        static GameRun EnterSlot(long chips = 50000, int seed = 1, Action prefs = null)
        {
            // Tests rely on seed 1 and seed 141 giving known reels.
            var run = new GameRun(seed);
            // A new process starts with these lists empty; ResetStatics puts back the same list objects only.
            Setting.iconsSprites.Clear();
            Setting.blurIcons.Clear();
            SlotPayTable.CleanTable();
            // Today's daily sign is taken, so Home opens no sign dialog.
            PlayerPrefs.SetString(SignDialog.SIGN_AWARD, DateTime.Now.ToString("MM/dd/yyyy"));
            // prefs runs after the settings above and before sign-in, so it can seed saved play
            // counts or timers that the slot then reads.
            if (prefs != null) prefs();
            // The chips passed to LoginReply become the slot's starting balance; the default total
            // bet is 2% of it, for example 1000 for 50000 and 100 for 5000.
            run.Do("wait 1", GameRun.Gate, "wait 0.5", "send LoadingPage signInAsGuest", "wait 0.5", GameRun.LoginReply(chips), "wait 2");
            return run.Do("send HomePageUIManager openSlotGame", "wait 2");
        }

        /// <summary>
        /// Looked up on every read, so it always refers to the machine in the current scene.
        /// </summary>
        static slotMachine Slot { get { return GameObject.Find("slotMachine").GetComponent<slotMachine>(); } }
        static long Money { get { return PlayerDataSlot.Instance.Money; } }
        static SlotState.gameState State { get { return SlotState.getInstance().State; } }
        /// <summary>
        /// A press and release with no wait between spins once; holding 0.6 seconds between them
        /// starts auto spin.
        /// </summary>
        const string Spin = "send SpinManager TouchDown";
        const string Release = "send SpinManager TouchUp";

        [Fact]
        public void EntersFromHomeWithTheChipsAndGoesBackWithThem()
        {
            using (var run = EnterSlot())
            {
                Assert.Equal("slots", run.Scene);
                Assert.Equal(50000, Money);
                // 50000 is shown as 50K.
                Assert.Equal("50K", run.Text("PlayerData/moneyDisplay"));
                // After one spin and the server's empty reply to updateChips, the slot balance has
                // changed and the poker player's total equals it.
                run.Do(Spin, Release, "wait 10", "reply game.tableHandler.updateChips {}", "wait 0.5");
                long money = Money;
                Assert.NotEqual(50000, money);
                Assert.Equal(money, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                run.Do("send GamePageUIController switchToScene Home", "wait 2");
                Assert.Equal("Home", run.Scene);
                // Home shows the same amount with a $ prefix, and reopening the slot starts from
                // it rather than from the sign-in chips.
                Assert.Equal("$" + ZBTexasPokeGame.getLongStrForChips(money), run.Text("bottomBar/money"));
                run.Do("send HomePageUIManager openSlotGame", "wait 2");
                Assert.Equal(money, Money);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void BetHandlersChangeTheBetAndTheTotalsShown()
        {
            using (var run = EnterSlot())
            {
                // At 50000 chips: 20 lines at 50 a line, 1000 in all.
                Assert.Equal(new[] { "20", "50", "1K" }, new[] { run.Text("linePlayText"), run.Text("betPerlineText"), run.Text("TotalText") });
                // From 50 the first step down gives 25, and the second is refused by the rule
                // noted below.
                run.Do("send betManager minusBetPerline", "send betManager minusBetPerline");
                Assert.Equal("25", run.Text("betPerlineText")); // 10 x 20 lines is no more than 0.5% of 50000: refused
                // Two steps up from 25 reach 100, and one line fewer gives 19 × 100 = 1900, shown
                // as 1.9K.
                run.Do("send betManager addBetPerline", "send betManager addBetPerline", "send betManager minusLinesPlayed");
                Assert.Equal(new[] { "19", "100", "1.9K" }, new[] { run.Text("linePlayText"), run.Text("betPerlineText"), run.Text("TotalText") });
                // betMax sets 2500 a line on 20 lines, 50000 in all, the whole balance.
                run.Do("send betManager addLinesPlayed", "send betManager betMax");
                Assert.Equal(new[] { "20", "2.5K", "50K" }, new[] { run.Text("linePlayText"), run.Text("betPerlineText"), run.Text("TotalText") });
            }
        }

        [Fact]
        public void SpinChargesTheBetStopsOnThePreparedResultAndPaysTheLines()
        {
            using (var run = EnterSlot(5000))
            {
                run.Do(Spin, Release, "wait 0.5");
                // 5000 chips give a total bet of 100, charged at once.
                Assert.Equal(4900, Money);
                // Each reel column of the prepared view is copied now, before the reels stop, so
                // the check below uses the result as it was at spin start.
                int[][] view = Slot.view.Select(c => (int[])c.Clone()).ToArray();
                long prepared = PreSpinController.PreviousMoneyCanGet;
                // The single updateChips goes out at spin start with the prepared win less the bet
                // of 100 as chips.
                Assert.Contains("\"chips\":" + (prepared - 100) + ",", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do("wait 10");
                var icons = SceneInfoManager.Instance.iconList;
                // view is indexed [reel][row] and strResults [row, reel]; each of the 15 cells
                // must name the icon whose index the prepared view held.
                for (int row = 0; row < 3; row++)
                    for (int reel = 0; reel < 5; reel++) Assert.Equal(icons[view[reel][row]], Slot.strResults[row, reel]);
                Assert.True(prepared > 0);
                // The reels score exactly the prepared win, and the balance becomes 4900 plus that
                // win.
                Assert.Equal(prepared, Slot.scoreGetThisRound);
                Assert.NotEmpty(Slot.winLines);
                Assert.Equal(Slot.winLines, Slot.PayLineController.wonLineIndex); // the won lines are shown in turn
                Assert.Equal(4900 + prepared, Money);
                Assert.Equal(ZBTexasPokeGame.getShotStrForSlot(prepared), run.Text("winScoreText"));
                Assert.Equal(SlotState.gameState.Normal, State);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void WithFewerLinesTheWinSentIsTheWinScored()
        {
            // Seed 1 at 19 lines: the reels pay 50 on line 20 only, which is not played.
            using (var run = EnterSlot(5000))
            {
                run.Do("send betManager minusLinesPlayed", Spin, Release, "wait 10");
                // The bet at 19 lines is 19 × 5 = 95, and the chips sent are the scored win less
                // 95, so the unplayed line's 50 is in neither.
                Assert.Contains("\"chips\":" + (Slot.scoreGetThisRound - 95) + ",", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do("reply game.tableHandler.updateChips {}", "wait 0.5");
                Assert.Equal(Money, ZBTexasPokeGame.getInstance().player.getTotalMoney());
            }
        }

        [Fact]
        public void TooFewChipsForTheBetMeansNoSpin()
        {
            using (var run = EnterSlot(50))
            {
                // 50 chips cannot cover the bet of 100: the out of money panel shows, nothing is
                // charged or sent, and the state stays Normal.
                run.Do(Spin, Release, "wait 3");
                Assert.True(run.Active("OutOfMoneyPanel"));
                Assert.Equal(50, Money);
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.Equal(SlotState.gameState.Normal, State);
            }
        }

        [Fact]
        public void LongPressAutoSpinsUntilATap()
        {
            using (var run = EnterSlot(5000))
            {
                run.Do(Spin, "wait 0.6", Release);
                // The held press switches to auto spin and the button reads STOP.
                Assert.Equal(SlotState.gameState.AutoSpin, State);
                Assert.Equal("STOP", run.Text("SPINbtnTitle"));
                run.Do("wait 20");
                int spins = run.SentOn("game.tableHandler.updateChips").Count;
                Assert.True(spins >= 3);
                // A tap stops auto spin; the spin under way may still finish, so the count may
                // rise by one and no more spins follow in the next 10 seconds.
                run.Do(Spin, Release, "wait 12");
                Assert.Equal(SlotState.gameState.Normal, State);
                Assert.Equal("SPIN", run.Text("SPINbtnTitle"));
                Assert.InRange(run.SentOn("game.tableHandler.updateChips").Count, spins, spins + 1);
                run.Do("wait 10");
                Assert.InRange(run.SentOn("game.tableHandler.updateChips").Count, spins, spins + 1);
            }
        }

        [Fact]
        public void AutoSpinLowersTheBetWhenTheBalanceRunsShort()
        {
            // A bet of 10000 from 15000: the first spin (first50[6]) loses, the second (first50[7]) is
            // steered to a big win and is played at the lowered bet of 100 (2% of the 5000 left).
            using (var run = EnterSlot(15000, 1, () => PlayerPrefs.SetInt("TOTALPLAYSLOT", 6)))
            {
                var light = GameObject.Find("SpinManager").GetComponent<SpinManager>().AutoSpinInsideLight;
                // Five steps up bring the total bet to 10000 from the 300 that 15000 chips start
                // with.
                for (int i = 0; i < 5; i++) run.Do("send betManager addBetPerline");
                Assert.Equal("10K", run.Text("TotalText"));
                run.Do(Spin, "wait 0.6", Release, "wait 30");
                // After 30 seconds of auto spin the shown total is the lowered bet.
                Assert.Equal("100", run.Text("TotalText"));
                float alpha = light.color.a;
                run.Do("wait 0.5");
                Assert.NotEqual(alpha, light.color.a); // the auto-spin light still pulses after the wins shown
                run.Do(Spin, Release, "wait 20");
                Assert.Equal(SlotState.gameState.Normal, State);
                var sent = run.SentOn("game.tableHandler.updateChips");
                // Each spin sends the win it pays, and adds the experience of the bet it charged.
                Assert.Equal(Money - 15000, sent.Sum(s => long.Parse(System.Text.RegularExpressions.Regex.Match(s, "\"chips\":(-?\\d+)").Groups[1].Value)));
                // 1 at start, 22.5 for the 10000 bet and 2 for each spin at 100; with three bodies
                // that is 1 + 22.5 + 4 = 27.5.
                Assert.Equal(1 + 22.5f + 2 * (sent.Count - 1), PlayerDataSlot.Instance.Experience);
            }
        }

        [Fact]
        public void ThreeBonusSymbolsGiveFiveFreeSpinsPaidAtTheEnd()
        {
            // Seed 141: the first spin shows three bonus symbols.
            using (var run = EnterSlot(5000, 141))
            {
                run.Do(Spin, Release, "wait 8");
                // After 8 seconds the bonus has started with five free spins left.
                Assert.Equal(SlotState.gameState.Bonus, State);
                Assert.Equal("5 Free Spin", run.Text("LeftFreeSpinTimesText"));
                long gathered = 0;
                // Polls for at most 60 seconds, keeping the highest BonusGetCoin seen; while the
                // bonus lasts the balance stays at 5000 less the 100 charged.
                for (int t = 0; t < 60 && State == SlotState.gameState.Bonus; t++)
                {
                    run.Do("wait 1");
                    gathered = Math.Max(gathered, Slot.BonusGetCoin);
                    if (State == SlotState.gameState.Bonus) Assert.Equal(4900, Money);
                }
                Assert.Equal(SlotState.gameState.Normal, State);
                Assert.True(gathered > 0);
                run.Do("wait 1");
                // One second after the bonus ends, the gathered coins are paid onto 4900.
                Assert.Equal(4900 + gathered, Money);
                var sent = run.SentOn("game.tableHandler.updateChips");
                // Six bodies: the spin that started the bonus and the five free spins.
                Assert.Equal(6, sent.Count);
                // Free spins cost nothing: each sends its win only, and the wins add up to what was paid.
                Assert.Equal(gathered, sent.Skip(1).Sum(s => long.Parse(System.Text.RegularExpressions.Regex.Match(s, "\"chips\":(-?\\d+)").Groups[1].Value)));
            }
        }

        [Fact]
        public void AHugeWinIsShownThenPaid()
        {
            // The eighth play of a player (first50[7]) is steered to 20 to 35 times the bet.
            using (var run = EnterSlot(1000000, 1, () => PlayerPrefs.SetInt("TOTALPLAYSLOT", 7)))
            {
                run.Do(Spin, Release, "wait 8");
                Assert.True(Slot.hugeWin.activeSelf);
                long win = Slot.scoreGetThisRound;
                // The total bet at 1000000 chips is 20000, so the win is at least 25 times it.
                Assert.True(win >= 25 * 20000);
                run.Do("wait 12");
                // Twelve seconds later the huge win display is gone, the win is shown in full and
                // the balance is 1000000 − 20000 + win.
                Assert.False(Slot.hugeWin.activeSelf);
                Assert.Equal(ZBTexasPokeGame.getTotalStrForChips(win), run.Text("scoreText/scoreText"));
                Assert.Equal(980000 + win, Money);
            }
        }

        [Fact]
        public void SpinsAddExperienceAndALevelUpShowsThePopup()
        {
            using (var run = EnterSlot(1000000))
            {
                Assert.Equal("LV1", run.Text("PlayerData/levelText"));
                run.Do(Spin, Release, "wait 12");
                Assert.Equal(31f, PlayerDataSlot.Instance.Experience); // 1 at start, 30 for a total bet of 20000
                // A second 30 makes 61; level 2 keeps 11, so level 1 needed 50.
                run.Do(Spin, Release, "wait 12");
                Assert.Equal(2, PlayerDataSlot.Instance.Level);
                Assert.Equal(11f, PlayerDataSlot.Instance.Experience);
                Assert.True(run.Active("Canvas/levelupPanel(Clone)"));
                // The level-up popup pauses time until its disappear event sets timeScale back to
                // 1.
                Assert.Equal(0f, Time.timeScale);
                Assert.Equal("LV2", run.Text("PlayerData/levelText"));
                run.Do("send MonoSingletionRoot OnLevelUpViewDisappearEvent");
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void TheRtpSimulationRunsItsSpinsAndPrintsItsFigures()
        {
            using (var run = EnterSlot())
            {
                // Runs 3000 simulated spins at bet 1000; the figures are logged with an Error:
                // prefix, so log lines are matched by it.
                SlotSimulationController.SimulationForTimes(3000, 1000);
                Assert.Contains(run.Log, l => l.StartsWith("Error: Bet:1000,") && l.EndsWith("SimulateTimes:3000"));
                Assert.Contains(run.Log, l => l.StartsWith("Error: Bonus:"));
                Assert.Contains(run.Log, l => l.StartsWith("Error: Bigwin:"));
            }
        }

        [Fact]
        public void FreeCoinsAreGivenEveryFifteenMinutesAndReachThePlayersChips()
        {
            using (var run = EnterSlot())
            {
                Assert.True(run.Active("getFreeCoins"));
                run.Do("send FreeCoins getCoins", "wait 1.5");
                // getCoins adds 200 to 50000, shows +200 and sends 200 as chips.
                Assert.Equal(50200, Money);
                Assert.Equal("+200", run.Text("RewardAnimateLayer/Reward/NumberText"));
                Assert.Contains("\"chips\":200,", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do("reply game.tableHandler.updateChips {}", "wait 1");
                Assert.Equal(50200, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.False(run.Active("getFreeCoins"));
                // The countdown reads 15:00 or a few seconds less, depending on how long the steps
                // took.
                Assert.Matches("^(15:00|14:5[0-9])$", run.Text("FreeCoins/nogoruJiGan"));
            }
            // A spin while the coins are still counted up on the balance is charged too.
            using (var run = EnterSlot(5000))
            {
                // The spin starts 0.6 seconds into the count-up, and the final balance must still
                // hold both the 200 and the 100 charge.
                run.Do("send FreeCoins getCoins", "wait 0.6", Spin, Release, "wait 10");
                Assert.Equal(5000 + 200 - 100 + Slot.scoreGetThisRound, Money);
            }
            // A last claim saved five minutes ago leaves the button hidden with about ten minutes
            // to wait.
            long fiveMinutesAgo = DateTime.Now.AddMinutes(-5).Ticks;
            using (var run = EnterSlot(50000, 1, () => PlayerPrefs.SetString("fifteen_minutes_count", fiveMinutesAgo.ToString())))
            {
                Assert.False(run.Active("getFreeCoins"));
                Assert.Matches("^(10:00|09:5[0-9])$", run.Text("FreeCoins/nogoruJiGan"));
            }
        }

        [Theory]
        [InlineData("seven seven seven cherry cherry", 40)]
        [InlineData("seven wild seven seven wild", 1000)] // a wild stands for the first reel's symbol
        [InlineData("bar wild cherry cherry cherry", 4)]
        [InlineData("cherry cherry cherry cherry lemon", 25)]
        [InlineData("wild seven seven seven seven", 0)] // a line starting with a wild pays nothing
        [InlineData("seven cherry seven seven seven", 0)] // nor one whose second reel differs
        public void ALineScoresItsRunFromTheLeftWithWilds(string line, int pays)
        {
            using (var run = EnterSlot())
            {
                // One spin first so the machine holds a finished result; then row 1 is overwritten
                // with the line under test, names on the reels and icon indices in the prepared
                // result.
                run.Do(Spin, Release, "wait 10");
                string[] names = line.Split(' ');
                var icons = SceneInfoManager.Instance.iconList;
                // Both win totals are zeroed first, so only this line's payout is counted, for
                // example 40 × 50 = 2000 for the first case.
                Slot.scoreGetThisRound = 0;
                PreSpinController.PreviousMoneyCanGet = 0;
                for (int reel = 0; reel < 5; reel++)
                {
                    Slot.strResults[1, reel] = names[reel];
                    PreSpinController.PreviousResult[1, reel] = icons.IndexOf(names[reel]);
                }
                Slot.checkBetPoint(SlotPayTable.payRules[0], 0);
                Assert.Equal(pays * 50, Slot.scoreGetThisRound); // the bet per line is 50
                // The prepared result is scored by the same rules, on icon indices.
                PreSpinController.getMoneyPreviously(SlotPayTable.payRules[0]);
                Assert.Equal(pays * 50, PreSpinController.PreviousMoneyCanGet);
            }
        }

        [Theory]
        [InlineData(2, 0)]
        [InlineData(3, 5)]
        [InlineData(4, 7)]
        [InlineData(6, 12)]
        public void BonusSymbolsAnywhereGiveFreeSpinsByTheirCount(int symbols, int freeSpins)
        {
            using (EnterSlot())
            {
                var names = new string[3, 5];
                var indices = new int[3, 5];
                // i walks down each reel first, row i % 3 and reel i / 3, so with 4 symbols the
                // bonuses fill reel 0 and the top of reel 1; the index array mirrors the names.
                for (int i = 0; i < 15; i++)
                {
                    names[i % 3, i / 3] = i < symbols ? "bonus" : "cherry";
                    indices[i % 3, i / 3] = i < symbols ? 9 : 0;
                }
                // Both the reel check and the prepared-result check must agree on whether the
                // count gives a bonus.
                Assert.Equal(freeSpins > 0, Slot.OverWatch.CheckIfHaveBonus(names, true));
                Assert.Equal(freeSpins > 0, BonusManager.getInstance().CheckPreviousResultHaveBonus(indices));
                if (freeSpins == 0) return;
                BonusHandler handler = UISwitchManager.Instance.bonusHandler;
                // Setting BonusLV from the level the checks left on BonusManager configures the
                // handler's spin behaviour, whose RepeatTimes is the free spin count: 3 give 5, 4
                // give 7, 6 give 12.
                handler.BonusLV = BonusManager.BonusLevl;
                Assert.Equal(freeSpins, ((SpinBehaviour)handler.ActionBehaviour).RepeatTimes);
            }
        }

        [Theory]
        [InlineData("Hard", 0, 0, 12)]
        [InlineData("Normal", 0, 1, 12)]
        [InlineData("Easy", 1, 2, 12)]
        [InlineData("Better", 7, 10, 15)]
        [InlineData("Best", 20, 35, 15)]
        public void PreSpinRedrawsIntoItsBandOfBetsOrStopsAtItsLimit(string way, int low, int high, int limit)
        {
            using (EnterSlot(5000)) // 20 lines of 5: a total bet of 100
            {
                // Reflection picks the static method by its way name, for example
                // SimulateInBestWay.
                var simulate = typeof(PreSpinController).GetMethod("SimulateIn" + way + "Way");
                int inBand = 0;
                for (int i = 0; i < 50; i++)
                {
                    simulate.Invoke(null, null);
                    long win = PreSpinController.PreviousMoneyCanGet;
                    // The band is in multiples of the total bet of 100: Best accepts wins from
                    // 2000 to 3500, Hard only 0.
                    bool ok = win >= low * 100 && win <= high * 100;
                    // A draw outside the band passes only when MaxCheckRepeat equals the way's
                    // limit, 12 or 15, meaning the redraws ran out.
                    Assert.True(ok || PreSpinController.MaxCheckRepeat == limit);
                    if (ok) inBand++;
                }
                // At least 40 of the 50 draws must land in the band.
                Assert.True(inBand >= 40);
            }
        }
    }
}
