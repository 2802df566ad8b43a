// Stand-in for Unity Ads (UnityEngine.Advertisements): off-device every placement is ready once
// Initialize has run; Show answers the result callback on a later frame, and a shown ad finishes.
// Engine.Reset forgets the initialization and undelivered results.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized;
        private static Action pending;

        static Advertisement()
        {
            Engine.Resetting += () =>
            {
                Engine.Updated -= Deliver;
                pending = null;
                initialized = false;
            };
        }

        public static void Initialize(string gameId, bool testMode = false)
        {
            initialized = true;
            Debug.Log("UnityAds: initialized " + gameId + " (off-device)");
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("UnityAds: " + placementId + " shown, " + result);
            if (options != null && options.resultCallback != null)
            {
                Action<ShowResult> callback = options.resultCallback;
                if (pending == null)
                {
                    Engine.Updated += Deliver;
                }
                pending += () => callback(result);
            }
        }

        private static void Deliver()
        {
            Engine.Updated -= Deliver;
            Action results = pending;
            pending = null;
            results();
        }
    }
}
