namespace RC.UI
{
	/// <summary>
	/// A plain window splash: SplashBase's opening, closing and background handling with no
	/// additions, for windows that only show content and buttons.
	/// </summary>
	public abstract class BaseWindow : SplashBase
	{
	}
}
