namespace RC.UI
{
	/// <summary>
	/// An element that UIDirection can lay out: its size in world units.
	/// </summary>
	public interface IUIElement
	{
		float Width { get; }
		float Height { get; }
	}
}
