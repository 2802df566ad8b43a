using System.Collections.Generic;

namespace RC
{
    /// <summary>
    /// Saved progress and statistics of one level, the value type of CoreData.AllLevel.
    /// </summary>
    public class LevelData
    {
        public LevelData(int levelId, bool purchased, bool unlockedByUserLevel)
        {
            LevelId = levelId;
            Purchased = purchased;
            UnlockedByUserLevel = unlockedByUserLevel;
        }

        public int LevelId { get; set; }
        public bool Purchased { get; set; }
        public bool UnlockedByUserLevel { get; set; }
        public bool WasComplete { get; set; }
        public int UserLevel { get; set; }
        public int CountOfTry { get; set; }

        public float RecordMileage { get; set; }
        public float MaxLenght { get; set; }
        public float RecordFlightTime { get; set; }

        /// <summary>
        /// Time points of the record run; the last one is the record time. Never null.
        /// </summary>
        public List<double> RecordTimePoint { get; set; } = new List<double>();

        public int TotalRaceStarts { get; set; }
        public int TotalDeathsByGazoline { get; set; }
        public int TotalDeathsByPilotDown { get; set; }
        public int TotalPartsWereBrake { get; set; }
        public int TotalFinishLevelCount { get; set; }
        public int TotalCoinsCollected { get; set; }
        public int TotalJerrycansCollected { get; set; }
        public int TotalDeliveredSkullFrame { get; set; }
        public float TotalFlyTime { get; set; }
        public float TotalDistanceTravelled { get; set; }
    }
}
