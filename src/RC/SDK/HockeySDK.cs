/*
 * Holds two inspector-assigned GameObject references for a BaseSDK, but its Init override is empty
 * and starts nothing.
 */
using UnityEngine;

namespace RC.SDK {
	public class HockeySDK : BaseSDK {

        #region Field

        [SerializeField]
		private GameObject hockeyiOSManager;
		[SerializeField]
		private GameObject hockeyAndroidManager;

		#endregion

        #region Init
		
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init() {
		}
		
		#endregion
	}
}
