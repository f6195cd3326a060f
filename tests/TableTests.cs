/*
 * Integration tests that drive the poker client through a scripted `GameRun` and check what it
 * sends and shows. Each run signs in, then takes string commands: `send` invokes a method on an
 * object, `set` changes a control, `reply` answers a request, `push` delivers a server event,
 * `net` fails the connection and `wait` advances time. The static builders at the top compose the
 * JSON for seats, actions and table-state pushes. `AtTable`, `NewHand` and `AtSitAndGo` chain
 * these commands into shared starting positions. Assertions then read requests by route, scene
 * names, widget texts and live components.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZBTexasPoker;

namespace Tests
{
    /// <summary>The Texas Hold'em table (issue 9), through the host's builders and the game's own code.</summary>
    public class TableTests
    {
        /// <summary>
        /// Minimal success body used to acknowledge requests such as execute, standUp, joinGame,
        /// leaveTable and updateChips.
        /// </summary>
        public const string Ok = "{\"code\":200}";

        /// <summary>
        /// One seat object for the `players` or `playersToAdd` arrays. `cards` is the raw inside of
        /// a JSON array, so callers pass already-quoted codes such as "KH","7C". An empty string
        /// yields an empty hand.
        /// </summary>
        public static string Seat(string id, string name, int pos, long chips, string cards = "", bool folded = false)
        {
            return "{\"id\":\"" + id + "\",\"playerName\":\"" + name + "\",\"grade\":1,\"headimg\":\"avatar3\",\"chips\":" + chips
                + ",\"folded\":" + (folded ? "true" : "false") + ",\"cards\":[" + cards + "],\"position\":" + pos + ",\"gifts\":\"\"}";
        }

        /// <summary>
        /// One entry of the push's `actions` array. The `playerName` field carries the seat id
        /// passed as `id`, not a display name. `amount` and `thistime` are written as given.
        /// </summary>
        public static string Act(string action, string id, long amount, long thistime)
        {
            return "{\"action\":\"" + action + "\",\"playerName\":\"" + id + "\",\"amount\":" + amount + ",\"thistime\":" + thistime + "}";
        }

        /// <summary>A table-state push, as TableEventResponse reads it.</summary>
        public static string Table(string players, string toAdd = "", string round = "Deal", long pot = 0, string bets = "0,0,0",
            string board = "", int cur = -1, bool dealing = false, bool over = false, int ts = 0, string actions = "",
            string winners = "", string tid = "t1", long sb = 500, int maxPlayers = 9, string state = "IN_PROGRESS")
        {
            // The optional parameters default to a Deal round with no pot, no board, no current
            // player (-1) and an in-progress state. Several tests pass the first seven arguments
            // positionally, so the order players, toAdd, round, pot, bets, board, cur must be
            // kept. Blinds are fixed at seats 0 and 1.
            return "push onTableEvent {\"body\":{\"msg\":{\"state\":\"" + state + "\",\"tid\":\"" + tid + "\",\"smallBlind\":" + sb
                + ",\"maxPlayers\":" + maxPlayers + ",\"gameMode\":\"normal\",\"players\":[" + players + "],\"playersToAdd\":[" + toAdd
                + "],\"gameWinners\":[" + winners + "],\"game\":{\"roundName\":\"" + round + "\",\"pot\":" + pot + ",\"bets\":[" + bets
                + "],\"board\":[" + board + "],\"blinds\":[0,1]},\"isDealing\":" + (dealing ? "true" : "false") + ",\"gameOver\":"
                + (over ? "true" : "false") + ",\"timestamp\":" + ts + ",\"actions\":[" + actions + "],\"currentPlayer\":" + cur + "}}}";
        }

        /// <summary>
        /// Bob and Ann, each holding 9,000, with their hole cards. Together they are the opponents
        /// at table t1 in most tests.
        /// </summary>
        public static readonly string Bob = Seat("b1", "Bob", 0, 9000, "\"KH\",\"7C\""), Ann = Seat("b2", "Ann", 1, 9000, "\"9S\",\"9D\"");

        /// <summary>Signs in, presses Play Now, and the server seats the player to join Bob and Ann's hand on the flop.</summary>
        public static GameRun AtTable(long chips = 100000, long buyin = 33333)
        {
            // Every table test starts from a signed-in guest with the given chip total.
            var run = new GameRun().SignInAsGuest(chips);
            // Cleared so that only traffic after sign-in is seen by the tests.
            run.Log.Clear();
            // The quick-join reply hands over the buy-in. The first table push then puts the guest
            // in `playersToAdd` at position 2 while Bob and Ann play the flop with Bob to act (cur
            // 0).
            return run.Do("send HomePageUIManager onBtnPlayNow", "wait 0.5",
                "reply game.tableHandler.quickJoinTable {\"tid\":\"t1\",\"buyin\":" + buyin + "}", "wait 1",
                Table(Bob + "," + Ann, Seat("u1", "Guest", 2, buyin), "Flop", 2000, "0,0", "\"2S\",\"8D\",\"TC\"", cur: 0, ts: 1), "wait 1");
        }

        /// <summary>Bob and Ann's hand ends (Ann wins with a pair of nines), then a new hand deals the player in, first to act.</summary>
        public static GameRun NewHand(GameRun run, long stack = 5000)
        {
            // Ann's win of 4,000 with One Pair, built from the five board cards at indices 0 to 4.
            string win = "{\"id\":\"b2\",\"amount\":4000,\"winhandidxs\":[0,1,2,3,4],\"realwin\":2000,\"winhandtype\":\"One Pair\",\"winhandrank\":2}";
            // A GameEnd push closes the old hand, and the 5-second wait lets the end-of-hand
            // display run its course. The next push deals the guest in at seat 2 with AH AD. Bets
            // 500 and 1,000 are the blinds, so the guest faces a 1,000 call as current player (cur
            // 2).
            return run.Do(Table(Seat("b1", "Bob", 0, 8000, "\"KH\",\"7C\"") + "," + Seat("b2", "Ann", 1, 12000, "\"9S\",\"9D\""),
                    Seat("u1", "Guest", 2, stack), "GameEnd", 4000, "0,0", "\"2S\",\"8D\",\"TC\",\"JH\",\"3C\"", over: true, ts: 2,
                    actions: Act("bet", "b1", 1000, 1000) + "," + Act("call", "b2", 1000, 1000), winners: win), "wait 5",
                Table(Seat("b1", "Bob", 0, 7500, "\"QS\",\"4H\"") + "," + Seat("b2", "Ann", 1, 11000, "\"5D\",\"6D\"") + ","
                    + Seat("u1", "Guest", 2, stack, "\"AH\",\"AD\""), bets: "500,1000,0", cur: 2, dealing: true, ts: 3), "wait 3");
        }

        /// <summary>
        /// `Single` also checks that exactly one live `Player` carries the id; it throws if there
        /// are none or several.
        /// </summary>
        static Player SeatOf(string id)
        {
            return Object.FindObjectsOfType<Player>().Single(p => p.getPlayerData().getId() == id);
        }

        /// <summary>
        /// Play Now asks for room type 2 with the 33,333 buy-in. The seat labels, pot text, board
        /// cards, turn marker and dealer flag must all come from the first push.
        /// </summary>
        [Fact]
        public void PlayNowEntersTheTableShownFromThePushedState()
        {
            using (var run = AtTable())
            {
                Assert.Equal("{\"roomType\":2,\"chips\":33333,\"version\":14}", run.SentOn("game.tableHandler.quickJoinTable").Single());
                Assert.Equal("MainGame", run.Scene);
                // Chip amounts are shortened: 9,000 shows as $9K and 33,333 as $33.3K.
                Assert.Equal(new[] { "Bob $9K", "Ann $9K", "Guest $33.3K" },
                    new[] { "b1", "b2", "u1" }.Select(id => SeatOf(id).playername.text + " " + SeatOf(id).money.text));
                Assert.Equal("2K", run.Text("Room/potText"));
                Room room = Object.FindObjectOfType<Room>();
                // The three flop cards 2S, 8D and TC, read back as the codes the game's `Card`
                // component reports.
                Assert.Equal(new[] { 1, 46, 35 }, room.cardPosition.Take(3).Select(t => t.GetComponentInChildren<Card>().getCard()));
                Assert.Equal(PlayerStatus.InAction, SeatOf("b1").getPlayerData().getCurrentStatus());
                Assert.True(SeatOf("b2").getPlayerData().isDealer());
                // The buy-in leaves the wallet: 100,000 − 33,333 = 66,667.
                Assert.Equal(100000 - 33333, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void ChosenTableJoinsByTypeWithTheBuyInPicked()
        {
            using (var run = new GameRun().SignInAsGuest(100000))
            {
                // Picks a table type on the editor slider, then a buy-in of 20 on the buy-in
                // dialog's slider, which the next assertion shows as 20K.
                run.Do("send HomePageUIManager onBtnRoomSelect", "wait 0.5", "set table_editor/slider 2", "send table_editor onPlaynowBtn",
                    "wait 0.5", "set buyin_dialog(Clone)/slider 20");
                Assert.Equal("20K", run.Text("buyin_dialog(Clone)/current"));
                run.Do("send buyin_dialog(Clone) onPlayNow", "wait 0.5", "reply game.tableHandler.joinTableByType {\"tid\":\"t2\"}", "wait 1");
                // The join request carries the chosen buy-in together with the table's blinds,
                // buy-in limits, mode and seat count.
                Assert.Equal("{\"chips\":20000,\"smallBlind\":500,\"bigBlind\":1000,\"minBuyIn\":10000,\"maxBuyIn\":200000,\"gameMode\":\"fast\",\"autorebuy\":1,\"persons\":5}",
                    run.SentOn("game.tableHandler.joinTableByType").Single());
                Assert.Equal("MainGame", run.Scene);
                // The active (at-table) money equals the buy-in just chosen.
                Assert.Equal(20000, ZBTexasPokeGame.getInstance().player.getActiveMoney());
            }
        }

        [Fact]
        public void SitAndGoJoinsTheTournamentAndPaysTheTicketOnceOnTheFirstDeal()
        {
            // Joins a nine-person tournament. The ticket is charged only when the first hand is
            // dealt, not on joining.
            using (var run = AtSitAndGo(9))
            {
                Assert.Equal("{\"chips\":100000,\"persons\":9}", run.SentOn("game.tableHandler.joinTournament").Single());
                Assert.Equal("MainGame", run.Scene);
                // The ticket goes out as a negative chips update of type sng.
                Assert.Contains("\"chips\":-100000,\"type\":\"sng\"", run.SentOn("game.tableHandler.updateChips").Single());
                // 250,000 − 100,000 = 150,000 remains after the ticket.
                Assert.Equal(250000 - 100000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
            }
        }

        [Fact]
        public void NotEnoughChipsShowsTheAlertInsteadOfJoining()
        {
            // A 1,000-chip guest cannot meet the 33,333 quick-join buy-in used elsewhere. The
            // alert appears, no request is sent and the scene stays Home.
            using (var run = new GameRun().SignInAsGuest(1000))
            {
                run.Do("send HomePageUIManager onBtnPlayNow", "wait 0.5");
                Assert.Equal("Not enough chips", run.Text("simple_alert_dialog(Clone)/title"));
                Assert.Empty(run.SentOn("game.tableHandler.quickJoinTable"));
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void NewHandShowsOwnCardsStrengthBarAndTheTurnButtons()
        {
            using (var run = NewHand(AtTable()))
            {
                Player me = SeatOf("u1");
                // The guest's AH and AD hole cards, as `Card` codes.
                Assert.Equal(new[] { 13, 39 }, new[] { me.card1.getCard(), me.card2.getCard() });
                // Pocket aces fill the strength bar completely.
                Assert.Equal(1f, me.indicator.fillAmount);
                Assert.True(run.Active("action_group"));
                // Facing the 1,000 big blind with 5,000, the pass button offers a call. The next
                // two lines show each blind as its seat's pot label.
                Assert.Equal("Call $1K", run.Text("action_group/passText"));
                Assert.Equal(new[] { "$500", "$1K" }, new[] { "b1", "b2" }.Select(id => SeatOf(id).playerPot.callText.text));
                // the next hand asks the same call of a stack that no longer covers it: all in instead
                run.Do("send action_group sendFold", "wait 0.5", "reply game.tableHandler.execute " + Ok);
                // With an 800 stack the same 1,000 call can't be covered. The label becomes "All
                // in $800" and the pass button is hidden.
                NewHand(run, 800);
                Assert.Equal("All in $800", run.Text("action_group/passText"));
                Assert.False(run.Active("action_group/passBtn"));
                Assert.Empty(run.Exceptions);
            }
        }

        /// <summary>
        /// Each case is a '|'-separated command list and the execute body it must produce. Cases
        /// cover the call button, fold, a raise set by slider, and the raise panel's all-in button.
        /// </summary>
        [Theory]
        [InlineData("send action_group sendCheck", "{\"action\":\"call\",\"amt\":1000}")]
        [InlineData("send action_group sendFold", "{\"action\":\"fold\",\"amt\":0}")]
        [InlineData("send action_group sendRaise|set call_panel/slider 0.8|send action_group sendRaise", "{\"action\":\"bet\",\"amt\":2000}")]
        [InlineData("send action_group sendRaise|send call_panel onAllIn|send action_group sendRaise", "{\"action\":\"bet\",\"amt\":4000}")]
        public void ActingSendsTheActionAndAFailedReplyBringsTheButtonsBack(string commands, string sent)
        {
            using (var run = NewHand(AtTable()))
            {
                run.Do(commands.Split('|'));
                run.Do("wait 0.5");
                Assert.Equal(sent, run.SentOn("game.tableHandler.execute").Single());
                // Once an action is sent, the buttons hide until the server answers.
                Assert.False(run.Active("action_group"));
                // An error reply restores the buttons so the player can act again.
                run.Do("reply game.tableHandler.execute {\"error\":\"bad-amount\"}", "wait 0.5");
                Assert.True(run.Active("action_group"));
            }
        }

        /// <summary>Ann's flop bet of 1,700 makes the minimum raise 3,400, not a whole number of big blinds.</summary>
        [Fact]
        public void RaisePanelNeverOffersLessThanTheMinimumRaise()
        {
            // A 20,000 stack leaves room for a full raise. After the guest calls preflop, the flop
            // push gives Ann the turn (cur 1). Then a second push shows her 1,700 bet and gives
            // the turn back to the guest (cur 2).
            using (var run = NewHand(AtTable(), 20000))
            {
                string flop = "\"AS\",\"7D\",\"2C\"", calls = Act("call", "u1", 1000, 1000) + "," + Act("call", "b1", 1000, 500);
                // Only Ann's stack changes between the two flop pushes: 11,000 before her bet and
                // 9,300 after.
                System.Func<long, string> seats = ann => Seat("b1", "Bob", 0, 7000, "\"QS\",\"4H\"") + "," + Seat("b2", "Ann", 1, ann, "\"5D\",\"6D\"") + ","
                    + Seat("u1", "Guest", 2, 19000, "\"AH\",\"AD\"");
                // Moving the slider to 0.5 and then to 0.02 checks that dragging it below the
                // minimum is held at the minimum.
                run.Do("send action_group sendCheck", "wait 0.5", "reply game.tableHandler.execute " + Ok,
                    Table(seats(11000), round: "Flop", pot: 3000, board: flop, cur: 1, dealing: true, ts: 4, actions: calls), "wait 3",
                    Table(seats(9300), "", "Flop", 3000, "0,1700,0", flop, 2, ts: 5, actions: calls + "," + Act("bet", "b2", 1700, 1700)), "wait 1",
                    "send action_group sendRaise", "set call_panel/slider 0.5", "set call_panel/slider 0.02");
                // Twice Ann's 1,700 bet, as the summary above the test states.
                Assert.Equal("$3.4K", run.Text("call_panel/chipShow"));
                run.Do("send action_group sendRaise", "wait 0.5");
                // The request sent for that 3,400 raise carries an amount of 1,700.
                Assert.Equal("{\"action\":\"bet\",\"amt\":1700}", run.SentOn("game.tableHandler.execute").Last());
            }
        }

        [Fact]
        public void ShortStackRaiseGoesAllIn()
        {
            using (var run = NewHand(AtTable(), 1500))
            {
                // With a 1,500 stack facing the 1,000 big blind, pressing Raise once sends `allin`
                // with amount 0.
                run.Do("send action_group sendRaise", "wait 0.5");
                Assert.Equal("{\"action\":\"allin\",\"amt\":0}", run.SentOn("game.tableHandler.execute").Single());
            }
        }

        [Fact]
        public void PreSelectedChoiceIsPlayedWhenTheTurnComes()
        {
            using (var run = NewHand(AtTable()))
            {
                // After the guest calls, the next push passes the turn to Bob (cur 0). While
                // waiting, the guest sees the pre-select group instead of the action buttons.
                run.Do("send action_group sendCheck", "wait 0.5", "reply game.tableHandler.execute " + Ok,
                    Table(Seat("b1", "Bob", 0, 7500, "\"QS\",\"4H\"") + "," + Seat("b2", "Ann", 1, 11000, "\"5D\",\"6D\"") + ","
                        + Seat("u1", "Guest", 2, 4000, "\"AH\",\"AD\""), bets: "500,1000,1000", cur: 0, ts: 4,
                        actions: Act("call", "u1", 1000, 1000)), "wait 1");
                Assert.True(run.Active("waiting_group"));
                // The pass choice is ticked before the flop push makes the guest current (cur 2).
                // The check must then go out without the action buttons being pressed.
                run.Do("set waiting_group/pass true",
                    Table(Seat("b1", "Bob", 0, 7000, "\"QS\",\"4H\"") + "," + Seat("b2", "Ann", 1, 11000, "\"5D\",\"6D\"") + ","
                        + Seat("u1", "Guest", 2, 4000, "\"AH\",\"AD\""), round: "Flop", pot: 3000, board: "\"AS\",\"7D\",\"2C\"", cur: 2,
                        dealing: true, ts: 5, actions: Act("call", "u1", 1000, 1000) + "," + Act("call", "b1", 1000, 500)), "wait 3");
                Assert.Equal("{\"action\":\"check\",\"amt\":0}", run.SentOn("game.tableHandler.execute").Last());
                Assert.False(run.Active("action_group"));
                Assert.False(run.Active("waiting_group"));
            }
        }

        [Fact]
        public void EndOfHandShowsTheWinnerTheHandNameTheChipsAndTheLog()
        {
            using (var run = AtTable())
            {
                // Same result as the GameEnd push in `NewHand`, here seen while the guest is still
                // only waiting to join.
                string win = "{\"id\":\"b2\",\"amount\":4000,\"winhandidxs\":[0,1,2,3,4],\"realwin\":2000,\"winhandtype\":\"One Pair\",\"winhandrank\":2}";
                run.Do(Table(Seat("b1", "Bob", 0, 8000, "\"KH\",\"7C\"") + "," + Seat("b2", "Ann", 1, 12000, "\"9S\",\"9D\""),
                    Seat("u1", "Guest", 2, 33333), "GameEnd", 4000, "0,0", "\"2S\",\"8D\",\"TC\",\"JH\",\"3C\"", over: true, ts: 2,
                    actions: Act("bet", "b1", 1000, 1000) + "," + Act("call", "b2", 1000, 1000), winners: win), "wait 2");
                // The winning hand name and Ann's 12,000 stack are shown, and her status becomes
                // WinGame.
                Assert.Equal("One Pair", run.Text("Room/winningCardType"));
                Assert.True(run.Active("Room/winningCardType"));
                Assert.Equal("$12K", SeatOf("b2").money.text);
                Assert.Equal(PlayerStatus.WinGame, SeatOf("b2").getPlayerData().getCurrentStatus());
                string log = run.Text("game_log/content");
                Assert.Contains("Ann</b></color> Call $1K.", log);
                // The log wraps names in rich-text colour and bold tags, and the win line is
                // coloured separately.
                Assert.Contains("Ann</b></color><color=#00ff00ff><b> Win $4K with One Pair.", log);
                // Three more seconds, five in all after the push, and the hand name is hidden
                // again.
                run.Do("wait 3");
                Assert.False(run.Active("Room/winningCardType"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void GoodBetIsPraisedAndTheTableKeepsItsSize()
        {
            using (var run = NewHand(AtTable()))
            {
                string flop = "\"AS\",\"7D\",\"2C\"", calls = Act("call", "u1", 1000, 1000) + "," + Act("call", "b1", 1000, 500);
                // After the flop deal the guest is current and bets 1,000; the push with cur 0
                // then moves the turn on. Holding aces on an ace-high flop, the bet is judged
                // good.
                run.Do(Table(Seat("b1", "Bob", 0, 7000, "\"QS\",\"4H\"") + "," + Seat("b2", "Ann", 1, 11000, "\"5D\",\"6D\"") + ","
                        + Seat("u1", "Guest", 2, 4000, "\"AH\",\"AD\""), round: "Flop", pot: 3000, board: flop, cur: 2, dealing: true, ts: 4, actions: calls), "wait 3",
                    Table(Seat("b1", "Bob", 0, 7000, "\"QS\",\"4H\"") + "," + Seat("b2", "Ann", 1, 11000, "\"5D\",\"6D\"") + ","
                        + Seat("u1", "Guest", 2, 3000, "\"AH\",\"AD\""), "", "Flop", 3000, "0,0,1000", flop, 0, ts: 5,
                        actions: calls + "," + Act("bet", "u1", 1000, 1000)), "wait 0.5");
                Room room = Object.FindObjectOfType<Room>();
                Assert.True(room.judgementObj.activeSelf);
                // The AI's last evaluation of the bet must exceed 0.6 for the praise to appear.
                Assert.True(AI.lastRealPoint > 0.6f);
                // Showing the judgement must leave the room and the judgement image at their
                // normal scale.
                Assert.Equal(Vector3.one, room.transform.localScale);
                Assert.Equal(1f, room.judgementImg.transform.localScale.x);
            }
        }

        [Fact]
        public void StandUpThenARefusedBuyInShowsTheDialogAndRetrySitsDown()
        {
            using (var run = AtTable())
            {
                // Standing up sends the guest's id. The onStandUp push with the guest as `who`
                // then frees the seat and opens the buy-in dialog.
                run.Do("send GamePageUIManager standUp", "wait 0.5", "reply game.tableHandler.standUp " + Ok,
                    "push onStandUp {\"body\":{\"who\":\"u1\",\"selfflag\":0}}", "wait 1");
                Assert.Equal("{\"id\":\"u1\"}", run.SentOn("game.tableHandler.standUp").Single());
                Assert.True(ZBTexasPokeGame.getInstance().player.getStandUp());
                // Standing returns the 33,333 buy-in, restoring 100,000.
                Assert.Equal(100000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.True(SeatOf("u1").sitDown.activeSelf);
                // A 20K buy-in refused with seat-taken brings up the "Buy in failed" alert.
                run.Do("set buyin_dialog(Clone)/slider 20", "send buyin_dialog(Clone) onPlayNow", "wait 0.5",
                    "reply game.tableHandler.joinGame {\"error\":\"seat-taken\"}", "wait 0.5");
                Assert.Equal("Buy in failed", run.Text("simple_alert_dialog(Clone)/title"));
                // Button 1 of the alert leads back to the buy-in dialog, and a 30K attempt
                // succeeds.
                run.Do("send simple_alert_dialog(Clone) onDialogButton 1", "wait 0.5", "set buyin_dialog(Clone)/slider 30",
                    "send buyin_dialog(Clone) onPlayNow", "wait 0.5", "reply game.tableHandler.joinGame " + Ok, "wait 0.5");
                // Both attempts ask for the same seat, position 2.
                Assert.Equal(new[] { "{\"buyIn\":20000,\"position\":2,\"myseat\":true,\"tid\":\"\"}", "{\"buyIn\":30000,\"position\":2,\"myseat\":true,\"tid\":\"\"}" },
                    run.SentOn("game.tableHandler.joinGame"));
                Assert.False(SeatOf("u1").sitDown.activeSelf);
                Assert.Equal("$30K", SeatOf("u1").money.text);
                // 100,000 − 30,000 after the accepted buy-in.
                Assert.Equal(70000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void RefusedBuyInToLobbyLeavesToHome()
        {
            using (var run = AtTable())
            {
                // Here button 0 of the failed buy-in alert is chosen, which leaves the table with
                // one leaveTable request and returns Home.
                run.Do("push onStandUp {\"body\":{\"who\":\"u1\",\"selfflag\":0}}", "wait 1", "send buyin_dialog(Clone) onPlayNow", "wait 0.5",
                    "reply game.tableHandler.joinGame {\"error\":\"full\"}", "wait 0.5", "send simple_alert_dialog(Clone) onDialogButton 0", "wait 1");
                Assert.Single(run.SentOn("game.tableHandler.leaveTable"));
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void ChangeTableThenLeaveToHome()
        {
            using (var run = AtTable())
            {
                // Change Table asks the quick-join route again. The push for the new table t3
                // replaces all old seats, so only Cid (b7) and the guest remain.
                run.Do("send GamePageUIManager changeRoom", "wait 0.5", "reply game.tableHandler.changeTableQuickJoin {\"tid\":\"t3\",\"buyin\":30000}", "wait 1",
                    Table(Seat("b7", "Cid", 0, 5000), Seat("u1", "Guest", 3, 30000), "Flop", 0, "0", tid: "t3", ts: 1), "wait 1");
                // The change request asks for 22,222 chips, not the original 33,333 buy-in.
                Assert.Equal("{\"roomType\":2,\"chips\":22222,\"version\":14}", run.SentOn("game.tableHandler.changeTableQuickJoin").Single());
                Assert.Equal(new[] { "b7", "u1" }, Object.FindObjectsOfType<Player>().Select(p => p.getPlayerData().getId()).OrderBy(id => id));
                // The active money is the 30,000 buy-in from the change reply.
                Assert.Equal(30000, ZBTexasPokeGame.getInstance().player.getActiveMoney());
                run.Do("send GamePageUIManager quitRoom", "wait 0.5", "reply game.tableHandler.leaveTable " + Ok, "wait 1");
                Assert.Equal("{\"id\":\"u1\"}", run.SentOn("game.tableHandler.leaveTable").Single());
                Assert.Equal("Home", run.Scene);
                // Leaving returns the buy-in to the wallet, and user info is requested once on
                // arriving Home.
                Assert.Equal(100000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.Single(run.SentOn("chat.chatHandler.getUserInfo"));
            }
        }

        [Fact]
        public void LostConnectionShowsThePanelSignsInAgainAndRejoins()
        {
            using (var run = AtTable())
            {
                // A -2 timeout failure shows the reconnect panel within the 2.5-second wait.
                run.Do("net -2 timeout", "wait 2.5");
                Assert.True(run.Active("reconnect_panel(Clone)"));
                // After the kick reply and a fresh login, the client rejoins its old seat at t1
                // with the same buy-in and removes the panel.
                run.Do("reply connector.entryHandler.manulKickSomebody " + Ok, "wait 0.5", GameRun.LoginReply(100000), "wait 1");
                Assert.Equal("{\"buyIn\":33333,\"position\":2,\"myseat\":true,\"tid\":\"t1\"}", run.SentOn("game.tableHandler.reconnectJoinGame").Single());
                Assert.Null(GameObject.Find("reconnect_panel(Clone)"));
                run.Do("reply game.tableHandler.reconnectJoinGame " + Ok, "wait 1");
                Assert.Equal("MainGame", run.Scene);
            }
        }

        [Fact]
        public void FailedRejoinLeavesToHome()
        {
            using (var run = AtTable())
            {
                // A refused rejoin (table-closed) sends a single leaveTable and returns Home.
                run.Do("net -2 timeout", "wait 2.5", "reply connector.entryHandler.manulKickSomebody " + Ok, "wait 0.5", GameRun.LoginReply(100000),
                    "wait 1", "reply game.tableHandler.reconnectJoinGame {\"error\":\"table-closed\"}", "wait 1");
                Assert.Single(run.SentOn("game.tableHandler.leaveTable"));
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void ConnectionGivenUpGoesBackToSignIn()
        {
            using (var run = AtTable())
            {
                // A -1 closed failure gives up: the run returns to the Loading scene with a
                // Disconnected dialog.
                run.Do("net -1 closed", "wait 3");
                Assert.Equal("Loading", run.Scene);
                Assert.Equal("Disconnected", run.Text("dialogPrefab(Clone)/title"));
            }
        }

        [Fact]
        public void TableChatShowsBubblesOverTheSeats()
        {
            using (var run = AtTable())
            {
                // Own message and Bob's pushed message (target "*") both appear as bubbles over
                // the seats.
                run.Do("send GamePageUIManager sendChat hello", "wait 0.5", "reply chat.chatHandler.sendMessage " + Ok,
                    "push onChat {\"body\":{\"msg\":\"hi there\",\"username\":\"b1\",\"target\":\"*\"}}", "wait 0.5");
                Assert.Equal("{\"target\":\"table\",\"content\":\"hello\"}", run.SentOn("chat.chatHandler.sendMessage").Single());
                // Bubbles are found by name prefix so that other `ChatBubble` objects are ignored.
                Assert.Equal(new[] { "hello", "hi there" }, Object.FindObjectsOfType<ChatBubble>().Where(b => b.name.StartsWith("chatBubble")).Select(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text));
                Assert.EndsWith("[<color=#ffff00ff><b>Bob</b></color>]: hi there", run.Text("GamePageUIManager/chatContent"));
                // After three seconds the seat bubbles are gone.
                run.Do("wait 3");
                Assert.DoesNotContain(Object.FindObjectsOfType<ChatBubble>(), b => b.name.StartsWith("chatBubble"));
            }
        }

        [Fact]
        public void TippingTheDealerAndSendingAGift()
        {
            using (var run = AtTable())
            {
                // A tip sends 500 chips, and the dealer's bubble thanks the tipper by name.
                run.Do("send GamePageUIManager tipTheDealer", "wait 0.2");
                Assert.Equal("{\"chips\":500}", run.SentOn("chat.chatHandler.dashang").Single());
                Assert.EndsWith(", Guest", run.Text("dealerChatBubble/chatMsg"));
                // A tip pushed from Ann replaces the thanks with her name. The following
                // updateChips shows a 500 chip deduction of type reward.
                run.Do("wait 1", "push onDashang {\"body\":{\"who\":\"b2\",\"chips\":500}}", "wait 0.5");
                Assert.EndsWith(", Ann", run.Text("dealerChatBubble/chatMsg"));
                Assert.Contains("\"chips\":-500,\"type\":\"reward\"", run.SentOn("game.tableHandler.updateChips").Last());
                // Sends a gift to Bob from his seat. The push from the server confirms it, then
                // the chips update is type gift.
                run.Do("send player(Clone) sendGift", "wait 0.5", "send itemPrefab(Clone) onBuyBtn", "wait 0.5", "send buyItemDialogPrefab(Clone) leftBtnClick", "wait 0.5");
                Assert.Equal("{\"target\":\"b1\",\"gifttype\":300,\"giftdays\":1}", run.SentOn("chat.chatHandler.sendGift").Single());
                run.Do("push onGift {\"body\":{\"sendwho\":\"b1\",\"whosend\":\"u1\",\"gifttype\":300,\"giftdays\":1}}", "wait 0.5");
                // Bob's gift button is hidden first, then shown two seconds later with the gift's
                // sprite.
                Assert.False(SeatOf("b1").giftbtn.activeSelf);
                Assert.Contains("\"chips\":-500,\"type\":\"gift\"", run.SentOn("game.tableHandler.updateChips").Last());
                run.Do("wait 2");
                Assert.True(SeatOf("b1").giftbtn.activeSelf);
                Assert.Equal("food_beer", SeatOf("b1").giftbtn.GetComponent<UnityEngine.UI.Image>().sprite.name);
            }
        }

        /// <summary>With 250K, enters the 100K Sit & Go; the table waits for players, then the first deal charges the ticket and the server answers.</summary>
        static GameRun AtSitAndGo(int persons)
        {
            // 250,000 covers the 100,000 ticket that the slider at 1 selects.
            var run = new GameRun().SignInAsGuest(250000);
            // For nine persons the fivePlayer toggle is set; otherwise a zero wait keeps one
            // argument in that place. A JOIN push seats Bob and the guest with 1,500 each, then
            // the first dealt hand charges the ticket, which is acknowledged.
            return run.Do("send HomePageUIManager onSngBtnSelect", "wait 0.5", "set sng_table_editor/slider 1", persons == 9 ? "set sng_table_editor/fivePlayer true" : "wait 0",
                "send sng_table_editor onPlaynowBtn", "wait 0.5", "reply game.tableHandler.joinTournament {\"tid\":\"s1\"}", "wait 1",
                Table("", Seat("b1", "Bob", 0, 1500) + "," + Seat("u1", "Guest", 1, 1500), ts: 1, tid: "s1", sb: 10, maxPlayers: persons, state: "JOIN"), "wait 1",
                Table(Seat("b1", "Bob", 0, 1490, "\"KH\",\"7C\"") + "," + Seat("u1", "Guest", 1, 1480, "\"AH\",\"AD\""), bets: "10,20",
                    cur: 0, dealing: true, ts: 2, tid: "s1", sb: 10, maxPlayers: persons), "wait 3", "reply game.tableHandler.updateChips " + Ok, "wait 0.5");
        }

        /// <summary>Leaving through the table's menu, confirmed in the "Leave SNG" alert.</summary>
        static readonly string[] LeaveSitAndGo = { "send GamePageUIManager toggleMenuBg", "send GamePageUIManager quitRoom", "wait 0.2",
            "send sngalertPrefab(Clone) onDialogButton 0", "wait 0.5", "reply game.tableHandler.leaveTable " + Ok, "wait 2" };

        /// <summary>
        /// First place shows the result dialog and pays 400,000 as a positive sng update, so two
        /// updateChips go out in total with the ticket. The balance ends at 250,000 − 100,000 +
        /// 400,000 = 550,000.
        /// </summary>
        [Fact]
        public void WinningTheSitAndGoShowsTheResultAndPaysTheReward()
        {
            using (var run = AtSitAndGo(9))
            {
                run.Do("push onTournamentOut {\"body\":{\"rank\":1}}", "wait 1");
                Assert.True(run.Active("GamePageUIManager/sngResultDialog"));
                Assert.Equal("You finished in 1st place and won $400K chips.", run.Text("GamePageUIManager/sngMessage"));
                Assert.Contains("\"chips\":400000,\"type\":\"sng\"", run.SentOn("game.tableHandler.updateChips").Last());
                run.Do("reply game.tableHandler.updateChips " + Ok, "wait 0.5");
                run.Do(LeaveSitAndGo);
                Assert.Equal("Home", run.Scene);
                Assert.Equal(2, run.SentOn("game.tableHandler.updateChips").Count);
                Assert.Equal(250000 - 100000 + 400000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
            }
        }

        [Theory]
        [InlineData(5, 2, "You finished with 2 place. And lose your money!")]
        [InlineData(9, 4, "You finished with 4 place. And lose your money!")]
        public void KnockedOutOfTheSitAndGoShowsThanksAndPaysNothing(int persons, int rank, string message)
        {
            // Any lower rank shows thanks instead. Only the ticket's updateChips is ever sent,
            // leaving 150,000.
            using (var run = AtSitAndGo(persons))
            {
                run.Do("push onTournamentOut {\"body\":{\"rank\":" + rank + "}}", "wait 1");
                Assert.Equal("Thanks for playing", run.Text("GamePageUIManager/sngTitle"));
                Assert.Equal(message, run.Text("GamePageUIManager/sngMessage"));
                run.Do(LeaveSitAndGo);
                Assert.Equal("Home", run.Scene);
                Assert.Single(run.SentOn("game.tableHandler.updateChips"));
                Assert.Equal(250000 - 100000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
            }
        }

        /// <summary>The offline table simulation: it paces itself by the clock, sped up here through Time.timeScale.</summary>
        [Fact]
        public void MockClientLogsInEntersARoomAndTheBotsPlayARound()
        {
            using (new GameRun())
            {
                // The mock client paces itself by game time, so a scale of 1000 lets a round
                // finish within the poll limit.
                Time.timeScale = 1000;
                AbstractTexasPokerClient client = new MockTexasPokerClient();
                var seen = new System.Collections.Generic.List<TexasPokerAction>();
                // Polls the client until an action with the given name arrives, recording every
                // action in `seen`. A 5-second timeout returns null, so the caller's `actionData`
                // access then fails the test.
                System.Func<string, TexasPokerAction> until = name =>
                {
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    while (watch.ElapsedMilliseconds < 5000)
                    {
                        TexasPokerAction a = client.getAction();
                        if (a != null) seen.Add(a);
                        if (a != null && a.actionName == name) return a;
                        System.Threading.Thread.Sleep(1);
                    }
                    return null;
                };
                client.sendAction(new TexasPokerAction("Login") { actionData = "{\"username\":\"u1\",\"nickname\":\"Guest\"}" });
                Assert.Equal("Guest", JsonUtility.FromJson<PlayerActionResponse>(until("LogedIn").actionData).nickname);
                client.sendAction(new TexasPokerAction("EnterRoom") { actionData = "{\"roomType\":1,\"chips\":5000}" });
                var room = JsonUtility.FromJson<EnterRoomActionResponse>(until("EnterRoom").actionData);
                // Entering seats seven players with the requested 5,000 buy-in.
                Assert.Equal(7, room.players.Length);
                Assert.Equal(5000, room.buyin);
                var end = JsonUtility.FromJson<EndRoundActionResponse>(until("EndRound").actionData);
                Assert.NotEmpty(end.players);
                // Up to EndRound, the round dealt the player cards once and common cards three
                // times, and at least one bot folded.
                Assert.Equal(new[] { "DealPlayerCard", "DealCommonCard", "DealCommonCard", "DealCommonCard" },
                    seen.Select(a => a.actionName).Where(n => n.StartsWith("Deal")));
                Assert.Contains("Fold", seen.Select(a => a.actionName));
                // The first common-card deal carries three cards.
                Assert.Equal(3, JsonUtility.FromJson<DealCommonCardActionResponse>(seen.First(a => a.actionName == "DealCommonCard").actionData).cards.Length);
            }
        }

        [Fact]
        public void TutorialGuidesANewPlayerFromPlayNowToTheFirstHand()
        {
            // `played: 0` marks a new player, which turns the tutorial on.
            using (var run = new GameRun().SignInAsGuest(100000, played: 0))
            {
                Assert.True(ZBTexasPokeGame.getInstance().showTutorial);
                Assert.True(run.Active("tutorial_mask/start_btn"));
                // Each tutorial step highlights the control to press next: start, the left menu,
                // the hand ranks, then the instruction after a 4-second wait.
                run.Do("send HomePageUIManager onBtnPlayNow", "wait 0.5", "reply game.tableHandler.quickJoinTable {\"tid\":\"t1\",\"buyin\":33333}", "wait 1",
                    Table(Bob + "," + Ann, Seat("u1", "Guest", 2, 33333), "Flop", 2000, "0,0", "\"2S\",\"8D\",\"TC\"", cur: 0, ts: 1), "wait 1");
                Assert.True(run.Active("tutorial_mask/leftmenu"));
                run.Do("send GamePageUIManager toggleMenuBg", "wait 0.2");
                Assert.True(run.Active("tutorial_mask/hand"));
                run.Do("send GamePageUIManager onOpenHandsDialog handranks_dialog", "wait 0.2");
                Assert.True(run.Active("tutorial_mask/handranks_dialog"));
                run.Do("wait 4");
                Assert.Equal(GuideProcess.GuideProcessShowInstruction, TutorialManager.Instance.getCurrentGuideProcess());
                NewHand(run);
                // The new hand advances the guide to showing cards and highlights the action
                // buttons. The guide is switched off and recorded as 1 in PlayerPrefs.
                Assert.Equal(GuideProcess.GuideProcessShowCards, TutorialManager.Instance.getCurrentGuideProcess());
                Assert.True(run.Active("tutorial_mask/action_group"));
                Assert.False(ZBTexasPokeGame.getInstance().showTutorial);
                Assert.Equal(1, PlayerPrefs.GetInt("show_tutorial"));
                run.Do("wait 5");
                Assert.False(run.Active("tutorial_mask"));
                // After the mask closes, every canvas under the action group keeps its overridden
                // sorting.
                Assert.All(Host.Commands.Resolve("action_group").GetComponentsInChildren<Canvas>(), c => Assert.True(c.overrideSorting));
            }
        }

        [Fact]
        public void MessageHeaderCarriesEveryByteOfTheIdAndTheRoute()
        {
            // Message id 0x01C8E980 with a route containing a non-ASCII character and an empty
            // body.
            string encoded = pomeloUnityClient.Protocol.encode(0x01C8E980, "caf\u00e9", new SimpleJson.JsonObject());
            // The id appears as its four bytes from high to low (0x01, 0xC8, 0xE9, 0x80), one char
            // each. Next come a length of 4, matching the route's four characters, the route
            // itself, and {} for the empty body.
            Assert.Equal("\u0001\u00c8\u00e9\u0080\u0004caf\u00e9{}", encoded);
        }

        [Fact]
        public void ChipsPanelShowsOnItsParent()
        {
            using (new GameRun())
            {
                Transform parent = new GameObject("seat").transform;
                parent.position = new Vector3(300, -200, 0);
                // A panel created for a seat placed at (300, -200) must sit at the parent's world
                // position.
                AddChipsPanel panel = AddChipsPanel.createAndAdd(Resources.Load<GameObject>("prefab/addChips").GetComponent<AddChipsPanel>(), parent, 500);
                Assert.Equal(parent.position, panel.transform.position);
            }
        }
    }
}
