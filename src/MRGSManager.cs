/*
 * Wraps the MRGS service for the game. A single copy of a configured MRGSManager is instantiated
 * and initializes MRGService. It then registers and authorizes the Game Center user id with
 * MRGSUsers, either at once or after the Game Center connect event. Later it forwards application
 * resume and pause to the service, and turns purchase details into StoreKit-shaped JSON for
 * MRGSBank.
 */
using System;

using UnityEngine;
using RC;

using MRGS;

using Newtonsoft.Json;

public class MRGSManager : BaseSDKManager {
	#region instance SDK

	private static MRGSManager instanceCache;

	public static MRGSManager Instance {
		get {
			return instanceCache;
		}
	}

	/// <summary>
	/// True only after Init has created the instance and InitMRGS has set InitWasSuccess; false
	/// while either is missing.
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
	/// Clones the given manager and caches the clone before calling InitMRGS, so Instance is
	/// already set during initialization; later calls do nothing while the cache is set.
	/// </summary>
	public static void Init(MRGSManager manager) {
		if (instanceCache == null) {
			var im = Instantiate<MRGSManager> (manager);
			instanceCache = im;
			Instance.InitMRGS ();
		}
	}

	#endregion

	private ServerDataDelegate serverDataDelegate = new ServerDataDelegate ();

	private MRGSManager() {
	}

	public void InitMRGS() {
		if (RC.UI.SplashDevMenu.isLogDebugInfo) {
			Debug.Log ("MRGSManager.InitMRGS");
		}

		Debug.Log("MRGSManager Game.Instance events");

		MRGService.getInstance().init(serverDataDelegate, "YOUR_APP_ID", "YOUR_APP_SECRET");

		string serviceUserId = CoreDataSync.service_GCUserID;

		// Expects a non-null id. An empty id means Game Center has not connected yet, so
		// registration waits for the ConnectWasSuccess event, whose handler rereads the id.
		if (!serviceUserId.Equals(String.Empty)) {
			this.registerUser (serviceUserId);
		} else {
			RC.SDK.GameCenterSDK.ConnectWasSuccess += this.connectWasSuccess;
		}

		// Keeps the manager alive across scene loads, so the resume and pause listener stays
		// subscribed.
		DontDestroyOnLoad (this.gameObject);

		InitWasSuccess = true;
	}

	private void connectWasSuccess() {
		string serviceUserId = CoreDataSync.service_GCUserID;
		this.registerUser (serviceUserId);
	}

	#region listeners

	private void OnEnable() {
		GlobalTimeCounter.OnApplicationActive += onApplicationActive;
	}

	private void OnDisable() {
		GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
	}

	/// <summary>
	/// Called with 1 on resume, which maps to onStart; any other value maps to onStop.
	/// </summary>
	private void onApplicationActive(int isActive) {
		if (isActive == 1) {
			MRGS.MRGService.getInstance().onStart();
		} else {
			MRGS.MRGService.getInstance().onStop();
		}
	}

	#endregion

	private void registerUser(string gameUserId) {
		var users = MRGS.MRGSUsers.getInstance().getAllUsers();

		// Registration is tried once when no stored user has this id, including when there are
		// no stored users.
		bool isStored = false;
		foreach (MRGSUsers.MRGSUser user in users) {
			if(user.UserId.Equals(gameUserId)) {
				isStored = true;
				break;
			}
		}
		if (!isStored) {
			// A failed registration is only logged; authorization below is still attempted with
			// the same id.
			try {
				string newUserId = MRGSUsers.getInstance().registerUserWithId(gameUserId);
				Debug.Log("MRGSManager register user: "+ "["+ gameUserId +"] ["+ newUserId +"]");
			}catch(Exception exception){
				Debug.LogError("MRGS failed authorize user with id: "+gameUserId + " ex: " + exception.Message);
			}
		}

		bool authorize = MRGSUsers.getInstance().authorizeUserWithId(gameUserId);

		if(!authorize) {
			Debug.LogWarning("MRGS failed authorize user with id: "+gameUserId);
		}
	}

	public void SendPaymentInfo(string productID, string transactionID, string receipt, string localizedTitle,
		string localizedDescription, double localizedPrice, string isoCurrencyCode) {
		IOSSKProduct sk_product;
		{
			IOSSKProduct pr = new IOSSKProduct();
			pr.localizedDescription = localizedDescription;
			pr.price = localizedPrice;
			pr.localizedTitle = localizedTitle;
			pr.priceLocale = isoCurrencyCode;
			pr.productIdentifier = productID;
			sk_product = pr;
		}

		IOSSKTransaction sk_trans;
		{
			IOSSKTransaction trans = new IOSSKTransaction();
			trans.payment = new IOSSKTransactionPayment();
			trans.payment.productIdentifier = productID;
			trans.payment.requestData = receipt;
			// Quantity is fixed at 1, and the receipt fills both requestData and
			// transactionReceipt.
			trans.payment.quantity = 1;
			trans.payment.applicationUsername = string.Empty;
			trans.transactionIdentifier = transactionID;
			// Seconds since the Unix epoch, with a fractional part, taken from the current UTC
			// time.
			trans.transactionDate = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
			trans.transactionReceipt = receipt;
			sk_trans = trans;
		}

		// Public fields are serialized under their own names, so renaming a field in IOSSKProduct,
		// IOSSKTransaction or IOSSKTransactionPayment changes the JSON sent to MRGSBank.
		string json_sk_product = JsonConvert.SerializeObject (sk_product);
		string json_sk_trans = JsonConvert.SerializeObject (sk_trans);

		this.SendPaymentInfo(json_sk_product, json_sk_trans);
	}

	public void SendPaymentInfo(string jsonSKProduct, string jsonSKPaymentTransaction) {
		MRGS.MRGSBank.getInstance().sendPaymentInfo(jsonSKProduct, jsonSKPaymentTransaction);
	}
}

public class ServerDataDelegate : IMRGSServerDataDelegate {
	public void loadServerDataDidFinished (string jsonString)
	{
	}
}
