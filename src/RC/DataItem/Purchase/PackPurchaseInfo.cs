using static RC.CoreDataShop;
using RC.Currency;
using RC.SDK;
using UnityEngine.Purchasing;

namespace RC.DataItem.Purchase
{
	/// <summary>
	/// A non-consumable store pack (starter, carbon and day-tier packs). It carries no currency:
	/// the store grants the pack's content when the purchase is provided.
	/// </summary>
	public class PackPurchaseInfo : InApplicationPurchaseInfo
	{
		public PackPurchaseInfo(PurchaseType type, string productPrefix, string productPostfix, ProductType productType, int statMoney)
			: base(type, string.Empty, TextPresets.BUY, string.Empty, new CurrencyItem(0, CurrencyType.COINS), new CurrencyItem(0, CurrencyType.COINS), productPrefix, productPostfix, productType, statMoney)
		{
		}

		/// <summary>
		/// Buys the pack's own product in the store; a validated purchase grants its content.
		/// </summary>
		public override void PurchaseAction()
		{
			NativeSDK.MakeTransaction(ProductID);
		}

		/// <summary>
		/// Localized store price of the pack; the buy caption while prices are not loaded or the
		/// type is not an in-app entry.
		/// </summary>
		public static string GetPrice(PurchaseType type)
		{
			PurchaseInfo info;
			InApplicationPurchaseInfo pack = Purchases.TryGetValue(type, out info) ? info as InApplicationPurchaseInfo : null;
			if (pack == null)
			{
				return TextPresets.Get(TextPresets.BUY);
			}
			return NativeSDK.GetFormattedPriceByProductID(pack.ProductID);
		}
	}
}
