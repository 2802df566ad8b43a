/*
 * Checks in-app purchase receipts by posting them to a remote verification server, and tracks each
 * purchase in a static dictionary keyed by transaction id. Init must run once with a prefab: it
 * creates the single instance, keeps it across scene loads and sets the flag that WasInit reads.
 * ValidateInApp records or refreshes the entry for a transaction, then sends the receipt with the
 * device id, and attaches the transaction id as side data so the callbacks can find the entry
 * again. A successful reply is parsed as JSON. A nonzero status or a missing receipt goes to the
 * exception handler, and network errors are retried a limited number of times. IsValidInApp
 * answers true for a transaction only when it is both complete and verified.
 */
using System.Collections.Generic;
using RC.Currency;
using RC.UI;
using UnityEngine;
using MiniJSON;
using UnityEngine.UI;

namespace RC.SDK {
	/// <summary>
	/// Services In-App purchase.
	/// </summary>
	public class MobInAppService : BaseSDKManager {
		/// <summary>
		/// Holds the one instance made by Init and stays null until Init runs.
		/// </summary>
		static MobInAppService instanceCache;
		
		/// <summary>
		/// Instances come only from Instantiate in Init.
		/// </summary>
		private MobInAppService() {}

		/// <summary>
		/// The failure count is raised before it is compared, so a transaction gets its first
		/// request plus at most four retries.
		/// </summary>
		public const int MAX_TRY_OF_VALIDATION = 5;
		public const string VERIFICATION_SERVER = "https://v.example/rc7";

		/// <summary>
		/// Names of receipt fields. Only transaction_id is used here, as the key for the side data
		/// passed along with each request.
		/// </summary>
		public enum ReceiptKeywords {
			purchase_date_pst, product_id, 
			original_transaction_id, original_purchase_date_pst, original_purchase_date,
			bvrs, original_purchase_date_ms, purchase_date, item_id, purchase_date_ms, bid, transaction_id, quantity
		}

		/// <summary>
		/// Static and shared. An entry stays until IsValidInApp finds it both complete and verified
		/// and removes it.
		/// </summary>
		public static Dictionary<string/*transactionID*/, ValidatetPurchase> ValidDictInApp = new Dictionary<string, ValidatetPurchase>();
		public class ValidatetPurchase {
			public bool Verify = false;
			public bool TansactionComplete = false;
			/// <summary>
			/// Counts failed requests for this transaction, and is reset to 0 each time the entry
			/// is refreshed.
			/// </summary>
			public int TryValidIteration = 0;
			public string ProductIdentifier;
			public string TransactionIdentifier;
			public string ReceiptBase64;
			public string OldReceipt;

			public NativeStore.RCTransactionState RCTransState;

			public ValidatetPurchase() {}

			/// <summary>
			/// Overwrites every field except Verify and returns the same object, so the caller can
			/// create or update a dictionary entry in one expression. Because the retry count is
			/// reset, a resubmitted receipt gets a fresh set of retries.
			/// </summary>
			public ValidatetPurchase ValidatetPurchaseInApp(bool tansactionComplete, string productIdentifier, string transactionIdentifier, string receiptBase64, string oldReceipt, NativeStore.RCTransactionState RCTransState) {
				Debug.Log("MobInAppService.ValidatetPurchaseInApp : (transaction state: " + tansactionComplete + ", product id: " + productIdentifier + ", transaction id: " + transactionIdentifier + ", RCTransState: " + RCTransState + ")");

				this.TansactionComplete = tansactionComplete;
				this.ProductIdentifier = productIdentifier;
				this.TransactionIdentifier = transactionIdentifier;
				this.ReceiptBase64 = receiptBase64;
				this.OldReceipt = oldReceipt;
				this.TryValidIteration = 0;
				this.RCTransState = RCTransState;
				return this;
			}

			
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static MobInAppService Instance {
			get {
				return instanceCache;
			}
		}

		/// <summary>
		/// True only after Init has run, and only until OnDisable clears the flag.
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
		/// Creates the service from the prefab once and initializes it.
		/// </summary>
		/// <param name="prefabForInit">Prefab for init.</param>
		public static void Init (MobInAppService prefabForInit) {
			// A second call does nothing and ignores the prefab it is given.
			if (instanceCache == null) {
				MobInAppService service = MonoBehaviour.Instantiate(prefabForInit);
				instanceCache = service;
				instanceCache.InitMobInAppService();
			}
		}

		public void InitMobInAppService() {
			DontDestroyOnLoad(gameObject);
			InitWasSuccess = true;
		}

		/// <summary>
		/// Disabling the object makes WasInit false, so any caller that checks WasInit stops using
		/// the service.
		/// </summary>
		void OnDisable() {
			InitWasSuccess = false;
		}

        public void ValidateInApp(string receiptBase64, string oldReceipt, string transactionId, bool tansactionComplete, string productIdentifier, NativeStore.RCTransactionState rcTransactionState) {
			if (SplashDevMenu.isLogDebugInfo) Debug.Log ("MobInAppService.ValidateInApp : receiptBase64" + receiptBase64 + 
									   " Transaction " + transactionId + " productIdentifier " + productIdentifier);

			// An unknown id creates an entry. A known id is refreshed, unless it is already
			// complete and verified, in which case the method returns without sending the receipt
			// again.
			if (!ValidDictInApp.ContainsKey(transactionId)) {
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.ValidateInApp : ValidDictInApp added Transaction " + transactionId);
				ValidatetPurchase validatet =  new ValidatetPurchase();
                ValidDictInApp.Add(transactionId, validatet.ValidatetPurchaseInApp(tansactionComplete, productIdentifier, transactionId, receiptBase64, oldReceipt, rcTransactionState));
			}else{
				if (ValidDictInApp[transactionId].TansactionComplete && ValidDictInApp[transactionId].Verify) {
					if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.ValidateInApp : Tansaction " + ValidDictInApp [transactionId].TansactionComplete + " and " + ValidDictInApp [transactionId].Verify);
					return;
				}
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.ValidateInApp : ValidDictInApp updated Transaction " + transactionId);
                ValidDictInApp [transactionId] = ValidDictInApp [transactionId].ValidatetPurchaseInApp (tansactionComplete, productIdentifier, transactionId, receiptBase64, oldReceipt, rcTransactionState);

			}
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("receipt", receiptBase64);
			postData.Add("user_id", CoreDataSync.service_DeviceID);

			// The request hands this dictionary back to both callbacks, which is how the error
			// path learns the transaction id.
			Dictionary<string, string> specialInfo = new Dictionary<string, string>();
			specialInfo.Add(ReceiptKeywords.transaction_id.ToString(), transactionId);

			WWWPost post = WWWManager.Instance.NewPOSTRequest(VERIFICATION_SERVER, postData, specialInfo);
			// Each handler removes both subscriptions as soon as it runs, so a request fires at
			// most one of them.
			post.WWWResponse += wwwResponseCallback;
			post.WWWResponseWithError += wwwResponseErrorCallback;
		}

		/// <summary>
		/// Works once per transaction: a true answer removes the entry, so asking again for the
		/// same id returns false.
		/// </summary>
		public bool IsValidInApp(string transactionId) {
			if (ValidDictInApp.ContainsKey(transactionId)) {
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.IsValidInApp : Transaction " + transactionId + " complete " + ValidDictInApp[transactionId].TansactionComplete + " Verify " + ValidDictInApp[transactionId].Verify);

				if (ValidDictInApp[transactionId].TansactionComplete && ValidDictInApp[transactionId].Verify) {
					ValidDictInApp.Remove(transactionId);
					if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.IsValidInApp : Transaction " + transactionId + " is valid. Return true.");
					return true;
				}
			}else{
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.IsValidInApp : Transactiov: " + transactionId + " not contains in ValidDictInApp");
			}
			if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.IsValidInApp : Transactiov verify: " + transactionId + " not valid. Return false.");
			return false;
		}

		private void wwwResponseCallback(WWWPost post, WWW www, Dictionary<string, string> specialData) {
			post.WWWResponse -= wwwResponseCallback;
			post.WWWResponseWithError -= wwwResponseErrorCallback;
			string json = www.text;
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.wwwResponseCallback : json: " + json);
			// A reply that is empty or one character long is dropped, with no retry and no error
			// logged.
			if (json.Length <= 1) {
				return;
			}
			// Stays -1 when the reply has no status key, so such a reply reaches the default
			// branch of the exception handler.
			int exceptionID = -1;
			object j = Json.Deserialize(json);
			Dictionary<string, object> dict = (Dictionary<string, object>)j;
			if (dict.ContainsKey("status")) { exceptionID = System.Convert.ToInt32(dict["status"]); }
			if (exceptionID != 0 || !dict.ContainsKey("receipt")) { validationExceptionCallback(post, exceptionID, www, specialData); return; }																
			Dictionary<string, object> receiptDict = (Dictionary<string, object>)dict["receipt"];
			if (!receiptDict.ContainsKey("in_app")) { validationExceptionCallback(post, exceptionID, www, specialData); return; }
			List<object> in_app = (List<object>)receiptDict["in_app"];
			// Reports each purchase in the receipt under its transaction id, or under an empty
			// string when the item has none.
			foreach (object ia in in_app) {
				Dictionary<string, object> inAppNode = (Dictionary<string, object>)ia;
				string transactionId = inAppNode.ContainsKey("transaction_id")
					? inAppNode["transaction_id"].ToString()
						: string.Empty;
						// return verificationComplete result
				verificationComplete(true, transactionId);
			}
			// The raw reply is saved only when status is 0 and both the receipt and its in_app
			// list are present.
			CoreDataSaver.SaveReceipt(json);
		}

		private void wwwResponseErrorCallback(WWWPost post, WWW www, Dictionary<string, string> specialData) {
			post.WWWResponse -= wwwResponseCallback;
			post.WWWResponseWithError -= wwwResponseErrorCallback;
			// If the side data has no transaction id, the lookup below finds nothing and the
			// failure is only logged.
			string transactionId = specialData.ContainsKey(ReceiptKeywords.transaction_id.ToString())
				? specialData[ReceiptKeywords.transaction_id.ToString()]
					: string.Empty;
			if (ValidDictInApp.ContainsKey(transactionId)) {
				ValidDictInApp[transactionId].TryValidIteration++;
				// Example: the first failure raises the count to 1, and 1 < 5, so a new request
				// goes out; the fifth failure raises it to 5 and retrying stops.
				if (ValidDictInApp[transactionId].TryValidIteration < MAX_TRY_OF_VALIDATION) {
					// repeat checking
					WWWPost tryNextPost = WWWManager.Instance.NewPOSTRequest(www.url, www.bytes, specialData);
					tryNextPost.WWWResponse += wwwResponseCallback;
					tryNextPost.WWWResponseWithError += wwwResponseErrorCallback;
				}
			}else{
				if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.wwwResponseErrorCallback : ValidDictInApp not contains transactionId " + transactionId);
			}
		}

		/// <summary>
		/// Verification the complete.
		/// </summary>
		/// <param name="verified">If set to <c>true</c> verified.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		private void verificationComplete(bool verified, string transactionId) {
			if (SplashDevMenu.isLogDebugInfo) Debug.Log("MobInAppService.verificationComplete : verification of transaction " + transactionId + " complete by state " + verified);
		}

		/// <summary>
		/// Validations the exception callback.
		/// </summary>
		/// <param name="exceptionID">Exception ID.</param>
		private void validationExceptionCallback(WWWPost post, int exceptionID, WWW www, Dictionary<string, string> specialData) {
			string exceptionMessage = string.Empty;
			// Turns the status code into a log message. Only 21005 also retries, through the error
			// callback, so it uses up the same retry count as network errors.
			switch (exceptionID) {
				case 21000: exceptionMessage = "The App Store could not read the JSON object you provided."; break;
				case 21002: exceptionMessage = "The data in the receipt-data property was malformed."; break;
				case 21003: exceptionMessage = "The receipt could not be authenticated."; break;
				case 21004: exceptionMessage = "The shared secret you provided does not match the shared secret on file for your account."; break;
				case 21005: exceptionMessage = "The receipt server is not currently available."; 
					// repeat check
					wwwResponseErrorCallback(post, www, specialData);
					break;
				case 21006: exceptionMessage = "This receipt is valid but the subscription has expired. When this status code is returned to your server, the receipt data is also decoded and returned as part of the response."; break;
				case 21007: exceptionMessage = "This receipt is a sandbox receipt, but it was sent to the production service for verification."; break;
				case 21008: exceptionMessage = "This receipt is a production receipt, but it was sent to the sandbox service for verification."; break;
				// Reached when the status is 0 but the receipt or its in_app list is missing.
				case 0: exceptionMessage = "No exceprion."; break;
				default: exceptionMessage = "Other exception with code: " + exceptionID; break;
			}
			Debug.LogError("MobInAppService.validationExceptionCallback : " + exceptionMessage);
		}
	}
}
