/*
 * Drives the Home scene end to end through GameRun. Every test signs in as a guest with a scripted
 * login reply, then sends UI methods, server replies and waits as script lines. It checks the
 * shown texts, the outgoing messages on each route, PlayerPrefs, the scene name and the logged
 * exceptions. Timers and streaks are set by writing PlayerPrefs before sign-in, and Restart
 * followed by a second sign-in shows what lasts over a relaunch. Chip rewards follow one pattern:
 * the client sends game.tableHandler.updateChips, and the chips are added only after a code 200
 * reply (Ok), never before it and never on a code 500.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>The Home scene's jobs (issue 7): lobby, daily sign-in, free gift, mega bonus, offers, shop, update, settings, switching.</summary>
    public class HomeTests
    {
        /// <summary>
        /// The server's code 200 answer to updateChips. Tests send it only after they have checked
        /// the request.
        /// </summary>
        const string Ok = "reply game.tableHandler.updateChips {\"code\":200}";
        /// <summary>
        /// Update config with version code 23. The first row of the update theory shows that 23
        /// brings no alert. Its limits are a gap of 10 to force an update, a gap of 3 to recommend
        /// one, and 3 refusals.
        /// </summary>
        const string QuietUpdate = "\"update\":{\"latestVersion\":1,\"lastestVersionCode\":23,\"maxDiffForceUpdate\":10,\"maxDiffRecommendUpdate\":3,\"maxRefuseUpdateTimes\":3}";

        /// <summary>A sign-in whose login reply carries UPDATE and DISCOUNT as its config.</summary>
        static GameRun SignIn(GameRun run, string update = QuietUpdate, string discount = "\"discount\":{\"hasDiscount\":false}")
        {
            // String.Replace swaps the placeholders in LoginReply's JSON. A default argument equal
            // to its placeholder leaves that part as it was.
            string login = GameRun.LoginReply().Replace("\"update\":{\"latestVersion\":1}", update).Replace("\"discount\":{\"hasDiscount\":false}", discount);
            // The script passes GameRun.Gate, signs in as a guest, answers with the edited login
            // and gives Home 2 seconds to settle.
            return run.Do("wait 1", GameRun.Gate, "wait 0.5", "send LoadingPage signInAsGuest", "wait 0.5", login, "wait 2");
        }

        /// <summary>
        /// The tick count SECONDS before now, as a string, which is the form the timer keys are
        /// written in here. Ago(1801) lies 1801 × 10,000,000 ticks back.
        /// </summary>
        static string Ago(double seconds) { return (DateTime.Now.Ticks - (long)(seconds * TimeSpan.TicksPerSecond)).ToString(); }

        /// <summary>
        /// The bottom bar shows chips in short form, 5000 as "$5K".
        /// </summary>
        static string Chips(GameRun run) { return run.Text("bottomBar/money"); }

        [Fact]
        public void LobbyShowsThePlayerAndAsksForFriendsAndRanking()
        {
            using (var run = new GameRun())
            {
                SignIn(run);
                Assert.Equal("Guest", run.Text("bottomBar/playername"));
                Assert.Equal("$5K", Chips(run));
                Assert.Equal("Lv.1", run.Text("bottomBar/levelbar/levelText"));
                Assert.Equal("avatar5", UnityEngine.Object.FindObjectOfType<PlayerInfoHolder>().head.sprite.name);
                Assert.Equal("play_now", UnityEngine.Object.FindObjectOfType<HomePageLanguageManager>().playNow.GetComponent<UnityEngine.UI.Image>().sprite.name);
                // Single fails unless exactly one getFriends request went out.
                Assert.Equal("{\"id\":\"u1\"}", run.SentOn("chat.chatHandler.getFriends").Single());
                Assert.Equal("{\"topn\":100}", run.SentOn("chat.chatHandler.getTopNUsers").Single());
                run.Do("send HomePageUIManager showAdBtn");
                // After showAdBtn, no two of the four home buttons may share a y position.
                Assert.Equal(4, new[] { "start", "room", "sng", "ad" }
                    .Select(b => Host.Commands.Resolve("HomePageUIManager/" + b + "BtnNoWrapper").GetComponent<RectTransform>().anchoredPosition.y).Distinct().Count());
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void SignInRewardPaysTheDayOnTheReplyAndIsNotOfferedAgainThatDay()
        {
            using (var run = new GameRun())
            {
                SignIn(run);
                // With no stored sign date, the dialog opens at sign-in with only day 1 lit.
                Assert.True(run.Active("signDialog"));
                SignItem[] days = UnityEngine.Object.FindObjectsOfType<SignItem>();
                Assert.Equal(7, days.Length);
                // The seven items are read in the order FindObjectsOfType returns them, which is
                // taken as day order.
                Assert.Equal(new[] { true, false, false, false, false, false, false }, days.Select(d => d.lightImg.activeSelf));
                run.Do("send signDialog onSignButtonClick", "wait 0.5");
                // The request carries 1000 as a reward, but the bar stays at $5K until the server
                // answers.
                Assert.Contains("\"chips\":1000,\"type\":\"reward\"", run.SentOn("game.tableHandler.updateChips").Single());
                Assert.Equal("$5K", Chips(run));
                run.Do(Ok, "wait 0.5");
                // 5000 + 1000 is shown as $6K.
                Assert.Equal("$6K", Chips(run));
                run.Restart();
                // The second sign-in finds today's sign date, so the dialog stays shut, and even
                // when it is opened by hand, pressing sign sends nothing.
                SignIn(run);
                Assert.False(run.Active("signDialog"));
                run.Do("send HomePageUIManager onClickShowSignDialog", "send signDialog onSignButtonClick", "wait 0.5");
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Theory]
        [InlineData(1, 2, 3000)]   // signed yesterday after one day: day 2
        [InlineData(6, 7, 15000)]  // six days on: day 7
        [InlineData(9, 7, 15000)]  // past seven days day 7 stays
        public void SignInStreakFromYesterdayLightsAndPaysTheNextDay(int signedDays, int day, long award)
        {
            using (var run = new GameRun())
            {
                // Yesterday's date, written as MM/dd/yyyy, keeps the streak going.
                PlayerPrefs.SetString(SignDialog.SIGN_AWARD, DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy"));
                PlayerPrefs.SetInt(SignDialog.SIGN_DAYS, signedDays);
                SignIn(run);
                SignItem[] days = UnityEngine.Object.FindObjectsOfType<SignItem>();
                // The lit item is the day about to be paid: after 1 signed day it is index 1 (day
                // 2); after 6 or 9 it is index 6, because the streak stops at day 7.
                Assert.Equal(day - 1, Array.FindIndex(days, d => d.lightImg.activeSelf));
                run.Do("send signDialog onSignButtonClick", "wait 0.5");
                Assert.Contains("\"chips\":" + award + ",", run.SentOn("game.tableHandler.updateChips").Single());
                // SIGN_DAYS goes on counting past seven: 9 becomes 10 although day 7 is paid.
                Assert.Equal(signedDays + 1, PlayerPrefs.GetInt(SignDialog.SIGN_DAYS));
            }
        }

        [Fact]
        public void SignInAfterAGapStartsAgainAtDayOne()
        {
            using (var run = new GameRun())
            {
                // A date two days back breaks the streak, so day 1's 1000 is paid and the count
                // restarts at 1 instead of reaching 5.
                PlayerPrefs.SetString(SignDialog.SIGN_AWARD, DateTime.Now.AddDays(-2).ToString("MM/dd/yyyy"));
                PlayerPrefs.SetInt(SignDialog.SIGN_DAYS, 4);
                SignIn(run).Do("send signDialog onSignButtonClick", "wait 0.5");
                Assert.Contains("\"chips\":1000,", run.SentOn("game.tableHandler.updateChips").Single());
                Assert.Equal(1, PlayerPrefs.GetInt(SignDialog.SIGN_DAYS));
            }
        }

        [Fact]
        public void RefusedRewardAddsNoChips()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send signDialog onSignButtonClick", "wait 0.5",
                    "reply game.tableHandler.updateChips {\"code\":500,\"error\":\"stamp\"}", "wait 0.5");
                // A code 500 reply leaves both the shown chips and the player's total at 5000.
                Assert.Equal("$5K", Chips(run));
                Assert.Equal(5000, ZBTexasPoker.ZBTexasPokeGame.getInstance().player.getTotalMoney());
            }
        }

        [Fact]
        public void FreeGiftWheelPaysATurntablePrizeAndRestartsItsCountdown()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send signDialog closeDialog");
                // A countdown of 0:00:00 means the gift is ready now.
                Assert.Equal("0:00:00", run.Text("freeGift/countDown"));
                run.Do("send freeGift getFreeGift", "wait 0.5", "send dailyBonus comfirmOk", "wait 0.5");
                string sent = run.SentOn("game.tableHandler.updateChips").Single();
                // Takes the digits after "chips": up to the next comma;
                // {"chips":2000,"type":"reward"} gives 2000.
                long prize = long.Parse(sent.Split("\"chips\":")[1].Split(',')[0]);
                Assert.Contains("\"type\":\"reward\"", sent);
                // The prize must be one of the turntable values in BonusXML.
                Assert.Contains(prize, Turntable());
                run.Do(Ok, "wait 8");
                Assert.Equal(5000 + prize, ZBTexasPoker.ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.False(run.Active("dailyBonus"));
                // The pattern lets one second pass: 6:00:00 or 5:59:5x.
                Assert.Matches("^(6:00:00|5:59:5)", run.Text("freeGift/countDown"));
                // While the countdown runs, a second press opens no dialog.
                run.Do("send freeGift getFreeGift", "wait 0.5");
                Assert.False(run.Active("dailyBonus"));
                Assert.Empty(run.Exceptions);
            }
        }

        static long[] Turntable()
        {
            // Entries are counted by the length of the turntable probability list and read from
            // index 1 to n. Each entry's name, cast to long, is its prize.
            int n = BonusXML.getInstance().GetProbabilityAll("turntable").Length;
            return Enumerable.Range(1, n).Select(i => (long)BonusXML.getInstance().GetTopInfo(i, "turntable").name).ToArray();
        }

        [Fact]
        public void MegaBonusCountsDownPaysWhenDueAndTheFifthOpensTheWheelAndTheServerAddsThePrizes()
        {
            using (var run = new GameRun())
            {
                // A gift last taken three hours ago is due, and a counter of 3 means this collect
                // is not the one that opens the wheel.
                PlayerPrefs.SetString("g_gift_lasttime", Ago(3 * 3600));
                PlayerPrefs.SetInt("CountTimeForMegaBouns", 3);
                SignIn(run).Do("send signDialog closeDialog", "send megaBonus getFreeGift", "wait 1");
                // PlayerDataSlot shows the 150 at once. The bar waits for Ok and then shows 5150
                // as $5.2K.
                Assert.Equal(150, PlayerDataSlot.Instance.Money);
                Assert.Equal("+150", run.Text("reward/NumberText"));
                // The next collect is two hours away.
                Assert.Matches("^(02:00:00|01:59:5)", run.Text("megaBonus/countDown"));
                Assert.Contains("\"chips\":150,\"type\":\"slots\"", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do(Ok, "wait 1");
                Assert.Equal("$5.2K", Chips(run));
                run.Do("send megaBonus getFreeGift");
                // After the paid collect and an early press, the counter stands at 4.
                Assert.Equal(4, PlayerPrefs.GetInt("CountTimeForMegaBouns"));

                // The gift is made due again and the app relaunched, so the collect with the
                // counter at 4 opens bigBonusPanel and sets the counter back to 0.
                PlayerPrefs.SetString("g_gift_lasttime", Ago(3 * 3600));
                run.Restart();
                SignIn(run).Do("send signDialog closeDialog", "send megaBonus getFreeGift", "wait 1.5");
                Assert.True(run.Active("bigBonusPanel"));
                Assert.Equal(0, PlayerPrefs.GetInt("CountTimeForMegaBouns"));
                long before = PlayerDataSlot.Instance.Money;
                run.Do("send bigBonusPanel comfirmOk", "wait 4");
                // The wheel's prize is the change in PlayerDataSlot money across the spin.
                long prize = PlayerDataSlot.Instance.Money - before;
                Assert.Contains(prize, Turntable());
                Assert.Contains("\"chips\":" + prize + ",", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do(Ok, "wait 1", "send HomePageUIManager openSlotGame", "wait 2");
                // Once the slot scene has loaded, its wallet holds 5000 plus the prize.
                Assert.Equal(5000 + prize, PlayerDataSlot.Instance.Money);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void DiscountDialogCountsDownAndItsBuyGoesToBillingUnpaid()
        {
            using (var run = new GameRun())
            {
                // Discount index 1 at rate 0.5, set against original index 2.
                SignIn(run, discount: "\"discount\":{\"hasDiscount\":true,\"discountIndex\":1,\"discountRate\":0.5,\"originalIndex\":2}")
                    .Do("send signDialog closeDialog", "send HomePageUIManager onDiscountBtn", "wait 1.5");
                // The shown prices come from those indexes: $2.99 before and $0.99 now, for
                // 1,250,000 chips.
                Assert.Equal("$2.99", run.Text("discountDialog/wasText"));
                Assert.Equal("$0.99", run.Text("discountDialog/nowText"));
                Assert.Equal("$1,250,000", run.Text("discountDialog/chipText"));
                Assert.StartsWith("0", run.Text("discountDialog/leftTimeText"));
                Assert.True(run.Active("discountBtn"));
                run.Do("send discountDialog onBuy", "wait 1");
                // Buying hands product chips1 to billing, where it fails. The dialog closes, no
                // updateChips goes out and the chips stay.
                Assert.Contains(run.Log, l => l.Contains("OnPurchaseFailed") && l.Contains("chips1"));
                Assert.False(run.Active("discountDialog"));
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.Equal("$5K", Chips(run));
            }
        }

        [Fact]
        public void LaunchDiscountShowsOnceWhenNoSignDialogIsDue()
        {
            using (var run = new GameRun())
            {
                // With today's sign date no sign dialog is due, so the discount dialog opens by
                // itself.
                PlayerPrefs.SetString(SignDialog.SIGN_AWARD, DateTime.Now.ToString("MM/dd/yyyy"));
                SignIn(run, discount: "\"discount\":{\"hasDiscount\":true,\"discountIndex\":1,\"discountRate\":0.5,\"originalIndex\":2}");
                Assert.True(run.Active("discountDialog"));
                // Only the first five characters, "06:00", are compared, so the seconds that pass
                // don't matter.
                Assert.Equal("06:00:00", run.Text("discountCounterText").Substring(0, 5) + ":00");
            }
        }

        [Fact]
        public void LimitedSaleShowsItsOfferCountsDownHalfAnHourAndItsBuyGoesToBillingUnpaid()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send signDialog closeDialog", "send MonoSingletionRoot ShowUI limitedSale", "wait 1");
                var sale = UnityEngine.Object.FindObjectOfType<LimitedSaleController>();
                Assert.Equal("225,000", sale.coinDisplay.text);
                Assert.Equal("$4.99", sale.OriginPricesText.text);
                Assert.Equal("$0.99", sale.DiscountPriceText.text);
                Assert.Matches("^(00:30:00|00:29:5)", run.Text("onSaleBtn/TimeText"));
                run.Do("send limitedSale MaiMaiMai", "wait 1");
                // MaiMaiMai records 225000 as BuyMoney, and then the purchase of chips1 fails.
                Assert.Equal(225000, PlayerDataSlot.Instance.BuyMoney);
                Assert.Contains("Purchasing product asychronously: 'chips1'", run.Log);
                Assert.Contains(run.Log, l => l.Contains("OnPurchaseFailed"));
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.Equal("$5K", Chips(run));
            }
        }

        [Fact]
        public void SaleButtonGoesAwayWhenItsHalfHourIsOver()
        {
            using (var run = new GameRun())
            {
                // 1801 seconds is one second past the half hour.
                PlayerPrefs.SetString("OnSaleBtnDisplayTime", Ago(1801));
                SignIn(run).Do("wait 2");
                Assert.Null(GameObject.Find("onSaleBtn"));
                // The display time is written again, to a moment within the last minute.
                Assert.True(DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("OnSaleBtnDisplayTime")) < 60 * TimeSpan.TicksPerSecond);
            }
        }

        [Fact]
        public void ShopPurchaseIsUnpaidAndAddsNoChips()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send signDialog closeDialog", "send HomePageUIManager onOpenShopDialog", "wait 0.5");
                // The shop hides base_layer while it is open, and closing it brings base_layer
                // back.
                Assert.False(run.Active("Canvas/base_layer"));
                run.Do("send shopDialogPrefab(Clone) sendInAppPurchase chips3", "wait 1");
                Assert.Contains(run.Log, l => l.Contains("OnPurchaseFailed") && l.Contains("chips3"));
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.Equal("$5K", Chips(run));
                run.Do("send shopDialogPrefab(Clone) closeDialog", "wait 0.5");
                Assert.True(run.Active("Canvas/base_layer"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void PaidPurchaseIsStillRefusedByTheReceiptCheck()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send signDialog closeDialog", "send HomePageUIManager onOpenShopDialog", "wait 0.5");
                // Even a paid purchase fails the receipt check, which logs "Invalid receipt".
                BillingStandIn.MakeNextPurchasePaid();
                run.Do("send shopDialogPrefab(Clone) sendInAppPurchase chips1", "wait 1");
                Assert.Contains(run.Log, l => l.Contains("Invalid receipt"));
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.Equal("$5K", Chips(run));
            }
        }

        [Theory]
        [InlineData(23, 0, null)]
        [InlineData(26, 0, "Next Time")]
        [InlineData(40, 0, "Update")]
        [InlineData(26, 3, "Update")]
        public void UpdatePromptFollowsTheVersionGapAndRefusals(int latest, int refused, string firstButton)
        {
            using (var run = new GameRun())
            {
                PlayerPrefs.SetInt("refuseUpdateTimes", refused);
                // Against 23, which brings no prompt, 26 is a gap of 3, a recommendation with
                // "Next Time" as its first button. 40 is a gap of 17, past the force gap of 10, so
                // its first button is "Update". 26 after 3 refusals, the limit, also shows
                // "Update".
                SignIn(run, "\"update\":{\"latestVersion\":1,\"lastestVersionCode\":" + latest + ",\"maxDiffForceUpdate\":10,\"maxDiffRecommendUpdate\":3,\"maxRefuseUpdateTimes\":3}");
                var alert = UnityEngine.Object.FindObjectOfType<SimpleAlertDialog>();
                // null stands for no alert shown.
                Assert.Equal(firstButton, alert == null ? null : alert.button.GetComponentInChildren<UnityEngine.UI.Text>().text);
            }
        }

        [Fact]
        public void RecommendedUpdateCountsEachNextTime()
        {
            using (var run = new GameRun())
            {
                // Pressing button 0 of the recommendation counts one refusal.
                SignIn(run, QuietUpdate.Replace(":23,", ":26,")).Do("send alertDialogPrefab(Clone) onDialogButton 0", "wait 0.5");
                Assert.Equal(1, PlayerPrefs.GetInt("refuseUpdateTimes"));
            }
        }

        [Fact]
        public void SettingsAreKeptAndWithMusicOffNoSoundPlays()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send HomePageUIManager toggleDialogPanel settingDialog", "wait 0.5");
                AudioSource audio = ZBTexasPoker.ZBTexasPokeGame.getInstance().getSoundManager().GetComponent<AudioSource>();
                // timesPlayed is read before the clicks, so clicks made while music is switching
                // off must add no sound.
                int played = audio.timesPlayed;
                run.Do("click settingDialog/musicToggle", "click settingDialog/vibrateToggle", "click settingDialog/indicatorToggle",
                    "send HomePageUIManager toggleDialogPanel settingDialog", "send signDialog closeDialog");
                Assert.False(SettingDialogHolder.isMusicOn());
                Assert.Equal(played, audio.timesPlayed);
                Assert.False(SettingDialogHolder.isVibrateOn());
                Assert.False(SettingDialogHolder.isIndicatorOn());
                // After the relaunch all three toggles read off, so the settings were stored.
                run.Restart();
                SignIn(run).Do("send HomePageUIManager toggleDialogPanel settingDialog", "wait 0.5");
                var settings = UnityEngine.Object.FindObjectOfType<SettingDialogHolder>();
                Assert.False(settings.musicToggle.isOn);
                Assert.False(settings.vibrateToggle.isOn);
                Assert.False(settings.indicatorToggle.isOn);
                audio = ZBTexasPoker.ZBTexasPokeGame.getInstance().getSoundManager().GetComponent<AudioSource>();
                played = audio.timesPlayed;
                run.Do("click settingDialog/musicToggle", "send signDialog closeDialog");
                // Turning music back on plays exactly one sound, the click's own.
                Assert.Equal(played + 1, audio.timesPlayed);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void SoundButtonOfTheSettingsPageSwitchesMusic()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send HomePageUIManager toggleDialogPanel settingPage", "send settingPage changeSoundMode");
                // changeSoundMode turns music off and sets the soundoff sprite, and a second call
                // turns it back on.
                Assert.False(SettingDialogHolder.isMusicOn());
                Assert.Equal("soundoff", UnityEngine.Object.FindObjectOfType<SettingPageManager>().soundButton.GetComponent<UnityEngine.UI.Image>().sprite.name);
                run.Do("send settingPage changeSoundMode");
                Assert.True(SettingDialogHolder.isMusicOn());
            }
        }

        [Fact]
        public void HomeGoesToTheSlotMachineTheRouletteAndTheTableAndBack()
        {
            using (var run = new GameRun())
            {
                SignIn(run).Do("send signDialog closeDialog", "send HomePageUIManager openSlotGame", "wait 1");
                Assert.Equal("slots", run.Scene);
                // The slot scene opens with PlayerDataSlot holding the 5000 chips from login.
                Assert.Equal(5000, PlayerDataSlot.Instance.Money);
                run.Do("send GamePageUIController switchToScene Home", "wait 1");
                Assert.Equal("Home", run.Scene);
                run.Do("send signDialog closeDialog", "send MonoSingletionRoot loadRoulette", "wait 1");
                Assert.Equal("roulette", run.Scene);
                run.Do("send RouletteSwitchController switchToScene Home", "wait 1");
                Assert.Equal("Home", run.Scene);
                run.Do("send signDialog closeDialog", "send HomePageUIManager onBtnPlayNow", "wait 0.5");
                Assert.True(run.Active("HomePageUIManager/loading"));
                // Play now shows loading and asks quickJoinTable for room type 2. The reply, with
                // a table id and a buy-in, loads MainGame.
                Assert.Contains("\"roomType\":2", run.SentOn("game.tableHandler.quickJoinTable").Single());
                run.Do("reply game.tableHandler.quickJoinTable {\"tid\":\"t1\",\"buyin\":1000}", "wait 1");
                Assert.Equal("MainGame", run.Scene);
            }
        }

        [Fact]
        public void PlayNowWithTooFewChipsOffersChipsInsteadOfATable()
        {
            using (var run = new GameRun())
            {
                // The login gives only 10 chips.
                string login = GameRun.LoginReply(chips: 10).Replace("\"update\":{\"latestVersion\":1}", QuietUpdate);
                run.Do("wait 1", GameRun.Gate, "wait 0.5", "send LoadingPage signInAsGuest", "wait 0.5", login, "wait 2",
                    "send signDialog closeDialog", "send HomePageUIManager onBtnPlayNow", "wait 0.5");
                // Play now sends no join request. A message ending in ": Not enough chips" shows,
                // and Home stays.
                Assert.Empty(run.SentOn("game.tableHandler.quickJoinTable"));
                Assert.Contains(run.Texts(), t => t.EndsWith(": Not enough chips"));
                Assert.Equal("Home", run.Scene);
            }
        }
    }
}
