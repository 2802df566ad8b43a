using RC.UI;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// On iOS the web cache of the app grows in Library/Caches and is cleared at start. This build
    /// targets Android (Google Play), where the system manages that cache, so there is nothing to
    /// clean.
    /// </summary>
    public static class RCiOSCacheCleaner
    {
        public static void StartCleaningCache()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("RCiOSCacheCleaner.StartCleaningCache : not an iOS build, nothing to clean");
            }
        }
    }
}
