// Job 5: power-ups. The screen before a round (UIPowerup, PowerupEconomy, GameData/powerups.xml): equip into the three
// slots, pay from stock or with GP, unlock with GP, not enough GP, the infinite power-ups option; each used in a round.
using System;
using UnityEngine;
using Xunit;

public class PowerupTests
{
	const string Menus = "2D Foreground/Anchor/PowerupOverlay/Menus/";

	// A returning player (privacy and tutorial prompts answered) whose online settings opened Three Shots for an event
	// (OnlineEventType 3): Application.genuine is false, so no mode is unlocked otherwise. Play, then the mode's Continue.
	static UIPowerup OpenPowerupScreen()
	{
		Play.Reset();
		PlayerPrefs.SetInt("ConfirmedPrivacyPolicy", 1);
		PlayerPrefs.SetInt("ShowTutorial", 1);
		PlayerPrefs.SetInt("OnlineEventType", 3);
		PlayerPrefs.SetString("OnlineEventValue", "THREE_SHOTS");
		Boot.Start();
		Engine.RunSeconds(3f);
		UIFE.instance.OnClick_Play();
		Engine.RunSeconds(1f);
		UIFE.instance.OnClick_GameModeContinue();
		Engine.RunFrames(2);
		return UIPowerup.instance;
	}

	static UIPowerup.POWERUP[] Slots { get { return UIPowerup.instance.powerupSlots; } }
	static long Gp { get { return SaveLoadManager.instance.currency; } }
	static long Uses(UIPowerup.POWERUP p) { return SaveLoadManager.instance.GetPowerupUses(p); }
	static bool Shown(string menu) { return UIPowerup.instance.transform.Find(Menus + menu).gameObject.activeInHierarchy; }
	static string Quantity(string tile) { return UIPowerup.instance.transform.Find("2D Foreground/Anchor/ScrollPanel_Powerup/Grid/" + tile + "/Quantity").GetComponent<UILabel>().text; }
	static string GpShown { get { return UIFE.instance.transform.Find("2D Foreground/Anchor/OverlayPanel/Common/Anchor_Top/GP_Display/Value").GetComponent<UILabel>().text; } }

	// The job: choose two power-ups with GP, continue to the destination, play, use one in the round.
	[Fact]
	public void TheScreenEquipsPowerupsForGPAndTheRoundUsesThem()
	{
		UIPowerup ui = OpenPowerupScreen();
		Assert.Equal(UIFE.SCREEN.POWERUPS, UIFE.currentScreen);
		Assert.True(ui.transform.Find("2D Foreground/Anchor/ScrollPanel_Powerup").gameObject.activeInHierarchy);

		ui.OnClick_HoopSize();
		ui.OnClick_Magnet();
		Assert.Equal(new[] { UIPowerup.POWERUP.HOOP_SIZE, UIPowerup.POWERUP.MAGNET, UIPowerup.POWERUP.NONE }, Slots);
		Assert.Equal("425 GP", GpShown);	// 25 + 50, paid on Continue
		Assert.Equal(500, Gp);

		ui.OnClick_Continue();
		Engine.RunSeconds(2f);	// the destination pin drops
		Assert.Equal(425, Gp);
		Assert.Equal(1, Uses(UIPowerup.POWERUP.HOOP_SIZE));
		Assert.Equal(UIFE.SCREEN.STAGE_SELECT, UIFE.currentScreen);

		UIFE.instance.OnClick_DestinationGo();
		Engine.RunSeconds(10f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME, GameStateManager.instance.gameState);
		ui.OnPress_Powerup00();
		ui.OnRelease_Powerup();
		Assert.Equal(Basketball.BALL_TYPE.HOOP_SIZE, ui.powerUpBall);
		Engine.RunSeconds(1f);
		Assert.True(HoopsManager.instance.IsHoopLarge());
		Assert.Equal(0, Uses(UIPowerup.POWERUP.HOOP_SIZE));
		Assert.Equal(UIPowerup.POWERUP.NONE, Slots[0]);
		Assert.Empty(Engine.Exceptions);
	}

	// Stock is taken before GP; a fourth choice finds no slot; pressing a filled slot gives back its stock or its price.
	[Fact]
	public void SlotsTakeStockFirstThenGPAndPressingASlotGivesItBack()
	{
		UIPowerup ui = OpenPowerupScreen();
		ui.OnClick_FreezeTime();
		ui.OnClick_ConfirmPowerupUnlockUseCurrency();	// 250 GP: three uses
		Assert.Equal("3", Quantity("03_FreezeTime"));

		ui.OnClick_FreezeTime();
		ui.OnClick_FreezeTime();
		ui.OnClick_HoopSize();
		ui.OnClick_Magnet();
		Assert.Equal(new[] { UIPowerup.POWERUP.FREEZE_TIME, UIPowerup.POWERUP.FREEZE_TIME, UIPowerup.POWERUP.HOOP_SIZE }, Slots);
		Assert.Equal("1", Quantity("03_FreezeTime"));
		Assert.Equal("225 GP", GpShown);

		ui.OnPress_Powerup01();
		Assert.Equal("2", Quantity("03_FreezeTime"));
		ui.OnPress_Powerup02();
		Assert.Equal("250 GP", GpShown);
		Assert.Equal(new[] { UIPowerup.POWERUP.FREEZE_TIME, UIPowerup.POWERUP.NONE, UIPowerup.POWERUP.NONE }, Slots);

		ui.OnClick_Magnet();
		ui.OnClick_Continue();
		Assert.Equal(200, Gp);
		Assert.Equal(3, Uses(UIPowerup.POWERUP.FREEZE_TIME));	// stock is spent when used in the round
		Assert.Equal(1, Uses(UIPowerup.POWERUP.MAGNET));
		Assert.Empty(Engine.Exceptions);
	}

	// Unlocking takes the unlock price and gives three uses, kept in the save; without the GP the notice shows instead,
	// for an unlock (then back to its offer) and for a choice; from the notice the gold shop opens.
	[Fact]
	public void UnlockWithGPAndTheNotEnoughGPPaths()
	{
		UIPowerup ui = OpenPowerupScreen();
		ui.OnClick_PlasmaB();
		Assert.True(Shown("ConfirmPowerupUnlock"));
		Assert.Equal("500 GP", ui.ConfirmUnlockPointCost.text);
		ui.OnClick_ConfirmPowerupUnlockUseCurrency();
		Assert.Equal(0, Gp);
		Assert.False(SaveLoadManager.instance.PowerupLocked(UIPowerup.POWERUP.PLASMA_B));
		Assert.Equal(3, Uses(UIPowerup.POWERUP.PLASMA_B));
		Assert.False(Shown("ConfirmPowerupUnlock"));

		ui.OnClick_CurrencyBall();
		ui.OnClick_ConfirmPowerupUnlockUseCurrency();
		Assert.True(Shown("NotEnoughGP"));
		Assert.False(Shown("ConfirmPowerupUnlock"));
		Assert.True(PowerupEconomy.instance.GetPowerupDataFromEnum(UIPowerup.POWERUP.CURRENCY_BALL).locked);
		ui.OnClick_CloseNotEnoughGP_Powerup();
		Assert.False(Shown("NotEnoughGP"));
		Assert.True(Shown("ConfirmPowerupUnlock"));
		ui.OnClick_ConfirmPowerupUnlockClose();

		ui.OnClick_HoopSize();
		Assert.True(Shown("NotEnoughGP"));
		Assert.Equal(UIPowerup.POWERUP.NONE, Slots[0]);
		ui.OnClick_NotEnoughGP_BuyGold();
		Assert.False(Shown("NotEnoughGP"));
		Assert.Equal(UIFE.SCREEN.SHOP_GOLD, UIFE.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	// The Smoke Ball comes only with infinite power-ups: it offers that store item; once bought (the test's own purchase)
	// every power-up equips free, locked or not, and pressing a slot gives nothing back.
	[Fact]
	public void TheInfiniteOptionEquipsAnyPowerupFree()
	{
		UIPowerup ui = OpenPowerupScreen();
		ui.OnClick_SmokeBall();
		Assert.True(Shown("ConfirmInfinitePowerups"));
		ui.OnClick_InfinitePowerupsConfirm();
		Engine.RunSeconds(3f);
		Assert.Equal(0, PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey));	// billing answers unpaid
		StoreKit.CompletePurchaseForTest("com.oblerix.allstarbasketball.infinite_powerups");
		Assert.Equal(1, PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey));
		ui.Hide_PremiumInfinitePowerups();

		ui.OnClick_SmokeBall();
		ui.OnClick_PlasmaB();
		ui.OnClick_HoopSize();
		Assert.Equal(new[] { UIPowerup.POWERUP.SMOKE_BALL, UIPowerup.POWERUP.PLASMA_B, UIPowerup.POWERUP.HOOP_SIZE }, Slots);
		Assert.Equal("500 GP", GpShown);
		ui.OnPress_Powerup02();
		Assert.Equal(0, Uses(UIPowerup.POWERUP.HOOP_SIZE));
		ui.OnClick_Continue();
		Assert.Equal(500, Gp);
		Assert.Empty(Engine.Exceptions);
	}
}
