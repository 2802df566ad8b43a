using static RC.CoreDataShop;
using RC.Currency;
using RC.SDK;
using UnityEngine.Purchasing;

namespace RC.DataItem.Purchase
{
	/// <summary>
	/// A crystal pack bought for money. NativeStore.ProvideMoneyContent credits GameCurrency and
	/// GameCurrencySale once the store reports the purchase.
	/// </summary>
	public class CurrencyPurchaseInfo : InApplicationPurchaseInfo
	{
		public CurrencyPurchaseInfo(PurchaseType type, string spriteName, string annotation, CurrencyItem currency, CurrencyItem currencySale, string productPrefix, string productPostfix, ProductType productType, int statMoney)
			: base(type, spriteName, TextPresets.BUY, annotation, currency, currencySale, productPrefix, productPostfix, productType, statMoney)
		{
		}

		/// <summary>
		/// The button shows the store price once prices are loaded, the buy caption before.
		/// </summary>
		public override string ButtonTextCode
		{
			get
			{
				return NativeStore.ShopPriceIsLoaded ? NativeSDK.GetFormattedPriceByProductID(ProductID) : base.ButtonTextCode;
			}
		}
	}
}
