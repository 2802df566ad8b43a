namespace RC.SDK {
    /// <summary>
    /// Abstract base for platform game-center implementations; it declares no members of its own.
    /// </summary>
    public abstract class IGameCenter {

        #region Init

        /// <summary>
        /// Initializes a new instance of the <see cref="RC.SDK.IGameCenter"/> class.
        /// </summary>
        protected IGameCenter() {

		}

		#endregion
	}
}
