using UnityEngine;

/// <summary>
/// Singleton manager that keeps itself alive across scene loads once it has been created from a
/// prefab.
/// </summary>
public class FacebookSDKManager : BaseSDKManager {

	#region Init		

	#region Instance

	/// <summary>
	/// Our cache for instance
	/// </summary>
	private static FacebookSDKManager instanceCache;

	/// <summary>
	/// Constructor for class
	/// </summary>
	private FacebookSDKManager() {
	}

	/// <summary>
	/// Get singleton instance
	/// </summary>
	public static FacebookSDKManager Instance {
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
			// True only after Init has built the instance and InitFacebookSDK has set the success
			// flag.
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
	public static void Init( FacebookSDKManager instancePref ) {
		// Only the first call creates an instance; later calls are ignored, even with a different
		// prefab.
		if( instanceCache == null ) {
			FacebookSDKManager obj = (FacebookSDKManager)Instantiate( instancePref );
			instanceCache = obj;
			Instance.InitFacebookSDK();
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void InitFacebookSDK() {
		if( RC.UI.SplashDevMenu.isLogDebugInfo ) { Debug.Log( "FacebookSDKManager.InitFacebookSDK : FacebookSDK init" ); }

		// Keeps the manager alive across scene loads so that the singleton cache stays valid.
		DontDestroyOnLoad( gameObject );

		InitWasSuccess = true;
	}

	#endregion

	#endregion


  }
