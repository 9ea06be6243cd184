// Stand-in for the Amazon In-App Purchasing Unity plugin (AmazonIAP, AmazonIAPManager, AmazonItem, AmazonReceipt).
// No Amazon store is reachable: an item data request answers itemDataRequestFailedEvent on a later frame;
// the other events are raised only by the store, which never answers here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		Debug.Log("AmazonIAP.initiateItemDataRequest(" + string.Join(",", items) + "): no store");
		NativeBridge.Later(AmazonIAPManager.ItemDataRequestFailed);
	}
}

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	internal static void ItemDataRequestFailed()
	{
		if (itemDataRequestFailedEvent != null) itemDataRequestFailedEvent();
	}
}

public class AmazonItem
{
	public string sku;
	public string title;
	public string description;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
	public string token;
}
