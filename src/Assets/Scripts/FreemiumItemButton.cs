/*
 * Shows an item's lock state from accessoryData, which may hold AccessoryXMLData or BallXMLData.
 * VerifyLockState dispatches on the runtime type and does nothing for any other value.
 */
using UnityEngine;

public class FreemiumItemButton : HoopsUI
{
	/// <summary>
	/// N0 adds group separators and no decimals, so 1234 prints as 1,234 in cultures that group
	/// with commas.
	/// </summary>
	private static string FRIENDS_CONNECTED_TEXT = "{0:N0} of {1:N0} friends connected.";

	private object _accessoryData;

	private GameObject _lockIcon;

	private UILabel _owned_title;

	public object accessoryData
	{
		get
		{
			return _accessoryData;
		}
		set
		{
			_accessoryData = value;
		}
	}

	private void Awake()
	{
		_lockIcon = base.transform.Find("Lock").gameObject;
		_owned_title = base.transform.Find("Owned_Title").GetComponent<UILabel>();
	}

	public void VerifyLockState()
	{
		if (_accessoryData is AccessoryXMLData)
		{
			VerifyLockState(_accessoryData as AccessoryXMLData);
		}
		else if (_accessoryData is BallXMLData)
		{
			VerifyLockState(_accessoryData as BallXMLData);
		}
	}

	private void VerifyLockState(AccessoryXMLData data)
	{
		// There are three outcomes. An unlocked item hides the lock and reads Unlocked; enough
		// installed friends shows the lock with Redeem; otherwise the label shows progress, e.g. 3
		// and 10 give "3 of 10 friends connected."
		if (!data.isLocked || GameTuningCommon.instance.unlockAll)
		{
			_lockIcon.SetActive(false);
			_owned_title.text = "Unlocked";
		}
		else if (GameEngine.FacebookNumFriendsInstalled >= data.friendRequirement || GameTuningCommon.instance.unlockAll)
		{
			_lockIcon.SetActive(true);
			_owned_title.text = "Redeem";
		}
		else
		{
			_lockIcon.SetActive(true);
			_owned_title.text = string.Format(FRIENDS_CONNECTED_TEXT, GameEngine.FacebookNumFriendsInstalled, data.friendRequirement);
		}
	}

	private void VerifyLockState(BallXMLData data)
	{
		// Same three outcomes as the accessory overload, applied to ball data.
		if (!data.isLocked || GameTuningCommon.instance.unlockAll)
		{
			_lockIcon.SetActive(false);
			_owned_title.text = "Unlocked";
		}
		else if (GameEngine.FacebookNumFriendsInstalled >= data.friendRequirement || GameTuningCommon.instance.unlockAll)
		{
			_lockIcon.SetActive(true);
			_owned_title.text = "Redeem";
		}
		else
		{
			_lockIcon.SetActive(true);
			_owned_title.text = string.Format(FRIENDS_CONNECTED_TEXT, GameEngine.FacebookNumFriendsInstalled, data.friendRequirement);
		}
	}
}
