/*
 * Collects gameplay, economy and session events and sends each one as a JSON record to an AWS
 * Kinesis Firehose stream. A single instance is created through the static InitAnalytics, which
 * clones a given component and then runs its own setup: it builds the Firehose client, subscribes
 * to app activity changes and restores session state from PlayerPrefs. Every public LogEvent
 * method builds its own parameter dictionary and hands it to LogEvent. LogEvent adds the shared
 * global fields and passes both to LogToKinesis, which wraps them under "event", "params" and
 * "globals" keys. Session count and dates are saved on pause and reloaded on resume, so the
 * session index survives restarts.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using AWSSDK.AWSKinesisFirehose;
using MiniJSON;
using RC.Currency;
using RC.UI;

namespace RC.SDK
{
    public class Analytics : MonoBehaviour
    {
        /// <summary>
        /// Firehose client created in InitAnalytics; it stays null until then, and the send paths
        /// check for null before calling it.
        /// </summary>
        AwsKinesisFirehose awsKinesisFirehose;

        //Game SessionCount
        private int sessionCount;
        /// <summary>
        /// Minimum gap between a pause and a resume for the resume to count as a new session.
        /// </summary>
        private static readonly TimeSpan SessionEndDelay = TimeSpan.FromSeconds(30);
        /// <summary>
        /// UTC time of the last save; CheckNewSession compares against it when the app comes back.
        /// </summary>
        private DateTime sessionPauseDate = DateTime.MinValue;
        /// <summary>
        /// UTC time the current session began; it is persisted on save and reset whenever a new
        /// session is counted.
        /// </summary>
        private DateTime sessionStartDate = DateTime.MinValue;

        /// <summary>
        /// Set by onLoad from whether a session count was ever saved; onSaveGameLoaded uses it to
        /// choose between a session check and first-install events.
        /// </summary>
        private bool saveExists = false;

        #region Singleton

        /// <summary>
        /// Instances come from Instantiate in the static InitAnalytics, so the constructor is kept
        /// out of reach of other classes.
        /// </summary>
        private Analytics()
        {
        }

        private static Analytics instanceCache;

        /// <summary>
        /// Stays null until the static InitAnalytics has run, so callers must initialise before
        /// logging through it.
        /// </summary>
        public static Analytics Instance
        {
            get { return instanceCache; }
        }

        /// <summary>
        /// Only the first call does anything; later calls with any component are ignored while the
        /// cached instance exists.
        /// </summary>
        public static void InitAnalytics(Analytics analyticsManager)
        {
            if (instanceCache == null)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.initAnalytics");
                // Instantiate clones the passed component and its GameObject, and the clone
                // becomes the singleton rather than the argument itself.
                Analytics analytics = Instantiate(analyticsManager);
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.initAnalytics : instance Analytics");
                instanceCache = analytics;
                instanceCache.InitAnalytics();
            }
        }

        /// <summary>
        /// The order matters: the client must exist before onSaveGameLoaded can send install
        /// events, and onLoad must run before onSaveGameLoaded because it sets saveExists.
        /// </summary>
        public void InitAnalytics()
        {
            // Keeps the analytics object, and with it the client and the event subscription, alive
            // across scene loads.
            DontDestroyOnLoad(gameObject);

            #region KinesisInit
            // Properties not set here keep their defaults, so WriteLocalLogs and WriteKinesisLogs
            // are false and LogLevels is an empty array.
            var configAws = new AwsKinesisConfig
            {
                AccessKeyId = "YOUR_AWS_ACCESS_KEY_ID",
                SecretAccessKey = "YOUR_AWS_SECRET_ACCESS_KEY",
                StreamName = "RC_log",
                Region = Amazon.RegionEndpoint.USEast1
            };
            awsKinesisFirehose = AwsKinesisFirehose.Create(configAws);
            #endregion

            // State 1 is handled as the app becoming active; any other value is handled as going
            // inactive and triggers a save.
            GlobalTimeCounter.OnApplicationActive += OnApplicationActive;

            onLoad();
            onSaveGameLoaded();
        }
        #endregion

        #region Application State
        /// <summary>
        /// Activation reloads the persisted state and checks for a new session, and deactivation
        /// persists it, so a pause longer than SessionEndDelay counts as a new session.
        /// </summary>
        void OnApplicationActive(int state)
        {
            if (state == 1)
            {
                onLoad();
                onSaveGameLoaded();
            }
            else
            {
                onSave();
            }
        }

        void onLoad()
        {
            DateTime now = DateTime.UtcNow;
            // Dates are stored as tick counts in strings. A missing key defaults to the current
            // ticks, so on a first run both the start and pause dates equal now.
            sessionStartDate = new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Analytics.sessionStartDate", now.Ticks.ToString())));
            sessionPauseDate = new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Analytics.sessionPauseDate", now.Ticks.ToString())));
            // Checked before the read below, because GetInt with a default cannot tell a missing
            // key from a stored value.
            saveExists = PlayerPrefs.HasKey("Analytics.sessionCount");
            // Defaults to 1, so the first session is numbered 1 until a count has been saved.
            sessionCount = PlayerPrefs.GetInt("Analytics.sessionCount", 1);
        }

        void onSaveGameLoaded()
        {
            if (saveExists)
            {
                // Only a resume that came after a saved pause can start a new session. A first run
                // has no save yet, so it logs install and GDPR events instead.
                CheckNewSession();
            }
            else
            {
                LogEventInstall();
                LogEventGDPR();
            }
        }

        void onSave()
        {
            // The start date keeps its held value, while the pause date is always written as the
            // current time, marking the moment the app went inactive.
            PlayerPrefs.SetString("Analytics.sessionStartDate", sessionStartDate.Ticks.ToString());
            PlayerPrefs.SetString("Analytics.sessionPauseDate", DateTime.UtcNow.Ticks.ToString());
            PlayerPrefs.SetInt("Analytics.sessionCount", sessionCount);
        }
        #endregion

        #region Process Session
        private void CheckNewSession()
        {
            DateTime now = DateTime.UtcNow;
            // Duration makes the gap absolute, so a clock moved backwards by 30 seconds or more
            // also counts. For example, a pause at 12:00:00 and a resume at 12:00:45 gives 45 s,
            // which is at least 30 s, so the count goes from 3 to 4. A resume at 12:00:10 leaves
            // it at 3.
            if ((now - sessionPauseDate).Duration() >= SessionEndDelay)
            {
                // Start and pause are both reset to now, so the next gap is measured from this
                // resume.
                sessionCount++;
                sessionStartDate = now;
                sessionPauseDate = now;
            }
        }
        #endregion

        #region AWS Method
        /// <summary>
        /// Null parameters become an empty dictionary. Because LogToKinesis skips empty parameter
        /// sets, such events carry no "params" key.
        /// </summary>
        private void LogEvent(string eventName, Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }

            Dictionary<string, object> globalParams = GetGlobalParameters();

            LogToKinesis(eventName, parameters, globalParams);
        }

        //Timestamp should be in Unix format (Int32 seconds)
        public Dictionary<string, object> GetGlobalParameters()
        {
            int timestamp;
            DateTime now = DateTime.UtcNow;
            // Seconds since the Unix epoch, truncated and cast to int. For example, a TimeSpan of
            // 1,700,000,000.7 s gives 1700000000, which fits below the int limit of 2,147,483,647.
            TimeSpan t = now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            timestamp = (int)t.TotalSeconds;

            // Read at each event, so play_time reflects uptime at the moment the event is logged.
            var appUptimeInSeconds = GlobalTimeCounter.GetApplicationUptime();
            Dictionary<string, object> result = new Dictionary<string, object>();
            // Platform and version are fixed strings, while user_id comes from CoreDataSync at
            // call time.
            result.Add("platform", "android");
            result.Add("user_id", CoreDataSync.service_DeviceID);
            result.Add("timestamp", timestamp);
            result.Add("play_time", appUptimeInSeconds);//Time from app start in seconds
            result.Add("session_index", sessionCount);
            result.Add("version", "1.40");
            return result;
        }

        /// <summary>
        /// Отправка события в AWS Kinesis Firehouse
        /// </summary>
        /// <param name="name"> Название события  </param>
        /// <param name="parameters">Параметры события  </param>
        /// <param name="globalParams"> Глобальные параметры </param>
        private void LogToKinesis(string name, Dictionary<string, object> parameters, Dictionary<string, object> globalParams)
        {
            // The event name is always present. "params" and "globals" are added only when they
            // have content, giving for example {"event":"X","globals":{...}} for a parameterless
            // event.
            Dictionary<string, object> data = new Dictionary<string, object> { ["event"] = name };

            if (parameters != null && parameters.Count > 0)
            {
                data["params"] = parameters;
            }

            if (globalParams != null)
            {
                data["globals"] = globalParams;
            }

            // With no client the record is built but silently dropped, so events logged before
            // InitAnalytics finishes are lost.
            if (awsKinesisFirehose != null)
            {
                // The whole nested dictionary is serialized by MiniJSON into one JSON string per
                // record.
                awsKinesisFirehose.PutRecord(Json.Serialize(data));
            }
        }
        #endregion

        #region Log Event Methods
        /// <summary>
        /// Called from onSaveGameLoaded when no saved session count exists, alongside the GDPR
        /// event.
        /// </summary>
        public void LogEventInstall()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventInstall");
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("region", CoreDataSync.service_Country);
            // The install date from CoreData is sent as whole seconds since the Unix epoch, the
            // same int format as the global timestamp.
            dict.Add("install_date", (int)(CoreData.InstallData.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc))).TotalSeconds);
            LogEvent(AppEventName.EventInstall, dict);
            // After logging, this method and LogEventGDPR also call ForceSend on the client, which
            // most other event methods do not do.
            if (awsKinesisFirehose != null) awsKinesisFirehose.ForceSend();
        }

        public void LogEventGDPR()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventGDPR");
            string localIP = "0.0.0.0";
            try
            {
                IPHostEntry host;
                host = Dns.GetHostEntry(Dns.GetHostName());
                // Takes the first IPv4 address in the host's DNS entry and skips IPv6 ones.
                foreach (IPAddress ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        localIP = ip.ToString();
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // The error is only logged, so the GDPR event is still sent with the fallback
                // address.
                Debug.LogError("Analytics.LogEventGDPR: " + e.Message);
            }

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("region", CoreDataSync.service_Country);
            dict.Add("ip", localIP);
            LogEvent(AppEventName.EventGDPR, dict);
            if (awsKinesisFirehose != null) awsKinesisFirehose.ForceSend();
        }

        public void LogEventBuyUpgradeItem(int itemId, int grade)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBuyUpgradeItem : itemId:" + itemId + " grade:" + grade);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("item_id", itemId);
            dict.Add("grade", grade);
            LogEvent(AppEventName.EventBuyUpgradeItem, dict);
        }

        public void LogEventStartLevel(int planetId)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventStartLevel : planetId:" + planetId);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("planet_id", planetId);
            LogEvent(AppEventName.EventStartLevel, dict);
        }

        /// <summary>
        /// The result enum is sent as its name string, while mileage is a float and refuel is a
        /// bool in the JSON.
        /// </summary>
        public void LogEventFinishLevel(int planetId, CoreData.GameState result, float mileage, bool refuelUse, int coins, int finishCount)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventFinishLevel : planetId:" + planetId + " result:" + result.ToString() + " mileage:" + mileage + " refuelUse:" + refuelUse + " coins:" + coins + " finish_count:" + finishCount);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("planet_id", planetId);
            dict.Add("result", result.ToString());
            dict.Add("mileage", mileage);
            dict.Add("refuel", refuelUse);
            dict.Add("coins", coins);
            dict.Add("finish_count", finishCount);
            LogEvent(AppEventName.EventFinishLevel, dict);
        }

        public void LogEventStartChallenge(int challengeId)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventStartChallenge : challengeId:" + challengeId);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // The game mode is read from CoreData at call time and sent as a string id.
            dict.Add("game_mode", CoreData.gameMode.Id.ToString());
            dict.Add("challenge_id", challengeId);
            LogEvent(AppEventName.EventStartChallenge, dict);
        }

        public void LogEventFinishChallenge(int challengeId, CoreData.GameState result, float mileage, int coins, int finishCount)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventFinishChallenge : challengeId:" + challengeId + " result:" + result.ToString() + " mileage:" + mileage + " coins:" + coins + " finish_count:" + finishCount);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("game_mode", CoreData.gameMode.Id.ToString());
            dict.Add("challenge_id", challengeId);
            dict.Add("result", result.ToString());
            dict.Add("mileage", mileage);
            dict.Add("coins", coins);
            dict.Add("finish_count", finishCount);
            LogEvent(AppEventName.EventFinishChallenge, dict);
        }

        public void LogEventStartTournament(int seed)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventStartTournament : seed:" + seed);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("seed_id", seed);
            LogEvent(AppEventName.EventStartTournament, dict);
        }

        public void LogEventFinishTournament(int seed, CoreData.GameState result, float mileage, int coins)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventFinishTournament : seed:" + seed + " result:" + result.ToString() + " mileage:" + mileage + " coins:" + coins);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("seed_id", seed);
            dict.Add("result", result.ToString());
            dict.Add("mileage", mileage);
            dict.Add("coins", coins);
            LogEvent(AppEventName.EventFinishTournament, dict);
        }

        /// <summary>
        /// Price and currency are passed through as given strings, with no parsing of the formatted
        /// price.
        /// </summary>
        public void LogEventBuyIAP(string iap_id, string currencyCode, string formatted_price)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBuyIAP : iap_id:" + iap_id);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("paybox_id", iap_id);
            dict.Add("currency_code", currencyCode);
            dict.Add("formatted_price", formatted_price);
            LogEvent(AppEventName.EventBuyIAP, dict);
        }

        public void LogEventStartWatchAd(string window_id, string type)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventStartWatchAd : window_id:" + window_id + " type: " + type);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("window_id", window_id);
            dict.Add("type", type);
            LogEvent(AppEventName.EventStartWatchAd, dict);
        }

        public void LogEventFinishWatchAd(string window_id, string type, string reward, int reward_count)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventFinishWatchAd ; window_id:" + window_id + " type: " + type + " reward:" + reward + "reward_count:" + reward_count);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("window_id", window_id);
            dict.Add("type", type);
            dict.Add("reward", reward);
            dict.Add("reward_count", reward_count);
            LogEvent(AppEventName.EventFinishWatchAd, dict);
        }

        public void LogEventUseSpin(string giftId, int count_item)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventUseSpin : giftId:" + giftId + " count_item:" + count_item);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("gift_item", giftId);
            dict.Add("count_item", count_item);
            LogEvent(AppEventName.EventUseSpin, dict);
        }

        public void LogEventOpenSomeWindow(string window_id)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventOpenSomeWindow : window_id:" + window_id);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("window_id", window_id);
            LogEvent(AppEventName.EventOpenSomeWindow, dict);
        }

        /// <summary>
        /// The empty dictionary means the record has only "event" and "globals", with no "params"
        /// key.
        /// </summary>
        public void LogEventBuyGarageSlot()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBuyGarageSlot");
            Dictionary<string, object> dict = new Dictionary<string, object>();
            LogEvent(AppEventName.EventBuyGarageSlot, dict);
        }

        public void LogEventUseGarage(bool import_rover, bool export_rover)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventUseGarage : import_rover:" + import_rover + " export_rover:" + export_rover);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("import_rover", import_rover);
            dict.Add("export_rover", export_rover);
            LogEvent(AppEventName.EventUseGarage, dict);
        }

        public void LogEventUserInfo(string GameCenterId)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventUserInfo : GameCenterId:" + GameCenterId);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("gamecenter_id", GameCenterId);
            LogEvent(AppEventName.EventUserInfo, dict);
        }

        public void LogEventWatchReplay(string window_id)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventWatchReplay : window_id:" + window_id);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("window_id", window_id);
            LogEvent(AppEventName.EventWatchReplay, dict);
        }

        /// <summary>
        /// Uses a literal event name instead of an AppEventName constant and calls ForceSend right
        /// after logging.
        /// </summary>
        public void LogEventTest()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventTest");
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("test_key", "test_value");
            LogEvent("Test event", dict);
            awsKinesisFirehose.ForceSend();
        }

        public void LogEventUserChangeProfile(string oldID, string newID, bool userHasLocalSave)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventUserChangeProfile : oldID:" + oldID + " newID:" + newID);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("old_id", oldID);
            dict.Add("new_id", newID);
            dict.Add("has_local_save", userHasLocalSave);
            LogEvent(AppEventName.EventUserChangeProfile, dict);
        }

        /// <summary>
        /// The sync id is a ulong, unlike the int fields of the other events.
        /// </summary>
        public void LogEventApplyNewSyncData(string id, int coins, ulong lastSyncId)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventApplyNewSyncData : user_id:" + id + " coins_balance:" + coins + " last_sync_id:" + lastSyncId);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("user_id", id);
            dict.Add("coins_balance", coins);
            dict.Add("last_sync_id", lastSyncId);
            LogEvent(AppEventName.EventApplyNewSyncData, dict);
        }

        public void LogEventAppsFlyer(string conversionData)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventAppsFlyer : conversionData:" + conversionData);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("conversion_data", conversionData);
            LogEvent(AppEventName.EventAppsFlyer, dict);
        }

        public void LogEventCheckpointUse(int planetId, string checkpintId, int mileage, int useCount)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventCheckpointUse : planetId:" + planetId + " checkpintId:" + checkpintId + " mileage:" + mileage + " useCount:" + useCount);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("planet_id", planetId);
            dict.Add("checkpint_id", checkpintId);
            dict.Add("mileage", mileage);
            dict.Add("use_count", useCount);
            LogEvent(AppEventName.EventCheckpointUse, dict);
        }

        /// <summary>
        /// The balance and currency type are read from currItem, so currItem must not be null.
        /// </summary>
        public void LogEventBalanceChange(CurrencyManager.REASON_OF_CHANGE reason, int delta, CurrencyItem currItem)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBalanceChange : reason:" + reason + " delta:" + delta + " balance:" + currItem);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("reason", reason);
            dict.Add("delta", delta);
            dict.Add("balance", currItem.Money);
            dict.Add("currency", currItem.CurrencyType);
            LogEvent(AppEventName.EventBalanceChange, dict);
        }

        /// <summary>
        /// The whole array is placed under "list" as one parameter value.
        /// </summary>
        public void LogEventNotification(String[] receivedNotifID)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventNotification : receivedNotifID:" + receivedNotifID);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("list", receivedNotifID);
            LogEvent(AppEventName.EventNotification, dict);
        }

        public void LogEventAchievement(CoreDataSocial.Achievements achievement)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventAchievement : achievement:" + achievement);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("name", achievement.ToString());
            LogEvent(AppEventName.EventAchievement, dict);
        }

        /// <summary>
        /// The sum is converted to a string before sending, unlike the numeric fields of most
        /// events.
        /// </summary>
        public void LogEventBalanceCandies(int candies_sum)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBalanceCandies : candies_sum:" + candies_sum);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("candies_sum", candies_sum.ToString());
            LogEvent(AppEventName.EventBalanceCandies, dict);
        }

        /// <summary>
        /// The chest id is also sent as a string, next to the item id string.
        /// </summary>
        public void LogEventChestOpen(int chest_id, string item_id)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventChestOpen : chest_id:" + chest_id + " item_id: " + item_id);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("chest_id", chest_id.ToString());
            dict.Add("item_id", item_id);
            LogEvent(AppEventName.EventChestOpen, dict);
        }

        public void LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE reason, int delta, float balance)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBalanceTokensChange : reason:" + reason + " delta:" + delta + " balance:" + balance);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("reason", reason);
            dict.Add("delta", delta);
            dict.Add("balance", balance);
            LogEvent(AppEventName.EventBalanceTokensChange, dict);
        }

        public void LogEventBalanceTicketChange(CurrencyManager.REASON_OF_CHANGE reason, int delta, float balance)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventBalanceTicketChange : reason:" + reason + " delta:" + delta + " balance:" + balance);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("reason", reason);
            dict.Add("delta", delta);
            dict.Add("balance", balance);
            LogEvent(AppEventName.EventBalanceTicketChange, dict);
        }

        /// <summary>
        /// The level is read from ExperienceManager when the event is logged, so the value depends
        /// on whether it runs before or after the XP change is applied.
        /// </summary>
        public void LogEventXPChange(string reason, int delta)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventXPChange : reason:" + reason + " delta:" + delta + " level:" + ExperienceManager.Level);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("reason", reason);
            dict.Add("delta", delta);
            dict.Add("level", ExperienceManager.Level);
            LogEvent(AppEventName.EventXPChange, dict);
        }

        /// <summary>
        /// Keys keep the casing "gift_Item" and the spelling of the event name as they stand, and
        /// consumers of the stream must match them exactly.
        /// </summary>
        public void LogEventUseTiket(string gift_Item, int count_item)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Analytics.LogEventUseTiket : gift_Item:" + gift_Item + " count_item:" + count_item);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("gift_Item", gift_Item);
            dict.Add("count_item", count_item);
            LogEvent(AppEventName.EventUseTiket, dict);
        }
        #endregion
    }
}
