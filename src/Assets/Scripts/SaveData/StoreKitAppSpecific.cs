/*
 * Maps STORE_ITEM values to store product ID strings. It routes purchase requests to StoreKit, and
 * title, price and description lookups either to StoreKit or, on Amazon builds, to item data
 * cached from AmazonIAPManager events. RegisterPurchase handles a completed purchase: it skips
 * products already unlocked and dispatches by item to helpers that record the unlock through
 * SaveLoadManager, grant currency, set PlayerPrefs flags and refresh open UI. It then sends
 * analytics and saves, while RemovePurchase reverses an unlock and its flags. The index of each ID
 * in _productIDs must equal its STORE_ITEM value, because the mapping in both directions relies on
 * it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Calls Prime31's built-in storekit to perform purchasing tasks
/// and wraps some game-specific data as well.
/// </summary>
public class StoreKitAppSpecific : ScriptableObject
{
    public enum REQUIREMENT_ENUM
    {
        NONE = 0,
        STORE_PURCHASE = -1,
        FRIENDS_REQUIREMENT = -2,
        VIP_EXPERIENCE = -3,
        UPGRADE_PACK = -4,
        INFINITE_POWERUPS = -5,
        LINK_REDIRECT_BHB = -6,
        LINK_REDIRECT_BHBAE = -7,
        LINK_REDIRECT_BHB_ALL = -8
    }

    /// <summary>
    /// Each value from RemoveAds to RemoveAds_99 is the index of its product ID in _productIDs;
    /// None (-1) falls outside and maps to an empty string.
    /// </summary>
    public enum STORE_ITEM
    {
        None = -1,
        RemoveAds = 0,
        DoubleCurrency = 1,
        QuadCurrency = 2,
        InfinitePowerups = 3,
        TimeSaver = 4,
        VIPPackage = 5,
        CurrencyPack1 = 6,
        CurrencyPack2 = 7,
        CurrencyPack3 = 8,
        CurrencyPack4 = 9,
        CurrencyPack5 = 10,
        DestinationEuropeNetherlands = 11,
        DestinationSEAsia = 12,
        RemoveAds_199 = 13,
        RemoveAds_99 = 14
    };

	/// <summary>
	/// Selects how RequirementMet reads its value strings; NONE matches no case there and yields
	/// false.
	/// </summary>
	public enum UNLOCK_REQUIREMENT
	{
		NONE = 0, PURCHASE = 1, FRIENDS = 2
	};

    private static StoreKitAppSpecific _instance = null;
    /// <summary>
    /// Created on first access as a ScriptableObject and marked DontDestroyOnLoad; OnDestroy clears
    /// it, so the next access builds a new one, whose OnEnable subscribes again on Amazon builds.
    /// </summary>
    public static StoreKitAppSpecific instance
    {
	    get
	    {
		    if (_instance == null)
		    {
			    _instance = (StoreKitAppSpecific) ScriptableObject.CreateInstance<StoreKitAppSpecific>();
			    DontDestroyOnLoad(_instance);
		    }

		    return _instance;
	    }
    }

    void OnDestroy()
    {
        _instance = null;
    }
    
    /// <summary>
    /// Order must match STORE_ITEM; entries keep their store casing, which GetStringIdFromEnum
    /// preserves only on iPhone.
    /// </summary>
    private static string[] _productIDs = new string[15] {
        "com.oblerix.allstarbasketball.removeads",
        "com.oblerix.allstarbasketball.doublegp",
        "com.oblerix.allstarbasketball.quadgp",
        "com.oblerix.allstarbasketball.infinite_powerups",
        "com.oblerix.allstarbasketball.timesaver",
	    "com.oblerix.allstarbasketball.vippackage",
	    "com.oblerix.allstarbasketball.gppack_1",
	    "com.oblerix.allstarbasketball.gppack_2",
	    "com.oblerix.allstarbasketball.gppack_3",
	    "com.oblerix.allstarbasketball.gppack_4",
	    "com.oblerix.allstarbasketball.gppack_5",
        "com.oblerix.allstarbasketball.dest_netherlands",
        "com.oblerix.allstarbasketball.dest_seasia",
	    "com.oblerix.allstarbasketball.removeads_199",
	    "com.oblerix.allstarbasketball.removeads_99"
    };
    
    /// <summary>
    /// Currency granted by CurrencyPack1 to CurrencyPack5, in that order; RegisterPurchase and
    /// GetCurrencyValueString index into it.
    /// </summary>
    public static int[] CurrencyPackValues = new int[5] {1000, 2600, 7600, 17700, 50500};
    public static string secretKey = "YOUR_SECRET_KEY";
    
    public static void RequestProductSkus ()
    {
        string requestString = string.Empty;
        // Builds one comma-separated string with no trailing comma, so IDs a, b and c give
        // "a,b,c".
        for (int i = 0, j = _productIDs.Length; i < j; i++)
        {
            requestString += _productIDs[i];
            if (i + 1 < j)
            {
                requestString += ",";
            }
        }
        StoreKit.SendProductSkus(requestString);
    }
    
    public static string GetCurrencyValueString(int index)
    {
        // Groups thousands with the current culture's separator, so 17700 becomes "17,700" under
        // an English culture; an index outside 0 to 4 throws.
        return StoreKitAppSpecific.CurrencyPackValues[index].ToString("##,###");
    }
    
    public static void PurchaseContent(STORE_ITEM contentId)
    {
        // Consumability comes from GetIsConsumable, so only the five currency packs are sent as
        // consumable.
        StoreKit.PurchaseContent(GetStringIdFromEnum(contentId), GetIsConsumable(contentId));
    }
    
    public static string GetTitle(STORE_ITEM contentId, string defaultTitle)
    {
        // Amazon builds read the item data cached by itemDataRequestFinishedEvent and fall back to
        // the given default when it is missing.
        if (Amazon.IsAmazon())
        {
            return GetAmazonTitle(GetStringIdFromEnum(contentId), defaultTitle);
        }
        return StoreKit.GetTitle(GetStringIdFromEnum(contentId), defaultTitle);
    }
    
    public static string GetPrice(STORE_ITEM contentId, string defaultPrice)
    {
        if (Amazon.IsAmazon())
        {
            return GetAmazonPrice(GetStringIdFromEnum(contentId), defaultPrice);
        }
        return StoreKit.GetPrice(GetStringIdFromEnum(contentId), defaultPrice);
    }
    
    public static string GetDescription(STORE_ITEM contentId, string defaultDescription)
    {
        if (Amazon.IsAmazon())
        {
            return GetAmazonDescription(GetStringIdFromEnum(contentId), defaultDescription);
        }
        return StoreKit.GetDescription(GetStringIdFromEnum(contentId), defaultDescription);
    }
    
    public static string GetCurrencyCode(STORE_ITEM contentId, string defaultCurrencyCode)
    {
        // Unlike title, price and description, this has no Amazon branch.
        return StoreKit.GetCurrencyCode(GetStringIdFromEnum(contentId), defaultCurrencyCode);
    }
    
    public static bool GetIsConsumable(STORE_ITEM contentId)
    {
	    return contentId == STORE_ITEM.CurrencyPack1 || contentId == STORE_ITEM.CurrencyPack2 || contentId == STORE_ITEM.CurrencyPack3 || contentId == STORE_ITEM.CurrencyPack4 || contentId == STORE_ITEM.CurrencyPack5; 
    }
    
    public static STORE_ITEM GetStoreEnumFromStringId(string id)
    {
        for (int i = 0; i < _productIDs.Length; i++)
        {
            // The comparison ignores case, so a lowercased ID from GetStringIdFromEnum still maps
            // back; the matching index is cast straight to STORE_ITEM.
            if (id.ToLower().Equals(_productIDs[i].ToLower()))
            {
                return (STORE_ITEM)i;
            }
        }
        
        return STORE_ITEM.None;
    }
    
    public static string GetStringIdFromEnum(STORE_ITEM itemEnum)
    {
        string result = string.Empty;
        int index = (int)itemEnum;
        
        // Rejects None and any out-of-range value, which return an empty string.
        if (index >= 0 && index < _productIDs.Length)
        {
            // Only iPhone keeps the array's casing; every other platform gets the ID lowercased.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                result = _productIDs[index];
            }
            else
            {
                result = _productIDs[index].ToLower();
            }
        }
        
        return result;
    }
    
    public static bool RequirementMet(UNLOCK_REQUIREMENT requirement, string[] requirementValues)
    {
        bool result = false;
		// Value strings are ORed: the result is true if any one of them is satisfied, and an empty
		// array gives false.
		switch (requirement)
		{
		case UNLOCK_REQUIREMENT.FRIENDS:
			for (int i = 0, j = requirementValues.Length; i < j; i++)
			{
				int friendVal = 0;
				// An unparsable value leaves friendVal at 0, which a friend count of zero or more
				// meets.
				int.TryParse(requirementValues[i], out friendVal);
				result |= GameEngine.FacebookNumFriendsInstalled >= friendVal;
			}
			break;
		case UNLOCK_REQUIREMENT.PURCHASE:
			for (int i = 0, j = requirementValues.Length; i < j; i++)
			{
				// Each value is a purchase ID checked with SaveLoadManager.UnlockedPurchase.
				result |= SaveLoadManager.instance.UnlockedPurchase(requirementValues[i]);
			}
			break;
		}
        return result;
    }
    
    public void RemovePurchase(string productId)
    {
        SaveLoadManager.instance.LockPurchase(productId);
        // Dropping DoubleCurrency also clears the quad flag, while dropping QuadCurrency clears
        // only its own; other items lose only the stored unlock.
        switch (GetStoreEnumFromStringId(productId))
        {
	        case STORE_ITEM.DoubleCurrency:
		        PlayerPrefs.SetInt(GameEngine.OptionsCurrencyDoubleKey, 0);
		        PlayerPrefs.SetInt(GameEngine.OptionsCurrencyQuadKey, 0);
		        break;
	        case STORE_ITEM.InfinitePowerups:
		        PlayerPrefs.SetInt(GameEngine.OptionsInfinitePowerupsKey, 0);
		        break;
	        case STORE_ITEM.QuadCurrency:
		        PlayerPrefs.SetInt(GameEngine.OptionsCurrencyQuadKey, 0);
		        break;
        }
        
        SaveLoadManager.instance.SaveData();
    }
    
    public void RegisterPurchase(string productId)
    {
        //If it's already unlocked, ignore it
        if (SaveLoadManager.instance.UnlockedPurchase(productId))
        {
            return;
        }
        // Most helpers receive the enum name as the unlock key; currency packs pass an amount, and
        // destinations pass the product ID.
        switch (GetStoreEnumFromStringId(productId))
        {
	        case STORE_ITEM.RemoveAds:
		        RegisterRemoveAdsPurchase(STORE_ITEM.RemoveAds.ToString());
		        break;
	        case STORE_ITEM.RemoveAds_199:
		        RegisterRemoveAdsPurchase(STORE_ITEM.RemoveAds_199.ToString());
		        break;
	        case STORE_ITEM.RemoveAds_99:
		        RegisterRemoveAdsPurchase(STORE_ITEM.RemoveAds_99.ToString());
		        break;
	        case STORE_ITEM.DoubleCurrency:
		        RegisterPurchaseHelper(STORE_ITEM.DoubleCurrency.ToString());
		        PlayerPrefs.SetInt(GameEngine.OptionsCurrencyDoubleKey, 1);
		        break;
	        case STORE_ITEM.InfinitePowerups:
		        RegisterPurchaseHelper(STORE_ITEM.InfinitePowerups.ToString());
		        PlayerPrefs.SetInt(GameEngine.OptionsInfinitePowerupsKey, 1);
		        break;
	        case STORE_ITEM.QuadCurrency:
		        RegisterPurchaseHelper(STORE_ITEM.QuadCurrency.ToString());
		        PlayerPrefs.SetInt(GameEngine.OptionsCurrencyQuadKey, 1);
		        break;
	        case STORE_ITEM.TimeSaver:
		        RegisterPurchaseHelper(STORE_ITEM.TimeSaver.ToString());
		        break;
	        case STORE_ITEM.VIPPackage:
		        RegisterVIPPurchase(STORE_ITEM.VIPPackage.ToString());
		        break;
	        // Currency packs only add currency and record no unlock here.
	        case STORE_ITEM.CurrencyPack1:
		        RegisterCurrencyPurchase(CurrencyPackValues[0]);
		        break;
	        case STORE_ITEM.CurrencyPack2:
		        RegisterCurrencyPurchase(CurrencyPackValues[1]);
		        break;
	        case STORE_ITEM.CurrencyPack3:
		        RegisterCurrencyPurchase(CurrencyPackValues[2]);
		        break;
	        case STORE_ITEM.CurrencyPack4:
		        RegisterCurrencyPurchase(CurrencyPackValues[3]);
		        break;
	        case STORE_ITEM.CurrencyPack5:
		        RegisterCurrencyPurchase(CurrencyPackValues[4]);
		        break;
			case STORE_ITEM.DestinationEuropeNetherlands:
			case STORE_ITEM.DestinationSEAsia:
				RegisterEnvironmentPurchase(productId);
				break;
            default:
                break;
        }
        
        // Runs only while isMonetizer is false; setting it first means the custom dimension is
        // written as "True".
        if (!SaveLoadManager.instance.isMonetizer)
        {
            Analytics.Restart();
            SaveLoadManager.instance.isMonetizer = true;
            Analytics.SetCustomDimension(Analytics.DIMENSION.MONETIZE_STATUS, SaveLoadManager.instance.isMonetizer.ToString());
            GameEngine.instance.SendFirstPurchaseAnalytic(productId);
        }
        GameEngine.instance.TrackEventShopPurchaseMoney(productId);
        
        // Persists the unlock, currency and monetizer flag written above.
        SaveLoadManager.instance.SaveData();
    }
    
    /// <summary>
    /// Adds any amount and then saves, which RegisterCurrencyPurchase alone does not.
    /// </summary>
    public void RegisterCustomCurrencyPurchase(int amount)
    {
        RegisterCurrencyPurchase(amount);
        SaveLoadManager.instance.SaveData();
    }
    
    /// <summary>
    /// With skipSave true the unlock is not recorded; only the loading indicators are hidden and,
    /// for TimeSaver, both destination entries are refreshed.
    /// </summary>
    private void RegisterPurchaseHelper(string internalId, bool skipSave = false)
    {
        if (!skipSave)
        {
            SaveLoadManager.instance.UnlockPurchase(internalId);
        }
        UIFE fe = UIFE.instance;
        if (fe != null)
        {
	        fe.TimeSaver_Loading.Hide();
	        fe.InfinitePowerups_Loading.Hide();
	        fe.VIPExperience_Loading.Hide();
	        fe.Multiplier2x_Loading.Hide();
	        fe.Multiplier4x_Loading.Hide();

	        if (internalId.Equals(STORE_ITEM.TimeSaver.ToString()))
	        {
		        fe.UpdateUnlockedDestination(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS);
		        fe.UpdateUnlockedDestination(LoadManager.ENVIRONMENT.SE_ASIA);
	        }
        }
        // UIPowerup's indicator is hidden whether or not the front-end UI exists.
        UIPowerup.instance.InfinitePowerups_Loading.Hide();
    }
    
    private void RegisterRemoveAdsPurchase(string internalId, bool skipSave = false)
    {
        if (!skipSave)
        {
            SaveLoadManager.instance.UnlockPurchase(internalId);
        }
        UIAdBanner.instance.EnabledAd(false);
        // Each remove-ads registration, including the one made for a VIP purchase, grants 100
        // currency.
        RegisterCurrencyPurchase(100);
        UIFE fe = UIFE.instance;
        if (fe != null)
        {
            fe.Upgrade_Loading.Hide();
	        fe.UpdateShopPremiumPriceLabels();
	        fe.UpdateLockIcon();
        }
    }
    
    private void RegisterVIPPurchase(string internalId)
    {
        SaveLoadManager.instance.UnlockPurchase(internalId);
        // With skipSave true, only VIPPackage itself is stored as unlocked; the bundled items run
        // their UI side effects, and RemoveAds its 100-currency grant, without their own unlock
        // records or PlayerPrefs flags.
        RegisterRemoveAdsPurchase(STORE_ITEM.RemoveAds.ToString(), true);
        RegisterPurchaseHelper(STORE_ITEM.DoubleCurrency.ToString(), true);
        RegisterPurchaseHelper(STORE_ITEM.QuadCurrency.ToString(), true);
        RegisterPurchaseHelper(STORE_ITEM.InfinitePowerups.ToString(), true);
        RegisterPurchaseHelper(STORE_ITEM.TimeSaver.ToString(), true);
        
        UIFE fe = UIFE.instance;
        if (fe != null)
        {
	        fe.UpdateLockIcon();
        }
    }
    
    public void RegisterCurrencyPurchase(int amount)
    {
        // Adds to SaveLoadManager's currency, not StatsManager's match currency, and does not
        // save; RegisterPurchase and RegisterCustomCurrencyPurchase save afterwards.
        SaveLoadManager.instance.currency += amount;
        UIFE fe = UIFE.instance;
        if (fe != null)
        {
            fe.UpdateGPDisplay();
            fe.GoldPack_Loading.Hide();
            fe.GoldPack_UseMoney.SetActive(true);
        }
        
        UIGame game = UIGame.instance;
        if (game != null)
        {
            game.UpdateGPDisplay();
        }
    }
    
    private void RegisterAccessory(string productId)
    {
        // Takes the text after the last underscore as the accessory ID, so a product ID ending in
        // "_hat" unlocks "hat".
        string[] accessoryIdArray = productId.Split(char.Parse("_"));
        string accessoryId = accessoryIdArray[accessoryIdArray.Length - 1];
        AccessoryCustomizer.instance.UnlockAccessoryByID(accessoryId);
        if (UIFE.instance != null)
        {
            UIFE.instance.UpdateLockIcon();
            UIFE.instance.ConfirmAccessoryLoading.Hide();
        }
    }

	private void RegisterEnvironmentPurchase(string productId)
	{
		// Only the two destination items set a level, and RegisterPurchase calls this for nothing
		// else.
		STORE_ITEM item = GetStoreEnumFromStringId(productId);
		LoadManager.ENVIRONMENT unlockedLevel = LoadManager.ENVIRONMENT.NONE;
		if (item == STORE_ITEM.DestinationEuropeNetherlands)
		{
			unlockedLevel = LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS;
		}
		else if (item == STORE_ITEM.DestinationSEAsia)
		{
			unlockedLevel = LoadManager.ENVIRONMENT.SE_ASIA;
		}
		string unlockedLevelName = unlockedLevel.ToString();

		SaveLoadManager.instance.UnlockLevel(unlockedLevelName);

		// The mission event carries no source object, unlike StatsManager's calls.
		MissionEventDispatcher.instance.OnPurchaseLevel(null, unlockedLevelName);

		UIFE fe = UIFE.instance;
		if (fe != null)
		{
			fe.UpdateEnvironmentLockIcons();
			fe.UpdateShopDestinationPriceLabels();
			fe.UpdateUnlockedDestination(unlockedLevel);
			fe.ConfirmDestination_Loading.Hide();
			fe.Hide_ConfirmLevelPurchase();
		}
	}
    
    /// <summary>
    /// This class is not a MonoBehaviour, so a MonoBehaviour's StartCoroutine must drive this;
    /// after 2 seconds it registers only in the Windows or macOS editor.
    /// </summary>
    public IEnumerator DebugRegisterPurchase(STORE_ITEM storeItem)
    {
        yield return new WaitForSeconds(2.0f);
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            RegisterPurchase(GetStringIdFromEnum(storeItem));
        }
    }
    
    /// <summary>
    /// Filled by itemDataRequestFinishedEvent; until then the Amazon getters return their defaults.
    /// </summary>
    private static List<AmazonItem> amazonAvailableItems = null;
    public static string amazonUserId = string.Empty;
    /// <summary>
    /// Time.time of the last accepted Amazon purchase, used to drop repeats within half a second.
    /// </summary>
    private static float amazonLastPurchaseTime = 0;
    
    public void AmazonInitiateItemDataRequest()
    {
        List<string> amazonItems = new List<string>();
        for (int i = 0, j = _productIDs.Length; i < j; i++)
        {
            amazonItems.Add(_productIDs[i]);
        }
        // Requests data for every product; the answer arrives through
        // itemDataRequestFinishedEvent.
        AmazonIAP.initiateItemDataRequest(amazonItems.ToArray());
    }
    
    void purchaseFailedEvent( string reason )
    {
    }
    
    
    void purchaseSuccessfulEvent( AmazonReceipt receipt )
    {
        // Accepts a success only if at least 0.5 s have passed since the last accepted one: with
        // the last at 10.0, a success at 10.3 is dropped and one at 10.6 is registered.
        if (amazonLastPurchaseTime + .5f <= Time.time)
        {
            RegisterPurchase(receipt.sku);
            amazonLastPurchaseTime = Time.time;
            // The receipt's SKU and token are joined by a newline for the in-app purchase report.
            string inAppPurchaseData = receipt.sku + "\n" + receipt.token;
            GameEngine.instance.ChartboostInAppPurchase(inAppPurchaseData);
        }
    }
    
    
    void onSdkAvailableEvent( bool isTestMode )
    {
    }
    
    
    void purchaseUpdatesRequestSuccessfulEvent( List<string> revokedSkus, List<AmazonReceipt> receipts )
    {
        // Each receipt goes through RegisterPurchase, whose unlocked check skips products already
        // held.
        foreach (AmazonReceipt receipt in receipts)
        {
            RegisterPurchase(receipt.sku);
        }
    }
    
    
    void itemDataRequestFailedEvent()
    {
    }
    
    
    void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems )
    {
        if (amazonAvailableItems == null)
        {
            amazonAvailableItems = new List<AmazonItem>();
        }
        // The list from the event replaces any earlier cache.
        amazonAvailableItems = availableItems;
    }
    
    void onGetUserIdResponseEvent( string userId )
    {
        amazonUserId = userId;
    }
    
    private static string GetAmazonPrice(string sku, string defaultPrice)
    {
        string result = defaultPrice;
        if (amazonAvailableItems != null)
        {
            for (int i = 0; i < amazonAvailableItems.Count; i++)
            {
                // Exact, case-sensitive match against the ID from GetStringIdFromEnum, which is
                // lowercased off iPhone.
                if (amazonAvailableItems[i].sku == sku)
                {
                    // A dollar sign is prefixed to the price string from Amazon.
                    return "$" + amazonAvailableItems[i].price;
                }
            }
        }
        return result;
    }
    
    private static string GetAmazonTitle(string sku, string defaultTitle)
    {
        string result = defaultTitle;
        if (amazonAvailableItems != null)
        {
            for (int i = 0; i < amazonAvailableItems.Count; i++)
            {
                if (amazonAvailableItems[i].sku == sku)
                {
                    return amazonAvailableItems[i].title;
                }
            }
        }
        return result;
    }
    
    private static string GetAmazonDescription(string sku, string defaultDescription)
    {
        string result = defaultDescription;
        if (amazonAvailableItems != null)
        {
            for (int i = 0; i < amazonAvailableItems.Count; i++)
            {
                if (amazonAvailableItems[i].sku == sku)
                {
                    return amazonAvailableItems[i].description;
                }
            }
        }
        return result;
    }
    
    public void OnEnable()
    {
        // Subscriptions happen only on Amazon builds, and OnDisable removes the same set under the
        // same check.
        if (Amazon.IsAmazon())
        {
            AmazonIAPManager.purchaseFailedEvent += purchaseFailedEvent;
            AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
            AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
            AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
        }
    }


    public void OnDisable()
    {
        if (Amazon.IsAmazon())
        {  
            AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
            AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
            AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
            AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
        }
    }
}
