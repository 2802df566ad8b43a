/*
 * Drives Unity IAP for Google Play. LoadStoreContent registers each in-app entry from
 * CoreDataShop.Purchases and starts UnityPurchasing. OnInitialized stores the controller and
 * extension provider in static fields and sets NativeStore.ShopPriceIsLoaded, which gates the
 * price and availability lookups. MakeTransaction checks availability and starts a purchase. Unity
 * IAP then calls ProcessPurchase, which validates the receipt, grants goods by purchase type, and
 * reports the sale to analytics and the payment server. A failed purchase only logs and raises a
 * store callback event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using RC;
using RC.DataItem.Purchase;
using RC.SDK;
using RC.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Implements IStoreListener so Unity IAP can deliver initialization and purchase callbacks to the
/// instance passed to UnityPurchasing.Initialize.
/// </summary>
public class NativeStoreAndroidGPlay : BaseSDKManager, IStoreListener
{
    //Your products IDs. They should match the ids of your products in your store.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    /// <summary>
    /// These are static and are filled only by OnInitialized. IsInitialized requires both to be
    /// non-null.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private NativeStoreAndroidGPlay()
    {
    }

    public static NativeStoreAndroidGPlay Instance
    {
        get { return instanceCache; }
    }

    public static bool WasInit
    {
        get { return Instance != null && instanceCache.InitWasSuccess; }
    }

    /// <summary>
    /// Only the first call creates an instance; later calls are ignored.
    /// </summary>
    public static void InitStore(NativeStoreAndroidGPlay instancePref)
    {
        if (instanceCache == null)
        {
            var nativeStore = Instantiate(instancePref);
            instanceCache = nativeStore;
            Instance.Init();
        }
    }

    /// <summary>
    /// Marks the manager ready without contacting the store, because purchasing starts only from
    /// LoadStoreContent. Restoring purchases is switched off on this platform.
    /// </summary>
    public void Init()
	{
	    DontDestroyOnLoad(gameObject);

	    InitWasSuccess = true;
	    NativeStore.RestoreContentAvalible = false;
	}

    public void LoadStoreContent()
    {
		if (SplashDevMenu.isLogDebugInfo)
			Debug.Log("NativeStoreAndroidGPlay.LoadStoreContent");
        
        // Stops here after a successful initialization. After OnInitializeFailed clears the flag,
        // a later call tries again.
        if (NativeStore.ShopPriceIsLoaded)
			return;
        
        InitializePurchasing();
	}

	public void MakeTransaction(string productID)
	{
	    if (SplashDevMenu.isLogDebugInfo)
	        Debug.Log("NativeStoreAndroidGPlay.MakeTransaction : preparing to purchase " + productID + " product.");

        // canMakePayments already requires loaded prices and an available product. BuyProductID
        // checks initialization and availability again before it starts the purchase.
        if (canMakePayments(productID))
            BuyProductID(productID);
    }

	public void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
		    if (SplashDevMenu.isLogDebugInfo)
		        Debug.Log("NativeStoreAndroidGPlay.BuyProductID " + productId);


			// WithID returns null for an ID that was not registered with the builder, and the null
			// check below handles that case.
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
			    if (SplashDevMenu.isLogDebugInfo)
			        Debug.Log(string.Format("NativeStoreAndroidGPlay.BuyProductID : '{0}'", product.definition.id));

                // Buy the product
                m_StoreController.InitiatePurchase(product);
			}
			else
			{
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.BuyProductID : FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
		    if (SplashDevMenu.isLogDebugInfo)
		        Debug.Log("NativeStoreAndroidGPlay.BuyProductID : FAIL. Not initialized.");
		}
	}

    private void InitializePurchasing()
    { 
        // Returns once the controller and provider are stored, so repeated calls do not start a
        // second initialization.
        if (IsInitialized())
			return;

	    if (SplashDevMenu.isLogDebugInfo)
	        Debug.Log("NativeStoreAndroidGPlay.InitializePurchasing");

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Only InApplicationPurchaseInfo entries are registered. Other PurchaseInfo kinds are
		// skipped, so WithID will not find their IDs later.
		foreach (PurchaseInfo purchaseInfo in CoreDataShop.Purchases.Values)
		{
			InApplicationPurchaseInfo purchase = purchaseInfo as InApplicationPurchaseInfo;
			if (purchase != null)
			{
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.InitializePurchasing : AddProduct:" + purchase.ProductID);

                builder.AddProduct(purchase.ProductID, purchase.TypeOfProduct);
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
	    if (SplashDevMenu.isLogDebugInfo)
	        Debug.Log("NativeStoreAndroidGPlay.OnInitialized : PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Setting this flag unlocks the price getters and canMakePayments.
        NativeStore.ShopPriceIsLoaded = true;
    }

    private bool IsInitialized()
    {
        var retval = m_StoreController != null && m_StoreExtensionProvider != null;

        if (SplashDevMenu.isLogDebugInfo)
            Debug.Log("NativeStoreAndroidGPlay.IsInitialized : " + retval);

        return retval;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
	    if (SplashDevMenu.isLogDebugInfo)
	        Debug.Log("NativeStoreAndroidGPlay.OnInitializeFailed : InitializationFailureReason:" +
                      error);

	    // Cleared so that LoadStoreContent can retry and the getters fall back to their defaults.
	    NativeStore.ShopPriceIsLoaded = false;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
	    if (SplashDevMenu.isLogDebugInfo)
	        Debug.Log(
	            string.Format("NativeStoreAndroidGPlay.OnPurchaseFailed : FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                              product.definition.storeSpecificId, failureReason));

        // No content is granted here. The callback event is the only notification beyond the log.
        NativeSDK.StoreSendCallbackEvent();
    }

    /// <summary>
    /// Unity IAP calls this for each completed store purchase. Goods and reporting happen only for
    /// a valid receipt, but Complete is returned in both cases, so Unity IAP finishes the
    /// transaction either way.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var productIdentifier = args.purchasedProduct.definition.id;
        var transactionId = args.purchasedProduct.transactionID;

        if (SplashDevMenu.isLogDebugInfo)
			Debug.Log("NativeStoreAndroidGPlay.ProcessPurchase : start providing  content with " + productIdentifier);
        
        // Looked up before validation because sendContentProvideEvent passes it to the
        // ContentWasProvided handler.
        var purchaseType = CoreDataShop.GetPurchaseTypeByProductID(productIdentifier);

	    if (SplashDevMenu.isLogDebugInfo)
	        Debug.Log("NativeStoreAndroidGPlay.ProcessPurchase : purchaseType " + purchaseType);

	    if (productIsValid(args))
	    {
		    ProvideContent(productIdentifier, transactionId, NativeStore.RCTransactionState.Purchased);
		    var receipt = args.purchasedProduct.receipt;
			sendContentProvideEvent(productIdentifier, transactionId, purchaseType, receipt);
	    }

	    return PurchaseProcessingResult.Complete;
    }

	/// <summary>
	/// Runs after the goods are granted. It bumps the purchase counters, reports the price and
	/// currency to Analytics, AppsFlyer, Facebook and Unity Analytics, notifies listeners, syncs
	/// with the server, and then forwards the Google Play signature data.
	/// </summary>
	private void sendContentProvideEvent(string productIdentifier, string transactionId, CoreDataShop.PurchaseType purchaseType, string receipt){
							
		if (SplashDevMenu.isLogDebugInfo)
			Debug.Log("NativeStoreAndroidGPlay.sendContentProvideEvent : receipt " + receipt);		
					
		// SeqiAP counts purchases, and MoneyiAP adds the amount CoreDataShop assigns to this
		// product.
		RC.CoreData.MainData.SeqiAP++;
		RC.CoreData.MainData.MoneyiAP += CoreDataShop.GetPurchaseMoneyByProductID(productIdentifier);

		Analytics.Instance.LogEventBuyIAP(productIdentifier,
			GetCurrencyCodeByProductID(productIdentifier),
			(GetFloatPriceByProductID(productIdentifier)).ToString());

		AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_IAP, GetCurrencyCodeByProductID(productIdentifier), (GetFloatPriceByProductID(productIdentifier)).ToString()
		);

		FacebookSDK.SendPurchaseEvent(GetFloatPriceByProductID(productIdentifier), GetCurrencyCodeByProductID(productIdentifier));
		if (SplashDevMenu.isLogDebugInfo)
			Debug.Log("NativeStoreAndroidGPlay.ProcessPurchase : transaction " + transactionId + " finished.");

	    UnityEngine.Analytics.Analytics.Transaction(productIdentifier, (decimal) GetFloatPriceByProductID(productIdentifier),
	        GetCurrencyCodeByProductID(productIdentifier));

		// Listeners run after the content and counters are updated, so they see the new state.
		NativeStore.Instance.ContentWasProvided(purchaseType);

		RC.SyncManager.SendDataToSrv();
		var jsonSerializerSettings = new JsonSerializerSettings () {			
			NullValueHandling = NullValueHandling.Ignore 
		};
			
		// A Unity IAP receipt is JSON whose Payload field is itself a JSON string on Google Play.
		// It is therefore parsed a second time to reach json and signature. If any of those keys
		// is missing, no payment info is sent.
		var obj = JsonConvert.DeserializeObject<Dictionary<string,object>> (receipt, jsonSerializerSettings);
		if (obj.ContainsKey ("Payload")) {
			var payloadObj = JsonConvert.DeserializeObject<Dictionary<string,object>> (obj["Payload"].ToString(), jsonSerializerSettings);
			if (payloadObj.ContainsKey ("json") && payloadObj.ContainsKey ("signature")) {
				MRGSManager.Instance.SendPaymentInfo (payloadObj["json"].ToString(), payloadObj["signature"].ToString());
			}
		}				
	}

	private bool productIsValid(PurchaseEventArgs args)
    {
        var retval = true;

        // The validator checks the receipt against the tangle data and the app identifier.
        // IAPSecurityException marks a failed check, and any other exception is also treated as
        // invalid.
        var validator = new CrossPlatformValidator(
            GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        IPurchaseReceipt[] result = null;

        try
        {
            result = validator.Validate(args.purchasedProduct.receipt);

            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("NativeStoreAndroidGPlay.productIsValid : Receipt is valid. Contents:");
        }
        catch (IAPSecurityException)
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("NativeStoreAndroidGPlay.productIsValid : Invalid receipt, not unlocking content");
            retval = false;
        }
        catch (Exception e)
        {
            Debug.LogWarning("NativeStoreAndroidGPlay.productIsValid : Unexpected exception " + e);
            retval = false;
        }

        // result is non-null only when Validate succeeded, and this loop only logs each contained
        // receipt.
        if (result != null)
        {
            foreach (var productReceipt in result)
            {
                var receiptStr = "productID " + productReceipt.productID +
                                 " purchaseDate " + productReceipt.purchaseDate +
                                 " transactionID " + productReceipt.transactionID;

                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.productIsValid : " + receiptStr);
            }
        }

        return retval;
    }

    /// <summary>
    /// Maps the product to its purchase type and grants the matching goods. The five crystal types
    /// credit currency through ProvideMoneyContent. STARTER_PACK and STARTER_PACK_UP grant the same
    /// parts and equipment. The four carbon packs share one set. The lottery ticket adds
    /// LOTTERY_TICKET_COUNT tickets. Any other type only logs.
    /// </summary>
    public void ProvideContent(string productIdentifier, string transactionId, NativeStore.RCTransactionState rcTransactionState)
    {
        var purchaseType = CoreDataShop.GetPurchaseTypeByProductID(productIdentifier);
        
        switch (purchaseType)
	    {
	        case CoreDataShop.PurchaseType.CRYSTAL_PACK:
	        case CoreDataShop.PurchaseType.CRYSTAL_SACK:
	        case CoreDataShop.PurchaseType.CRYSTAL_BAG:
	        case CoreDataShop.PurchaseType.CRYSTAL_TRUCK:
	        case CoreDataShop.PurchaseType.CRYSTAL_MOUNTAIN:
                NativeStore.ProvideMoneyContent(purchaseType, productIdentifier);                
	            break;

            case CoreDataShop.PurchaseType.BIGFOOT_PACK:
                CoreDataShop.TrophyProvide(CoreDataShop.TrophyIDs.Bigfoot);
                break;

            case CoreDataShop.PurchaseType.STARTER_PACK:
            case CoreDataShop.PurchaseType.STARTER_PACK_UP:
                CoreDataShop.PackProvide(CoreDataShop.PartsForStarterPack, CoreDataShop.EquipmentsForStarterPack);
                break;

            case CoreDataShop.PurchaseType.CARBONPACK1:
            case CoreDataShop.PurchaseType.CARBONPACK2:
            case CoreDataShop.PurchaseType.CARBONPACK3:
            case CoreDataShop.PurchaseType.CARBONPACK4:
                CoreDataShop.PackProvide(CoreDataShop.PartsForCarbonPack, CoreDataShop.EquipmentsForCarbonPack);
                break;

            case CoreDataShop.PurchaseType.LOTTERY_TICKET:
                CoreDataShop.provideTickets(CoreDataShop.LOTTERY_TICKET_COUNT);
                break;
            
            default:
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.ProvideContent : default not providing " + purchaseType);
                break;
	    }
	}

	/// <summary>
	/// Returns the localized BUY label until prices load or when the catalogue is empty. After that
	/// it returns the store's localized price string.
	/// </summary>
	public string GetFormattedPriceByProductID(string productID)
	{
	    if (!NativeStore.ShopPriceIsLoaded)
	        return TextPresets.Get(TextPresets.BUY);

	    if (m_StoreController.products != null)
	        if (m_StoreController.products.all.Length > 0)
	        {
                var retval = m_StoreController.products.WithID(productID).metadata.localizedPriceString;

	            if (SplashDevMenu.isLogDebugInfo)
	                Debug.Log("NativeStoreAndroidGPlay.GetFormattedCodeByProductID : " + retval);

	            return retval;
	        }

        return TextPresets.Get(TextPresets.BUY);
    }

    /// <summary>
    /// Returns 0 until prices load or when the catalogue is empty, and that 0 is what the analytics
    /// calls then receive.
    /// </summary>
    public float GetFloatPriceByProductID(string productID)
	{
		if (!NativeStore.ShopPriceIsLoaded)
			return 0;

		if (m_StoreController.products != null)
			if (m_StoreController.products.all.Length > 0)
			{
				float retval = (float)m_StoreController.products.WithID(productID).metadata.localizedPrice;

				if (SplashDevMenu.isLogDebugInfo)
					Debug.Log("NativeStoreAndroidGPlay.GetFloatPriceByProductID : " + retval);

				return retval;
			}

		return 0;
	}

    /// <summary>
    /// Before prices load or with an empty catalogue, returns the BUY label text in place of an ISO
    /// currency code.
    /// </summary>
    public string GetCurrencyCodeByProductID(string productID)
    {
        if (!NativeStore.ShopPriceIsLoaded)
            return TextPresets.Get(TextPresets.BUY);

        if (m_StoreController.products != null)
            if (m_StoreController.products.all.Length > 0)
            {
                var retval = m_StoreController.products.WithID(productID).metadata.isoCurrencyCode;

                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.GetCurrencyCodeByProductID : " + retval);

                return retval;
            }

        return TextPresets.Get(TextPresets.BUY);
    }

    /// <summary>
    /// Returns the same value as GetFormattedPriceByProductID, with its own log tag.
    /// </summary>
    public string GetPriceByProductID(string productID)
    {
        if (!NativeStore.ShopPriceIsLoaded)
            return TextPresets.Get(TextPresets.BUY);

        if (m_StoreController.products != null)
            if (m_StoreController.products.all.Length > 0)
            {
                var retval = m_StoreController.products.WithID(productID).metadata.localizedPriceString;

                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.GetPriceByProductID : " + retval);

                return retval;
            }

        return TextPresets.Get(TextPresets.BUY);
    }

    /// <summary>
    /// Returns false until prices load or when the catalogue is empty. Otherwise it returns the
    /// product's availableToPurchase flag.
    /// </summary>
    private bool canMakePayments(string productID)
    {
        if (!NativeStore.ShopPriceIsLoaded)
            return false;

        if (m_StoreController.products != null)            
            if (m_StoreController.products.all.Length > 0)
            {
                var retval = m_StoreController.products.WithID(productID).availableToPurchase;
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("NativeStoreAndroidGPlay.canMakePayments : " + retval);
                return retval;
            }

        return false;
    }
    private static NativeStoreAndroidGPlay instanceCache;
}
