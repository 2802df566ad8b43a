using System;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// Clock of the free roulette spins. A free spin is due at each slot of
    /// TimerPresets.SpinsTimes (times of day) passed since the last one was given. Times are kept
    /// in local time: the network time plus PrevFreeSpinTimeOffset.
    /// </summary>
    public static class SpinTime
    {
        private const string PREFS_KEY = "PrevFreeSpinTime";
        // No more slots are counted than this, e.g. after months away.
        private const int MAX_SLOTS = 100;

        /// <summary>
        /// Local offset from UTC, which the network time is given in.
        /// </summary>
        public static TimeSpan PrevFreeSpinTimeOffset
        {
            get { return TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow); }
        }

        /// <summary>
        /// When the last free spin was given; null before the first one.
        /// </summary>
        public static DateTime? PrevFreeSpinTime
        {
            get
            {
                long ticks;
                if (!PlayerPrefs.HasKey(PREFS_KEY) || !long.TryParse(PlayerPrefs.GetString(PREFS_KEY), out ticks))
                {
                    return null;
                }
                return new DateTime(ticks);
            }
        }

        public static void SaveSpinTime()
        {
            PlayerPrefs.SetString(PREFS_KEY, now().Ticks.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Number of spin slots passed since the last free spin.
        /// </summary>
        public static int CountOfDateToGiveSpin()
        {
            DateTime? prev = PrevFreeSpinTime;
            if (!prev.HasValue || TimerPresets.SpinsTimes.Count == 0)
            {
                return 0;
            }
            DateTime current = now();
            DateTime slot = nextSlot(prev.Value);
            int count = 0;
            while (slot <= current && count < MAX_SLOTS)
            {
                count++;
                slot = nextSlot(slot);
            }
            return count;
        }

        /// <summary>
        /// The first slot after the last free spin; null before the first one.
        /// </summary>
        public static DateTime? GetNextSpinTime()
        {
            DateTime? prev = PrevFreeSpinTime;
            if (!prev.HasValue || TimerPresets.SpinsTimes.Count == 0)
            {
                return null;
            }
            return nextSlot(prev.Value);
        }

        private static DateTime now()
        {
            return (NTP.IsOk ? NTP.Instance.DateNow : DateTime.UtcNow) + PrevFreeSpinTimeOffset;
        }

        /// <summary>
        /// The earliest slot later than time: later that day, else the first one of the next day.
        /// </summary>
        private static DateTime nextSlot(DateTime time)
        {
            TimeSpan? best = null;
            TimeSpan first = TimeSpan.MaxValue;
            foreach (DateTime slot in TimerPresets.SpinsTimes)
            {
                TimeSpan timeOfDay = slot.TimeOfDay;
                if (timeOfDay < first)
                {
                    first = timeOfDay;
                }
                if (timeOfDay > time.TimeOfDay && (!best.HasValue || timeOfDay < best.Value))
                {
                    best = timeOfDay;
                }
            }
            return best.HasValue ? time.Date + best.Value : time.Date.AddDays(1) + first;
        }
    }
}
