using System.Collections.Generic;
using RC.Currency;
using RC.MiniGame;

namespace RC.DataItem
{
    /// <summary>
    /// The remote game config as Json.NET reads it; field names are the config's keys.
    /// CoreDataConfigLoader passes the blocks by ref, so they are fields. A block or list missing
    /// from the config stays null, and applying such a config fails and is reported by the
    /// loader: the config is a complete document.
    /// </summary>
    public class ConfigDataPacket
    {
        public string hash = string.Empty;

        public List<PartConfigData> Parts;
        public List<EquipmentConfigData> Equipments;
        public List<PlanetConfigData> Planets;
        public LotteryConfigData Lottery;
        public RouletteConfigData Roulette;
        public List<ExperienceConfigData> Experience;
        public List<GarageConfigData> Garage;
        public List<ChallengeConfigData> Challenges;
        public IAPConfigData MoneyIAP;
        public AdvertisingConfigData Advertising;
        public IngameCoeffConfigData IngameCoeff;
        public IngameParamConfigData IngameParam;
        public DailyChallangeConfigData DailyChallange;

        /// <summary>
        /// An amount of a currency, e.g. {"count": 500, "type": "COINS"}.
        /// </summary>
        public class CurrencyConfigItem
        {
            public int count;
            public CurrencyType type;

            public CurrencyItem toCurrencyItem()
            {
                return new CurrencyItem(count, type);
            }
        }

        public class PartConfigData
        {
            public CoreDataShop.PartType partType;
            public List<PartPropertyInfo> properties;
            public int inShopPosition;
            public CoreDataShop.GameSpecialEvents partOfEvent;
            /// <summary>Price of the n-th copy.</summary>
            public List<CurrencyConfigItem> currencyPrices;
            /// <summary>Price of the n-th upgrade.</summary>
            public List<CurrencyConfigItem> upgradeCurrencyPrices;
        }

        public class EquipmentConfigData
        {
            public int id;
            public string equipmentName;
            public CurrencyConfigItem currencyPrice;
            public CoreDataShop.GameSpecialEvents equipmentOfEvent;
            public int inShopPosition;
        }

        public class PlanetConfigData
        {
            public Level.Level.LevelName levelName;
            public CurrencyConfigItem awardFirstComplete;
            public CurrencyConfigItem awardOtherComplete;
            public List<CoreDataShop.PartType> excludeParts;
            public float expCoeff;
            public float gravity;
            /// <summary>Place of the planet in the menu.</summary>
            public int position;
            public int userLevelUnlocked;
        }

        public class LotteryConfigData
        {
            public List<PoolConfigData> pools;
            public List<PrizeItemConfigData> itemsRare;
            public List<PrizeItemConfigData> itemsCommon;
            public List<FakePrizeConfigData> fakePrizeProb;

            public class PoolConfigData
            {
                public int poolNumber;
                public List<Prize> prizes;
            }

            /// <summary>
            /// One card of a pool: a rarity to draw from, or a coin amount in reward.
            /// </summary>
            public class Prize
            {
                public LotteryPrize.PrizeRarities rarity;
                public LotteryPrize.PrizeCategory category;
                public int id = -1;
                public int reward = -1;

                public LotteryPrize toLotteryPrize()
                {
                    return new LotteryPrize(rarity, id, reward, category);
                }
            }

            /// <summary>A part or equipment id that the lottery may give.</summary>
            public class PrizeItemConfigData
            {
                public int id;
                public LotteryPrize.PrizeCategory type;
            }

            /// <summary>Odds of a prize shown on the unopened cards; a negative id is a coin amount.</summary>
            public class FakePrizeConfigData
            {
                public int prize_id;
                public float prob;
            }
        }

        public class RouletteConfigData
        {
            /// <summary>The 16 wheel sectors in order.</summary>
            public List<SectorConfigData> sectors;
            /// <summary>Hours of the day at which a free spin is given.</summary>
            public List<int> spinHours;

            public class SectorConfigData
            {
                public float prob;
                public int reward;
            }
        }

        /// <summary>Experience needed for the next level and the reward for reaching it.</summary>
        public class ExperienceConfigData
        {
            public int experienceToLevel;
            public CurrencyConfigItem reward;
        }

        /// <summary>Price of garage slot id (1 to 3).</summary>
        public class GarageConfigData
        {
            public int id;
            public CurrencyConfigItem currencyPrice;
        }

        public class ChallengeConfigData
        {
            public int tierNumber;
            public int userLevelUnlocked;
            public CurrencyConfigItem reward;
        }

        /// <summary>
        /// Contents of the five crystal packs; mostPopularIAP (1 to 5) marks one of them.
        /// </summary>
        public class IAPConfigData
        {
            public CurrencyConfigItem crystals1;
            public CurrencyConfigItem crystals2;
            public CurrencyConfigItem crystals3;
            public CurrencyConfigItem crystals4;
            public CurrencyConfigItem crystals5;
            public int mostPopularIAP = 1;
        }

        public class AdvertisingConfigData
        {
            public int ad_before_starts;
            public float ad_before_hours;
            public float ad_timer;
            public float ad_warmup;
            public int ad_offer_when;
            public bool ad_applovin_enabled;
            public bool ad_unityads_enabled;
            public bool ad_supersonic_enabled;
            public bool ad_applovin_interstitial_enabled;
            public bool ad_unityads_interstitial_enabled;
            public bool ad_supersonic_interstitial_enabled;
            public bool ad_applovin_rewarded_enabled;
            public bool ad_unityads_rewarded_enabled;
            public bool ad_supersonic_rewarded_enabled;
            public int ad_mediate_applovin_ratio;
            public int ad_mediate_unityads_ratio;
            public int ad_mediate_supersonic_ratio;
        }

        public class IngameCoeffConfigData
        {
            public float game_coins_rewardvideo_coef;
            public int game_airtime_bonus;
            public int game_coins_for_video;
            public int game_coins_for_videoadd;
            public int game_coins_for_videocap;
            public int game_coins_in_box;
            public int game_coins_starting_balance;
            public float game_coins_xp_coef;
            public int game_refuel_coef;
            public int game_crystal_coins_coef;
            public int game_roulette_max_free_spins;
            public int game_runs_before_rateme_dialog;
            public float game_challenge_xp_coef;
        }

        public class IngameParamConfigData
        {
            public bool lottery_enabled;
            public bool noads_text_enabled;
            public bool sync_enabled_android;
            public bool tournament_enable_android;
        }

        public class DailyChallangeConfigData
        {
            public float dc_xp_coef;
            public int dc_reward;
            public int dc_life_priceadd;
            public int dc_life_price;
            public int dc_maxlives;
            public float dc_life_spawntime_seconds;
        }
    }
}
