/*
 * Defines the serializable product, transaction and payment shapes that MRGSManager fills and
 * converts to JSON. It also defines the MRGSSDK entry point, which creates MRGSManager from a
 * serialized reference.
 */
using UnityEngine;
using System;

using Newtonsoft.Json;

[Serializable]
public class IOSSKProduct {

	public string localizedDescription;
	public double price;
	public string localizedTitle;
	public string priceLocale;
	public string productIdentifier;
}

[Serializable]
public class IOSSKTransaction {
	public IOSSKTransactionPayment payment;

	public string transactionIdentifier;

	public double transactionDate;

	public string transactionReceipt;
}

[Serializable]
public class IOSSKTransactionPayment {
	public string productIdentifier;
	public string requestData;
	public int quantity;
	public string applicationUsername;
}

public class MRGSSDK : RC.SDK.BaseSDK {
	[SerializeField]
	private MRGSManager manager;

	public override void Init() {
		// Skips when this SDK already ran, when no manager is assigned, or when MRGSManager was
		// initialized elsewhere.
		if (!WasInit && manager != null && !MRGSManager.WasInit) {
			MRGSManager.Init(manager);
			WasInit = true;
		}
	}
}
