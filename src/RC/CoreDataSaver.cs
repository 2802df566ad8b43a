/*
 * Writes the game's in-memory state to Unity PlayerPrefs, reading it from static holders such as
 * CoreData, GamePartData, CoreDataShop, CoreDataOptions, ChallengeData and the tournament data.
 * Each level is stored as an array of "number=value" strings under "Level_" plus its id, with an
 * "AllLevels" int array listing which ids have records. Progress-related writes are paired with a
 * CoreDataProtection.WriteCheckData call under the same key, built from the saved values.
 * Settings, counters and timestamps are plain single-key writes with no check data. Every method
 * reads shared static state, so callers must update that state before calling the matching save.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using RC.RoverPart;
using RC.UI;

namespace RC
{
    /// <summary>
    /// Every member is static, so the class works without an instance and keeps no state of its own
    /// between calls.
    /// </summary>
    public class CoreDataSaver
    {
        /// <summary>
        /// Numeric prefixes written before "=" in each level record entry; 9 has no constant. The
        /// array order differs from the numbers (1, 3, 4, 6, 2, 5, ...), so a reader must match
        /// entries by prefix, not by position.
        /// </summary>
        private const int keyTile1 = 1;
        private const int keyTile2 = 2;
        private const int keyTile3 = 3;
        private const int keyTile4 = 4;
        private const int keyTile5 = 5;
        private const int keyTile6 = 6;
        private const int keyTile7 = 7;
        private const int keyTile8 = 8;
        private const int keyTile10 = 10;
        private const int keyTile11 = 11;
        private const int keyTile12 = 12;
        private const int keyTile13 = 13;
        private const int keyTile14 = 14;
        private const int keyTile15 = 15;
        private const int keyTile16 = 16;
        private const int keyTile17 = 17;
        private const int keyTile18 = 18;
        private const int keyTile19 = 19;
        private const int keyTile20 = 20;

        /// <summary>
        /// Prefixes for the single "number=value" entry of trophy and trophy task records, both
        /// using 1.
        /// </summary>
        private const int keyTrophy1 = 1;
        private const int keyTrophyTask1 = 1;

        /// <summary>
        /// Key prefixes: the level id, trophy id or event name is appended to form the full
        /// PlayerPrefs key.
        /// </summary>
        private const string PLAYERPREFS_KEY = "Level_";
        private const string PLAYERPREFS_KEY_TROPHY = "Trophy_";
        private const string PLAYERPREFS_KEY_TROPHY_TASK = "TrophyTask_";
        private const string PLAYERPREFS_KEY_TROPHY_TASK_NOT_SHOWED = "TrophiesNotShowedYet";
        private const string PLAYERPREFS_SPECIAL_EVENT_LAST_JOIN_DATE = "SpecialEventLastJoinDate_";
        private const string PLAYERPREFS_SPECIAL_EVENT = "SpecialEvent_";
        private const string PLAYERPREFS_SPECIAL_EVENTS = "SpecialEvents";
        private const string PLAYERPREFS_SPEC_EVENTS_BEGINNING_NOTIFY = "SpecialEventsStartNotify";

        /// <summary>
        /// Сохранить параметры текущего уровня
        /// </summary>
        public static void SaveCurrentLevel()
        {
            // Nothing is written and AllLevel is left untouched when the game mode is not savable
            // or there is no current level.
            if (!CoreData.gameMode.Savable || CoreData.CurrentLevelIsNull()) return;

            // Reads the stored id index into a mutable list and adds this level's id only if it is
            // absent, so saving the same level repeatedly never duplicates it.
            List<int> listKeys = Enumerable.ToList<int>(Enumerable.OfType<int>(PlayerPrefsX.GetIntArray("AllLevels")));
            if (!listKeys.Contains(CoreData.CurrentLevel.levelID)) listKeys.Add(CoreData.CurrentLevel.levelID);

            // Builds a LevelData snapshot of the current level's fields; it is put into
            // CoreData.AllLevel below so the in-memory table matches what is written.
            LevelData newLevelData = new LevelData(0, false, false);
            newLevelData.LevelId = CoreData.CurrentLevel.levelID;
            newLevelData.Purchased = CoreData.CurrentLevel.purchased;
            newLevelData.RecordMileage = CoreData.CurrentLevel.recordMileage;
            newLevelData.RecordFlightTime = CoreData.CurrentLevel.recordFlightTime;
            newLevelData.UserLevel = CoreData.CurrentLevel.userLevel;
            newLevelData.MaxLenght = CoreData.CurrentLevel.maxLevelLenght;
            newLevelData.CountOfTry = CoreData.CurrentLevel.countOfTry;
            newLevelData.WasComplete = CoreData.CurrentLevel.missionWasComplete;
            newLevelData.RecordTimePoint = CoreData.CurrentLevel.RecordTimePoint;
            newLevelData.TotalRaceStarts = CoreData.CurrentLevel.totalRaceStarts;
            newLevelData.TotalDeathsByGazoline = CoreData.CurrentLevel.totalDeathsByGazoline;
            newLevelData.TotalDeathsByPilotDown = CoreData.CurrentLevel.totalDeathsByPilotDown;
            newLevelData.TotalPartsWereBrake = CoreData.CurrentLevel.totalPartsWereBrake;
            newLevelData.TotalFinishLevelCount = CoreData.CurrentLevel.totalFinishLevelCount;
            newLevelData.TotalCoinsCollected = CoreData.CurrentLevel.totalCoinsCollected;
            newLevelData.TotalJerrycansCollected = CoreData.CurrentLevel.totalJerrycansCollected;
            newLevelData.TotalFlyTime = CoreData.CurrentLevel.totalFlyTime;
            newLevelData.TotalDistanceTravelled = CoreData.CurrentLevel.totalDistanceTravelled;
            newLevelData.TotalDeliveredSkullFrame = CoreData.CurrentLevel.totalDeliveredSkullFrame;
            newLevelData.UnlockedByUserLevel = CoreData.CurrentLevel.unlockedByUserLevel;

            // Entry order matters for the check string below, which takes positions 0, 1, 2, 4 and
            // 7 (id, record mileage, record flight time, purchased, mission complete). Booleans
            // concatenate as "True" or "False", e.g. purchased true gives "2=True".
            string[] strParams = new string[]
            {
                keyTile1 + "=" + CoreData.CurrentLevel.levelID,
                keyTile3 + "=" + CoreData.CurrentLevel.recordMileage,
                keyTile4 + "=" + CoreData.CurrentLevel.recordFlightTime,
                (keyTile6 + "=" + CoreData.CurrentLevel.userLevel),
                (keyTile2 + "=" + CoreData.CurrentLevel.purchased),
                (keyTile5 + "=" + CoreData.CurrentLevel.maxLevelLenght),
                (keyTile7 + "=" + CoreData.CurrentLevel.countOfTry),
                (keyTile8 + "=" + CoreData.CurrentLevel.missionWasComplete),
                (keyTile10 + "=" + CoreData.CurrentLevel.totalRaceStarts),
                (keyTile11 + "=" + CoreData.CurrentLevel.totalDeathsByGazoline),
                (keyTile12 + "=" + CoreData.CurrentLevel.totalDeathsByPilotDown),
                (keyTile13 + "=" + CoreData.CurrentLevel.totalPartsWereBrake),
                (keyTile14 + "=" + CoreData.CurrentLevel.totalFinishLevelCount),
                (keyTile15 + "=" + CoreData.CurrentLevel.totalCoinsCollected),
                (keyTile16 + "=" + CoreData.CurrentLevel.totalJerrycansCollected),
                (keyTile17 + "=" + CoreData.CurrentLevel.totalFlyTime),
                (keyTile18 + "=" + CoreData.CurrentLevel.totalDistanceTravelled),
                (keyTile19 + "=" + CoreData.CurrentLevel.totalDeliveredSkullFrame),
                (keyTile20 + "=" + CoreData.CurrentLevel.unlockedByUserLevel)
            };
            // The indexer adds a new entry or replaces the old one for this id.
            CoreData.AllLevel[CoreData.CurrentLevel.levelID] = newLevelData;

            PlayerPrefsX.SetIntArray("AllLevels", listKeys.ToArray<int>());
            // The check value for the index is just its element count, e.g. three stored ids give
            // "3".
            CoreDataProtection.WriteCheckData("AllLevels", listKeys.Count.ToString());

            PlayerPrefsX.SetStringArray(PLAYERPREFS_KEY + CoreData.CurrentLevel.levelID, strParams);
            {
                // Concatenates five entries with no separator. For level 5 with record mileage
                // 120, flight time 7.5, purchased and not complete: "1=5" + "3=120" + "4=7.5" +
                // "2=True" + "8=False" gives "1=53=1204=7.52=True8=False". Reordering strParams
                // changes which fields this covers.
                CoreDataProtection.WriteCheckData(PLAYERPREFS_KEY + CoreData.CurrentLevel.levelID, ((object)strParams[0]).ToString() + ((object)strParams[1]).ToString() + ((object)strParams[2]).ToString() + ((object)strParams[4]).ToString() + ((object)strParams[7]).ToString());
            }

            // Record time points go to a separate key, "RecordTimePoints_" plus the id, each
            // double formatted with its default ToString, and get no check data.
            List<double> recordPoints = CoreData.CurrentLevel.RecordTimePoint;
            List<string> strRecordPoints = new List<string>();
            foreach (double t in recordPoints)
            {
                double val = t;
                strRecordPoints.Add(val.ToString());
            }
            PlayerPrefsX.SetStringArray("RecordTimePoints_" + CoreData.CurrentLevel.levelID, strRecordPoints.ToArray());
        }

        /// <summary>
        /// Writes the same record layout as SaveCurrentLevel but from the CoreData.AllLevel entry,
        /// without the savable game mode check and without changing AllLevel. An id missing from
        /// AllLevel returns silently.
        /// </summary>
        public static void SaveLevelByID(int levelID)
        {
            if (!CoreData.AllLevel.ContainsKey(levelID)) return;

            List<int> listKeys = Enumerable.ToList<int>(Enumerable.OfType<int>(PlayerPrefsX.GetIntArray("AllLevels")));
            if (!listKeys.Contains(levelID)) listKeys.Add(levelID);

            string[] strParams = new string[]
            {
                keyTile1 + "=" + CoreData.AllLevel[levelID].LevelId,
                keyTile3 + "=" + CoreData.AllLevel[levelID].RecordMileage,
                keyTile4 + "=" + CoreData.AllLevel[levelID].RecordFlightTime,
                (keyTile6 + "=" + CoreData.AllLevel[levelID].UserLevel),
                (keyTile2 + "=" + CoreData.AllLevel[levelID].Purchased),
                (keyTile5 + "=" + CoreData.AllLevel[levelID].MaxLenght),
                (keyTile7 + "=" + CoreData.AllLevel[levelID].CountOfTry),
                (keyTile8 + "=" + CoreData.AllLevel[levelID].WasComplete),
                (keyTile10 + "=" + CoreData.AllLevel[levelID].TotalRaceStarts),
                (keyTile11 + "=" + CoreData.AllLevel[levelID].TotalDeathsByGazoline),
                (keyTile12 + "=" + CoreData.AllLevel[levelID].TotalDeathsByPilotDown),
                (keyTile13 + "=" + CoreData.AllLevel[levelID].TotalPartsWereBrake),
                (keyTile14 + "=" + CoreData.AllLevel[levelID].TotalFinishLevelCount),
                (keyTile15 + "=" + CoreData.AllLevel[levelID].TotalCoinsCollected),
                (keyTile16 + "=" + CoreData.AllLevel[levelID].TotalJerrycansCollected),
                (keyTile17 + "=" + CoreData.AllLevel[levelID].TotalFlyTime),
                (keyTile18 + "=" + CoreData.AllLevel[levelID].TotalDistanceTravelled),
                (keyTile19 + "=" + CoreData.AllLevel[levelID].TotalDeliveredSkullFrame),
                (keyTile20 + "=" + CoreData.AllLevel[levelID].UnlockedByUserLevel)
            };

            PlayerPrefsX.SetIntArray("AllLevels", listKeys.ToArray<int>());
            CoreDataProtection.WriteCheckData("AllLevels", listKeys.Count.ToString());
            PlayerPrefsX.SetStringArray(PLAYERPREFS_KEY + levelID, strParams);
            // The array literal always has 19 entries, so the check data is always written here,
            // just as in SaveCurrentLevel.
            if (strParams.Length > 7)
            {
                CoreDataProtection.WriteCheckData(PLAYERPREFS_KEY + levelID, ((object)strParams[0]).ToString() + ((object)strParams[1]).ToString() + ((object)strParams[2]).ToString() + ((object)strParams[4]).ToString() + ((object)strParams[7]).ToString());
            }
            List<double> recordPoints = CoreData.AllLevel[levelID].RecordTimePoint;
            List<string> strRecordPoints = new List<string>();
            foreach (double t in recordPoints)
            {
                double val = t;
                strRecordPoints.Add(val.ToString());
            }
            PlayerPrefsX.SetStringArray("RecordTimePoints_" + levelID, strRecordPoints.ToArray());
        }

        /// <summary>
        /// Converters passed to Array.ConvertAll to turn enum arrays into the int arrays that
        /// PlayerPrefsX.SetIntArray stores.
        /// </summary>
        static readonly System.Converter<ChallengeData.ChallengeStatus, int> ConvertChallengeStatusToInt = (ChallengeData.ChallengeStatus value) => (int)value;
        static readonly System.Converter<CoreDataShop.TrophyTask, int> ConvertTroptyTaskToInt = (CoreDataShop.TrophyTask value) => (int)value;

        /// <summary>
        /// Сохранить какие запчасти были куплены ранее.
        /// </summary>
        public static void SaveProperty(int objectID)
        {
            // Casts the int straight to PartType with no range check, so any id reaches the
            // overload below and is handled there.
            SaveProperty((CoreDataShop.PartType)objectID);
        }

        /// <summary>
        /// Сохранение состояния конкретной запчасти
        /// </summary>
        public static void SaveProperty(CoreDataShop.PartType typeOfObject)
        {
            // Only parts that have an entry in GamePartData.PartsLevels can be saved; any other
            // part logs an error and writes nothing.
            if (!GamePartData.PartsLevels.ContainsKey(typeOfObject))
            {
                Debug.LogError("CoreDataSaver.SaveProperty : Can't save property about " + typeOfObject + " because PartsLevels haven't info about this part.");
                return;
            }
            // The key uses the numeric enum value, e.g. a part whose value is 3 is stored under
            // "PropPart_3". The level is written as an int and its string form as the check value.
            String _key = "PropPart_" + (int)typeOfObject;
            PlayerPrefs.SetInt(_key, GamePartData.PartsLevels[typeOfObject]);
            CoreDataProtection.WriteCheckData(_key, GamePartData.PartsLevels[typeOfObject].ToString());
        }

        public static void SaveCoins()
        {
        }

        /// <summary>
        /// Сохранить состояние конкретной запчасти
        /// </summary>
        public static void SavePart(CoreDataShop.PartType type, int count)
        {
            // Stores the count exactly as passed under "Part_" plus the numeric type, with the
            // count's string form as check data.
            String _key = "Part_" + (int)type;
            PlayerPrefs.SetInt(_key, count);
            CoreDataProtection.WriteCheckData(_key, count.ToString());
        }

        /// <summary>
        /// Сохранить просмотр запчастей
        /// </summary>
        public static void SaveIsPartNew(CoreDataShop.PartType type, bool isNew)
        {
            // Stores the inverse of isNew: a part that is no longer new is saved as viewed = 1, a
            // new one as 0.
            PlayerPrefs.SetInt("IsPartViewed_" + (int)type, Convert.ToInt32(!isNew));
        }

        /// <summary>
        /// Сохранить состояния звукового эффекта (вкл/выкл).
        /// </summary>
        public static void SaveSoundEffectState()
        {
            // On/off settings are stored as 1 or 0 through Convert.ToInt32(bool).
            PlayerPrefs.SetInt("SoundEffect", Convert.ToInt32(CoreDataOptions.soundEffectActive));
        }

        /// <summary>
        /// Сохранить состояния звукового музыки (вкл/выкл).
        /// </summary>
        public static void SaveSoundMusicState()
        {
            PlayerPrefs.SetInt("SoundMusic", Convert.ToInt32(CoreDataOptions.soundMusicActive));
        }

        /// <summary>
        /// Сохранить состояния видео записи (вкл/выкл).
        /// </summary>
        public static void SaveEveryplayRecordingState()
        {
            PlayerPrefs.SetInt("EveryplayRecording", Convert.ToInt32(CoreDataOptions.EveryplayEnable));
        }

        /// <summary>
        /// Сохранить информацию о новом купленном оборудовании
        /// </summary>
        public static void SavePurchasedEquipment()
        {
            // The check string joins the ids with no separator, e.g. ids 3 and 12 give "312".
            PlayerPrefsX.SetIntArray("PurchasedEquipment", CoreDataShop.ListPurchasedEquipmentId.ToArray());
            string str = string.Empty;
            foreach (int i in CoreDataShop.ListPurchasedEquipmentId)
            {
                str += i.ToString();
            }
            CoreDataProtection.WriteCheckData("PurchasedEquipment", str);
        }

        /// <summary>
        /// Применить новое оборудование.
        /// </summary>
        public static void SaveUseEquipment()
        {
            List<string> lstEquipmentPack = new List<string>();
            // Each active pack becomes "type:value" with the numeric pack type, e.g. type 2 with
            // value 5 gives "2:5".
            foreach (KeyValuePair<CoreDataShop.EquipmentPackType, int> pair in CoreDataShop.ActiveEquipmentPack)
            {
                lstEquipmentPack.Add(((int)pair.Key).ToString() + ":" + pair.Value);
            }
            PlayerPrefsX.SetStringArray("UseEquipment", lstEquipmentPack.ToArray());
        }

        /// <summary>
        /// Сохранить наличие новплю оборудования
        /// </summary>
        public static void SaveIsEquipmentNew(int equipmentId, bool isNew)
        {
            // Same inverted flag as SaveIsPartNew, keyed by equipment id.
            PlayerPrefs.SetInt("IsEquipmentViewed_" + equipmentId, Convert.ToInt32(!isNew));
        }

        /// <summary>
        /// Сохранить наличие игрового времени.
        /// </summary>
        public static void SaveGameStopwatch()
        {
            // Stored as the value's ToString text, so it must be parsed back from that format when
            // loading.
            PlayerPrefs.SetString("GameStopwatch", CoreData.MainData.TotalGameTime.ToString());
        }

        /// <summary>
        /// Сохранить количество запусков забегов.
        /// </summary>
        public static void SaveCountOfRace()
        {
            // Counters are copied from CoreData.MainData as plain ints with no check data.
            PlayerPrefs.SetInt("countOfRacing", CoreData.MainData.CountOfRacing);
        }

        /// <summary>
        /// Сохранить количество лунных заходов.
        /// </summary>
        public static void SaveTotalCountOfRace()
        {
            PlayerPrefs.SetInt("totalCountOfRace", CoreData.MainData.TotalRaceCount);
        }

        /// <summary>
        /// Сохранить количество просмотров прегейм-скрина просьбы отзыва.
        /// </summary>
        public static void SaveCountOfClosingRateMeSplash()
        {
            PlayerPrefs.SetInt("countOfClosingRateMeSplash", CoreData.MainData.CountOfClosingRateMeSplash);
        }

        /// <summary>
        /// Сохранить количество запусков игры.
        /// </summary>
        public static void SaveCountOfStartingGame()
        {
            PlayerPrefs.SetInt("countOfStartingGame", CoreData.MainData.CountOfStartingGame);
        }

        /// <summary>
        /// Сохранить дату первого запуска игры.
        /// </summary>
        public static void SaveFirstLaunchDate()
        {
            // The date is stored as text from ToString, so loading depends on parsing that same
            // format.
            PlayerPrefs.SetString("FirstLaunchDate", CoreData.MainData.FirstLaunchDate.ToString());
        }

        /// <summary>
        /// Сохранить последоватьность финиша. Используется для определения необходимости показа окна Rate me.
        /// </summary>
        public static void SaveSeqLocationFinish()
        {
            PlayerPrefs.SetInt("seqLocationFinish", CoreData.MainData.SeqLocationFinish);
        }

        /// <summary>
        /// Сохранить массу денег и монет купленных за реал
        /// </summary>
        public static void SaveSeqiAP()
        {
            PlayerPrefs.SetInt("SeqiAP", CoreData.MainData.SeqiAP);
        }

        /// <summary>
        /// Сохранить массу денег и монет купленных за реал
        /// </summary>
        public static void SaveMoneyiAP()
        {
            PlayerPrefs.SetInt("MoneyiAP", CoreData.MainData.MoneyiAP);
        }

        /// <summary>
        /// Сохранить информацию о построенных машинках.
        /// </summary>
        public static void SaveConstructedRovers()
        {
            // The constructed rover hashes list is written whole each time, replacing the previous
            // array.
            PlayerPrefsX.SetStringArray("ConstructedRovers", CoreData.MainData.constructedRoverHashes.ToArray());
        }

        /// <summary>
        /// Сохранение схемы запчастей из конструктора.
        /// </summary>
        public static void SaveConstructionZone()
        {
            // When the preloaded zone is clear the method returns, so the layout saved earlier
            // under "ConstructionZone" stays in place.
            if (CoreData.CarConstructor.PreloadedRoverZoneIsClear) return;
            List<string> roverZoneList = CoreData.CarConstructor.GetRoverZoneList();
            PlayerPrefsX.SetStringArray("ConstructionZone", roverZoneList.ToArray());
        }

        /// <summary>
        /// Сохранение схемы запчастей из конструктора.
        /// </summary>
        public static void SaveConstructionZone(string SlotKey)
        {
            // Same as the overload above, but the caller picks the PlayerPrefs key.
            if (CoreData.CarConstructor.PreloadedRoverZoneIsClear) return;
            List<string> roverZoneList = CoreData.CarConstructor.GetRoverZoneList();
            PlayerPrefsX.SetStringArray(SlotKey, roverZoneList.ToArray());
        }

        /// <summary>
        /// Сохранение кол-ва попыток для лунных миссий и лайфов меню лунных миссий
        /// </summary>
        public static void SaveMoonMissionsTotalCountOfTry()
        {
            // Stores ChallengeData.TotalCountOfTry as it stands, replacing the whole stored array.
            PlayerPrefsX.SetIntArray("DailyTotalCountOfTry", ChallengeData.TotalCountOfTry);
        }

        /// <summary>
        /// Сохранение кол-ва купленных лайфов в лунном меню
        /// </summary>
        public static void SaveMoonTodayLiveBoughtCount()
        {
            PlayerPrefs.SetInt("TodayLiveBoughtCount", ChallengeData.TodayLiveBoughtCount);
        }

        /// <summary>
        /// Сохранить новое состояние межпланетных миссий.
        /// </summary>
        public static void SaveChallengLevels(string key, ChallengeData.ChallengeStatus[] isLevelComplete)
        {
            // Each status is converted to its int value and the whole array is stored under the
            // caller's key.
            PlayerPrefsX.SetIntArray(key, Array.ConvertAll(isLevelComplete, ConvertChallengeStatusToInt));
        }

        /// <summary>
        /// Сохранить количество попыток для гоночного турнира
        /// </summary>
        public static void SaveTournamentLives()
        {
            PlayerPrefs.SetInt("TourneyAttempts", GameModeTournament.TourneyData.Attempts);
        }

        /// <summary>
        /// Сохранить текущее время.
        /// </summary>
        public static void SaveCurrentTime()
        {
            // The UTC time is always saved. The NTP-based time is saved only while NTP reports OK;
            // otherwise its key is deleted so an older value cannot be read later as current.
            PlayerPrefs.SetString("currentTimeState", System.DateTime.UtcNow.ToString());
            if (NTP.IsOk)
            {
                PlayerPrefs.SetString("LocalTimeWasValid", NTP.Instance.DateNow.ToString());
            }
            else
            {
                PlayerPrefs.DeleteKey("LocalTimeWasValid");
            }
        }

        /// <summary>
        /// Представить части машины строкой.
        /// </summary>
        private static String roverZoneToString()
        {
            // Walks the 5 by 10 PreloadedRoverZone grid row by row. Each cell becomes
            // "type:rotation|" using numeric enum values, an empty cell becomes "0:0|", and rows
            // are joined with "#". An all-empty row is "0:0|" ten times.
            List<string> roverZoneList = new List<string>();
            string str1;
            for (int index1 = 0; index1 < 5; ++index1)
            {
                str1 = string.Empty;
                for (int index2 = 0; index2 < 10; ++index2)
                {
                    if (CoreData.CarConstructor.PreloadedRoverZone[index1, index2] == null)
                    {
                        string str2 = str1;
                        str1 = str2 + 0 + ":" + 0 + "|";
                    }
                    else
                    {
                        string str2 = str1;
                        str1 = str2 + (int)CoreData.CarConstructor.PreloadedRoverZone[index1, index2].ObjectType + ":" + (int)CoreData.CarConstructor.PreloadedRoverZone[index1, index2].RotatePosition + "|";
                    }
                }
                roverZoneList.Add(str1);
            }
            return string.Join("#", roverZoneList.ToArray());
        }

        /// <summary>
        /// Looks for a child element whose "id" attribute parses as an int equal to levelId and
        /// sets the named attribute on the first match. With no match, it appends a new element
        /// named nameOfTag carrying both attributes. Every child needs a numeric "id" attribute for
        /// the scan to run.
        /// </summary>
        private static void saveAsAttribute(XElement container, string nameOfTag, int levelId, string nameOfAttribute, string value)
        {
            foreach (XElement xelement in container.Elements())
            {
                if (System.Convert.ToInt32(xelement.Attribute("id").Value) == levelId)
                {
                    xelement.Attribute((XName)nameOfAttribute).Value = value;
                    return;
                }
            }
            XElement content = new XElement((XName)nameOfTag, new object[2]
			{
				new XAttribute("id", levelId),
				new XAttribute((XName)nameOfAttribute, value)
			});
            container.Add((object)content);
        }

        public static void SaveDailyMission(int dailyMissionIndex)
        {
        }

        public static void SaveAsteroidMission(int asteroidMissionIndex, Dictionary<CoreDataShop.PartType, int> parts)
        {
        }

        /// <summary>
        /// Сохранить полученную квитанцию по сделанной сделке.
        /// </summary>
        /// <param name="receipt">
        /// Квитанция в виде строки.
        /// </param>
        public static void SaveReceipt(string receipt)
        {
            // Receipts are appended, never overwritten: the counter defaults to 0 and is
            // incremented before use, so the first receipt is stored as "TransactionReceipt_1",
            // the next as "_2", and so on.
            int receiptIndex = PlayerPrefs.GetInt("TransactionReceiptIndex", 0);
            ++receiptIndex;
            PlayerPrefs.SetString("TransactionReceipt_" + receiptIndex, receipt);
            PlayerPrefs.SetInt("TransactionReceiptIndex", receiptIndex);
        }

        /// <summary>
        /// Сохранить час последнего запуска задания.
        /// </summary>
        public static void SetLastJoinDateByEventName(string eventName)
        {
            // Uses local time and compares it with the date CoreDataLoader reports for this event.
            // Only a strictly later time is written, so the stored date never moves backwards,
            // e.g. after the device clock is set back.
            DateTime currentEventBeginningTime = DateTime.Now;
            DateTime lastEventBeginningTime = CoreDataLoader.GetLastJoinDateByEventName(eventName);
            if (currentEventBeginningTime.CompareTo(lastEventBeginningTime) <= 0) return;
            PlayerPrefs.SetString(PLAYERPREFS_SPECIAL_EVENT_LAST_JOIN_DATE + eventName, currentEventBeginningTime.ToString());
        }

        /// <summary>
        /// Сохранить текущие призы.
        /// </summary>
        public static void SetLootsByEventName(string eventName, Dictionary<string, bool> lootsID)
        {
            // Only the dictionary's keys are stored; the bool values are dropped.
            PlayerPrefsX.SetStringArray(PLAYERPREFS_SPECIAL_EVENT + eventName, lootsID.Keys.ToArray());
        }

        /// <summary>
        /// Запись выполненных специальных миссий.
        /// </summary>
        public static void SetCompletedEvent(string eventName)
        {
            // Adds the event to the in-memory list only once, then rewrites the whole stored list
            // from it.
            if (CoreData.CompletedSpecialEvents.Contains(eventName)) return;
            CoreData.CompletedSpecialEvents.Add(eventName);
            PlayerPrefsX.SetStringArray(PLAYERPREFS_SPECIAL_EVENTS, CoreData.CompletedSpecialEvents.ToArray());
        }

        /// <summary>
        /// Запись выполненных специальных миссий, о результатах которых уже было сообщено.
        /// </summary>
        public static void SetNotifiedSpecialEventOnStart(string eventName)
        {
            // Starts from the stored list returned by CoreDataLoader, appends the event if it is
            // absent and writes the list back; if it is already present, nothing is written.
            List<string> specNotifyEvents = CoreDataLoader.GetNotifiedSpecialEventsOnStart();
            if (specNotifyEvents.Contains(eventName)) return;
            specNotifyEvents.Add(eventName);
            PlayerPrefsX.SetStringArray(PLAYERPREFS_SPEC_EVENTS_BEGINNING_NOTIFY, specNotifyEvents.ToArray());
        }

        /// <summary>
        /// Запись данных трофея.
        /// </summary>
        public static void SetTrophyData(DataItem.TrophyData trData)
        {
            // A trophy record has a single entry, "1=" plus the numeric state, e.g. state 2 gives
            // "1=2", stored under "Trophy_" plus the trophy ID. The same string is the check
            // value, and the log line appears only when the dev menu flag is on.
            string[] _strParams = new string[]{
            keyTrophy1 + "=" + (int)trData.State
            };
            PlayerPrefsX.SetStringArray(PLAYERPREFS_KEY_TROPHY + trData.ID, _strParams);
            CoreDataProtection.WriteCheckData(PLAYERPREFS_KEY_TROPHY + trData.ID, ((object)_strParams[0]).ToString());
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataSaver.SetTrophyData : " + trData.Name + " success");
        }


        /// <summary>
        /// Запись данных трофея.
        /// </summary>
        public static void SetTrophyTaskData(DataItem.BaseTrophyTask trTskData)
        {
            // Same single-entry layout as SetTrophyData, keyed by "TrophyTask_" plus the task ID
            // cast to int.
            string[] _strParams = new string[]{
            keyTrophyTask1 + "=" + (int)trTskData.State
            };
            PlayerPrefsX.SetStringArray(PLAYERPREFS_KEY_TROPHY_TASK + ((int)trTskData.ID), _strParams);
            CoreDataProtection.WriteCheckData(PLAYERPREFS_KEY_TROPHY_TASK + ((int)trTskData.ID), ((object)_strParams[0]).ToString());
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataSaver.SetTrophyTaskData : " + trTskData.ID + " success");
        }

        public static void SetNotShowedTrophyTasks(List<CoreDataShop.TrophyTask> notShowedTasks)
        {
            // The check string joins the task ints with no separator, e.g. tasks 4 and 11 give
            // "411". The stored array comes from the same list through ConvertTroptyTaskToInt, so
            // both are built from one list in the same order.
            string _checkString = String.Empty;
            foreach (var item in notShowedTasks)
            {
                _checkString += (int)item;
            }
            PlayerPrefsX.SetIntArray(PLAYERPREFS_KEY_TROPHY_TASK_NOT_SHOWED, Array.ConvertAll(notShowedTasks.ToArray(), ConvertTroptyTaskToInt));
            CoreDataProtection.WriteCheckData(PLAYERPREFS_KEY_TROPHY_TASK_NOT_SHOWED, _checkString);
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataSaver.SetTrophyTasks : success");
        }
    }
}
