using UnityEngine;

/// <summary>
/// Singleton that holds a connection flag; nothing shown here sets wasLoaded to true.
/// </summary>
public class GPGameServManager : BaseSDKManager {

	private bool wasLoaded 	= false;

	#region Init

	#region Instance
	
	/// <summary>
	/// Our cache for instance
	/// </summary>
	private static GPGameServManager instanceCache;
	
	/// <summary>
	/// Constructor for class
	/// </summary>
	private GPGameServManager() {
	}
	
	/// <summary>
	/// Get singleton instance
	/// </summary>
	public static GPGameServManager Instance {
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
	public static void Init( GPGameServManager instancePref ) {
		// Only the first call creates an instance; later calls are ignored.
		if( instanceCache == null ) {
			GPGameServManager obj = (GPGameServManager)Instantiate( instancePref );
			instanceCache = obj;
			Instance.InitGPGameServManager();
		}
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void InitGPGameServManager() {

                if ( RC.UI.SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GPGameServManager init"); }

		// Keeps the manager alive across scene loads so that the cached instance stays valid.
		DontDestroyOnLoad( gameObject );
		
		InitWasSuccess = true;
	}

	public bool GPWasConnected() {
		// Stays false unless some other code sets wasLoaded.
		return wasLoaded;
	}
	
	#endregion
	
	#endregion

}
