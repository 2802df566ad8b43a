using RC.Currency;
using RC2;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Bigfoot pack offer (shown by the menu to players without bigfoot wheels), priced in
	/// crystals. Buying completes the Bigfoot trophy, as the store purchase of the pack does, and
	/// goes to the trophies page where its parts are claimed.
	/// </summary>
	public class BigfootOffer : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh priceText;
		[SerializeField]
		private SimpleBtn btnBuy;
		[SerializeField]
		private SimpleBtn btnClose;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnBuy.OnButtonClick += btnBuyClick;
			btnClose.OnButtonClick += btnCloseClick;
			priceText.setText(price.FormattedValue);
			btnBuy.SetText(TextPresets.Get(TextPresets.GET_IT_NOW), 0.65f);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnBuy.OnButtonClick -= btnBuyClick;
			btnClose.OnButtonClick -= btnCloseClick;
		}

		private static CurrencyItem price
		{
			get { return CoreDataShop.Purchases[CoreDataShop.PurchaseType.BIGFOOT_PACK].GameCurrency; }
		}

		private void btnBuyClick(object sender)
		{
			// Short of crystals, TryBuy opens the message box (and from it the crystal shop).
			CurrencyManager.TryBuy(price, CurrencyManager.REASON_OF_CHANGE.buy_part, this, bought);
		}

		private void bought(object sender)
		{
			CoreDataShop.TrophyProvide(CoreDataShop.TrophyIDs.Bigfoot);
			CloseSplash();
			if (Pages.Instance != null)
			{
				PageController.MoveToPageFunc(Pages.Instance.TrophyMenu);
			}
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
