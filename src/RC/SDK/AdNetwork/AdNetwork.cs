using UnityEngine;

namespace RC.SDK.AdNetwork{
	/// <summary>
	/// Base for each ad network. Subclasses answer availability and showing per zone, and callers
	/// react through the three callback fields.
	/// </summary>
	public abstract class AdNetwork : BaseSDKManager {

		//This is an event that fires when a video is started.
		public delegate void AdVideoStarted(MobMediationSDK.AdType type);   
		/// <summary>
		/// These are public delegate fields, not events, so any holder can assign or invoke them.
		/// They stay null until something is assigned.
		/// </summary>
		public AdVideoStarted OnAdVideoStarted;

		//This is an event that fires when a video is finished.
		public delegate void AdVideoFinished(MobMediationSDK.AdType type);   
		public AdVideoFinished OnAdVideoFinished;

		//This is an event that fires when a video is rewarded.
		public delegate void AdRewardedSuccess();   
		/// <summary>
		/// Unlike the start and finish callbacks, this carries no ad type, so a listener cannot
		/// tell which placement paid out.
		/// </summary>
		public AdRewardedSuccess OnAdRewardedSuccess;





		/// <summary>
		/// Determines whether this instance is interstitial avalible for the specified adZone.
		/// </summary>
		/// <returns><c>true</c> if this instance is interstitial avalible the specified adZone; otherwise, <c>false</c>.</returns>
		/// <param name="adZone">Ad zone. Each network may support a set of zones that are defined in the MobMediationManager script.</param>
		public abstract bool IsInterstitialAvalible(MobMediationManager.ADZones adZone);

		/// <summary>
		/// Shows the interstitial.
		/// </summary>
		/// <param name="adZone">Ad zone. Each network may support a set of zones that are defined in the MobMediationManager script.</param>
		public abstract void ShowInterstitial(MobMediationManager.ADZones adZone);







		/// <summary>
		/// Determines whether this instance is rewarded video avalible for the specified adZone.
		/// </summary>
		/// <returns><c>true</c> if this instance is rewarded video avalible the specified adZone; otherwise, <c>false</c>.</returns>
		/// <param name="adZone">Ad zone. Each network may support a set of zones that are defined in the MobMediationManager script.</param>
		public abstract bool IsRewardedVideoAvalible(MobMediationManager.ADZones adZone);

		/// <summary>
		/// Shows the rewarded video.
		/// </summary>
		/// <param name="adZone">Ad zone. Each network may support a set of zones that are defined in the MobMediationManager script.</param>
		public abstract void ShowRewardedVideo(MobMediationManager.ADZones adZone);








		/// <summary>
		/// Will be false when there is no interstitial currently showing.
		/// </summary>
		/// <value><c>true</c> if this instance is interstitial active; otherwise, <c>false</c>.</value>
		public abstract bool IsInterstitialActive { get; }

		/// <summary>
		/// Will be false when there is no reward video showing.
		/// </summary>
		/// <value><c>true</c> if this instance is rewarded active; otherwise, <c>false</c>.</value>
		public abstract bool IsRewardedActive { get; }


	}
}
