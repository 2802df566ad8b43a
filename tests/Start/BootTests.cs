using System.Linq;
using Newtonsoft.Json.Linq;
using RC;
using RC.Currency;
using RC.UI;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    /// <summary>The start from scene 0 (MainLoader) to the first scene.</summary>
    public class BootTests
    {
        [Fact]
        public void NewProfileBootsIntoMission19WithEachServiceOnce()
        {
            Harness.Start();

            Assert.StartsWith("scene Game", Harness.Run("screen"));
            Assert.Equal(19, CoreData.CurrentLevel.levelID);
            // Splashes must stay off during a new profile's first mission.
            Assert.False(SplashManager.IsSplashShowingAllowed);
            // Each time service must exist exactly once after loading.
            Assert.Single(Engine.Components<NTP>(true));
            Assert.Single(Engine.Components<GlobalTimeCounter>(true));
            Assert.Single(Engine.Components<SyncManager>(true));
            Assert.True(CoreDataShop.AllParts.Count > 1 && CoreDataShop.AllLevelsInfo.Count > 1 && CoreDataShop.AllTrophies.Count > 1);
            Assert.True(GameLoaderController.AllComponentsWasLoadedState && GameLoaderController.LoadingConfigWasCompleteState);
        }

        [Fact]
        public void ProfileWithRacesBootsIntoTheMenu()
        {
            // A race count above zero marks an existing player, which sends the boot to the menu
            // instead of a mission.
            Harness.Start(() => PlayerPrefs.SetInt("totalCountOfRace", 3));

            Assert.StartsWith("scene MenuNew", Harness.Run("screen"));
        }

        [Fact]
        public void ConfigFromTheLocalServerIsDecryptedAndApplied()
        {
            JObject config = JObject.Parse(LocalServers.DefaultConfig());
            // The hash and the 1234 price both mark this config, so seeing them in prefs and in
            // the garage proves it was applied.
            config["hash"] = "test-hash";
            config["Garage"][0]["currencyPrice"]["count"] = 1234;
            try
            {
                Harness.Start(() => LocalServers.Config = config.ToString());

                Assert.True(Harness.Until(() => PlayerPrefs.GetString("OldConfHash") == "test-hash"));
                Assert.Equal(1234, GarageController.GarageSlot1Price);
            }
            finally
            {
                // Restored in finally, so later tests get the default config even if an assert
                // fails.
                LocalServers.Config = LocalServers.DefaultConfig();
            }
        }

        [Fact]
        public void TheSavedConfigIsAppliedAgainAtALaterStart()
        {
            Harness.Start();
            // A new process starts from the code's values: the Moon's first tier pays 100.
            CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(1, 100);

            // Reading 5 instead of 100 shows the saved config overrides the code's values at a
            // later start.
            Harness.Restart();
            Assert.Equal(5, CoreData.GameModes.Moon.ChallengeData.GetRewardOfTier(1));
        }

        [Fact]
        public void SavesAreLoadedAgainAtTheNextStartAndATamperedBalanceResets()
        {
            Harness.Start();
            CurrencyManager.AddMoney(700, CurrencyType.CRYSTALS, CurrencyManager.REASON_OF_CHANGE.coupon_gift);
            int coins = CurrencyManager.GetCurrency(CurrencyType.COINS).Balance;
            // Quitting lets the game write its saves before the restart.
            Host.Game.Quit();

            Harness.Restart();
            Assert.Equal(700, CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).Balance);
            // Launches are counted, so one restart gives 2.
            Assert.Equal(2, PlayerPrefs.GetInt("countOfStartingGame"));

            // Raising the stored balance outside the currency API makes it read as tampered, so it
            // resets to 0.
            PlayerPrefs.SetInt("Currency_COINS", coins + 5000);
            Harness.Restart();
            Assert.Equal(0, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
        }

        [Fact]
        public void FirstLaunchTakesNetworkTimeAndArmsTheStarterPackAlarm()
        {
            Harness.Start();

            Assert.True(Harness.Until(() => NTP.IsOk));
            Assert.True(LocalServers.NtpRequests > 0);
            Assert.True(GlobalTimeCounter.AlarmIsActive("starterPackAlarm"));
            Assert.NotEqual(string.Empty, PlayerPrefs.GetString("FirstLaunchDate"));
        }

        [Fact]
        public void OldUserGetsExperienceForPastProgressOnce()
        {
            // A launch count of 1 marks an older profile. Its experience is computed once and
            // stored under ExperienceCalculated.
            Harness.Start(() => PlayerPrefs.SetInt("countOfStartingGame", 1));

            Assert.True(PlayerPrefs.HasKey(PrefsPresets.ExperienceCalculated));
            Assert.Equal(PlayerPrefs.GetInt(PrefsPresets.ExperienceCalculated), ExperienceManager.TotalExperience);
        }
    }
}
