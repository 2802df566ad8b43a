using static RC.CoreDataShop;
using RC.Currency;
using UnityEngine;

namespace RC.DataItem.Purchase
{
	/// <summary>
	/// The "like us" entry: opens the page and gives the reward once per player.
	/// </summary>
	public class FacebookLikeInfo : PurchaseInfo
	{
		private const string REWARDED_KEY = "FacebookLikeRewarded";

		/// <summary>
		/// The price is zero in the reward's own currency, so the entry is free.
		/// </summary>
		public FacebookLikeInfo(CurrencyItem reward)
			: base(PurchaseType.FACEBOOK_LIKE, "icon_shop_facebook", TextPresets.FACEBOOK_LIKE, TextPresets.COINS_FACEBOOK_LIKE_DESCRIPTION, reward, new CurrencyItem(0, reward.CurrencyType))
		{
		}

		protected override CurrencyManager.REASON_OF_CHANGE CompleteReason
		{
			get { return CurrencyManager.REASON_OF_CHANGE.gift; }
		}

		public override bool Available()
		{
			return !PlayerPrefs.HasKey(REWARDED_KEY);
		}

		public override void PurchaseAction()
		{
			// The page opens on every tap; only the first tap earns the reward.
			Application.OpenURL(URLPresets.Facebook_Like_RoverCraft);
			if (Available())
			{
				// The flag is stored before the grant, and from then on Available() returns false.
				PlayerPrefs.SetInt(REWARDED_KEY, 1);
				CompleteAction();
				// Listeners are told only after the flag and the reward have changed.
				onUpdate(this, System.EventArgs.Empty);
			}
		}
	}
}
