using UnityEngine;

namespace RC.SDK {
	/// <summary>
	/// Static facade whose members are empty or return an empty string; they never reach
	/// HelpshiftManager.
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
		}
		
		#endregion

        #region Statistics
		
		/// <summary>
		/// Shows the conversation.
		/// </summary>
		public static void ShowConversation() {
		}

		/// <summary>
		/// Shows the FAQ.
		/// </summary>
		public static void ShowFAQ() {
		}

		/// <summary>
		/// Gets the device token.
		/// </summary>
		/// <returns>The device token.</returns>
		public static string GetDeviceToken() {
            // Always empty, so callers must handle a missing token.
            return string.Empty;
		}

		/// <summary>
		/// Applications the quit.
		/// </summary>
		public static void ApplicationQuit() {
		}
		
		#endregion
	}
}
