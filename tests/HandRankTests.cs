/*
 * Checks the poker rules the table code rests on by calling AI's hand scoring and GameRoomData's
 * stake tables, seat order and bet bookkeeping directly, with no scene running. Card strings go
 * through Cards into the integer form those methods take. Seats come from Seat, which gives every
 * player the same name, chips and avatar, so only the position and the user flag differ between
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZBTexasPoker;

namespace Tests
{
    /// <summary>The rules the table rests on: hand strength (AI), and GameRoomData's blinds, pots and seat order.</summary>
    public class HandRankTests
    {
        /// <summary>
        /// Each string, such as "KS", becomes the game's card integer through
        /// ZBTexasPokeGame.covertCardStrToInt, kept in the given order; nothing is sorted here.
        /// </summary>
        static int[] Cards(params string[] cards)
        {
            return cards.Select(ZBTexasPokeGame.covertCardStrToInt).ToArray();
        }

        [Fact]
        public void HandsRankInPokerOrder()
        {
            string[][] hands =
            {
                new[] { "2S", "5H", "9C", "JD", "KS" },   // high card
                new[] { "2S", "2H", "9C", "JD", "KS" },   // pair
                new[] { "2S", "2H", "9C", "9D", "KS" },   // two pair
                new[] { "2S", "2H", "2C", "JD", "KS" },   // three of a kind
                new[] { "AS", "2H", "3C", "4D", "5S" },   // straight, ace low
                new[] { "2S", "5S", "9S", "JS", "KS" },   // flush
                new[] { "2S", "2H", "2C", "KD", "KS" },   // full house
                new[] { "2S", "2H", "2C", "2D", "KS" },   // four of a kind
                new[] { "5S", "6S", "7S", "8S", "9S" },   // straight flush
            };
            float[] points = hands.Select(h => AI.calculatePointWithoutCompare(Cards(h))).ToArray();
            // Comparing the scores with their sorted copy passes only if no hand scores below the
            // one above it in the array, so the ace-low straight must outscore three of a kind.
            Assert.Equal(points.OrderBy(p => p), points);
            // The Distinct count rules out ties, which makes the order strict.
            Assert.Equal(points.Length, points.Distinct().Count());
        }

        [Theory]
        [InlineData("AH", "AD", 1f)]
        [InlineData("KH", "KD", 0.875f + 0.0035714286f * 13)]
        [InlineData("AS", "KS", 0.75f)]
        [InlineData("7C", "2D", 0.125f + 0.0017857143f * 9)]
        public void StartingHandsAreRatedByTier(string a, string b, float expected)
        {
            // Compared to five decimal places. Each expected value is a tier base plus a step
            // times a count: the pair of kings works out to 0.875 + 0.0464286 = 0.9214286, and
            // seven-two to 0.125 + 0.0160714 = 0.1410714.
            Assert.Equal(expected, AI.calculatePointTwoCards(Cards(a, b)), 5);
        }

        [Fact]
        public void SevenCardsFindTheBestFiveAndDrawsNeedFiveOrSixCards()
        {
            // Only five of the seven cards, 5H to 9H, make the straight flush, so the check has to
            // find that run inside the sorted seven, with 2C and KD around it.
            Assert.True(AI.checkStraightFlush(AI.sortCards(Cards("9H", "2C", "5H", "6H", "KD", "7H", "8H"))));
            // Q-K-A-2-3 is no straight: the run may not wrap round the ace.
            Assert.False(AI.checkStraight(AI.sortCards(Cards("QS", "KH", "AC", "2D", "3S"))));
            // With 4 as the second argument, four spades and a heart pass as a flush draw.
            Assert.True(AI.checkFlush(AI.sortCards(Cards("2S", "5S", "9S", "JS", "KH")), 4));
            // That draw gives this five-card hand 0.59375 - 0.025 + 0.0196429 = 0.5883929.
            Assert.Equal(0.59375f - 0.025f + 0.0017857143f * 11, AI.calculatePointWithoutCompare(Cards("2S", "5S", "9S", "JS", "KH")), 5);
            // Three cards score 0.
            Assert.Equal(0, AI.calculatePoint(Cards("2S", "5S", "9S")));
        }

        [Theory]
        [InlineData(0, 100, 200, 2000, 40000)]
        [InlineData(2, 500, 1000, 10000, 200000)]
        [InlineData(19, 250000000, 500000000, 5000000000, 100000000000)]
        public void RoomTypeSetsBlindsAndBuyIns(int roomType, long small, long big, long min, long max)
        {
            // In all three rows the minimum buy-in is ten big blinds and the maximum two hundred,
            // e.g. a big blind of 200 gives 2000 and 40000. Room type 19 needs long, since
            // 100000000000 is past int range.
            Assert.Equal(new[] { small, big, min, max }, new[] { GameRoomData.getSmallBlind(roomType), GameRoomData.getBigBlind(roomType),
                GameRoomData.getMinBuyIn(roomType), GameRoomData.getMaxBuyIn(roomType) });
        }

        /// <summary>
        /// USER marks the one seat that getUserPos later reports. Every seat gets 10000 chips.
        /// </summary>
        static PlayerData Seat(string id, int position, bool user = false)
        {
            var p = new PlayerData(user);
            p.setBasicInfo(id, id, 1, "avatar1", 0, 0, 0);
            p.activeInfo.position = position;
            p.setActiveMoney(10000);
            return p;
        }

        [Fact]
        public void SeatsRunClockwiseFromThePlayersOwnSeat()
        {
            var room = new GameRoomData(500, "normal", 9);
            room.insertPlayer(new List<PlayerData> { Seat("a", 1), Seat("b", 5), Seat("me", 3, true), Seat("c", 7), Seat("d", 0) });
            // The user at position 3 comes first, then the rising positions 5 and 7, then the
            // order wraps round to 0 and 1.
            Assert.Equal(new[] { "me", "b", "c", "d", "a" }, room.otherplayers.Select(p => p.getId()));
            Assert.Equal(3, room.getUserPos());
            Assert.Equal(0, room.getOrderForPlayer(room.getPlayer("me")));
        }

        [Fact]
        public void BetsSetTheCallTheMinimumRaiseAndThePot()
        {
            var room = new GameRoomData(500, "normal", 9);
            room.insertPlayer(new List<PlayerData> { Seat("me", 2, true), Seat("a", 0), Seat("b", 1) });
            room.resetRoundCount();
            // a and b put in 500 and 1000, the two blinds.
            room.call("a", 500, 0);
            room.call("b", 1000, 0);
            Assert.Equal(1000, room.getCurrCallNeed());
            // The minimum raise is the call need plus the size of the last raise: 1000 + 1000.
            Assert.Equal(2000, room.getMinRaise());
            // a's further 2500 brings it to 3000, a raise of 2000 over 1000, so the next minimum
            // is 3000 + 2000 = 5000.
            room.call("a", 2500, 3);
            Assert.Equal(3000, room.getCurrCallNeed());
            Assert.Equal(5000, room.getMinRaise());
            // Pot raise: all bets in (4000), the call (3000) and the bet to match (3000).
            Assert.Equal(10000, room.calculateCurrPot());
            // 6500 matches the call (3000) plus half of the 4000 already in and that 3000 call.
            Assert.Equal(6500, room.calculateCurrHalfPot());
        }

        [Fact]
        public void UnknownStakeKeepsTheRoomType()
        {
            var room = new GameRoomData(1000, "normal", 5);
            // A stake of 1000 at five seats maps to room type 3.
            Assert.Equal(3, room.getRoomType());
            // 1234 matches no stake, so both the type and smallBet stay as they were.
            room.changeRoomType(1234);
            Assert.Equal(3, room.getRoomType());
            Assert.Equal(1000, room.smallBet);
            room.changeRoomType(10);
            Assert.Equal(20, room.getRoomType());
        }
    }
}
