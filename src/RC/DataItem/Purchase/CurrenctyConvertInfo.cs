using static RC.CoreDataShop;
using RC.Currency;

namespace RC.DataItem.Purchase
{
	/// <summary>
	/// Crystals exchanged for coins: pays Cost, then gives GameCurrency.
	/// </summary>
	public class CurrenctyConvertInfo : PurchaseInfo
	{
		private readonly CurrencyItem cost;

		public CurrenctyConvertInfo(PurchaseType type, string spriteName, string annotation, CurrencyItem gameCurrency, CurrencyItem cost)
			: base(type, spriteName, string.Empty, annotation, gameCurrency, new CurrencyItem(0, CurrencyType.COINS))
		{
			this.cost = cost;
		}

		public CurrencyItem Cost
		{
			get { return cost; }
		}

		/// <summary>
		/// Ready text: the price in crystals.
		/// </summary>
		public override string ButtonTextCode
		{
			get { return cost.FormattedValue; }
		}

		protected override CurrencyManager.REASON_OF_CHANGE CompleteReason
		{
			get { return CurrencyManager.REASON_OF_CHANGE.convert_currency; }
		}

		public override void PurchaseAction()
		{
			// When crystals are short, TryBuy opens the message box instead.
			CurrencyManager.TryBuy(cost, CurrencyManager.REASON_OF_CHANGE.convert_currency, this, sender =>
			{
				CompleteAction();
				onUpdate(this, System.EventArgs.Empty);
			});
		}
	}
}
