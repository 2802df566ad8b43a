using System;
using System.Collections.Generic;
using RC.Currency;
using UnityEngine;

namespace RC.RoverPart
{
    /// <summary>
    /// The player's parts: how many of each type are owned and to which level each is upgraded.
    /// Levels start at 1; CoreDataLoader fills both tables from the saved data.
    /// </summary>
    public static class GamePartData
    {
        public const int MAX_PART_LEVEL = 5;

        /// <summary>
        /// Part types per shop category, filled by PartManager from the loaded parts.
        /// </summary>
        public static Dictionary<CoreDataShop.PartCategory, List<CoreDataShop.PartType>> AllParts = new Dictionary<CoreDataShop.PartCategory, List<CoreDataShop.PartType>>();

        /// <summary>
        /// Owned count per type. Always the same instance (cleared in place on reload), since
        /// the build area compares references with it.
        /// </summary>
        public static Dictionary<CoreDataShop.PartType, int> UserParts = new Dictionary<CoreDataShop.PartType, int>();

        public static Dictionary<CoreDataShop.PartType, int> PartsLevels = new Dictionary<CoreDataShop.PartType, int>();

        public static Action<CoreDataShop.PartType> UserPartsChanged = delegate { };
        public static Action<CoreDataShop.PartType> UserPartsUpgraded = delegate { };

        public static int GetCountOfPart(CoreDataShop.PartType partType)
        {
            int count;
            return UserParts.TryGetValue(partType, out count) ? count : 0;
        }

        /// <summary>
        /// One more copy: saved at once, and the copy's experience is granted.
        /// </summary>
        public static void AddNewPart(CoreDataShop.PartType partType)
        {
            int copyIndex = GetCountOfPart(partType);
            UserParts[partType] = copyIndex + 1;
            if (!PartsLevels.ContainsKey(partType))
            {
                PartsLevels[partType] = 1;
            }
            CoreDataSaver.SavePart(partType, UserParts[partType]);

            if (CoreDataShop.AllParts.ContainsKey(partType))
            {
                ExperienceManager.AddExperience(new ExperienceItem(CoreDataShop.AllParts[partType].GetExperienceByAddPart(copyIndex)), partType.ToString());
            }
            UserPartsChanged(partType);
        }

        public static int GetPartLevel(CoreDataShop.PartType partType)
        {
            int level;
            return PartsLevels.TryGetValue(partType, out level) ? level : 1;
        }

        public static int GetPartLevel(int partType)
        {
            return GetPartLevel((CoreDataShop.PartType)partType);
        }

        /// <summary>
        /// Every part goes up to the same top level; parts without upgrades (CountOfUpgrades 0)
        /// count as already there.
        /// </summary>
        public static int GetPartMaxLvlUpdate(CoreDataShop.PartType partType)
        {
            return MAX_PART_LEVEL;
        }

        public static int GetPartMaxLvlUpdate(int partType)
        {
            return GetPartMaxLvlUpdate((CoreDataShop.PartType)partType);
        }

        /// <summary>
        /// Price of the next upgrade: entry level - 1 of the part's upgrade prices (the last one
        /// past the end). A new item on each call, since callers discount it in place.
        /// </summary>
        public static CurrencyItem CostOfUpgrade(int partType)
        {
            CoreDataShop.PartType type = (CoreDataShop.PartType)partType;
            if (!CoreDataShop.AllParts.ContainsKey(type) || CoreDataShop.AllParts[type].UpgradeCurrencyPrices == null
                || CoreDataShop.AllParts[type].UpgradeCurrencyPrices.Count == 0)
            {
                return new CurrencyItem(0, CurrencyType.COINS);
            }
            List<CurrencyItem> prices = CoreDataShop.AllParts[type].UpgradeCurrencyPrices;
            CurrencyItem price = prices[Mathf.Clamp(GetPartLevel(type) - 1, 0, prices.Count - 1)];
            return new CurrencyItem(price.Money, price.CurrencyType);
        }

        /// <summary>
        /// Level + 1 with the new level's experience; the caller saves it (CoreDataSaver.SaveProperty).
        /// </summary>
        public static void UpgradePart(CoreDataShop.PartType partType)
        {
            int newLevel = Math.Min(GetPartLevel(partType) + 1, GetPartMaxLvlUpdate(partType));
            PartsLevels[partType] = newLevel;

            if (CoreDataShop.AllParts.ContainsKey(partType))
            {
                ExperienceManager.AddExperience(new ExperienceItem(CoreDataShop.AllParts[partType].GetExperienceByUpgradePart(newLevel - 1)), partType.ToString());
            }
            UserPartsUpgraded(partType);
        }
    }
}
