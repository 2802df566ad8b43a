/*
 * Schedules and cancels Android local notifications identified by string ids and records those ids
 * as a string array in PlayerPrefs. SetOnesNotification derives the integer Android id from the
 * string id with CryptUtility.Md5IntByString; CancelNotificationBuId uses the same call, so the
 * two stay matched. UpdateLocalNotifications builds the whole set from timer presets, daily and
 * monthly game events, special event starts, the daily challenge timer, two Christmas reminders
 * and the roulette spin timer. Every schedule uses the device's local clock except the roulette
 * reminder, which needs NTP time. If NTP has not succeeded yet, that reminder is deferred through
 * a one-time NTP.DateChanged subscription.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using RC.UI;
using RC.DataItem;
using RC.Currency;
using RC.MiniGame;

namespace RC.SDK
{
    public class NotificationManager
    {
        /// <summary>
        /// PlayerPrefs key holding the string ids that were passed to SetOnesNotification and not
        /// yet removed by a cancel or clear.
        /// </summary>
        private const string NotificationIdsKey = "NotificationIds";

        private static void userNotificationCheckSetting()
        {
        }

        /// <summary>
        /// alertTime is a delay in seconds from now; the id is recorded once, even when the same id
        /// is scheduled again.
        /// </summary>
        public static void SetOnesNotification(string objectSenderID, string text, double alertTime)
        {
            string[] ids = PlayerPrefsX.GetStringArray(NotificationIdsKey);

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.SetOnesNotification : Add android notification " + objectSenderID +
                          " text: " + text + "alertTime" + alertTime + ";");
            }

            var notificationParams = new AndroidNotificationParams
            {
                Id = CryptUtility.Md5IntByString(objectSenderID),
                Delay = TimeSpan.FromSeconds(alertTime),
                Title = Application.productName,
                Message = text,
                Ticker = Application.productName,
                Sound = true,
                Vibrate = true,
                Light = true,
                SmallIcon = AndroidNotificationIcon.Message,
                SmallIconColor = new Color(0f, 0f, 0.5f),
                LargeIcon = "app_icon"
            };

            AndroidNotificationManager.SendCustom(notificationParams);

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.SetOnesNotification : RC NotificationManager Add android notification " +
                          objectSenderID + " text: " + text + "alertTime" + (int)alertTime + ";");
            }

            // Appends only unseen ids, so rescheduling an id keeps the stored list free of
            // duplicates.
            if (!ids.Contains(objectSenderID))
            {
                List<string> idList = ids.ToList();
                idList.Add(objectSenderID);
                ids = idList.ToArray();
                PlayerPrefsX.SetStringArray(NotificationIdsKey, ids);
            }
        }

        /// <summary>
        /// Cancels on Android only when the id is in the stored list; an id missing from
        /// PlayerPrefs is only logged.
        /// </summary>
        public static void CancelNotificationBuId(string objectSenderID)
        {
            string[] ids = PlayerPrefsX.GetStringArray(NotificationIdsKey);
            List<string> idList = ids.ToList();

            if (ids.Contains(objectSenderID))
            {
                AndroidNotificationManager.Cancel(CryptUtility.Md5IntByString(objectSenderID));
                idList.Remove(objectSenderID);
                PlayerPrefsX.SetStringArray(NotificationIdsKey, idList.ToArray());

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NotificationManager.CancelNotificationBuId : CancelAndroidLocalNotification " + objectSenderID + ";");
                }
            }
            else if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.CancelNotificationBuId : AndroidLocalNotification not cancelled and not exist" + objectSenderID + ";");
            }
        }

        /// <summary>
        /// Returns the ids recorded by SetOnesNotification, not a record of which notifications
        /// were actually delivered.
        /// </summary>
        public static string[] GetAllReceivedNotifiactionID()
        {
            string[] ids = PlayerPrefsX.GetStringArray(NotificationIdsKey);
            return ids;
        }

        /// <summary>
        /// Removes every non-empty id from the stored list, then cancels all Android notifications,
        /// including any that were never recorded.
        /// </summary>
        public static void ClearReceivedLocalNotifications()
        {
            string[] ids = PlayerPrefsX.GetStringArray(NotificationIdsKey);
            List<string> idList = ids.ToList();

            foreach (string id in ids)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    idList.Remove(id);

                    if (SplashDevMenu.isLogDebugInfo)
                    {
                        Debug.Log("NotificationManager.ClearLocalNotifications : clear NotificationIds in playerprefs;");
                    }
                }
            }

            PlayerPrefsX.SetStringArray(NotificationIdsKey, idList.ToArray());
            AndroidNotificationManager.CancelAll();

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.ClearLocalNotifications : AllAndroidLocalNotification cleared!;");
            }
        }

        /// <summary>
        /// Reschedules every reminder; scheduling an id that already exists reuses the same Android
        /// id.
        /// </summary>
        public static void UpdateLocalNotifications()
        {
            CoreData.GameModes.Moon.ChallengeData.UpdateNotifiaction();

            DateTime now = DateTime.Now;
            int index = 0;
            // Only future times are scheduled, and index counts only those, e.g. if the first
            // preset has passed, the second one becomes "DoubleTokens0".
            foreach (DateTime notificationTime in TimerPresets.notificationList)
            {
                if (now < notificationTime)
                {
                    double notifTime = Math.Abs((notificationTime - now).TotalSeconds);

                    if (SplashDevMenu.isLogDebugInfo)
                    {
                        Debug.Log("NotificationManager.UpdateLocalNotifications : notificationTime " + notificationTime +
                                  " now " + now + " notifTime " + notifTime);
                    }

                    SetOnesNotification("DoubleTokens" + index, TextPresets.Additional_lost_christmas_gifts_appeared, notifTime);
                    index++;
                }
            }

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.UpdateLocalNotifications : start adding game event notifications");
            }

            DateTime currentTime = DateTime.Now;

            // Next 10:00 local time, e.g. at 09:30 the delay is 1800 s today; at 10:00 or later it
            // moves to tomorrow.
            DateTime nextEventTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 10, 0, 0);
            if (currentTime >= nextEventTime)
            {
                nextEventTime = nextEventTime.AddDays(1);
            }

            // Event notifications are keyed by day of month.
            if (GameEventsData.AllGameEventNotifications.ContainsKey(nextEventTime.Day))
            {
                string text = TextPresets.Get(GameEventsData.AllGameEventNotifications[nextEventTime.Day]);
                double delay = Math.Abs((nextEventTime - currentTime).TotalSeconds);
                SetOnesNotification("GameEvent_" + nextEventTime.Day, text, delay);
            }

            // The id "GameEvent_" plus the day can match the one scheduled just above, in which
            // case that notification is scheduled again with the same id.
            List<GameEvent> nextGameEvents = GameEventsData.GetNextGameEvents(2);
            foreach (GameEvent gameEvent in nextGameEvents)
            {
                if (GameEventsData.AllGameEventNotifications.ContainsKey(gameEvent.DayActivated))
                {
                    string text = TextPresets.Get(GameEventsData.AllGameEventNotifications[gameEvent.DayActivated]);
                    // Builds the event date in the current month; a day earlier than today is
                    // assumed to be next month, and a day that does not exist in that month moves
                    // to the following month.
                    DateTime eventMonth = new DateTime(currentTime.Year, currentTime.Month, 1, 10, 0, 0);
                    // E.g. on 20 March, day 5 gives 5 April at 10:00; on 31 January, day 30 moves
                    // past February (too short) to 30 March.
                    if (gameEvent.DayActivated < currentTime.Day)
                    {
                        eventMonth = eventMonth.AddMonths(1);
                    }
                    if (gameEvent.DayActivated > DateTime.DaysInMonth(eventMonth.Year, eventMonth.Month))
                    {
                        eventMonth = eventMonth.AddMonths(1);
                    }
                    DateTime eventTime = eventMonth.AddDays(gameEvent.DayActivated - 1);

                    double delay = Math.Abs((eventTime - currentTime).TotalSeconds);
                    SetOnesNotification("GameEvent_" + gameEvent.DayActivated, text, delay);
                }
            }

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.UpdateLocalNotifications : start adding xmas notifiactions");
            }

            foreach (SpecialEventItem specialEvent in CoreDataShop.SpecialEvents)
            {
                // Special events without notification text are skipped.
                if (specialEvent.NotificationText.Equals(string.Empty))
                    continue;

                // Scheduled for 10:01 local time on the start day, and only if that moment is
                // still ahead.
                DateTime startTime = new DateTime(specialEvent.StartTime.Year, specialEvent.StartTime.Month,
                    specialEvent.StartTime.Day, 10, 1, 0);
                if (currentTime < startTime)
                {
                    string text = TextPresets.Get(specialEvent.NotificationText);
                    double delay = Math.Abs((startTime - currentTime).TotalSeconds);
                    SetOnesNotification("GameSpecialEvent_" + specialEvent.EventName, text, delay);
                }
            }

            if (GameModeDailyChallenges.Timer.IsActive)
            {
                // The timer's remaining value and the preset offset are added together and passed
                // as seconds.
                double delay = GameModeDailyChallenges.Timer.Remaining;
                delay += TimerPresets.Restart_new_daily_notif;
                SetOnesNotification("DailyChallengeTimer", TextPresets.Get(TextPresets.Daily_rover_challenge_awaiting_you), delay);
            }

            xmas2016Notifications1();
            xmas2016Notifications2();

            // When NTP has not succeeded yet, the roulette reminder waits for the next
            // DateChanged.
            if (NTP.IsOk)
            {
                rouletteSpinsNotifications();
            }
            else
            {
                NTP.DateChanged += rouletteSpinsNotifications_DateChanged;
            }
        }

        public static void InitRemoteNotification()
        {
        }

        public static void ClearApplicationBage()
        {
        }

        /// <summary>
        /// Reminds the player 300 s from now while they hold at least 40 tokens and have not
        /// collected every gift.
        /// </summary>
        private static void xmas2016Notifications1()
        {
            int tokens = CurrencyManager.GetCurrency(CurrencyType.TOKENS).Balance;
            if (tokens >= 40 && XmasCollection.NumberOfGifts < XmasCollection.AllGiftCount)
            {
                SetOnesNotification("Xmas2016Notifiction1",
                    TextPresets.Get(TextPresets.XMAS2016_DONT_FORGET_TO_OPEN_YOUR_CHRISTMAS_BOX), 300d);
            }

            if (SplashDevMenu.isLogDebugInfo)
            {
                // Builds a DateTime 300 s after year 1 only to print the delay.
                DateTime delayDate = new DateTime(TimeSpan.FromSeconds(300d).Ticks);
                Debug.Log("(4ca373) Xmas2016Notifiction1 " + delayDate);
            }
        }

        private static void xmas2016Notifications2()
        {
            if (!CoreData.EventActive("Xmas2016"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NotificationManager.xmas2016Notifications2 (441360-0) Xmas is not active");
                }
                return;
            }

            // Midnight tomorrow in local time; nothing is scheduled if that is after the event's
            // end time.
            DateTime target = DateTime.Now.Date.AddDays(1);
            if (target > CoreDataShop.Xmas2016EventItem.EndTime)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NotificationManager.xmas2016Notifications2 (441360-1) Xmas will not active");
                }
                return;
            }

            target = target.ToLocalTime();
            // From midnight the hour is 0, so 9 hours are added, giving 09:00 tomorrow, e.g. at
            // 22:00 today the delay is 39600 s.
            int hoursToAdd = 9 - target.Hour;
            if (hoursToAdd > 0)
            {
                target = target.AddHours(hoursToAdd);
            }

            SetOnesNotification("Xmas2016Notifiction2", TextPresets.Get(TextPresets.XMAS2016_GET_YOUR_FREE_TOKENS),
                (target - DateTime.Now).TotalSeconds);
            // This log is written on every run, not only when debug logging is on.
            Debug.LogFormat("NotificationManager.xmas2016Notifications2 (441360-2) now:{0}, target:{1}",
                DateTime.Now.ToString(), target.ToString());
        }

        /// <summary>
        /// Unsubscribes before running, so each subscription triggers the roulette reminder once.
        /// </summary>
        private static void rouletteSpinsNotifications_DateChanged(DateTime now)
        {
            NTP.DateChanged -= rouletteSpinsNotifications_DateChanged;
            rouletteSpinsNotifications();
        }

        /// <summary>
        /// Cancels any pending "SpinsRemains" first, so at most one such reminder exists; nothing
        /// new is scheduled when spins are full, no next spin time exists or NTP is not ready.
        /// </summary>
        private static void rouletteSpinsNotifications()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.rouletteSpinsNotifications : (3dc939-28253a) RC NotificationManager start adding roulette spins notifiactions");
            }

            CancelNotificationBuId("SpinsRemains");

            if (CoreData.SpinsAvailable >= MiniGames.MaxCountOfSpins)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NotificationManager.rouletteSpinsNotifications : (3dc939-2a225c) SpinsAvailable >= MaxCountOfSpins");
                }
                return;
            }

            DateTime? spinTime = SpinTime.GetNextSpinTime();
            if (!spinTime.HasValue)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NotificationManager.rouletteSpinsNotifications : (3dc939-2a225c) spinTime has not value");
                }
                return;
            }

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.rouletteSpinsNotifications : (3dc939-2a225c) spinTime : " + spinTime);
            }

            if (!NTP.IsOk)
                return;

            // NTP time shifted by PrevFreeSpinTimeOffset, e.g. spinTime 14:00 and a shifted now of
            // 13:30 give a 1800 s delay.
            DateTime now = NTP.Instance.DateNow + SpinTime.PrevFreeSpinTimeOffset;

            TimeSpan nextSpinTimeSpan = spinTime.Value - now;

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NotificationManager.rouletteSpinsNotifications : (3dc939-61ec09) nextSpinTimeSpan : " + nextSpinTimeSpan);
            }

            double delay = Math.Abs(nextSpinTimeSpan.TotalSeconds);
            SetOnesNotification("SpinsRemains", TextPresets.Get(TextPresets.Free_roulette_spin_is_available), delay);
        }
    }
}
