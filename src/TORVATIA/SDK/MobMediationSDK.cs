/*
 * Owns the static ad callbacks and the GUIActive flag that MobMediationManager updates while ads
 * play. It also has a one-time Init that hands its serialized manager to MobMediationManager.Init.
 * Each static query and show method reaches MobMediationManager.Instance only after checking
 * WasInit.
 */
using UnityEngine;

namespace RC.SDK {
	/// <summary>
	/// Static facade over MobMediationManager: every call is a no-op or returns false or an empty
	/// string until MobMediationManager.WasInit is true. The callbacks below are raised by it.
	/// </summary>
	public class MobMediationSDK : BaseSDK {
		[SerializeField]
		private RC.SDK.AdNetwork.MobMediationManager mobMediationManager;

		#region Callbacks

		/// <summary>
		/// Set true when an ad video starts and false when it finishes. It is static, so it
		/// reflects the single mediation manager.
		/// </summary>
		[HideInInspector]
		public static bool GUIActive = false;
		public delegate void AdRewardedSuccess();
		/// <summary>
		/// These events stay null until something subscribes, and the manager checks for null
		/// before raising each one.
		/// </summary>
		public static AdVideoStarted OnAdVideoStarted;
		public static AdVideoFinished OnAdVideoFinished;
		public static AdRewardedSuccess OnAdRewardedSuccess;

		public enum AdType{
			none,
			Interstitial,
			Rewarded,
			Offerwall
		};

		public delegate void AdVideoStarted(AdType type);
		public delegate void AdVideoFinished(AdType type);

		#endregion

		/// <summary>
		/// Skipped when this SDK already initialized, when no manager is assigned, or when
		/// MobMediationManager already reports WasInit.
		/// </summary>
		public override void Init() {
			if(!WasInit && mobMediationManager != null && !RC.SDK.AdNetwork.MobMediationManager.WasInit) {
				RC.SDK.AdNetwork.MobMediationManager.Init(mobMediationManager);
				WasInit = true;
			}
		}

		public static string GetActiveNetworkName() {
			if(RC.SDK.AdNetwork.MobMediationManager.WasInit) {
				return RC.SDK.AdNetwork.MobMediationManager.Instance.GetActiveNetworkName();
			}
			return string.Empty;
		}

		/// <summary>
		/// The &amp;&amp; short-circuits, so Instance is not read before initialization completes.
		/// </summary>
		public static bool IsRewardedVideoAvalible(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone) {
			return RC.SDK.AdNetwork.MobMediationManager.WasInit && RC.SDK.AdNetwork.MobMediationManager.Instance.IsRewardedAvalible(adZone);
		}

		public static void ShowRewardedVideo(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone, string window_id) {
			if(RC.SDK.AdNetwork.MobMediationManager.WasInit) {
				RC.SDK.AdNetwork.MobMediationManager.Instance.ShowRewarded(adZone, window_id);
			}
		}

		public static bool IsInterstitialAvalible(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone) {
			return RC.SDK.AdNetwork.MobMediationManager.WasInit && RC.SDK.AdNetwork.MobMediationManager.Instance.IsInterstitialAvalible(adZone);
		}

		/// <summary>
		/// force is passed through unchanged; when it is true, the manager skips all of its
		/// interstitial gating checks.
		/// </summary>
		public static void ShowInterstitial(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone, string window_id, bool force = false) {
			if(RC.SDK.AdNetwork.MobMediationManager.WasInit) {
				RC.SDK.AdNetwork.MobMediationManager.Instance.ShowInterstitial(adZone, window_id, force);
			}
		}

		public static bool IsInterstitialActive {
			get {
				return RC.SDK.AdNetwork.MobMediationManager.WasInit && RC.SDK.AdNetwork.MobMediationManager.Instance.IsInterstitialActive;
			}
		}

		public static bool IsRewardedActive {
			get {
				return RC.SDK.AdNetwork.MobMediationManager.WasInit && RC.SDK.AdNetwork.MobMediationManager.Instance.IsRewardedActive;
			}
		}
	}
}
