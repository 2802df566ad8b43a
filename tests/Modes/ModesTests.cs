using System;
using System.Linq;
using Stubs.Servers;
using RC;
using RC.Currency;
using UnityEngine;
using Xunit;
using LevelName = RC.Level.Level.LevelName;

namespace Tests.Modes
{
    /// <summary>
    /// Each game mode entered from the menu as a player does, played on the plain track (finish at
    /// 50 m) and ended with its own result.
    /// </summary>
    public class ModesTests
    {
        /// <summary>Starts the race and drives to the finish flag.</summary>
        private static string Race()
        {
            return Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 15", "wait 10", "screen");
        }

        private static int Balance(CurrencyType type)
        {
            return CurrencyManager.GetCurrency(type).Balance;
        }

        /// <summary>
        /// Saved data: the Xmas event was running at the last start. The local NTP server reports
        /// 20 Dec 2016, which the game refuses (over a year from the device clock), so it stays
        /// offline and keeps the event running.
        /// </summary>
        private static void XmasWasRunning()
        {
            LocalServers.SetClock(new DateTime(2016, 12, 20, 10, 0, 0, DateTimeKind.Utc));
            PlayerPrefsX.SetStringArray("ActiveSpecialEventNames", new[] { "Xmas2016" });
        }

        [Fact]
        public void PlanetFinishKeepsTheRecordAndTheRankItBringsUnlocksTheNextPlanet()
        {
            // 95 of the 100 XP of rank 2, at which Mars unlocks.
            Harness.StartInBuild(() => ExperienceManager.Apply(1, 95, 95));
            Assert.Contains("LevelUpInfo", Race());
            string screen = Harness.Run("tap BtnCloseLevelUp", "wait 8", "screen");
            Assert.Contains("RewardText: +500", screen);
            Assert.Contains("Header#178", screen);
            Assert.Contains("scene MenuNew", Harness.Run("tap BtnCloseLevelEnd", "wait 8", "screen"));
            Assert.True(CoreData.AllLevel[(int)LevelName.Earth].WasComplete);
            Assert.Equal(50, CoreData.AllLevel[(int)LevelName.Earth].RecordMileage);
            Assert.True(CoreData.AllLevel[(int)LevelName.Mars].UnlockedByUserLevel);
            Assert.Contains("planetTitleText: Mars", Harness.Run("screen"));
        }

        [Fact]
        public void MoonChallengeFromItsTierIsCompletedSavedAndPaid()
        {
            Harness.StartInMenu();
            Harness.Run("tap DailyChallengesBtn", "wait 2");
            Assert.Contains("TaskMesh: COMPLETE_A_COURSE", Harness.Run("tap Level 0", "wait 3", "screen"));
            Assert.Contains("Header#6", Race());
            Assert.Equal(505, Balance(CurrencyType.COINS));
            Assert.Equal(2, PlayerPrefs.GetInt("MoonAttempts"));
            Assert.Equal(new[] { 2, 1, 1 }, PlayerPrefsX.GetIntArray("MoonChallengeLevelsStatus").Take(3));
            Assert.Contains("scene MenuNew", Harness.Run("tap BtnCloseLevelEnd", "wait 8", "screen"));
        }

        [Fact]
        public void DailyChallengePaysCrystalsAndASpinThenWaitsForItsTimer()
        {
            Harness.StartInMenu();
            Assert.Contains("scene Game", Harness.Run("tap ChallengesBtn", "wait 1", "tap btnPlay", "wait 3", "screen"));
            Assert.Equal(CoreData.GameModeId.Dailychallenge, CoreData.gameMode.Id);
            Race();
            // The daily XP brings rank 2 (5 crystals), the challenge 2 crystals and a spin.
            Assert.Contains("RewardText: +200xp", Harness.Run("tap BtnCloseLevelUp", "wait 8", "screen"));
            Assert.Equal(7, Balance(CurrencyType.CRYSTALS));
            Assert.Equal(1, CoreData.SpinsAvailable);
            Assert.Equal(2, PlayerPrefs.GetInt("MoonAttempts"));
            string menu = Harness.Run("tap BtnCloseLevelEnd", "wait 8", "tap ChallengesBtn", "wait 1", "tap btnPlay", "wait 1", "screen");
            Assert.Contains("scene MenuNew", menu);
            Assert.Contains("btnTextMesh: Next_challenge_in", menu);
        }

        /// <summary>
        /// The event runs offline (XmasWasRunning) with the saved block of levels (12..17).
        /// </summary>
        [Fact]
        public void XmasLevelFromTheEventMenuTakesALifeAndPaysTokens()
        {
            Harness.StartInMenu(() =>
            {
                XmasWasRunning();
                PlayerPrefs.SetInt("Xmas2016LastLevels", 12);
            });
            Assert.Contains("timerText: SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE", Harness.Run("tap Christmas event", "wait 2", "screen"));
            Assert.Contains("countText: 20/20", Harness.Run("tap Level1", "wait 3", "screen"));
            string screen = Race();
            Assert.Contains("Header#6", screen);
            Assert.Contains("countText: 19/20", screen);
            Assert.Equal(5, Balance(CurrencyType.TOKENS));
            Assert.Equal(2, PlayerPrefsX.GetIntArray("Xmas2016_LevelsStatus")[12]);
        }

        /// <summary>
        /// The event's gift box: from the event page it leads to the collection, whose splash
        /// gives the Santa cabin free; the next gift, drawn from the collection, costs 40 tokens.
        /// </summary>
        [Fact]
        public void XmasGiftBoxGivesTheCabinFreeThenAGiftForFortyTokens()
        {
            Harness.StartInMenu(() =>
            {
                XmasWasRunning();
                CurrencyManager.SetMoney(45, CurrencyType.TOKENS);
            });
            Harness.Run("tap Christmas event", "wait 2", "tap buyBtn", "wait 2");
            Assert.Equal(RC2.Pages.Id.XmasCollection, RC2.PageController.CurrentPage);
            // The daily free tokens come first when due, then the gift.
            while (Harness.Run("screen").Contains("btnTake"))
            {
                Harness.Run("tap btnTake", "wait 1");
            }
            Assert.True(CoreDataShop.EquipmentWasPurchased(CoreDataShop.XMAS2015_XMAS1_CABIN));
            int tokens = Balance(CurrencyType.TOKENS);

            Harness.Run("tap buyBtn", "wait 1", "tap btnTake", "wait 1");
            Assert.Equal(tokens - CoreDataShop.XMAS2016_TOKENS_BOX_PRICE, Balance(CurrencyType.TOKENS));
            Assert.Contains("buyBtnTitleText: 1/", Harness.Run("screen"));
        }

        /// <summary>A later start while the event runs opens its offer first, under the menu's Xmas logo.</summary>
        [Fact]
        public void ALaterStartInTheXmasWindowOpensTheEventOfferFirst()
        {
            Harness.Start(() =>
            {
                PlayerPrefs.SetInt("totalCountOfRace", 3);
                Harness.TournamentSeen();
                XmasWasRunning();
            });
            Assert.Contains("titleText: XMAS_INFO4", Harness.Run("screen"));
            Assert.True(Host.Game.Find("xmasLogo").activeSelf);
        }

        /// <summary>With the network clock (today) the 2016 event is over: its tile opens nothing.</summary>
        [Fact]
        public void XmasEventIsRefusedOutsideItsWindow()
        {
            Harness.StartInMenu(() => PlayerPrefsX.SetStringArray("ActiveSpecialEventNames", new[] { "Xmas2016" }));
            Assert.True(NTP.IsOk);
            Assert.False(CoreData.EventActive("Xmas2016"));
            Assert.DoesNotContain("Level1", Harness.Run("tap Christmas event", "wait 2", "screen"));
        }

        /// <summary>
        /// A player who saw the event running is told once that it is over: by the menu's offers
        /// once the network time shows the end (at this start, or the next when the time comes
        /// after them).
        /// </summary>
        [Fact]
        public void XmasIsOverIsToldOnceAfterTheWindow()
        {
            Func<bool> told = () => Harness.Run("screen").Contains("messageText: XMAS2016_SANTA_FLEW_AWAY");
            Harness.Start(() =>
            {
                PlayerPrefs.SetInt("totalCountOfRace", 3);
                PlayerPrefsX.SetStringArray("ActiveSpecialEventNames", new[] { "Xmas2016" });
            });
            if (!Harness.Until(told))
            {
                Harness.Restart();
                Assert.True(Harness.Until(told));
            }
            Harness.Restart();
            Assert.False(Harness.Until(told));
        }

        /// <summary>
        /// A signed-in player's tournament, entered from the Tournaments tile and its launcher: the
        /// board is loaded before the run, the run on the seeded track (no finish flag) ends past its
        /// end, its distance goes to the tournament board and the next start reads it back.
        /// </summary>
        [Fact]
        public void TournamentRunPostsItsDistanceAndTheBoardReadsItBack()
        {
            Harness.StartInMenu(() => Social.AllowSignIn("Tester", "g1234567"));
            Harness.Run("tap Tournaments", "wait 1", "tap Tournament");
            Assert.True(Harness.Until(() => RC2.TournamentsLauncherMenu.Instance.Status == RC2.TournamentsLauncherMenu.TournamentsStatus.Available));
            Harness.Run("tap playButton");
            Assert.True(Harness.Until(() => Harness.Run("screen").StartsWith("scene Game")));
            Assert.IsType<GameModeTournament>(CoreData.gameMode);

            Harness.Run("wait 2", "tap BtnPlay", "wait 1", "hold BtnForward 40", "wait 8");
            int distance = int.Parse(System.Text.RegularExpressions.Regex.Match(Harness.Run("screen"), @"DistanceText: (\d+)m").Groups[1].Value);
            Assert.InRange(distance, 95, 105);
            Assert.True(Harness.Until(() => LocalServers.Requests.Any(r => r.Path.EndsWith("tournament_result"))));
            Assert.Equal(distance, LocalServers.TournamentBoards.Values.Single().Best["G:1234567"].Result);

            Harness.Restart();
            Harness.Run("tap Tournaments", "wait 1", "tap Tournament");
            Assert.True(Harness.Until(() => Harness.Run("screen").Contains("nameText: Tester")));
            Assert.Contains("valueText: " + distance + "M", Harness.Run("screen"));
        }

        /// <summary>
        /// A failed Xmas level ends as a planet failure (GameModeNormal.Self), which must be the
        /// Normal mode, not the tournament one that also runs GameModeNormal's init.
        /// </summary>
        [Fact]
        public void XmasFailurePostsNoTournamentResult()
        {
            Harness.StartInMenu(() =>
            {
                XmasWasRunning();
                PlayerPrefs.SetInt("Xmas2016LastLevels", 12);
            });
            Harness.Run("tap Christmas event", "wait 2", "tap Level1", "wait 3", "tap BtnPlay", "wait 1", "hold BtnForward 2");
            CoreData.CurrentLevel.energy = 1f;
            Assert.Contains("Header#73", Harness.Run("hold BtnForward 1", "wait 5", "screen"));
            Harness.Run("wait 3");
            Assert.Contains(LocalServers.Requests, r => r.Path.EndsWith("planet_board_result"));
            Assert.DoesNotContain(LocalServers.Requests, r => r.Path.EndsWith("tournament_result"));
        }
    }
}
