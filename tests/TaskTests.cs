/*
 * Drives the poker client through a GameRun harness to check how daily and weekly tasks are built,
 * advanced, shown, collected and persisted. Each test signs in as a guest and, where the table
 * panel is needed, joins a table through a scripted server reply. It then reports goals straight
 * to the game and reads the results back from TaskManager, the panel's UI text and the updateChips
 * messages sent. Persistence is checked by editing PlayerPrefs and calling Restart, then signing
 * in again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZBTexasPoker;

namespace Tests
{
    /// <summary>Daily and weekly tasks (issue 11): TaskManager, Task, the table's daily panel.</summary>
    public class TaskTests
    {
        /// <summary>
        /// Panel items are numbered from 1 in task-list order, so taskItem2 shows Tasks()[1], as
        /// the collect test confirms.
        /// </summary>
        const string Panel = "GamePageUIManager/dailyPanel/";

        /// <summary>Play Now from Home, the server seats the player: the table with its daily panel.</summary>
        static GameRun AtTable(GameRun run)
        {
            // The reply answers the quickJoinTable request with code 200, so the client seats the
            // player. The waits give the panel time to build before anything is read.
            return run.Do("send HomePageUIManager onBtnPlayNow", "wait 0.5",
                "reply game.tableHandler.quickJoinTable {\"code\":200,\"tid\":\"t1\",\"buyin\":2000}", "wait 3");
        }

        static List<TaskInfo> Tasks() { return TaskManager.Instance.getTaskInfos(); }

        static void Goal(string id, int amount) { ZBTexasPokeGame.getInstance().checkDailyGoals(id, amount); }

        static string Amount(GameRun run, int item) { return run.Text(Panel + "taskItem" + item + "/taskAmount"); }

        static bool CanCollect(GameRun run, int item)
        {
            // The test treats an interactable reward button as a finished task that has not yet
            // been collected.
            return Host.Commands.Resolve(Panel + "taskItem" + item + "/rewardBtn").GetComponent<Button>().interactable;
        }

        static void MoveSavedDates(int daysAgoOfTasks, int daysAgoOfWeek)
        {
            // The daily save date is a culture short-date string, so moving it back one day makes
            // the saved tasks belong to a previous day.
            PlayerPrefs.SetString("saveTaskInfoDate", DateTime.Now.AddDays(-daysAgoOfTasks).ToString("d"));
            // The weekly date is stored as raw ticks. For example, daysAgoOfWeek 6 subtracts 6 ×
            // 864,000,000,000 ticks from now.
            PlayerPrefs.SetString("weekTaskDateString", (DateTime.Now.Ticks - daysAgoOfWeek * TimeSpan.TicksPerDay).ToString());
        }

        // Job 1
        [Theory]
        [InlineData(5000, "Task7", 1, 10000, 50000)]
        [InlineData(734000, "Task15", 700000, 70000, 700000)]
        public void SignInGivesTheDaysTasksAndTheWeeklyOne(long chips, string first, int firstTarget, int firstReward, int dailyWin)
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest(chips);
                List<TaskInfo> tasks = Tasks();
                // In the first row, 5000 chips give Task7 with target 1 and reward 10000. A
                // dailyWin of 50000 gives Task18 a target of 500000 and a reward of 100000.
                Assert.Equal(new[] { first, "Task16", "Task17", "Task18" }, tasks.Select(t => t.taskID));
                Assert.Equal(new[] { firstTarget, 5, dailyWin, 10 * dailyWin }, tasks.Select(t => t.targetAmount));
                Assert.Equal(firstReward, tasks[0].rewardChips);
                Assert.Equal(2 * dailyWin, tasks[3].rewardChips);
                Assert.All(tasks, t => Assert.Equal(0, t.nowAmount));
            }
        }

        // Job 2 and the list at the table (job 3)
        [Fact]
        public void ReportedGoalsMoveTheMatchingTasksOn()
        {
            using (var run = new GameRun())
            {
                AtTable(run.SignInAsGuest());
                Assert.Equal("0/5", Amount(run, 2));
                // Five wins reach Task16's target of 5. Buy completes Task7's target of 1. Daily
                // win and weekly win each add 30000 toward targets of 50K and 500K. No item shows
                // the daily bet report.
                for (int i = 0; i < 5; i++) Goal("Win", 1);
                Goal("Daily win", 30000);
                Goal("Weekly win", 30000);
                Goal("Buy", 1);
                Goal("Daily bet", 500);
                Assert.Equal(new[] { "1/1", "5/5", "30K/50K", "30K/500K" }, new[] { 1, 2, 3, 4 }.Select(i => Amount(run, i)));
                Assert.True(CanCollect(run, 2));
                // Item 3 is not collectable because 30K is still short of 50K.
                Assert.False(CanCollect(run, 3));
            }
        }

        // Job 3
        [Fact]
        public void CollectingAFinishedTaskPaysItsRewardOnce()
        {
            using (var run = new GameRun())
            {
                AtTable(run.SignInAsGuest());
                for (int i = 0; i < 5; i++) Goal("Win", 1);
                run.Do("click " + Panel + "taskItem2/rewardBtn", "wait 0.5");
                // Single() also asserts that exactly one chip update was sent for the 2500 reward.
                Assert.Contains("\"chips\":2500,\"type\":\"reward\"", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do("reply game.tableHandler.updateChips {\"code\":200}", "wait 0.5");
                // The expected balance is 3000 plus the 2500 reward, counted only after the server
                // confirms with code 200.
                Assert.Equal(3000 + 2500, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                Assert.Equal("", run.Text(Panel + "taskItem2/rewardAmount"));

                run.Do("click " + Panel + "taskItem2/rewardBtn", "wait 0.5");
                // A second click on the collected item sends nothing new.
                Assert.Single(run.SentOn("game.tableHandler.updateChips"));
                // After a restart the collected state survives: a further win neither reopens the
                // task nor raises its count above 5.
                run.Restart();
                AtTable(run.SignInAsGuest());
                Goal("Win", 1);
                run.Do("click " + Panel + "taskItem2/rewardBtn", "wait 0.5");
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                Assert.True(Tasks()[1].isFinish);
                Assert.Equal(5, Tasks()[1].nowAmount);
            }
        }

        // Job 4
        [Fact]
        public void SameDayKeepsProgressNewDayBringsNewTasksTheWeekKeepsItsOwn()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest();
                Goal("Win", 3);
                Goal("Weekly win", 120000);
                Tasks();
                run.Restart();
                run.SignInAsGuest();
                // Three wins went to Task16 and 120000 to the weekly Task18. Both survive a
                // same-day restart.
                Assert.Equal(new[] { 0, 3, 0, 120000 }, Tasks().Select(t => t.nowAmount));

                // With the tasks dated one day back and the week six days back, the daily counts
                // reset but weekly progress stays. The name then reads 7/7.
                MoveSavedDates(1, 6);
                run.Restart();
                AtTable(run.SignInAsGuest());
                Assert.Equal(new[] { 0, 0, 0, 120000 }, Tasks().Select(t => t.nowAmount));
                Assert.Equal("Weekly win(7/7)", run.Text(Panel + "taskItem4/taskName"));

                // Moving the week back seven days clears the weekly progress too.
                MoveSavedDates(1, 7);
                run.Restart();
                run.SignInAsGuest();
                Assert.Equal(0, Tasks()[3].nowAmount);
            }
        }

        // Job 5
        [Fact]
        public void ChestOpensWhenTheCountdownEndsAndPaysItsReward()
        {
            using (var run = new GameRun())
            {
                AtTable(run.SignInAsGuest());
                // After 290 seconds the chest pays nothing. After 30 more seconds the countdown
                // reads 00:00.
                run.Do("click " + Panel + "countingBtn", "wait 290");
                Assert.Empty(run.SentOn("game.tableHandler.updateChips"));
                run.Do("wait 30");
                Assert.Equal("00:00", run.Text(Panel + "countingText"));
                // Clicking twice still yields exactly one 1000-chip reward message.
                run.Do("click " + Panel + "countingBtn", "wait 0.5", "click " + Panel + "countingBtn", "wait 0.5");
                Assert.Contains("\"chips\":1000,\"type\":\"reward\"", run.SentOn("game.tableHandler.updateChips").Single());
                run.Do("reply game.tableHandler.updateChips {\"code\":200}", "wait 1");
                Assert.Equal(3000 + 1000, ZBTexasPokeGame.getInstance().player.getTotalMoney());
                // After paying, the button shows the next chest value and the countdown restarts
                // just under seven minutes.
                Assert.Equal("$2K", run.Text(Panel + "countingBtnText"));
                Assert.StartsWith("06:5", run.Text(Panel + "countingText"));
            }
        }

        // Rules: targets from the chip balance
        [Theory]
        [InlineData(5000, 50000, 50000, true)]
        [InlineData(99999, 50000, 90000, true)]
        [InlineData(734000, 100000, 700000, false)]
        [InlineData(20000000, 1000000, 5000000, false)]
        public void DailyTargetsFollowTheBalance(long money, long sng, long win, bool buyTask)
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest(money);
                TaskManager tm = TaskManager.Instance;
                // For example, a balance of 99999 gives an SNG target of 50000 and a win target of
                // 90000. The bet target always equals the win target. Larger balances switch the
                // first task from Task7 to Task15.
                Assert.Equal(sng, tm.dailySNG);
                Assert.Equal(win, tm.dailyWin);
                Assert.Equal(win, tm.dailyBet);
                Assert.Equal(buyTask ? "Task7" : "Task15", Tasks()[0].taskID);
            }
        }

        // Rules: progress counts only the task's own goal, and none once collected
        [Fact]
        public void ProgressCountsOnlyTheOwnGoalAndStopsOnceCollected()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest();
                // Neither of these goal names matches any of the four tasks, so only the Win
                // report counts. The count of 7 passes the target of 5 uncapped.
                Goal("play now", 1);
                Goal("Win with Flush or higher", 1);
                Goal("Win", 7);
                Assert.Equal(new[] { 0, 7, 0, 0 }, Tasks().Select(t => t.nowAmount));
                // Index 1 is Task16. Once it is collected, further wins leave its count at 7.
                TaskManager.Instance.FinishTask(1);
                Goal("Win", 1);
                Assert.Equal(7, Tasks()[1].nowAmount);
            }
        }

        // Rules: a saved list without the weekly task gets it back from the weekly store
        [Fact]
        public void SavedListWithoutTheWeeklyTaskTakesItFromTheWeek()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest();
                Goal("Weekly win", 5000);
                Goal("Daily win", 4000);
                Tasks();
                string saved = PlayerPrefs.GetString("saveTaskInfos");
                var list = JsonUtility.FromJson<SaveTaskInfo>(saved);
                // Index 3 is the weekly Task18. Removing it leaves a saved list without the weekly
                // task, which must be restored on the next sign-in with its 5000 taken from the
                // weekly store.
                list.taskInfos.RemoveAt(3);
                PlayerPrefs.SetString("saveTaskInfos", JsonUtility.ToJson(list));
                run.Restart();
                run.SignInAsGuest();
                Assert.Equal(new[] { "Task7", "Task16", "Task17", "Task18" }, Tasks().Select(t => t.taskID));
                Assert.Equal(new[] { 0, 0, 4000, 5000 }, Tasks().Select(t => t.nowAmount));
            }
        }
    }
}
