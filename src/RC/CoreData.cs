/*
 * Holds game-wide static state: reward tuning values, the level table, special-event status, the
 * spin count, the game state and mode, the rover construction grids and session counters. Several
 * values are read lazily from PlayerPrefs and written back at once. Other setters store the new
 * value and then call CoreDataSaver, or raise a static event so listeners can refresh.
 * FindSpecialEvent compares the NTP clock with each shop special event's time window and with the
 * names saved on the last run, then tells each event its status. Rover grids are 5 rows by 10
 * columns and are hashed or serialized row by row.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using RC.Currency;
using RC.DataItem;
using RC.Level;
using RC.UI;
using UnityEngine;

namespace RC
{
	public class CoreData
	{
		public const string APP_VERSION = "1.40";

		public const int INT_APP_VERSION = 140;

		public const int ANDR_INT_APP_VERSION = 140000;

		private const int SPINS_AVAILABLE_IS_NOT_INIT = int.MinValue;

		public static string BAMBOO_BUILD_NUMBER = string.Empty;

		public static int RATE_ME_CLOSING_LIMIT = 3;

		public static int RATE_ME_COUNT = 8;

		public static int REFUEL_COEF = 30;

		public static int CRYSTAL_COINS_COEF = 40;

		public static int HELPSHIFT_INFO_COUNT = 10;

		public static int GAME_COINS_FOR_VIDEO_COEF = 50;

		public static int GAME_COINS_FOR_VIDEO_ROUNDER = 50;

		public static int GAME_COINS_FOR_VIDEO = 100;

		public static int GAME_COINS_FOR_VIDEO_ADD = 25;

		public static int GAME_COINS_FOR_VIDEO_CAP = 300;

		public static int GAME_COINS_FOR_VIDEO_MIN = 100;

		public static int GAME_CRYSTALS_FOR_VIDEO_MIN = 1;

		public static int COINS_TO_CRYSTAL_COEF = 125;

		public static float COINS_XP_COEF = 0.05f;

		public static Dictionary<int, LevelData> AllLevel = new Dictionary<int, LevelData>();

		public static List<BaseLoot.LootType> AllLootType = new List<BaseLoot.LootType>
		{
			BaseLoot.LootType.Battary,
			BaseLoot.LootType.DropBox,
			BaseLoot.LootType.Money01,
			BaseLoot.LootType.Money03,
			BaseLoot.LootType.Money05
		};

		public static List<string> CompletedSpecialEvents = new List<string>();

		private static List<string> activeSpecialEventsCache = null;

		/// <summary>
		/// On the first read ever, the current UTC ticks are saved as a string under
		/// "InstallDataTime". Later reads parse that string back, so the value is fixed at the
		/// first access of this property.
		/// </summary>
		public static System.DateTime InstallData
		{
			get
			{
				if (!PlayerPrefs.HasKey("InstallDataTime"))
				{
					PlayerPrefs.SetString("InstallDataTime", DateTime.UtcNow.Ticks.ToString());
				}
				return new DateTime((long)Convert.ToUInt64(PlayerPrefs.GetString("InstallDataTime")));
			}
		}

		public static TimeSpan TimeAfterInstall
		{
			get
			{
				DateTime dateTime = DateTime.UtcNow;
				// Math.Abs keeps the span non-negative even if the device clock is now earlier
				// than the stored time.
				return new TimeSpan(Math.Abs(dateTime.Ticks - InstallData.Ticks));
			}
		}

		/// <summary>
		/// Returns 0 for currencies other than COINS and CRYSTALS. For COINS the scaled reward is
		/// at least 100. Exactly 100 stays 100, and other values are rounded up to the next
		/// multiple of 50 by (bonus / 50 + 1) * 50; for example, 130 gives (2 + 1) * 50 = 150. For
		/// CRYSTALS the scaled reward is divided by 125 and rounded up when the remainder is above
		/// 62. For example, 300 gives 2 with remainder 50, so 2, and 320 gives 2 with remainder 70,
		/// so 3. The result is never below 1.
		/// </summary>
		public static int GetVideoViewBonus(CurrencyType currency)
		{
			float scaledCoins = 0f;
			int bonus = 0;
			switch (currency)
			{
			case CurrencyType.COINS:
				scaledCoins = Mathf.Max(CurrentLevel.Coin * CoreDataSocial.GameCoinsRewardvideoCoef, GAME_COINS_FOR_VIDEO);
				bonus = (int)scaledCoins;
				if (scaledCoins != GAME_COINS_FOR_VIDEO || scaledCoins % GAME_COINS_FOR_VIDEO_ROUNDER > 0f)
				{
					bonus = (bonus / GAME_COINS_FOR_VIDEO_ROUNDER + 1) * GAME_COINS_FOR_VIDEO_ROUNDER;
				}
				break;
			case CurrencyType.CRYSTALS:
			{
				scaledCoins = CurrentLevel.Coin * CoreDataSocial.GameCoinsRewardvideoCoef;
				bonus = (int)scaledCoins / COINS_TO_CRYSTAL_COEF;
				float remainder = scaledCoins % COINS_TO_CRYSTAL_COEF;
				if (remainder > COINS_TO_CRYSTAL_COEF / 2)
				{
					bonus++;
				}
				bonus = Mathf.Max(bonus, GAME_CRYSTALS_FOR_VIDEO_MIN);
				break;
			}
			}
			// Doubling happens after rounding and the minimum, so a 150 coin bonus becomes 300
			// while an ad-targeted DoubleCount game event is active.
			if (GameEventsData.SomeGameEventIsActive)
			{
				GameEvent activeGameEvent = GameEventsData.ActiveGameEvent;
				if (activeGameEvent.CurrentEventTarget == GameEvent.EventTarget.Ad && activeGameEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
				{
					bonus *= 2;
				}
			}
			return bonus;
		}

		/// <summary>
		/// The first read creates an empty list and lets FindSpecialEvent fill that same list.
		/// Assigning null makes the next read run the search again.
		/// </summary>
		public static List<string> ActiveSpecialEvents
		{
			get
			{
				if (activeSpecialEventsCache == null)
				{
					activeSpecialEventsCache = new List<string>();
					FindSpecialEvent();
				}
				return activeSpecialEventsCache;
			}
			set
			{
				activeSpecialEventsCache = value;
			}
		}

		/// <summary>
		/// A name in CompletedSpecialEvents counts as inactive even while it is still in the active
		/// list.
		/// </summary>
		public static bool EventActive(string eventName)
		{
			return ActiveSpecialEvents.Contains(eventName) && !CompletedSpecialEvents.Contains(eventName);
		}

		public static bool EventCompleted(string eventName)
		{
			return CompletedSpecialEvents.Contains(eventName);
		}

		/// <summary>
		/// Rebuilds the active list in place. spText holds the names saved on the previous run;
		/// list collects the names to save for the next run.
		/// </summary>
		public static void FindSpecialEvent()
		{
			DateTime now = NTP.Instance.DateNow;
			// The cache list is created here if missing; it is cleared and
			// refilled in place, so callers holding the list see the new contents.
			List<string> activeSpecialEvents = activeSpecialEventsCache ?? (activeSpecialEventsCache = new List<string>());
			List<string> list = new List<string>();
			List<string> spText = new List<string>();
			activeSpecialEvents.Clear();
			spText.AddRange(PlayerPrefsX.GetStringArray("ActiveSpecialEventNames"));
			// Without a good NTP time, no time windows are checked. Only events that were saved as
			// active last time are marked active. The method returns before the saved array is
			// written, so it keeps its old contents.
			if (!NTP.IsOk)
			{
				foreach (SpecialEventItem specialEvent in CoreDataShop.SpecialEvents)
				{
					if (spText.Contains(specialEvent.EventName))
					{
						activeSpecialEvents.Add(specialEvent.EventName);
						specialEvent.EventIsActive(true);
					}
				}
				return;
			}
			// Each event gets exactly one status: completed, not yet started, just ended, or
			// active. wasActive tells the event whether it was already active on the previous run.
			foreach (SpecialEventItem item in CoreDataShop.SpecialEvents)
			{
				if (CompletedSpecialEvents.Contains(item.EventName))
				{
					if (SplashDevMenu.isLogDebugInfo)
					{
						Debug.Log("(88a44-2) CoreData.FindSpecialEvent : " + item.EventName + " is already over");
					}
					item.EventHasAlreadyPassed();
				}
				else if (now < item.StartTime)
				{
					if (SplashDevMenu.isLogDebugInfo)
					{
						Debug.Log("(88a44-2) CoreData.FindSpecialEvent : " + item.EventName + " has not yet begun");
					}
					item.EventIsNotEvenStarted();
				}
				else
				{
					// An event past its end time gets EventJustEnded and then
					// EventHasAlreadyPassed. It is left out of list, so it is not saved as active
					// for the next run.
					if (now > item.EndTime)
					{
						bool wasActive = spText.Contains(item.EventName);
						if (SplashDevMenu.isLogDebugInfo)
						{
							Debug.Log("(88a44-2) CoreData.FindSpecialEvent : " + item.EventName + " is completing. wasActive : " + wasActive);
						}
						item.EventJustEnded(wasActive);
						item.EventHasAlreadyPassed();
						continue;
					}
					// The Contains check means an event name that appears twice in the shop list
					// is added and notified only once.
					if (!activeSpecialEvents.Contains(item.EventName))
					{
						bool wasActive = spText.Contains(item.EventName);
						if (SplashDevMenu.isLogDebugInfo)
						{
							Debug.Log("(88a44-2) CoreData.FindSpecialEvent : " + item.EventName + " is active. wasActive : " + wasActive);
						}
						activeSpecialEvents.Add(item.EventName);
						list.Add(item.EventName);
						item.EventIsActive(wasActive);
					}
				}
			}
			// This logs the names loaded from the previous run, not the set just computed.
			Debug.LogFormat("(88a44-3) CoreData.FindSpecialEvent : activeSpecialEventNames : [{0}]", string.Join(",", spText.ToArray()));
			PlayerPrefsX.SetStringArray("ActiveSpecialEventNames", list.ToArray());
		}

		/// <summary>
		/// int.MinValue means "not loaded yet", the same value as SPINS_AVAILABLE_IS_NOT_INIT. The
		/// setter clamps negatives to 0, so it can never put the cache back into this state.
		/// </summary>
		private static int spinsAvailableCache = int.MinValue;

		public static Action OnSpinsAvailableChanged = delegate
		{
		};

		/// <summary>
		/// The first read loads "SpinsRemains" (0 if absent) and raises OnSpinsAvailableChanged.
		/// Each write clamps the value to at least 0, saves PlayerPrefs at once and raises the
		/// event.
		/// </summary>
		public static int SpinsAvailable
		{
			get
			{
				if (spinsAvailableCache == int.MinValue)
				{
					spinsAvailableCache = PlayerPrefs.GetInt("SpinsRemains", 0);
					OnSpinsAvailableChanged();
					if (SplashDevMenu.isLogDebugInfo)
					{
						Debug.Log("CoreData.SpinsAvailable : Get spinsAvailableCache = " + spinsAvailableCache);
					}
				}
				return spinsAvailableCache;
			}
			set
			{
				spinsAvailableCache = value;
				if (spinsAvailableCache < 0)
				{
					spinsAvailableCache = 0;
				}
				PlayerPrefs.SetInt("SpinsRemains", spinsAvailableCache);
				PlayerPrefs.Save();
				OnSpinsAvailableChanged();
				if (SplashDevMenu.isLogDebugInfo)
				{
					Debug.Log("CoreData.SpinsAvailable : Set spinsAvailableCache = " + spinsAvailableCache);
				}
			}
		}

		public static EventHandler GameStateChanged = delegate
		{
		};

		private static GameState gameStateCache = GameState.none;

		public static GameState gameState
		{
			get
			{
				return gameStateCache;
			}
			set
			{
				// Ignored changes: setting the current value again; pilotDown or criticalAltitude
				// to fuelEmpty; finish to any of the three failure states; any failure state to
				// pause or finish; restart to any failure state. For example, while in fuelEmpty,
				// a request for pause is dropped, and lastGameState and the event are left
				// unchanged.
				if (gameStateCache == value || (gameStateCache == GameState.pilotDown && value == GameState.fuelEmpty) || (gameStateCache == GameState.criticalAltitude && value == GameState.fuelEmpty) || (gameStateCache == GameState.finish && (value == GameState.fuelEmpty || value == GameState.criticalAltitude || value == GameState.pilotDown)) || ((gameStateCache == GameState.fuelEmpty || gameStateCache == GameState.criticalAltitude || gameStateCache == GameState.pilotDown) && value == GameState.pause) || ((gameStateCache == GameState.fuelEmpty || gameStateCache == GameState.criticalAltitude || gameStateCache == GameState.pilotDown) && value == GameState.finish) || (gameStateCache == GameState.restart && (value == GameState.fuelEmpty || value == GameState.criticalAltitude || value == GameState.pilotDown)))
				{
					return;
				}
				if (SplashDevMenu.isLogDebugInfo)
				{
					Debug.Log("CoreData.gameState : -< GameState: " + value + " >- ");
				}
				// lastGameState is written before the cache changes, so GameStateChanged handlers
				// can read both the old and the new state.
				lastGameState = gameStateCache;
				gameStateCache = value;
				GameStateChanged(null, EventArgs.Empty);
			}
		}

		public static GameState lastGameState = GameState.none;

		/// <summary>
		/// The GameState values are single bits, so callers can OR several together; pause | finish
		/// returns true when the state is either one. Passing none always returns false.
		/// </summary>
		public static bool IsGameStateOneOfThese(GameState state)
		{
			return (gameStateCache & state) != 0;
		}

		public static bool CanPlayChallenge = true;

		/// <summary>
		/// The mode objects are created once and shared. get returns null for ids with no entry,
		/// namely Dev and GTournament.
		/// </summary>
		public class GameModes
		{
			public static GameMode None = new GameMode();

			public static GameModeNormal Normal = new GameModeNormal();

			public static GameModeChallenges Moon = new GameModeChallenges();

			public static GameModeSpecialEvent SpecialEvent = new GameModeSpecialEvent();

			public static GameModeTournament Tournament = new GameModeTournament();

			public static GameModeDailyChallenges DailyChallenges = new GameModeDailyChallenges();

			public GameModes()
			{
			}

			private static Dictionary<GameModeId, GameMode> gameModeIdToObject = new Dictionary<GameModeId, GameMode>
			{
				{
					GameModeId.None,
					None
				},
				{
					GameModeId.Normal,
					Normal
				},
				{
					GameModeId.SpecialEvent,
					SpecialEvent
				},
				{
					GameModeId.Moon,
					Moon
				},
				{
					GameModeId.Tournament,
					Tournament
				},
				{
					GameModeId.Dailychallenge,
					DailyChallenges
				}
			};

			public static GameMode get(GameModeId id)
			{
				if (gameModeIdToObject.ContainsKey(id))
				{
					return gameModeIdToObject[id];
				}
				return null;
			}
		}

		private static GameMode gameModeCache = GameModes.None;

		public static GameMode gameMode
		{
			get
			{
				return gameModeCache;
			}
			// Null is accepted. OnEnable runs on every non-null assignment, even when the same
			// mode is assigned again.
			set
			{
				if (SplashDevMenu.isLogDebugInfo)
				{
					Debug.Log("CoreData.gameMode :-< GameMode: " + ((value != null) ? value.Id.ToString() : "null") + " >- ");
				}
				gameModeCache = value;
				if (gameModeCache != null)
				{
					gameModeCache.OnEnable();
				}
			}
		}

		/// <summary>
		/// Each value is a distinct power of two so that IsGameStateOneOfThese can test combined
		/// masks.
		/// </summary>
		public enum GameState
		{
			none = 0,
			mainMenu = 1,
			carBuild = 2,
			startGame = 4,
			gameRuning = 8,
			pause = 0x10,
			pilotDown = 0x20,
			fuelEmpty = 0x40,
			restart = 0x80,
			restartFromCheckpoint = 0x100,
			criticalAltitude = 0x200,
			finish = 0x400,
			returnToGame = 0x800,
			timeIsOwer = 0x1000,
			startLoadingMenu = 0x2000,
			roverBuilderMenu = 0x4000
		}

		public enum PartSide
		{
			left = 0,
			right = 1,
			top = 2,
			bottom = 3
		}

		public enum GameModeId
		{
			None = 0,
			Normal = 1,
			Dev = 2,
			SpecialEvent = 3,
			Tournament = 4,
			GTournament = 5,
			Moon = 6,
			Dailychallenge = 7
		}

		public class CarConstructor
		{
			public class PartShortInfo
			{
				public float RotatePosition;

				public CoreDataShop.PartType ObjectType = CoreDataShop.PartType.Locked;

				public PartShortInfo(CoreDataShop.PartType objectType, float rotatePosition)
				{
					ObjectType = objectType;
					RotatePosition = rotatePosition;
				}
			}

			public const int CoustructionZoneWidth = 10;

			public const int CoustructionZoneHeight = 5;

			/// <summary>
			/// Grids are indexed [row, column]: 5 rows by 10 columns, matching
			/// CoustructionZoneHeight and CoustructionZoneWidth.
			/// </summary>
			public static PartShortInfo[,] ConstructionZone = new PartShortInfo[5, 10];

			public static PartShortInfo[,] PreloadedRoverZone = new PartShortInfo[5, 10];

			private static bool preloadedRoverZoneIsClearCache = true;

			private static bool dailyRoverZoneIsClearCache = true;

			public CarConstructor()
			{
			}

			public static bool PreloadedRoverZoneIsClear
			{
				get
				{
					return preloadedRoverZoneIsClearCache;
				}
				// Assigning true replaces ConstructionZone with a new empty grid, even if the flag
				// was already true.
				set
				{
					if (value)
					{
						ConstructionZone = new PartShortInfo[5, 10];
					}
					if (preloadedRoverZoneIsClearCache != value)
					{
						preloadedRoverZoneIsClearCache = value;
					}
				}
			}

			public static bool DailyRoverZoneIsClear
			{
				get
				{
					return dailyRoverZoneIsClearCache;
				}
				// Assigning true replaces PreloadedRoverZone with a new empty grid, even if the
				// flag was already true.
				set
				{
					if (value)
					{
						PreloadedRoverZone = new PartShortInfo[5, 10];
					}
					if (dailyRoverZoneIsClearCache != value)
					{
						dailyRoverZoneIsClearCache = value;
					}
				}
			}

			/// <summary>
			/// Each cell becomes "type:rotation;" and each row ends with "|". Null cells and type-0
			/// cells are written as 0:0, so empty cells hash the same whatever their rotation.
			/// Rotation is truncated to an int, so 90.7 and 90 give the same text. The loops use
			/// the grid's own dimensions, so any size works.
			/// </summary>
			public static string GetConstructionZoneHash(PartShortInfo[,] zone)
			{
				string text = string.Empty;
				for (int i = 0; i < zone.GetLength(0); i++)
				{
					for (int j = 0; j < zone.GetLength(1); j++)
					{
						int partType = ((zone[i, j] != null) ? ((int)zone[i, j].ObjectType) : 0);
						int rotation = ((zone[i, j] == null || partType == 0) ? 0 : ((int)zone[i, j].RotatePosition));
						text = text + partType + ":" + rotation + ";";
					}
					text += "|";
				}
				return CryptUtility.Md5Sum(text);
			}

			/// <summary>
			/// Always reads ConstructionZone with fixed 5 by 10 bounds. Unlike the hash, a type-0
			/// cell keeps its rotation here. A row with a type 3 part rotated 90 in column 0 starts
			/// with "3:90|0:0|".
			/// </summary>
			public static List<string> GetRoverZoneList()
			{
				List<string> list = new List<string>();
				for (int i = 0; i < 5; i++)
				{
					string text = string.Empty;
					for (int j = 0; j < 10; j++)
					{
						int partType = ((ConstructionZone[i, j] != null) ? ((int)ConstructionZone[i, j].ObjectType) : 0);
						int rotation = ((ConstructionZone[i, j] != null) ? ((int)ConstructionZone[i, j].RotatePosition) : 0);
						text = text + partType + ":" + rotation + "|";
					}
					list.Add(text);
				}
				return list;
			}

			/// <summary>
			/// Produces a JSON array of five row strings.
			/// </summary>
			public static string GetRoveZoneString()
			{
				string result = string.Empty;
				List<string> o = GetRoverZoneList();
				result = Json.Serialize(o);
				return result;
			}
		}

		public class MainData
		{
			private enum GUIControlType
			{
				hyro,
				all,
				button
			}

			private static GUIControlType ControlType;

			public static string DeviceID = string.Empty;

			public static int CountOfRaceInCurrentSession = 0;

			private static TimeSpan totalGameTime = default(TimeSpan);

			/// <summary>
			/// The stored base is added to the elapsed seconds of the "GameStopwatch" stopwatch.
			/// The setter registers that stopwatch before it stores the base.
			/// </summary>
			public static TimeSpan TotalGameTime
			{
				get
				{
					return totalGameTime + TimeSpan.FromSeconds(GlobalTimeCounter.GetTimeOfStopwatch("GameStopwatch"));
				}
				set
				{
					GlobalTimeCounter.AddStopwatch("GameStopwatch");
					totalGameTime = value;
				}
			}

			public static List<string> constructedRoverHashes = new List<string>();

			public static int GetCountOfDifferentRovers
			{
				get
				{
					return constructedRoverHashes.Count;
				}
			}

			/// <summary>
			/// Rovers are compared by grid hash, so the same layout built twice counts once in
			/// GetCountOfDifferentRovers.
			/// </summary>
			public static void AddUniqueRover(CarConstructor.PartShortInfo[,] newRover)
			{
				string item = CarConstructor.GetConstructionZoneHash(newRover);
				if (!constructedRoverHashes.Contains(item))
				{
					constructedRoverHashes.Add(item);
				}
			}

			private static int countOfStartingGameCache = 0;

			public static int CountOfStartingGame
			{
				get
				{
					return countOfStartingGameCache;
				}
				// The cache is updated before CoreDataSaver is called. The counter setters below
				// follow the same order.
				set
				{
					countOfStartingGameCache = value;
					CoreDataSaver.SaveCountOfStartingGame();
				}
			}

			/// <summary>
			/// Recomputed on every read by summing TotalFinishLevelCount over AllLevel; the result
			/// is 0 when no levels are loaded.
			/// </summary>
			public static int CountOfFinishingLevels
			{
				get
				{
					int total = 0;
					foreach (KeyValuePair<int, LevelData> item in CoreData.AllLevel)
					{
						total += item.Value.TotalFinishLevelCount;
					}
					return total;
				}
			}

			private static int countOfRacingCache = 0;

			public static int CountOfRacing
			{
				get
				{
					return countOfRacingCache;
				}
				set
				{
					countOfRacingCache = value;
					CoreDataSaver.SaveCountOfRace();
				}
			}

			private static int countOfClosingRateMeSplash = 0;

			public static int CountOfClosingRateMeSplash
			{
				get
				{
					return countOfClosingRateMeSplash;
				}
				set
				{
					countOfClosingRateMeSplash = value;
					CoreDataSaver.SaveCountOfClosingRateMeSplash();
				}
			}

			private static int totalRaceCountCache = 0;

			public static int TotalRaceCount
			{
				get
				{
					return totalRaceCountCache;
				}
				set
				{
					totalRaceCountCache = value;
					CoreDataSaver.SaveTotalCountOfRace();
				}
			}

			private static DateTime firstLaunchDate = DateTime.MinValue;

			public static DateTime FirstLaunchDate
			{
				get
				{
					return firstLaunchDate;
				}
				// Saves only when the date actually changes.
				set
				{
					if (!firstLaunchDate.Equals(value))
					{
						firstLaunchDate = value;
						CoreDataSaver.SaveFirstLaunchDate();
					}
				}
			}

			private static int seqLocationFinishCache = 0;

			public static int SeqLocationFinish
			{
				get
				{
					return seqLocationFinishCache;
				}
				set
				{
					seqLocationFinishCache = value;
					CoreDataSaver.SaveSeqLocationFinish();
				}
			}

			private static int seqiAPCache = 0;

			public static int SeqiAP
			{
				get
				{
					return seqiAPCache;
				}
				set
				{
					seqiAPCache = value;
					CoreDataSaver.SaveSeqiAP();
				}
			}

			private static int moneyiAPCache = 0;

			public static int MoneyiAP
			{
				get
				{
					return moneyiAPCache;
				}
				set
				{
					moneyiAPCache = value;
					CoreDataSaver.SaveMoneyiAP();
				}
			}

			public static EventHandler MileageWasChanged = delegate
			{
			};

			private static float mileageCache = 0f;

			/// <summary>
			/// Read-only; it changes only through SetMileage, which clamps negative input to 0 and
			/// stores the int as a float.
			/// </summary>
			public static float Mileage
			{
				get
				{
					return mileageCache;
				}
			}

			public static void SetMileage(int mileage, object sender = null)
			{
				// The new value is stored before the event is raised, so handlers reading Mileage
				// see the new value.
				mileageCache = ((mileage >= 0) ? mileage : 0);
				MileageWasChanged(sender, EventArgs.Empty);
			}
		}

		private static LevelParam currentLevel;

		/// <summary>
		/// Reads never return null, because a default LevelParam is created when the field is
		/// empty. CurrentLevelIsNull checks the field without creating one.
		/// </summary>
		public static LevelParam CurrentLevel
		{
			get
			{
				if (currentLevel == null)
				{
					currentLevel = new LevelParam();
				}
				return currentLevel;
			}
			set
			{
				currentLevel = value;
			}
		}

		public static bool CurrentLevelIsNull()
		{
			return currentLevel == null;
		}
	}
}
