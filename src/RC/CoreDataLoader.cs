using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RC.Currency;
using RC.DataItem;
using RC.RoverPart;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Read side of CoreDataSaver: loads the asset tables and every saved value back under the
    /// keys CoreDataSaver writes. A value whose check record fails (CoreDataProtection) is
    /// dropped, as if it had never been saved.
    /// </summary>
    public static class CoreDataLoader
    {
        public const int MAX_TOURNAMENT_LIVES = 3;

        public static bool AllAssetWasLoaded = false;
        public static Action AllAssetWasLoadedAction = delegate { };

        /// <summary>
        /// Default COINS balance of a new player; the config sets it (game_coins_starting_balance).
        /// </summary>
        public static int coinsStartingBalance { get; set; }

        /// <summary>
        /// Parts a new player owns: the starter rover GameModeNormal builds on the first launch
        /// (one box, one battery, two wheels).
        /// </summary>
        private static readonly Dictionary<CoreDataShop.PartType, int> starterParts = new Dictionary<CoreDataShop.PartType, int>
        {
            { CoreDataShop.PartType.box_base, 1 },
            { CoreDataShop.PartType.battery_base, 1 },
            { CoreDataShop.PartType.wheel_base, 2 }
        };

        #region assets
        public static void LoadContentFromAsset()
        {
            CoreDataAssetLoader.loadEquipmentAsset();
            CoreDataAssetLoader.loadPartsAsset();
            CoreDataAssetLoader.loadTrophyTaskAsset();
            CoreDataAssetLoader.loadTrophyPackAsset();
            CoreDataAssetLoader.loadPlanetConfigAsset();

            AllAssetWasLoaded = true;
            AllAssetWasLoadedAction();
        }
        #endregion assets

        #region saved data
        public static void LoadAllData()
        {
            // The config saved by the last download is applied again over the assets just loaded
            // (a download of the same config is skipped as unchanged); the IAP bonus, added on top
            // of the config's packs, is asked for again.
            string savedConfig = PlayerPrefs.GetString("torralioJsonParam", string.Empty);
            if (savedConfig.Length > 0 && CoreDataConfigLoader.StartParsingConfig(savedConfig, true)) SyncManager.GetIapData();

            CoreDataOptions.soundEffectActive = PlayerPrefs.GetInt("SoundEffect", 1) != 0;
            CoreDataOptions.soundMusicActive = PlayerPrefs.GetInt("SoundMusic", 1) != 0;

            loadLevels();
            loadParts();
            loadEquipment();
            loadMainData();

            CoreData.MainData.constructedRoverHashes = PlayerPrefsX.GetStringArray("ConstructedRovers").ToList();
            LoadConstructionZone("ConstructionZone");

            // Challenges: level states, tries per level, lives.
            ApplyMoonLevels(null);
            ApplyXmasLevels(null);
            int[] tries = PlayerPrefsX.GetIntArray("DailyTotalCountOfTry");
            ChallengeData.TotalCountOfTry = new int[Math.Max(GameModeChallenges.CountOfLevels, tries.Length)];
            Array.Copy(tries, ChallengeData.TotalCountOfTry, tries.Length);
            ChallengeData.TodayLiveBoughtCount = PlayerPrefs.GetInt("TodayLiveBoughtCount", 0);
            ChallengeData moon = CoreData.GameModes.Moon.ChallengeData;
            moon.Attempts = PlayerPrefs.GetInt("MoonAttempts", moon.MaxAttempts);
            GameModeTournament.TourneyData.Attempts = PlayerPrefs.GetInt("TourneyAttempts", MAX_TOURNAMENT_LIVES);

            CoreData.CompletedSpecialEvents.Clear();
            CoreData.CompletedSpecialEvents.AddRange(PlayerPrefsX.GetStringArray("SpecialEvents"));

            ExperienceManager.Load();
            // Currencies reload themselves (with their own checks) on the next access.
            CurrencyManager.ClearAllCurrency();
        }

        private static void loadLevels()
        {
            CoreData.AllLevel.Clear();
            int[] ids = PlayerPrefsX.GetIntArray("AllLevels");
            if (!CoreDataProtection.CheckData("AllLevels", ids.Length.ToString()))
            {
                Debug.LogWarning("CoreDataLoader.loadLevels : level list failed its check");
                return;
            }
            foreach (int id in ids.Distinct())
            {
                string[] entries = PlayerPrefsX.GetStringArray("Level_" + id);
                if (entries.Length <= 7 || !CoreDataProtection.CheckData("Level_" + id, entries[0] + entries[1] + entries[2] + entries[4] + entries[7]))
                {
                    Debug.LogWarning("CoreDataLoader.loadLevels : level " + id + " failed its check");
                    continue;
                }
                // Entries are "key=value" with the keyTile numbers of CoreDataSaver.
                Dictionary<int, string> v = new Dictionary<int, string>();
                foreach (string entry in entries)
                {
                    int eq = entry.IndexOf('=');
                    int key;
                    if (eq > 0 && int.TryParse(entry.Substring(0, eq), out key)) v[key] = entry.Substring(eq + 1);
                }

                LevelData data = new LevelData(id, getBool(v, 2), getBool(v, 20));
                data.RecordMileage = getFloat(v, 3);
                data.RecordFlightTime = getFloat(v, 4);
                data.MaxLenght = getFloat(v, 5);
                data.UserLevel = getInt(v, 6);
                data.CountOfTry = getInt(v, 7);
                data.WasComplete = getBool(v, 8);
                data.TotalRaceStarts = getInt(v, 10);
                data.TotalDeathsByGazoline = getInt(v, 11);
                data.TotalDeathsByPilotDown = getInt(v, 12);
                data.TotalPartsWereBrake = getInt(v, 13);
                data.TotalFinishLevelCount = getInt(v, 14);
                data.TotalCoinsCollected = getInt(v, 15);
                data.TotalJerrycansCollected = getInt(v, 16);
                data.TotalFlyTime = getFloat(v, 17);
                data.TotalDistanceTravelled = getFloat(v, 18);
                data.TotalDeliveredSkullFrame = getInt(v, 19);
                foreach (string point in PlayerPrefsX.GetStringArray("RecordTimePoints_" + id))
                {
                    data.RecordTimePoint.Add(parseDouble(point));
                }
                CoreData.AllLevel[id] = data;
            }
        }

        private static void loadParts()
        {
            // Cleared in place: the build area holds on to these very dictionaries.
            GamePartData.UserParts.Clear();
            GamePartData.PartsLevels.Clear();
            foreach (CoreDataShop.PartType type in Enum.GetValues(typeof(CoreDataShop.PartType)))
            {
                if (type == CoreDataShop.PartType.None || type == CoreDataShop.PartType.Locked) continue;

                string countKey = "Part_" + (int)type;
                if (PlayerPrefs.HasKey(countKey))
                {
                    int count = PlayerPrefs.GetInt(countKey);
                    GamePartData.UserParts[type] = CoreDataProtection.CheckData(countKey, count.ToString()) ? count : 0;
                }
                else if (starterParts.ContainsKey(type))
                {
                    GamePartData.UserParts[type] = starterParts[type];
                }

                string levelKey = "PropPart_" + (int)type;
                if (PlayerPrefs.HasKey(levelKey))
                {
                    int level = PlayerPrefs.GetInt(levelKey);
                    GamePartData.PartsLevels[type] = CoreDataProtection.CheckData(levelKey, level.ToString()) ? Math.Max(1, level) : 1;
                }
            }
        }

        private static void loadEquipment()
        {
            CoreDataShop.ListPurchasedEquipmentId.Clear();
            int[] purchased = PlayerPrefsX.GetIntArray("PurchasedEquipment");
            if (CoreDataProtection.CheckData("PurchasedEquipment", string.Concat(purchased)))
            {
                CoreDataShop.ListPurchasedEquipmentId.AddRange(purchased);
            }

            CoreDataShop.ActiveEquipmentPack.Clear();
            foreach (string entry in PlayerPrefsX.GetStringArray("UseEquipment"))
            {
                string[] pair = entry.Split(':');
                int pack, id;
                if (pair.Length == 2 && int.TryParse(pair[0], out pack) && int.TryParse(pair[1], out id) && CoreDataShop.ListPurchasedEquipmentId.Contains(id))
                {
                    CoreDataShop.ActiveEquipmentPack[(CoreDataShop.EquipmentPackType)pack] = id;
                }
            }
            // Every pack type must have an item on (the cabin sprite is the cockpit's id): a type
            // with none gets its first item, which the player owns from the start.
            foreach (CoreDataShop.EquipmentPackType pack in Enum.GetValues(typeof(CoreDataShop.EquipmentPackType)))
            {
                if (CoreDataShop.ActiveEquipmentPack.ContainsKey(pack)) continue;
                List<int> ids = CoreDataShop.AllEquipComplect.Where(e => e.Value.PackType == pack).Select(e => e.Key).OrderBy(e => e).ToList();
                if (ids.Count == 0) continue;
                CoreDataShop.ActiveEquipmentPack[pack] = ids[0];
                if (!CoreDataShop.ListPurchasedEquipmentId.Contains(ids[0])) CoreDataShop.ListPurchasedEquipmentId.Add(ids[0]);
            }
        }

        private static void loadMainData()
        {
            TimeSpan gameTime;
            CoreData.MainData.TotalGameTime = TimeSpan.TryParse(PlayerPrefs.GetString("GameStopwatch", string.Empty), out gameTime) ? gameTime : TimeSpan.Zero;
            CoreData.MainData.CountOfRacing = PlayerPrefs.GetInt("countOfRacing", 0);
            CoreData.MainData.TotalRaceCount = PlayerPrefs.GetInt("totalCountOfRace", 0);
            CoreData.MainData.CountOfClosingRateMeSplash = PlayerPrefs.GetInt("countOfClosingRateMeSplash", 0);
            CoreData.MainData.SeqLocationFinish = PlayerPrefs.GetInt("seqLocationFinish", 0);
            CoreData.MainData.SeqiAP = PlayerPrefs.GetInt("SeqiAP", 0);
            CoreData.MainData.MoneyiAP = PlayerPrefs.GetInt("MoneyiAP", 0);
            CoreData.MainData.CountOfStartingGame = PlayerPrefs.GetInt("countOfStartingGame", 0);

            DateTime firstLaunch;
            CoreData.MainData.FirstLaunchDate = DateTime.TryParse(PlayerPrefs.GetString("FirstLaunchDate", string.Empty), out firstLaunch) ? firstLaunch : DateTime.Now;
        }

        public static string GetSaveTime()
        {
            // Parsed by the caller, so a missing or broken value gives the current time.
            string saved = PlayerPrefs.GetString("currentTimeState", string.Empty);
            DateTime time;
            return DateTime.TryParse(saved, out time) ? saved : DateTime.UtcNow.ToString();
        }

        public static DateTime GetLastJoinDateByEventName(string eventName)
        {
            DateTime date;
            return DateTime.TryParse(PlayerPrefs.GetString("SpecialEventLastJoinDate_" + eventName, string.Empty), out date) ? date : DateTime.MinValue;
        }

        public static List<string> GetNotifiedSpecialEventsOnStart()
        {
            return PlayerPrefsX.GetStringArray("SpecialEventsStartNotify").ToList();
        }

        public static List<CoreDataShop.TrophyTask> GetNotShowedTrophyTasks()
        {
            int[] tasks = PlayerPrefsX.GetIntArray("TrophiesNotShowedYet");
            if (!CoreDataProtection.CheckData("TrophiesNotShowedYet", string.Concat(tasks)))
            {
                return new List<CoreDataShop.TrophyTask>();
            }
            return tasks.Select(t => (CoreDataShop.TrophyTask)t).ToList();
        }
        #endregion saved data

        #region challenges
        /// <summary>
        /// Number of challenge scenes prefix1..prefixN; the first missing one ends the count.
        /// </summary>
        public static int CountOfChallengeLevels(string scenePrefix)
        {
            int count = 0;
            while (Application.CanStreamedLevelBeLoaded(scenePrefix + (count + 1))) count++;
            return count;
        }

        /// <summary>
        /// Loads the saved states of the challenge levels into the Moon mode (shared by the daily
        /// challenges). States missing from the save keep those of current, else LOCKED.
        /// </summary>
        public static void ApplyMoonLevels(ChallengeData.ChallengeStatus[] current)
        {
            const string key = "MoonChallengeLevelsStatus";
            int[] saved = PlayerPrefsX.GetIntArray(key);
            if (!CoreDataProtection.CheckData(key, string.Concat(saved)))
            {
                Debug.LogWarning("CoreDataLoader.ApplyMoonLevels : saved states failed their check");
                saved = new int[0];
            }
            int currentLength = current == null ? 0 : current.Length;
            ChallengeData.ChallengeStatus[] states = new ChallengeData.ChallengeStatus[Math.Max(GameModeChallenges.CountOfLevels, Math.Max(saved.Length, currentLength))];
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = i < saved.Length ? (ChallengeData.ChallengeStatus)saved[i]
                    : i < currentLength ? current[i] : ChallengeData.ChallengeStatus.LOCKED;
            }
            CoreData.GameModes.Moon.ChallengeData.LevelsStatus = states;
        }

        /// <summary>
        /// Loads the saved states of the Xmas levels, one per GameModeSpecialEvent.LEVELS_ID entry;
        /// a level never played is open.
        /// </summary>
        public static void ApplyXmasLevels(ChallengeData.ChallengeStatus[] current)
        {
            int[] saved = PlayerPrefsX.GetIntArray("Xmas2016_LevelsStatus");
            int currentLength = current == null ? 0 : current.Length;
            ChallengeData.ChallengeStatus[] states = new ChallengeData.ChallengeStatus[GameModeSpecialEvent.LEVELS_ID.Length];
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = i < saved.Length ? (ChallengeData.ChallengeStatus)saved[i]
                    : i < currentLength ? current[i] : ChallengeData.ChallengeStatus.UNLOCKED;
            }
            GameModeSpecialEvent.LevelsStatus = states;
        }

        /// <summary>
        /// The preset rover of a challenge, into CarConstructor.PreloadedRoverZone. Every
        /// challenge starts from the starter rover (cabin, box, battery and two wheels), placed
        /// as GameModeNormal places it around the cabin.
        /// </summary>
        public static void LoadDailyMission(int id)
        {
            CoreData.CarConstructor.DailyRoverZoneIsClear = true;
            CoreData.CarConstructor.PartShortInfo[,] zone = CoreData.CarConstructor.PreloadedRoverZone;
            const int i = 2, j = 4;
            zone[i, j] = new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.cabin, 0);
            zone[i, j + 2] = new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.box_base, 0);
            zone[i, j - 1] = new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.battery_base, 0);
            zone[i - 1, j + 2] = new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.wheel_base, 0);
            zone[i - 1, j - 1] = new CoreData.CarConstructor.PartShortInfo(CoreDataShop.PartType.wheel_base, 0);
            CoreData.CarConstructor.DailyRoverZoneIsClear = false;
        }
        #endregion challenges

        /// <summary>
        /// Restores a rover saved by CoreDataSaver.SaveConstructionZone (5 rows of 10
        /// "type:rotation|" cells) into CarConstructor.ConstructionZone. Nothing saved leaves the
        /// zone clear.
        /// </summary>
        public static void LoadConstructionZone(string prefsKey)
        {
            string[] rows = PlayerPrefsX.GetStringArray(prefsKey);
            CoreData.CarConstructor.PartShortInfo[,] zone = new CoreData.CarConstructor.PartShortInfo[CoreData.CarConstructor.CoustructionZoneHeight, CoreData.CarConstructor.CoustructionZoneWidth];
            bool anyPart = false;
            for (int i = 0; i < rows.Length && i < zone.GetLength(0); i++)
            {
                string[] cells = rows[i].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < cells.Length && j < zone.GetLength(1); j++)
                {
                    string[] cell = cells[j].Split(':');
                    int type, rotation;
                    if (cell.Length != 2 || !int.TryParse(cell[0], out type) || !int.TryParse(cell[1], out rotation)) continue;
                    // Empty and locked cells (under the cabin) stay empty.
                    if (type == (int)CoreDataShop.PartType.None || type == (int)CoreDataShop.PartType.Locked) continue;
                    zone[i, j] = new CoreData.CarConstructor.PartShortInfo((CoreDataShop.PartType)type, rotation);
                    anyPart = true;
                }
            }
            CoreData.CarConstructor.ConstructionZone = zone;
            // Setting true also empties ConstructionZone.
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = !anyPart;
        }

        #region parsing
        private static bool getBool(Dictionary<int, string> values, int key)
        {
            bool result;
            return values.ContainsKey(key) && bool.TryParse(values[key], out result) && result;
        }

        private static int getInt(Dictionary<int, string> values, int key)
        {
            int result;
            return values.ContainsKey(key) && int.TryParse(values[key], out result) ? result : 0;
        }

        private static float getFloat(Dictionary<int, string> values, int key)
        {
            return values.ContainsKey(key) ? (float)parseDouble(values[key]) : 0f;
        }

        /// <summary>
        /// Numbers were written with the culture of the time; the current one is tried first.
        /// </summary>
        private static double parseDouble(string text)
        {
            double result;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out result)) return result;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
        }
        #endregion parsing
    }
}
