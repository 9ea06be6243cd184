// Job 5: power-ups. The screen before a round (UIPowerup, PowerupEconomy, GameData/powerups.xml): equip into the three
// slots, pay from stock or with GP, unlock with GP, not enough GP, the infinite power-ups option; each used in a round.
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerupTests
{
	const string Menus = "2D Foreground/Anchor/PowerupOverlay/Menus/";
	/// <summary>
	/// The store product id of the infinite power-ups item, used to complete its purchase.
	/// </summary>
	const string InfinitePowerups = "com.oblerix.allstarbasketball.infinite_powerups";

	// A returning player (privacy and tutorial prompts answered) whose online settings opened Three Shots for an event
	// (OnlineEventType 3): Application.genuine is false, so no mode is unlocked otherwise. Play, then the mode's Continue.
	static UIPowerup OpenPowerupScreen()
	{
		// The prefs are written after Reset and before Boot.Start, so the boot reads them.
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

	// The Three Baskets round under way restarted from the pause menu after the player bought infinite power-ups (the
	// test's own purchase): the power-up screen before the new round puts `powerup` in the first slot.
	static UIPowerup RestartWith(string powerup)
	{
		// Bought before the pause, so the screen before the restarted round equips any power-up
		// free, locked or not.
		StoreKit.CompletePurchaseForTest(InfinitePowerups);
		Round.UI.OnPause();
		Round.UI.PlayAgain();
		Round.UI.OnRestart();	// "are you sure": yes
		Engine.RunSeconds(3f);
		UIPowerup ui = UIPowerup.instance;
		// The handler is found by name, so each row's power-up name must match a UIPowerup
		// OnClick_ method.
		ui.SendMessage("OnClick_" + powerup);
		ui.OnClick_Continue();
		Engine.RunSeconds(3.5f);	// the countdown
		return ui;
	}

	// The first slot pressed in the round; the player's charge animation plays out.
	static void UseFirstSlot(UIPowerup ui)
	{
		ui.OnPress_Powerup00();
		ui.OnRelease_Powerup();
		Engine.RunSeconds(1.5f);
	}

	/// <summary>
	/// Any AudioSource on the SFX manager counts; a source with no clip is skipped.
	/// </summary>
	static bool Playing(string clip) { return SFXManager.instance.GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name == clip); }
	static string Counter { get { return Round.Hud("Anchor_TopLeft/Grid/01_Counter/Label"); } }

	static UIPowerup.POWERUP[] Slots { get { return UIPowerup.instance.powerupSlots; } }
	static long Gp { get { return SaveLoadManager.instance.currency; } }
	static long Uses(UIPowerup.POWERUP p) { return SaveLoadManager.instance.GetPowerupUses(p); }
	static bool Shown(string menu) { return UIPowerup.instance.transform.Find(Menus + menu).gameObject.activeInHierarchy; }
	static string Quantity(string tile) { return UIPowerup.instance.transform.Find("2D Foreground/Anchor/ScrollPanel_Powerup/Grid/" + tile + "/Quantity").GetComponent<UILabel>().text; }
	static string GpShown { get { return UIFE.instance.transform.Find("2D Foreground/Anchor/OverlayPanel/Common/Anchor_Top/GP_Display/Value").GetComponent<UILabel>().text; } }

	static UIToggle Checkbox(string name) { return UIPowerup.instance.transform.Find("2D Foreground/Anchor/Powerup/Screen/" + name).GetComponent<UIToggle>(); }

	// Each hoop's ice, under its rim (the hoop prefabs' FreezeHoopEffect material).
	static Renderer[] Ices()
	{
		Transform hoops = HoopsManager.instance.transform;
		// Every child of HoopsManager is taken to be a hoop with this rim path.
		return Enumerable.Range(0, hoops.childCount).Select(i => hoops.GetChild(i)
			.Find("pro_goal_hoop_breakaway_rim/rim_root/rim_breakaway_hinge/rim_scale_root/ScalableObjects/FreezeIce").GetComponentInChildren<Renderer>()).ToArray();
	}

	// The job: choose two power-ups with GP, continue to the destination, play, use one in the round.
	[Fact]
	public void TheScreenEquipsPowerupsForGPAndTheRoundUsesThem()
	{
		UIPowerup ui = OpenPowerupScreen();
		Assert.Equal(UIFE.SCREEN.POWERUPS, UIFE.currentScreen);
		Transform grid = ui.transform.Find("2D Foreground/Anchor/ScrollPanel_Powerup/Grid");
		Assert.True(grid.gameObject.activeInHierarchy);
		Assert.True(grid.Find("03_FreezeTime").gameObject.activeSelf);
		Assert.False(grid.Find("05_ExtraBall").gameObject.activeSelf);	// not in a 60-second game

		ui.OnClick_HoopSize();
		ui.OnClick_Magnet();
		Assert.Equal(new[] { UIPowerup.POWERUP.HOOP_SIZE, UIPowerup.POWERUP.MAGNET, UIPowerup.POWERUP.NONE }, Slots);
		Assert.Equal("425 GP", GpShown);	// 25 + 50, paid on Continue
		// The player starts with 500 GP; the 425 shown above is only a preview until Continue.
		Assert.Equal(500, Gp);

		ui.OnClick_Continue();
		Engine.RunSeconds(2f);	// the destination pin drops
		Assert.Equal(425, Gp);
		// The bought use waits in stock until the round spends it, and it is 0 once used below.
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
		Assert.Null(GameObject.Find("TutorialAssets"));
		Engine.RunSeconds(10f);
		Assert.False(HoopsManager.instance.IsHoopLarge());	// for 10 s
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

		// Both Freeze Times come from the three in stock. The Magnet after Hoop Size finds all
		// three slots full.
		ui.OnClick_FreezeTime();
		ui.OnClick_FreezeTime();
		ui.OnClick_HoopSize();
		ui.OnClick_Magnet();
		Assert.Equal(new[] { UIPowerup.POWERUP.FREEZE_TIME, UIPowerup.POWERUP.FREEZE_TIME, UIPowerup.POWERUP.HOOP_SIZE }, Slots);
		Assert.Equal("1", Quantity("03_FreezeTime"));
		// 500 - 250 unlock - 25 Hoop Size = 225; the Freeze Times cost no GP.
		Assert.Equal("225 GP", GpShown);

		ui.OnPress_Powerup01();
		// Pressing slot 1 returns its Freeze Time to stock: 1 → 2.
		Assert.Equal("2", Quantity("03_FreezeTime"));
		ui.OnPress_Powerup02();
		// Pressing slot 2 refunds Hoop Size: 225 + 25 = 250.
		Assert.Equal("250 GP", GpShown);
		// Emptied slots are not closed up: slot 0 keeps its Freeze Time.
		Assert.Equal(new[] { UIPowerup.POWERUP.FREEZE_TIME, UIPowerup.POWERUP.NONE, UIPowerup.POWERUP.NONE }, Slots);

		ui.OnClick_Magnet();
		ui.OnClick_Continue();
		// 250 - 50 for the Magnet, charged on Continue.
		Assert.Equal(200, Gp);
		Assert.Equal(3, Uses(UIPowerup.POWERUP.FREEZE_TIME));	// stock is spent when used in the round
		Assert.Equal(1, Uses(UIPowerup.POWERUP.MAGNET));
		Assert.Empty(Engine.Exceptions);
	}

	// Unlocking takes the unlock price and gives three uses, recorded by SaveLoadManager; without the GP the notice shows instead,
	// for an unlock (then back to its offer) and for a choice; from the notice the gold shop opens.
	[Fact]
	public void UnlockWithGPAndTheNotEnoughGPPaths()
	{
		UIPowerup ui = OpenPowerupScreen();
		ui.OnClick_PlasmaB();
		Assert.True(Shown("ConfirmPowerupUnlock"));
		// The unlock price equals the starting 500 GP, so unlocking leaves 0.
		Assert.Equal("500 GP", ui.ConfirmUnlockPointCost.text);
		ui.OnClick_ConfirmPowerupUnlockUseCurrency();
		Assert.Equal(0, Gp);
		Assert.False(SaveLoadManager.instance.PowerupLocked(UIPowerup.POWERUP.PLASMA_B));
		Assert.Equal(3, Uses(UIPowerup.POWERUP.PLASMA_B));
		Assert.False(Shown("ConfirmPowerupUnlock"));

		ui.OnClick_CurrencyBall();
		// With 0 GP the unlock is refused and the Currency Ball stays locked.
		ui.OnClick_ConfirmPowerupUnlockUseCurrency();
		Assert.True(Shown("NotEnoughGP"));
		Assert.False(Shown("ConfirmPowerupUnlock"));
		Assert.True(PowerupEconomy.instance.GetPowerupDataFromEnum(UIPowerup.POWERUP.CURRENCY_BALL).locked);
		// Closing the notice goes back to the offer it came from.
		ui.OnClick_CloseNotEnoughGP_Powerup();
		Assert.False(Shown("NotEnoughGP"));
		Assert.True(Shown("ConfirmPowerupUnlock"));
		ui.OnClick_ConfirmPowerupUnlockClose();

		// A choice made with 0 GP leaves the slot empty and shows the notice.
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
		StoreKit.CompletePurchaseForTest(InfinitePowerups);
		// Read with no frames run, so completing the purchase sets the key at once.
		Assert.Equal(1, PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey));
		ui.Hide_PremiumInfinitePowerups();

		ui.OnClick_SmokeBall();
		ui.OnClick_PlasmaB();
		ui.OnClick_HoopSize();
		Assert.Equal(new[] { UIPowerup.POWERUP.SMOKE_BALL, UIPowerup.POWERUP.PLASMA_B, UIPowerup.POWERUP.HOOP_SIZE }, Slots);
		// Still 500: nothing was charged, for locked and unlocked power-ups alike.
		Assert.Equal("500 GP", GpShown);
		ui.OnPress_Powerup02();
		// Pressing the slot gave no Hoop Size use back.
		Assert.Equal(0, Uses(UIPowerup.POWERUP.HOOP_SIZE));
		ui.OnClick_Continue();
		Assert.Equal(500, Gp);
		Assert.Empty(Engine.Exceptions);
	}

	// The screen's two checkboxes (CheckboxWidget on an NGUI toggle): auto-refill starts on and shuffle off, a click flips
	// each, and after a restart each toggle starts from its kept setting. Nothing in the game reads the two settings.
	[Fact]
	public void AutoRefillStartsOnShuffleOffAndEachClickIsKept()
	{
		OpenPowerupScreen();
		// The defaults, before any click.
		Assert.Equal(1, PlayerPrefs.GetInt("PowerupAutoRefill"));
		Assert.Equal(0, PlayerPrefs.GetInt("PowerupShuffleFill"));
		Checkbox("AutoRefill").SendMessage("OnClick");
		Checkbox("Shuffle").SendMessage("OnClick");
		Assert.Equal(0, PlayerPrefs.GetInt("PowerupAutoRefill"));
		Assert.Equal(1, PlayerPrefs.GetInt("PowerupShuffleFill"));

		// Reset's new folder is swapped for the first run's, so the second boot reads the clicked
		// settings.
		string folder = Application.persistentDataPath;
		Play.Reset();
		Application.persistentDataPath = folder;
		Boot.Start();
		Engine.RunSeconds(3f);
		// The reopened screen's toggles start from the kept values.
		Assert.False(Checkbox("AutoRefill").value);
		Assert.True(Checkbox("Shuffle").value);
		Assert.Equal(0, PlayerPrefs.GetInt("PowerupAutoRefill"));
		Assert.Equal(1, PlayerPrefs.GetInt("PowerupShuffleFill"));
		Assert.Empty(Engine.Exceptions);
	}

	// The first swipe of a round with each power-up ball against the same swipe with a regular ball: what its basket
	// scores and earns (a regular one 2 points, 5 GP); Magnet pulls in, and the large hoop catches, a swipe that misses
	// the regular hoop; the plasma and smoke balls' sound loops while they are in play.
	[Theory]
	[InlineData("CurrencyBall", 0f, 2, 2, 30, null)]
	[InlineData("PlasmaA", 0f, 2, 4, 10, "plasmaALoop")]
	[InlineData("PlasmaB", 0f, 2, 6, 15, "plasmaBLoop")]
	[InlineData("MultiBall", 0f, 2, 6, 15, null)]	// three balls, each in
	[InlineData("SmokeBall", 0f, 2, 2, 5, "smokeBallLoop")]
	[InlineData("Magnet", 50f, 0, 2, 5, null)]
	[InlineData("HoopSize", 25f, 0, 2, 5, null)]
	public void EachPowerupBallScoresItsWay(string powerup, float dx, int regularPoints, int points, int gp, string loop)
	{
		Round.Start(LoadManager.GAME_MODE.THREE_BASKETS, GameTypeWidget.GAME_TYPE.BALL_20);
		// With dx set, the regular ball misses and scores 0; the Magnet and Hoop Size rows rely on
		// that.
		Round.Shoot(dx, Round.Make, 3f);
		Assert.Equal(regularPoints, Round.Score);

		// A new round, so Score and the GP earned count only the power-up shot.
		UIPowerup ui = RestartWith(powerup);
		UseFirstSlot(ui);
		// A row without a loop checks no sound.
		Assert.True(loop == null || Playing(loop));
		Round.Shoot(dx, Round.Make, 3f);
		Assert.Equal(points, Round.Score);
		// GP earned in the round (StatsManager), not SaveLoadManager's balance.
		Assert.Equal(gp, StatsManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}

	// Extra Ball adds its three balls to a ball-based round at once.
	[Fact]
	public void ExtraBallAddsThreeBalls()
	{
		Round.Start(LoadManager.GAME_MODE.THREE_BASKETS, GameTypeWidget.GAME_TYPE.BALL_20);
		UIPowerup ui = RestartWith("ExtraBall");
		// The 20 balls of BALL_20, before the power-up is used.
		Assert.Equal("20", Counter);
		UseFirstSlot(ui);
		// 20 + 3.
		Assert.Equal("23", Counter);
		Assert.Empty(Engine.Exceptions);
	}

	// A Freeze Time basket stops the clock for five seconds under its hoop's ice (FreezeHoopEffect), which then shatters.
	[Fact]
	public void FreezeTimeStopsTheClockUnderTheHoopsIce()
	{
		Round.Start(LoadManager.GAME_MODE.THREE_BASKETS, GameTypeWidget.GAME_TYPE.TIME_060);
		UIPowerup ui = RestartWith("FreezeTime");
		UseFirstSlot(ui);
		Round.Shoot(Round.Make);
		// Only the hoop the basket went through is iced.
		Assert.Equal(1, Ices().Count(r => r.enabled));
		string clock = Counter;
		Engine.RunSeconds(2f);
		// Two seconds into the five-second freeze, the clock has not moved.
		Assert.Equal(clock, Counter);

		// Well past the five seconds: the ice is gone and the clock runs again.
		Engine.RunSeconds(4f);
		Assert.Equal(0, Ices().Count(r => r.enabled));
		Assert.NotEqual(clock, Counter);
		Assert.Empty(Engine.Exceptions);
	}
}
