using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using RC;
using RC.Currency;
using RC.SDK;
using RC.UI;
using Stubs.Servers;
using UnityEngine;
using Xunit;

namespace Tests.Online
{
    /// <summary>The online services and SDK screens, from the start, against the local replacements.</summary>
    public class OnlineTests
    {
        [Fact]
        public void ConfigIsReloadedOnResumeAfterItsAlarmWithTheUpdateScreen()
        {
            // A new process has read no session yet.
            Harness.StartInMenu(() => typeof(CoreDataConfigLoader).GetField("currentSessionCounter", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0));
            JObject config = JObject.Parse(LocalServers.DefaultConfig());
            config["hash"] = "resume-hash";
            config["Garage"][0]["currencyPrice"]["count"] = 4321;
            lock (LocalServers.Gate) LocalServers.Config = config.ToString();

            // The alarm runs out while the app is away and is cleared on the next frame; the
            // return after that reloads the config.
            Background(200);
            Harness.Run("wait 1");
            Background(40);
            Assert.True(SplashController.Instance.splashUpdateScreen.gameObject.activeSelf);
            Assert.Contains("UPDATING", Harness.Run("screen"));

            // The applied config restarts the game from scene 0.
            Assert.True(Harness.Until(() => PlayerPrefs.GetString("OldConfHash") == "resume-hash" && Harness.Run("screen").StartsWith("scene MainLoader")));
            Harness.Run("wait 3");
            Assert.StartsWith("scene MenuNew", Harness.Run("screen"));
            Assert.Equal(4321, GarageController.GarageSlot1Price);
        }

        [Fact]
        public void ProfileSyncWaitsForSignInSoNothingIsSent()
        {
            // Sync (check, send, merge, account switch) starts only for a signed-in player; the
            // sign-in stand-in answers not signed in, so neither a forced sync nor a return to the
            // app reaches the server.
            Harness.StartInMenu(() =>
            {
                PlayerPrefs.SetString("service_OldGCUserID", "G:alice");
            });
            SyncManager.StartForceSync();
            Background(200);

            Assert.True(SyncManager.WasInit);
            Assert.DoesNotContain(LocalServers.Requests, r => r.Path.Contains("profile_"));
            Assert.Empty(LocalServers.Profiles);
            Assert.Equal("G:alice", CoreDataSync.service_OldGCUserID);
            Assert.False(SplashController.Instance.splashLockScreen.gameObject.activeSelf);
        }

        /// <summary>
        /// A signed-in player's profile goes to the sync server; when another device has sent a
        /// newer copy since, the return to the app (which signs in again) merges the two (the
        /// larger coin balance kept) behind the lock screen and restarts from scene 0 on the merged
        /// profile.
        /// </summary>
        [Fact]
        public void ProfileIsSentAndAnotherDevicesNewerCopyIsMergedBack()
        {
            Harness.StartInMenu(() =>
            {
                Social.AllowSignIn("Tester", "g1234567");
            });
            Assert.True(Harness.Until(() => CoreDataSync.service_lastSyncID == 1));
            ProfileRecord record = LocalServers.Profiles["G:1234567"];
            Assert.Equal(CoreDataSync.service_DeviceID, record.DeviceId);
            lock (LocalServers.Gate)
            {
                JObject other = JObject.Parse(record.Profile);
                other["Currency"]["acc_coins"] = 9999;
                record.Profile = other.ToString();
                record.DeviceId = "other-device";
                record.SyncId++;
            }

            Engine.Pause(true);
            Engine.Pause(false);
            bool locked = false, reloaded = false;
            Assert.True(Harness.Until(() =>
            {
                locked |= SplashController.Instance != null && SplashController.Instance.splashLockScreen.gameObject.activeSelf;
                reloaded |= Harness.Run("screen").StartsWith("scene MainLoader");
                return reloaded && Harness.Run("screen").StartsWith("scene MenuNew");
            }));
            Assert.True(locked);
            Assert.Equal(9999, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Assert.Equal(CoreDataSync.service_DeviceID, LocalServers.Profiles["G:1234567"].DeviceId);
            // The reload from scene 0 keeps the sync id that the server holds.
            Assert.Equal(LocalServers.Profiles["G:1234567"].SyncId, CoreDataSync.service_lastSyncID);
        }

        /// <summary>
        /// Signing in with another account keeps the first one's progress aside and starts the new
        /// one from empty progress (tutorial included; it is marked done again, as the new player
        /// would play it); signing back in brings the first one's progress back.
        /// </summary>
        [Fact]
        public void SwitchingAccountKeepsEachPlayersProgress()
        {
            Harness.StartInMenu(() =>
            {
                Social.AllowSignIn("Alice", "galice");
                PlayerPrefsX.SetStringArray("ConstructionZone", new[] { (int)CoreDataShop.PartType.jet + ":0" });
            });
            CurrencyManager.SetMoney(777, CurrencyType.COINS);
            Assert.Equal("G:alice", CoreDataSync.service_OldGCUserID);

            Social.SignOut();
            Social.AllowSignIn("Bob", "gbob");
            Harness.Restart();
            Harness.Run("wait 3");
            Assert.Equal("G:bob", CoreDataSync.service_OldGCUserID);
            Assert.NotEqual(777, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Assert.False(PlayerPrefs.HasKey("splashTutorial_2"));
            // The new account starts from the first-launch rover, not the old account's.
            Assert.Null(CoreData.CarConstructor.ConstructionZone[0, 0]);

            PlayerPrefs.SetInt("splashTutorial_2", 1);
            PlayerPrefs.Save();
            Social.SignOut();
            Social.AllowSignIn("Alice", "galice");
            Harness.Restart();
            Harness.Run("wait 3");
            Assert.Equal(777, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
        }

        /// <summary>
        /// The Bigfoot offer opens on the second menu start; buying it completes the Bigfoot trophy,
        /// which reports the signed-in player to the sync server once (the start reloads scene 0
        /// after applying the config, and the trophies are connected again then).
        /// </summary>
        [Fact]
        public void BuyingTheBigfootPackReportsTheSignedInPlayer()
        {
            Harness.Start(() =>
            {
                Social.AllowSignIn("Tester", "g1234567");
                PlayerPrefs.SetInt("totalCountOfRace", 3);
                PlayerPrefs.SetInt("BigFootOfferIterator", 1);
            });
            CurrencyItem price = CoreDataShop.Purchases[CoreDataShop.PurchaseType.BIGFOOT_PACK].GameCurrency;
            CurrencyManager.SetMoney(price.Money, price.CurrencyType);
            Harness.Run("tap btnBuy", "wait 1");

            Assert.Equal(RC2.Pages.Id.TrophyMenu, RC2.PageController.CurrentPage);
            Assert.True(Harness.Until(() => LocalServers.Requests.Any(r => r.Path.EndsWith("bigfoot"))));
            ServerRequest report = LocalServers.Requests.Single(r => r.Path.EndsWith("bigfoot"));
            Assert.Equal("Tester", report.Fields["name"]);
            Assert.Equal("G:1234567", report.Fields["user_id"]);
        }

        [Fact]
        public void TickerAndIapBonusComeFromTheSyncReplacement()
        {
            Harness.StartInMenu(() =>
            {
                LocalServers.Tickers[""] = "Rovers wanted on Mars";
                LocalServers.IapConfig = new JObject { ["iap_config"] = new JArray(new JObject { ["country"] = CoreDataSync.service_Country, ["crystals1"] = 7 }) }.ToString();
            });

            Assert.Contains("TickerText: Rovers wanted on Mars", Harness.Run("screen"));
            // The bonus is added to the config's pack, once.
            int configured = (int)JObject.Parse(LocalServers.Config)["MoneyIAP"]["crystals1"]["count"];
            Assert.Equal(configured + 7, CoreDataShop.Purchases[CoreDataShop.PurchaseType.CRYSTAL_PACK].GameCurrency.Money);
            // The jackpot and bigfoot reports need a signed-in player.
            Assert.DoesNotContain(LocalServers.Requests, r => r.Path.EndsWith("jackpot") || r.Path.EndsWith("bigfoot"));
        }

        [Fact]
        public void AnalyticsReachTheStreamWithInstallConsentAndSessions()
        {
            Harness.StartInMenu();
            Assert.True(Harness.Until(() => Events("EventGDPR").Any()));
            JObject install = Events("Install").First();
            Assert.Equal(CoreDataSync.service_DeviceID, (string)install["globals"]["user_id"]);
            Assert.Equal(1, (int)install["globals"]["session_index"]);

            Background(60);
            Engine.Pause(true);
            Assert.Equal(2, PlayerPrefs.GetInt("Analytics.sessionCount"));
        }

        [Fact]
        public void NotificationsAreScheduledOnPauseAndADailyOneStartsTheChallenge()
        {
            Harness.StartInMenu();
            AndroidNotificationManager.Scheduled.Clear();
            Engine.Pause(true);
            Assert.NotEmpty(AndroidNotificationManager.Scheduled);
            Assert.NotEmpty(NotificationManager.GetAllReceivedNotifiactionID());

            PlayerPrefsX.SetStringArray("NotificationIds", new[] { "DailyChallengeTimer" });
            Engine.Pause(false);
            Harness.Run("wait 3");
            Assert.StartsWith("scene Game", Harness.Run("screen"));
            Assert.Equal(CoreData.GameModes.DailyChallenges, CoreData.gameMode);
        }

        [Fact]
        public void SignedOutPlayerHasNoLeaderboardOrAchievementButtons()
        {
            Harness.StartInMenu();
            string settings = Harness.Run("tap SettingsBtn", "wait 2", "screen");

            Assert.False(GameCenterManager.WasInit);
            Assert.Equal(string.Empty, CoreDataSync.service_GCUserID);
            Assert.DoesNotContain("gameCenterButton", settings);
            Assert.DoesNotContain("achievementsButton", settings);
            Assert.DoesNotContain("synchronizeButton", settings);
        }

        [Fact]
        public void HelpScreenOpensTheSupportFaq()
        {
            Harness.StartInMenu();
            List<string> log = Log();
            SplashController.Instance.splashHelp.OpenSplash();
            Harness.Run("tap btnFaq");

            Assert.Contains(log, l => l.Contains("showFAQs"));
            Assert.False(SplashController.Instance.splashHelp.gameObject.activeSelf);
        }

        [Fact]
        public void WithdrawingConsentRestartsFromSceneZero()
        {
            Harness.StartInMenu();
            SplashController.Instance.splashWithdrawConsent.OpenSplash();
            Assert.Contains("Withdraw_consent", Harness.Run("screen"));

            Harness.Run("tap yesBtn");
            Assert.StartsWith("scene MainLoader", Harness.Run("screen"));
            Harness.Run("wait 3");
            Assert.StartsWith("scene MenuNew", Harness.Run("screen"));
            Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy"));
        }

        [Fact]
        public void DevMenuTogglesSwitchThemselvesBackOff()
        {
            Harness.StartInMenu();
            SplashController.Instance.splashDevMenu.OpenSplash();
            Harness.Run("tap godMode");

            Assert.False(((BtnOnOff)Host.Build.Get(SplashController.Instance.splashDevMenu, "godMode")).stateOn);
        }

        /// <summary>The app goes to the background; its saved clock says the given seconds passed; it comes back.</summary>
        private static void Background(double seconds)
        {
            Engine.Pause(true);
            foreach (string key in new[] { "currentTimeState", "LocalTimeWasValid" })
            {
                if (DateTime.TryParse(PlayerPrefs.GetString(key), out DateTime t))
                {
                    PlayerPrefs.SetString(key, t.AddSeconds(-seconds).ToString());
                }
            }
            PlayerPrefs.SetString("Analytics.sessionPauseDate", DateTime.UtcNow.AddSeconds(-seconds).Ticks.ToString());
            Engine.Pause(false);
        }

        private static IEnumerable<JObject> Events(string name)
        {
            lock (LocalServers.Gate)
            {
                return LocalServers.AnalyticsRecords.SelectMany(r => Encoding.UTF8.GetString(r.Data).Split('\n', StringSplitOptions.RemoveEmptyEntries))
                    .Select(JObject.Parse).Where(e => (string)e["event"] == name).ToList();
            }
        }

        private static List<string> Log()
        {
            List<string> log = new List<string>();
            Application.logMessageReceived += (text, stack, type) => log.Add(text);
            return log;
        }
    }
}
