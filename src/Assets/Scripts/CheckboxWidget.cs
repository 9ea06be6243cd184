/*
 * Keeps one of two powerup options in a PlayerPrefs flag. The first Toggle call only loads the
 * saved value, clicking the UIToggle when it is on; each later call flips _toggle, plays a sound
 * and saves 1 or 0.
 */
using UnityEngine;

public class CheckboxWidget : MonoBehaviour
{
	public enum TOGGLE
	{
		AUTO_REFILL_POWERUPS,
		SHUFFLE_POWERUPS
	}

	public CheckboxWidget.TOGGLE Type;

	[System.NonSerialized]
	public BoxCollider ButtonCollider;

	private bool _toggle;

	private bool _toggleInitialized;

	private UIToggle _uiToggle;

	/// <summary>
	/// Acts only when the requested state differs from _toggle, and then sends OnClick to this
	/// object's components rather than writing _toggle directly.
	/// </summary>
	public void SetToggle(bool toggle)
	{
		if (_toggle != toggle)
		{
			if (_uiToggle == null)
			{
				_uiToggle = GetComponent<UIToggle>();
			}
			_uiToggle.SendMessage("OnClick");
		}
	}

	public void Toggle()
	{
		if (_toggleInitialized)
		{
			_toggle = !_toggle;
			HandleToggle();
		}
		else
		{
			_toggleInitialized = true;
			if (Type == CheckboxWidget.TOGGLE.AUTO_REFILL_POWERUPS)
			{
				// A missing key counts as on here, while the shuffle branch below reads a missing
				// key as 0 and stays off.
				if (!PlayerPrefs.HasKey("PowerupAutoRefill") || PlayerPrefs.GetInt("PowerupAutoRefill") == 1)
				{
					SetToggle(true);
				}
			}
			else if (Type == CheckboxWidget.TOGGLE.SHUFFLE_POWERUPS && PlayerPrefs.GetInt("PowerupShuffleFill") == 1)
			{
				SetToggle(true);
			}
		}
	}

	private void HandleToggle()
	{
		if (GameStateManager.instance.gameState != 0)
		{
			if (_toggle)
			{
				SFXManager.instance.Toggle1();
			}
			else
			{
				SFXManager.instance.Toggle0();
			}
		}
		switch (Type)
		{
			case CheckboxWidget.TOGGLE.AUTO_REFILL_POWERUPS:
				PlayerPrefs.SetInt("PowerupAutoRefill", (!_toggle) ? 0 : 1);
				break;
			case CheckboxWidget.TOGGLE.SHUFFLE_POWERUPS:
				PlayerPrefs.SetInt("PowerupShuffleFill", (!_toggle) ? 0 : 1);
				break;
		}
	}
}
