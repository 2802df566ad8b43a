using System.Linq;
using System.Text.RegularExpressions;
using RC;
using RC.Currency;
using RC2;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The main menu jobs, typed as a player would, from a profile that has raced (so the start
    /// goes to MenuNew; Harness.StartInMenu closes the boot offer and waits out the unlock animation).
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void PagesGoForwardAndBackAndQuitFromTheMainPage()
        {
            Harness.StartInMenu();
            Assert.Contains("soundMusicButton", Harness.Run("tap SettingsBtn", "wait 1", "screen"));
            Assert.Contains("PlayBtn", Harness.Run("key Escape", "wait 1", "screen"));
            Assert.Contains("Plane_new_part_Level 2", Harness.Run("tap Planets", "wait 1", "screen"));
            Assert.Contains("PlayBtn", Harness.Run("key Escape", "wait 1", "screen"));
            // With no popup and no page to go back to, Escape quits: the scripts get OnApplicationQuit
            // (the clock keeper schedules the reminders) and the host stops.
            Assert.False(Engine.QuitRequested);
            // The list is cleared first, so only reminders scheduled by this quit are counted.
            AndroidNotificationManager.Scheduled.Clear();
            Harness.Run("key Escape");
            Assert.True(Engine.QuitRequested);
            Assert.NotEmpty(AndroidNotificationManager.Scheduled);
        }

        [Fact]
        public void BootOpensOneOfferOncePerSession()
        {
            Harness.Start(() => PlayerPrefs.SetInt("totalCountOfRace", 3));
            string screen = Harness.Run("screen");
            Assert.Contains("titleText: Daily_challenge", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("DailyChallengeOfferInCurrentSession"));
            // Removing the daily-challenge button's own label leaves only a reopened offer able to
            // match.
            Assert.DoesNotContain("Daily_challenge", Harness.Run("tap btnClose", "tap SettingsBtn", "wait 1", "key Escape", "wait 1", "screen").Replace("btnTextMesh: Daily_challenge", ""));
        }

        [Fact]
        public void CarouselStartsUnlockedPlanetOnly()
        {
            Harness.StartInMenu();
            Assert.Contains("planetTitleText: Mars", Harness.Run("tap ScrollRightBtn", "wait 1", "screen"));
            Assert.Contains("planetInfoText: LOCKED", Harness.Run("screen"));
            // Play on the locked Mars card must keep the player in MenuNew.
            Assert.Contains("scene MenuNew", Harness.Run("tap PlayBtn", "wait 2", "screen"));
            Assert.Contains("scene Game", Harness.Run("tap ScrollLeftBtn", "wait 1", "tap PlayBtn", "wait 2", "screen"));
            Assert.Equal((int)RC.Level.Level.LevelName.Earth, CoreData.CurrentLevel.levelID);
        }

        [Fact]
        public void PlanetLeaderboardNeedsSignIn()
        {
            Harness.StartInMenu();
            Assert.Contains("SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE", Harness.Run("tap Planets", "wait 1", "tap Earth/buttonLeaderboard", "wait 1", "screen"));
        }

        [Fact]
        public void PlanetLeaderboardShowsTheBoardServersRanking()
        {
            var board = new Stubs.Servers.Leaderboard();
            board.Submit(new Stubs.Servers.BoardEntry { Id = "G:999", Name = "Rival", Result = 1234, Time = 40.5 });
            // Rival is expected first; the shown value is the entry's Time to one decimal, so 55
            // appears as 55.0.
            board.Submit(new Stubs.Servers.BoardEntry { Id = "G:Tester", Name = "Tester", Result = 800, Time = 55 });
            Harness.StartInMenu(() => Stubs.Servers.LocalServers.PlanetBoards[(int)RC.Level.Level.LevelName.Earth] = board);
            Harness.Run("signin Tester", "tap Planets", "wait 1", "tap Earth/buttonLeaderboard");
            // The board arrives some time after the tap, so the screen is polled until Rival
            // shows.
            Assert.True(Harness.Until(() => Harness.Run("screen").Contains("firstPlaceNameText: Rival")));
            string screen = Harness.Run("screen");
            Assert.Matches(@"positionText: 1\.\n.*nameText: Rival\n.*valueText: 40\.5", screen);
            Assert.Matches(@"positionText: 2\.\n.*nameText: Tester\n.*valueText: 55\.0", screen);
        }

        /// <summary>
        /// The shipped config opens the tournament from rank 1: its card opens the launcher, which
        /// is unavailable to a player who is not signed in and asks the board server nothing.
        /// </summary>
        [Fact]
        public void TheTournamentCardOpensItsLauncherWhichNeedsSignIn()
        {
            Harness.StartInMenu();
            // Fifteen scrolls, each with time for the carousel to settle, reach the tournament
            // card.
            for (int i = 0; i < 15; i++)
            {
                Harness.Run("tap ScrollRightBtn", "wait 0.6");
            }
            Assert.Contains("planetTitleText: Tournament", Harness.Run("screen"));
            Assert.Contains("UnavailableTitle: SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE", Harness.Run("tap PlayBtn", "wait 1", "screen"));
            Assert.Equal(Pages.Id.TournamentsLauncher, PageController.CurrentPage);
            // No request whose path mentions a tournament may reach the board server.
            Assert.DoesNotContain(LocalServers.Requests, r => r.Path.Contains("tournament"));
        }

        [Fact]
        public void TiersTheRankReachesAreUnlockedAndSaved()
        {
            Harness.StartInMenu(() =>
            {
                ExperienceManager.Apply(6, 0, 1000);
                PlayerPrefs.SetInt("SplashLevelUpPrevLevel", 6);
            });
            string screen = Harness.Run("tap Challenges", "wait 3", "screen");
            Assert.Contains("infoText: Description_of_Challenges", screen);
            // Tier 2 opens at rank 6, tier 3 at rank 9.
            Assert.Equal(2, Regex.Matches(screen, "unlockTierInfoText: Each_completed_level_gives").Count);
            // With 2 tiers open, 14 remain locked.
            Assert.Equal(14, Regex.Matches(screen, "lockTierInfoText: ReachLevelToUnlockTier").Count);
            // Only the leading run of 1s is counted, so the 20 unlocked levels must come first in
            // the saved array.
            Assert.Equal(20, PlayerPrefsX.GetIntArray("MoonChallengeLevelsStatus").TakeWhile(s => s == 1).Count());
        }

        [Fact]
        public void TrophyCardOpensItsTaskProgress()
        {
            Harness.StartInMenu();
            string screen = Harness.Run("tap TrophiesBtn", "wait 3", "tap Alien", "wait 2", "screen");
            Assert.Contains("progressText: Progress: 0/1", screen);
            Assert.Contains("tasksText: ^CFFFFFFFFSET_M_600_TITAN", screen);
        }

        [Fact]
        public void SettingsToggleIsSaved()
        {
            Harness.StartInMenu();
            Assert.Contains("soundMusicButton: OFF", Harness.Run("tap SettingsBtn", "wait 1", "tap soundMusicButton", "screen"));
            // The default of 1 would read a missing key as on, so 0 proves the toggle was saved.
            Assert.Equal(0, PlayerPrefs.GetInt("SoundMusic", 1));
        }

        [Fact]
        public void CurrencyBarFollowsWallet()
        {
            Harness.StartInMenu();
            string before = Harness.Run("screen");
            Assert.Contains("btnTextMesh: Daily_challenge", before);
            CurrencyManager.AddMoney(25, CurrencyType.CRYSTALS, CurrencyManager.REASON_OF_CHANGE.none);
            Assert.NotEqual(Line(before, "balanceText"), Line(Harness.Run("wait 0.1", "screen"), "balanceText"));
        }

        [Fact]
        public void DailyButtonCountsDownWhileItsTimerRuns()
        {
            // The timer saved running by the last session; no boot offer opens while it runs.
            Harness.Start(() =>
            {
                PlayerPrefs.SetInt("totalCountOfRace", 3);
                PlayerPrefsX.SetStringArray("AllTimers", new[] { "DailyChallengeTimer/0/3600/2" });
            });
            string screen = Harness.Run("wait 2", "screen");
            Assert.Contains("firstSprite#39", screen);
            // The button shows two units, hours and minutes or minutes and seconds.
            Assert.Matches(@"btnTextMesh: \d+TEXT_FORMATTER_[HM] \d+TEXT_FORMATTER_[MS]", screen);
        }

        /// <summary>
        /// This returns the first line whose label ends in the name, or null when there is none.
        /// </summary>
        private static string Line(string screen, string name)
        {
            foreach (string line in screen.Split('\n'))
            {
                if (line.Contains(name + ":"))
                {
                    return line;
                }
            }
            return null;
        }
    }
}
