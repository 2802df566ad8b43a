/*
 * Scene-side entry point for AppsFlyer analytics. Init hands the serialized manager prefab to
 * AppsFlyerManager once, and the static SendEvent overloads forward to the shared manager
 * instance. ConversionData keeps a string in PlayerPrefs so that it outlives the session.
 */
using UnityEngine;

namespace RC.SDK {
    //*------------------------------------------------------------*//

    public class AppsFlyerSDK : BaseSDK
    {
        [HideInInspector]
        public const string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
        [HideInInspector]
        public const string AppID = "YOUR_APP_ID";
        //*------------------------------------------------------------*//

        public static string ConversionData
        {
            get
            {
                // Returns an empty string until a value has been stored under this key.
                return PlayerPrefs.GetString("AppsFlyerConversionData", string.Empty);
            }
            set
            {
                // PlayerPrefs writes to disk on PlayerPrefs.Save or a normal quit, so a value set
                // just before a crash can be lost.
                PlayerPrefs.SetString("AppsFlyerConversionData", value);
            }
        }
        [SerializeField]
        private AppsFlyerManager appsFlyerManager;
        //*------------------------------------------------------------*//

        /// <summary>
        /// information which events we can send in current sdk
        /// </summary>
        public enum EventName
        {
            /// <summary>
            /// Member names are sent as event names through ToString, so renaming a member changes
            /// what the plugin receives.
            /// </summary>
            completed_runs_1,
            completed_runs_7,
            completed_runs_30,
            completed_mercury,
            completed_venus,
            completed_earth,
            /// <summary>
            /// The only name that the price overload of the manager's SendEvent passes on.
            /// </summary>
            completed_IAP,
            completed_daily_1,
            completed_daily_3,
            completed_daily_7,
        }
        //*------------------------------------------------------------*//

        public override void Init()
        {
            // If the prefab is unset, WasInit stays false and nothing is logged. The manager check
            // stops a second SDK component from creating another instance.
            if (!WasInit && appsFlyerManager != null && !AppsFlyerManager.WasInit)
            {
                AppsFlyerManager.Init(appsFlyerManager);
                WasInit = true;
            }
        }

        //*------------------------------------------------------------*//

        // Events are dropped until AppsFlyerManager is initialized.
        public static void SendEvent(EventName eventName, object eventData)
        {
            if (AppsFlyerManager.WasInit)
            {
                AppsFlyerManager.Instance.SendEvent(eventName, eventData);
            }
        }

        /// <summary>
        /// eventData here is the price string; the manager drops any name other than completed_IAP.
        /// </summary>
        public static void SendEvent(EventName eventName, string currencyCode, string eventData)
        {
            if (AppsFlyerManager.WasInit)
            {
                AppsFlyerManager.Instance.SendEvent(eventName, currencyCode, eventData);
            }
        }
        //*------------------------------------------------------------*//
    }
}
