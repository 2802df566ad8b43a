/*
 * Downloads the game's balance configuration from a server, decrypts it, and copies its values
 * into static game tables: shop parts, equipment, planets, lottery, roulette, experience, garage,
 * purchases, ads, coefficients, options and daily challenges. LoadParametrs is the entry point; it
 * declines while a run is active or when the analytics session count matches the one already seen,
 * and otherwise posts a request. The request's callbacks decrypt the reply and hand the JSON to
 * startParsingConfig, which deserializes it, stores the raw JSON and its hash in PlayerPrefs, and
 * calls applyingConfig only for a new hash or a forced load. The static fields _configWasLoaded
 * and currentSessionCounter and the LoadingStarted/LoadingCompleted events tie these steps
 * together.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using RC.UI;
using System.Linq;
using System;

namespace RC
{
    public class CoreDataConfigLoader
    {  
		public  const string DEFAULT_CONFIG_LINK = "https://config.example/rovercraft_v2.android";
		/// <summary>
		/// Key passed to Crypt.CryptUtils.DecryptString to turn the downloaded bytes into JSON
		/// text.
		/// </summary>
		public  const ulong  DEFAULT_XOR_KEY = 0xDEADBEEF;
        
        /// <summary>
        /// PlayerPrefs key where startParsingConfig stores the raw JSON of every packet that
        /// deserializes, whether or not it is then applied.
        /// </summary>
        private const string    STR_TORRALIO_JSON_CONFIG   = "torralioJsonParam";
		/// <summary>
		/// PlayerPrefs key holding the hash of the last accepted config; an equal hash makes
		/// startParsingConfig skip applying unless forceLoad is set.
		/// </summary>
		private const string    STR_OLD_CONF_HASH   	   = "OldConfHash";

        /// <summary>
        /// True after a successful download whose body was parsed, even when the hash matched and
        /// nothing was applied; cleared by SetConfigNotLoaded, by download errors and whenever
        /// LoadParametrs declines to load.
        /// </summary>
        private static bool _configWasLoaded = false;
        public static bool ConfigWasLoaded
        {
            get{
                return _configWasLoaded;
            }
        }

		/// <summary>
		/// Both events start with an empty delegate, so invoking them with no subscribers does not
		/// throw a NullReferenceException; LoadingStarted fires just before the request is sent.
		/// </summary>
		public static System.Action LoadingStarted = delegate {};

        /// <summary>
        /// Raised once per sent request, with true only when the config was parsed and applied, and
        /// false for download errors, an unchanged hash or a parse failure.
        /// </summary>
        public static System.Action<bool> LoadingCompleted = delegate {};

        /// <summary>
        /// Last analytics session count seen by LoadParametrs; it is 0 until a call finds the
        /// PlayerPrefs key, so a first call passes this check unless the stored count is itself 0.
        /// </summary>
        private static int currentSessionCounter = 0;

		/// <summary>
		/// Parses a JSON string directly, without a download; forceLoad applies it even when its
		/// hash matches the saved one.
		/// </summary>
		public static bool StartParsingConfig(string configJson, bool forceLoad = false)
		{
			return startParsingConfig(configJson, forceLoad);
		}

        /// <summary>
        /// Lets the next LoadParametrs call send a request again, still subject to its game state
        /// and session checks.
        /// </summary>
        public static void SetConfigNotLoaded()
        {
            _configWasLoaded = false;
        }

        /// <summary>
        /// Starts a download when allowed; every early return raises neither event and leaves the
        /// loaded flag false.
        /// </summary>
        public static void LoadParametrs()
        {
			if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.LoadParametrs : Start LoadParametrs");
			// Any of the listed game states ends the call with no request and clears the loaded
			// flag, so ConfigWasLoaded reads false afterwards.
			if (CoreData.gameState == CoreData.GameState.criticalAltitude || CoreData.gameState == CoreData.GameState.finish ||
				CoreData.gameState == CoreData.GameState.fuelEmpty || CoreData.gameState == CoreData.GameState.gameRuning ||
				CoreData.gameState == CoreData.GameState.pause || CoreData.gameState == CoreData.GameState.pilotDown ||
				CoreData.gameState == CoreData.GameState.restart || CoreData.gameState == CoreData.GameState.restartFromCheckpoint ||
				CoreData.gameState == CoreData.GameState.returnToGame || CoreData.gameState == CoreData.GameState.timeIsOwer ||
				CoreData.gameState == CoreData.GameState.carBuild || CoreData.gameState == CoreData.GameState.startGame)
			{
				if(global::RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.LoadParametrs : profileCheck CoreData.gameState:"+CoreData.gameState+" not loading new param!");
				_configWasLoaded = false;
				return;
			}
			// Allows one attempt per analytics session: with a stored count of 5 and
			// currentSessionCounter 0, the counter becomes 5 and loading continues, and a later
			// call while the count is still 5 returns early. Without the key this check is skipped
			// on every call.
			if(PlayerPrefs.HasKey("Analytics.sessionCount"))
			{
				if (currentSessionCounter == PlayerPrefs.GetInt("Analytics.sessionCount",1))
				{
					if(global::RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.LoadParametrs : CoreDataConfigLoader.LoadParametrs not load currentSessionCounter equals oldSession: "+ currentSessionCounter);
					_configWasLoaded = false;
					return;
				}    
				// The counter is taken before the request is sent, so a failed download is not
				// retried through this method until the session count changes.
				currentSessionCounter = PlayerPrefs.GetInt("Analytics.sessionCount",1);
			}
            // After a successful earlier load, no request is sent and LoadingStarted is not
            // raised.
            if (!ConfigWasLoaded)
            {
				LoadingStarted ();
                loadParametrs();
			}
			else
			{
				if(global::RC.UI.SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.LoadParametrs : Config already loaded");
			}
        }

        /// <summary>
        /// Returns true only when the JSON deserializes, its hash is empty, new or forced, and
        /// every apply step finishes without throwing.
        /// </summary>
        private static bool startParsingConfig(string configJson, bool forceLoad = false)
        {
            try
            {
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                // Null JSON values leave the packet's field defaults in place instead of
                // overwriting them.
                jsonSettings.NullValueHandling = NullValueHandling.Ignore;

                DataItem.ConfigDataPacket configPacket = JsonConvert.DeserializeObject<DataItem.ConfigDataPacket>(configJson, jsonSettings);

                // A JSON null literal deserializes to null and returns false before anything is
                // saved.
                if (configPacket == null)
                {
                    Debug.LogWarning("CoreDataConfigLoader.startParsingConfig : Error parsing config <" + configJson + ">");
                    return false;
                }
                // The raw JSON is stored before the hash check, so the last received packet is
                // kept even when it is not applied.
                SaveTorralioParam(configJson);

                // An empty hash skips the comparison, and the packet is applied without checking
                // the saved hash.
                if(!configPacket.hash.Equals(string.Empty))
                {
                    string newConfHash = configPacket.hash;
                    string oldConfigHash = PlayerPrefs.GetString(STR_OLD_CONF_HASH, string.Empty);

                    if (!newConfHash.Equals(oldConfigHash) || forceLoad)
                    {
                        // The new hash is saved before applyingConfig runs. If applying then
                        // throws, the hash stays saved, so the same packet is skipped on a later
                        // parse unless forceLoad is set.
                        PlayerPrefs.SetString(STR_OLD_CONF_HASH, newConfHash);
                        if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.startParsingConfig : ConfigParser: New data was actual;");
                    }
                    else
                    {
                        if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.startParsingConfig : ConfigParser: New data not actual;");
                        return false;
                    }
                }

                applyingConfig(configPacket);

            }
            catch (Exception e)
            {
                // Exceptions from deserializing or from any apply step land here; only the message
                // is logged, and apply steps that already ran keep their effects.
                Debug.LogError(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only starts the request; the result arrives through the two handlers below, and each
        /// handler detaches both of them.
        /// </summary>
        private static void loadParametrs()
        {
			if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.loadParametrs : Start loading config from server: " + DEFAULT_CONFIG_LINK);

            WWWPost post = WWWManager.Instance.NewPOSTRequest(DEFAULT_CONFIG_LINK);

            post.WWWResponse += wwwResponseCallback;
            post.WWWResponseWithError += wwwResponseErrorCallback;
        }

        private static void SaveTorralioParam(string configJson)
        {
            PlayerPrefs.SetString(STR_TORRALIO_JSON_CONFIG, configJson);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.SaveTorralioParam : ConfigParser: SaveTorralioParam complete.");
        }

        private static void wwwResponseCallback(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            // Both handlers are removed first, so these static methods do not stay subscribed to
            // this post.
            post.WWWResponse -= wwwResponseCallback;
            post.WWWResponseWithError -= wwwResponseErrorCallback;

			if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.wwwResponseCallBack : Config server callback");

            bool configWasApply = false;
            

            // On success the bytes are decrypted with DEFAULT_XOR_KEY and parsed without
            // forceLoad. An unchanged hash therefore yields false, yet the config still counts as
            // loaded.
            if (string.IsNullOrEmpty(www.error))
			{
                string configJson = Crypt.CryptUtils.DecryptString(www.bytes, DEFAULT_XOR_KEY);

				if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.wwwResponseCallback parsing config from prefs: "+configJson);
                configWasApply = startParsingConfig(configJson, false);
                _configWasLoaded = true;

				LoadingCompleted(configWasApply);
				if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.wwwResponseCallBack : ConfigWasApply: "+configWasApply);
                // Sets a 120-second alarm (2 × 60) named CanLoadedNewConfig, and only after a
                // download without an error.
                GlobalTimeCounter.AddNewAlarm("CanLoadedNewConfig", 2 * 60f);
            }
            else
            {
                // An error string on this callback is treated like a failure: the flag is cleared
                // and LoadingCompleted gets false.
                _configWasLoaded = false;
				LoadingCompleted(configWasApply);
                Debug.LogWarning("CoreDataConfigLoader.wwwResponseCallBack : Loader: Error when downloading config " + www.error);
            }
        }

        /// <summary>
        /// Failure handler: it detaches both handlers, clears the loaded flag and reports false.
        /// </summary>
        private static void wwwResponseErrorCallback(WWWPost post, WWW www, Dictionary<string, string> specialData)
        {
            post.WWWResponse -= wwwResponseCallback;
            post.WWWResponseWithError -= wwwResponseErrorCallback;
            _configWasLoaded = false;
            LoadingCompleted(false);
            Debug.LogWarning("CoreDataConfigLoader.wwwResponseErrorCallback : Error when downloading config; " + www.error);
        }

		//-------------------------------------------------//
		// set config for games data on client (by server) //
		//-------------------------------------------------//
        private static void applyingConfig(DataItem.ConfigDataPacket configPacket)
        {
            // Sections are applied in this order with no rollback, so an exception in one skips
            // the rest and leaves the earlier sections changed. Each foreach over a null list in
            // the packet would throw.
            applyPartsConfig(ref configPacket);
            applyEquipmentsConfig(ref configPacket);
            applyPlanetsConfig(ref configPacket);
            applyLotteryConfig(ref configPacket.Lottery);
            applyExpConfig(ref configPacket);
            applyGarageSlotConfig(ref configPacket);
            applyRouletteConfig(ref configPacket.Roulette);

            applyChallangesConfig(ref configPacket);
            applyMoneyIAP(ref configPacket.MoneyIAP);

            applyAdvertising(ref configPacket.Advertising);

            applyIngameCoeff(ref configPacket.IngameCoeff);
            applyIngameParam(ref configPacket.IngameParam);

            applyDailyChallangeConfig(ref configPacket.DailyChallange);
        }

		/// <summary>
		/// Only parts already in CoreDataShop.AllParts are updated; unknown part types are logged
		/// and skipped, and no entries are added. Both price lists are rebuilt by converting each
		/// config entry with toCurrencyItem.
		/// </summary>
		private static void applyPartsConfig(ref DataItem.ConfigDataPacket configPacket)
		{
			foreach (DataItem.ConfigDataPacket.PartConfigData configPart in configPacket.Parts)
			{
				if (!CoreDataShop.AllParts.ContainsKey(configPart.partType))
				{
					if (SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.applyPartsConfig : config not apply for part " + configPart.partType);
					continue;
				}
				
				CoreDataShop.AllParts[configPart.partType].AllPartsPropertiesInfo = configPart.properties;
				CoreDataShop.AllParts[configPart.partType].InShopPosition = configPart.inShopPosition;

				CoreDataShop.AllParts [configPart.partType].PartOfEvent = configPart.partOfEvent;

				CoreDataShop.AllParts [configPart.partType].CurrencyPrices = configPart.currencyPrices.ConvertAll<Currency.CurrencyItem>((item)=>{return item.toCurrencyItem();});
				CoreDataShop.AllParts [configPart.partType].UpgradeCurrencyPrices = configPart.upgradeCurrencyPrices.ConvertAll<Currency.CurrencyItem>((item) => {return item.toCurrencyItem();});

			}
		}

		/// <summary>
		/// Equipment is matched by id; unknown ids are logged by equipmentName and skipped.
		/// </summary>
		private static void applyEquipmentsConfig(ref DataItem.ConfigDataPacket configPacket)
		{
			foreach (var configEquipment in configPacket.Equipments)
			{
				if (!CoreDataShop.AllEquipComplect.ContainsKey(configEquipment.id))
				{
					if (SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.applyEquipmentsConfig : config not apply for equipment " + configEquipment.equipmentName);
					continue;
				}

				CoreDataShop.AllEquipComplect[configEquipment.id].CurrencyPrice = configEquipment.currencyPrice.toCurrencyItem();
				CoreDataShop.AllEquipComplect[configEquipment.id].EquipmentOfEvent = configEquipment.equipmentOfEvent;
				CoreDataShop.AllEquipComplect[configEquipment.id].InShopPosition = configEquipment.inShopPosition;
			}
		}

        /// <summary>
        /// Planets are matched by levelName; unknown names are skipped, and excludeParts is copied
        /// into a new array.
        /// </summary>
        private static void applyPlanetsConfig(ref DataItem.ConfigDataPacket configPacket)
        {
			foreach (var planetConfig in configPacket.Planets)
			{
				if (!CoreDataShop.AllLevelsInfo.ContainsKey(planetConfig.levelName))
				{
					if (SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.applyPlanetsConfig : config not apply for level " + planetConfig.levelName);
					continue;
				}

				CoreDataShop.AllLevelsInfo[planetConfig.levelName].AwardForFirstComplete = planetConfig.awardFirstComplete.toCurrencyItem();
				CoreDataShop.AllLevelsInfo[planetConfig.levelName].AwardForComplete = planetConfig.awardOtherComplete.toCurrencyItem();
				CoreDataShop.AllLevelsInfo[planetConfig.levelName].ExcludeParts = planetConfig.excludeParts.ToArray();
				CoreDataShop.AllLevelsInfo[planetConfig.levelName].ExpCoeff = planetConfig.expCoeff;
				CoreDataShop.AllLevelsInfo[planetConfig.levelName].GravityForce = planetConfig.gravity;
				CoreDataShop.AllLevelsInfo[planetConfig.levelName].LevelPositionInMenu = planetConfig.position;
				CoreDataShop.AllLevelsInfo[planetConfig.levelName].UserLevelUnlocked = planetConfig.userLevelUnlocked;
			}
        }

		private static void applyLotteryConfig(ref DataItem.ConfigDataPacket.LotteryConfigData configPacket)
		{
			// Rebuilds the lottery pools from scratch: the array is resized to the config's pool
			// count, and each pool gets its number, its converted prizes and the prize count.
			MiniGame.LotteryPoolData.LotteryPoolValues = new MiniGame.LotteryPool[configPacket.pools.Count];

			for (int i = 0; i < configPacket.pools.Count; i++)
			{
				MiniGame.LotteryPoolData.LotteryPoolValues[i] = new MiniGame.LotteryPool(configPacket.pools[i].poolNumber, 
				                                                                         configPacket.pools[i].prizes.ConvertAll<MiniGame.LotteryPrize>((item) => {return item.toLotteryPrize();}), 
				                                                                         configPacket.pools[i].prizes.Count);
			}

			// Each of the three dictionaries is cleared and refilled; a repeated id keeps its last
			// entry, so two rare items with id 7 leave the second one's type.
			MiniGame.LotteryPoolData.RarePrizes.Clear();
			foreach (var configRareItem in configPacket.itemsRare)
			{
				if (!MiniGame.LotteryPoolData.RarePrizes.ContainsKey(configRareItem.id))
				{
					MiniGame.LotteryPoolData.RarePrizes.Add(configRareItem.id, configRareItem.type);
				}
				else
				{
					MiniGame.LotteryPoolData.RarePrizes[configRareItem.id] = configRareItem.type;
				}
			}

			MiniGame.LotteryPoolData.CommonPrizes.Clear();
			foreach (var configCommonItem in configPacket.itemsCommon)
			{
				if (!MiniGame.LotteryPoolData.CommonPrizes.ContainsKey(configCommonItem.id))
				{
					MiniGame.LotteryPoolData.CommonPrizes.Add(configCommonItem.id, configCommonItem.type);
				}
				else
				{
					MiniGame.LotteryPoolData.CommonPrizes[configCommonItem.id] = configCommonItem.type;
				}
			}

			MiniGame.LotteryPoolData.FakePrizeProb.Clear();
			foreach (var configFakePrize in configPacket.fakePrizeProb)
			{
				if (!MiniGame.LotteryPoolData.FakePrizeProb.ContainsKey(configFakePrize.prize_id))
				{
					MiniGame.LotteryPoolData.FakePrizeProb.Add(configFakePrize.prize_id,configFakePrize.prob);
				}
				else
				{
					MiniGame.LotteryPoolData.FakePrizeProb[configFakePrize.prize_id] = configFakePrize.prob;
				}
			}

		}

		private static void applyChallangesConfig(ref DataItem.ConfigDataPacket configPacket)
		{
			// The tier array is sized to the number of challenge entries before each tier is set
			// by tierNumber; each entry also sets its tier's crystal reward from reward.count.
			GameModeChallenges.LevelToUnlockTier = new int[configPacket.Challenges.Count];
			foreach (var item in configPacket.Challenges)
			{
				int tierNumber = item.tierNumber;
				int levelToUnlock = item.userLevelUnlocked;
				int crystalReward = item.reward.count;
				GameModeChallenges.SetLevelToUnlockTier(tierNumber, levelToUnlock);
				CoreData.GameModes.Moon.ChallengeData.SetRewardOfTier(tierNumber, crystalReward);
			}
		}

		private static void applyRouletteConfig(ref DataItem.ConfigDataPacket.RouletteConfigData configPacket)
		{
			// The roulette has 16 sectors; the config must list at least 16, or indexing throws
			// and startParsingConfig returns false.
			MiniGame.Sectors.SectorProbabilities = new float[16];
			MiniGame.Sectors.SectorValues = new int[16];
			for (int i = 0; i < 16; i++) {
				MiniGame.Sectors.SectorProbabilities [i] = configPacket.sectors [i].prob;
				MiniGame.Sectors.SectorValues [i] = configPacket.sectors [i].reward;
			}
            // Spin times are rebuilt from hour values, and only the hour differs, since the date
            // part is constant. An hour outside 0–23 makes the DateTime constructor throw.
            TimerPresets.SpinsTimes.Clear();
			for (int i = 0; i < configPacket.spinHours.Count; i++) {
				DateTime time = new DateTime(2000,1,1,configPacket.spinHours[i],0,0);
				if(time != new DateTime(0)) TimerPresets.SpinsTimes.Add(time);
			};


		}

		/// <summary>
		/// Only slot ids 1, 2 and 3 are priced, each with the count of its currencyPrice; other ids
		/// are logged and ignored.
		/// </summary>
		private static void applyGarageSlotConfig(ref DataItem.ConfigDataPacket configPacket)
		{
			foreach (var item in configPacket.Garage)
			{
				switch (item.id) 
				{
				case 1:
					GarageController.GarageSlot1Price = item.currencyPrice.count;
					break;
				case 2:
					GarageController.GarageSlot2Price = item.currencyPrice.count;
					break;
				case 3:
					GarageController.GarageSlot3Price = item.currencyPrice.count;
					break;
				default:
					if(SplashDevMenu.isLogDebugInfo) Debug.Log("CoreDataConfigLoader.applyGarageSlotConfig : config not apply for slot " + item.id);
						break;
				}
			}
		}

		/// <summary>
		/// Builds two parallel lists in config order, so index i holds the experience needed and
		/// the reward of the same entry; both lists replace the previous ones.
		/// </summary>
		private static void applyExpConfig(ref DataItem.ConfigDataPacket configPacket)
		{
			List<int> destinations = new List<int> (); 
			List<Currency.CurrencyItem> rewards = new List<Currency.CurrencyItem>();

			foreach (var item in configPacket.Experience)
			{
				destinations.Add(item.experienceToLevel);
				rewards.Add(item.reward.toCurrencyItem());
			}

			ExperienceManager.RewardForLevel = 		rewards; 
			ExperienceManager.LevelsDestinations = 	destinations;
		}

		private static void applyMoneyIAP(ref DataItem.ConfigDataPacket.IAPConfigData configPacket)
		{
			// Each of the five crystal purchases gets its in-game currency from the matching
			// crystalsN entry.
			CoreDataShop.Purchases [CoreDataShop.PurchaseType.CRYSTAL_PACK].GameCurrency = 		configPacket.crystals1.toCurrencyItem();
			CoreDataShop.Purchases [CoreDataShop.PurchaseType.CRYSTAL_SACK].GameCurrency = 		configPacket.crystals2.toCurrencyItem();
			CoreDataShop.Purchases [CoreDataShop.PurchaseType.CRYSTAL_BAG].GameCurrency = 		configPacket.crystals3.toCurrencyItem();
			CoreDataShop.Purchases [CoreDataShop.PurchaseType.CRYSTAL_TRUCK].GameCurrency = 	configPacket.crystals4.toCurrencyItem();
			CoreDataShop.Purchases [CoreDataShop.PurchaseType.CRYSTAL_MOUNTAIN].GameCurrency = 	configPacket.crystals5.toCurrencyItem();

			// mostPopularIAP counts from 1 at CRYSTAL_PACK: value 1 gives CRYSTAL_PACK, and value
			// 3 gives the enum value two above it. The int-to-enum cast does not check the result
			// against defined values.
			CoreDataShop.MostPopularCointPack = (CoreDataShop.PurchaseType)((int)CoreDataShop.PurchaseType.CRYSTAL_PACK+configPacket.mostPopularIAP-1);

		}

		/// <summary>
		/// Copies ad frequency, timing, per-network switches and mediation ratios one-to-one into
		/// CoreDataSocial.
		/// </summary>
		private static void applyAdvertising(ref DataItem.ConfigDataPacket.AdvertisingConfigData configPacket)
		{
            //ad_before_starts, ad_warmup, ad_offer_when, ad_applovin_enabled, ad_unityads_enabled, ad_supersonic_enabled, ad_applovin_interstitial_enabled, ad_unityads_interstitial_enabled, ad_supersonic_interstitial_enabled, ad_applovin_rewarded_enabled, ad_unityads_rewarded_enabled, ad_supersonic_rewarded_enabled

            CoreDataSocial.AdBeforeStartsIteration = configPacket.ad_before_starts;
            CoreDataSocial.AdBeforeHours = configPacket.ad_before_hours;
            CoreDataSocial.AdTimer = configPacket.ad_timer;
            CoreDataSocial.AdWarmup = configPacket.ad_warmup;
            CoreDataSocial.AdOfferWhen = configPacket.ad_offer_when;
            CoreDataSocial.AdApplovinEnabled = configPacket.ad_applovin_enabled;
			CoreDataSocial.AdUnityAdsEnabled = configPacket.ad_unityads_enabled;
			CoreDataSocial.AdSupersonicEnabled = configPacket.ad_supersonic_enabled;

			CoreDataSocial.AdApplovinInterstitialEnabled    = configPacket.ad_applovin_interstitial_enabled;
            CoreDataSocial.AdUnityAdsInterstitialEnabled    = configPacket.ad_unityads_interstitial_enabled;
			CoreDataSocial.AdSupersonicInterstitialEnabled  = configPacket.ad_supersonic_interstitial_enabled;

			CoreDataSocial.AdApplovinRewardedEnabled = configPacket.ad_applovin_rewarded_enabled;
			CoreDataSocial.AdUnityAdsRewardedEnabled  = configPacket.ad_unityads_rewarded_enabled;
			CoreDataSocial.AdSupersonicRewardedEnabled = configPacket.ad_supersonic_rewarded_enabled;

			CoreDataSocial.ad_mediate_applovin_ratio = configPacket.ad_mediate_applovin_ratio;
			CoreDataSocial.ad_mediate_unityads_ratio = configPacket.ad_mediate_unityads_ratio;
			CoreDataSocial.ad_mediate_supersonic_ratio = configPacket.ad_mediate_supersonic_ratio;
		}

		/// <summary>
		/// Copies economy coefficients one-to-one; game_airtime_bonus feeds
		/// CoreDataShop.CountOfCoinsPerTime and game_coins_starting_balance feeds
		/// CoreDataLoader.coinsStartingBalance.
		/// </summary>
		private static void applyIngameCoeff(ref DataItem.ConfigDataPacket.IngameCoeffConfigData configPacket)
		{
			//game_coins_rewardvideo_coef, game_airtime_bonus, game_coins_for_video, game_coins_for_videoadd, game_coins_for_videocap, game_coins_in_box, game_coins_starting_balance, game_coins_xp_coef, game_refuel_coef, game_crystal_coins_coef, game_roulette_max_free_spins, game_runs_before_rateme_dialog, game_challenge_xp_coef

            CoreDataSocial.GameCoinsRewardvideoCoef = configPacket.game_coins_rewardvideo_coef;
			CoreDataShop.CountOfCoinsPerTime = configPacket.game_airtime_bonus;
			CoreData.GAME_COINS_FOR_VIDEO = configPacket.game_coins_for_video;
			CoreData.GAME_COINS_FOR_VIDEO_ADD = configPacket.game_coins_for_videoadd;
			CoreData.GAME_COINS_FOR_VIDEO_CAP = configPacket.game_coins_for_videocap;
			CoreDataShop.CoinsInDropBox = configPacket.game_coins_in_box;
			CoreDataLoader.coinsStartingBalance = configPacket.game_coins_starting_balance;
            CoreData.COINS_XP_COEF = configPacket.game_coins_xp_coef;
			CoreData.REFUEL_COEF = configPacket.game_refuel_coef;
			CoreData.CRYSTAL_COINS_COEF = configPacket.game_crystal_coins_coef;
			MiniGame.MiniGames.MaxCountOfSpins = configPacket.game_roulette_max_free_spins;
			CoreData.RATE_ME_COUNT = configPacket.game_runs_before_rateme_dialog;
			ChallengeData.CHALLANGE_XP_COEF = configPacket.game_challenge_xp_coef;
		}

		private static void applyIngameParam(ref DataItem.ConfigDataPacket.IngameParamConfigData configPacket)
		{
            //configPacket.lottery_enabled, configPacket.noads_text_enabled, configPacket.sync_enabled_android, configPacket.tournament_enable_android

            CoreDataOptions.lotteryEnabled = configPacket.lottery_enabled;
            // Set to false on every load and not read from the config.
            CoreDataOptions.EveryplayIsEnable = false;
            CoreDataOptions.noADSTextEnabled = configPacket.noads_text_enabled;
            // Only the Android variants of the sync and tournament flags are read.
            SyncManager.IsSyncEnabled = configPacket.sync_enabled_android;
            GameModeTournament.IsEnable = configPacket.tournament_enable_android;
		}

		/// <summary>
		/// Copies daily challenge values one-to-one; dc_maxlives becomes the Moon mode's
		/// MaxAttempts, and dc_life_spawntime_seconds becomes TimerPresets.Life_spawntime.
		/// </summary>
		private static void applyDailyChallangeConfig(ref DataItem.ConfigDataPacket.DailyChallangeConfigData configPacket)
		{
			//dc_xp_coef, dc_reward, dc_life_priceadd, dc_life_price, dc_maxlives, dc_life_spawntime_seconds

			ChallengeData.DC_XP_COEF = configPacket.dc_xp_coef;
			ChallengeData.REWARD_DAILY_CHALLENGE_CRYSTALS = configPacket.dc_reward;
			ChallengeData.LIFE_PRICEADD = configPacket.dc_life_priceadd;
			ChallengeData.LIFE_PRICE = configPacket.dc_life_price;
		    CoreData.GameModes.Moon.Data.MaxAttempts = configPacket.dc_maxlives;
			TimerPresets.Life_spawntime = configPacket.dc_life_spawntime_seconds;
		}
    }
}
