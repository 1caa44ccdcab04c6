// Stand-in for the Amazon in-app purchasing plugin: no item is on sale, requests are recorded, nothing is ever bought.
using System;
using System.Collections.Generic;

public class AmazonItem
{
	public string sku, title, price;
}

public class AmazonReceipt
{
	public string sku;
}

public static class AmazonIAP
{
	public static List<string> purchaseRequests = new List<string>();

	// The SDK answers as available; every sku comes back unavailable.
	public static void initiateItemDataRequest(string[] skus)
	{
		AmazonIAPManager.RaiseSdkAvailable(true);
		AmazonIAPManager.RaiseItemDataRequestFinished(new List<string>(skus), new List<AmazonItem>());
	}

	// Recorded; the purchase never completes.
	public static void initiatePurchaseRequest(string sku) { purchaseRequests.Add(sku); }
}

public static class AmazonIAPManager
{
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;

	internal static void RaiseSdkAvailable(bool available) { if (onSdkAvailableEvent != null) onSdkAvailableEvent(available); }
	internal static void RaiseItemDataRequestFinished(List<string> unavailable, List<AmazonItem> items) { if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailable, items); }

	// Test only: reports a purchase of sku as made.
	public static void ReportPurchaseForTest(string sku) { if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(new AmazonReceipt { sku = sku }); }
}
