using RC.UI;
using UnityEngine;
using UnityEngine.Advertisements;

namespace RC.SDK.AdNetwork
{
    /// <summary>
    /// Wraps Unity Ads as an AdNetwork. Interstitials play the skippable "video" placement and
    /// rewarded ads the "rewardedVideo" placement; the SDK loads both itself. Time scale and audio
    /// are paused while an ad plays, and the base class ad events are raised from the show result.
    /// One live instance is kept in instanceCache.
    /// </summary>
    public class UnityADSManager : AdNetwork
    {
        private const string UnityAdsGameId = "YOUR_UNITYADS_GAME_ID";
        private const string InterstitialPlacement = "video";
        private const string RewardedPlacement = "rewardedVideo";

        /// <summary>
        /// Set when an ad is shown and reset to none by its result, so only one ad plays at a time.
        /// </summary>
        private MobMediationSDK.AdType activeAdType = MobMediationSDK.AdType.none;
        private static UnityADSManager instanceCache = null;
        //*------------------------------------------------------------*//

        private UnityADSManager()
        {
            ;
        }

        public static UnityADSManager Instance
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

        public static void Init(UnityADSManager unityADSManager)
        {
            // Only the first call has effect; only the clone is initialized, never the prefab.
            if (instanceCache == null)
            {
                var newInstance = Instantiate(unityADSManager);
                instanceCache = newInstance;
                Instance.InitUnityADS();
            }
        }
        //*------------------------------------------------------------*//

        public void InitUnityADS()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("UnityADSManager.InitUnityADS");
            }
            Advertisement.Initialize(UnityAdsGameId);

            // Keeps the manager, and the result callbacks it hands to the SDK, alive across scene loads.
            DontDestroyOnLoad(gameObject);

            // Set last, so WasInit stays false if the SDK call above throws.
            InitWasSuccess = true;
        }
        //*------------------------------------------------------------*//

        public override bool IsInterstitialAvalible(MobMediationManager.ADZones adZone)
        {
            return CoreDataSocial.AdUnityAdsInterstitialEnabled && isReady(InterstitialPlacement);
        }
        public override void ShowInterstitial(MobMediationManager.ADZones adZone)
        {
            if (CoreDataSocial.AdUnityAdsInterstitialEnabled)
            {
                show(InterstitialPlacement, MobMediationSDK.AdType.Interstitial, adZone);
            }
        }
        //*------------------------------------------------------------*//

        public override bool IsRewardedVideoAvalible(MobMediationManager.ADZones adZone)
        {
            return CoreDataSocial.AdUnityAdsRewardedEnabled && isReady(RewardedPlacement);
        }
        public override void ShowRewardedVideo(MobMediationManager.ADZones adZone)
        {
            if (CoreDataSocial.AdUnityAdsRewardedEnabled)
            {
                show(RewardedPlacement, MobMediationSDK.AdType.Rewarded, adZone);
            }
        }
        //*------------------------------------------------------------*//

        public override bool IsInterstitialActive
        {
            get
            {
                return CoreDataSocial.AdUnityAdsInterstitialEnabled;
            }
        }
        public override bool IsRewardedActive
        {
            get
            {
                return CoreDataSocial.AdUnityAdsRewardedEnabled;
            }
        }
        //*------------------------------------------------------------*//

        #region Private Methods
        private bool isReady(string placementId)
        {
            bool ready = Advertisement.IsReady(placementId);
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("UnityADSManager.isReady : " + placementId + " " + ready);
            }
            return ready;
        }

        private void show(string placementId, MobMediationSDK.AdType adType, MobMediationManager.ADZones adZone)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("UnityADSManager.show : " + placementId + " for zone " + adZone);
            }
            if (!isReady(placementId))
            {
                Debug.LogWarning("UnityADSManager.show : " + placementId + " not available.");
                return;
            }
            if (activeAdType != MobMediationSDK.AdType.none)
            {
                Debug.LogWarning("UnityADSManager.show : some ad already active.");
                return;
            }
            activeAdType = adType;
            ShowOptions options = new ShowOptions();
            options.resultCallback = onShowResult;
            // Unity Ads reports no separate start, so the game is paused as the ad is handed over.
            OnVideoStarted();
            Advertisement.Show(placementId, options);
        }

        private void onShowResult(ShowResult result)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("UnityADSManager.onShowResult : " + result);
            }
            MobMediationSDK.AdType adType = activeAdType;
            reFreezeGame();
            // Listeners see the video end before OnAdRewardedSuccess, as with the other networks.
            OnVideoFinished();
            // Only a rewarded ad watched to the end is rewarded; skipped or failed ones are not.
            if (adType == MobMediationSDK.AdType.Rewarded && result == ShowResult.Finished)
            {
                OnRewardVideoResult();
            }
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
            // The reverse order of OnVideoStarted: release the ad lock, then restore the time scale.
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
