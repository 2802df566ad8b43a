/*
 * Wraps the Google Play store manager behind one persistent instance. InitStore clones a prefab
 * once, clears ShopPriceIsLoaded and starts loading store content. Loading, transactions, content
 * delivery and price lookups are all forwarded to NativeStoreAndroidGPlay.Instance, so that object
 * must already exist. ProvideMoneyContent credits the regular and the sale currency amounts tied
 * to a product ID. The static flags are shared with the platform classes, which set them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using RC;
using RC.UI;
using UnityEngine;
using RC.DataItem.Purchase;

public class NativeStore : BaseSDKManager
{

	/// <summary>
	/// Set true by the Google Play listener when purchasing initializes and false when it fails;
	/// LoadStoreContent and the price lookups check it.
	/// </summary>
	[NonSerialized]
	public static bool ShopPriceIsLoaded;

	/// <summary>
	/// Cleared by the Google Play Init and set by the iOS Init.
	/// </summary>
	[NonSerialized]
	public static bool RestoreContentAvalible;

	private NativeStore()
	{
		// Installs a no-op handler when none is assigned, so the purchase flow can invoke
		// ContentWasProvided without a null check.
		if (ContentWasProvided == null)
		{
			ContentWasProvided = delegate(CoreDataShop.PurchaseType purchaseType) {};
		}
	}

	public static NativeStore Instance
	{
		get { return instanceCache; }
	}

	public static bool WasInit
	{
		get { return Instance != null && instanceCache.InitWasSuccess; }
	}

	/// <summary>
	/// Only the first call creates an instance; later calls are ignored even when they pass a
	/// different prefab.
	/// </summary>
	public static void InitStore(NativeStore instancePref)
	{
		if (instanceCache == null)
		{
			NativeStore nativeStore = Instantiate(instancePref);
			instanceCache = nativeStore;
			ShopPriceIsLoaded = false;
			Instance.LoadStoreContent();
		}
	}

	/// <summary>
	/// Returns early once prices are loaded. Otherwise it starts the Google Play initialization and
	/// keeps this object across scene loads. InitWasSuccess is set before the store's callback
	/// reports success or failure.
	/// </summary>
	public void LoadStoreContent()
	{
		if (ShopPriceIsLoaded)
		{
			return;
		}

		NativeStoreAndroidGPlay.Instance.LoadStoreContent();

		DontDestroyOnLoad(gameObject);
		InitWasSuccess = true;
	}

	public void ResoreContent()
	{
		if (RestoreContentAvalible)
		{
		}
	}

	public void MakeTransaction(string productID)
	{
		NativeStoreAndroidGPlay.Instance.MakeTransaction(productID);
	}

	public void ProvideContent(string productIdentifier, string transactionId, RCTransactionState rcTransactionState)
	{
		NativeStoreAndroidGPlay.Instance.ProvideContent(productIdentifier, transactionId, rcTransactionState);
	}

	public string GetFormattedPriceByProductID(string productID)
	{
		return NativeStoreAndroidGPlay.Instance.GetFormattedPriceByProductID(productID);
	}

	/// <summary>
	/// Looks up a regular and a sale currency bundle for the product and credits each bundle whose
	/// Money is positive, each with its own change reason. A product that has only a regular bundle
	/// is credited once and still logs a not-found warning for the sale lookup.
	/// </summary>
	public static void ProvideMoneyContent(CoreDataShop.PurchaseType purchaseType, string productIdentifier)
	{
		if (SplashDevMenu.isLogDebugInfo)
		{
			Debug.Log("NativeStore.provideMoneyContent : start providing " + purchaseType);
		}

		var inapp = CoreDataShop.GetGameCurrencyByProductID(productIdentifier);
		if (inapp.Money > 0)
		{
			RC.Currency.CurrencyManager.AddMoney(inapp, RC.Currency.CurrencyManager.REASON_OF_CHANGE.provide_inapp);
		}
		else
		{
			Debug.LogWarning("NativeStore.provideMoneyContent : Transaction " + productIdentifier + " not found.");
		}

		var inappSale = CoreDataShop.GetGameCurrencySaleByProductID(productIdentifier);
		if (inappSale.Money > 0)
		{
			RC.Currency.CurrencyManager.AddMoney(inappSale, RC.Currency.CurrencyManager.REASON_OF_CHANGE.provide_inapp_sale);
		}
		else
		{
			Debug.LogWarning("NativeStore.provideMoneyContent : Transaction " + productIdentifier + " not found.");
		}

		if (SplashDevMenu.isLogDebugInfo)
		{
			Debug.Log("NativeStore.provideMoneyContent : finish providing " + purchaseType);
		}
	}

	private static NativeStore instanceCache;

	public enum RCTransactionState
	{
		Purchased,
		Restored
	}

	public System.Action<CoreDataShop.PurchaseType> ContentWasProvided;
}
