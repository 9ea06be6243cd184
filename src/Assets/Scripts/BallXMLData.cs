using UnityEngine;

/// <summary>
/// Ball XML data.
/// Data associated for a different type of ball
/// that we can change in game.
/// </summary>
public class BallXMLData
{
	public string id = string.Empty;
	
	public string bundleID = string.Empty;
	
	/// <summary>
	/// The price of the ball in coins.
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
	
	public string prefabPath = string.Empty;
	
	public StoreKitAppSpecific.STORE_ITEM storeID = StoreKitAppSpecific.STORE_ITEM.None;
	
	/// <summary>
	/// Starts false, so a ball reads unlocked until the setter has run.
	/// </summary>
	bool _isLocked;
	public bool isLocked
	{
		set {
			SaveLoadManager inst = SaveLoadManager.instance;
			if ( value )
			{
				inst.LockBall( id );
			}
			else
			{
				inst.UnlockBall( id );
			}
			
			_isLocked = !inst.UnlockedBall( id );
		}
		// Unlike accessories, the save data is not checked again here; only the cached flag and
		// the purchase requirement count.
		get {
			// Check if we've met our purchase requirement for unlocking this ball
			bool purchaseRequirementMet = AccessoryCustomizer.PurchaseRequirementMet( this );
			bool isLockedFromStore = _isLocked && !purchaseRequirementMet;
			return isLockedFromStore;
		}
	}
	
	public bool moneyPurchaseOnly
	{
		get {
			// Only exactly -1 marks a money-only ball; other negative prices do not.
			return price == -1;
		}
	}
	
	public override string ToString ()
	{
		// isLocked calls the getter, so this also evaluates the purchase requirement.
		return "Ball -> id: " + id + " isLocked: " + isLocked + " storeID: " + storeID + " price: " + price +
			" storePrice: " + storePrice;
	}
}
