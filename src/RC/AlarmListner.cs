/*
 * Relays alarm and new-day events from GlobalTimeCounter to this class's own static actions,
 * subscribing in Start and unsubscribing in OnDestroy. It adds two side effects: the
 * "starterPackAlarm" alarm sets a PlayerPrefs flag, and a new day resets
 * ChallengeData.TodayLiveBoughtCount to zero.
 */
using UnityEngine;

namespace RC
{
    public class AlarmListner : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty delegate, so the relays below can invoke it with no subscribers and
        /// no null check.
        /// </summary>
        public static System.Action<string> OnAlarmAction = delegate { };
        public static System.Action NewDayHasCome = delegate { };
        public static System.Action CheckAlarms = delegate { };

        
        private void OnDestroy() {
            GlobalTimeCounter.AlarmActivate -= onAlarmAction;
            GlobalTimeCounter.NewDayHasCome -= newDayHasCome;
        }

        private void Start() {
            GlobalTimeCounter.AlarmActivate += onAlarmAction;
            GlobalTimeCounter.NewDayHasCome += newDayHasCome;
            CheckAlarms();
        }

        private void onAlarmAction(string alarmID) {
            OnAlarmAction(alarmID);
            if (alarmID.Equals("starterPackAlarm")) {
                PlayerPrefs.SetInt("StarterPackComplete", 1);
            }
        }

        private void newDayHasCome() {
            NewDayHasCome();
            ChallengeData.TodayLiveBoughtCount = 0;
        }
    }
}
