/*
 * Reports game analytics events to the AppsFlyer plugin through one shared instance. Init clones
 * the given prefab once and stores the clone as Instance. It then configures the plugin on that
 * clone. Later Init calls are ignored while a stored instance exists. The clone marks itself ready
 * through the inherited InitWasSuccess flag, which WasInit reads, so callers test WasInit before
 * touching Instance. Events go to the plugin under the ToString text of their EventName value.
 */
using UnityEngine;
using System.Collections.Generic;
using RC.UI;

public class AppsFlyerManager : BaseSDKManager
{
    private static AppsFlyerManager instanceCache = null;

    //*------------------------------------------------------------*//

    private AppsFlyerManager()
    {
        ;
    }
    //*------------------------------------------------------------*//

    public static AppsFlyerManager Instance
    {
        get
        {
            return instanceCache;
        }
    }

    public static bool WasInit
    {
        get
        {
            // The null check short-circuits before InitWasSuccess is read. Asking before Init
            // therefore neither throws nor writes the warning that getter logs on a false result.
            if (Instance != null && Instance.InitWasSuccess)
            {
                return true;
            }
            return false;
        }
    }
    //*------------------------------------------------------------*//
    public static void Init(AppsFlyerManager appsFlyerManager)
    {
        if (instanceCache == null)
        {
            // Only the clone is configured and kept across scenes; the prefab passed in stays
            // untouched.
            AppsFlyerManager newInstance = Instantiate(appsFlyerManager);
            instanceCache = newInstance;
            Instance.InitAppsFlyer();
        }
    }
    //*------------------------------------------------------------*//

    public void InitAppsFlyer()
    {
        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log("AppsFlyerManager.InitAppsFlyer : init");
        }
        AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID ("YOUR_APP_ID");
        // The three strings name the object and the two methods that receive the conversion data
        // or its error.
        AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

        // Keeps the clone alive across scene loads, so Instance stays valid for the rest of the
        // session.
        DontDestroyOnLoad(gameObject);

        // Set last, so WasInit turns true only after every plugin setup call above has returned.
        InitWasSuccess = true;
        
    }

    //*------------------------------------------------------------*//

    public void SendEvent(RC.SDK.AppsFlyerSDK.EventName eventName, object eventData)
    {
        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log("AppsFlyerManager.SendEvent : " + eventName + " with data: " + eventData);
        }
        // Each call reports the event twice under the same name: once with eventData's text, and
        // once as a rich event carrying af_success set to true. eventData must not be null,
        // because ToString is called on it.
        AppsFlyer.trackEvent(eventName.ToString(), eventData.ToString());
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("af_success", "true");
        AppsFlyer.trackRichEvent (eventName.ToString(), eventValues);
    }
    public void SendEvent(RC.SDK.AppsFlyerSDK.EventName eventName,string currencyCode,string formatted_price)
    {
        if (SplashDevMenu.isLogDebugInfo)
        {
            Debug.Log("AppsFlyerManager.SendEvent : " + eventName + " code " + currencyCode + " with formatted_price: " + formatted_price);
        }
        // Only completed_IAP is forwarded; any other name is logged and then dropped.
        if(eventName != RC.SDK.AppsFlyerSDK.EventName.completed_IAP)
        {
            return;
        }
        AppsFlyer.setCurrencyCode(currencyCode);

        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add (AFInAppEvents.CURRENCY, currencyCode);
        // The price string is passed on unchanged as revenue. Quantity is always 1, so each call
        // reports a single item.
        eventValues.Add (AFInAppEvents.REVENUE, formatted_price);
        eventValues.Add (AFInAppEvents.QUANTITY, "1");
        AppsFlyer.trackRichEvent (eventName.ToString(), eventValues);
    }
    //*------------------------------------------------------------*//
}
