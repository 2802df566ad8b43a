namespace RC.SDK {
	/// <summary>
	/// Common face of the SDK wrappers (implemented by BaseSDK).
	/// </summary>
	public interface IBaseSDK {
	}
}
