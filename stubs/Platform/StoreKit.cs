// Stand-in for the studio's StoreKit bridge (App Store / Google Play billing in native code). No store is
// reachable: a purchase answers unpaid (CancelPurchase) and a restore answers RestoreFailed, each sent to the
// game's NativeHandler on a later frame as the native plugin would. Only a test's own call completes a purchase.
using UnityEngine;

public static class StoreKit
{
	public static void SendProductSkus(string skus)
	{
		Debug.Log("StoreKit.SendProductSkus(" + skus + "): no store, no product data");
	}

	public static void PurchaseContent(string productId, bool isConsumable)
	{
		Debug.Log("StoreKit.PurchaseContent(" + productId + ", " + isConsumable + "): no store, purchase cancelled");
		NativeBridge.Later(() => NativeBridge.SendToNativeHandler("CancelPurchase", null));
	}

	public static void RestorePurchases()
	{
		Debug.Log("StoreKit.RestorePurchases(): no store, nothing restored");
		NativeBridge.Later(() => NativeBridge.SendToNativeHandler("RestoreFailed", "The store is not available. No purchases were restored."));
	}

	// No product data ever arrives, so the game's own defaults stand.
	public static string GetTitle(string productId, string defaultTitle) { return defaultTitle; }
	public static string GetPrice(string productId, string defaultPrice) { return defaultPrice; }
	public static string GetDescription(string productId, string defaultDescription) { return defaultDescription; }
	public static string GetCurrencyCode(string productId, string defaultCurrencyCode) { return defaultCurrencyCode; }

	// Test hook: the store reports productId as paid (NativeHandler.RegisterPurchase, at once).
	// Nothing in the game or the stand-ins calls it.
	public static void CompletePurchaseForTest(string productId)
	{
		Debug.Log("StoreKit.CompletePurchaseForTest(" + productId + ")");
		NativeBridge.SendToNativeHandler("RegisterPurchase", productId);
	}
}
