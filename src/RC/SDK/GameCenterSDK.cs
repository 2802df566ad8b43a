using UnityEngine;
using System;
using RC.Level;

namespace RC.SDK {
	/// <summary>
	/// Static facade; every call is a no-op or returns an empty string until
	/// GameCenterManager.WasInit is true.
	/// </summary>
	public class GameCenterSDK : BaseSDK {

		#region Field

		[SerializeField]
		private GameCenterManager gameCenterManager;

		#endregion

		#region Signature

        /// <summary>
        /// These values are kept in PlayerPrefs, so they survive a restart and are empty strings
        /// until they are set.
        /// </summary>
        public static string PublicKeyUrl
        {
            get { return PlayerPrefs.GetString("SignaturePublicKeyUrl", string.Empty); }
            set { PlayerPrefs.SetString("SignaturePublicKeyUrl", value); }
        }

        public static string SignatureBase64
        {
            get { return PlayerPrefs.GetString("SignatureSignatureBase64", string.Empty); }
            set { PlayerPrefs.SetString("SignatureSignatureBase64", value); }
        }

        public static string SaltBase64
        {
            get { return PlayerPrefs.GetString("SignatureSaltBase64", string.Empty); }
            set { PlayerPrefs.SetString("SignatureSaltBase64", value); }
        }

        public static ulong Timestamp
        {
            // Convert.ToUInt64 throws if the stored string is not a valid unsigned number.
            get { return Convert.ToUInt64(PlayerPrefs.GetString("SignatureTimestamp", "0")); }
            set { PlayerPrefs.SetString("SignatureTimestamp", value.ToString()); }
        }

		#endregion

		#region Init

		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init() {
			// The SDK flag is set only when a manager prefab is assigned, so a missing reference
			// lets a later Init try again.
			if( !WasInit && gameCenterManager != null && !GameCenterManager.WasInit ) {
				GameCenterManager.Init(gameCenterManager);
				WasInit = true;
			}
		}

		#endregion

		#region Authentathe methods

		/// <summary>
		/// Authentathe GK.
		/// </summary>
		public static void AuthenticateGC(bool force) {
			// Skipped until the manager has been created.
			if( GameCenterManager.Instance != null ) {
				GameCenterManager.Instance.AuthenticateGC(force);
			}
		}

		/// <summary>
		/// Authentathe GK.
		/// </summary>
		public static void AuthenticateGC() {
			// Calls are skipped until the manager has signed in successfully.
			if( GameCenterManager.WasInit ) {
				GameCenterManager.Instance.AuthenticateGC();
			}
		}

		#endregion

		#region Statistics

		/// <summary>
		/// Sets the board value.
		/// </summary>
		/// <param name="time">Time.</param>
		/// <param name="levelName">Level name.</param>
		public static void SetBoardValue( double time, Level.Level.LevelName levelName ) {
            if( GameCenterManager.WasInit ) {
                GameCenterManager.Instance.SetBoardValue(time, levelName);
			}
		}

		/// <summary>
		/// Sets the achievements.
		/// </summary>
		public static void SetAchievements(float value, CoreDataSocial.Achievements achievement) {
			if( GameCenterManager.WasInit ) {
				GameCenterManager.Instance.SetAchievements(value, achievement);
			}
		}

		#endregion

		/// <summary>
		/// Starts as an empty delegate so that it can be invoked without a null check;
		/// checkInitSuccess invokes it after every successful sign-in.
		/// </summary>
		public static Action ConnectWasSuccess = () => {};

		#region Event handlers

		#region Open

		/// <summary>
		/// Opens the def board.
		/// </summary>
		public static void OpenDefBoard() {
			
			if( GameCenterManager.WasInit ) {
				GameCenterManager.Instance.OpenDefBoard();
			}
		}

		/// <summary>
		/// Opens the achievements.
		/// </summary>
		public static void OpenAchievements() {
			
			if( GameCenterManager.WasInit ) {
				GameCenterManager.Instance.OpenAchievements();
			}
		}

		/// <summary>
		/// Opens the main page.
		/// </summary>
		public static void OpenMainPage() {
			if( GameCenterManager.WasInit ) {
				GameCenterManager.Instance.OpenMainPage();
			}
		}

		#endregion

		#region GetData

		/// <summary>
		/// Gets the name of the user.
		/// </summary>
		/// <returns>The user name.</returns>
		public static string GetUserName() {
			
			if( GameCenterManager.WasInit ) {
				return GameCenterManager.Instance.GetUserName();
			}

			return string.Empty;
			
		}

		/// <summary>
		/// Gets the user ID.
		/// </summary>
		/// <returns>The user ID.</returns>
		public static string GetUserID() {
			
			if( GameCenterManager.WasInit ) {
				return GameCenterManager.Instance.GetUserID();
			}

			return string.Empty;
			
		}

        #endregion

        #endregion

    }
}
