using UnityEngine;

/// <summary>
/// One of UIPowerup's three equip slots (the menu slots and their HUD mirrors): the equipped power-up,
/// NONE when empty, LOCKED while the slot is locked. Children: "Icon" sprite, "Lock" icon.
/// </summary>
public class PowerupSlotWidget : MonoBehaviour
{
	int _slotIndex;
	UIPowerup.POWERUP _powerup = UIPowerup.POWERUP.NONE;

	UISprite _icon;
	GameObject _lockIcon;

	public UIPowerup.POWERUP powerup { get { return _powerup; } }

	public void Initialize(int slotIndex)
	{
		_slotIndex = slotIndex;
		_icon = transform.Find("Icon").GetComponent<UISprite>();
		_lockIcon = transform.Find("Lock").gameObject;

		_powerup = EmptyState();
		SetSlotIcon(_powerup);
	}

	public void Show()	{ gameObject.SetActive(true);	}
	public void Hide()	{ gameObject.SetActive(false);	}

	public void Equip(UIPowerup.POWERUP powerup)	{ SetPowerup(powerup);						}
	public void Unequip()							{ SetPowerup(EmptyState());					}
	public void Locked()							{ SetPowerup(UIPowerup.POWERUP.LOCKED);		}
	public void Unlock()							{ SetPowerup(UIPowerup.POWERUP.NONE);		}
	public void OnRestart()							{ Unequip();								}

	// used in a round: the slot empties (UIPowerup has already cleared its record)
	public void Activate()
	{
		_powerup = UIPowerup.POWERUP.NONE;
		SetSlotIcon(_powerup);
	}

	public void SetSlotIcon(UIPowerup.POWERUP powerup)
	{
		bool equipped = powerup > UIPowerup.POWERUP.NONE;
		_icon.gameObject.SetActive(equipped);
		if (equipped) {
			_icon.spriteName = powerup.ToString();
		}
		_lockIcon.SetActive(powerup == UIPowerup.POWERUP.LOCKED);
	}

	// UIPowerup records the slot's power-up (BallManager makes the round's power-up balls from it) and sets the icons of the slot and its mirror
	void SetPowerup(UIPowerup.POWERUP powerup)
	{
		_powerup = powerup;
		UIPowerup.instance.SetSlotIcon(_slotIndex, powerup);
	}

	// an empty slot stays locked until the economy unlocks it
	UIPowerup.POWERUP EmptyState()
	{
		PowerupEconomy.PowerupSlotVO slot = PowerupEconomy.instance.GetPowerupSlotDataFromIndexID(_slotIndex);
		return slot.locked ? UIPowerup.POWERUP.LOCKED : UIPowerup.POWERUP.NONE;
	}
}
