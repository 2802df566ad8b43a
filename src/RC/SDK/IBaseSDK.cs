namespace RC.SDK {
	/// <summary>
	/// Common face of the SDK wrappers (implemented by BaseSDK).
	/// </summary>
	public interface IBaseSDK {

		/// <summary>
		/// True once Init has started the wrapped SDK.
		/// </summary>
		bool SDKWasInit { get; }
	}
}
