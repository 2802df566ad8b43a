using UnityEngine;
using System;

namespace RC.SDK {
	/// <summary>
	/// Holds the manager prefab and exposes static calls that do nothing or return false until the
	/// manager is initialized.
	/// </summary>
	public class KTPlaySDK : BaseSDK {

		/// <summary>
		/// When this is unset, Init does nothing and every static call stays inert.
		/// </summary>
		[SerializeField]
		private KTPlayManager ktPlayManager;

		#region Interface
		/// <summary>
		/// Called when it is ready to use.
		/// </summary>
		public static Action<bool> isEnableEvent = (isEnable) => {};
		/// <summary>
		/// Call to give you a logical binding, called when have activity status changes.
		/// </summary>
		public static Action<bool> isActivityEnableEvent = (hasActivityStatus) => {};
		#endregion
	
		#region Class properties
		/// <summary>
		/// The app key.
		/// </summary>
		[HideInInspector]
		public static readonly string AppKey = "YOUR_KTPLAY_APP_KEY";
		/// <summary>
		/// The app secret.
		/// </summary>
		[HideInInspector]
		public static readonly string AppSecret = "YOUR_KTPLAY_APP_SECRET";
		#endregion

		public KTPlaySDK () { ; }

		#region Services

		public override void Init () {
			// If the manager was already started elsewhere, this instance's WasInit stays false.
			if (!WasInit && ktPlayManager != null && !KTPlayManager.WasInit) {
				KTPlayManager.Init(ktPlayManager);
				WasInit = true;
			}
		}

		/// <summary>
		/// Short-circuit evaluation keeps Instance from being read before init.
		/// </summary>
		public static bool ActivityStatus => KTPlayManager.WasInit && KTPlayManager.Instance.ActivityStatus;
        
        public static bool IsKTPlayEnabled()
        {
            return KTPlayManager.WasInit && KTPlayManager.Instance.IsEnabled();
        }

		public static void Show () { if (KTPlayManager.WasInit) KTPlayManager.Instance.Show(); }

		public static void SetNotificationEnabled (bool state) { if (KTPlayManager.WasInit) KTPlayManager.Instance.SetNotificationEnabled(state); }

		#endregion
	}
}
