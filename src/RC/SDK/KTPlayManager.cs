using UnityEngine;
using RC.UI;
using RC.Currency;

namespace RC.SDK {
	/// <summary>
	/// KT Play manager.
	/// </summary>
	public class KTPlayManager : BaseSDKManager {
		/// <summary>
		/// Set only by Init. Until then Instance is null and WasInit is false.
		/// </summary>
		static KTPlayManager instanceCache;

		/// <summary>
		/// Instances come only from Init through Instantiate of a prefab.
		/// </summary>
		private KTPlayManager() {}

		public bool ActivityStatus {
			get;
			private set;
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static KTPlayManager Instance {
			get {
				return instanceCache;
			}
		}
		
		/// <summary>
		/// True only after Init created the instance and InitKTPlay ran to its end. Every static
		/// call in KTPlaySDK is gated on it.
		/// </summary>
		public static bool WasInit {
			get { 
				if (Instance != null && Instance.InitWasSuccess) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Init
		/// </summary>
		/// <param name="ktPlayManager">KT play manager prefab.</param>
		public static void Init(KTPlayManager ktPlayManager) {
			// Later calls are ignored, even with a different prefab.
			if (instanceCache == null) {
				KTPlayManager manager = MonoBehaviour.Instantiate(ktPlayManager);
				// This is cached before InitKTPlay runs. If InitKTPlay throws, the instance stays
				// cached with InitWasSuccess false, and Init will not run it again.
				instanceCache = manager;
				Instance.InitKTPlay();
			}
		}

		/// <summary>
		/// Inits the KT play.
		/// </summary>
		public void InitKTPlay() {
			if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.InitKTPlay : KTPlay init");

			// Reset before the delegates are registered, so the status reads false until the first
			// status callback.
			this.ActivityStatus = false;

            KTPlay.SetAvailabilityChangedDelegate(KTSetAvailabilityChangedDelegate);
            KTPlay.SetActivityStatusChangedDelegate(KTSetActivityStatusChangedDelegate);
            KTPlay.SetViewDidAppearDelegate(() => { });
            KTPlay.SetViewDidDisappearDelegate(() => { });
			KTPlay.SetSoundStartDelegate(SetSoundStartDelegate);
			KTPlay.SetSoundStopDelegate(SetSoundStopDelegate);
			KTPlay.SetDidDispatchRewardsDelegate(KTSetDidDispatchRewardsDelegate);
			// Tries to log in now, in case Game Center is already connected, and again on each
			// later connect through the subscription below.
			loginWithGameCenter();
			// Subscribed once per instance and never removed. The object persists across scenes
			// through DontDestroyOnLoad.
			GameCenterSDK.ConnectWasSuccess += loginWithGameCenter;

			KTAccountManager.SetLoginStatusChangeDelegate(KTSetLoginStatusChangeDelegate);

			DontDestroyOnLoad(gameObject);
			// Set last, so WasInit stays false if any registration above throws.
			InitWasSuccess = true;

		}
		/// <summary>
		/// IsEnabled
		/// </summary>
		public bool IsEnabled() {
			// Reports disabled until Game Center is initialized, in line with the availability
			// callback.
			if (!GameCenterManager.WasInit) return false;
			return KTPlay.IsEnabled();
		}

		/// <summary>
		/// Show
		/// </summary>
		public void Show() {
			KTPlay.Show();
			// Retries login on every show. It does nothing unless Game Center is initialized and
			// KTPlay is not logged in.
			loginWithGameCenter();
		}

		public void SetNotificationEnabled(bool state) {
			KTPlay.SetNotificationEnabled(state);
		}

		/// <summary>
		/// Identification player in KTPlay using GameCenter user info.
		/// </summary>
		private void loginWithGameCenter() {
			if (GameCenterManager.WasInit) {
				// Pushes the current availability to listeners on every attempt, even when already
				// logged in.
				KTPlaySDK.isEnableEvent.Invoke(KTPlay.IsEnabled());
	
				if (!KTAccountManager.isLoggedIn()) {
					// The Game Center user ID is the KTPlay game-user identity. On success, the
					// callback also sets the nickname.
					KTAccountManager.LoginWithGameUser(GameCenterSDK.GetUserID(), KTLoginVithUserDelegate);
				}
			}
		}

		/// <summary>
		/// KTs the set popup status changeD elegate.
		/// Called when whether KTPlay can be popped up (default NO , the region where KT service is not available, the interface is set to NO) changes.
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		private void KTSetAvailabilityChangedDelegate(bool isEnabled) {
			if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.KTSetAvailabilityChangedDelegate : " + isEnabled);
			// Forces availability to false while Game Center isn't initialized, whatever KTPlay
			// reports.
			if (!GameCenterManager.WasInit) {
				KTPlaySDK.isEnableEvent.Invoke(false);
			}else{
				KTPlaySDK.isEnableEvent.Invoke(isEnabled);
			}
		}

		/// <summary>
		/// Sounds the start delegate.
		/// </summary>
		private void SetSoundStartDelegate() {
			// Pairs with the stop callback: game audio is paused while KTPlay plays sound and
			// resumed after.
			AudioManager.PauseAudio();
		}

		/// <summary>
		/// Sounds the stop delegate.
		/// </summary>
		private void SetSoundStopDelegate() {
			AudioManager.PlayAudio();
		}

		/// <summary>
		/// KTSetActivityStatusChangedDelegate
		/// </summary>
		/// <param name="hasActivityStatus">If set to <c>true</c> has activity status.</param>
		private void KTSetActivityStatusChangedDelegate(bool hasActivityStatus) {
			if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.KTSetActivityStatusChangedDelegate : " + hasActivityStatus);
			ActivityStatus = hasActivityStatus;
			KTPlaySDK.isActivityEnableEvent.Invoke(ActivityStatus);
		}

		/// <summary>
		/// KTs the set did dispatch rewards delegate.
		/// </summary>
		/// <param name="reward">Reward.</param>
		private void KTSetDidDispatchRewardsDelegate(KTPlayReward reward){
			for(int i = 0; i < reward.items.Count; i++) {
				KTPlayRewardsItem subObject = (KTPlayRewardsItem)reward.items[i];
				// Only "spins" is matched exactly and case-sensitively. Other type IDs are
				// compared case-insensitively with CurrencyType names, and an ID that matches
				// nothing is dropped without a log.
				if(subObject.typeId.Equals("spins")) {
					CoreData.SpinsAvailable += (int)subObject.value;
				} else {
					foreach (CurrencyType control in System.Enum.GetValues(typeof(CurrencyType))) {
						// Both sides are upper-cased, so "gold" and "GOLD" would match the same
						// member.
						if(subObject.typeId.ToUpper().Equals(control.ToString().ToUpper())) {
							CurrencyManager.AddMoney((int)subObject.value, control, CurrencyManager.REASON_OF_CHANGE.ktplay_gift);
							continue;
						}
					}
				}
			}
		}

		/// <summary>
		/// KTSetLoginStatusChangeDelegate 
		/// </summary>
		/// <param name="isLoggedIn">If set to <c>true</c> is logged in.</param>
		/// <param name="user">User.</param>
		private void KTSetLoginStatusChangeDelegate(bool isLoggedIn, KTUser user) {
			if (isLoggedIn) {
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.KTSetLoginStatusChangeDelegate : logged in.");
			} else {
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.KTSetLoginStatusChangeDelegate : logged out.");
			}
		}

		/// <summary>
		/// KTSetNickNameDelegate
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="error">Error.</param>
		private void KTSetNickNameDelegate(KTUser user, KTError error) {
			if (error == null) {
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.KTSetNickNameDelegate : nick name success.");
			} else {
				Debug.LogError("KTPlayManager.KTSetNickNameDelegate : nick name failed with error: " + error.code + " " + error.description);
			}
		}

		/// <summary>
		/// Login with user using game center ID.
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="error">Error.</param>
		private void KTLoginVithUserDelegate(KTUser user, KTError error) {
			if (error == null) {
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("KTPlayManager.VithUserDelegate : logged success.");
				// The nickname is set only after a successful login, from the Game Center user
				// name. A failure is only logged.
				KTAccountManager.SetNickname(GameCenterSDK.GetUserName(), KTSetNickNameDelegate);
			} else {
				Debug.LogError("KTPlayManager.VithUserDelegate : logged failed with error: " + error.code + " " + error.description);
			}
		}

	}
}
