// Stand-in for the Supersonic ads SDK (global Supersonic.Agent and SupersonicEvents): off-device
// a rewarded video is available once initialized and an interstitial once loaded; showing one
// raises the SDK events on a later frame (a rewarded video is always rewarded). Engine.Reset
// forgets the state and undelivered events.
using System;
using UnityEngine;

public class SupersonicPlacement
{
    public string placementName;
    public string rewardName = "reward";
    public int rewardAmount = 1;

    public override string ToString()
    {
        return placementName + " " + rewardName + " " + rewardAmount;
    }
}

public class SupersonicError
{
    public int code;
    public string description;

    public override string ToString()
    {
        return code + " : " + description;
    }
}

public class SupersonicAgent
{
    private bool rewardedInit;
    private bool interstitialInit;
    private bool interstitialReady;

    public void start() { }
    public void onResume() { }
    public void onPause() { }

    public void initRewardedVideo(string appKey, string userId)
    {
        rewardedInit = true;
        Debug.Log("Supersonic: rewarded video initialized (off-device)");
    }

    public void initInterstitial(string appKey, string userId)
    {
        interstitialInit = true;
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedInit;
    }

    public void showRewardedVideo(string placementName)
    {
        if (!rewardedInit)
        {
            SupersonicEvents.Send(false, true, null);
            return;
        }
        Debug.Log("Supersonic: rewarded video shown at " + placementName);
        SupersonicEvents.Send(true, true, new SupersonicPlacement { placementName = placementName });
    }

    public void loadInterstitial()
    {
        interstitialReady = interstitialInit;
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial(string placementName)
    {
        if (!interstitialReady)
        {
            SupersonicEvents.Send(false, false, null);
            return;
        }
        interstitialReady = false;
        Debug.Log("Supersonic: interstitial shown at " + placementName);
        SupersonicEvents.Send(true, false, null);
    }

    internal void Reset()
    {
        rewardedInit = interstitialInit = interstitialReady = false;
    }
}

public static class Supersonic
{
    private static readonly SupersonicAgent agent = new SupersonicAgent();

    public static SupersonicAgent Agent
    {
        get { return agent; }
    }
}

public class SupersonicEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<SupersonicError> onRewardedVideoShowFailEvent;
    public static event Action onInterstitialShowSuccessEvent;
    public static event Action onInterstitialCloseEvent;
    public static event Action<SupersonicError> onInterstitialShowFailedEvent;

    private static Action pending;

    static SupersonicEvents()
    {
        Engine.Resetting += () =>
        {
            Engine.Updated -= Deliver;
            pending = null;
            Supersonic.Agent.Reset();
        };
    }

    // Queues the events of one show (opened, rewarded, closed; or the show failure); they are
    // raised in order on the next frame.
    internal static void Send(bool shown, bool rewarded, SupersonicPlacement placement)
    {
        var error = new SupersonicError { code = -1, description = "no ad loaded" };
        Action events = !shown
            ? (rewarded ? () => onRewardedVideoShowFailEvent?.Invoke(error) : () => onInterstitialShowFailedEvent?.Invoke(error))
            : rewarded
                ? () => { onRewardedVideoAdOpenedEvent?.Invoke(); onRewardedVideoAdRewardedEvent?.Invoke(placement); onRewardedVideoAdClosedEvent?.Invoke(); }
                : () => { onInterstitialShowSuccessEvent?.Invoke(); onInterstitialCloseEvent?.Invoke(); };
        if (pending == null)
        {
            Engine.Updated += Deliver;
        }
        pending += events;
    }

    private static void Deliver()
    {
        Engine.Updated -= Deliver;
        Action events = pending;
        pending = null;
        events();
    }
}
