using System;
using System.Collections.Generic;
using System.Linq;
using RC.UI;

namespace RC.DataItem
{
    /// <summary>
    /// The monthly calendar of game events, by local date. Days stay within 28, so every event
    /// happens in every month; three-day events are announced on each of their days.
    /// </summary>
    public static class GameEventsData
    {
        /// <summary>
        /// Kept in day order. ActiveGameEvent takes the first entry that is active, so if two
        /// ranges ever overlapped, the one listed earlier would win.
        /// </summary>
        public static readonly List<GameEvent> AllGameEvents = new List<GameEvent>
        {
            new GameEvent(1, 3, GameEvent.EventTarget.Ad, GameEvent.EventType.DoubleCount, 801),
            new GameEvent(5, 1, GameEvent.EventTarget.PlaneCategory, GameEvent.EventType.Discount25, 802,
                new[] { PlaneGetEquipment.PlaneCategory.wheels }),
            new GameEvent(7, 3, GameEvent.EventTarget.LevelEnd, GameEvent.EventType.DoubleCount, 803,
                null, new[] { CoreDataShop.PartType.box_skul }),
            new GameEvent(11, 1, GameEvent.EventTarget.PlaneCategory, GameEvent.EventType.Discount25, 804,
                new[] { PlaneGetEquipment.PlaneCategory.clothes }),
            new GameEvent(13, 3, GameEvent.EventTarget.Roulette, GameEvent.EventType.DoubleCount, 805),
            new GameEvent(17, 1, GameEvent.EventTarget.PlaneCategory, GameEvent.EventType.Discount25, 806,
                new[] { PlaneGetEquipment.PlaneCategory.frames }),
            new GameEvent(19, 3, GameEvent.EventTarget.Daily, GameEvent.EventType.DoubleCount, 807),
            new GameEvent(23, 1, GameEvent.EventTarget.PlaneCategory, GameEvent.EventType.Discount25, 808,
                new[] { PlaneGetEquipment.PlaneCategory.utils }),
            new GameEvent(24, 3, GameEvent.EventTarget.Loots, GameEvent.EventType.DoubleCount, 809),
            new GameEvent(27, 1, GameEvent.EventTarget.PlaneCategory, GameEvent.EventType.Discount25, 810,
                new[] { PlaneGetEquipment.PlaneCategory.cockpits }),
            new GameEvent(28, 1, GameEvent.EventTarget.Upgrade, GameEvent.EventType.Discount25, 811),
        };

        /// <summary>
        /// Day of the month -> TextPresets key of the notification sent at 10:00 that day.
        /// </summary>
        public static readonly Dictionary<int, string> AllGameEventNotifications = new Dictionary<int, string>
        {
            { 1, TextPresets.NOTIFICATION_DOUBLE_COINS_FROM_ADS },
            { 2, TextPresets.NOTIFICATION_DONT_MISS_COINS },
            { 3, TextPresets.NOTIFICATION_LAST_DAY_COINS },
            { 5, TextPresets.NOTIFICATION_DISCOUNT25_WHEELS },
            { 7, TextPresets.NOTIFICATION_DOUBLE_SKULL_FRAME_BONUS },
            { 8, TextPresets.NOTIFICATION_DONT_MISS_SKULL_BONUS },
            { 9, TextPresets.NOTIFICATION_LAST_DAY_SKULL_BONUS },
            { 11, TextPresets.NOTIFICATION_DISCOUNT25_CLOTH },
            { 13, TextPresets.NOTIFICATION_FREE_ROULETE_SPINS },
            { 14, TextPresets.NOTIFICATION_DONT_MISS_ROULETTE_SPINS },
            { 15, TextPresets.NOTIFICATION_LAST_DAY_ROULETTE_SPINS },
            { 17, TextPresets.NOTIFICATION_DISCOUNT25_FRAMES },
            { 19, TextPresets.NOTIFICATION_DOUBLE_DAILY_BONUS },
            { 20, TextPresets.NOTIFICATION_DONT_MISS_DOUBLE_DAILY },
            { 21, TextPresets.NOTIFICATION_LAST_DAY_DOUBLE_DAILY },
            { 23, TextPresets.NOTIFICATION_DISCOUNT25_UTILITY_PARTS },
            { 24, TextPresets.NOTIFICATION_DOUBLE_COINS_LEVEL },
            { 25, TextPresets.NOTIFICATION_DONT_MISS_DOUBLE_COINS_LEVEL },
            { 26, TextPresets.NOTIFICATION_LAST_DAY_DOUBLE_COINS_LEVEL },
            { 27, TextPresets.NOTIFICATION_DISCOUNT25_COCKPITS },
            { 28, TextPresets.NOTIFICATION_DISCOUNT25_UPGRADE },
        };

        /// <summary>
        /// The event running now, or null.
        /// </summary>
        public static GameEvent ActiveGameEvent
        {
            get
            {
                // Read the clock once so every event is tested against the same local instant.
                DateTime now = DateTime.Now;
                return AllGameEvents.FirstOrDefault(gameEvent => gameEvent.IsActiveAt(now));
            }
        }

        public static bool SomeGameEventIsActive
        {
            get { return ActiveGameEvent != null; }
        }

        /// <summary>
        /// The next count events that start after today, in order, wrapping into next month.
        /// </summary>
        public static List<GameEvent> GetNextGameEvents(int count)
        {
            // Days up to today move to next month (+31); the largest day, 28, stays below 1 + 31.
            // Example on the 25th: 27 -> 27, 28 -> 28, 1 -> 32, 24 -> 55, 25 -> 56. An event
            // starting today goes last.
            int today = DateTime.Now.Day;
            // A negative count gives an empty list; a count above the list size gives every event.
            return AllGameEvents
                .OrderBy(gameEvent => gameEvent.DayActivated > today ? gameEvent.DayActivated : gameEvent.DayActivated + 31)
                .Take(Math.Max(count, 0))
                .ToList();
        }
    }
}
