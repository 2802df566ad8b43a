using UnityEngine;

namespace RC.SDK {
	/// <summary>
	/// Init is empty, so the assigned manager prefab is never instantiated from here.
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
		}
		
		#endregion
	}
}
