using System.Collections.Generic;
using RC.Currency;
using UnityEngine;

namespace RC.DataItem
{
    /// <summary>
    /// One cockpit or piece of pilot clothing, an asset under Resources/DataStorage/Equipment. The
    /// remote config may later replace the price, event and shop position.
    /// </summary>
    public class EquipmentData : ScriptableObject
    {
        [SerializeField]
        private int id;
        /// <summary>
        /// TextPresets key of the shown name.
        /// </summary>
        [SerializeField]
        private string equipmentName = string.Empty;
        [SerializeField]
        private CoreDataShop.EquipmentPackType packType;
        [SerializeField]
        private CurrencyItem currencyPrice = new CurrencyItem(0, CurrencyType.COINS);
        [SerializeField]
        private int inShopPosition;
        [SerializeField]
        private CoreDataShop.GameSpecialEvents equipmentOfEvent = CoreDataShop.GameSpecialEvents.None;
        /// <summary>
        /// Null means it is bought directly; otherwise the offer splash that sells it.
        /// </summary>
        [SerializeField]
        private SplashController.SplashNames subWin = SplashController.SplashNames.Null;
        /// <summary>
        /// Heaviest rover this cockpit can carry; unused by clothing.
        /// </summary>
        [SerializeField]
        private float massLimit;

        private bool isViewed;

        public int ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return equipmentName; }
        }

        public CoreDataShop.EquipmentPackType PackType
        {
            get { return packType; }
        }

        public CurrencyItem CurrencyPrice
        {
            get { return currencyPrice; }
            set { currencyPrice = value; }
        }

        public int InShopPosition
        {
            get { return inShopPosition; }
            set { inShopPosition = value; }
        }

        public CoreDataShop.GameSpecialEvents EquipmentOfEvent
        {
            get { return equipmentOfEvent; }
            set { equipmentOfEvent = value; }
        }

        public SplashController.SplashNames SubWin
        {
            get { return subWin; }
        }

        public float MassLimit
        {
            get { return massLimit; }
        }

        /// <summary>
        /// Whether the player has seen it in the shop (the "new" badge); read from prefs by the
        /// category shop.
        /// </summary>
        public bool IsViewed
        {
            get { return isViewed; }
            set { isViewed = value; }
        }

        /// <summary>
        /// Experience for buying it, from its price as for parts.
        /// </summary>
        public ExperienceItem GetExperienceByEquipment()
        {
            return new ExperienceItem(PartData.experienceOfPrice(new List<CurrencyItem> { currencyPrice }, 0));
        }
    }
}
