/*
 * Drives the roulette scene through GameRun. Roulette signs in with a chosen chip count and opens
 * the table from Home. Drop places one chip by faking the mouse drag and the trigger hit on a bet
 * area. SpinTo seeds Unity's Random so the spin lands on the wanted pocket, then stops the ball
 * and settles the round. Results are internal pocket numbers: the tests show 0 to 35 displayed one
 * higher, 36 and 37 as the Zero and DoubleZero areas, and 37 displayed as "00". Asserts read
 * GameController's bets and wins, PlayerDataSlot money, shown texts and the level data in
 * PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The roulette table: entered from Home, chips dragged onto bet areas, a spin and its payout.</summary>
    public class RouletteTests
    {
        /// <summary>The pockets in the wheel's order, as SpinController fills them (internal numbers).</summary>
        static readonly int[] Wheel = { 25, 29, 10, 6, 19, 31, 16, 4, 21, 33, 14, 2, 23, 35, 12, 0, 37, 26, 9, 24, 28, 11, 7, 18, 30, 17, 5, 20, 32, 15, 3, 22, 34, 13, 1, 36, 27, 8 };

        static GameRun Roulette(long chips = 5000)
        {
            var run = new GameRun();
            run.SignInAsGuest(chips);
            // RouletteButton on Home loads the roulette scene within a second.
            run.Do("click RouletteButton", "wait 1");
            return run;
        }

        static PlayerDataSlot Slot { get { return MonoSingletion<PlayerDataSlot>.Instance; } }
        static GameController Game { get { return GameController.Instance; } }

        /// <summary>A chip dragged from BUTTON to the table point (x, y) and dropped there on AREA; the chip.</summary>
        static MoveTrigger Drop(GameRun run, string button, float x, float y, string area)
        {
            // The pointer goes to (x, y - 100); the point 147, 112 used for number 7 becomes
            // "mouse 147 12".
            string mouse = "mouse " + x + " " + (y - 100);
            // Pressing at 600, -300 and then dragging from the button spawns a chip.
            run.Do("mouse 600 -300 down", "send " + button + " OnMouseDown", mouse, "send " + button + " OnMouseDrag", "wait 0.1");
            // The new chip is named by counting the active trigglePrefab(Clone) objects, which
            // takes the newest clone to be number n of n.
            string chip = "trigglePrefab(Clone)#" + Engine.AllObjects.Count(g => g.name == "trigglePrefab(Clone)" && g.activeInHierarchy);
            // The trigger names the area, and the release then either adds the bet or refuses it.
            run.Do("send " + chip + " OnTriggerEnter2D " + area, mouse + " up", "wait 0.1");
            return Host.Commands.Resolve(chip).GetComponent<MoveTrigger>();
        }

        /// <summary>Spins so that the wheel picks RESULT, stops the ball and settles the round.</summary>
        static void SpinTo(GameRun run, int result)
        {
            int seed = 0;
            // Tries seeds 1, 2, 3 and on until the first Random.Range(0, 38) after InitState picks
            // an index whose Wheel entry is RESULT. The search ends for any RESULT from 0 to 37,
            // since Wheel holds each of these exactly once.
            do { Random.InitState(++seed); } while (Wheel[Random.Range(0, 38)] != result);
            // Seeding again with the found seed makes the spin's own first draw land on that
            // index.
            Random.InitState(seed);
            // The ball stop event and TestForResult on zhuanpan settle the round without waiting
            // for the animation.
            run.Do("send GameController spin", "wait 1", "send BallPanel ballStopEvent", "wait 0.5", "send zhuanpan TestForResult", "wait 1");
        }

        /// <summary>No exception in the table's own scripts (other scenes' stand-in gaps are not this table's).</summary>
        static void NoFaultsAtTheTable(GameRun run)
        {
            string[] table = { "GameController", "BetButton", "MoveTrigger", "Mask", "BetInfo", "SpinController", "BallPanelScript", "OldNumberController", "Roulette", "PlayerDataSlot" };
            // An exception fails the test only if its text names one of these scripts.
            Assert.DoesNotContain(run.Exceptions, e => table.Any(e.Contains));
        }

        [Fact]
        public void EntersFromHomeAndGoesBackWithTheChips()
        {
            using (var run = Roulette())
            {
                Assert.Equal("roulette", run.Scene);
                Assert.Equal(5000, Slot.Money);
                Drop(run, "Chip100", 147, 112, "Numbers");
                // Internal 36 is the Zero area, so the 100 on 7 loses and Home shows 4900.
                SpinTo(run, 36);
                run.Do("send RouletteSwitchController switchToScene Home", "wait 1");
                Assert.Equal("Home", run.Scene);
                Assert.Equal(4900, ZBTexasPoker.ZBTexasPokeGame.getInstance().player.getTotalMoney());
                NoFaultsAtTheTable(run);
            }
        }

        [Fact]
        public void PlacesChipsWithinTheMaximumThenCleansAndRepeats()
        {
            using (var run = Roulette())
            {
                Drop(run, "Chip500", 700, 0, "Dozen1");
                Assert.Equal("500", run.Text("GameController/totalBetText"));
                // 500 on Dozen1 lights Mask11 and leaves Mask12 dark.
                Assert.True(run.Active("GreenMask/Mask11"));
                Assert.False(run.Active("GreenMask/Mask12"));
                Drop(run, "Chip500", 760, 0, "Black");
                // A third chip would take the total past the 1000 the table allows here, so it is
                // refused.
                MoveTrigger refused = Drop(run, "Chip100", 820, 0, "Odd");
                Assert.Equal(1000, Game.TotalBet);
                Assert.False(refused.DidAddIntoGame);
                // After 1.2 seconds CleanOrRepeat clears every chip and turns the button to
                // REPEAT.
                run.Do("wait 1.2", "send GameController CleanOrRepeat", "wait 1");
                Assert.Equal(0, Game.TotalBet);
                Assert.Equal("REPEAT", run.Text("GameController/cleanButtonTitle"));
                Assert.DoesNotContain(Engine.AllObjects, g => g.name == "trigglePrefab(Clone)");
                // Pressed again, it lays the last bets out as two new chips, which the test lands
                // on their areas.
                run.Do("send GameController CleanOrRepeat", "wait 1",
                    "send trigglePrefab(Clone)#1 OnTriggerEnter2D Dozen1", "send trigglePrefab(Clone)#2 OnTriggerEnter2D Black");
                Assert.Equal(1000, Game.TotalBet);
                Assert.Equal("CLEAN", run.Text("GameController/cleanButtonTitle"));
                NoFaultsAtTheTable(run);
            }
        }

        [Fact]
        public void SpinChargesTheBetAndAddsTheResultToTheHistory()
        {
            using (var run = Roulette())
            {
                Drop(run, "Chip100", 147, 112, "Numbers");
                // Internal 0 shows as "1" in red. The bet on 7 loses and 100 is charged.
                SpinTo(run, 0);
                Assert.Equal(4900, Slot.Money);
                Assert.Equal("1", run.Text("zhuanpan/ResultPanel/resultText"));
                Text history = Host.Commands.Resolve("OldNumberPanel/NumberTextPrefab(Clone)").GetComponent<Text>();
                Assert.Equal("1", history.text);
                Assert.Equal(Color.red, history.color);
                // A page opened and closed while the wheel turns leaves the bets closed to touch.
                Drop(run, "Chip100", 147, 112, "Numbers");
                run.Do("send GameController spin", "send MonoSingletionRoot ShowUI OutOfMoneyMessagePanel", "wait 1",
                    "send MonoSingletionRoot HideUI OutOfMoneyMessagePanel", "wait 1");
                int chips = Engine.AllObjects.Count(g => g.name == "trigglePrefab(Clone)");
                run.Do("mouse 600 -300 down", "send Chip100 OnMouseDown", "mouse 147 12", "send Chip100 OnMouseDrag", "wait 0.1");
                // The chip count is the same before and after the drag, so no chip was spawned,
                // and 4800 means the second bet was charged at the spin.
                Assert.Equal(chips, Engine.AllObjects.Count(g => g.name == "trigglePrefab(Clone)"));
                Assert.Equal(4800, Slot.Money);
            }
        }

        [Fact]
        public void WinningBetIsPaidWithExperienceAndALevelUp()
        {
            using (var run = Roulette())
            {
                PlayerPrefs.SetInt("level", 1);
                // Level 1 with 47 experience. The win raises it to level 2 and sets experience to
                // 0.
                PlayerPrefs.SetFloat("experience", 47);
                Drop(run, "Chip100", 147, 112, "Numbers");
                SpinTo(run, 7);
                // 100 on a single number returns 3600, shown as "3.6k", and 5000 - 100 + 3600 =
                // 8500.
                Assert.Equal("3.6k", run.Text("GameController/totalWinText"));
                Assert.Equal("3600", run.Text("ResultAnimatePanel/winMoneyDisplayPrefab(Clone)/rewardDisplay"));
                Assert.Equal(8500, Slot.Money);
                Assert.Equal(2, PlayerPrefs.GetInt("level"));
                Assert.Equal(0, PlayerPrefs.GetFloat("experience"));
                Assert.True(run.Active("Canvas/levelupPanel(Clone)"));
                NoFaultsAtTheTable(run);
            }
        }

        [Fact]
        public void EachAreaCoversItsNumbers()
        {
            // Odd holds internal even numbers, which show as odd ones (internal 0 shows 1), and
            // Column3's internal 2, 5 … 35 show as 3, 6 … 36.
            var areas = new Dictionary<string, int[]>
            {
                { "Zero", new[] { 36 } }, { "DoubleZero", new[] { 37 } }, { "BothZeros", new[] { 36, 37 } },
                { "Red", new[] { 0, 2, 4, 6, 8, 11, 13, 15, 17, 18, 20, 22, 24, 26, 29, 31, 33, 35 } },
                { "Black", new[] { 1, 3, 5, 7, 9, 10, 12, 14, 16, 19, 21, 23, 25, 27, 28, 30, 32, 34 } },
                { "Odd", Enumerable.Range(0, 18).Select(i => 2 * i).ToArray() },
                { "Even", Enumerable.Range(0, 18).Select(i => 2 * i + 1).ToArray() },
                { "Low", Enumerable.Range(0, 18).ToArray() }, { "High", Enumerable.Range(18, 18).ToArray() },
                { "Dozen2", Enumerable.Range(12, 12).ToArray() }, { "Column3", Enumerable.Range(0, 12).Select(i => 3 * i + 2).ToArray() },
            };
            using (var run = Roulette())
            {
                int x = 700;
                // Each area's chip lands 30 further right, starting at 730.
                foreach (var area in areas)
                    Assert.Equal(area.Value.OrderBy(n => n), Drop(run, "Chip10", x += 30, 0, area.Key).betInfo.selectNumbers.OrderBy(n => n));
                // On the number grid the chip's place decides: one cell, or the cells whose edges it covers.
                var grid = new (float x, float y, int[] numbers)[]
                {
                    (147, 112, new[] { 7 }), (120, 112, new[] { 4, 7 }), (147, 140, new[] { 7, 8 }), (120, 140, new[] { 4, 5, 7, 8 }),
                    (147, 10, new[] { 6, 7, 8 }), (120, 10, new[] { 3, 4, 5, 6, 7, 8 }),
                };
                // One point in the middle of a cell covers one number; points on a cell edge cover
                // the cells that share it, up to six at 120, 10.
                foreach (var cell in grid)
                    Assert.Equal(cell.numbers, Drop(run, "Chip10", cell.x, cell.y, "Numbers").betInfo.selectNumbers.OrderBy(n => n));
            }
        }

        [Fact]
        public void EachWinningBetPaysByHowManyNumbersItCovers()
        {
            using (var run = Roulette())
            {
                // Internal 6 is 7: red, odd, first dozen. One chip of 10 each on 1, 2, 3, 4, 6, 12 and 18 numbers, one on black.
                Drop(run, "Chip10", 147, 40, "Numbers");
                Drop(run, "Chip10", 147, 60, "Numbers");
                Drop(run, "Chip10", 147, 10, "Numbers");
                Drop(run, "Chip10", 120, 60, "Numbers");
                Drop(run, "Chip10", 120, 10, "Numbers");
                Drop(run, "Chip10", 700, 0, "Dozen1");
                Drop(run, "Chip10", 730, 0, "Red");
                Drop(run, "Chip10", 760, 0, "Black");
                SpinTo(run, 6);
                // Wins come out largest first, 360 for one number down to 20 for eighteen, and the
                // black chip wins nothing. They add up to 850, and the eight chips of 10 cost 80,
                // so 5000 - 80 + 850 = 5770.
                Assert.Equal(new long[] { 360, 180, 120, 80, 60, 30, 20 }, Game.winMoneyDisplayList);
                Assert.Equal(850, Game.TotalWin);
                Assert.Equal(5000 - 80 + 850, Slot.Money);
            }
        }

        [Fact]
        public void RefusesABetPastTheBalanceAndASpinWithoutBets()
        {
            using (var run = Roulette(300))
            {
                // A chip of 500 on a balance of 300 is refused.
                Drop(run, "Chip500", 700, 0, "Red");
                Assert.Equal(0, Game.TotalBet);
                run.Do("send GameController spin");
                // A spin with no bets shows NotBetMessagePanel and neither starts zhuanpan nor
                // charges anything.
                Assert.True(run.Active("NotBetMessagePanel"));
                Assert.False(run.Active("zhuanpan"));
                Assert.Equal(300, Slot.Money);
            }
        }

        [Theory]
        [InlineData(9, "10", "yellow")]
        [InlineData(27, "28", "yellow")]
        [InlineData(35, "36", "red")]
        [InlineData(37, "00", "green")]
        public void HistoryColoursTheStandardRedNumbers(int result, string shown, string colour)
        {
            using (var run = Roulette())
            {
                Drop(run, "Chip10", 700, 0, "Red");
                // 10 on Red. The shown 10 and 28 are yellow and lose, 36 is red and returns 20,
                // and 00 is green and loses.
                SpinTo(run, result);
                Text history = Host.Commands.Resolve("OldNumberPanel/NumberTextPrefab(Clone)").GetComponent<Text>();
                Assert.Equal(shown, history.text);
                Assert.Equal(colour == "red" ? Color.red : colour == "green" ? Color.green : Color.yellow, history.color);
                Assert.Equal(colour == "red" ? 20 : 0, Game.TotalWin);
            }
        }
    }
}
