using System;
using System.Collections.Generic;
using RC.UI;

namespace RC.DataItem
{
    /// <summary>
    /// A monthly game event: from 00:00 of day DayActivated for Duration, it doubles a reward
    /// (DoubleCount) or takes 25% off a price (Discount25) for one target.
    /// </summary>
    public class GameEvent
    {
        public enum EventTarget
        {
            Ad,
            Daily,
            LevelEnd,
            Loots,
            PlaneCategory,
            Roulette,
            Upgrade
        }

        public enum EventType
        {
            DoubleCount,
            Discount25
        }

        private readonly List<PlaneGetEquipment.PlaneCategory> categories;
        private readonly List<CoreDataShop.PartType> parts;

        public GameEvent(int dayActivated, int days, EventTarget target, EventType type, int spriteBannerID,
            PlaneGetEquipment.PlaneCategory[] categories = null, CoreDataShop.PartType[] parts = null)
        {
            DayActivated = dayActivated;
            Duration = TimeSpan.FromDays(days);
            CurrentEventTarget = target;
            CurrentEventType = type;
            SpriteBannerID = spriteBannerID;
            this.categories = new List<PlaneGetEquipment.PlaneCategory>(categories ?? new PlaneGetEquipment.PlaneCategory[0]);
            this.parts = new List<CoreDataShop.PartType>(parts ?? new CoreDataShop.PartType[0]);
        }

        public EventTarget CurrentEventTarget { get; private set; }

        public EventType CurrentEventType { get; private set; }

        /// <summary>
        /// Day of the month the event starts on.
        /// </summary>
        public int DayActivated { get; private set; }

        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// tk2d sprite id of the event's banner icon.
        /// </summary>
        public int SpriteBannerID { get; private set; }

        /// <summary>
        /// Shop categories a PlaneCategory event applies to.
        /// </summary>
        public bool HasCategory(PlaneGetEquipment.PlaneCategory category)
        {
            return categories.Contains(category);
        }

        /// <summary>
        /// Parts whose reward a LevelEnd event doubles.
        /// </summary>
        public bool HasPart(CoreDataShop.PartType partType)
        {
            return parts.Contains(partType);
        }

        /// <summary>
        /// Whether the event runs at time (local) in its month.
        /// </summary>
        internal bool IsActiveAt(DateTime time)
        {
            if (DayActivated > DateTime.DaysInMonth(time.Year, time.Month))
            {
                return false;
            }
            DateTime start = new DateTime(time.Year, time.Month, DayActivated);
            return time >= start && time < start + Duration;
        }

        /// <summary>
        /// The end of the run that started last by now: day DayActivated of this month, or of the
        /// previous one while that day is still ahead, plus Duration; a day beyond the month's
        /// length is taken as the month's last day.
        /// </summary>
        internal DateTime EndOfLastStart(DateTime now)
        {
            DateTime month = new DateTime(now.Year, now.Month, 1);
            if (DayActivated > now.Day)
            {
                month = month.AddMonths(-1);
            }
            return month.AddDays(Math.Min(DayActivated, DateTime.DaysInMonth(month.Year, month.Month)) - 1).Add(Duration);
        }
    }
}
