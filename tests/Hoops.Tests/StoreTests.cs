// Job 11: the store. GP buys modes, destinations, accessories and balls; gold packs and premium items go through the
// billing stand-in, which answers unpaid (only this file's own StoreKit.CompletePurchaseForTest calls complete one);
// restore; the pending-purchase widget; freemium items by friend count. Application.genuine is false, so what GP
// buys is paid for and still reads locked: that is what the code does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Product ids are this prefix plus the item's suffix, as StoreKit.PurchaseContent logs them.
	/// </summary>
	const string Product = "com.oblerix.allstarbasketball.";

	static SaveLoadManager Save { get { return SaveLoadManager.instance; } }

	static void Press(string method)
	{
		UIFE.instance.SendMessage(method);
		Engine.RunFrames(2);
	}

	static bool Shown(string path)
	{
		return UIFE.instance.transform.Find("2D Foreground/Anchor/" + path).gameObject.activeInHierarchy;
	}

	static string Label(string path)
	{
		return UIFE.instance.transform.Find("2D Foreground/Anchor/" + path).GetComponent<UILabel>().text;
	}


	[Fact]
	public void GoldIsBilledUnpaidAndGPBuysADestination()
	{
		Play.Start();
		Press("OnClick_Shop");
		Press("OnClick_GoldPacks");
		Press("OnClick_GoldPack0");
		Assert.Equal("Rookie Gold Pack", Label("OverlayPanel/ConfirmGoldPack/TitleLabel"));
		// The log is captured so that the billing request can be checked by its product id.
		string log = Play.Log(() => UIFE.instance.OnClick_GoldPackConfirm());
		Assert.Contains("StoreKit.PurchaseContent(" + Product + "gppack_1, True)", log);
		Assert.True(UIFE.instance.GoldPack_Loading.gameObject.activeSelf);	// waiting for the store
		Engine.RunFrames(2);
		Assert.False(UIFE.instance.GoldPack_Loading.gameObject.activeSelf);	// it answered unpaid
		Assert.True(UIFE.instance.GoldPack_UseMoney.activeSelf);
		// The store answered unpaid: the loading widget is gone, the use-money offer is shown, and
		// the currency is unchanged.
		Assert.Equal(500, Save.currency);

		StoreKit.CompletePurchaseForTest(Product + "gppack_1");				// the store reports it paid
		// gppack_1 grants 1,000 GP: 500 to 1,500. The label shows it with a thousands separator.
		Assert.Equal(1500, Save.currency);
		Assert.Equal("1,500 GP", Label("OverlayPanel/Common/Anchor_Top/GP_Display/Value"));

		Press("OnClick_Return");
		Press("OnClick_Destinations");
		Press("OnClick_Unlock_USA_WestCoast");
		Assert.Equal("1,000 GP", Label("OverlayPanel/ConfirmDestination/UseCurrency/PointCost"));
		Press("OnClick_ConfirmDestinationUnlockUseCurrency");
		// 1,500 minus the destination's 1,000 GP price.
		Assert.Equal(500, Save.currency);
		Assert.False(Save.UnlockedLevel("USA_WESTCOAST"));					// the licence check

		log = Play.Log(() => Press("OnClick_RestorePurchases"));
		Assert.Contains("NativeUtilities.ShowAlertDialog: Failed: The store is not available.", log);
		Assert.Empty(Engine.Exceptions);
	}

	// Each GP purchase checks the price against the GP held: short, the not-enough-GP offer opens; enough, it is paid.
	[Theory]
	[InlineData("mode", 750, false)]
	[InlineData("mode", 750, true)]
	[InlineData("destination", 1000, false)]
	[InlineData("destination", 1000, true)]
	[InlineData("accessory", 100, false)]
	[InlineData("accessory", 100, true)]
	[InlineData("ball", 500, false)]
	[InlineData("ball", 500, true)]
	public void GPPurchaseNeedsThePrice(string item, int price, bool enough)
	{
		Play.Start();
		switch (item)
		{
			case "mode": Press("OnClick_Play"); Press("OnClick_MovingLock"); break;
			case "destination": Press("OnClick_Shop"); Press("OnClick_Destinations"); Press("OnClick_Unlock_USA_WestCoast"); break;
			case "accessory": Press("OnClick_Gear"); Press("Customize_HatHead"); Press("OnClick_Next"); Press("OnClick_CustomizationLock"); break;
			case "ball": Press("OnClick_Gear"); Press("Customize_Basketball"); Press("OnClick_Next"); Press("OnClick_CustomizationLock"); break;
		}
		// Either exactly the price, or 1 GP short.
		Save.currency = enough ? price : price - 1;
		switch (item)
		{
			case "mode": Press("OnClick_ConfirmModePurchaseUseCurrency"); break;
			case "destination": Press("OnClick_ConfirmDestinationUnlockUseCurrency"); break;
			// Accessories and balls confirm through the same method.
			default: Press("OnClick_ConfirmAccessoryUseCurrency"); break;
		}
		// Paid, the GP runs down to 0. Short by 1, nothing is taken.
		Assert.Equal(enough ? 0 : price - 1, Save.currency);
		Assert.Equal(!enough, UIFE.currentScreen == UIFE.SCREEN.NOTENOUGHGOLD);
		Assert.Equal(!enough, Shown("OverlayPanel/NotEnoughGP"));
		Assert.Empty(Engine.Exceptions);
	}

	// A paid item waits for the store (its loading widget cycling) and, unpaid, offers the purchase again with
	// nothing granted; the 4x multiplier is not sold before the 2x one is owned.
	[Theory]
	[InlineData("OnClick_GoldPack3", "OnClick_GoldPackConfirm", Product + "gppack_4, True", "GoldPack_Loading")]
	[InlineData("OnClick_VIPExperience", "OnClick_VIPExperienceConfirm", Product + "vippackage, False", "VIPExperience_Loading")]
	[InlineData("OnClick_Multiplier", "OnClick_Multiplier4xConfirm", null, "Multiplier4x_Loading")]
	public void PaidItemsWaitForTheStore(string open, string confirm, string billed, string loading)
	{
		Play.Start();
		Press("OnClick_Shop");
		Press(open);
		// The loading widget is read by its HoopsFE field name, so renaming a field breaks these
		// rows.
		PurchaseLoadingWidget widget = (PurchaseLoadingWidget)typeof(HoopsFE).GetField(loading).GetValue(UIFE.instance);
		string log = Play.Log(() => UIFE.instance.SendMessage(confirm));
		// The 4x multiplier never reaches the store, so its widget never shows.
		Assert.Equal(billed != null, widget.gameObject.activeSelf);
		if (billed != null)
		{
			Assert.Contains("StoreKit.PurchaseContent(" + billed + ")", log);
			// Exactly one of the five dots is lit when cycling starts.
			Assert.Equal(1, Enumerable.Range(0, 5).Count(i => widget.transform.Find("Dots/IconDot" + i).gameObject.activeSelf));	// its dots start cycling
		}
		else
		{
			Assert.Contains("You must first own the 2x Gold Multiplier", log);
		}
		Engine.RunFrames(2);
		Assert.False(widget.gameObject.activeSelf);
		Assert.Equal(500, Save.currency);
		// Nothing was paid, so the player is not marked as a monetizer.
		Assert.False(Save.isMonetizer);
		Assert.Empty(Engine.Exceptions);
	}

	// Offline, a paid item is not asked of the store: a message says why.
	[Fact]
	public void OfflineTheStoreIsNotAsked()
	{
		Play.Start();
		Press("OnClick_Shop");
		Press("OnClick_Premium");
		Press("OnClick_VIPExperience");
		Application.internetReachability = NetworkReachability.NotReachable;
		string log;
		try
		{
			log = Play.Log(() => Press("OnClick_VIPExperienceConfirm"));
		}
		finally
		{
			// Reachability is set back even if the press throws, so later tests are not run
			// offline.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		Assert.DoesNotContain("StoreKit.PurchaseContent", log);
		Assert.True(Shown("OverlayPanel/ServerMessage"));
		Assert.Equal("Not Connected", Label("OverlayPanel/ServerMessage/Header"));
		Assert.Empty(Engine.Exceptions);
	}

	// A completed payment grants its product: GP for a gold pack, 100 GP and no banner for remove-ads, the option for 2x.
	[Theory]
	[InlineData("gppack_3", 7600, "")]
	[InlineData("removeads", 100, "")]
	[InlineData("doublegp", 0, GameEngine.OptionsCurrencyDoubleKey)]
	public void ACompletedPaymentGrantsItsProduct(string product, int gp, string option)
	{
		Play.Start();
		// The shop is opened first so that remove-ads can be seen turning the banner off.
		Press("OnClick_Shop");											// the banner shows in the shop
		StoreKit.CompletePurchaseForTest(Product + product);
		// gppack_3 grants 7,600 GP, remove-ads 100 GP, and 2x nothing.
		Assert.Equal(500 + gp, Save.currency);
		Assert.Equal(product == "removeads", UIAdBanner.instance.adDisabled && !UIAdBanner.instance.enabled);
		// An empty option means there is no setting to check.
		Assert.True(option == "" || PlayerPrefs.GetInt(option) == 1);
		// Any completed payment marks the player as a monetizer.
		Assert.True(Save.isMonetizer);
		Assert.Empty(Engine.Exceptions);
	}

	// Freemium items unlock by friends playing: none (the Facebook stand-in's answer) shows what is missing,
	// enough (the native callback with 3) offers to redeem.
	[Theory]
	[InlineData("0", "FreemiumLocked", "0 of 3 friends connected.")]
	[InlineData("3", "FreemiumUnlocked", "3 of 3 friends connected.")]
	public void FreemiumItemsNeedTheirFriends(string friends, string panel, string connected)
	{
		Play.Start();
		Press("OnClick_Shop");
		Press("OnClick_Freemium");
		const string item = "ScrollPanel_ShopFreemium/FreemiumGrid/03_Friends High Tops";
		// Before any friend count arrives, the item reads 0 of 3.
		Assert.Equal("0 of 3 friends connected.", Label(item + "/Owned_Title"));
		// The count arrives as a string, as the native callback sends it.
		NativeHandler.instance.SendMessage("FacebookSetNumFriendsInstalled", friends);
		Play.Find("FE/UIFE/2D Foreground/Anchor/" + item).SendMessage("OnClick");
		Assert.True(Shown("OverlayPanel/" + panel));
		Assert.Equal(connected, Label("OverlayPanel/" + panel + "/FriendsConnected"));
		Assert.Empty(Engine.Exceptions);
	}
}
