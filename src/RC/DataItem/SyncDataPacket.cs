/*
 * Holds one snapshot of player progress for syncing and converts it to and from a flat JSON object
 * keyed by the string constants below. Three constructors fill it. The first takes only the
 * identity strings and zeroes or empties everything else. The second takes every value from the
 * caller. The third parses a JSON string key by key through JSONExtention and the CoreDataSync
 * converters. ToJSon goes the other way: it builds a dictionary in generateDictSyncData and
 * serialises it with MiniJSON.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MiniJSON;
using RC.UI;

namespace RC.DataItem
{
	public class SyncDataPacket
	{
		public string GVer;
		public string GCUserID;
		public string GCUserName;
		public string DeviceID;
		/// <summary>
		/// The JSON constructor resets LastSyncId to 0 whenever parsing throws, and the first
		/// constructor also sets it to 0, so a zero id covers both a fresh packet and one whose
		/// parse stopped part-way.
		/// </summary>
		public string LastSyncData;
		public ulong LastSyncId;

		public string Language;
		public string Country;
		public string IDFA;
		public string PushToken;

		public int UserLevel;

		public int UserExperience;
		public int UserExperienceTotal;
		public ulong TotalGameTime;

		public int Tutorial1;
		public int Tutorial2;
		public int GarageBuyed1;
		public int GarageBuyed2;
		public int GarageBuyed3;
		public int SeqiAP;

		public int CountOfStartingGame;
		public int TotalRaceCount;
		public int MoneyiAPCount;
		public int WereGivenSpin;
		public int OldTournamentRecord;

		/// <summary>
		/// Nested maps are kept as untyped Dictionary&lt;string, object&gt; so Json.Serialize can
		/// write them directly. On reading, a map is accepted only if the value under its key is
		/// already a Dictionary&lt;String, object&gt;.
		/// </summary>
		public Dictionary<string, object> AllLevelSyncData = new Dictionary<string, object>();
		public Dictionary<string, object> AllPartsSyncData = new Dictionary<string, object>();
		public Dictionary<string, object> CurrencySyncData = new Dictionary<string, object>();

		public Dictionary<string, object> TrophySyncData = new Dictionary<string, object>();
		public Dictionary<string, object> TrophyTaskSyncData = new Dictionary<string, object>();

		/// <summary>
		/// The lists start empty rather than null, so a packet that is never filled still has
		/// usable collections.
		/// </summary>
		public List<string> CompletedSpecialEvents = new List<string>();
		public List<int> AllPurchasedItemsData = new List<int>();
		public List<int> AllViewedItemsData = new List<int>();

		public List<int> DailyTotalCountOfTry = new List<int>();
		public List<int> DailyIndex = new List<int>();
		public List<int> MoonLevelStatus = new List<int>();
		public List<int> XmasLevelStatus = new List<int>();

		#region key values

		/// <summary>
		/// These constants are shared by generateDictSyncData and the JSON constructor. Changing a
		/// string here changes the wire format in both directions, and data written with the old
		/// text would no longer be read back into that field.
		/// </summary>
		public const string service_GVerKey = "service_GVer";
		public const string service_GCUserIDKey = "service_GCUserID";
		public const string service_GCUserNameKey = "service_GCUserName";
		public const string service_DeviceIDKey = "service_DeviceID";
		public const string service_lastSyncData = "service_lastSyncData";
		public const string service_lastSyncId = "service_lastSyncId";
		public const string service_language = "service_language";
		public const string service_country = "service_country";
		public const string service_IDFA = "service_IDFA";
		public const string service_PushToken = "service_PushToken";
		public const string repmax_LastSyncTime = "repmax_lastSyncTime";
		public const string acc_UserExperience = "acc_UserExperience";
		public const string acc_UserExperienceTotal = "acc_UserExperienceTotal";
		public const string repmax_UserLevel = "repmax_UserLevel";

		public const string acc_TotalGameTime = "acc_TotalGameTime";

		public const string acc_DailyTotalCountOfTry = "acc_DailyTotalCountOfTry";
		/// <summary>
		/// The stored data uses the string value, not the constant name, so this text must stay
		/// exactly as written for saved packets to keep matching.
		/// </summary>
		public const string repmax_MoonLevelStatus = "repmax_MoonLevelStatis";
		public const string repmax_XmasLevelStatus = "repmax_XmasLevelStatus";

		public const string acc_MoneyiAPCount = "acc_MoneyiAPCount";

		public const string repmax_DailyIndexKey = "repmax_DailyIndex";


		//tutorial status transporting keys
		public const string repmax_Tutorial1 = "repmax_Tutorial1";
		public const string repmax_Tutorial2 = "repmax_Tutorial2";
		public const string repmax_GarageBuyed1 = "repmax_GarageBuyed1";
		public const string repmax_GarageBuyed2 = "repmax_GarageBuyed2";
		public const string repmax_GarageBuyed3 = "repmax_GarageBuyed3";
		public const string repmax_SeqiAPKey = "repmax_SeqiAP";
		public const string repmax_WereGivenSpin = "repmax_WereGivenSpin";
		public const string repold_OldTournamentRecord = "repold_OldTournamentRecord";

		public const string acc_countOfStartingGameKey = "acc_countOfStartingGame";
		public const string acc_totalCountOfRaceKey = "acc_totalCountOfRace";

		public const string acc_AllLevelsKey = "acc_AllLevels";
		public const string ignore_LevelIdKey = "LevelId";
		public const string repmax_RecordMileageKey = "repmax_RecordMileage";
		public const string repmax_RecordFlightTimeKey = "repmax_RecordFlightTime";
		/// <summary>
		/// This has the same text as repmax_UserLevel, so both constants address the same JSON
		/// entry.
		/// </summary>
		public const string repmax_UserLevelKey = "repmax_UserLevel";
		public const string repmax_PurchasedKey = "repmax_Purchased";
		public const string repmax_UnlockedKey = "repmax_UnlockedKey";
		public const string repold_MaxLenghtKey = "repold_MaxLenght";
		public const string acc_CountOfTryKey = "acc_CountOfTryKey";
		public const string repmax_WasCompleteKey = "repmax_WasComplete";

		public const string unique_RecordTimePointsKey = "unique_RecordTimePoints";

		public const string acc_TotalRaceStarts = "acc_TotalRaceStarts";
		public const string acc_TotalDeathsByGazoline = "acc_TotalDeathsByGazoline";
		public const string acc_TotalDeathsByPilotDown = "acc_TotalDeathsByPilotDown";
		public const string acc_TotalPartsWereBrake = "acc_TotalPartsWereBrake";
		public const string acc_TotalFinishLevelCount = "acc_TotalFinishLevelCount";
		public const string acc_TotalCoinsCollected = "acc_TotalCoinsCollected";
		public const string acc_TotalJerrycansCollected = "acc_TotalJerrycansCollected";
		public const string acc_TotalFlyTime = "acc_TotalFlyTime";
		public const string acc_TotalDistanceTravelled = "acc_TotalDistanceTravelled";
		public const string acc_TotalDeliveredSkullFrame = "acc_TotalDeliveredSkullFrame";

		public const string acc_PartNKey = "acc_PartN";
		public const string repmax_countKey = "repmax_count";
		public const string repmax_levelKey = "repmax_level";
		public const string repmax_isViewedKey = "repmax_isViewed";

		public const string CurrencyKey = "Currency";
		public const string acc_coinsKey = "acc_coins";
		public const string acc_tokensKey = "acc_tokens";

		public const string set_SpecialEventsKey = "set_SpecialEvents";
		public const string set_PurchasedEquipmentKey = "set_PurchasedEquipment";
		public const string set_IsEquipmentViewedKey = "set_IsEquipmentViewed";

		public const string acc_key = "acc_";
		public const string repmax_key = "repmax_key";

		public const string acc_TrophyNKey = "acc_TrophyN";
		public const string acc_TrophyTaskNKey = "acc_TrophyTaskN";

		#endregion key values

		/// <summary>
		/// Starts a packet with only the identity set. Every other string becomes empty, every
		/// number becomes 0, and the listed collections are replaced with new empty instances.
		/// DailyIndex keeps the empty list from its initialiser.
		/// </summary>
		public SyncDataPacket(string GVer, string GCUserID, string GCUserName, string DeviceID)
		{
			this.GVer = GVer;
			this.GCUserID = GCUserID;
			this.GCUserName = GCUserName;
			this.DeviceID = DeviceID;

			LastSyncData = string.Empty;
			LastSyncId = 0;
			Language = string.Empty;
			Country = string.Empty;
			IDFA = string.Empty;
			PushToken = string.Empty;

			UserLevel = 0;
			UserExperience = 0;
			UserExperienceTotal = 0;
			TotalGameTime = 0;

			Tutorial1 = 0;
			Tutorial2 = 0;
			GarageBuyed1 = 0;
			GarageBuyed2 = 0;
			GarageBuyed3 = 0;
			SeqiAP = 0;

			CountOfStartingGame = 0;
			TotalRaceCount = 0;
			MoneyiAPCount = 0;
			WereGivenSpin = 0;
			OldTournamentRecord = 0;

			AllLevelSyncData = new Dictionary<string, object>();
			AllPartsSyncData = new Dictionary<string, object>();
			CurrencySyncData = new Dictionary<string, object>();
			TrophySyncData = new Dictionary<string, object>();
			TrophyTaskSyncData = new Dictionary<string, object>();

			CompletedSpecialEvents = new List<string>();
			AllPurchasedItemsData = new List<int>();
			AllViewedItemsData = new List<int>();

			DailyTotalCountOfTry = new List<int>();
			MoonLevelStatus = new List<int>();
			XmasLevelStatus = new List<int>();
		}

		/// <summary>
		/// Copies every argument as given, including nulls. Collections are stored by reference,
		/// not copied, so later changes made by the caller show up in the packet and in its JSON.
		/// The three user-level values come last in the parameter list, although their fields sit
		/// early in the class.
		/// </summary>
		public SyncDataPacket(string GVer, string GCUserID, string GCUserName, string DeviceID,
			string language, string country, string IDFA, string PushToken,
			string LastSyncData, ulong LastSyncId,
			ulong TotalGameTime,
			int Tutorial1, int Tutorial2,
			int GarageBuyed1, int GarageBuyed2, int GarageBuyed3,
			int SeqiAP,
			int CountOfStartingGame, int TotalRaceCount, int MoneyiAPCount, int WereGivenSpin,
			int OldTournamentRecord,
			Dictionary<string, object> AllLevelSyncData,
			Dictionary<string, object> AllPartsSyncData,
			Dictionary<string, object> CurrencySyncData,
			Dictionary<string, object> TrophySyncData, Dictionary<string, object> TrophyTaskSyncData,
			List<string> CompletedSpecialEvents, List<int> AllPurchasedItemsData, List<int> AllViewedItemsData,

			List<int> DailyTotalCountOfTry,
			List<int> MoonLevelStatus,
			List<int> XmasLevelStatus,

			int userLevel, int userExperience, int userExperienceTotal
		)
		{
			this.GVer = GVer;
			this.GCUserID = GCUserID;
			this.GCUserName = GCUserName;
			this.DeviceID = DeviceID;
			this.LastSyncData = LastSyncData;
			this.LastSyncId = LastSyncId;

			this.Language = language;
			this.Country = country;
			this.IDFA = IDFA;
			this.PushToken = PushToken;

			this.UserLevel = userLevel;
			this.UserExperience = userExperience;
			this.UserExperienceTotal = userExperienceTotal;
			this.TotalGameTime = TotalGameTime;

			this.Tutorial1 = Tutorial1;
			this.Tutorial2 = Tutorial2;
			this.GarageBuyed1 = GarageBuyed1;
			this.GarageBuyed2 = GarageBuyed2;
			this.GarageBuyed3 = GarageBuyed3;
			this.SeqiAP = SeqiAP;
			this.CountOfStartingGame = CountOfStartingGame;
			this.TotalRaceCount = TotalRaceCount;
			this.MoneyiAPCount = MoneyiAPCount;
			this.WereGivenSpin = WereGivenSpin;
			this.OldTournamentRecord = OldTournamentRecord;

			this.AllLevelSyncData = AllLevelSyncData;
			this.AllPartsSyncData = AllPartsSyncData;
			this.CurrencySyncData = CurrencySyncData;
			this.TrophySyncData = TrophySyncData;
			this.TrophyTaskSyncData = TrophyTaskSyncData;
			this.CompletedSpecialEvents = CompletedSpecialEvents;
			this.AllPurchasedItemsData = AllPurchasedItemsData;
			this.AllViewedItemsData = AllViewedItemsData;

			this.DailyTotalCountOfTry = DailyTotalCountOfTry;
			// DailyIndex has no parameter; this constructor always sets it to a one-element list
			// holding 1.
			this.DailyIndex = new List<int>() { 1 };

			this.MoonLevelStatus = MoonLevelStatus;
			this.XmasLevelStatus = XmasLevelStatus;
		}

		/// <summary>
		/// All steps run in order inside one try block. If any step throws, the fields read before
		/// it keep their parsed values. The fields after it keep their initialiser defaults: null
		/// for strings, 0 for numbers, empty collections. LastSyncId is then forced to 0.
		/// </summary>
		public SyncDataPacket(string jsonData)
		{
			try
			{
				// GetValueJsonDataByKey is called once per key on the same jsonData variable,
				// passed by ref. Each result goes through the ...WithCheck converter that matches
				// the field's type: string, Int32 or UInt64.
				GVer = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_GVerKey));
				GCUserID = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_GCUserIDKey));
				GCUserName = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_GCUserNameKey));
				DeviceID = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_DeviceIDKey));
				Language = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_language));
				Country = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_country));
				IDFA = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_IDFA));
				PushToken = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_PushToken));
				LastSyncData = CoreDataSync.ConvertToStringWithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_lastSyncData));
				// LastSyncId and TotalGameTime are ulong, so they use the UInt64 converter rather
				// than the Int32 one used for the counters.
				LastSyncId = CoreDataSync.ConvertToUInt64WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, service_lastSyncId));

				UserLevel = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_UserLevel));
				UserExperience = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_UserExperience));
				UserExperienceTotal = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_UserExperienceTotal));

				Tutorial1 = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_Tutorial1));
				Tutorial2 = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_Tutorial2));
				GarageBuyed1 = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_GarageBuyed1));
				GarageBuyed2 = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_GarageBuyed2));
				GarageBuyed3 = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_GarageBuyed3));
				SeqiAP = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_SeqiAPKey));

				CountOfStartingGame = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_countOfStartingGameKey));
				TotalRaceCount = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_totalCountOfRaceKey));
				MoneyiAPCount = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_MoneyiAPCount));

				WereGivenSpin = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_WereGivenSpin));
				OldTournamentRecord = CoreDataSync.ConvertToInt32WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, repold_OldTournamentRecord));

				TotalGameTime = CoreDataSync.ConvertToUInt64WithCheck(JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_TotalGameTime));

				// The as cast gives null both when the key is missing and when its value is not a
				// Dictionary<String, object>. Either way the field falls back to a new empty
				// dictionary and a warning is logged, so later code never sees null in these five
				// maps.
				AllLevelSyncData = JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_AllLevelsKey) as Dictionary<String, object>;
				if (AllLevelSyncData == null)
				{
					AllLevelSyncData = new Dictionary<string, object>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : AllLevelSyncData not converted");
				}

				AllPartsSyncData = JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_PartNKey) as Dictionary<String, object>;
				if (AllPartsSyncData == null)
				{
					AllPartsSyncData = new Dictionary<string, object>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : AllPartsSyncData not converted");
				}

				CurrencySyncData = JSONExtention.GetValueJsonDataByKey(ref jsonData, CurrencyKey) as Dictionary<String, object>;
				if (CurrencySyncData == null)
				{
					CurrencySyncData = new Dictionary<string, object>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : CurrencySyncData not converted");
				}

				TrophySyncData = JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_TrophyNKey) as Dictionary<String, object>;
				if (TrophySyncData == null)
				{
					TrophySyncData = new Dictionary<string, object>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : TrophySyncData not converted");
				}

				TrophyTaskSyncData = JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_TrophyTaskNKey) as Dictionary<String, object>;
				if (TrophyTaskSyncData == null)
				{
					TrophyTaskSyncData = new Dictionary<string, object>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : TrophyTaskSyncData not converted");
				}

				// Cast<string> throws if any element is not a string, for example a number in the
				// list, and that ends parsing in the catch block. A value that is not a list
				// simply leaves the initialiser's empty list in place.
				IList iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, set_SpecialEventsKey) as IList;
				if (iList != null)
					CompletedSpecialEvents = iList.Cast<string>().ToList<string>();
				if (CompletedSpecialEvents == null)
				{
					CompletedSpecialEvents = new List<string>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : CompletedSpecialEvents not converted");
				}

				iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, set_PurchasedEquipmentKey) as IList;
				// Each element goes through ToString and then the CoreDataSync Int32 converter, so
				// the result does not depend on the element's runtime numeric type. A null element
				// throws on ToString and sends parsing to the catch block. The lists that follow
				// are read the same way.
				if (iList != null)
					AllPurchasedItemsData = iList.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList<int>();
				if (AllPurchasedItemsData == null)
				{
					AllPurchasedItemsData = new List<int>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : AllPurchasedItemsData not converted");
				}

				iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, set_IsEquipmentViewedKey) as IList;
				if (iList != null)
					AllViewedItemsData = iList.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList<int>();
				if (AllViewedItemsData == null)
				{
					AllViewedItemsData = new List<int>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : AllViewedItemsData not converted");
				}

				iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, acc_DailyTotalCountOfTry) as IList;
				if (iList != null)
					DailyTotalCountOfTry = iList.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList<int>();
				if (DailyTotalCountOfTry == null)
				{
					DailyTotalCountOfTry = new List<int>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : DailyTotalCountOfTry not converted");
				}


				iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_DailyIndexKey) as IList;
				if (iList != null)
					DailyIndex = iList.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList<int>();
				if (DailyIndex == null)
				{
					DailyIndex = new List<int>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : DailyIndex not converted");
				}

				iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_MoonLevelStatus) as IList;
				if (iList != null)
					MoonLevelStatus = iList.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList<int>();
				if (MoonLevelStatus == null)
				{
					MoonLevelStatus = new List<int>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : MoonLevelStatus not converted");
				}

				iList = JSONExtention.GetValueJsonDataByKey(ref jsonData, repmax_XmasLevelStatus) as IList;
				if (iList != null)
					XmasLevelStatus = iList.Cast<object>().Select(o => CoreDataSync.ConvertToInt32WithCheck(o.ToString())).ToList<int>();
				if (XmasLevelStatus == null)
				{
					XmasLevelStatus = new List<int>();
					UnityEngine.Debug.LogWarning("SyncDataPacket.SyncDataPacket : XmasLevelStatus not converted");
				}
			}
			catch (Exception e)
			{
				// The catch only logs the message and zeroes LastSyncId, and the object is still
				// constructed. Callers must inspect LastSyncId or the data themselves to notice a
				// failed parse.
				UnityEngine.Debug.LogError("SyncDataPacket.SyncDataPacket : Error converting data:" + e.Message);
				LastSyncId = 0;
			}
		}

		/// <summary>
		/// The full JSON is logged only when SplashDevMenu.isLogDebugInfo is true, and that log
		/// line includes identity fields such as the device id, IDFA and push token.
		/// </summary>
		public string ToJSon()
		{
			string resultJson = Json.Serialize(generateDictSyncData());

			if (SplashDevMenu.isLogDebugInfo == true)
				UnityEngine.Debug.Log("SyncDataPacket.ToJSon : GetJSonSyncData resultJson: <" + resultJson + ">");

			return resultJson;
		}

		/// <summary>
		/// Builds a new dictionary on each call, pairing key constants with fields. Nested
		/// dictionaries and lists are inserted by reference, so the serialiser sees their contents
		/// as they are when ToJSon runs. The collection initialiser calls Add, which throws
		/// ArgumentException on a duplicate key, so every key text added here must be distinct.
		/// </summary>
		Dictionary<string, object> generateDictSyncData()
		{
			Dictionary<string, object> dict = new Dictionary<string, object> {
				{ service_GVerKey, GVer },
				{ service_GCUserIDKey, GCUserID },
				{ service_GCUserNameKey, GCUserName },
				{ service_DeviceIDKey, DeviceID },
				{ service_lastSyncData, LastSyncData },
				{ service_lastSyncId, LastSyncId },
				{ service_language, Language },
				{ service_country, Country },
				{ service_IDFA, IDFA },
				{ service_PushToken, PushToken },

				{ repmax_UserLevel, UserLevel },
				{ acc_UserExperience, UserExperience },
				{ acc_UserExperienceTotal, UserExperienceTotal },

				{ acc_TotalGameTime, TotalGameTime },

				{ repmax_Tutorial1, Tutorial1 },
				{ repmax_Tutorial2, Tutorial2 },
				{ repmax_GarageBuyed1, GarageBuyed1 },
				{ repmax_GarageBuyed2, GarageBuyed2 },
				{ repmax_GarageBuyed3, GarageBuyed3 },
				{ repmax_SeqiAPKey, SeqiAP },

				{ acc_countOfStartingGameKey, CountOfStartingGame },
				{ acc_totalCountOfRaceKey, TotalRaceCount },

				{ acc_AllLevelsKey, AllLevelSyncData },
				{ acc_PartNKey, AllPartsSyncData },
				{ CurrencyKey, CurrencySyncData },
				{ acc_TrophyNKey, TrophySyncData },
				{ acc_TrophyTaskNKey, TrophyTaskSyncData },
				{ set_SpecialEventsKey, CompletedSpecialEvents },
				{ set_PurchasedEquipmentKey, AllPurchasedItemsData },
				{ set_IsEquipmentViewedKey, AllViewedItemsData },

				{ acc_DailyTotalCountOfTry, DailyTotalCountOfTry },

				{ acc_MoneyiAPCount, MoneyiAPCount },
				{ repmax_WereGivenSpin, WereGivenSpin },

				{ repmax_MoonLevelStatus, MoonLevelStatus },
				{ repmax_XmasLevelStatus, XmasLevelStatus },

				{ repold_OldTournamentRecord, OldTournamentRecord }
			};

			return dict;
		}
	}
}
