namespace RC.SDK {
	/// <summary>
	/// Currently only calls the base constructor and adds no behaviour.
	/// </summary>
	public class GameCenterIOS : IGameCenter {

		#region Init

		/// <summary>
		/// Initializes a new instance of the <see cref="RC.SDK.GameCenterIOS"/> class.
		/// </summary>
		public GameCenterIOS() : base() {
			
		}

		#endregion
	}
}
