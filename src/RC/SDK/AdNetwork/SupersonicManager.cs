using RC.UI;
using UnityEngine;

namespace RC.SDK.AdNetwork
{
    /// <summary>
    /// Wraps the Supersonic SDK as an AdNetwork. Rewarded videos load by themselves; interstitials
    /// are loaded at init, after each close and on return to the app. Time scale and audio are
    /// paused while an ad is open, and the base class ad events are raised from the SDK events.
    /// One live instance is kept in instanceCache.
    /// </summary>
    public class SupersonicManager : AdNetwork
    {
        private const string SupersonicAppKey = "YOUR_SUPERSONIC_APP_KEY";

        /// <summary>
        /// Set when an ad is shown and reset to none when it closes or fails, so only one ad is open
        /// at a time.
        /// </summary>
        private MobMediationSDK.AdType activeAdType = MobMediationSDK.AdType.none;
        /// <summary>
        /// Set by the rewarded event while the video is open; the reward is granted when it closes.
        /// </summary>
        private bool rewardedSuccess = false;
        private static SupersonicManager instanceCache = null;
        //*------------------------------------------------------------*//

        private SupersonicManager()
        {
            ;
        }

        public static SupersonicManager Instance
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
                if (Instance != null && Instance.InitWasSuccess)
                {
                    return true;
                }
                return false;
            }
        }
        //*------------------------------------------------------------*//

        public static void Init(SupersonicManager supersonicManager)
        {
            // Only the first call has effect; only the clone is initialized, never the prefab.
            if (instanceCache == null)
            {
                var newInstance = Instantiate(supersonicManager);
                instanceCache = newInstance;
                Instance.InitSupersonic();
            }
        }
        //*------------------------------------------------------------*//

        public void InitSupersonic()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("SupersonicManager.InitSupersonic");
            }
            string userId = CoreDataSync.service_DeviceID;
            Supersonic.Agent.start();
            Supersonic.Agent.initRewardedVideo(SupersonicAppKey, userId);
            Supersonic.Agent.initInterstitial(SupersonicAppKey, userId);

            if (CoreDataSocial.AdSupersonicInterstitialEnabled)
            {
                Supersonic.Agent.loadInterstitial();
            }

            // Keeps the SDK event subscriptions made in OnEnable alive across scene loads.
            DontDestroyOnLoad(gameObject);

            // Set last, so WasInit stays false if any SDK call above throws.
            InitWasSuccess = true;
        }
        //*------------------------------------------------------------*//

        public override bool IsInterstitialAvalible(MobMediationManager.ADZones adZone)
        {
            return CoreDataSocial.AdSupersonicInterstitialEnabled && Supersonic.Agent.isInterstitialReady();
        }
        public override void ShowInterstitial(MobMediationManager.ADZones adZone)
        {
            if (CoreDataSocial.AdSupersonicInterstitialEnabled && canShow(Supersonic.Agent.isInterstitialReady(), adZone))
            {
                activeAdType = MobMediationSDK.AdType.Interstitial;
                // The zone name is passed as the placement name.
                Supersonic.Agent.showInterstitial(adZone.ToString());
            }
        }
        //*------------------------------------------------------------*//

        public override bool IsRewardedVideoAvalible(MobMediationManager.ADZones adZone)
        {
            return CoreDataSocial.AdSupersonicRewardedEnabled && Supersonic.Agent.isRewardedVideoAvailable();
        }
        public override void ShowRewardedVideo(MobMediationManager.ADZones adZone)
        {
            if (CoreDataSocial.AdSupersonicRewardedEnabled && canShow(Supersonic.Agent.isRewardedVideoAvailable(), adZone))
            {
                activeAdType = MobMediationSDK.AdType.Rewarded;
                rewardedSuccess = false;
                Supersonic.Agent.showRewardedVideo(adZone.ToString());
            }
        }
        //*------------------------------------------------------------*//

        public override bool IsInterstitialActive
        {
            get
            {
                return CoreDataSocial.AdSupersonicInterstitialEnabled;
            }
        }
        public override bool IsRewardedActive
        {
            get
            {
                return CoreDataSocial.AdSupersonicRewardedEnabled;
            }
        }
        //*------------------------------------------------------------*//

        private void OnEnable()
        {
            GlobalTimeCounter.OnApplicationActive += OnApplicationActive;
            SupersonicEvents.onRewardedVideoAdOpenedEvent += OnVideoStarted;
            SupersonicEvents.onRewardedVideoAdRewardedEvent += onRewarded;
            SupersonicEvents.onRewardedVideoAdClosedEvent += onAdClosed;
            SupersonicEvents.onRewardedVideoShowFailEvent += onShowFailed;
            SupersonicEvents.onInterstitialShowSuccessEvent += OnVideoStarted;
            SupersonicEvents.onInterstitialCloseEvent += onAdClosed;
            SupersonicEvents.onInterstitialShowFailedEvent += onShowFailed;
        }
        private void OnDisable()
        {
            GlobalTimeCounter.OnApplicationActive -= OnApplicationActive;
            SupersonicEvents.onRewardedVideoAdOpenedEvent -= OnVideoStarted;
            SupersonicEvents.onRewardedVideoAdRewardedEvent -= onRewarded;
            SupersonicEvents.onRewardedVideoAdClosedEvent -= onAdClosed;
            SupersonicEvents.onRewardedVideoShowFailEvent -= onShowFailed;
            SupersonicEvents.onInterstitialShowSuccessEvent -= OnVideoStarted;
            SupersonicEvents.onInterstitialCloseEvent -= onAdClosed;
            SupersonicEvents.onInterstitialShowFailedEvent -= onShowFailed;
        }
        //*------------------------------------------------------------*//

        private void OnApplicationActive(int isActive)
        {
            // The SDK must be told when the app goes to the background and back.
            if (isActive == 1)
            {
                Supersonic.Agent.onResume();
                if (CoreDataSocial.AdSupersonicInterstitialEnabled && !Supersonic.Agent.isInterstitialReady())
                {
                    Supersonic.Agent.loadInterstitial();
                }
            }
            else
            {
                Supersonic.Agent.onPause();
            }
        }
        //*------------------------------------------------------------*//

        #region Private Methods
        private bool canShow(bool available, MobMediationManager.ADZones adZone)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("SupersonicManager.canShow : zone " + adZone + " available " + available);
            }
            if (!available)
            {
                Debug.LogWarning("SupersonicManager.canShow : ad not available.");
                return false;
            }
            if (activeAdType != MobMediationSDK.AdType.none)
            {
                Debug.LogWarning("SupersonicManager.canShow : some ad already active.");
                return false;
            }
            return true;
        }

        private void onRewarded(SupersonicPlacement placement)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("SupersonicManager.onRewarded : " + placement);
            }
            // The SDK may report the reward after the close; then it is granted at once.
            if (activeAdType == MobMediationSDK.AdType.Rewarded)
            {
                rewardedSuccess = true;
            }
            else
            {
                OnRewardVideoResult();
            }
        }

        private void onAdClosed()
        {
            MobMediationSDK.AdType adType = activeAdType;
            reFreezeGame();
            // Listeners see the video end before OnAdRewardedSuccess.
            OnVideoFinished();
            if (rewardedSuccess)
            {
                OnRewardVideoResult();
                rewardedSuccess = false;
            }
            if (adType == MobMediationSDK.AdType.Interstitial && CoreDataSocial.AdSupersonicInterstitialEnabled)
            {
                Supersonic.Agent.loadInterstitial();
            }
        }

        private void onShowFailed(SupersonicError error)
        {
            Debug.LogWarning("SupersonicManager.onShowFailed : " + error);
            // Nothing was opened, so only the one-ad lock is released.
            activeAdType = MobMediationSDK.AdType.none;
            rewardedSuccess = false;
        }
        //*------------------------------------------------------------*//

        private void OnVideoStarted()
        {
            turnOffAudio();
            CoreDataOptions.GameTimeScale = 0f;
            CoreDataOptions.LockTimeScaleByAD = true;
            if (OnAdVideoStarted != null)
            {
                OnAdVideoStarted(activeAdType);
            }
        }
        private void OnVideoFinished()
        {
            turnOnAudio();
            if (activeAdType != MobMediationSDK.AdType.none)
            {
                if (OnAdVideoFinished != null)
                {
                    OnAdVideoFinished(activeAdType);
                }
                activeAdType = MobMediationSDK.AdType.none;
            }
        }
        private void OnRewardVideoResult()
        {
            if (OnAdRewardedSuccess != null)
            {
                OnAdRewardedSuccess();
            }
        }
        //*------------------------------------------------------------*//

        private void reFreezeGame()
        {
            CoreDataOptions.LockTimeScaleByAD = false;
            CoreDataOptions.GameTimeScale = 1f;
        }

        private void turnOnAudio()
        {
            AudioManager.PlayAudio();
        }
        private void turnOffAudio()
        {
            AudioManager.PauseAudio();
        }
        #endregion
    }
}
