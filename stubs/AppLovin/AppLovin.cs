// Stand-in for the legacy AppLovin Unity plug-in (global AppLovin): ads load at once and are
// "shown" off-device; every SDK event reaches the listener object as the event string sent to
// onAppLovinEventReceived on a later frame, as the plug-in does. A rewarded ad always completes.
// Engine.Reset forgets the listener, loaded ads and undelivered events.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    private static string sdkKey;
    private static string listenerName;
    private static bool interstitialReady;
    private static bool rewardedReady;
    private static readonly List<string> pendingEvents = new List<string>();

    static AppLovin()
    {
        Engine.Resetting += () =>
        {
            Engine.Updated -= Deliver;
            pendingEvents.Clear();
            listenerName = null;
            interstitialReady = rewardedReady = false;
        };
    }

    public static void SetSdkKey(string key)
    {
        sdkKey = key;
    }

    public static void InitializeSdk()
    {
        Debug.Log("AppLovin: initialized (off-device)");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        interstitialReady = true;
        Send("LOADEDINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedReady = true;
        Send("LOADEDREWARDED");
    }

    public static bool HasPreloadedInterstitial()
    {
        return interstitialReady;
    }

    public static bool IsIncentInterstitialReady()
    {
        return rewardedReady;
    }

    public static void ShowInterstitial(string placement)
    {
        if (!interstitialReady)
        {
            Send("LOADINTERFAILED");
            return;
        }
        interstitialReady = false;
        Debug.Log("AppLovin: interstitial shown at " + placement);
        Send("DISPLAYEDINTER", "HIDDENINTER");
    }

    public static void ShowRewardedInterstitial(string placement)
    {
        if (!rewardedReady)
        {
            Send("LOADREWARDEDFAILED");
            return;
        }
        rewardedReady = false;
        Debug.Log("AppLovin: rewarded ad shown at " + placement);
        Send("DISPLAYEDREWARDED", "VIDEOBEGAN", "REWARDAPPROVED", "VIDEOSTOPPED", "HIDDENREWARDED");
    }

    // Queues event strings for the listener; they are delivered in order on the next frame.
    private static void Send(params string[] events)
    {
        if (pendingEvents.Count == 0)
        {
            Engine.Updated += Deliver;
        }
        pendingEvents.AddRange(events);
    }

    private static void Deliver()
    {
        Engine.Updated -= Deliver;
        string[] events = pendingEvents.ToArray();
        pendingEvents.Clear();
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        foreach (string ev in events)
        {
            if (listener != null)
            {
                listener.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
