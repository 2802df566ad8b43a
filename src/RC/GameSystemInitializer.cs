/*
 * Brings up the app's long-lived services from objects assigned in the Inspector, every time this
 * object is enabled. The steps run in a fixed order: the cache clean first, then NTP, animation
 * presets, time counter, audio, in-app service, sync, coupons, trophies, analytics, the Halloween
 * activity and the splash manager last. Each step after the cache clean is skipped when its field
 * is empty or when that type's static Instance is already set. NTP and AnimationPresets are
 * created here with Instantiate; every other service is handed to its type's own static init
 * method.
 */
using RC.SDK;
using RC.UI;
using UnityEngine;

namespace RC
{
    public class GameSystemInitializer : MonoBehaviour
    {
        #region unity editor fields

        [SerializeField] 
        private GameObject NTPpref;
#pragma warning disable 0109
        [SerializeField] 
        private AnimationPresets animationPresets;
        [SerializeField] 
        private GlobalTimeCounter globalTimeCounter;
        [SerializeField] 
        private AudioManager audioManager;
        [SerializeField] 
        private MobInAppService mobInAppService;
        [SerializeField] 
        private SyncManager syncManager;
        [SerializeField]
        private CouponsManager couponsManager;
        [SerializeField]
        private TrophyActivityManager trophyActivityManager;
        [SerializeField]
        private Analytics analyticsManager;
        [SerializeField] 
        private HalloweenActivityManager halloweenActivityManager;
        [SerializeField]
        private SplashManager splashManager;
#pragma warning restore 0109

        #endregion

        #region unity methods

        /// <summary>
        /// Runs on each enable, not only the first one. The guards inside each init step are what
        /// stop a repeated run from starting a service again. The call order here is the start
        /// order, so placing a new step decides which services already exist when it runs.
        /// </summary>
        private void OnEnable()
        {
            clearGameCache();
            initNTPServer();
            initAnimationPresets();
            initGlobalTimeCounter();
            initAudio();
            initMobInAppService();
            initSyncManager();
            initCouponsManager();
            initTrophyActivityManager();
            initAnaliticsManager();
            initHalloweenActivityManager();            
            initSplashManager();            
        }

        #endregion
        
        #region init methods

        private void clearGameCache()
        {
            // Runs with no guard on every enable, unlike the init steps that follow.
            RCiOSCacheCleaner.StartCleaningCache();
        }

        private void initNTPServer()
        {
            // The prefab is cloned rather than passed to an init method. It is only cloned while
            // NTP.Instance is null.
            if (NTPpref != null && NTP.Instance == null)
            {
                var ntpInstance = Instantiate(NTPpref);
                // Debug logging is gated by SplashDevMenu.isLogDebugInfo and includes the clone's
                // name.
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log($"GameSystemInitializer.initNTPServer : GameLoader: NTP init complete.{ntpInstance.name}");
            }
        }

        private void initAnimationPresets()
        {
            // Same pattern as NTP: a clone of the assigned object is created, and only while
            // AnimationPresets.Instance is null.
            if (animationPresets != null && AnimationPresets.Instance == null)
            {
                var animationPresetInstance = Instantiate(animationPresets);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log($"GameSystemInitializer.initNTPServer : GameLoader: AnimationPresets init complete.{animationPresetInstance.name}");
            }
        }

        private void initGlobalTimeCounter()
        {
            if (globalTimeCounter != null && GlobalTimeCounter.Instance == null)
            {
                // The serialized component is handed to the type's static initializer, which
                // decides how it is set up.
                GlobalTimeCounter.InitGlobalTimeCounter(globalTimeCounter);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initGlobalTimeCounter : GameLoader: GlobalTimeCounter init complete.");
            }
        }

        private void initAudio()
        {
            // The AudioManager.Instance check keeps the step from running again once audio exists.
            if (audioManager != null && AudioManager.Instance == null)
            {
                AudioManager.InitAudio(audioManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initAudio : GameLoader: initAudio init complete.");
            }
        }

        private void initMobInAppService()
        {
            // Uses Init, whereas the time counter, audio and analytics use their own named init
            // methods.
            if (mobInAppService != null && MobInAppService.Instance == null)
            {
                MobInAppService.Init(mobInAppService);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initMobInAppService : GameLoader: MobInAppService init complete.");
            }
        }
        
        private void initSyncManager()
        {
            // Sync is started after the in-app service, following the order in OnEnable.
            if (syncManager != null && SyncManager.Instance == null)
            {
                SyncManager.Init(syncManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initSyncManager : GameLoader: SyncManager init complete.");
            }
        }
        
        private void initCouponsManager()
        {
            // Coupons come up after sync and before trophies.
            if (couponsManager != null && CouponsManager.Instance == null)
            {
                CouponsManager.Init(couponsManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initCouponsManager : GameLoader: CouponsManager init complete.");
            }
        }
        
        private void initTrophyActivityManager()
        {
            // The guard and logging follow the same pattern as the steps above.
            if (trophyActivityManager != null && TrophyActivityManager.Instance == null)
            {
                TrophyActivityManager.Init(trophyActivityManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initTrophyActivityManager : GameLoader: TrophyActivityManager init complete.");
            }
        }
        
        private void initSplashManager()
        {
            // Declared before the analytics and Halloween methods, but OnEnable calls it last of
            // all.
            if (splashManager != null && SplashManager.Instance == null)
            {
                SplashManager.Init(splashManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initTrophyActivityManager : GameLoader: SplashManager init complete.");
            }
        }
        
        private void initAnaliticsManager()
        {
            // Started through InitAnalytics rather than Init.
            if (analyticsManager != null && Analytics.Instance == null)
            {
                Analytics.InitAnalytics(analyticsManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initAnaliticsManager : GameLoader: AnaliticsManager init complete.");
            }
        }
        
        private void initHalloweenActivityManager()
        {
            // Runs after analytics and just before the splash manager.
            if (halloweenActivityManager != null && HalloweenActivityManager.Instance == null)
            {
                HalloweenActivityManager.Init(halloweenActivityManager);
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameSystemInitializer.initHalloweenActivitymanager : GameLoader: HalloweenActivityManager init complete.");
            }
        }

        #endregion
    }
}
