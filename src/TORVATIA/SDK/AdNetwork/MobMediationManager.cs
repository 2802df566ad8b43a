/*
 * Picks one ad network per session by weighted random choice among the networks enabled in
 * CoreDataSocial, initializes that network's manager, and routes interstitial and rewarded
 * requests to it. Initialization runs as a coroutine started on creation after a loader cooldown.
 * It runs again without cooldown when config loading completes, if InitWasSuccess is still unset.
 * Interstitials pass gating checks for new players, paying players and several GlobalTimeCounter
 * alarms. Network callbacks are relayed to MobMediationSDK's static events and to Unity Analytics,
 * and they set the AdTimer alarm that spaces later interstitials.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine.Analytics;

namespace RC.SDK.AdNetwork {
	public class MobMediationManager : BaseSDKManager {
		#region AD type

		public enum AdNetworkName {
			none,
			AppLovin,
			UnityADS,
			Supersonic
		}

		public enum ADZones {
			none,
			video,
			winCoins,
			winCrystals,
			failCoins,
			failCrystals,
			storeCrystals,
			storeCoins,
			challengeLives,
			freeSpin,
			freeUpgrade,
			failCheckpoint,
			failRefuel,
			stopADS,
			applicationActive,
			preloadAfterLast
		}

		#endregion

		[SerializeField]
		private AppLovinManager applovinManager;
		[SerializeField]
		private UnityADSManager unityADSManager;
		[SerializeField]
		private SupersonicManager supersonicManager;

		/// <summary>
		/// Assigned together with activeNetwork at the end of the InitMediation pass; it keeps its
		/// default, none, until then.
		/// </summary>
		private AdNetworkName activeNetworkName;
		/// <summary>
		/// Null until InitMediation assigns a network. Each availability, active-state and show
		/// member below checks it and returns false or does nothing while it is null.
		/// </summary>
		private AdNetwork activeNetwork;

		#region instance SDK

		private static MobMediationManager instanceCache;

		public static MobMediationManager Instance {
			get {
				return instanceCache;
			}
		}

		public static bool WasInit {
			get {
				if (Instance != null && Instance.InitWasSuccess) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Clones the passed manager, caches the clone as Instance and starts its initialization;
		/// calls after the first do nothing.
		/// </summary>
		public static void Init(MobMediationManager mobMediationManager) {
			if (instanceCache == null) {
				var im = Instantiate<MobMediationManager> (mobMediationManager);
				instanceCache = im;
				Instance.StartInitMediationCoroutine ();
			}
		}

		#endregion

		private MobMediationManager() {
		}

		/// <summary>
		/// Stopping by name first keeps a single InitMediation running. The config-complete handler
		/// is subscribed even when init already succeeded.
		/// </summary>
		public void StartInitMediationCoroutine() {
			if (!InitWasSuccess) {
				StopCoroutine ("InitMediation");
				StartCoroutine ("InitMediation", true);
			}

			CoreDataConfigLoader.LoadingCompleted += loadingConfigWasCompleteAction;
		}

		/// <summary>
		/// The loop body sets InitWasSuccess at its end whatever network was chosen, so it runs
		/// once. A restart from loadingConfigWasCompleteAction only matters while a run is still
		/// waiting out its delay.
		/// </summary>
		public IEnumerator InitMediation(bool useCooldown = true) {
			if (RC.UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log ("MobMediationManager.InitMediation useCooldown: " + useCooldown);
			}

			DontDestroyOnLoad (this.gameObject);

			if (useCooldown) {
				yield return new WaitForSeconds(GameLoaderController.COOLDOWN_LOADER_TIME);
			} else {
				yield return null;
			}

			while (!InitWasSuccess) {
				// Starts the warmup alarm that ShowInterstitial checks, so non-forced
				// interstitials stay blocked for CoreDataSocial.AdWarmup after init.
				GlobalTimeCounter.AddNewAlarm ("AdWarmup", CoreDataSocial.AdWarmup);

				// Only enabled networks get a weight. For example, AppLovin 3 and UnityADS 1 give
				// AppLovin three chances in four.
				var networks = new Dictionary<AdNetworkName, int>();
				if (CoreDataSocial.AdApplovinEnabled) {
					networks.Add (AdNetworkName.AppLovin, CoreDataSocial.ad_mediate_applovin_ratio);
				}
				if (CoreDataSocial.AdUnityAdsEnabled) {
					networks.Add (AdNetworkName.UnityADS, CoreDataSocial.ad_mediate_unityads_ratio);
				}
				if (CoreDataSocial.AdSupersonicEnabled) {
					networks.Add (AdNetworkName.Supersonic, CoreDataSocial.ad_mediate_supersonic_ratio);
				}

				// This local shadows the field; each case assigns the field through
				// this.activeNetwork.
				var activeNetwork = this.getActiveNetwork (networks);
				// A none result matches no case and leaves this.activeNetwork unchanged.
				switch (activeNetwork) {
				case AdNetworkName.AppLovin:
					// Creates the network manager only when one is assigned and not yet
					// initialized; otherwise the existing Instance is used as it is.
					if ((this.applovinManager != null) && (!AppLovinManager.WasInit)) {
						AppLovinManager.Init (this.applovinManager);
					}
					if (RC.UI.SplashDevMenu.isLogDebugInfo) {
						Debug.Log ("MobMediationManager.InitMediation applovin");
					}
					this.activeNetwork = AppLovinManager.Instance;
					break;
				case AdNetworkName.Supersonic:
					if ((this.supersonicManager != null) && (!SupersonicManager.WasInit)) {
						SupersonicManager.Init (this.supersonicManager);
					}
					if (RC.UI.SplashDevMenu.isLogDebugInfo) {
						Debug.Log ("MobMediationManager.InitMediation supersonic");
					}
					this.activeNetwork = SupersonicManager.Instance;
					break;
				case AdNetworkName.UnityADS:
					if ((this.unityADSManager != null) && (!UnityADSManager.WasInit)) {
						UnityADSManager.Init (this.unityADSManager);
					}
					if (RC.UI.SplashDevMenu.isLogDebugInfo) {
						Debug.Log ("MobMediationManager.InitMediation unityads");
					}
					this.activeNetwork = UnityADSManager.Instance;
					break;
				}
				this.activeNetworkName = activeNetwork;

				// The handlers are attached only to the chosen network, and they relay into
				// MobMediationSDK's static events.
				if (this.activeNetwork != null) {
					this.activeNetwork.OnAdVideoStarted += OnAdVideoStarted;
					this.activeNetwork.OnAdVideoFinished += OnAdVideoFinished;
					this.activeNetwork.OnAdRewardedSuccess += OnAdRewardedSuccess;
				}

				InitWasSuccess = true;
			}
		}

		/// <summary>
		/// The subscription lasts while the object is enabled, so every resume restarts the warmup
		/// alarm.
		/// </summary>
		private void OnEnable() {
			GlobalTimeCounter.OnApplicationActive += onApplicationActive;
		}

		private void OnDisable() {
			GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
		}

		public string GetActiveNetworkName() {
			return this.activeNetworkName.ToString ();
		}

		public bool IsInterstitialActive {
			get {
				if (this.activeNetwork != null) {
					return this.activeNetwork.IsInterstitialActive;
				}

				return false;
			}
		}

		public bool IsRewardedActive {
			get {
				if (this.activeNetwork != null) {
					return this.activeNetwork.IsRewardedActive;
				}

				return false;
			}
		}

		public bool IsInterstitialAvalible(ADZones adZone) {
			if (this.activeNetwork != null) {
				var isAvalible = this.activeNetwork.IsInterstitialAvalible (adZone);

				if (RC.UI.SplashDevMenu.isLogDebugInfo) {
					Debug.Log ("MobMediation.IsInterstitialAvalible : " + isAvalible);
				}

				return isAvalible;
			}

			return false;
		}

		public void ShowInterstitial(ADZones adZone, string window_id, bool force = false) {
			if (this.activeNetwork != null) {

				if (RC.UI.SplashDevMenu.isLogDebugInfo) {
					Debug.Log ("MobMediation.ShowInterstitial: " + window_id);
				}

				if (!force) {
					// Blocks only when both conditions hold. With AdBeforeStartsIteration 3 and
					// AdBeforeHours 24, a second start 5 hours after install is blocked. A second
					// start at 30 hours passes on to the next check.
					if (CoreData.MainData.CountOfStartingGame <= CoreDataSocial.AdBeforeStartsIteration) {
						if (CoreData.TimeAfterInstall.TotalHours < CoreDataSocial.AdBeforeHours){
							if (RC.UI.SplashDevMenu.isLogDebugInfo) {
								Debug.Log ("MobMediation.ShowInterstitial : " + "MobMediation does not showed, " +
									"CoreData.MainData.CountOfStartingGame: " + CoreData.MainData.CountOfStartingGame +
									" <= " + CoreDataSocial.AdBeforeStartsIteration);
							}
							if (RC.UI.SplashDevMenu.isLogDebugInfo) {
								Debug.Log ("MobMediation.ShowInterstitial : " + "MobMediation does not showed, " +
									"CoreData.TimeAfterInstall: " + CoreData.TimeAfterInstall.TotalHours +
									" < " + CoreDataSocial.AdBeforeHours);
							}
							return;
						}
					}

					// Players with a stored receipt index or SeqiAP count above zero get no
					// non-forced interstitials.
					if (PlayerPrefs.GetInt ("TransactionReceiptIndex") > 0 || CoreData.MainData.SeqiAP > 0) {
						if (RC.UI.SplashDevMenu.isLogDebugInfo) {
							Debug.Log ("MobMediation.ShowInterstitial : " + "MobMediation does not showed, " +
								"SeqiAp > 0");
						}
						return;
					}

					// The three alarms are checked in order, and any active one cancels the show.
					// AdWarmup comes from init and resume; AdTimer comes from the end of the last
					// interstitial or a granted reward.
					if (GlobalTimeCounter.AlarmIsActive ("BlockAd")) {
						if (RC.UI.SplashDevMenu.isLogDebugInfo) {
							Debug.Log ("MobMediation.ShowInterstitial : " + "Block AD timer is active;");
						}
						return;
					}

					if (GlobalTimeCounter.AlarmIsActive ("AdWarmup")) {
						if (RC.UI.SplashDevMenu.isLogDebugInfo) {
							Debug.Log ("MobMediation.ShowInterstitial : " + "Warmup AD timer is active;");
						}
						return;
					}

					if (GlobalTimeCounter.AlarmIsActive ("AdTimer")) {
						if (RC.UI.SplashDevMenu.isLogDebugInfo) {
							Debug.Log ("MobMediation.ShowInterstitial : " + "Block AD timer is active;");
						}
						return;
					}
				}

				// The analytics events that follow are recorded right after the show request and
				// are tagged with network, zone and window.
				activeNetwork.ShowInterstitial (adZone);

				Analytics.Instance.LogEventStartWatchAd (window_id, "interstitial");

				Dictionary<string, object> parameters = new Dictionary<string, object> ();
				parameters.Add ("network", activeNetwork.name);
				parameters.Add ("adZone", adZone.ToString());
				parameters.Add ("adWindow", window_id);
				UnityEngine.Analytics.Analytics.CustomEvent ("AdInterstitialClick", parameters);
			}
		}

		public bool IsRewardedAvalible(ADZones adZone) {
			if (this.activeNetwork != null) {
				var isAvalible = this.activeNetwork.IsRewardedVideoAvalible (adZone);

				if (RC.UI.SplashDevMenu.isLogDebugInfo) {
					Debug.Log ("MobMediation.IsRewardedAvalible : " + isAvalible);
				}

				return isAvalible;
			}
			return false;
		}

		/// <summary>
		/// Rewarded videos go through none of the gates that ShowInterstitial applies; only a null
		/// network prevents the show.
		/// </summary>
		public void ShowRewarded(ADZones adZone, string window_id) {
			if (this.activeNetwork != null) {
				if (RC.UI.SplashDevMenu.isLogDebugInfo) {
					Debug.Log ("MobMediation.ShowRewarded : " + window_id);
				}

				activeNetwork.ShowRewardedVideo (adZone);

				Analytics.Instance.LogEventStartWatchAd (window_id, "rewarded");

				Dictionary<string, object> parameters = new Dictionary<string, object> ();
				parameters.Add ("network", activeNetwork.name);
				parameters.Add ("adZone", adZone.ToString());
				parameters.Add ("adWindow", window_id);
				UnityEngine.Analytics.Analytics.CustomEvent ("AdRewardClick", parameters);
			}
		}

		#region listeners

		/// <summary>
		/// Only the value 1 counts as becoming active. Each resume restarts the AdWarmup alarm,
		/// which delays interstitials again.
		/// </summary>
		private void onApplicationActive(int isActive) {
			if (isActive == 1) {
				GlobalTimeCounter.AddNewAlarm ("AdWarmup", CoreDataSocial.AdWarmup);
			}
		}

		/// <summary>
		/// Restarts initialization without the loader cooldown if it has not completed;
		/// configWasApply is only logged.
		/// </summary>
		private void loadingConfigWasCompleteAction(bool configWasApply) {
			if (RC.UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log ("MobMediation.loadingConfigWasCompleteAction : configWasApply " + configWasApply);
			}

			if (!InitWasSuccess) {
				StopCoroutine ("InitMediation");
				StartCoroutine ("InitMediation", false);
			}
		}

		private void OnAdVideoStarted(MobMediationSDK.AdType adType) {
			if (RC.UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log ("MobMediation.OnAdRewardedVideoStarted");
			}

			// Stays true until OnAdVideoFinished clears it.
			MobMediationSDK.GUIActive = true;

			if (MobMediationSDK.OnAdVideoStarted != null) {
				MobMediationSDK.OnAdVideoStarted (adType);
			}

			if (activeNetwork != null) {
				Dictionary<string, object> parameters = new Dictionary<string, object> ();
				parameters.Add ("network", activeNetwork.name);
				parameters.Add ("adType", adType.ToString());
				UnityEngine.Analytics.Analytics.CustomEvent ("AdVideoStarted", parameters);
			}
		}

		private void OnAdVideoFinished(MobMediationSDK.AdType adType) {
			if (RC.UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log ("MobMediation.OnAdVideoFinished");
			}

			MobMediationSDK.GUIActive = false;

			// Only interstitials start the AdTimer here; for rewarded ads the alarm is set in
			// OnAdRewardedSuccess instead.
			switch (adType) {
			case MobMediationSDK.AdType.Interstitial:
				GlobalTimeCounter.AddNewAlarm ("AdTimer", CoreDataSocial.AdTimer);
				break;
			case MobMediationSDK.AdType.Rewarded:
				break;
			}

			if (MobMediationSDK.OnAdVideoFinished != null) {
				MobMediationSDK.OnAdVideoFinished (adType);
			}

			if (activeNetwork != null) {
				Dictionary<string, object> parameters = new Dictionary<string, object> ();
				parameters.Add ("network", activeNetwork.name);
				parameters.Add ("adType", adType.ToString());
				UnityEngine.Analytics.Analytics.CustomEvent ("AdVideoFinished", parameters);
			}
		}

		private void OnAdRewardedSuccess() {
			if (RC.UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log ("MobMediation.OnAdRewardedSuccess");
			}

			GlobalTimeCounter.AddNewAlarm ("AdTimer", CoreDataSocial.AdTimer);

			if (MobMediationSDK.OnAdRewardedSuccess != null) {
				MobMediationSDK.OnAdRewardedSuccess ();
			}

			if (activeNetwork != null) {
				Dictionary<string, object> parameters = new Dictionary<string, object> ();
				parameters.Add ("network", activeNetwork.name);
				UnityEngine.Analytics.Analytics.CustomEvent ("AdRewardedSuccess", parameters);
			}
		}

		#endregion

		/// <summary>
		/// Draws an integer from 1 to the weight sum and returns the first network whose running
		/// total reaches it, in the dictionary's enumeration order. With weights AppLovin 3 and
		/// UnityADS 1, draws 1 to 3 return AppLovin and a draw of 4 returns UnityADS. An empty
		/// dictionary gives a sum of 0, so Random.Range(1, 1) returns 1. The loop never reaches
		/// that value, and the result is none.
		/// </summary>
		private AdNetworkName getActiveNetwork(Dictionary<AdNetworkName, int> adWeight) {
			int weightSum = adWeight.Sum (x => x.Value);

			int iter = 0;
			int random = Random.Range (1, weightSum + 1);

			foreach(var pair in adWeight) {
				iter += pair.Value;
				if (iter >= random) {
					return pair.Key;
				}
			}

			return AdNetworkName.none;
		}
	}

}
