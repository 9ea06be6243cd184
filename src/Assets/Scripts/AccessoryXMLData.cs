using UnityEngine;

/// <summary>
/// Accessory XML data.
/// Data associated with our hand, head, or other body accessories
/// that we're looking to customize the look of player.
/// </summary>
public class AccessoryXMLData
{
	public string id;
	
	public string bundleID = string.Empty;
	
	/// <summary>
	/// The price.
	/// </summary>
	public int price;
	
	public int friendRequirement;
	
	/// <summary>
	/// This is the priec for store kit items we will display.
	/// </summary>
	public string storePrice = string.Empty;
	public string accessoryName = string.Empty;
	
	public string bundleName = string.Empty;
	public string description = string.Empty;
	
	public StoreKitAppSpecific.STORE_ITEM storeID = StoreKitAppSpecific.STORE_ITEM.None;
	
	/// <summary>
	/// Starts locked until the setter has synced with the save data.
	/// </summary>
	bool _isLocked = true;
	public bool isLocked
	{
		// The cached flag is read back from SaveLoadManager after the write, so it follows the
		// saved record rather than the value passed in.
		set {
			SaveLoadManager inst = SaveLoadManager.instance;
			if ( value )
			{
				inst.LockAccessory( id );
			}
			else
			{
				inst.UnlockAccessory( id );
			}
			
			_isLocked = !inst.UnlockedAccessory( id );
		}
		get {
			// Check if we've met our purchase requirement for unlocking this accessory
			bool purchaseRequirementMet = AccessoryCustomizer.PurchaseRequirementMet( this );
			// Check local store if we've unlocked or if we've met our requirement
			bool isLockedFromStore = _isLocked && !purchaseRequirementMet && 
						!SaveLoadManager.instance.UnlockedAccessory( id );
			return isLockedFromStore;
		}
	}
	
	public bool isValidPurchase
	{
		get {
			// A negative price never counts as a valid purchase.
			return isLocked && price >= 0;
		}
	}
	
	public override string ToString ()
	{
		return "AccessoryXMLData -> id: " + id + " bundleID: " + bundleID + " price: " + price + 
			" isLocked: " + _isLocked + " storeID: " + storeID.ToString() + " storePrice: " + storePrice +
			" accessoryName: " + accessoryName + " bundleName: " + bundleName;
	}
}
