namespace RC.UI
{
	/// <summary>
	/// The way a UIDirection stack grows from its first element.
	/// </summary>
	public enum UIGrowthDirection
	{
		Right,
		Left,
		Down,
		Up
	}
}
