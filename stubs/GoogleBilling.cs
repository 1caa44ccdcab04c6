// Stand-in for the Google Play in-app billing plugin: billing is supported, requests are recorded, nothing is ever bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid
{
	public static string publicKey;
	public static List<string> purchaseRequests = new List<string>();

	public static void init(string key)
	{
		publicKey = key;
		// The device's billing service answers later, on the helper's first frame.
		new GameObject("IABAndroidManager").AddComponent<IABAndroidAnswer>();
	}

	// Recorded; the purchase never completes.
	public static void purchaseProduct(string productId) { purchaseRequests.Add(productId); }

	// Nothing was bought, so nothing is restored.
	public static void restoreTransactions() { IABAndroidManager.RaiseTransactionsRestored(); }
}

public static class IABAndroidManager
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<bool> billingSupportedEvent;
	public static event Action transactionsRestoredEvent;

	internal static void RaiseBillingSupported(bool supported) { if (billingSupportedEvent != null) billingSupportedEvent(supported); }
	internal static void RaiseTransactionsRestored() { if (transactionsRestoredEvent != null) transactionsRestoredEvent(); }

	// Test only: reports a purchase of productId as made.
	public static void ReportPurchaseForTest(string productId) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId); }
}

// Answers billing as supported on its first frame, then goes.
public class IABAndroidAnswer : MonoBehaviour
{
	void Start() { IABAndroidManager.RaiseBillingSupported(true); Destroy(gameObject); }
}
