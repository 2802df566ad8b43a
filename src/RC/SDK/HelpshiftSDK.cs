using UnityEngine;

namespace RC.SDK {
	/// <summary>
	/// Static facade over HelpshiftManager; every call is a no-op or returns an empty string until
	/// HelpshiftManager.WasInit is true.
	/// </summary>
	public class HelpshiftSDK : BaseSDK {

        #region Field

        [SerializeField]
		private HelpshiftManager helpshiftManager;
		
		#endregion

        #region Init
		
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init() {
			if( !WasInit && helpshiftManager != null && !HelpshiftManager.WasInit ) {
				HelpshiftManager.Init(helpshiftManager);
				WasInit = true;
			}
		}
		
		#endregion

        #region Statistics
		
		/// <summary>
		/// Shows the conversation.
		/// </summary>
		public static void ShowConversation() {
			if( HelpshiftManager.WasInit ) {
				HelpshiftManager.Instance.ShowConversation();
			}
		}

		/// <summary>
		/// Shows the FAQ.
		/// </summary>
		public static void ShowFAQ() {
			if( HelpshiftManager.WasInit ) {
				HelpshiftManager.Instance.ShowFAQ();
			}
		}

		/// <summary>
		/// Gets the device token.
		/// </summary>
		/// <returns>The device token.</returns>
		public static string GetDeviceToken() {
			if( HelpshiftManager.WasInit ) {
				return HelpshiftManager.Instance.GetDeviceToken();
			}
            // Empty before init, so callers must handle a missing token.
            return string.Empty;
		}

		/// <summary>
		/// Applications the quit.
		/// </summary>
		public static void ApplicationQuit() {
			if( HelpshiftManager.WasInit ) {
				HelpshiftManager.Instance.ApplicationQuit();
			}
		}
		
		#endregion
	}
}
