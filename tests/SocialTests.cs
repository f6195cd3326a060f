using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZBTexasPoker;

namespace Tests
{
    /// <summary>Home's social jobs (issue 8): friends, requests, chat, gifts, leaderboard, profile.</summary>
    public class SocialTests
    {
        const string Alice = "{\"type\":0,\"username\":\"f1\",\"nickname\":\"Alice\",\"chips\":9000,\"online\":true,\"headimg\":\"avatar2\",\"grade\":3.5,\"played\":40,\"wins\":12,\"maxwin\":20000,\"besthand\":\"\",\"besthandtype\":\"\",\"achievement\":\"40_9000_12\",\"weekwin\":7,\"weekchips\":1500}";
        const string Bob = "{\"type\":0,\"username\":\"f2\",\"nickname\":\"Bob\",\"chips\":100,\"online\":false,\"headimg\":\"avatar3\",\"grade\":1,\"played\":2,\"wins\":0,\"maxwin\":0,\"besthand\":\"\",\"besthandtype\":\"\",\"achievement\":\"\",\"weekwin\":0,\"weekchips\":0}";
        const string Friends = "reply chat.chatHandler.getFriends {\"friends\":[" + Alice + "," + Bob + "]}";
        const string Top = "reply chat.chatHandler.getTopNUsers {\"topnplayers\":[],\"myrank\":0,\"topnweekwin\":[{\"id\":\"w1\",\"nickname\":\"Carol\",\"weekwin\":50,\"headimg\":\"avatar7\"},{\"id\":\"u1\",\"nickname\":\"Guest\",\"weekwin\":2,\"headimg\":\"avatar5\"}],\"myrankweekwin\":2,\"topnweekchips\":[{\"id\":\"w2\",\"nickname\":\"Dave\",\"weekchips\":800000,\"headimg\":\"avatar8\"}],\"myrankweekchips\":12}";
        const string Carol = "reply chat.chatHandler.getUserInfo {\"friends\":{\"type\":0,\"username\":\"w1\",\"nickname\":\"Carol\",\"chips\":70000,\"online\":true,\"headimg\":\"avatar7\",\"grade\":8.25,\"played\":300,\"wins\":90,\"maxwin\":45000,\"besthand\":\"\",\"besthandtype\":\"Flush\",\"achievement\":\"300_70000_90\",\"weekwin\":50,\"weekchips\":9000}}";
        const string Me = "reply chat.chatHandler.getUserInfo {\"friends\":{\"type\":0,\"username\":\"u1\",\"nickname\":\"Guest\",\"chips\":5000,\"online\":true,\"headimg\":\"avatar5\",\"grade\":1.2,\"played\":3,\"wins\":1,\"maxwin\":800,\"besthand\":\"\",\"besthandtype\":\"\",\"achievement\":\"3_5000_1\",\"weekwin\":2,\"weekchips\":300}}";
        const string FriendRow = "list_parent/listItemPrefab(Clone)";

        /// <summary>
        /// Signs in as the guest, then answers Home's friend and leaderboard requests with the
        /// given replies.
        /// </summary>
        static GameRun Home(string friends = Friends, string top = Top)
        {
            var run = new GameRun();
            run.SignInAsGuest().Do(friends, top, "wait 2");
            run.Log.Clear(); // what Home's start logged belongs to other jobs
            return run;
        }

        /// <summary>
        /// The local player as the game singleton holds it.
        /// </summary>
        static PlayerData Player { get { return ZBTexasPokeGame.getInstance().player; } }

        [Fact]
        public void FriendListComesFromTheReplyAndADeletedFriendLeavesIt()
        {
            using (var run = Home())
            {
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.5", Friends, "wait 0.5");
                Assert.Equal(new[] { "Alice", "Bob" }, run.Texts("list_parent").Where(t => t.Contains("/playerName")).Select(t => t.Split(": ")[1]));
                // Alice is online and Bob is not, so one of two friends counts as active.
                Assert.Equal("Active buddies 1/2", run.Text("friendTab/subtitle"));
                // "#2" picks the second friend row, Bob (f2), so the delete request below must
                // name f2.
                run.Do("send " + FriendRow + "#2 onDeleteBtn", "send friendTab deleteConfirmed", "wait 0.1");
                // pair1 is always the signed-in guest (u1) and pair2 is the friend being removed.
                Assert.Equal("{\"pair1\":\"u1\",\"pair2\":\"f2\"}", run.SentOn("chat.chatHandler.deleteFriendPair").Single());
                run.Do("reply chat.chatHandler.deleteFriendPair {}", "wait 0.5");
                Assert.Equal("Alice", run.Text(FriendRow + "/playerName"));
                Assert.Single(run.Texts("list_parent"), t => t.Contains("/playerName"));
                Assert.Equal("Active buddies 1/1", run.Text("friendTab/subtitle"));
                // Removing a friend also takes that friend off the friends' weekly leaderboard,
                // not just the panel list.
                Assert.DoesNotContain(run.Texts("leaderBoard/friendWeeklyContent"), t => t.EndsWith("/playername: Bob"));
                // Toggling twice closes and reopens the panel. The fresh reply still holds Bob, so
                // the lists follow the latest server answer rather than the earlier delete.
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.2", Friends, "wait 0.5");
                Assert.Contains(run.Texts("leaderBoard/friendWeeklyContent"), t => t.EndsWith("/playername: Bob"));
                Assert.Contains(run.Texts("leaderBoard/content"), t => t.EndsWith("/playername: Bob"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void RequestIsSentFromAProfileAndAPushedOneIsCountedAndAccepted()
        {
            using (var run = Home())
            {
                // Row 2 of the weekly world list is Carol (w1), since row 1 is the player's own
                // row. The Carol reply answers the profile's getUserInfo request.
                run.Do("send worldWeeklyScrollView/content/itemPrefab(Clone)#2 onPersonalInfoBtn", "wait 0.1", Carol, "wait 0.5",
                    "send personalPanel(Clone) sendFriendRequest", "wait 0.1");
                Assert.Equal("{\"target\":\"w1\"}", run.SentOn("chat.chatHandler.addFriendRequest").Single());
                run.Do("reply chat.chatHandler.addFriendRequest {}", "send personalPanel(Clone) closeDialog",
                    "push onAddFriendRequest {\"body\":{\"username\":\"w2\",\"target\":\"u1\"}}", "wait 0.5");
                Assert.Equal("1", run.Text("bottomBar/messageCount"));
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "send friendPanel onMessageTabToggle 1", "wait 0.5");
                Assert.Equal("Dave", run.Text("messageTab/content/listItemPrefab(Clone)/playerName"));
                Assert.Equal("1", run.Text("friendPanel/messageCount"));
                run.Do("send messageTab/content/listItemPrefab(Clone) onJoinBtn", "wait 0.1");
                Assert.Equal("{\"pair1\":\"u1\",\"pair2\":\"w2\"}", run.SentOn("chat.chatHandler.addFriendPair").Single());
                run.Do("reply chat.chatHandler.addFriendPair {}", "wait 0.5");
                Assert.Equal("Buddy Request (0)", run.Text("messageTab/subtitle"));
                Assert.False(run.Active("bottomBar/messageCount"));
                Assert.Contains("w2", ZBTexasPokeGame.getInstance().getFriendList().Select(f => f.getId()));
                Assert.Empty(run.Exceptions);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RequestFromAPlayerAtTheTableShowsTheBanner(bool friendsFetched)
        {
            using (var run = TableTests.AtTable())
            {
                // The banner must appear whether or not a friend list has been fetched. b2 is in
                // none of the lists given here.
                run.Do(friendsFetched ? "reply chat.chatHandler.getFriends {\"friends\":[]}" : "wait 0",
                    "push onAddFriendRequest {\"body\":{\"username\":\"b2\",\"target\":\"u1\"}}", "wait 1");
                Assert.Equal("Ann would like to add you as a poker buddy.", run.Text("topFriendPanelPrefab(Clone)/msgText"));
                run.Do("send topFriendPanelPrefab(Clone) acceptFriend", "wait 0.1");
                Assert.Equal("{\"pair1\":\"u1\",\"pair2\":\"b2\"}", run.SentOn("chat.chatHandler.addFriendPair").Single());
                run.Do("reply chat.chatHandler.addFriendPair {}", "wait 0.5");
                Assert.Empty(ZBTexasPokeGame.getInstance().getFriendRequestList());
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void ChatWithAFriendSendsReceivesAndKeepsItsHistory()
        {
            using (var run = Home())
            {
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.5", "send " + FriendRow + " onChatBtn", "wait 0.5",
                    "send chatTab sendMsg Hello <b>Alice</b>", "wait 0.1");
                // Angle brackets are stripped before sending, so "<b>Alice</b>" goes out as
                // "bAlice/b".
                Assert.Equal("{\"target\":\"f1\",\"content\":\"Hello bAlice/b\"}", run.SentOn("chat.chatHandler.sendMessage").Single());
                run.Do("reply chat.chatHandler.sendMessage {}", "push onUserChat {\"body\":{\"msg\":\"Hi Guest\",\"username\":\"f1\",\"target\":\"u1\"}}", "wait 0.2",
                    "send friendPanel onBackFromChatToggle", "wait 0.5", "send " + FriendRow + " onChatBtn", "wait 0.5");
                Assert.Equal("Alice", run.Text("chatTab/friendName"));
                // Only the content is checked, in sorted order. Both the sent and the received
                // line must survive leaving and reopening the chat.
                Assert.Equal(new[] { "Hello bAlice/b", "Hi Guest" }, run.Texts("chatContent").Select(t => t.Split(": ")[1]).OrderBy(t => t));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void FreeGiftGoesToAFriendOnceADayAndACollectedGiftPaysChips()
        {
            using (var run = Home())
            {
                // The second click comes after the first send was answered, and it must send
                // nothing: one free gift per friend per day.
                run.Do("send leaderBoard/content/itemPrefab(Clone)#2 onSendGiftBtn", "wait 0.1", "reply chat.chatHandler.sendMessage {}",
                    "send leaderBoard/content/itemPrefab(Clone)#2 onSendGiftBtn", "wait 0.1");
                Assert.Equal("{\"target\":\"f1\",\"content\":\"<moneygift>\"}", run.SentOn("chat.chatHandler.sendMessage").Single());
                // The sent gift is written to playerInfo.dat under sendHistorys, which lets it
                // outlast a restart.
                Assert.Contains("\"sendHistorys\":[{\"id\":\"f1\"", File.ReadAllText(Path.Combine(run.DataDir, "playerInfo.dat")));
                run.Do("push onUserChat {\"body\":{\"msg\":\"<moneygift>\",\"username\":\"f1\",\"target\":\"u1\"}}", "wait 0.5",
                    "send HomePageUIManager toggleDialogPanel giftPanel", "wait 0.1");
                Assert.Contains("Mystery Gift from Alice", run.Text("giftPanel/content/giftItemPrefab(Clone)/text"));
                run.Do("send giftPanel/content/giftItemPrefab(Clone) onButtonClick 0", "wait 0.1");
                // The payout is read from the request sent, so the balance checks hold whatever
                // amount the gift carries.
                long paid = JsonUtility.FromJson<UpdateMoneyActionRequest>(run.SentOn("game.tableHandler.updateChips").Single()).chips;
                run.Do("reply game.tableHandler.updateChips {}", "wait 0.5");
                // The player starts with 5000 chips.
                Assert.Equal(5000 + paid, Player.getTotalMoney());
                Assert.Equal("$" + ZBTexasPokeGame.getLongStrForChips(5000 + paid), run.Text("bottomBar/money"));
                // The placeholder shows once the only gift has been collected.
                Assert.True(run.Active("giftPanel/placeHolder"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void LeaderboardShowsWeeklyListsOwnRankAndFriendsAndARowOpensAProfile()
        {
            using (var run = Home())
            {
                var wins = run.Texts("worldWeeklyScrollView/content");
                // The first row is the player's own, then the list as sent. u1 ranks second there,
                // so "Guest" appears twice.
                Assert.Equal(new[] { "Guest", "Carol", "Guest" }, wins.Where(t => t.Contains("/playername")).Select(t => t.Split(": ")[1]));
                Assert.Contains(wins, t => t.EndsWith("/money: 50"));
                var chips = run.Texts("worldScrollView/content");
                Assert.Equal(new[] { "Guest", "Dave" }, chips.Where(t => t.Contains("/playername")).Select(t => t.Split(": ")[1]));
                // 800000 weekly chips are shown as "$800K".
                Assert.Contains(chips, t => t.EndsWith("/money: $800K"));
                // The own row shows myrankweekchips, which is 12.
                Assert.Contains(chips, t => t.EndsWith("/position: 12"));
                // Both toggles are set before onSwitch, and the friend choice is saved as 1 under
                // ShowFriendOrWorld.
                run.Do("set leaderBoard/friendToggle true", "set leaderBoard/worldToggle false", "send leaderBoard onSwitch 1");
                Assert.Equal(1, PlayerPrefs.GetInt("ShowFriendOrWorld"));
                // The friends' weekly list holds both friends plus the player. Names are sorted
                // because the row order is not checked here.
                Assert.Equal(new[] { "Alice", "Bob", "Guest" }, run.Texts("leaderBoard/friendWeeklyContent").Where(t => t.Contains("/playername")).Select(t => t.Split(": ")[1]).OrderBy(n => n));
                // Row 2 of the chips list is Dave (w2). Opening the profile asks the server for
                // w2.
                run.Do("send worldScrollView/content/itemPrefab(Clone)#2 onPersonalInfoBtn", "wait 0.1");
                Assert.Equal("{\"username\":\"w2\"}", run.SentOn("chat.chatHandler.getUserInfo").Single());
                Assert.Equal("Dave", run.Text("personalPanel(Clone)/userName"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void ProfileShowsStatsRenamesChangesAvatarAndShowsAchievements()
        {
            using (var run = Home())
            {
                run.Do("send HomePageUIManager openLocalPlayerInfoDialog", "wait 0.1", Me, "wait 0.5");
                Assert.Equal("3", run.Text("personalPanel(Clone)/handPlayed"));
                // 1 win in 3 hands played is shown as "33.3 %".
                Assert.Equal("33.3 %", run.Text("personalPanel(Clone)/winRatio"));
                run.Do("send personalPanel(Clone) showNameEditor", "set personalPanel(Clone)/nameEditor Ace", "send personalPanel(Clone) updateName", "wait 0.1",
                    "reply chat.chatHandler.updateNickname {}", "wait 0.5");
                Assert.Equal("Ace", run.Text("bottomBar/playername"));
                // Shop item 3 maps to avatar3.
                run.Do("send personalPanel(Clone) changeHeadImage", "wait 0.5", "send decorationShopPrefab(Clone)/content/itemPrefab(Clone)#3 onBuyBtn", "wait 0.1");
                Assert.Contains("\"headimg\":\"avatar3\"", run.SentOn("chat.chatHandler.updateHeadImage").Single());
                const string Shop = "decorationShopPrefab(Clone)";
                // The owned switch is hidden on the first tab and shows only after selecting tab
                // 1.
                Assert.False(run.Active(Shop + "/ownedSwitch"));
                run.Do("send " + Shop + " selectTab 1", "wait 0.1");
                Assert.True(run.Active(Shop + "/ownedSwitch"));
                run.Do("set " + Shop + "/luxuries false", "set " + Shop + "/entertainment true", "send " + Shop + " onToggleClick 1", "wait 0.1");
                // The entertainment filter yields no rows.
                Assert.Empty(run.Texts(Shop + "/content"));
                run.Do("set " + Shop + "/entertainment false", "set " + Shop + "/luxuries true", "send " + Shop + " onToggleClick 1", "wait 0.1");
                // The luxuries filter yields six priced rows.
                Assert.Equal(6, run.Texts(Shop + "/content").Count(t => t.Contains("/price")));
                run.Do("reply chat.chatHandler.updateHeadImage {}", "wait 0.5", "send personalPanel(Clone) openAchievementDialog", "wait 0.5",
                    "set achievementDialogPrefab(Clone)/wealthyToggle false", "set achievementDialogPrefab(Clone)/handsToggle true",
                    "send achievementDialogPrefab(Clone) onToggleClick 1", "wait 0.1");
                Assert.Equal("avatar3", Player.getProfileImage());
                // The hands achievement shows 3 hands played, and 9 entries stay grayed as not yet
                // reached.
                Assert.Equal("3", run.Text("achievementDialogPrefab(Clone)/content/itemCuPrefab(Clone)/text"));
                Assert.Equal(9, run.Texts("achievementDialogPrefab(Clone)/content").Count(t => t.Contains("/grayText")));
                // An award of 5000 on top of the starting 5000 gives 10000 once updateChips is
                // answered.
                run.Do("push onAchievement {\"body\":{\"type\":0,\"target\":3,\"award\":5000}}", "wait 0.1", "reply game.tableHandler.updateChips {}", "wait 0.5");
                Assert.Equal(10000, Player.getTotalMoney());
                Assert.Empty(run.Exceptions);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(7)]
        public void WorldListsOfAnyLengthBuildTheOwnRowAndAtMostFiveMore(int count)
        {
            // weekwin is 100 - i, so P1 (99) ranks first. Counts of 0, 1 and 7 cover empty, single
            // and over-five lists.
            string rows = string.Join(",", Enumerable.Range(1, count).Select(i => "{\"id\":\"w" + i + "\",\"nickname\":\"P" + i + "\",\"weekwin\":" + (100 - i) + ",\"weekchips\":" + (1000 - i) + ",\"headimg\":\"avatar1\"}"));
            string top = "reply chat.chatHandler.getTopNUsers {\"topnplayers\":[],\"myrank\":0,\"topnweekwin\":[" + rows + "],\"myrankweekwin\":9,\"topnweekchips\":[" + rows + "],\"myrankweekchips\":9}";
            using (var run = Home(top: top))
            {
                foreach (string list in new[] { "worldWeeklyScrollView/content", "worldScrollView/content" })
                    Assert.Equal(1 + System.Math.Min(count, 5), run.Texts(list).Count(t => t.Contains("/playername")));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void AFastScrollDownAndBackShowsEachRankInItsOwnRow()
        {
            // 20 ranked rows with the player's rank at 30, which is outside the list.
            string rows = string.Join(",", Enumerable.Range(1, 20).Select(i => "{\"id\":\"w" + i + "\",\"nickname\":\"P" + i + "\",\"weekwin\":" + (100 - i) + ",\"headimg\":\"avatar1\"}"));
            using (var run = Home(top: "reply chat.chatHandler.getTopNUsers {\"topnplayers\":[],\"myrank\":0,\"topnweekwin\":[" + rows + "],\"myrankweekwin\":30,\"topnweekchips\":[],\"myrankweekchips\":0}"))
            {
                var view = Host.Commands.Resolve("worldWeeklyScrollView").GetComponent<LeaderBoardScrollView>();
                // The view scrolls down far, then back partway. Recycled rows must then show P5 to
                // P9 in order, with no stale or repeated names.
                foreach (float y in new[] { 900f, 450f })
                {
                    // The content is moved directly, then the handler is called the way the scroll
                    // rect would call it.
                    view.content.anchoredPosition = new Vector2(0, y); // what the scroll rect does, then tells the view
                    view.onScrollValueChanged(Vector2.zero);
                }
                Assert.Equal(new[] { "Guest", "P5", "P6", "P7", "P8", "P9" },
                    run.Texts("worldWeeklyScrollView/content").Where(t => t.Contains("/playername")).Select(t => t.Split(": ")[1]));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void OnlyANewRequestFromAKnownPlayerToThePlayerIsCountedAndARefusalTellsNoServer()
        {
            using (var run = Home())
            {
                // f1 is already a friend, x9 is in no list shown here, and w1 is pushed twice.
                // Only one request from w1 may count.
                foreach (string from in new[] { "f1", "x9", "w1", "w1" })
                    run.Do("push onAddFriendRequest {\"body\":{\"username\":\"" + from + "\",\"target\":\"u1\"}}");
                // A request addressed to another user (u9) must be ignored.
                run.Do("push onAddFriendRequest {\"body\":{\"username\":\"w2\",\"target\":\"u9\"}}", "wait 0.5");
                Assert.Equal("1", run.Text("bottomBar/messageCount"));
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "send friendPanel onMessageTabToggle 1", "wait 0.5",
                    "send messageTab/content/listItemPrefab(Clone) onDeleteBtn", "wait 0.5");
                Assert.Equal("Buddy Request (0)", run.Text("messageTab/subtitle"));
                Assert.False(run.Active("friendPanel/messageCount"));
                Assert.Empty(run.SentOn("chat.chatHandler.addFriendPair"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void AfterOnYouAreFriendsAtHomeTheNextFriendListHasTheNewFriend()
        {
            using (var run = Home())
            {
                run.Do("push onYouAreFriends {\"body\":{\"nickname\":\"Carol\",\"headimg\":\"avatar7\"}}", "wait 0.2",
                    "send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.2",
                    "reply chat.chatHandler.getFriends {\"friends\":[" + Alice + "," + Carol.Substring(Carol.IndexOf(":{") + 1).TrimEnd('}') + "}]}", "wait 0.5");
                Assert.Contains(run.Texts("leaderBoard/friendWeeklyContent"), t => t.EndsWith("/playername: Carol"));
                // The panel is reopened with no new reply, so the list shown is the one kept from
                // the last answer.
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.5");
                Assert.Equal(new[] { "Alice", "Carol" }, run.Texts("list_parent").Where(t => t.Contains("/playerName")).Select(t => t.Split(": ")[1]));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void AnEmptyFriendListShowsThePlaceholder()
        {
            using (var run = Home("reply chat.chatHandler.getFriends {\"friends\":[]}"))
            {
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.2", "reply chat.chatHandler.getFriends {\"friends\":[]}", "wait 0.5");
                Assert.Equal("Active buddies 0/0", run.Text("friendTab/subtitle"));
                Assert.True(run.Active("friendTab/friendPlaceHolder"));
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.5");
                Assert.True(run.Active("friendTab/friendPlaceHolder")); // the list it has, before the server answers again
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void ServerErrorsLeaveFriendsNameAndAvatarAsTheyWere()
        {
            // Appending this body to a reply route turns the answer into a server error.
            const string Error = " {\"error\":\"fail\"}";
            using (var run = Home())
            {
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.5", "send " + FriendRow + "#2 onDeleteBtn",
                    "send friendTab deleteConfirmed", "wait 0.1", "reply chat.chatHandler.deleteFriendPair" + Error, "wait 0.5",
                    "send HomePageUIManager toggleDialogPanel friendPanel",
                    "send HomePageUIManager openLocalPlayerInfoDialog", "wait 0.1", Me, "wait 0.5",
                    "send personalPanel(Clone) showNameEditor", "set personalPanel(Clone)/nameEditor Ace", "send personalPanel(Clone) updateName", "wait 0.1",
                    "reply chat.chatHandler.updateNickname" + Error, "send personalPanel(Clone) changeHeadImage", "wait 0.5",
                    "send decorationShopPrefab(Clone)/content/itemPrefab(Clone)#3 onBuyBtn", "wait 0.1", "reply chat.chatHandler.updateHeadImage" + Error, "wait 0.5");
                // A failed delete keeps both friends, and failed rename and avatar calls keep
                // "Guest" and avatar5.
                Assert.Equal(2, ZBTexasPokeGame.getInstance().getFriendList().Count);
                Assert.Equal("Guest", Player.getName());
                Assert.Equal("Guest", run.Text("bottomBar/playername"));
                Assert.Equal("avatar5", Player.getProfileImage());
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void TheSentGiftIsRememberedAcrossARestartAndACollectedSenderIsNotOfferedAgain()
        {
            using (var run = Home())
            {
                run.Do("send leaderBoard/content/itemPrefab(Clone)#2 onSendGiftBtn", "wait 0.1", "reply chat.chatHandler.sendMessage {}",
                    "push onUserChat {\"body\":{\"msg\":\"<moneygift>\",\"username\":\"f1\",\"target\":\"u1\"}}", "wait 0.5",
                    "send HomePageUIManager toggleDialogPanel giftPanel", "wait 0.1", "send giftPanel/content/giftItemPrefab(Clone) onButtonClick 0",
                    "wait 0.1", "reply game.tableHandler.updateChips {}", "wait 0.5");
                // After a restart the login and home replies are given again.
                run.Restart();
                run.Do("wait 1", GameRun.Gate, "wait 0.5", GameRun.LoginReply(), "wait 2", Friends, Top, "wait 2");
                // Only what is sent after the restart is checked.
                run.Sent.Clear();
                run.Do("send leaderBoard/content/itemPrefab(Clone)#2 onSendGiftBtn", "wait 0.1",
                    "send HomePageUIManager toggleDialogPanel giftPanel", "wait 0.1");
                // The gift sent before the restart is still remembered, so no new send goes out.
                Assert.Empty(run.SentOn("chat.chatHandler.sendMessage"));
                // A sender whose gift was collected is not offered again.
                Assert.DoesNotContain(run.Texts("giftPanel"), t => t.Contains("from Alice"));
            }
        }

        [Fact]
        public void TheOpenChatTakesNoMessageOfAnotherFriendAndNoEmptyOne()
        {
            using (var run = Home())
            {
                run.Do("send HomePageUIManager toggleDialogPanel friendPanel", "wait 0.5", "send " + FriendRow + " onChatBtn", "wait 0.5",
                    "push onUserChat {\"body\":{\"msg\":\"Hi from Bob\",\"username\":\"f2\",\"target\":\"u1\"}}", "wait 0.2",
                    "send chatTab sendMsg <>", "wait 0.2");
                Assert.Empty(run.Texts("chatContent"));
                Assert.Empty(run.SentOn("chat.chatHandler.sendMessage"));
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
