namespace RC.UI
{
	/// <summary>
	/// Names of the ad requests that are not tied to a placement code of SplashManager.loadAd.
	/// </summary>
	public static class AdsManager
	{
		public enum AdType
		{
			/// <summary>
			/// Interstitial shown when a session is broken off (the pause menu opens).
			/// </summary>
			sessionBreakAd,
		}
	}
}
