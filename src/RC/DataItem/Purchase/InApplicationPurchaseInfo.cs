/*
 * Gives an in-app purchase offer a store product ID and starts its payment. The constructor stores
 * the product type, the prefix, the postfix and StatMoney. ProductID joins the prefix and postfix.
 * PurchaseAction matches that ID against five fixed IDs and passes the resulting index to
 * SplashManager.pay.
 */
using static RC.CoreDataShop;
using RC.Currency;
using RC.UI;
using System;
using UnityEngine.Purchasing;

namespace RC.DataItem.Purchase
{
	public class InApplicationPurchaseInfo : PurchaseInfo
	{
		public UnityEngine.Purchasing.ProductType TypeOfProduct;

		private string productRefix;

		private string productPostfix;

		public int StatMoney;

		public InApplicationPurchaseInfo(PurchaseType purchaseType, string spriteName, string buttonText, string annotation, CurrencyItem currency, CurrencyItem currencySale, string productPrefix, string productPostfix, UnityEngine.Purchasing.ProductType typeOfProduct, int statMoney) : base(purchaseType, spriteName, buttonText, annotation, currency, currencySale)
		{
			this.TypeOfProduct = typeOfProduct;
			this.productRefix = productPrefix;
			this.productPostfix = productPostfix;
			this.StatMoney = statMoney;
		}

		/// <summary>
		/// Built again on each read. For example, prefix "a" and postfix "b" give "a.gplay.b".
		/// </summary>
		public string ProductID => productRefix + ".gplay." + productPostfix;

		public override void PurchaseAction()
		{
			SplashManager.MyLog("InApplicationPurchaseInfo PurchaseAction=" + ProductID);
			// Each check is an exact, case-sensitive match. An ID that matches none of the five
			// keeps 0, so it calls pay(0) just as the first pack does.
			int i = 0;
			if (ProductID.Equals("com.torralio.rovercraft.gplay.crystals1"))
			{
				i = 0;
			}
			if (ProductID.Equals("com.torralio.rovercraft.gplay.crystals2"))
			{
				i = 1;
			}
			if (ProductID.Equals("com.torralio.rovercraft.gplay.crystals3"))
			{
				i = 2;
			}
			if (ProductID.Equals("com.torralio.rovercraft.gplay.crystals4"))
			{
				i = 3;
			}
			if (ProductID.Equals("com.torralio.rovercraft.gplay.crystals5"))
			{
				i = 4;
			}
			SplashManager.pay(i);
		}
	}
}
