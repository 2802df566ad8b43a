/*
 * Drives AppLovin interstitial and rewarded ads for the mediation layer, behind one shared
 * instance that Init creates from a prefab. A show request first checks that the plugin has an ad
 * ready and that no ad is already on screen, then hands the zone name to the plugin. Everything
 * after that arrives as event strings in onAppLovinEventReceived. That handler tracks the
 * on-screen ad type, pauses audio and game time while a video plays, and restores them when the ad
 * is hidden. It pays the reward only if approval came before the rewarded ad closed, then preloads
 * the next ad.
 */
using RC.UI;
using UnityEngine;

namespace RC.SDK.AdNetwork
{
    public class AppLovinManager : AdNetwork
    {
        private const string AppLovinSdkKey = "YOUR_APPLOVIN_SDK_KEY";

        /// <summary>
        /// Set from SDK display events and reset to none when a video finishes. The
        /// show methods refuse to open another ad while it is not none.
        /// </summary>
        private MobMediationSDK.AdType activeAdType = MobMediationSDK.AdType.none;
        /// <summary>
        /// Set by REWARDAPPROVED and cleared by the reject, timeout and early-close events. It is
        /// read only when the rewarded ad is hidden, so a later clearing event cancels an earlier
        /// approval.
        /// </summary>
        private bool rewardedSuccess = false;
        private static AppLovinManager instanceCache = null;
        //*------------------------------------------------------------*//

        private AppLovinManager()
        {
            ;
        }

        public static AppLovinManager Instance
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
                // The null check short-circuits before InitWasSuccess, so asking before Init
                // neither throws nor logs a warning.
                if (Instance != null && Instance.InitWasSuccess)
                {
                    return true;
                }
                return false;
            }
        }
        //*------------------------------------------------------------*//

        public static void Init(AppLovinManager appLovinManager)
        {
            if (instanceCache == null)
            {                
                // The clone, not the prefab, becomes the shared instance and receives the plugin
                // callbacks.
                var newInstance = Instantiate(appLovinManager);
                instanceCache = newInstance;
                Instance.InitAppLovin();
            }
        }
        //*------------------------------------------------------------*//

        public void InitAppLovin()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.InitAppLovin");
            }
            AppLovin.SetSdkKey(AppLovinSdkKey);
            AppLovin.InitializeSdk();
            // Registers this object's name as the receiver of the plugin's event strings. They
            // arrive in onAppLovinEventReceived, which nothing in this class calls directly.
            AppLovin.SetUnityAdListener(gameObject.name);

            // The first preloads follow the same CoreDataSocial switches as the show methods, so a
            // format that is switched off is not loaded at start.
            if (CoreDataSocial.AdApplovinInterstitialEnabled)
            {
                AppLovin.PreloadInterstitial();
            }
            if (CoreDataSocial.AdApplovinRewardedEnabled)
            {
                AppLovin.LoadRewardedInterstitial();
            }

            // Kept across scene loads so callbacks still reach it after the scene changes.
            DontDestroyOnLoad(gameObject);

            // Set last, so WasInit turns true only after the SDK calls above have returned.
            InitWasSuccess = true;
        }
        //*------------------------------------------------------------*//

        public override bool IsInterstitialAvalible(MobMediationManager.ADZones adZone)
        {
            // The switch is read first, so while interstitials are off the plugin is not queried
            // and nothing is logged. The zone does not change the answer; readiness is one plugin
            // flag shared by all zones.
            return CoreDataSocial.AdApplovinInterstitialEnabled && hasPreloadedInterstitial(adZone);
        }
        public override void ShowInterstitial(MobMediationManager.ADZones adZone)
        {
            // With the switch off, the request is dropped silently. With it on, showInterstitial
            // still checks readiness and any ad already on screen.
            if (CoreDataSocial.AdApplovinInterstitialEnabled)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.ShowInterstitial");
                }
                showInterstitial(adZone);
            }
        }
        //*------------------------------------------------------------*//

        public override bool IsRewardedVideoAvalible(MobMediationManager.ADZones adZone)
        {
            // Same pattern as interstitials: switch first, then the plugin's single readiness flag
            // for rewarded ads.
            return CoreDataSocial.AdApplovinRewardedEnabled && hasPreloadedRewardedAd(adZone);
        }
        public override void ShowRewardedVideo(MobMediationManager.ADZones adZone)
        {
            if (CoreDataSocial.AdApplovinRewardedEnabled)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.ShowRewardedAd ");
                }
                showRewardedAd(adZone);
            }
        }
        //*------------------------------------------------------------*//

        public override bool IsInterstitialActive
        {
            get
            {
                // Reports only whether the format is switched on, not whether an ad is loaded;
                // IsInterstitialAvalible answers that.
                return CoreDataSocial.AdApplovinInterstitialEnabled;
            }
        }
        public override bool IsRewardedActive
        {
            get
            {
                return CoreDataSocial.AdApplovinRewardedEnabled;
            }
        }
        //*------------------------------------------------------------*//

        private void OnEnable()
        {
            // Subscribed only while enabled, so returning to the foreground can refill ads that
            // were used or failed to load.
            GlobalTimeCounter.OnApplicationActive += new System.Action<int>(OnApplicationActive);
        }
        private void OnDisable()
        {
            // A new delegate over the same method and target compares equal, so this removes the
            // one added in OnEnable.
            GlobalTimeCounter.OnApplicationActive -= new System.Action<int>(OnApplicationActive);
        }
        //*------------------------------------------------------------*//
        private void OnApplicationActive(int isActive)
        {
            // Only the value 1 triggers reloading. Each format is requested only if nothing is
            // ready and its switch is on, so an ad already waiting is not requested again.
            if (isActive == 1)
            {
                if (!hasPreloadedInterstitial(MobMediationManager.ADZones.applicationActive))
                {
                    if (CoreDataSocial.AdApplovinInterstitialEnabled)
                    {
                        AppLovin.PreloadInterstitial();
                    }
                }
                if (!hasPreloadedRewardedAd(MobMediationManager.ADZones.applicationActive))
                {
                    if (CoreDataSocial.AdApplovinRewardedEnabled) 
                    {
                        AppLovin.LoadRewardedInterstitial();
                    }
                }
            }
        }
        //*------------------------------------------------------------*//

        private bool hasPreloadedInterstitial(MobMediationManager.ADZones adZone)
        {
            // The zone is used only by callers; the plugin is asked once for its single preloaded
            // interstitial.
            bool hasPreloaded = AppLovin.HasPreloadedInterstitial();
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.hasPreloadedInterstitial : hasPreloaded " + hasPreloaded);
            }
            return hasPreloaded;
        }
        private bool hasPreloadedRewardedAd(MobMediationManager.ADZones adZone)
        {
            // Rewarded readiness uses the incentivized-interstitial query, matching the
            // LoadRewardedInterstitial and ShowRewardedInterstitial calls used for this format.
            bool hasPreloadedIncent = AppLovin.IsIncentInterstitialReady();
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.hasPreloadedRewardedAd : hasPreloadedIncent " + hasPreloadedIncent);
            }
            return hasPreloadedIncent;
        }
        //*------------------------------------------------------------*//

        private void showInterstitial(MobMediationManager.ADZones adZone)
        {
            if (hasPreloadedInterstitial(adZone))
            {
                // activeAdType is set by the display event and reset by OnVideoFinished. Between
                // those two points, a second show request only logs a warning.
                if (activeAdType == MobMediationSDK.AdType.none)
                {
                    // The zone's enum name becomes the placement string passed to the plugin.
                    AppLovin.ShowInterstitial(adZone.ToString());
                }
                else
                {
                    Debug.LogWarning("AppLovinManager.showInterstitial : some interstitial already active.");
                }
            }
            else
            {
                Debug.LogWarning("AppLovinManager.showInterstitial : Interstitial not available.");
            }
        }
        private void showRewardedAd(MobMediationManager.ADZones adZone)
        {
            if (hasPreloadedRewardedAd(adZone))
            {
                if (activeAdType == MobMediationSDK.AdType.none)
                {
                    // Same guard as showInterstitial; the zone name is passed as the placement.
                    AppLovin.ShowRewardedInterstitial(adZone.ToString());
                }
                else
                {
                    Debug.LogWarning("AppLovinManager.showRewardedAd : some rewarded ad already active.");
                }
            }
            else
            {
                Debug.LogWarning("AppLovinManager.showRewardedAd : rewarded ad not available.");
            }
        }
        //*------------------------------------------------------------*//
        #region Private Methods
        private void onAppLovinEventReceived(string ev)
        {
            // Most events are matched exactly; DISPLAYEDINTER and REWARDAPPROVEDINFO match
            // anywhere in the string. Load success and failure events only log and change no
            // state.
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.onAppLovinEventReceived : " + ev);
            }
            //-----------------------//
            if (ev.Equals("LOADEDINTER"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The SDK successfully loaded an interstitial in the background.");
                }
            }
            else if (ev.Equals("LOADEDREWARDED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The SDK successfully loaded a rewarded video in the background.");
                }
            }
            else if (ev.Equals("LOADINTERFAILED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The SDK failed to load an interstitial.");
                }
            }
            else if (ev.Equals("LOADREWARDEDFAILED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The SDK failed to load a rewarded video.");
                }
            }
            else if (ev.Contains("DISPLAYEDINTER"))
            {
                // Marks an interstitial as on screen. This blocks further show requests and is the
                // type handed to the start and finish events.
                activeAdType = MobMediationSDK.AdType.Interstitial;
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : An interstitial was displayed to the user.");
                }
            }
            else if (ev.Equals("DISPLAYEDREWARDED"))
            {
                // Marks a rewarded ad as on screen, with the same effects as the interstitial
                // branch.
                activeAdType = MobMediationSDK.AdType.Rewarded;
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : A rewarded video was displayed to the user.");
                }
            }
            else if (ev.Equals("CLICKED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : An ad was clicked by the user. This means the user will be leaving your application soon.");
                }
            }
            //-----------------------//
            else if (ev.Equals("HIDDENINTER"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : An interstitial was closed or hidden from view. If you are preloading interstitials, this is a good place to put a call to PreloadInterstitial");
                }
                // Game time is restored here, not at VIDEOSTOPPED, so the game stays stopped until
                // the ad is actually closed.
                reFreezeGame();
                // If VIDEOSTOPPED already ran OnVideoFinished, activeAdType is none by now. This
                // call then only resumes audio, so OnAdVideoFinished fires once per ad.
                OnVideoFinished();

                // Requests the next interstitial at once, unless one is already waiting.
                if (!hasPreloadedInterstitial(MobMediationManager.ADZones.preloadAfterLast))
                {
                    AppLovin.PreloadInterstitial();
                }
            }
            else if (ev.Equals("HIDDENREWARDED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : A rewarded video was closed or hidden from view. This would be triggered after the landing screen is closed.");
                }
                reFreezeGame();
                // Finish handlers run first and receive Rewarded. Then OnAdRewardedSuccess fires,
                // but only if REWARDAPPROVED arrived and no reject, timeout or early-close event
                // followed it.
                OnVideoFinished();
                if (rewardedSuccess)
                {
                    OnRewardVideoResult();
                    // Cleared after payment, so the next rewarded ad starts with no reward
                    // pending.
                    rewardedSuccess = false;
                }

                if (!hasPreloadedRewardedAd(MobMediationManager.ADZones.preloadAfterLast))
                {
                    AppLovin.LoadRewardedInterstitial();
                }
            }
            else if (ev.Equals("VIDEOBEGAN"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : A video ad has begun to play. This is a good opportunity to pause your game and any media assets that are currently playing.");
                }
                // Pauses audio and stops game time for the length of the video.
                OnVideoStarted();
            }
            else if (ev.Equals("VIDEOSTOPPED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : A video ad has stopped playing. This is a good opportunity to resume your game and any media assets.");
                }
                // Resumes audio and ends the on-screen state, but game time stays at 0 until a
                // HIDDEN event runs reFreezeGame.
                OnVideoFinished();
            }
            //-----------------------//
            else if (ev.Equals("REWARDAPPROVED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The AppLovin servers have validated the user's reward.");
                }
                // Only recorded here; the reward is paid when HIDDENREWARDED arrives.
                rewardedSuccess = true;
            }
            else if (ev.Equals("REWARDREJECTED"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The AppLovin servers have rejected the user's reward. This user is most likely fraudulent.");
                }
                rewardedSuccess = false;
                // Ends the on-screen state now, so a later HIDDENREWARDED finds no reward to pay.
                OnVideoFinished();
            }
            else if (ev.Equals("REWARDTIMEOUT"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The AppLovin servers could not be reached.");
                }
                rewardedSuccess = false;
                OnVideoFinished();
            }
            else if (ev.Equals("USERCLOSEDEARLY"))
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The user has closed the ad before reaching the end of playback. You may wish to cancel a previously granted reward since REWARDAPPROVED might be received before USERCLOSEDEARLY.");
                }
                // Because payment waits for HIDDENREWARDED, clearing the flag here cancels an
                // approval that arrived earlier.
                rewardedSuccess = false;
                OnVideoFinished();
            }
            else if (ev.Contains("REWARDAPPROVEDINFO"))
            {
                // Example: "REWARDAPPROVEDINFO|10|coins" fails every exact test above, including
                // REWARDAPPROVED, and reaches this branch, which only logs.
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("AppLovinManager.AppLovin : The format is REWARDAPPROVEDINFO|AMOUNT|CURRENCY.");
                }
            }
        }
        //*------------------------------------------------------------*//

        private void OnVideoStarted()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.OnVideoStarted");
            }
            turnOffAudio();
            // LockTimeScaleByAD is set together with the zero scale. reFreezeGame clears it before
            // setting the scale back to 1.
            CoreDataOptions.GameTimeScale = 0f;
            CoreDataOptions.LockTimeScaleByAD = true;
            if (OnAdVideoStarted != null)
            {
                // Passes whatever type the last display event set, which is none if no display
                // event came first.
                OnAdVideoStarted(activeAdType);
            }
        }
        private void OnVideoFinished()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.OnVideoFinished");
            }
            turnOnAudio();
            // Audio is resumed on every call. The finish event and the reset to none happen only
            // once per displayed ad.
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
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.OnRewardVideoResult");
            }
            if (OnAdRewardedSuccess != null)
            {
                OnAdRewardedSuccess();
            }
        }
        //*------------------------------------------------------------*//

        private void reFreezeGame()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("AppLovinManager.reFreezeGame");
            }
            // Always restores a scale of 1, whatever the scale was before the ad.
            CoreDataOptions.LockTimeScaleByAD = false;
            CoreDataOptions.GameTimeScale = 1f;
        }
        //*------------------------------------------------------------*//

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
