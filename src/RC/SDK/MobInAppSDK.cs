using UnityEngine;
using MiniJSON;

namespace RC.SDK {
	/// <summary>
	/// Validation entry points that currently do nothing.
	/// </summary>
	public class MobInAppSDK : BaseSDK {

		#region Field
		
		[SerializeField]
		private MobInAppService mobInAppService;
		
		#endregion
	
		#region Init
		
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init() {
		}
		
		#endregion
		
		#region Event handlers

		/// <summary>
		/// Validates the in app.
		/// </summary>
		/// <returns>The in app.</returns>
		/// <param name="receiptBase64">Receipt base64.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		public static void ValidateInApp( string receiptBase64, string oldReceipt, string transactionId, bool tansactionComplete, string productIdentifier, NativeStore.RCTransactionState rcTransactionState ) {
		}

		/// <summary>
		/// Determines whether this instance is valid in app the specified transactionId.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid in app the specified transactionId; otherwise, <c>false</c>.</returns>
		/// <param name="transactionId">Transaction identifier.</param>
		public static bool IsValidInApp( string transactionId ) {
            // Always false, so every transaction counts as not validated.
            return false;
		}
		
		#endregion
	}
}
