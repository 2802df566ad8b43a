using UnityEngine;

namespace RC.SDK {
	/// <summary>
	/// These static members return fixed values and do not call MobMediationManager. The callbacks
	/// below are raised by MobMediationManager.
	/// </summary>
	public class MobMediationSDK : BaseSDK {
		[SerializeField]
		private RC.SDK.AdNetwork.MobMediationManager mobMediationManager;

		#region Callbacks

		/// <summary>
		/// Set by MobMediationManager: true while an ad video plays.
		/// </summary>
		[HideInInspector]
		public static bool GUIActive = false;
		public delegate void AdRewardedSuccess();
		/// <summary>
		/// Raised after the manager has updated GUIActive and its timers. May be null, and callers
		/// check for that.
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

		public override void Init() {
		}

		public static string GetActiveNetworkName() {
			return string.Empty;
		}

		public static bool IsRewardedVideoAvalible(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone) {
			return true;
		}

		public static void ShowRewardedVideo(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone, string window_id) {
		}

		public static bool IsInterstitialAvalible(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone) {
			return false;
		}

		public static void ShowInterstitial(RC.SDK.AdNetwork.MobMediationManager.ADZones adZone, string window_id, bool force = false) {
		}

		public static bool IsInterstitialActive {
			get {
				return false;
			}
		}

		public static bool IsRewardedActive {
			get {
				return true;
			}
		}
	}
}
