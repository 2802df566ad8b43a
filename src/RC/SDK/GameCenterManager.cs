using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using RC.Level;
using RC.UI;

namespace RC.SDK {
	/// <summary>
	/// Singleton that signs the player in through Play Games and forwards scores and achievements
	/// to the Social API.
	/// </summary>
	public class GameCenterManager : BaseSDKManager {

		#region Field

		private bool userIdLoaded = false;
		private bool signatureLoaded = false;
		private bool authenticationWithUIFail = false;
		private int tryOfAuthenticate = 0;
		/// <summary>
		/// Upper bound for sign-in retries; the count goes back to zero after a successful sign-in.
		/// </summary>
		private const int maxTryOfAuthenticate = 10;

		private GameCenterIOS gameCenterIOS;

		/// <summary>
		/// The on completed.
		/// </summary>
		private Action onCompleted = () => {};

		#endregion

		#region Init

		#region Instance

		/// <summary>
		/// Our cache for instance
		/// </summary>
		private static GameCenterManager instanceCache;

		/// <summary>
		/// Constructor for class
		/// </summary>
		private GameCenterManager() {
		}

		/// <summary>
		/// Get singleton instance
		/// </summary>
		public static GameCenterManager Instance {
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
		public static void Init( GameCenterManager instancePref ) {
			// Only the first call creates an instance; the prefab passed in later calls is
			// ignored.
			if( instanceCache == null ) {
				GameCenterManager obj = (GameCenterManager)Instantiate( instancePref );
				instanceCache = obj;
				Instance.InitGameCenter();
			}
		}

		/// <summary>
		/// Raises the disable event.
		/// </summary>
		private void OnDisable() {
			// Unsubscribes the handler that InitGameCenter added, so a disabled instance no longer
			// reacts to resume events.
			GlobalTimeCounter.OnApplicationActive -= onApplicationPause;
			// Clears the flag so that WasInit reports false and the static wrappers skip this
			// instance.
			InitWasSuccess = false;
		}

        public void SetBoardValue( double time, Level.Level.LevelName levelName) {
            setBoardValue(time, levelName);
        }

        public void SetAchievements(float value, CoreDataSocial.Achievements achievement)
        {
            setAchievements(value, achievement);
        }

        #endregion

        #endregion

        /// <summary>
        /// Raises the application pause event.
        /// </summary>
        /// <param name="state">Application state.</param>
        private void onApplicationPause(int state) {
			// A non-zero state triggers a new sign-in; zero leaves the session as it is.
			if( state != 0 ) {
				// Clearing the flag first stops callers from reporting until checkInitSuccess sets
				// it again.
				InitWasSuccess = false; //Authenticate again if sdk wasn't init successfully
				AuthenticateGC();
			}
		}
			
		/// <summary>
		/// Adaptations the score.
		/// </summary>
		/// <returns>The score.</returns>
		/// <param name="data">Data.</param>
		private long adaptationScore( double data ) {
			// Turns seconds into whole milliseconds for the leaderboard, e.g. 12.3456 becomes
			// 12345; the cast to long drops the fraction rather than rounding.
			data *= 1000;

			return (long)data;
		}

		/// <summary>
		/// Checks the init success.
		/// </summary>
		private void checkInitSuccess() {
			// Success depends only on the user id being loaded; the signature flag plays no part
			// here.
			if( userIdLoaded ) {
				InitWasSuccess = true;
				// Notifies listeners that connect-dependent calls can run now.
				GameCenterSDK.ConnectWasSuccess(); //We call this action because it is necessary to call functions after connect obtained
			}
		}

		/// <summary>
		/// Inits the game center.
		/// </summary>
		public void InitGameCenter() {

                if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.InitGameCenter"); }
			DontDestroyOnLoad(gameObject);

			// Signs in before subscribing, so the first sign-in does not come from the resume
			// handler.
			AuthenticateGC();

			GlobalTimeCounter.OnApplicationActive += onApplicationPause;
		}

		#region Authenticate methods

		/// <summary>
		/// Authenticates the G.
		/// </summary>
		public void AuthenticateGC(bool force = false) {
			if( tryOfAuthenticate < maxTryOfAuthenticate ) {

                    var config = new PlayGamesClientConfiguration.Builder().Build();
                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.AuthenticateGC PlayGamesClientConfiguration"); }
                    PlayGamesPlatform.DebugLogEnabled = true;
                    if (SplashDevMenu.isLogDebugInfo) { Debug.Log("GameCenterManager.AuthenticateGC DebugLogEnabled"); }
                    PlayGamesPlatform.InitializeInstance(config);
                    if (SplashDevMenu.isLogDebugInfo) { Debug.Log("GameCenterManager.AuthenticateGC InitializeInstance"); }
                    PlayGamesPlatform.Activate();
                    if (SplashDevMenu.isLogDebugInfo) { Debug.Log("GameCenterManager.AuthenticateGC Activate"); }

                    try
                {
                        // A synchronous exception from Authenticate is only logged, and the try
                        // counter is still increased afterwards.
                        Social.localUser.Authenticate(processAuthentication);
                    }catch(Exception e)
                {

                    if (SplashDevMenu.isLogDebugInfo) { Debug.LogError("GameCenterManager.AuthenticateGC : error" + e.Message); }
                }

				++tryOfAuthenticate;

	                if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.AuthenticateGC : Try authenticateGC is " + tryOfAuthenticate); }

 			}
		}

		#endregion 
		
		#region Event Handlers

		#region Open

		/// <summary>
		/// Opens the def board.
		/// </summary>
		public void OpenDefBoard() {

	                if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.OpenDefBoard : GameCenter ShowLeaderboardUI"); }
	                Social.ShowLeaderboardUI();

		}

		/// <summary>
		/// Opens the achievements.
		/// </summary>
		public void OpenAchievements() {

	                if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.OpenAchievements : GameCenter ShowAchievementsUI"); }
	                Social.ShowAchievementsUI();

		}

		/// <summary>
		/// Opens the main page.
		/// </summary>
		public void OpenMainPage() {

		}

		#endregion
		
		#region GetData
		
		/// <summary>
		/// Gets the name of the user.
		/// </summary>
		/// <returns>The user name.</returns>
		public string GetUserName() {
			
			// Returns an empty string until sign-in has succeeded, so callers test for empty
			// rather than null.
			if( userIdLoaded ) {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.GetUserName : GameCenter returning user name"); }
	                    return Social.localUser.userName;

 			}

			return string.Empty;
			
		}

		/// <summary>
		/// Gets the user ID.
		/// </summary>
		/// <returns>The user ID.</returns>
		public string GetUserID() {
			
			if( userIdLoaded ) {
				string userID = Social.localUser.id;

                // Ids of one character or less give an empty string.
                if ( userID.Length > 1 ) {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.GetUserID : GameCenter returning user id"); }
	                    // Drops the first character of the platform id and adds a "G:" prefix,
	                    // e.g. "g12345" becomes "G:12345".
	                    return "G:" + Social.localUser.id.Substring(1);

 				}
			}

			return string.Empty;
			
		}

        #endregion


        /// <summary>
        /// Processes the authentication.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        private void processAuthentication(bool success) {
			if( success ) {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.processAuthentication : (661cd2) Connecting to GameCenter was successful"); }
	                    // Set before checkInitSuccess, which depends on this flag.
	                    userIdLoaded = true;

	                    string userIdFromService = CoreDataSync.service_GCUserID;
	                    string oldUserId = CoreDataSync.service_OldGCUserID;

	                    checkInitSuccess();
 

				// Resets the counter so that a later resume gets the full number of tries again.
				tryOfAuthenticate = 0;//Reset count of try after succesul authentication

		                // Logs user info only when a stored old id exists and differs from the
		                // current service id.
		                if( !oldUserId.Equals( userIdFromService ) && !oldUserId.Equals( string.Empty ) ) {
					Analytics.Instance.LogEventUserInfo(GetUserName());
				}

	                    // Achievements are loaded here only so that their ids can be logged.
	                    Social.LoadAchievements(doLoadAchievements);
 			}
			else {

                UnityEngine.Debug.LogWarning( "GameCenterManager.processAuthentication : (661cd2) Failed to authenticate" );
            }
		}

		/// <summary>
		/// Processes the report score.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		private void processReportScore(bool success) {
			if( success ) {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log( "GameCenterManager.processReportScore : Report score to GameCenterLeaderboards was successful" ); }
	            }
			else {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log( "GameCenterManager.processReportScore : Failed reporting score" ); }
	            }
		}

		/// <summary>
		/// Processes the report achievement.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		private void processReportAchievement(bool success) {
			if( success ) {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log( "GameCenterManager.processReportAchievement : Report score to GameCenterLeaderboards was successful" ); }
	            }
			else {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log( "GameCenterManager.processReportAchievement : Failed reporting score" ); }
	            }
		}

		/// <summary>
		/// Dos the load achievements.
		/// </summary>
		/// <param name="achievements">Achievements.</param>
		private void doLoadAchievements(IAchievement[] achievements) {
			// Throws if the callback hands over a null array.
			for (int i = 0; i < achievements.Length; i++) {

	                    if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.doLoadAchievements : " + achievements[i].id); }
	            }
		}

		#endregion
		
		#region Set statisticsValues
		
		/// <summary>
		/// Sets the board value.
		/// </summary>
		/// <param name="time">Time.</param>
		private void setBoardValue(double time, Level.Level.LevelName levelName) {

			// Reports made before sign-in are dropped, not queued.
			if( !userIdLoaded ) {
				return;
			}

                 long adapt = adaptationScore(time);

                 string distBoardName = string.Empty;

                 // Levels without a mapped leaderboard id are logged and skipped.
                 if( CoreDataSocial.GameCenterLeaderboards.ContainsKey( levelName ) ) {
                     distBoardName = CoreDataSocial.GameCenterLeaderboards[ levelName ];
                 }
                 else {
                     Debug.LogWarning( "GameCenterManager.setBoardValue : GameCenterLeaderboards not found board with name " + levelName );
                     return;
                 }
  
                if ( SplashDevMenu.isLogDebugInfo ) {  Debug.Log("GameCenterManager.setBoardValue : start reporting " + adapt + " board " + distBoardName); }

                Social.ReportScore(adapt, distBoardName, processReportScore);

        }

        /// <summary>
        /// Sets the achievements.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="achievement">Achievement.</param>
        private void setAchievements(float value, CoreDataSocial.Achievements achievement) {

			if( !userIdLoaded ) {
				return;
			}

			string distAchievements = string.Empty; 
			// Achievements without a mapped id are logged and skipped, and no analytics event is
			// sent for them.
			if( CoreDataSocial.GameCenterAchievements.ContainsKey( achievement ) ) {
				distAchievements = CoreDataSocial.GameCenterAchievements[ achievement ];
			}
			else {
				
				Debug.LogWarning( "GameCenterManager.setAchievements : (5d6ecd-1) GameCenterAchievements not found achievement with name " + achievement );
				return;
			}

                if ( SplashDevMenu.isLogDebugInfo ) {   Debug.Log("GameCenterManager.setAchievements : (5d6ecd-2) start reporting " + value + " achievement " + distAchievements); }

                Social.ReportProgress(distAchievements, value, processReportAchievement);

                // Logged as soon as the report is sent, without waiting for the report callback to
                // succeed.
                Analytics.Instance.LogEventAchievement(achievement);

        }
		
		#endregion
	}
}
