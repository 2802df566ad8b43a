/*
 * Presents the same store calls as the Google Play class but does no store work on iOS. InitStore
 * creates one persistent instance, and Init marks it ready and enables restore. The purchase and
 * restore methods do nothing. The price getters return the BUY label or zero, matching the Android
 * fallbacks used before prices load.
 */
using System.Diagnostics.CodeAnalysis;
using RC;
using RC.UI;
using RC.SDK;
using UnityEngine;

public class NativeStoreIOS : BaseSDKManager
{
	private NativeStoreIOS()
	{
	}

	public static NativeStoreIOS Instance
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
	public static void InitStore(NativeStoreIOS instancePref)
	{
		if (instanceCache == null)
		{
			NativeStoreIOS nativeStore = Instantiate(instancePref);
			instanceCache = nativeStore;
			Instance.Init();
		}
	}

	private void onApplicationActive(int activeState)
	{
		if (SplashDevMenu.isLogDebugInfo)
			Debug.Log("NativeStoreIOS.onApplicationActive : " + activeState);

		if (activeState == 0)
		{
		}
	}

	public void Init()
	{
		DontDestroyOnLoad(gameObject);

		InitWasSuccess = true;
		// The flag is shared through NativeStore, so this overrides the false value the Google
		// Play Init sets.
		NativeStore.RestoreContentAvalible = true;
	}

	public void LoadStoreContent()
	{
		if (NativeStore.ShopPriceIsLoaded)
			return;
	}

	public void ResoreContent()
	{
	}

	public void MakeTransaction(string productID)
	{
	}

	public void ProvideContent(string productIdentifier, string transactionId, NativeStore.RCTransactionState rcTransactionState, string receipt = null)
	{
	}

	public string GetFormattedPriceByProductID(string productID)
	{
		return TextPresets.Get (TextPresets.BUY);
	}

	/// <summary>
	/// Always 0, the same value the Android version returns before prices load.
	/// </summary>
	public float GetFloatPriceByProductID(string productID)
	{
		return 0;
	}

    public string GetPriceByProductID(string productID)
    {
        return TextPresets.Get(TextPresets.BUY);
    }

    public string GetCurrencyCodeByProductID(string productID)
	{
		return TextPresets.Get(TextPresets.BUY);
	}

	private static NativeStoreIOS instanceCache;
}
