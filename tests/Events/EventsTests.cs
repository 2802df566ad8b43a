using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RC;
using RC.Currency;
using RC.DataItem;
using RC.UI;
using UnityEngine;
using Xunit;
using Task = RC.CoreDataShop.TrophyTask;

namespace Tests.Events
{
    /// <summary>
    /// Trophies, timers, game events and the level-up splash. Time away is what the
    /// code reads: the saved time ("currentTimeState", "LocalTimeWasValid") against the clock and
    /// the NTP answer. The event calendar is by today's date, so a test that needs an event puts
    /// one of two days on today (so over a day is left; the calendar is restored after).
    /// </summary>
    public class EventsTests : IDisposable
    {
        private readonly List<GameEvent> calendar = new List<GameEvent>(GameEventsData.AllGameEvents);

        public void Dispose()
        {
            GameEventsData.AllGameEvents.Clear();
            GameEventsData.AllGameEvents.AddRange(calendar);
        }

        private static void EventToday(GameEvent.EventTarget target, int banner)
        {
            GameEventsData.AllGameEvents.Clear();
            GameEventsData.AllGameEvents.Add(new GameEvent(DateTime.Now.Day, 2, target, GameEvent.EventType.DoubleCount, banner));
        }

        private static string Ago(double minutes)
        {
            return DateTime.UtcNow.AddMinutes(-minutes).ToString();
        }

        private static int Crystals
        {
            get { return CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).Balance; }
        }

        [Fact]
        public void ASpeedTaskDoneInPlayIsAnnouncedAndItsTrophyClaimedOnTheTrophyPage()
        {
            // Dino's other task (350 m) is done in the saved data; the plain track's rover tops out
            // near 10 units a second, so the speed task's target comes down to 5.
            Harness.StartInBuild(() =>
            {
                PlayerPrefsX.SetStringArray("TrophyTask_" + (int)Task.SET_M_350_TITAN, new[] { "1=1" });
                CoreDataProtection.WriteCheckData("TrophyTask_" + (int)Task.SET_M_350_TITAN, "1=1");
            });
            Host.Build.Set(CoreDataShop.AllTrophyTask[Task.SET_SPEED_50_SOMEPLANET], "TargetSpeed", 5f);
            // The task's experience raises the player a level: that splash comes first.
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 15", "wait 3", "tap BtnCloseLevelUp", "wait 2");
            string screen = Harness.Run("screen");
            Assert.Contains("TrophyTitle: TASK_COMPLETED", screen);
            Assert.Contains("TrophyName: TROPHY_Dino", screen);
            Assert.Contains("TrophyProgress: 2/2", screen);
            Assert.Equal((int)Task.SET_SPEED_50_SOMEPLANET, PlayerPrefs.GetInt("SomeTrophyTaskCompleted"));

            Harness.Run("tap BtnTrophyOk", "wait 2", "tap BtnCloseLevelEnd", "wait 10", "tap TrophiesBtn", "wait 3");
            Assert.Contains("btnTextMesh: Claim", Harness.Run("screen"));
            int crystals = Crystals;
            Harness.Run("tap claimBtn", "wait 2");
            Assert.Equal(crystals + 50, Crystals);
            Assert.Equal(TrophyData.TrophyState.EMPTY, CoreDataShop.AllTrophies[(int)CoreDataShop.TrophyIDs.Dino].State);
            Assert.Contains("infoText: Done", Harness.Run("screen"));
        }

        [Fact]
        public void LivesSpentBeforeComeBackWithTheTimeAwayByTheNetworkClock()
        {
            // One life left and its 10-minute refill timer saved 25 minutes ago: two refills are due.
            Harness.StartInMenu(() =>
            {
                PlayerPrefs.SetInt("MoonAttempts", 1);
                PlayerPrefsX.SetStringArray("AllTimers", new[] { "MoonAttempts/0/600/2" });
                PlayerPrefs.SetString("currentTimeState", Ago(25));
                PlayerPrefs.SetString("LocalTimeWasValid", Ago(25));
            });
            Assert.Equal(3, CoreData.GameModes.Moon.ChallengeData.Attempts);
            Assert.Equal(3, PlayerPrefs.GetInt("MoonAttempts"));
        }

        [Fact]
        public void AnAlarmThatRanOutWhileAwayReachesItsListenerOnTheStart()
        {
            Harness.StartInMenu(() =>
            {
                PlayerPrefsX.SetStringArray("AllAlarms", new[] { "starterPackAlarm/600/False" });
                PlayerPrefs.SetString("currentTimeState", Ago(60));
                // Not the first launch, which would set the alarm again.
                PlayerPrefs.SetInt("countOfStartingGame", 2);
            });
            Assert.Equal(1, PlayerPrefs.GetInt("StarterPackComplete"));
            Assert.False(GlobalTimeCounter.AlarmIsActive("starterPackAlarm"));
        }

        [Fact]
        public void TheEventButtonCountsDownAndOpensTheEventsInfo()
        {
            EventToday(GameEvent.EventTarget.LevelEnd, 803);
            Harness.StartInBuild();
            string screen = Harness.Run("screen");
            Assert.Contains("BtnGameEvent#803", screen);
            Assert.Matches(@"Timer: 01TEXT_FORMATTER_D \d\dTEXT_FORMATTER_H", screen);

            screen = Harness.Run("tap BtnGameEvent", "wait 1", "screen");
            Assert.Contains("infoText: EVENT_DOUBLE_SKULLFRAME_BONUS", screen);
            Assert.Matches(@"timerText: EndIn 01TEXT_FORMATTER_D \d\dTEXT_FORMATTER_H", screen);
            Assert.Contains("bannerSprite#803", screen);
            Assert.DoesNotContain("infoText", Harness.Run("tap btnOk", "wait 1", "screen"));
        }

        [Fact]
        public void TheScheduleGridShowsTheDailyChallengeDaysAndTodaysCellPlaysIt()
        {
            // Eleven daily challenges finished: today is day 12 of the 30-day grid.
            Harness.StartInMenu(() => CoreData.GameModes.DailyChallenges.countOfFinish = 11);
            string screen = Harness.Run("tap ChallengesBtn", "wait 2", "screen");
            Assert.Equal(11, Regex.Matches(screen, "Mark#29").Count);
            Assert.Equal(1, Regex.Matches(screen, "Mark#28").Count);
            Assert.Contains("Index: 30", screen);
            ScheduleViewController schedule = Host.Game.Find("Schedule").GetComponent<ScheduleViewController>();
            Host.Game.Tap(schedule.ScheduleCells[1][0].gameObject);
            Assert.Contains("scene MenuNew", Harness.Run("screen"));
            Host.Game.Tap(schedule.ScheduleCells[1][1].gameObject);
            Assert.Contains("scene Game", Harness.Run("wait 3", "screen"));
        }

        [Fact]
        public void AnAdEventDoublesTheVideoReward()
        {
            EventToday(GameEvent.EventTarget.Ad, 801);
            // The config's odds give the crystal offer (not the coins one) at every finish.
            Harness.StartInBuild(() =>
            {
                var config = Newtonsoft.Json.Linq.JObject.Parse(Stubs.Servers.LocalServers.Config);
                config["IngameCoeff"]["game_crystal_coins_coef"] = 100;
                Stubs.Servers.LocalServers.Config = config.ToString();
            });
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 15", "wait 8");
            Assert.Contains("AdText: GET_FREE_CRYSTALS | 2Œ", Harness.Run("screen"));
            int crystals = Crystals;
            Harness.Run("tap BtnWatchVideo", "wait 3");
            Assert.Equal(crystals + 2, Crystals);
        }

        [Fact]
        public void TheLevelUpSplashSumsTheRewardsOfEveryLevelGainedAndPaysOnClose()
        {
            Harness.Start(() =>
            {
                PlayerPrefs.SetInt("totalCountOfRace", 3);
                ExperienceManager.Apply(4, 0, 1000);
            });
            // The menu opens it on the start; the config gives 5 crystals for each of levels 2-4.
            string screen = Harness.Run("wait 6", "screen");
            Assert.Contains("levelText: 4", screen);
            Assert.Contains("infoText: REWARD 15Œ", screen);
            // Planets and tiers unlocked on the way are listed (their names need translations).
            Assert.Contains("unlockedContentText: ContentUnlocked", screen);
            int crystals = Crystals;
            Harness.Run("tap menuUIItem", "wait 2");
            Assert.Equal(crystals + 15, Crystals);
            Assert.Equal(4, PlayerPrefs.GetInt("SplashLevelUpPrevLevel"));
        }
    }
}
