using UnityEngine;

/// <summary>
/// One power-up tile of UIPowerup's grid: its stock (quantity), GP price, lock icon, and whether it
/// is offered for the game type. Children: "Quantity" and "Price" labels, "Lock" and "Infinite" icons.
/// </summary>
public class PowerupWidget : MonoBehaviour
{
	UIPowerup.POWERUP _powerupType = UIPowerup.POWERUP.NONE;
	long _powerupQuantity;
	bool _infinite;

	UILabel _quantityLabel;
	UILabel _priceLabel;
	GameObject _lockIcon;
	GameObject _infiniteIcon;

	public UIPowerup.POWERUP powerupType { get { return _powerupType; } }

	public long powerupQuantity
	{
		get { return _powerupQuantity; }
		set {
			_powerupQuantity = value;
			_quantityLabel.text = _powerupQuantity.ToString();
		}
	}

	// GP price of one use
	public int Price { get { return PowerupEconomy.instance.GetPowerupDataFromEnum(_powerupType).price; } }

	public void Initialize(UIPowerup.POWERUP powerup)
	{
		_powerupType = powerup;

		Transform t = transform;
		_quantityLabel = t.Find("Quantity").GetComponent<UILabel>();
		_priceLabel = t.Find("Price").GetComponent<UILabel>();
		_lockIcon = t.Find("Lock").gameObject;
		_infiniteIcon = t.Find("Infinite").gameObject;

		_priceLabel.text = Price < 0 ? string.Empty : string.Format("{0:N0}", Price);	// no GP price: infinite power-ups only
		ReEnableQuantity();
		UpdateQuantity();
		UpdateLockIcon();
	}

	// shown only in the game types the power-up is made for
	public void HandleGameType(LoadManager.GAME_TYPE gameType)
	{
		PowerupData data = SaveLoadManager.instance.GetPowerupDataFromType(_powerupType);
		gameObject.SetActive((data.gameTypeAvailability & gameType) != 0);
	}

	// back from the infinite power-ups option: the stock shows again
	public void ReEnableQuantity()
	{
		_infinite = false;
		_quantityLabel.gameObject.SetActive(true);
		_infiniteIcon.SetActive(false);
	}

	public void SetInfinitePowerUp()
	{
		_infinite = true;
		_quantityLabel.gameObject.SetActive(false);
		_infiniteIcon.SetActive(true);
	}

	// the saved stock (UIPowerup then takes off what is equipped)
	public void UpdateQuantity()
	{
		powerupQuantity = SaveLoadManager.instance.GetPowerupUses(_powerupType);
	}

	public void UpdateLockIcon()
	{
		_lockIcon.SetActive(!_infinite && PowerupEconomy.instance.GetPowerupDataFromEnum(_powerupType).locked);
	}
}
