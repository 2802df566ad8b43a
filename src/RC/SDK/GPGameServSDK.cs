using UnityEngine;

namespace RC.SDK {
	/// <summary>
	/// Init creates GPGameServManager from the assigned prefab.
	/// </summary>
	public class GPGameServSDK : BaseSDK {

		#region Field

		[SerializeField]
		private GPGameServManager gpGameServManager;
		
		#endregion

		#region Init
		
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init() {
			if( !WasInit && gpGameServManager != null && !GPGameServManager.WasInit ) {
				GPGameServManager.Init(gpGameServManager);
				WasInit = true;
			}
		}
		
		#endregion
	}
}
