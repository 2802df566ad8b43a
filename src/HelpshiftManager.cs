using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Singleton wrapper around the Helpshift SDK instance that is installed in InitHelpshift.
/// </summary>
public sealed class HelpshiftManager : BaseSDKManager {
	
	public const string API_KEY = "YOUR_HELPSHIFT_API_KEY";
	public const string DOMAIN = "support.example";
	public const string APP_ID = "YOUR_HELPSHIFT_APP_ID";

	/// <summary>
	/// The max try of get.
	/// </summary>
	private const int MAX_TRY_OF_GET = 10;

	private Helpshift.HelpshiftSdk supportObj;

	/// <summary>
	/// The str device token.
	/// </summary>
	private string strDeviceToken = string.Empty;

	#region Init
	
	#region Instance
	
	/// <summary>
	/// Our cache for instance
	/// </summary>
	private static HelpshiftManager instanceCache;
	
	/// <summary>
	/// Constructor for class
	/// </summary>
	private HelpshiftManager() {
	}
	
	/// <summary>
	/// Get singleton instance
	/// </summary>
	public static HelpshiftManager Instance {
		get {
			return instanceCache;
		}
	}
	
	#endregion
	
	#region WasInit
	
	/// <summary>
	/// Determines whether this instance was init
	/// </summary>
	/// <returns><c>true</c> if this instance is was init; otherwise, <c>false</c>.</returns>
	public static bool WasInit {
		get {
			
			if( Instance != null && Instance.InitWasSuccess ) {
				return true;
			}
			
			return false;
		}
	}
	
	#endregion
	
	#region Init
	
	/// <summary>
	/// Init the specified instancePref.
	/// </summary>
	/// <param name="instancePref">Instance pref.</param>
	public static void Init( HelpshiftManager instancePref ) {

		if( instanceCache == null ) {
			HelpshiftManager obj = (HelpshiftManager)Instantiate( instancePref );
			instanceCache = obj;
			Instance.InitHelpshift();
		}
		
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void InitHelpshift() {

                if ( RC.UI.SplashDevMenu.isLogDebugInfo ) {   Debug.Log("HelpshiftManager.InitHelpshift : Helpshift init"); }

		// supportObj is assigned only here; every other member uses it and throws if Init has not
		// run.
		supportObj = Helpshift.HelpshiftSdk.getInstance();
		supportObj.install( API_KEY, DOMAIN, APP_ID );

		DontDestroyOnLoad( gameObject );
		
		InitWasSuccess = true;

	}

	#endregion
	
	#endregion

	/// <summary>
	/// Shows the conversation.
	/// </summary>
	public void ShowConversation() {
		// This map is never filled or passed to the SDK.
		Dictionary<string, object> discardableConfigMap = new Dictionary<string, object>();
		Dictionary<string, object> metaDataConfigMap	= new Dictionary<string, object>();

		string userId = RC.SDK.GameCenterSDK.GetUserID();
		string userName = RC.SDK.GameCenterSDK.GetUserName();

		// Blank id and name are left out; they are blank before sign-in.
		if( !userId.Equals( string.Empty ) ) {
			metaDataConfigMap.Add( "GameCenterId", userId );
		}

		if( !userName.Equals( string.Empty ) ) {
			metaDataConfigMap.Add( "GameCenterName", userName );
		}

		// Add throws on a duplicate key, so every key must be added only once per call.
		metaDataConfigMap.Add( "MoneyForiAP", RC.CoreData.MainData.MoneyiAP );
		
		if( !GetDeviceToken().Equals( string.Empty ) ) {
			metaDataConfigMap.Add( "DeviceToken", GetDeviceToken() );
		}
		
		metaDataConfigMap.Add( "DeviceID", RC.CoreDataSync.service_DeviceID );

		// The same metadata map is used to update the stored metadata and to open the
		// conversation.
		supportObj.updateMetaData( metaDataConfigMap );
		supportObj.showConversation( metaDataConfigMap );
	}

	/// <summary>
	/// Shows the FAQ.
	/// </summary>
	public void ShowFAQ() {
		// Unlike ShowConversation, errors here are only logged and not passed on.
		try {
			supportObj.showFAQs();
		}
		catch( System.Exception e ) {
			
                    UnityEngine.Debug.LogError( "HelpshiftManager.ShowFAQ " + e.Message );

		}
	}

	/// <summary>
	/// Gets the device token.
	/// </summary>
	/// <returns>The device token.</returns>
	public string GetDeviceToken() {
		
		// Stays an empty string because nothing shown here assigns it, so DeviceToken is left out
		// of the metadata.
		return strDeviceToken;
		
	}

	/// <summary>
	/// Getters the device token.
	/// </summary>
	/// <returns>The device token.</returns>
	private IEnumerator getterDeviceToken() {
		yield return null;
	}

	/// <summary>
	/// Applications the quit.
	/// </summary>
	public void ApplicationQuit() {
 		supportObj.onApplicationQuit();
	}

	/// <summary>
	/// Gets the transaction dict.
	/// </summary>
	/// <returns>The transaction dict.</returns>
	private Dictionary< string, string > getTransactionDict() {
		
		// Receipts are stored under the keys TransactionReceipt_0 to TransactionReceipt_(count -
		// 1); a count of zero returns an empty map.
		int countOfReceipt = PlayerPrefs.GetInt("TransactionReceiptIndex", 0);
		
		if( countOfReceipt == 0 ) {
			return new Dictionary<string, string>();
		}
		
		Dictionary< string, string > result = new Dictionary<string, string>();
		
		for( int i = 0; i < countOfReceipt; ++i ) {
			string strJSON = PlayerPrefs.GetString("TransactionReceipt_" + i, string.Empty);
			
			// Empty slots are skipped without an error.
			if( strJSON.Equals( string.Empty ) ) {
				continue;
			}
			
			object resJSON = Json.Deserialize( strJSON );
			// The cast throws if the stored JSON is not an object.
			Dictionary< string, object> deserializedDictionary = (Dictionary< string, object> )resJSON;
			if( !deserializedDictionary.ContainsKey("receipt") ) {
				// A single entry without a receipt discards every result gathered so far.
				return new Dictionary<string, string>();//Error in receipt
			}
			Dictionary<string, object> dict = (Dictionary<string, object>)deserializedDictionary["receipt"];
			
			if( dict.ContainsKey("transaction_id") && dict.ContainsKey("unique_identifier") ) {
				// The key is the transaction id; a repeated id makes Add throw.
				result.Add( dict["transaction_id"].ToString(), dict["unique_identifier"].ToString() );
			}
		}
		
		return result;
		
	}

}
