namespace RC.UI
{
	/// <summary>
	/// Waiting screen shown while the profile is sent to the cloud (SyncManager opens and closes
	/// it): the update screen with its own title. The player can't close it.
	/// </summary>
	public class SplashSyncScreen : SplashUpdateScreen
	{
		protected override string TitleKey
		{
			get { return TextPresets.SYNCING; }
		}
	}
}
