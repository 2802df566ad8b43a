/*
 * Holds the game's static shop catalogue and shop state: store products and in-game currency
 * packs, rover parts and their prices, equipment ownership, special events and trophies. Purchases
 * is built with default amounts and then changed in place by UpdatePurchases from a remote reward
 * config. After that, lookups by product ID or PurchaseType read the changed values. Equipment
 * goes from PurchaseEquipment into ListPurchasedEquipmentId and then through ActivateEquipmentPack
 * into ActiveEquipmentPack, and each step saves through CoreDataSaver and can raise a static
 * callback. Part and equipment availability combines an event lock check, the current price, an
 * optional 25% discount and the player's balance. All state is static and field initializers run
 * in textual order, so a field that reads another must stay below it.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RC;
using RC.Currency;
using RC.DataItem;
using RC.DataItem.Purchase;
using RC.Level;
using RC.RoverPart;
using RC.SDK;
using RC.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RC
{
    public class CoreDataShop
    {
        /// <summary>
        /// Tags which event gates a part or equipment item. isItemLockedByEvent treats Locked, and
        /// any value without its own case, as locked. None is always open, and the two 2016 values
        /// are open only while their event item is active.
        /// </summary>
        public enum GameSpecialEvents
        {
            Locked = -1,
            None = 0,
            Halloween2014 = 1,
            Halloween2015 = 2,
            Halloween2016 = 3,
            Xmas2014 = 4,
            Xmas2015 = 5,
            Xmas2016 = 6,
        }

        public static int CountOfCoinsPerTime = 5;
        public static int CountOfCoinsForFlip = 100;

        public const int COMPLETE_LEVEL_DONATE = 1000;

        /// <summary>
        /// Starts empty; nothing in this class adds to it.
        /// </summary>
        public static Dictionary<Level.Level.LevelName, LevelInfo> AllLevelsInfo = new Dictionary<Level.Level.LevelName, LevelInfo>();
        public static LevelConfigurations LevelConfig;

        /// <summary>
        /// Coin value granted per money loot type, e.g. Money03 is worth 3. Loot types not listed
        /// have no entry.
        /// </summary>
        public static Dictionary<BaseLoot.LootType, int> LootCoins = new Dictionary<BaseLoot.LootType, int>
        {
            {BaseLoot.LootType.Money01, 1},
            {BaseLoot.LootType.Money03, 3},
            {BaseLoot.LootType.Money05, 5}
        };

        public static int CoinsInDropBox = 50;
        public static int AdWatchesForSpins = 100000;
        /// <summary>
        /// A static readonly field set in textual order; it sits above Xmas2016EventItem, so it
        /// already holds the medium challenge reward of 10 when that item's loot is built.
        /// </summary>
        public static readonly int COINS_FOR_HLOOT = XMAS2016_TOKENS_CHALLENGE_REWARD_MEDIUM;
        public static readonly int LOTTERY_TICKET_COUNT = 1;
        public static int IapCarbonpackOptions = 1;    
        public static class CarbonpackUpgradeOptions { public const int Upgrade0 = 0, Upgrade1 = 1, Upgrade2 = 2; }

        /// <summary>
        /// Index i holds DAY_TIER_(i+1), so index 0 is DAY_TIER_1 and index 13 is DAY_TIER_14; each
        /// of the fourteen has a matching entry in Purchases.
        /// </summary>
        public static readonly PurchaseType[] TIERS_PURCHASE_TYPE = new[]
        {
            PurchaseType.DAY_TIER_1,
            PurchaseType.DAY_TIER_2,
            PurchaseType.DAY_TIER_3,
            PurchaseType.DAY_TIER_4,
            PurchaseType.DAY_TIER_5,
            PurchaseType.DAY_TIER_6,
            PurchaseType.DAY_TIER_7,
            PurchaseType.DAY_TIER_8,
            PurchaseType.DAY_TIER_9,
            PurchaseType.DAY_TIER_10,
            PurchaseType.DAY_TIER_11,
            PurchaseType.DAY_TIER_12,
            PurchaseType.DAY_TIER_13,
            PurchaseType.DAY_TIER_14
        };

        public static PurchaseType MostPopularCointPack = PurchaseType.NONE;
        /// <summary>
        /// Raised at the end of UpdatePurchases. It starts as an empty lambda so it can be invoked
        /// before anyone subscribes.
        /// </summary>
        public static Action PurchasesWasUpdated = () => { };
        /// <summary>
        /// Catalogue keyed by PurchaseType. The product-ID lookups below scan Values and keep only
        /// entries whose runtime type is InApplicationPurchaseInfo or CurrencyPurchaseInfo.
        /// UpdatePurchases rewrites the crystal amounts of the five crystal packs and the coin
        /// amounts of COINS_BAG and COINS_BOX in place, so the amounts written here are only
        /// starting values.
        /// </summary>
        public static Dictionary<PurchaseType, PurchaseInfo> Purchases = new Dictionary<PurchaseType, PurchaseInfo>
        {
            {PurchaseType.FACEBOOK_LIKE, new FacebookLikeInfo(new CurrencyItem(4, CurrencyType.CRYSTALS))},
            {PurchaseType.WATCH_VIDEO_CRYSTAL, new VideoAdInfo(PurchaseType.WATCH_VIDEO_CRYSTAL, new CurrencyItem(1, CurrencyType.CRYSTALS))},
            {PurchaseType.STARTER_PACK, new PackPurchaseInfo(PurchaseType.STARTER_PACK,  "com.torralio.rovercraft", "starterpack" , ProductType.NonConsumable, 1 )},
            {PurchaseType.STARTER_PACK_UP, new PackPurchaseInfo(PurchaseType.STARTER_PACK_UP, "com.torralio.rovercraft", "starterpackup", ProductType.NonConsumable, 3)},
            {PurchaseType.STARTER_PACK_2, new PackPurchaseInfo(PurchaseType.STARTER_PACK_2,  "com.torralio.rovercraft", "starterpack2",ProductType.NonConsumable, 3)},
            {PurchaseType.STARTER_PACK_2_UP, new PackPurchaseInfo(PurchaseType.STARTER_PACK_2_UP, "com.torralio.rovercraft", "starterpack2up", ProductType.NonConsumable, 6)},
            {PurchaseType.CARBONPACK1, new PackPurchaseInfo(PurchaseType.CARBONPACK1,  "com.torralio.rovercraft", "carbonpack1" , ProductType.NonConsumable, 5)},
            {PurchaseType.CARBONPACK2, new PackPurchaseInfo(PurchaseType.CARBONPACK2,  "com.torralio.rovercraft", "carbonpack2" , ProductType.NonConsumable, 10)},
            {PurchaseType.CARBONPACK3, new PackPurchaseInfo(PurchaseType.CARBONPACK3,  "com.torralio.rovercraft", "carbonpack3" , ProductType.NonConsumable, 10)},
            {PurchaseType.CARBONPACK4, new PackPurchaseInfo(PurchaseType.CARBONPACK4,  "com.torralio.rovercraft", "carbonpack4" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_1, new PackPurchaseInfo(PurchaseType.DAY_TIER_1, "com.torralio.rovercraft", "tier1" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_2, new PackPurchaseInfo(PurchaseType.DAY_TIER_2, "com.torralio.rovercraft", "tier2" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_3, new PackPurchaseInfo(PurchaseType.DAY_TIER_3, "com.torralio.rovercraft", "tier3" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_4, new PackPurchaseInfo(PurchaseType.DAY_TIER_4, "com.torralio.rovercraft", "tier4" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_5, new PackPurchaseInfo(PurchaseType.DAY_TIER_5, "com.torralio.rovercraft", "tier5" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_6, new PackPurchaseInfo(PurchaseType.DAY_TIER_6, "com.torralio.rovercraft", "tier6" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_7, new PackPurchaseInfo(PurchaseType.DAY_TIER_7, "com.torralio.rovercraft", "tier7" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_8, new PackPurchaseInfo(PurchaseType.DAY_TIER_8, "com.torralio.rovercraft", "tier8" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_9, new PackPurchaseInfo(PurchaseType.DAY_TIER_9, "com.torralio.rovercraft", "tier9" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_10, new PackPurchaseInfo(PurchaseType.DAY_TIER_10,"com.torralio.rovercraft", "tier10" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_11, new PackPurchaseInfo(PurchaseType.DAY_TIER_11,"com.torralio.rovercraft", "tier_11" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_12, new PackPurchaseInfo(PurchaseType.DAY_TIER_12,"com.torralio.rovercraft", "tier12" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_13, new PackPurchaseInfo(PurchaseType.DAY_TIER_13,"com.torralio.rovercraft", "tier13" , ProductType.NonConsumable, 10)},
            {PurchaseType.DAY_TIER_14, new PackPurchaseInfo(PurchaseType.DAY_TIER_14,"com.torralio.rovercraft", "tier14" , ProductType.NonConsumable, 10)},
            {
                PurchaseType.BIGFOOT_PACK,
                new PurchaseInfo(
                    PurchaseType.BIGFOOT_PACK,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    new CurrencyItem(1600, CurrencyType.CRYSTALS),
                    new CurrencyItem(0, CurrencyType.COINS))
            },
            {
                PurchaseType.SPINSPACK1,
                new PurchaseInfo(
                    PurchaseType.SPINSPACK1,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    new CurrencyItem(8, CurrencyType.CRYSTALS),
                    new CurrencyItem(0, CurrencyType.COINS))
            },
            {
                PurchaseType.LOTTERY_TICKET,
                new PurchaseInfo(
                    PurchaseType.LOTTERY_TICKET,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    new CurrencyItem(80, CurrencyType.CRYSTALS),
                    new CurrencyItem(0, CurrencyType.COINS))
            },
            {PurchaseType.CRYSTAL_PACK , new CurrencyPurchaseInfo(PurchaseType.CRYSTAL_PACK , "icon_shop_crystals_pack" , TextPresets.CRYSTAL_PACK_DESCRIPTION , new CurrencyItem(80, CurrencyType.CRYSTALS), new CurrencyItem(0, CurrencyType.CRYSTALS), "com.torralio.rovercraft" , "crystals1", ProductType.Consumable, 30)},
            {PurchaseType.CRYSTAL_SACK , new CurrencyPurchaseInfo(PurchaseType.CRYSTAL_SACK , "icon_shop_crystals_sack" , TextPresets.CRYSTAL_SACK_DESCRIPTION, new CurrencyItem(240, CurrencyType.CRYSTALS), new CurrencyItem(0, CurrencyType.CRYSTALS), "com.torralio.rovercraft", "crystals2", ProductType.Consumable, 30)},
            {PurchaseType.CRYSTAL_BAG , new CurrencyPurchaseInfo(PurchaseType.CRYSTAL_BAG , "icon_shop_crystals_bag" , TextPresets.CRYSTAL_BAG_DESCRIPTION, new CurrencyItem(560, CurrencyType.CRYSTALS), new CurrencyItem(0, CurrencyType.CRYSTALS), "com.torralio.rovercraft", "crystals3", ProductType.Consumable, 30)},
            {PurchaseType.CRYSTAL_TRUCK , new CurrencyPurchaseInfo(PurchaseType.CRYSTAL_TRUCK , "icon_shop_crystals_truck" , TextPresets.CRYSTAL_TRUCK_DESCRIPTION, new CurrencyItem(1600, CurrencyType.CRYSTALS), new CurrencyItem(0, CurrencyType.CRYSTALS), "com.torralio.rovercraft", "crystals4", ProductType.Consumable, 30)},
            {PurchaseType.CRYSTAL_MOUNTAIN , new CurrencyPurchaseInfo(PurchaseType.CRYSTAL_MOUNTAIN , "icon_shop_crystals_mountain" , TextPresets.CRYSTAL_MOUNTAIN_DESCRIPTION, new CurrencyItem(4000, CurrencyType.CRYSTALS), new CurrencyItem(0, CurrencyType.CRYSTALS), "com.torralio.rovercraft", "crystals5", ProductType.Consumable, 30)},
            {
                PurchaseType.COINS_BAG,
                new CurrenctyConvertInfo(
                    PurchaseType.COINS_BAG,
                    "icon_shop_sack",
                    TextPresets.COINS_PACK_4_DESCRIPTION,
                    new CurrencyItem(5000, CurrencyType.COINS),
                    new CurrencyItem(XMAS2016_TOKENS_BOX_PRICE, CurrencyType.CRYSTALS))
            },
            {
                PurchaseType.COINS_BOX,
                new CurrenctyConvertInfo(
                    PurchaseType.COINS_BOX,
                    "icon_shop_truck",
                    TextPresets.COINS_PACK_5_DESCRIPTION,
                    new CurrencyItem(25000, CurrencyType.COINS),
                    new CurrencyItem(200, CurrencyType.CRYSTALS))
            }
        };

        /// <summary>
        /// Equipment catalogue keyed by equipment ID. It starts empty, and the checks here treat an
        /// ID missing from it as unknown or locked.
        /// </summary>
        public static Dictionary<int, EquipmentData> AllEquipComplect = new Dictionary<int, EquipmentData>();
        /// <summary>
        /// Active equipment ID per slot. ActivateEquipmentPack only overwrites slots that already
        /// exist as keys.
        /// </summary>
        public static Dictionary<CoreDataShop.EquipmentPackType, int> ActiveEquipmentPack = new Dictionary<CoreDataShop.EquipmentPackType, int>();
        /// <summary>
        /// IDs the player owns. PurchaseEquipment adds an ID only if it is not already present, so
        /// the list holds no duplicates.
        /// </summary>
        public static List<int> ListPurchasedEquipmentId = new List<int>();

        /// <summary>
        /// Both callbacks start as empty lambdas so they can be invoked without a null check.
        /// NewEquipmentWasPurchased fires only the first time an ID is bought.
        /// </summary>
        public static Action<EquipmentPackType, int> NewEquipmentIsActive = (type, equipmentID) => { };
        public static Action<int> NewEquipmentWasPurchased = (equipmentID) => { };

        public static List<int> HalloweenEquipment = new List<int>
        {
            431, 435, 423, 426, 436,
            432, 430, 428, 425, 424,
            475, 329, 333, 342, 327,
            326, 334, 331, 339, 343,
            476, 328, 330, 340, 332,
            335, 341, 337, 338, 336
        };

        public static List<int> EquipmentsForStarterPack = new List<int>
        {
            262,
            264,
            263,
            268
        };

        public static List<int> EquipmentsForCarbonPack = new List<int>
        {
            242,
            250,
            249,
            248
        };

        /// <summary>
        /// StringEnumConverter writes these as strings, and each EnumMember value matches its
        /// member name, so JSON holds text such as "box_base" while an int cast gives the number
        /// shown. Renaming a member changes the JSON text; changing a number changes what the cast
        /// yields.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum PartType
        {
            [EnumMember(Value = "Locked")]
            Locked = -1,
            [EnumMember(Value = "None")]
            None = 0,

            [EnumMember(Value = "box_base")]
            box_base = 25,
            [EnumMember(Value = "gyroscope")]
            gyroscope = 33,

            [EnumMember(Value = "battery_base")]
            battery_base = 29,
            [EnumMember(Value = "turbine")]
            turbine = 32,

            [EnumMember(Value = "wheel_roller")]
            wheel_roller = 101,
            [EnumMember(Value = "wheel_base")]
            wheel_base = 30,
            [EnumMember(Value = "wheel_nofriction")]
            wheel_nofriction = 24,
            [EnumMember(Value = "wheel_steel")]
            wheel_steel = 31,

            [EnumMember(Value = "cabin")]
            cabin = 49,
            [EnumMember(Value = "battery_accumulator")]
            battery_accumulator = 166,

            [EnumMember(Value = "L0_TEST")]
            L0_TEST = 26,
            
            [EnumMember(Value = "corner_triframe")]
            corner_triframe = 15,
            [EnumMember(Value = "wheel_sport")]
            wheel_sport = 16,

            [EnumMember(Value = "box_skul")]
            box_skul = 80,
            [EnumMember(Value = "box_hardy")]
            box_hardy = 77,

            [EnumMember(Value = "exhaust")]
            exhaust = 191,

            [EnumMember(Value = "jet")]
            jet = 109,

            [EnumMember(Value = "corner_base")]
            corner_base = 110,

            [EnumMember(Value = "box_starterpack")]
            box_starterpack = 10,
            [EnumMember(Value = "corner_starterpack")]
            corner_starterpack = 13,
            [EnumMember(Value = "battery_starterpack")]
            battery_starterpack = 11,
            [EnumMember(Value = "wheel_starterpack")]
            wheel_starterpack = 36,

            [EnumMember(Value = "box_xmas_ho")]
            box_xmas_ho = 74,
            [EnumMember(Value = "wheel_xmas")]
            wheel_xmas = 75,
            [EnumMember(Value = "corner_xmas")]
            corner_xmas = 97,
            [EnumMember(Value = "box_xmas_lights")]
            box_xmas_lights = 98,

            [EnumMember(Value = "wheel_carbon_generator")]
            wheel_carbon_generator = 234,
            [EnumMember(Value = "wheel_carbon")]
            wheel_carbon = 4,
            [EnumMember(Value = "battery_carbon")]
            battery_carbon = 241,
            [EnumMember(Value = "box_carbon")]
            box_carbon = 240,
            [EnumMember(Value = "corner_carbon")]
            corner_carbon = 239,
            [EnumMember(Value = "spoiler_carbon")]
            spoiler_carbon = 247,

            [EnumMember(Value = "exhaust_bigfoot")]
            exhaust_bigfoot = 541,
            [EnumMember(Value = "tank_bigfoot")]
            tank_bigfoot = 310,
            [EnumMember(Value = "bumper_bigfoot")]
            bumper_bigfoot = 553,
            [EnumMember(Value = "corner_bigfoot")]
            corner_bigfoot = 245,
            [EnumMember(Value = "halfBox_bigfoot")]
            halfBox_bigfoot = 309,
            [EnumMember(Value = "box_bigfoot")]
            box_bigfoot = 244,
            [EnumMember(Value = "wheel_bigfoot_front")]
            wheel_bigfoot_front = 546,
            [EnumMember(Value = "wheel_bigfoot_back")]
            wheel_bigfoot_back = 547,

            [EnumMember(Value = "wheel_halloween_front")]
            wheel_halloween_front = 614,
            [EnumMember(Value = "wheel_halloween_back")]
            wheel_halloween_back = 613,
            [EnumMember(Value = "battery_halloween")]
            battery_halloween = 607,
            [EnumMember(Value = "exhaust_halloween")]
            exhaust_halloween = 606,
            [EnumMember(Value = "corner_halloween")]
            corner_halloween = 608,
            [EnumMember(Value = "box_halloween")]
            box_halloween = 610,
            [EnumMember(Value = "corner_halloween_light")]
            corner_halloween_light = 609,

            [EnumMember(Value = "wheel_track_snowmobile")]
            wheel_track_snowmobile = 631,
            [EnumMember(Value = "box_snowmobile")]
            box_snowmobile = 639,
            [EnumMember(Value = "corner_snowmobile")]
            corner_snowmobile = 644,
            [EnumMember(Value = "corner_snowmobile_windshield")]
            corner_snowmobile_windshield = 638,
            [EnumMember(Value = "battery_snowmobile")]
            battery_snowmobile = 635,
            [EnumMember(Value = "wheel_ski_snowmobile")]
            wheel_ski_snowmobile = 642,
            [EnumMember(Value = "corner2_snowmobile")]
            corner2_snowmobile = 643,

            [EnumMember(Value = "box_spXmas")]
            box_spXmas = 647,
            [EnumMember(Value = "corner_spXmas")]
            corner_spXmas = 646,
            [EnumMember(Value = "battery_spXmas")]
            battery_spXmas = 621,
            [EnumMember(Value = "wheel_spXmas")]
            wheel_spXmas = 622,

            [EnumMember(Value = "wheel_monster")]
            wheel_monster = 652,

            [EnumMember(Value = "wheel_moto")]
            wheel_moto = 661
        }

        /// <summary>
        /// Compared against PartData.Category in GetMaxPurchasePartsOfType.
        /// </summary>
        public enum PartCategory
        {
            None,
            Wheel,
            Box,
            Special,
            Energy,
            Buff
        }

        /// <summary>
        /// Equipment slot. GetCountOfCocpits counts the cockpit slot, and GetCountOfClothes counts
        /// the other three.
        /// </summary>
        public enum EquipmentPackType
        {
            helmet,
            top_part,
            bottom_part,
            cockpit
        }

        public enum EquipmentElementType
        {
            hero_head,
            hero_neck,
            hero_arm,
            hero_backarm,
            hero_foot,
            hero_backfoot,
            hero_forearm,
            hero_backforearm,
            hero_leg,
            hero_backleg,
            hero_belly,
            hero_ass,
            hero_torso,
            hero_cockpit,
            hero_top,
            hero_bottom
        }

        /// <summary>
        /// Values are explicit. NONE, TOKENS_10, COINS_PACK_1 to COINS_PACK_5, CANDY1, CANDY2,
        /// STARTS1 and STARTS2 have no entry in Purchases, so GetGameCurrencyByPurchaseType returns
        /// zero coins for them.
        /// </summary>
        public enum PurchaseType
        {
            NONE = 0,
            TOKENS_10 = 1,

            FACEBOOK_LIKE = 2,

            COINS_PACK_1 = 3,
            COINS_PACK_2 = 4,
            COINS_PACK_3 = 5,
            COINS_PACK_4 = 6,

            STARTER_PACK = 7,
            STARTER_PACK_UP = 8,
            STARTER_PACK_2 = 9,
            STARTER_PACK_2_UP = 10,

            CARBONPACK1 = 11,
            CARBONPACK2 = 12,
            CARBONPACK3 = 13,
            CARBONPACK4 = 14,

            SPINSPACK1 = 15,
            COINS_PACK_5 = 16,

            DAY_TIER_1 = 17,
            DAY_TIER_2 = 18,
            DAY_TIER_3 = 19,
            DAY_TIER_4 = 20,
            DAY_TIER_5 = 21,
            DAY_TIER_6 = 22,
            DAY_TIER_7 = 23,
            DAY_TIER_8 = 24,
            DAY_TIER_9 = 25,
            DAY_TIER_10 = 26,
            DAY_TIER_11 = 27,
            DAY_TIER_12 = 28,
            DAY_TIER_13 = 29,
            DAY_TIER_14 = 30,

            CANDY1 = 31,
            CANDY2 = 32,

            STARTS1 = 33,
            STARTS2 = 34,
            BIGFOOT_PACK = 35,

            CRYSTAL_PACK = 36, // 80 Crystals
            CRYSTAL_SACK = 37, // 240 Crystals
            CRYSTAL_BAG = 38, // 560 Crystals
            CRYSTAL_TRUCK = 39, // 1600 Crystals
            CRYSTAL_MOUNTAIN = 40, // 4000 Crystals

            COINS_BAG = 41,
            COINS_BOX = 42,

            WATCH_VIDEO_CRYSTAL = 43,
            LOTTERY_TICKET = 44
        }

        /// <summary>
        /// Used as keys of AllTrophyTask and searched for in each TrophyData.TaskList by
        /// GetTrophyDataGyTask.
        /// </summary>
        public enum TrophyTask
        {
            none,
            COMPLETE_MERCURY_PLANET,
            COMPLETE_5TASK_IN_SOMETIR,
            SET_SPEED_50_SOMEPLANET,
            SET_M_350_TITAN,
            COMPLETE_EARTH_ON_3_DEF_WHEEL,
            COMPLETE_TIER_5,
            COMPLETE_CHARON_WITHOUT_TURBINE,
            SET_M_600_TITAN,
            COMPLETE_CYBER_PLANET_NOT_BROKEN,
            COMPLETE_NEPTUNE_WITHOUT_WHEELS,
            COMPLETE_TIER_6,
            COMPLETE_MARS_WITH_1_ENERGY,
            MAKE_FLIP,
            COMPLETE_TIER_3,
            COMPLETE_EARTH_WITH_1400_MONEY,
            COMPLETE_TIER_1,
            COMPLETE_VENUS_WITH_4_ROLL,
            BUY_2_EXHAUST_UP_TO_MAX_LVL,
            COMPLETE_CYBER_WITHOUT_CHECKPOINT,
            COMPLETE_TIER_9
        }

        /// <summary>
        /// Each value is cast to int and used as the AllTrophies key in TrophyProvide.
        /// </summary>
        public enum TrophyIDs
        {
            Alien = 560,
            Bigfoot = 561,
            Dino = 559
        }

        /// <summary>
        /// Each key is matched by substring, crystals1 through crystals5 and then convert_ratio,
        /// and only the first branch that matches runs. A crystal bonus is added to the pack's
        /// current amount: a crystals1 value of 20 takes the pack from 80 to 100, and a second call
        /// with the same config would take it to 120. Values go through Convert.ToInt32, so a value
        /// that cannot be converted throws and PurchasesWasUpdated is not raised.
        /// </summary>
        public static void UpdatePurchases(Dictionary<string, object> iapRewardConfig)
        {
            foreach (KeyValuePair<string, object> pair in iapRewardConfig)
            {
                if (pair.Key.Contains("crystals1"))
                {
                    Purchases[PurchaseType.CRYSTAL_PACK].GameCurrency = new CurrencyItem(Convert.ToInt32(pair.Value) + Purchases[PurchaseType.CRYSTAL_PACK].GameCurrency.Money, CurrencyType.CRYSTALS);
                }
                else if (pair.Key.Contains("crystals2"))
                {
                    Purchases[PurchaseType.CRYSTAL_SACK].GameCurrency = new CurrencyItem(Convert.ToInt32(pair.Value) + Purchases[PurchaseType.CRYSTAL_SACK].GameCurrency.Money, CurrencyType.CRYSTALS);
                }
                else if (pair.Key.Contains("crystals3"))
                {
                    Purchases[PurchaseType.CRYSTAL_BAG].GameCurrency = new CurrencyItem(Convert.ToInt32(pair.Value) + Purchases[PurchaseType.CRYSTAL_BAG].GameCurrency.Money, CurrencyType.CRYSTALS);
                }
                else if (pair.Key.Contains("crystals4"))
                {
                    Purchases[PurchaseType.CRYSTAL_TRUCK].GameCurrency = new CurrencyItem(Convert.ToInt32(pair.Value) + Purchases[PurchaseType.CRYSTAL_TRUCK].GameCurrency.Money, CurrencyType.CRYSTALS);
                }
                else if (pair.Key.Contains("crystals5"))
                {
                    Purchases[PurchaseType.CRYSTAL_MOUNTAIN].GameCurrency = new CurrencyItem(Convert.ToInt32(pair.Value) + Purchases[PurchaseType.CRYSTAL_MOUNTAIN].GameCurrency.Money, CurrencyType.CRYSTALS);
                }
                else if (pair.Key.Contains("convert_ratio"))
                {
                    // The ratio is coins per crystal. Each coin pack's coin amount becomes its
                    // crystal cost times the ratio: a cost of 40 and a ratio of 125 give 5000
                    // coins, and a cost of 200 gives 25000. The casts need both entries to be
                    // CurrenctyConvertInfo.
                    int ratio = Convert.ToInt32(pair.Value);
                    ((CurrenctyConvertInfo)Purchases[PurchaseType.COINS_BAG]).GameCurrency = new CurrencyItem(((CurrenctyConvertInfo)Purchases[PurchaseType.COINS_BAG]).Cost.Money * ratio, CurrencyType.COINS);
                    ((CurrenctyConvertInfo)Purchases[PurchaseType.COINS_BOX]).GameCurrency = new CurrencyItem(((CurrenctyConvertInfo)Purchases[PurchaseType.COINS_BOX]).Cost.Money * ratio, CurrencyType.COINS);
                    // The same ratio is also stored as a shared static value on CurrencyItem.
                    CurrencyItem.COINS_PER_CRYSTAL = ratio;
                }
            }

            // Fires once per call, after every key has been applied, even when the config is
            // empty.
            PurchasesWasUpdated();
        }

        /// <summary>
        /// Linear scan over Purchases values. The first InApplicationPurchaseInfo whose ProductID
        /// is ordinally equal to the argument wins. NONE means that no store product matched.
        /// </summary>
        public static PurchaseType GetPurchaseTypeByProductID(string productID)
        {
            foreach (PurchaseInfo purchaseInfo in Purchases.Values)
            {
                InApplicationPurchaseInfo appPurchaseInfo = purchaseInfo as InApplicationPurchaseInfo;

                if (appPurchaseInfo != null)
                {
                    if (appPurchaseInfo.ProductID.Equals(productID))
                    {
                        return appPurchaseInfo.PurchaseType;
                    }
                }
            }

            return PurchaseType.NONE;
        }

        /// <summary>
        /// Same scan as GetPurchaseTypeByProductID, but returns the entry's StatMoney. A result of
        /// 0 also means that nothing matched.
        /// </summary>
        public static int GetPurchaseMoneyByProductID(string productID)
        {
            foreach (PurchaseInfo purchaseInfo in Purchases.Values)
            {
                InApplicationPurchaseInfo appPurchaseInfo = purchaseInfo as InApplicationPurchaseInfo;

                if (appPurchaseInfo != null)
                {
                    if (appPurchaseInfo.ProductID.Equals(productID))
                    {
                        return appPurchaseInfo.StatMoney;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// An unknown type, e.g. COINS_PACK_1, gives a new zero-coin item rather than null, so
        /// callers can read Money without a check.
        /// </summary>
        public static CurrencyItem GetGameCurrencyByPurchaseType(PurchaseType purchaseType)
        {
            if (Purchases.ContainsKey(purchaseType))
            {
                return Purchases[purchaseType].GameCurrency;
            }
            
            return new CurrencyItem(0, CurrencyType.COINS);
        }

        /// <summary>
        /// Searches only entries whose runtime type is CurrencyPurchaseInfo or derives from it. If
        /// none matches, it returns a new zero-coin item.
        /// </summary>
        public static CurrencyItem GetGameCurrencyByProductID(string productID)
        {
            foreach (PurchaseInfo purchaseInfo in Purchases.Values)
            {
                CurrencyPurchaseInfo currencyPurchaseInfo = purchaseInfo as CurrencyPurchaseInfo;

                if (currencyPurchaseInfo != null)
                {
                    if (currencyPurchaseInfo.ProductID.Equals(productID))
                    {
                        return currencyPurchaseInfo.GameCurrency;
                    }
                }
            }

            return new CurrencyItem(0, CurrencyType.COINS);
        }

        /// <summary>
        /// Works like GetGameCurrencyByProductID but returns GameCurrencySale, with the same
        /// zero-coin fallback.
        /// </summary>
        public static CurrencyItem GetGameCurrencySaleByProductID(string productID)
        {
            foreach (PurchaseInfo purchaseInfo in Purchases.Values)
            {
                CurrencyPurchaseInfo currencyPurchaseInfo = purchaseInfo as CurrencyPurchaseInfo;

                if (currencyPurchaseInfo != null)
                {
                    if (currencyPurchaseInfo.ProductID.Equals(productID))
                    {
                        return currencyPurchaseInfo.GameCurrencySale;
                    }
                }
            }

            return new CurrencyItem(0, CurrencyType.COINS);
        }

        /// <summary>
        /// Collects the ProductID of each InApplicationPurchaseInfo in dictionary enumeration
        /// order; the as/null filter drops entries of other types.
        /// </summary>
        public static List<string> GetAvailableProductIDs()
        {
            return Purchases.Values.Select(p => p as InApplicationPurchaseInfo).Where(p => p != null).Select(p => p.ProductID).ToList();
        }

        /// <summary>
        /// Returns false only for an ID missing from AllEquipComplect. For an ID the player already
        /// owns, it skips the experience award and NewEquipmentWasPurchased but still saves and
        /// returns true.
        /// </summary>
        public static bool PurchaseEquipment(int equipmentID)
        {
            if (!AllEquipComplect.ContainsKey(equipmentID))
            {
                Debug.LogWarning("Incorrect equipmentID: " + equipmentID);
                return false;
            }

            if (!ListPurchasedEquipmentId.Contains(equipmentID))
            {
                // The ID is added before the experience award and the callback, so any
                // NewEquipmentWasPurchased handler already sees EquipmentWasPurchased return true
                // for it.
                ListPurchasedEquipmentId.Add(equipmentID);

                ExperienceManager.AddExperience(AllEquipComplect[equipmentID].GetExperienceByEquipment(), equipmentID.ToString());

                NewEquipmentWasPurchased(equipmentID);
            }

            CoreDataSaver.SavePurchasedEquipment();

            return true;
        }

        /// <summary>
        /// Does nothing for equipment the player does not own. For an owned ID whose slot is not
        /// yet a key, it logs a warning and leaves ActiveEquipmentPack unchanged, but still raises
        /// NewEquipmentIsActive and saves.
        /// </summary>
        public static void ActivateEquipmentPack(CoreDataShop.EquipmentPackType type, int equipmentID)
        {
            if (!ListPurchasedEquipmentId.Contains(equipmentID))
            {
                return;
            }

            if (ActiveEquipmentPack.ContainsKey(type))
            {
                ActiveEquipmentPack[type] = equipmentID;
            }
            else
            {
                Debug.LogWarning("RC CoreDataShop: new equipment " + type + " " + equipmentID + " not active.");
            }

            NewEquipmentIsActive(type, equipmentID);

            CoreDataSaver.SaveUseEquipment();
        }

        public static bool EquipmentWasPurchased(int equipmentID)
        {
            return ListPurchasedEquipmentId.Contains(equipmentID);
        }

        /// <summary>
        /// An empty list returns true. Otherwise the loop stops at the first ID the player does not
        /// own.
        /// </summary>
        public static bool AllEquipmentWasPurchased(List<int> equipmentsID)
        {
            foreach (int equipmentID in equipmentsID)
            {
                if (!EquipmentWasPurchased(equipmentID))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An ID missing from the catalogue counts as locked. A known ID defers to its
        /// EquipmentOfEvent tag through isItemLockedByEvent.
        /// </summary>
        public static bool IsLockedEquip(int equipID)
        {
            return AllEquipComplect.ContainsKey(equipID) ? isItemLockedByEvent(AllEquipComplect[equipID].EquipmentOfEvent) : true;
        }

        /// <summary>
        /// Counts catalogue entries that are owned and in the cockpit slot. An owned ID that is
        /// missing from AllEquipComplect is not counted.
        /// </summary>
        public static int GetCountOfCocpits
        {
            get { return AllEquipComplect.Where(x => ListPurchasedEquipmentId.Contains(x.Key) && x.Value.PackType == CoreDataShop.EquipmentPackType.cockpit).Count(); }
        }

        /// <summary>
        /// Counts the owned entries that the cockpit count leaves out: helmet, top_part and
        /// bottom_part.
        /// </summary>
        public static int GetCountOfClothes
        {
            get { return AllEquipComplect.Where(x => ListPurchasedEquipmentId.Contains(x.Key) && x.Value.PackType != CoreDataShop.EquipmentPackType.cockpit).Count(); }
        }

        /// <summary>
        /// Counts equipment of the given slot that the player could buy right now. An item counts
        /// when it is not locked by an event, is not owned and has SubWin equal to Null. Its price,
        /// after any discount, must also be non-negative and affordable. planeShopCategory matters
        /// only for the 25% discount check.
        /// </summary>
        public static int GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType equipmentType, PlaneGetEquipment.PlaneCategory planeShopCategory = PlaneGetEquipment.PlaneCategory.None)
        {
            int count = 0;

            foreach (var equip in AllEquipComplect)
            {
                if (IsLockedEquip(equip.Key))
                {
                    continue;
                }

                if (equip.Value.PackType == equipmentType)
                {
                    CurrencyItem currencyPrice = AllEquipComplect[equip.Key].CurrencyPrice;

                    currencyPrice = changePriceIfSomeDiscountEventActive(currencyPrice, planeShopCategory);

                    if (!ListPurchasedEquipmentId.Contains(equip.Key) && equip.Value.SubWin == SplashController.SplashNames.Null && currencyPrice.Money >= 0 && CurrencyManager.CanBuyItem(currencyPrice))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Divides distance by 100 and rounds with Mathf.RoundToInt, which rounds halves to the
        /// even number, then pays 50 per step. So 240 gives 2.4, then 2, then 100; 250 gives 2.5,
        /// then 2, then 100; 350 gives 3.5, then 4, then 200. The 100 and 50 are the same values as
        /// BOX_SKUL_DISTANCE and BOX_SKUL_BONUS.
        /// </summary>
        public static int GetBonusForSkulFrame(float distance)
        {
            return Mathf.RoundToInt(distance/100)*50;
        }

        public static float GetPartMass(PartType partType)
        {
            return GetPartPropertyValue(partType, PartPropertyInfo.PartPropertyInfoType.Mass);
        }

        /// <summary>
        /// Returns 0 for an unknown part or when no property entry matches. Otherwise it returns
        /// StartValue plus one UpgradeValue per level above 1: a start of 10, an upgrade of 2 and
        /// level 3 give 10 + 2 × 2 = 14. If several entries share the property type, the last one
        /// in the list wins.
        /// </summary>
        public static float GetPartPropertyValue(PartType partType, PartPropertyInfo.PartPropertyInfoType propertyType)
        {
            if (!AllParts.ContainsKey(partType))
            {
                return 0;
            }

            float value = 0;

            foreach (PartPropertyInfo info in AllParts[partType].AllPartsPropertiesInfo)
            {
                if (info.PartType == propertyType)
                {
                    value = info.StartValue + (RC.RoverPart.GamePartData.GetPartLevel(partType) - 1) * info.UpgradeValue;
                }
            }

            return value;
        }

        /// <summary>
        /// Returns null if the part is missing from the player's UserParts or from AllParts. The
        /// price list is indexed by how many copies the player owns, capped at the last price. With
        /// CountOfParts 3 and prices a, b and c, owning 0 gives a, owning 1 gives b and owning 5
        /// gives c. isFirstPrice ignores the count and takes index 0.
        /// </summary>
        public static CurrencyItem GetCurrencyPriceOfPart(PartType partType, bool isFirstPrice = false)
        {
            if (!GamePartData.UserParts.ContainsKey(partType))
            {
                Debug.LogWarning("RC CoreDataShop: Can't get price of part " + partType + ". UserParts have not this key.");

                return null;
            }
            else if (!AllParts.ContainsKey(partType))
            {
                Debug.LogWarning("RC CoreDataShop: Can't get price of part " + partType + ". AllPartsInfo have not this key.");

                return null;
            }

            if (isFirstPrice)
            {
                return AllParts[partType].CurrencyPrices[0];
            }

            int countOfPart = GamePartData.GetCountOfPart(partType);

            // Any exception here is logged with the part name and becomes a null return, for
            // example when the price list is shorter than CountOfParts.
            try
            {
                return countOfPart < AllParts[partType].CountOfParts ? AllParts[partType].CurrencyPrices[countOfPart] : AllParts[partType].CurrencyPrices[AllParts[partType].CountOfParts - 1];
            }
            catch (Exception exception)
            {
                Debug.LogError(exception.Message + " of part " + partType);
            }

            return null;
        }

        /// <summary>
        /// A part type missing from AllParts counts as locked. A known part defers to its
        /// PartOfEvent tag.
        /// </summary>
        public static bool IsLockedPart(PartType partType)
        {
            return AllParts.ContainsKey(partType) ? isItemLockedByEvent(AllParts[partType].PartOfEvent) : true;
        }

        /// <summary>
        /// Counts parts of the category that the player could buy right now. The null-price check
        /// runs before IsLastPartPurchased, and both run before the discount. So a part with no
        /// price, or one already owned CountOfParts times, never reaches CanBuyItem.
        /// </summary>
        public static int GetMaxPurchasePartsOfType(PartCategory partCategory, PlaneGetEquipment.PlaneCategory planeShopCategory = PlaneGetEquipment.PlaneCategory.None)
        {
            int count = 0;

            foreach (var part in AllParts)
            {
                if (IsLockedPart(part.Key))
                {
                    continue;
                }

                if (part.Value.Category == partCategory)
                {
                    CurrencyItem currencyPrice = CoreDataShop.GetCurrencyPriceOfPart(part.Key);

                    if (currencyPrice != null && !IsLastPartPurchased(part.Key))
                    {
                        currencyPrice = changePriceIfSomeDiscountEventActive(currencyPrice, planeShopCategory);

                        if (AllParts[part.Key].SubWin == SplashController.SplashNames.Null && currencyPrice.Money >= 0 && CurrencyManager.CanBuyItem(currencyPrice))
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// partType must be a key of AllParts, because the dictionary indexer throws otherwise.
        /// GetMaxPurchasePartsOfType passes only keys it has just read from AllParts.
        /// </summary>
        public static bool IsLastPartPurchased(PartType partType)
        {
            return GamePartData.GetCountOfPart(partType) >= AllParts[partType].CountOfParts;
        }

        /// <summary>
        /// The discount applies only when the active event targets plane categories, is Discount25
        /// and includes planeShopCategory. The cut is truncated toward zero before it is
        /// subtracted: 101 becomes 101 − 25 = 76, and 3 stays 3 − 0 = 3. It changes Money on the
        /// item passed in and returns that same object.
        /// </summary>
        private static CurrencyItem changePriceIfSomeDiscountEventActive(CurrencyItem item, PlaneGetEquipment.PlaneCategory planeShopCategory = PlaneGetEquipment.PlaneCategory.None)
        {
            if (GameEventsData.SomeGameEventIsActive)
            {
                GameEvent activeEvent = GameEventsData.ActiveGameEvent;

                if (activeEvent.CurrentEventTarget == GameEvent.EventTarget.PlaneCategory && activeEvent.CurrentEventType == GameEvent.EventType.Discount25 && activeEvent.HasCategory(planeShopCategory))
                {
                    item.Money -= (int)(item.Money * 0.25);
                }
            }

            return item;
        }

        /// <summary>
        /// Locked, and every value without its own case, stay locked; this covers the 2014 and 2015
        /// events. None is always open. The 2016 events are open only while their SpecialEventItem
        /// reports IsActive.
        /// </summary>
        private static bool isItemLockedByEvent(GameSpecialEvents detailEvent)
        {
            switch ((CoreDataShop.GameSpecialEvents)detailEvent)
            {
                case CoreDataShop.GameSpecialEvents.Locked:
                    return true;

                case CoreDataShop.GameSpecialEvents.None:
                    return false;

                case CoreDataShop.GameSpecialEvents.Halloween2016:
                    return !Halloween2016EventItem.IsActive;

                case CoreDataShop.GameSpecialEvents.Xmas2016:
                    return !Xmas2016EventItem.IsActive;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Part catalogue keyed by PartType. It starts empty, and the part lookups here treat a
        /// missing key as unknown or locked.
        /// </summary>
        public static Dictionary<PartType, PartData> AllParts = new Dictionary<PartType, PartData>();

        public const int BOX_SKUL_DISTANCE = 100;

        public const int BOX_SKUL_BONUS = 50;

        /// <summary>
        /// PackProvide adds one copy for each entry, so a part listed twice, such as
        /// corner_starterpack, is granted twice.
        /// </summary>
        public static List<PartType> PartsForStarterPack = new List<PartType>
        {
            PartType.box_starterpack,
            PartType.corner_starterpack,
            PartType.corner_starterpack,
            PartType.battery_starterpack,
            PartType.wheel_starterpack,
            PartType.wheel_starterpack
        };

        /// <summary>
        /// Ten entries: two copies each of the carbon wheel, box, corner and battery, plus one
        /// generator wheel and one spoiler.
        /// </summary>
        public static List<PartType> PartsForCarbonPack = new List<PartType>
        {
            PartType.wheel_carbon,
            PartType.wheel_carbon,
            PartType.box_carbon,
            PartType.box_carbon,
            PartType.corner_carbon,
            PartType.corner_carbon,
            PartType.battery_carbon,
            PartType.battery_carbon,
            PartType.wheel_carbon_generator,
            PartType.spoiler_carbon,
        };

        public static readonly PartType[] Xmas2015Parts = new[]
        {
            PartType.box_xmas_ho,
            PartType.wheel_xmas,
            PartType.corner_xmas,
            PartType.box_xmas_lights
        };
        
        public const int XMAS2015_XMAS1_CABIN = 95;
        public static readonly int[] Xmas2015Equipments = new[]
        {
            XMAS2015_XMAS1_CABIN,
            96,
            480,
            520,
            487,
            189,
            224,
            190,
            484,
            523,
            482,
            483,
            521,
            486,
            481,
            522,
            485,
        };

        public const string Halloween2016 = "Halloween2016";

        /// <summary>
        /// isItemLockedByEvent checks IsActive on this item for anything tagged
        /// GameSpecialEvents.Halloween2016. It is not in SpecialEvents, so GetSpecialEventByName
        /// cannot return it.
        /// </summary>
        public static SpecialEventItem Halloween2016EventItem = new SpecialEventItem()
        {
            EventName = Halloween2016,
            IconID = 321,
            StartTime = new DateTime(2016, 10, 24),
            EndTime = new DateTime(2016, 10, 30, 23, 59, 0),
        };

        public static readonly PartType[] Halloween2016Parts = new[]
        {
            PartType.wheel_halloween_front, 
            PartType.wheel_halloween_back, 
            PartType.battery_halloween, 
            PartType.exhaust_halloween, 
            PartType.corner_halloween, 
            PartType.box_halloween, 
            PartType.corner_halloween_light, 
        };

        public const int HALLOWEEN2016_EQUIP_HERO_CABIN = 611;
        public const int HALLOWEEN2016_EQUIP_HERO_HEAD = 612;
        public static readonly int[] Halloween2016Equipments = new[]
        {
            HALLOWEEN2016_EQUIP_HERO_CABIN,
            HALLOWEEN2016_EQUIP_HERO_HEAD,
        };

        public const string Xmas2016 = "Xmas2016";
        public const int XMAS2016_MAX_ATTEMPTS = 20;
        public const int XMAS2016_ATTEMPTS_PRICE = 1000;
        /// <summary>
        /// Built during static initialization, so every field it reads, such as COINS_FOR_HLOOT,
        /// must be declared above it. Its loot callback adds one token and logs the new balance
        /// with the planet reason. The timer button opens the Xmas offer splash and then sets
        /// showOpenButton to false.
        /// </summary>
        public static SpecialEventItem Xmas2016EventItem = new SpecialEventItem()
        {
            EventName = Xmas2016,
            IconID = 99,
            StartTime = new DateTime(2016, 12, 12),
            EndTime = new DateTime(2016, 12, 28, 23, 59, 0),
                
            Loot = new DailySpecialLoot("Xmas2016Loot", CoreDataShop.COINS_FOR_HLOOT)
            {
                LootFoundedAction = () =>
                {
                    Currency.Currency currency = CurrencyManager.GetCurrency(CurrencyType.TOKENS);
                    currency.AddMoney(1);
                    Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.planet, 1, currency.Balance);
                }
            },

            OnEventIsActive = (specialEventItem, wasActive) =>
            {
                GameModeSpecialEvent.Self.UpdateTimer();
            },
            OnEventJustEnded = RC.UI.XmasIsOverOffer.Xmas2016OnEventJustEnded,
            OnSpecialEventTimerButtonClick = (specialEventItem) =>
            {
                XmasEventOffer xmasEventOffer = SplashController.Instance.xmasEventOffer;
                xmasEventOffer.OpenSplash();
                xmasEventOffer.showOpenButton = false;
            }
        };
        public static readonly PartType[] Xmas2016Parts = new[]
        {
            PartType.wheel_track_snowmobile, 
            PartType.wheel_ski_snowmobile,
            PartType.corner_snowmobile_windshield,
            PartType.corner_snowmobile,
            PartType.corner2_snowmobile,
            PartType.box_snowmobile,
            PartType.battery_snowmobile,
            PartType.corner_spXmas,
            PartType.box_spXmas,
            PartType.wheel_spXmas,
            PartType.battery_spXmas,
        };
        /// <summary>
        /// Also passed as the crystal amount of the COINS_BAG entry in Purchases.
        /// </summary>
        public const int XMAS2016_TOKENS_BOX_PRICE = 40;
        public const int XMAS2016_SNOWMOBILE_CABIN = 632;
        public static readonly int[] Xmas2016Equipments = new[]
        {
            XMAS2016_SNOWMOBILE_CABIN, 
            645,
        };

        public const int XMAS2016_TOKENS_REWARDED_AD = 5;
        public const int XMAS2016_TOKENS_FREE_TOKENS = 5;
        public const int XMAS2016_TOKENS_LOOT = 1;
        public const int XMAS2016_TOKENS_IAP_STARTS1 = 50;
        public const int XMAS2016_TOKENS_IAP_STARTS2 = 300;

        public const int XMAS2016_TOKENS_CHALLENGE_REWARD_EASY = 5;
        public const int XMAS2016_TOKENS_CHALLENGE_REWARD_MEDIUM = 10;
        public const int XMAS2016_TOKENS_CHALLENGE_REWARD_HARD = 15;

        /// <summary>
        /// -1 marks the cache as not yet filled. GetBool receives it by reference, and the setter
        /// stores SetBool's return value in it, so the getter and setter share one cached flag.
        /// </summary>
        private static int hasFreeTokensCache = -1;
        public static bool HasFreeTokens
        {
            get
            {
                return RC2.RC2Utill.GetBool("Xmas2016_HasFreeTokens", 0, ref hasFreeTokensCache);
            }
            set
            {
                hasFreeTokensCache = RC2.RC2Utill.SetBool("Xmas2016_HasFreeTokens", value);
            }
        }

        /// <summary>
        /// Adds delta tokens and logs the change with the provide_inapp reason. When
        /// Analytics.Instance is null only the log is skipped; the tokens are still added.
        /// </summary>
        public static void provideTokens(int delta)
        {
            Currency.Currency ct = CurrencyManager.GetCurrency (CurrencyType.TOKENS);
            ct.AddMoney (delta);

           
            if (Analytics.Instance != null)
            {
                Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.provide_inapp, delta, ct.Balance);
            }  
        }

        /// <summary>
        /// A store pack's content: each listed part (a repeat is one more copy) and equipment.
        /// </summary>
        public static void PackProvide(List<PartType> parts, List<int> equipments)
        {
            foreach (PartType part in parts)
            {
                RC.RoverPart.GamePartData.AddNewPart(part);
            }
            foreach (int equipmentID in equipments)
            {
                // Each call goes through PurchaseEquipment, so an owned ID is not granted twice
                // and an unknown ID only logs a warning.
                PurchaseEquipment(equipmentID);
            }
        }

        /// <summary>
        /// Follows the same pattern as provideTokens for the TICKET currency, logging through the
        /// token balance event with the buy_ticket reason.
        /// </summary>
        public static void provideTickets(int delta)
        {
            Currency.Currency ct = CurrencyManager.GetCurrency(CurrencyType.TICKET);
            ct.AddMoney(delta);


            if (Analytics.Instance != null)
            {
                Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.buy_ticket, delta, ct.Balance);
            }
        }

        /// <summary>
        /// Only Xmas2016EventItem is listed. This initializer runs after that field's, so the list
        /// holds the built item rather than null.
        /// </summary>
        public static List<SpecialEventItem> SpecialEvents = new List<SpecialEventItem>
        {
            Xmas2016EventItem
        };

        /// <summary>
        /// Refers to the same Xmas2016 item object.
        /// </summary>
        public static SpecialEventItem XmasEvent = Xmas2016EventItem;

        /// <summary>
        /// Matches names by ordinal equality over SpecialEvents and returns the first match, or
        /// null when no event has that name.
        /// </summary>
        public static SpecialEventItem GetSpecialEventByName(string eventName)
        {
            foreach (SpecialEventItem specialEvent in SpecialEvents)
            {
                if (specialEvent.EventName.Equals(eventName))
                {
                    return specialEvent;
                }
            }

            return null;
        }

        public static Dictionary<int, TrophyData> AllTrophies = new Dictionary<int, TrophyData>();

        public static Dictionary<TrophyTask, BaseTrophyTask> AllTrophyTask = new Dictionary<TrophyTask, BaseTrophyTask>();

        /// <summary>
        /// The enum value is the AllTrophies key. An unknown ID is ignored; a known one has all its
        /// tasks marked complete.
        /// </summary>
        public static void TrophyProvide(TrophyIDs trophyID)
        {
            if (AllTrophies.ContainsKey((int)trophyID))
            {
                AllTrophies[(int)trophyID].MakeAllTaskComplate();
            }
        }

        /// <summary>
        /// Returns the first trophy, in dictionary enumeration order, whose TaskList contains the
        /// task, or null if none does.
        /// </summary>
        public static TrophyData GetTrophyDataGyTask(TrophyTask trophyTaskId)
        {
            foreach (var trophy in AllTrophies)
            {
                if (trophy.Value.TaskList.Contains(trophyTaskId))
                {
                    return trophy.Value;
                }
            }

            return null;
        }
    }
}
