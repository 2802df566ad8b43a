/*
 * Holds the live state of the current race and the player's per-level records. Most numeric values
 * sit in private cache fields behind properties whose setters clamp the value and then raise a
 * change delegate. Each delegate defaults to an empty lambda, so raising it never needs a null
 * check. Record setters also write through to the level's entry in CoreData.AllLevel, except in
 * challenge mode. Coin methods update the local counters and forward the amount to
 * CurrencyManager. clearLevel resets only the per-run values before a new attempt, leaving records
 * and statistics in place.
 */
using System;
using System.Collections.Generic;
using RC.Currency;
using RC.DataItem;
using UnityEngine;

namespace RC.Level
{
    public class LevelParam
    {
        public int levelID { get; set; }
        public string levelName { get; set; }

        public bool purchased { get; set; }
        public bool unlockedByUserLevel { get; set; }
        public bool missionWasComplete { get; set; }
        public bool turboIsActivated;
        public bool anyPartWasBroken;
        public bool alreadyActiveVideo;

        /// <summary>
        /// RecordTimePoint is a plain public list with no change event, unlike RealTimePoint below.
        /// </summary>
        public List<double> RecordTimePoint = new List<double>();
        private List<double> realTimePoint = new List<double>();

        public EventHandler newUserLevel = (sender, e) => { };

        public EventHandler energyWasChanged = (sender, e) => { };
        public EventHandler energyIsEmpty = (sender, e) => { };
        public EventHandler mileageWasChanged = (sender, e) => { };
        public EventHandler mileageVectorWasChanged = (sender, e) => { };
        public Action maxLevelLenghtWasChanged = () => { };
        public EventHandler flightTimeWasChanged = (sender, e) => { };
        public Action RealTimePointWasChanged = () => { };
        public EventHandler altitudeWasChanged = (sender, e) => { };
        public EventHandler coinWasChanged = (sender, e) => { };

        public SpecialEventItem SpecialEvent;

        private Texture2D gamePhoto;
        public Texture2D GamePhoto
        {
            get { return gamePhoto; }
            set
            {
                gamePhoto = value;
            }
        }

        private float recordMileageCache;
        /// <summary>
        /// Writes through to the stored level record only when levelID exists in CoreData.AllLevel
        /// and the current mode is not GameModeChallenges. Otherwise only the local cache changes.
        /// </summary>
        public float recordMileage
        {
            get
            {
                return recordMileageCache;
            }
            set
            {
                recordMileageCache = value;
                if(CoreData.AllLevel.ContainsKey(levelID) && !(CoreData.gameMode is GameModeChallenges))
                {
                    CoreData.AllLevel[levelID].RecordMileage = value;
                }
            }
        }

        private int userLevelCache;
        /// <summary>
        /// Every assignment raises newUserLevel, even when the value is unchanged.
        /// </summary>
        public int userLevel
        {
            get { return userLevelCache; }
            set
            {
                userLevelCache = value;
                newUserLevel(null, EventArgs.Empty);
            }
        }

        private int countOfUsingCheckpointCache;
        public int CountOfUsingCheckpoint
        {
            get { return countOfUsingCheckpointCache; }
            set
            {
                countOfUsingCheckpointCache = value;
            }
        }

        private CoreDataShop.PartType[] excludePartsCache = new CoreDataShop.PartType[0];
        public CoreDataShop.PartType[] ExcludeParts
        {
            get { return excludePartsCache; }
            set
            {
                if (value == null)
                {
                    excludePartsCache = new CoreDataShop.PartType[0];
                }
                else
                {
                    excludePartsCache = value;
                }
            }
        }

        private float energyLimitCache;

        public float energyLimit
        {
            get { return energyLimitCache; }
            // Negative limits are stored as 0. Lowering the limit does not shrink the current
            // energy, which is only checked against the limit when energy itself is set.
            set { energyLimitCache = value; if(energyLimitCache <= 0) { energyLimitCache = 0; } }
        }

        private float energyRealLimitCache;

        public float energyRealLimit
        {
            get { return energyRealLimitCache; }
            set {
                energyRealLimitCache = value;
                if(energyRealLimitCache <= 0)
                {
                    energyRealLimitCache = 0;
                }
            }
        }

        private float energyCache;
        public float energy
        {
            get { return energyCache; }
            // Caps the new value at energyLimit, then floors it at 0. With a limit of 50, setting
            // 80 stores 50. Setting -3 stores 0 and raises energyIsEmpty before energyWasChanged.
            // Any value at or below zero raises energyIsEmpty on every assignment.
            set
            {
                energyCache = energyLimit >= value ? value : energyLimit;
                if(energyCache <= 0) { energyCache = 0; energyIsEmpty(null, EventArgs.Empty); }
                energyWasChanged(null, EventArgs.Empty);
            }
        }

        private float mileageCache;
        /// <summary>
        /// Negative mileage is stored as 0, and mileageWasChanged fires on every assignment.
        /// </summary>
        public float mileage { get { return mileageCache; } set { mileageCache = value < 0 ? 0 : value; mileageWasChanged(null, EventArgs.Empty); } }

        private float mileageVectorCache;
        public float mileageVector { get { return mileageVectorCache; }
            set { mileageVectorCache = value < 0 ? 0 : value; mileageVectorWasChanged(null, EventArgs.Empty); } }

        private float maxLevelLenghtCache;
        public float maxLevelLenght
        {
            get { return maxLevelLenghtCache; }
            // The event fires only when the value differs from the cached one; negative values are
            // stored as 0.
            set
            {
                if(maxLevelLenghtCache != value)
                {
                    maxLevelLenghtCache = value < 0 ? 0 : value;
                    maxLevelLenghtWasChanged();
                }
            }
        }

        private float progressCache;
        public float progress
        {
            get { return progressCache; }
            // Keeps progress in the range 0 to 100: 150 is stored as 100 and -5 as 0.
            set
            {
                progressCache = value < 0 ? 0 : value;
                progressCache = progressCache > 100 ? 100 : progressCache;
            }
        }

        private float recordFlightTimeCache;
        public float recordFlightTime { get {
                return recordFlightTimeCache; } set {
                // While the game state is criticalAltitude the assignment is ignored entirely.
                // Otherwise the record is cached and written through under the same rule as
                // recordMileage.
                if(CoreData.gameState != CoreData.GameState.criticalAltitude) {
                    recordFlightTimeCache = value;
                    if(CoreData.AllLevel.ContainsKey(levelID) && !(CoreData.gameMode is GameModeChallenges))
                    {
                        CoreData.AllLevel[levelID].RecordFlightTime = value;
                    }
                }
            }
        }
        private float flightTimeCache;
        /// <summary>
        /// Also ignored during criticalAltitude. Otherwise negative times are stored as 0 and
        /// flightTimeWasChanged fires.
        /// </summary>
        public float flightTime { get { return flightTimeCache; } set { if(CoreData.gameState != CoreData.GameState.criticalAltitude) { flightTimeCache = value < 0 ? 0 : value; flightTimeWasChanged(null, EventArgs.Empty); } } }
        /// <summary>
        /// Replacing the list raises RealTimePointWasChanged. Changing the existing list in place
        /// does not.
        /// </summary>
        public List<double> RealTimePoint { get { return realTimePoint; } set { realTimePoint = value; RealTimePointWasChanged(); } }

        private float altitudeCache;
        public float altitude { get { return altitudeCache; } set { altitudeCache = value; altitudeWasChanged(null, EventArgs.Empty); } }

        private int coinCache;
        public int Coin { get { return coinCache; } set { coinCache = value; } }

        private int coinAccumCache;
        public int CoinAccum { get { return coinAccumCache; } set { coinAccumCache = value; } }

        /// <summary>
        /// Coin and CoinAccum are each floored at 0, but CurrencyManager always receives the full
        /// amount. With Coin at 5, adding -8 leaves Coin at 0 while -8 is still passed on.
        /// </summary>
        public void addCoin(int addedCoin)
        {
            Coin = Coin + addedCoin >= 0 ? Coin + addedCoin : 0;
            CoinAccum = CoinAccum + addedCoin >= 0 ? CoinAccum + addedCoin : 0;
            coinWasChanged(null, EventArgs.Empty);
            CurrencyManager.AddMoney(addedCoin, CurrencyType.COINS, CurrencyManager.REASON_OF_CHANGE.none);
        }

        /// <summary>
        /// Only a COINS item updates the local coin counters and raises coinWasChanged. Items of
        /// every currency type are forwarded to CurrencyManager.
        /// </summary>
        public void addCurrency(CurrencyItem currencyItem)
        {
            if(currencyItem.CurrencyType == CurrencyType.COINS)
            {
                Coin = Coin + currencyItem.Money >= 0 ? Coin + currencyItem.Money : 0;
                CoinAccum = CoinAccum + currencyItem.Money >= 0 ? CoinAccum + currencyItem.Money : 0;
                coinWasChanged(null, EventArgs.Empty);
            }
            CurrencyManager.AddMoney(currencyItem, CurrencyManager.REASON_OF_CHANGE.none);
        }

        public void addCrystals(int crystal)
        {
            CurrencyManager.AddMoney(crystal, CurrencyType.CRYSTALS, CurrencyManager.REASON_OF_CHANGE.none);
        }

        public void addCandy(int candy)
        {
            CurrencyManager.AddMoney(candy, CurrencyType.CANDY, CurrencyManager.REASON_OF_CHANGE.none);
        }

        private int countOfBoxCache;
        public int countOfBox { get { return countOfBoxCache; } set { countOfBoxCache = value; } }

        private int countOfTryCache;
        public int countOfTry { get { return countOfTryCache; } set { countOfTryCache = value; } }

        private int countOfRefuelCache;
        public int countOfRefuel { get { return countOfRefuelCache; } set { countOfRefuelCache = value; } }

		// STATISTICS

		private int totalRaceStartsCache;
		public int totalRaceStarts { get { return totalRaceStartsCache; } set { totalRaceStartsCache = value; } }

		private int totalDeathsByGazolineCache;
		public int totalDeathsByGazoline { get { return totalDeathsByGazolineCache; } set { totalDeathsByGazolineCache = value; } }

		private int totalDeathsByPilotDownCache;
		public int totalDeathsByPilotDown { get { return totalDeathsByPilotDownCache; } set { totalDeathsByPilotDownCache = value; } }

		private int totalPartsWereBrakeCache;
		public int totalPartsWereBrake { get { return totalPartsWereBrakeCache; } set { totalPartsWereBrakeCache = value; } }

		private int totalFinishLevelCountCache;
		public int totalFinishLevelCount { get { return totalFinishLevelCountCache; } set { totalFinishLevelCountCache = value; } }

		private int totalCoinsCollectedCache;
		public int totalCoinsCollected { get { return totalCoinsCollectedCache; } set { totalCoinsCollectedCache = value; } }

		private int totalJerrycansCollectedCache;
		public int totalJerrycansCollected { get { return totalJerrycansCollectedCache; } set { totalJerrycansCollectedCache = value; } }

		private float totalFlyTimeCache;
		public float totalFlyTime { get { return totalFlyTimeCache; } set { totalFlyTimeCache = value; } }

		private float totalDistanceTravelledCache;
		public float totalDistanceTravelled { get { return totalDistanceTravelledCache; } set { totalDistanceTravelledCache = value; } }

		private int totalDeliveredSkullFrameCache;
		public int totalDeliveredSkullFrame { get { return totalDeliveredSkullFrameCache; } set { totalDeliveredSkullFrameCache = value; } }

		/// <summary>
		/// Resets per-run state by writing the cache fields directly, so no change delegate fires.
		/// The records, the statistics, userLevel, ExcludeParts, the purchase and unlock flags, and
		/// RecordTimePoint keep their values. realTimePoint is emptied in place without raising
		/// RealTimePointWasChanged.
		/// </summary>
		public void clearLevel()
        {
            turboIsActivated = false;
            anyPartWasBroken = false;
            alreadyActiveVideo = false;

            energyRealLimitCache = 0;
            energyLimitCache = 0;
            energyCache = 0;
            flightTimeCache = 0;
            mileageCache = 0;
            mileageVectorCache = 0;
            altitudeCache = 0;
            coinCache = 0;
            coinAccumCache = 0;
            progress = 0;
            countOfBoxCache = 0;
            countOfRefuel = 0;
            countOfUsingCheckpointCache = 0;
            gamePhoto = null;
            realTimePoint.Clear();
        }


    }
}
