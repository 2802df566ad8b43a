using System.Collections.Generic;
using RC.Currency;
using UnityEngine;

namespace RC.DataItem
{
    /// <summary>
    /// Shop and upgrade data of one part type, an asset under Resources/DataStorage/Parts. The
    /// remote config may later replace the properties, prices, shop position and event.
    /// </summary>
    public class PartData : ScriptableObject
    {
        [SerializeField]
        private CoreDataShop.PartType partType;
        [SerializeField]
        private CoreDataShop.PartCategory category;
        [SerializeField]
        private List<PartPropertyInfo> properties = new List<PartPropertyInfo>();
        /// <summary>
        /// Entry n is the price of copy n + 1, so the owned count indexes it.
        /// </summary>
        [SerializeField]
        private List<CurrencyItem> currencyPrices = new List<CurrencyItem>();
        /// <summary>
        /// Entry n is the price of the upgrade from level n + 1 to level n + 2.
        /// </summary>
        [SerializeField]
        private List<CurrencyItem> upgradeCurrencyPrices = new List<CurrencyItem>();
        [SerializeField]
        private int countOfParts;
        [SerializeField]
        private int countOfUpgrades;
        [SerializeField]
        private int inShopPosition;
        [SerializeField]
        private CoreDataShop.GameSpecialEvents partOfEvent = CoreDataShop.GameSpecialEvents.None;
        /// <summary>
        /// Null means the part is bought directly; otherwise the offer splash that sells it.
        /// </summary>
        [SerializeField]
        private SplashController.SplashNames subWin = SplashController.SplashNames.Null;
        [SerializeField]
        private int iconForMenuID;
        [SerializeField]
        private string localizationCodeName = string.Empty;

        public CoreDataShop.PartType PartType
        {
            get { return partType; }
        }

        public CoreDataShop.PartCategory Category
        {
            get { return category; }
        }

        // The setters keep the lists non-null, so readers can iterate without a check.
        public List<PartPropertyInfo> AllPartsPropertiesInfo
        {
            get { return properties; }
            set { properties = value ?? new List<PartPropertyInfo>(); }
        }

        public List<CurrencyItem> CurrencyPrices
        {
            get { return currencyPrices; }
            set { currencyPrices = value ?? new List<CurrencyItem>(); }
        }

        public List<CurrencyItem> UpgradeCurrencyPrices
        {
            get { return upgradeCurrencyPrices; }
            set { upgradeCurrencyPrices = value ?? new List<CurrencyItem>(); }
        }

        public int CountOfParts
        {
            get { return countOfParts; }
        }

        public int CountOfUpgrades
        {
            get { return countOfUpgrades; }
        }

        public int InShopPosition
        {
            get { return inShopPosition; }
            set { inShopPosition = value; }
        }

        public CoreDataShop.GameSpecialEvents PartOfEvent
        {
            get { return partOfEvent; }
            set { partOfEvent = value; }
        }

        public SplashController.SplashNames SubWin
        {
            get { return subWin; }
        }

        public int IconForMenuID
        {
            get { return iconForMenuID; }
        }

        public string LocalizationCodeName
        {
            get { return localizationCodeName; }
        }

        /// <summary>
        /// Experience for buying copy copyIndex + 1: its price in coins times COINS_XP_COEF.
        /// </summary>
        public int GetExperienceByAddPart(int copyIndex)
        {
            return experienceOfPrice(currencyPrices, copyIndex);
        }

        /// <summary>
        /// Experience for the upgrade to level levelIndex + 1, from the price of that upgrade.
        /// </summary>
        public int GetExperienceByUpgradePart(int levelIndex)
        {
            return experienceOfPrice(upgradeCurrencyPrices, levelIndex - 1);
        }

        /// <summary>
        /// Crystals count at the coin rate; an index past the end takes the last price, and a
        /// free or negative price gives nothing.
        /// </summary>
        internal static int experienceOfPrice(List<CurrencyItem> prices, int index)
        {
            if (prices == null || prices.Count == 0 || index < 0)
            {
                return 0;
            }
            CurrencyItem price = prices[Mathf.Min(index, prices.Count - 1)];
            if (price == null)
            {
                return 0;
            }
            int coins = price.CurrencyType == CurrencyType.CRYSTALS ? price.Money * CurrencyItem.COINS_PER_CRYSTAL : price.Money;
            return coins > 0 ? (int)(coins * CoreData.COINS_XP_COEF) : 0;
        }
    }
}
