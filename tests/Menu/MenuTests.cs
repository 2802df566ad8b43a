using RC;
using RC.Currency;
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
        public void PagesGoForwardAndBack()
        {
            Harness.StartInMenu();
            Assert.Contains("soundMusicButton", Harness.Run("tap SettingsBtn", "wait 1", "screen"));
            Assert.Contains("PlayBtn", Harness.Run("key Escape", "wait 1", "screen"));
            Assert.Contains("Plane_new_part_Level 2", Harness.Run("tap Planets", "wait 1", "screen"));
            Assert.Contains("PlayBtn", Harness.Run("key Escape", "wait 1", "screen"));
        }

        [Fact]
        public void BootOpensOneOfferOncePerSession()
        {
            Harness.Start(() => PlayerPrefs.SetInt("totalCountOfRace", 3));
            string screen = Harness.Run("screen");
            Assert.Contains("titleText: Daily_challenge", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("DailyChallengeOfferInCurrentSession"));
            Assert.DoesNotContain("Daily_challenge", Harness.Run("tap btnClose", "tap SettingsBtn", "wait 1", "key Escape", "wait 1", "screen").Replace("btnTextMesh: Daily_challenge", ""));
        }

        [Fact]
        public void CarouselStartsUnlockedPlanetOnly()
        {
            Harness.StartInMenu();
            Assert.Contains("planetTitleText: Mars", Harness.Run("tap ScrollRightBtn", "wait 1", "screen"));
            Assert.Contains("planetInfoText: LOCKED", Harness.Run("screen"));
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
        public void SettingsToggleIsSaved()
        {
            Harness.StartInMenu();
            Assert.Contains("soundMusicButton: OFF", Harness.Run("tap SettingsBtn", "wait 1", "tap soundMusicButton", "screen"));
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
