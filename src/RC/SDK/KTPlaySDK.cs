using UnityEngine;
using System;

namespace RC.SDK {
	public class KTPlaySDK : BaseSDK {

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
			//init class in KtPlayManager when it starts
		}

		public static bool ActivityStatus => false;
        
        public static bool IsKTPlayEnabled()
        {
            return false;
        }

		public static void Show () {;}

		public static void SetNotificationEnabled (bool state) {}

		#endregion
	}
}
