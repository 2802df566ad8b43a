// Stand-in for the legacy AppsFlyer Unity plug-in (global AppsFlyer, AFInAppEvents): keeps the
// keys and logs tracked events. Conversion data can't be had off-device, so loadConversionData
// answers the named error method on a later frame.
using System.Collections.Generic;
using UnityEngine;

public static class AFInAppEvents
{
    public const string CURRENCY = "af_currency";
    public const string REVENUE = "af_revenue";
    public const string QUANTITY = "af_quantity";
}

public static class AppsFlyer
{
    private static string devKey;
    private static string appId;
    private static string currencyCode;

    public static void setAppsFlyerKey(string key)
    {
        devKey = key;
    }

    public static void setAppID(string id)
    {
        appId = id;
    }

    public static void setCurrencyCode(string code)
    {
        currencyCode = code;
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        System.Action deliver = null;
        deliver = () =>
        {
            Engine.Updated -= deliver;
            GameObject receiver = GameObject.Find(callbackObject);
            if (receiver != null)
            {
                receiver.SendMessage(callbackFailedMethod, "AppsFlyer is not available off-device", SendMessageOptions.DontRequireReceiver);
            }
        };
        Engine.Updated += deliver;
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        // Only logs; the real plug-in sends the event to AppsFlyer.
        Debug.Log("AppsFlyer: event " + eventName + " " + eventValue);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var parts = new List<string>();
        foreach (KeyValuePair<string, string> pair in eventValues)
        {
            parts.Add(pair.Key + "=" + pair.Value);
        }
        Debug.Log("AppsFlyer: event " + eventName + " " + string.Join(", ", parts));
    }
}
