using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RC.Currency;
using RC.DataItem;
using RC.RoverPart;
using RC.SDK;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Profile sync: who the player is (service_*), the packet of local progress sent to the sync
    /// server, and the writing of a server packet into the saved data. A packet is applied by
    /// writing every value under the keys CoreDataSaver uses, then reloading them all.
    /// </summary>
    public static class CoreDataSync
    {
        private const string OLD_GC_USER_ID_KEY = "service_OldGCUserID";
        /// <summary>
        /// Must match the three garage fields of SyncDataPacket and the three-entry array in
        /// ApplyNewData.
        /// </summary>
        private const int GARAGE_SLOTS = 3;

        #region service
        public static string service_GCUserID
        {
            // A null from the SDK becomes an empty string, so the packet never holds null here.
            get { return GameCenterSDK.GetUserID() ?? string.Empty; }
        }

        /// <summary>
        /// The account seen at the last profile check; empty before the first sign-in.
        /// </summary>
        public static string service_OldGCUserID
        {
            get { return PlayerPrefs.GetString(OLD_GC_USER_ID_KEY, string.Empty); }
            set { PlayerPrefs.SetString(OLD_GC_USER_ID_KEY, value ?? string.Empty); }
        }

        public static string service_GCUserName
        {
            get { return GameCenterSDK.GetUserName() ?? string.Empty; }
        }

        public static string service_DeviceID
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public static string service_Country
        {
            get
            {
                // If the current region can't be resolved and an ArgumentException is thrown, the
                // country is sent as an empty string.
                try
                {
                    return RegionInfo.CurrentRegion.TwoLetterISORegionName;
                }
                catch (ArgumentException)
                {
                    return string.Empty;
                }
            }
        }

        public static string service_GVer
        {
            get { return CoreData.APP_VERSION; }
        }

        /// <summary>
        /// Id of the last copy the server stored for this device; 0 before the first sync.
        /// </summary>
        public static ulong service_lastSyncID
        {
            get
            {
                ulong id;
                // Stored as text because PlayerPrefs has no 64-bit integer; a missing or
                // unreadable value reads as 0, the same as never synced.
                return ulong.TryParse(PlayerPrefs.GetString(SyncDataPacket.service_lastSyncId, "0"), out id) ? id : 0;
            }
            set { PlayerPrefs.SetString(SyncDataPacket.service_lastSyncId, value.ToString()); }
        }

        public static string service_lastSyncData
        {
            get { return PlayerPrefs.GetString(SyncDataPacket.service_lastSyncData, string.Empty); }
            set { PlayerPrefs.SetString(SyncDataPacket.service_lastSyncData, value ?? string.Empty); }
        }
        #endregion service

        #region packet
        public static SyncDataPacket GetJSonSyncData()
        {
            return GetJSonSyncData(service_GCUserID);
        }

        /// <summary>
        /// The local progress, stamped with the given account (the one it belongs to).
        /// </summary>
        public static SyncDataPacket GetJSonSyncData(string gcUserId)
        {
            Dictionary<string, object> levels = new Dictionary<string, object>();
            foreach (KeyValuePair<int, LevelData> pair in CoreData.AllLevel)
            {
                LevelData l = pair.Value;
                // Booleans go out as 1 or 0, and ApplyNewData reads any nonzero value as true.
                levels[pair.Key.ToString()] = new Dictionary<string, object>
                {
                    { SyncDataPacket.ignore_LevelIdKey, l.LevelId },
                    { SyncDataPacket.repmax_RecordMileageKey, l.RecordMileage },
                    { SyncDataPacket.repmax_RecordFlightTimeKey, l.RecordFlightTime },
                    { SyncDataPacket.repmax_UserLevelKey, l.UserLevel },
                    { SyncDataPacket.repmax_PurchasedKey, l.Purchased ? 1 : 0 },
                    { SyncDataPacket.repmax_UnlockedKey, l.UnlockedByUserLevel ? 1 : 0 },
                    { SyncDataPacket.repold_MaxLenghtKey, l.MaxLenght },
                    { SyncDataPacket.acc_CountOfTryKey, l.CountOfTry },
                    { SyncDataPacket.repmax_WasCompleteKey, l.WasComplete ? 1 : 0 },
                    { SyncDataPacket.unique_RecordTimePointsKey, l.RecordTimePoint.Cast<object>().ToList() },
                    { SyncDataPacket.acc_TotalRaceStarts, l.TotalRaceStarts },
                    { SyncDataPacket.acc_TotalDeathsByGazoline, l.TotalDeathsByGazoline },
                    { SyncDataPacket.acc_TotalDeathsByPilotDown, l.TotalDeathsByPilotDown },
                    { SyncDataPacket.acc_TotalPartsWereBrake, l.TotalPartsWereBrake },
                    { SyncDataPacket.acc_TotalFinishLevelCount, l.TotalFinishLevelCount },
                    { SyncDataPacket.acc_TotalCoinsCollected, l.TotalCoinsCollected },
                    { SyncDataPacket.acc_TotalJerrycansCollected, l.TotalJerrycansCollected },
                    { SyncDataPacket.acc_TotalFlyTime, l.TotalFlyTime },
                    { SyncDataPacket.acc_TotalDistanceTravelled, l.TotalDistanceTravelled },
                    { SyncDataPacket.acc_TotalDeliveredSkullFrame, l.TotalDeliveredSkullFrame }
                };
            }

            Dictionary<string, object> parts = new Dictionary<string, object>();
            // The union sends a part that has a level but no count, or a count but no level; the
            // key is the enum's number as text.
            foreach (CoreDataShop.PartType type in GamePartData.UserParts.Keys.Union(GamePartData.PartsLevels.Keys))
            {
                parts[((int)type).ToString()] = new Dictionary<string, object>
                {
                    { SyncDataPacket.repmax_countKey, GamePartData.GetCountOfPart(type) },
                    { SyncDataPacket.repmax_levelKey, GamePartData.GetPartLevel(type) },
                    { SyncDataPacket.repmax_isViewedKey, PlayerPrefs.GetInt("IsPartViewed_" + (int)type, 0) }
                };
            }

            Dictionary<string, object> currencies = new Dictionary<string, object>();
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
            {
                currencies[currencyKey(type)] = CurrencyManager.GetCurrency(type).Balance;
            }

            Dictionary<string, object> trophies = new Dictionary<string, object>();
            foreach (KeyValuePair<int, TrophyData> pair in CoreDataShop.AllTrophies)
            {
                trophies[pair.Key.ToString()] = (int)pair.Value.State;
            }
            Dictionary<string, object> trophyTasks = new Dictionary<string, object>();
            foreach (KeyValuePair<CoreDataShop.TrophyTask, BaseTrophyTask> pair in CoreDataShop.AllTrophyTask)
            {
                trophyTasks[((int)pair.Key).ToString()] = (int)pair.Value.State;
            }

            // Only equipment whose viewed flag is exactly 1 is listed.
            List<int> viewedEquipment = CoreDataShop.AllEquipComplect.Keys.Where(id => PlayerPrefs.GetInt("IsEquipmentViewed_" + id, 0) == 1).ToList();
            // A null try array is sent as an empty list.
            int[] tries = ChallengeData.TotalCountOfTry ?? new int[0];

            // Game time is clamped at 0 and truncated to whole seconds, e.g. 90.7 s is sent as 90.
            SyncDataPacket packet = new SyncDataPacket(service_GVer, gcUserId ?? string.Empty, service_GCUserName, service_DeviceID,
                Language.CurrentLanguage().ToString(), service_Country, string.Empty, string.Empty,
                service_lastSyncData, service_lastSyncID,
                (ulong)Math.Max(0, CoreData.MainData.TotalGameTime.TotalSeconds),
                PlayerPrefs.GetInt("splashTutorial_1", 0), PlayerPrefs.GetInt("splashTutorial_2", 0),
                garageSlot(1), garageSlot(2), garageSlot(3),
                CoreData.MainData.SeqiAP,
                CoreData.MainData.CountOfStartingGame, CoreData.MainData.TotalRaceCount, CoreData.MainData.MoneyiAP,
                PlayerPrefs.GetInt("WereGivenSpin", 0),
                CoreDataSocial.Tournament.OldRecord,
                levels, parts, currencies, trophies, trophyTasks,
                new List<string>(CoreData.CompletedSpecialEvents),
                new List<int>(CoreDataShop.ListPurchasedEquipmentId),
                viewedEquipment,
                tries.ToList(),
                CoreData.GameModes.Moon.ChallengeData.LevelsStatus.Select(s => (int)s).ToList(),
                GameModeSpecialEvent.LevelsStatus.Select(s => (int)s).ToList(),
                ExperienceManager.Level, ExperienceManager.Experience, ExperienceManager.TotalExperience);
            return packet;
        }

        /// <summary>
        /// Replaces the local progress with the packet's. sendBack sends the result to the server
        /// straight away.
        /// </summary>
        public static void ApplyNewData(SyncDataPacket packet, bool sendBack)
        {
            // A null packet changes nothing.
            if (packet == null) return;

            service_lastSyncID = packet.LastSyncId;
            service_lastSyncData = packet.LastSyncData ?? string.Empty;

            foreach (KeyValuePair<string, object> pair in packet.AllLevelSyncData)
            {
                int id;
                Dictionary<string, object> v = pair.Value as Dictionary<string, object>;
                // Entries with a non-integer key or a value that is not a dictionary are skipped.
                if (v == null || !int.TryParse(pair.Key, out id)) continue;

                // Each level is rebuilt from scratch, so local values are replaced, not merged; a
                // missing key reads as 0 or false.
                LevelData data = new LevelData(id, getInt(v, SyncDataPacket.repmax_PurchasedKey) != 0, getInt(v, SyncDataPacket.repmax_UnlockedKey) != 0);
                data.RecordMileage = getFloat(v, SyncDataPacket.repmax_RecordMileageKey);
                data.RecordFlightTime = getFloat(v, SyncDataPacket.repmax_RecordFlightTimeKey);
                data.UserLevel = getInt(v, SyncDataPacket.repmax_UserLevelKey);
                data.MaxLenght = getFloat(v, SyncDataPacket.repold_MaxLenghtKey);
                data.CountOfTry = getInt(v, SyncDataPacket.acc_CountOfTryKey);
                data.WasComplete = getInt(v, SyncDataPacket.repmax_WasCompleteKey) != 0;
                data.TotalRaceStarts = getInt(v, SyncDataPacket.acc_TotalRaceStarts);
                data.TotalDeathsByGazoline = getInt(v, SyncDataPacket.acc_TotalDeathsByGazoline);
                data.TotalDeathsByPilotDown = getInt(v, SyncDataPacket.acc_TotalDeathsByPilotDown);
                data.TotalPartsWereBrake = getInt(v, SyncDataPacket.acc_TotalPartsWereBrake);
                data.TotalFinishLevelCount = getInt(v, SyncDataPacket.acc_TotalFinishLevelCount);
                data.TotalCoinsCollected = getInt(v, SyncDataPacket.acc_TotalCoinsCollected);
                data.TotalJerrycansCollected = getInt(v, SyncDataPacket.acc_TotalJerrycansCollected);
                data.TotalFlyTime = getFloat(v, SyncDataPacket.acc_TotalFlyTime);
                data.TotalDistanceTravelled = getFloat(v, SyncDataPacket.acc_TotalDistanceTravelled);
                data.TotalDeliveredSkullFrame = getInt(v, SyncDataPacket.acc_TotalDeliveredSkullFrame);
                object points;
                // Record points are replaced only when the packet holds a list; otherwise the new
                // LevelData keeps what its constructor gives.
                if (v.TryGetValue(SyncDataPacket.unique_RecordTimePointsKey, out points) && points is IEnumerable<object>)
                {
                    data.RecordTimePoint = ((IEnumerable<object>)points).Select(p => Convert.ToDouble(p, CultureInfo.InvariantCulture)).ToList();
                }
                CoreData.AllLevel[id] = data;
                CoreDataSaver.SaveLevelByID(id);
            }

            foreach (KeyValuePair<string, object> pair in packet.AllPartsSyncData)
            {
                int id;
                Dictionary<string, object> v = pair.Value as Dictionary<string, object>;
                if (v == null || !int.TryParse(pair.Key, out id)) continue;
                CoreDataShop.PartType type = (CoreDataShop.PartType)id;
                CoreDataSaver.SavePart(type, getInt(v, SyncDataPacket.repmax_countKey));
                // The level is at least 1, e.g. a missing level or 0 becomes 1.
                GamePartData.PartsLevels[type] = Math.Max(1, getInt(v, SyncDataPacket.repmax_levelKey));
                CoreDataSaver.SaveProperty(type);
                // A viewed flag of 0 marks the part as new again.
                CoreDataSaver.SaveIsPartNew(type, getInt(v, SyncDataPacket.repmax_isViewedKey) == 0);
            }

            // Only currencies of the local enum are read; packet keys for other types are ignored,
            // and a type missing from the packet keeps its current balance.
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
            {
                object balance;
                if (packet.CurrencySyncData.TryGetValue(currencyKey(type), out balance))
                {
                    // The balance is clamped to the int range before it is set.
                    CurrencyManager.SetMoney(ConvertToInt32WithCheck(balance), type);
                }
            }

            // Trophy and task keys are written exactly as the packet gives them.
            foreach (KeyValuePair<string, object> pair in packet.TrophySyncData)
            {
                writeStateRecord("Trophy_" + pair.Key, ConvertToInt32WithCheck(pair.Value));
            }
            foreach (KeyValuePair<string, object> pair in packet.TrophyTaskSyncData)
            {
                writeStateRecord("TrophyTask_" + pair.Key, ConvertToInt32WithCheck(pair.Value));
            }

            foreach (string eventName in packet.CompletedSpecialEvents)
            {
                CoreDataSaver.SetCompletedEvent(eventName);
            }
            // The purchased list is replaced by the packet's, with duplicates dropped.
            CoreDataShop.ListPurchasedEquipmentId.Clear();
            CoreDataShop.ListPurchasedEquipmentId.AddRange(packet.AllPurchasedItemsData.Distinct());
            CoreDataSaver.SavePurchasedEquipment();
            // Viewed flags are only set; an item missing from the packet keeps its local flag.
            foreach (int id in packet.AllViewedItemsData)
            {
                CoreDataSaver.SaveIsEquipmentNew(id, false);
            }

            // The same tries go to storage and to the in-memory array.
            PlayerPrefsX.SetIntArray("DailyTotalCountOfTry", packet.DailyTotalCountOfTry.ToArray());
            ChallengeData.TotalCountOfTry = packet.DailyTotalCountOfTry.ToArray();
            PlayerPrefsX.SetIntArray("MoonChallengeLevelsStatus", packet.MoonLevelStatus.ToArray());
            // The check record holds the statuses joined without separators, e.g. [1, 0, 2] gives
            // "102".
            CoreDataProtection.WriteCheckData("MoonChallengeLevelsStatus", string.Concat(packet.MoonLevelStatus));
            PlayerPrefsX.SetIntArray("Xmas2016_LevelsStatus", packet.XmasLevelStatus.ToArray());

            // A value of 0 or less deletes the flag instead of storing it.
            setFlag("splashTutorial_1", packet.Tutorial1);
            setFlag("splashTutorial_2", packet.Tutorial2);
            setFlag("WereGivenSpin", packet.WereGivenSpin);
            int[] garage = { packet.GarageBuyed1, packet.GarageBuyed2, packet.GarageBuyed3 };
            // Slot numbers 1 to 3 map to garage[0] to garage[2].
            for (int slot = 1; slot <= GARAGE_SLOTS; slot++)
            {
                PlayerPrefs.SetInt("GarageSlotState" + slot, garage[slot - 1]);
            }

            CoreData.MainData.SeqiAP = packet.SeqiAP;
            CoreData.MainData.MoneyiAP = packet.MoneyiAPCount;
            CoreData.MainData.CountOfStartingGame = packet.CountOfStartingGame;
            CoreData.MainData.TotalRaceCount = packet.TotalRaceCount;
            CoreData.MainData.TotalGameTime = TimeSpan.FromSeconds(packet.TotalGameTime);
            CoreDataSaver.SaveGameStopwatch();
            CoreDataSocial.Tournament.OldRecord = packet.OldTournamentRecord;
            ExperienceManager.Apply(packet.UserLevel, packet.UserExperience, packet.UserExperienceTotal);

            // Reloading comes last, so memory matches everything written above, and sending comes
            // after the reload.
            CoreDataLoader.LoadAllData();
            if (sendBack) SyncManager.SendDataToSrv();
        }

        /// <summary>
        /// Wipes the progress of the current account, values and check records, and reloads the
        /// defaults of a new player. Device settings (sound, tickers, privacy) stay.
        /// </summary>
        public static void ClearSyncData()
        {
            // The level ids are read from the stored "AllLevels" list, so this must happen before
            // that key is deleted below.
            foreach (int id in PlayerPrefsX.GetIntArray("AllLevels"))
            {
                deleteKey("Level_" + id);
                deleteKey("RecordTimePoints_" + id);
            }
            deleteKey("AllLevels");
            CoreData.AllLevel.Clear();

            // Every part type is cleared, not only the ones the player owns.
            foreach (CoreDataShop.PartType type in Enum.GetValues(typeof(CoreDataShop.PartType)))
            {
                deleteKey("Part_" + (int)type);
                deleteKey("PropPart_" + (int)type);
                deleteKey("IsPartViewed_" + (int)type);
            }
            foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
            {
                // These keys use the enum name as it stands, unlike the lower-case packet key.
                deleteKey("Currency_" + type);
            }
            // Only ids in the loaded dictionaries are cleared; records for other ids stay.
            foreach (int id in CoreDataShop.AllTrophies.Keys)
            {
                deleteKey("Trophy_" + id);
            }
            foreach (CoreDataShop.TrophyTask task in CoreDataShop.AllTrophyTask.Keys)
            {
                deleteKey("TrophyTask_" + (int)task);
            }
            foreach (int id in CoreDataShop.AllEquipComplect.Keys)
            {
                deleteKey("IsEquipmentViewed_" + id);
            }
            for (int slot = 1; slot <= GARAGE_SLOTS; slot++)
            {
                deleteKey("GarageSlotState" + slot);
            }
            string[] keys =
            {
                "TrophiesNotShowedYet", "PurchasedEquipment", "UseEquipment", "SpecialEvents",
                "DailyTotalCountOfTry", "MoonChallengeLevelsStatus", "Xmas2016_LevelsStatus",
                "GameStopwatch", "countOfStartingGame", "totalCountOfRace", "SeqiAP", "MoneyiAP",
                "splashTutorial_1", "splashTutorial_2", "WereGivenSpin", "FirstRover", "ConstructionZone",
                SyncDataPacket.service_lastSyncId, SyncDataPacket.service_lastSyncData
            };
            foreach (string key in keys)
            {
                deleteKey(key);
            }
            CoreDataSocial.Tournament.OldRecord = 0;
            // A fresh player starts at level 1 with no experience.
            ExperienceManager.Apply(1, 0, 0);

            CoreDataLoader.LoadAllData();
        }
        #endregion packet

        #region converters
        /// <summary>
        /// Null-safe conversions of values read from a packet (numbers of any type, or text);
        /// anything unreadable gives 0 or an empty string.
        /// </summary>
        public static int ConvertToInt32WithCheck(object value)
        {
            double number;
            // Clamped before the cast and truncated toward zero, e.g. 3e9 gives 2147483647 and 2.9
            // gives 2.
            return toDouble(value, out number) ? (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, number)) : 0;
        }

        public static ulong ConvertToUInt64WithCheck(object value)
        {
            if (value == null) return 0;
            ulong result;
            // Integer text is parsed exactly first, so values above 2^53 keep every digit; only
            // then does "12.5" fall back to a double and become 12, while a negative number gives
            // 0.
            if (ulong.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
            double number;
            return toDouble(value, out number) && number > 0 ? (ulong)number : 0;
        }

        public static string ConvertToStringWithCheck(object value)
        {
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        #endregion converters

        private static bool toDouble(object value, out double number)
        {
            number = 0;
            if (value == null) return false;
            // true and false count as 1 and 0; text is parsed with the invariant culture, so "2.5"
            // reads as 2.5 and "2,5" fails.
            if (value is bool) number = (bool)value ? 1 : 0;
            else if (value is IConvertible && !(value is string)) number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            else if (!double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return false;
            // NaN is rejected; infinities pass, and ConvertToInt32WithCheck clamps them to the int
            // range.
            return !double.IsNaN(number);
        }

        private static int getInt(Dictionary<string, object> values, string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? ConvertToInt32WithCheck(value) : 0;
        }

        private static float getFloat(Dictionary<string, object> values, string key)
        {
            object value;
            double number;
            return values.TryGetValue(key, out value) && toDouble(value, out number) ? (float)number : 0f;
        }

        /// <summary>
        /// A Currency key inside the packet: acc_coins, acc_tokens, ...
        /// </summary>
        private static string currencyKey(CurrencyType type)
        {
            return SyncDataPacket.acc_key + type.ToString().ToLowerInvariant();
        }

        private static int garageSlot(int slot)
        {
            return PlayerPrefs.GetInt("GarageSlotState" + slot, 0);
        }

        /// <summary>
        /// The "1=state" record CoreDataSaver writes for a trophy or a trophy task.
        /// </summary>
        private static void writeStateRecord(string key, int state)
        {
            // The entry is stored as a one-element array with a matching check record, e.g. state
            // 2 is written as "1=2".
            string entry = "1=" + state;
            PlayerPrefsX.SetStringArray(key, new[] { entry });
            CoreDataProtection.WriteCheckData(key, entry);
        }

        private static void setFlag(string key, int value)
        {
            if (value > 0) PlayerPrefs.SetInt(key, value);
            else PlayerPrefs.DeleteKey(key);
        }

        private static void deleteKey(string key)
        {
            // The value and its check record are always removed together.
            PlayerPrefs.DeleteKey(key);
            CoreDataProtection.DeleteCheckData(key);
        }
    }
}
