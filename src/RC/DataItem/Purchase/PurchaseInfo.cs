using static RC.CoreDataShop;
using RC.Currency;
using System;

namespace RC.DataItem.Purchase
{
	/// <summary>
	/// One shop entry: what it gives (GameCurrency, plus the free GameCurrencySale bonus), how it
	/// is shown and how it is bought. Entries priced in game currency (bigfoot pack, spins, lottery
	/// ticket) keep their price in GameCurrency and are bought by their screens through
	/// CurrencyManager.TryBuy.
	/// </summary>
	public class PurchaseInfo
	{
		/// <summary>
		/// Starts as an empty handler, so subclasses may raise it without a null check.
		/// </summary>
		public EventHandler onUpdate = (sender, e) => { };

		private readonly PurchaseType purchaseType;
		private readonly string spriteName;
		private readonly string buttonTextCode;
		private readonly string annotationCode;

		public PurchaseInfo(PurchaseType purchaseType, string spriteName, string buttonText, string annotation, CurrencyItem currency, CurrencyItem currencySale)
		{
			this.purchaseType = purchaseType;
			this.spriteName = spriteName;
			this.buttonTextCode = buttonText;
			this.annotationCode = annotation;
			GameCurrency = currency;
			GameCurrencySale = currencySale;
		}

		public PurchaseType PurchaseType
		{
			get { return purchaseType; }
		}

		/// <summary>
		/// Rewritten by the remote config.
		/// </summary>
		public CurrencyItem GameCurrency { get; set; }

		public CurrencyItem GameCurrencySale { get; private set; }

		public string SpriteName
		{
			get { return spriteName; }
		}

		/// <summary>
		/// A TextPresets key, except for CurrenctyConvertInfo, whose text is ready to show.
		/// </summary>
		public virtual string ButtonTextCode
		{
			get { return buttonTextCode; }
		}

		public string AnnotationCode
		{
			get { return annotationCode; }
		}

		/// <summary>
		/// Analytics reason under which CompleteAction credits the currency.
		/// </summary>
		protected virtual CurrencyManager.REASON_OF_CHANGE CompleteReason
		{
			get { return CurrencyManager.REASON_OF_CHANGE.provide_purchase; }
		}

		/// <summary>
		/// The base has no action of its own; see the class comment.
		/// </summary>
		public virtual void PurchaseAction()
		{
		}

		public virtual bool Available()
		{
			return true;
		}

		/// <summary>
		/// Credits what the entry gives: GameCurrency and, when there is one, the sale bonus.
		/// </summary>
		public virtual void CompleteAction()
		{
			if (GameCurrency != null && GameCurrency.Money > 0)
			{
				CurrencyManager.AddMoney(GameCurrency, CompleteReason);
			}
			if (GameCurrencySale != null && GameCurrencySale.Money > 0)
			{
				CurrencyManager.AddMoney(GameCurrencySale, CurrencyManager.REASON_OF_CHANGE.provide_inapp_sale);
			}
		}
	}
}
