// Job 10: customize the player (character, accessories by body part and side, name, number, team, shooting hand),
// saved per character and used by the next round; choose a ball, locked ones showing their requirement.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CustomizationTests
{
	/// <summary>
	/// Read on every use, so after a restart it gives the instance made by the new boot, not the
	/// first one.
	/// </summary>
	static AccessoryCustomizer Customizer { get { return AccessoryCustomizer.instance; } }

	// a button of the front end, as its wired message sends it
	static void Press(string method)
	{
		UIFE.instance.SendMessage(method);
		// Two frames let the handler, and what it starts, run before the caller looks.
		Engine.RunFrames(2);
	}

	// the on-screen keyboard that an edit button opened: the text typed, then Done (or Cancel)
	static void Type(string text, bool cancel = false)
	{
		TouchScreenKeyboard.current.text = text;
		// One frame with the text in place before Done, so the typed text is read while the
		// keyboard is still open.
		Engine.Frame();
		// Exactly one of done and wasCanceled is true.
		TouchScreenKeyboard.current.done = !cancel;
		TouchScreenKeyboard.current.wasCanceled = cancel;
		Engine.RunFrames(2);
	}

	static bool Shown(string path)
	{
		// activeInHierarchy is false if any parent is off; a wrong path makes Find return null and
		// the test fails there.
		return UIFE.instance.transform.Find("2D Foreground/Anchor/" + path).gameObject.activeInHierarchy;
	}

	[Fact]
	public void ThePlayerIsSavedPerCharacterAndUsedByTheNextRound()
	{
		Play.Start();
		Press("OnClick_Gear");
		Press("Customize_Suit");
		Press("OnClick_Next");								// the next character
		Press("OnClick_Return");
		Press("OnClick_Customize");
		Press("OnClick_EditName");
		Type("Jordan");
		Press("OnClick_EditNumber");
		Type("23");
		Press("OnClick_EditTeam");
		Type("Hoopers");
		Press("OnClick_CustomizeShootingHand");
		Press("OnClick_HandednessLeft");
		Press("OnClick_Return");
		Press("OnClick_Return");
		Press("OnClick_Return");
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);

		SaveLoadManager save = SaveLoadManager.instance;
		// Next on the suit moved to the second character, and the edits went to it alone; the
		// other keeps the defaults.
		Assert.Equal("Female", save.currentCharacter);
		CharacterData female = save.LoadCharacter("Female");
		// Name and team are kept upper case, however they were typed.
		Assert.Equal(new object[] { "JORDAN", "23", "HOOPERS", true }, new object[] { female.playerName, female.playerNumber, female.teamName, female.leftHanded });
		CharacterData male = save.LoadCharacter("Male");
		Assert.Equal(new object[] { "YOUR NAME", false }, new object[] { male.playerName, male.leftHanded });

		// the program starts again on the same save and plays a round
		string data = Application.persistentDataPath;
		// The path is kept across the reset and put back, so the second boot reads the save the
		// first one wrote.
		Play.Reset();
		Application.persistentDataPath = data;
		Boot.Start();
		Engine.RunSeconds(3f);
		Assert.Equal("JORDAN", Customizer.playerName);
		Assert.Equal("JORDAN", Customizer.labelCustomizer.jerseyPlayerNameMat.mainTexture.name);	// on the jersey
		UIFE.instance.GameStartHelper();					// as UIFE.PlayGame starts a round
		LoadManager.instance.LoadGame(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_10);
		Engine.RunSeconds(5f);
		// Single fails unless there is exactly one player in the round.
		PlayerControl player = (PlayerControl)UnityEngine.Object.FindObjectsOfType(typeof(PlayerControl)).Single();
		// The round uses the customized player object itself.
		Assert.Same(Customizer.playerPrefab, player.gameObject);
		Assert.Equal(0f, player.GetComponent<Animator>().GetFloat("Side"));	// shoots left-handed
		Assert.Empty(Engine.Exceptions);
	}

	// the checks on the jersey text: upper case, name and team up to 24 letters, a number of up to 2 digits, Cancel restores
	[Theory]
	[InlineData("OnClick_EditName", "michael jeffrey jordan the goat", false, "MICHAEL JEFFREY JORDAN T")]
	[InlineData("OnClick_EditNumber", "123", false, "12")]
	[InlineData("OnClick_EditNumber", "AB", false, "1")]
	[InlineData("OnClick_EditTeam", "bulls", true, "YOUR TEAM")]
	public void JerseyTextIsCheckedAsTyped(string button, string typed, bool cancel, string expected)
	{
		Play.Start();
		Press("OnClick_Gear");
		Press("OnClick_Customize");
		Press(button);
		Type(typed, cancel);
		// Whether Done or Cancel, the screen stays the edit screen.
		Assert.Equal(UIFE.SCREEN.CUSTOMIZATION_EDIT, UIFE.currentScreen);
		// The typed name, upper-cased and cut at 24, is "MICHAEL JEFFREY JORDAN T". "123" keeps
		// its first two digits. "AB" has no digit, so the number stays "1".
		Assert.Equal(expected, button == "OnClick_EditName" ? Customizer.playerName : button == "OnClick_EditNumber" ? Customizer.playerNumber : Customizer.teamName);
	}

	// Next steps through a piece's materials, then the next piece of the body part; Previous steps back.
	[Fact]
	public void NextStepsThroughMaterialsThenPieces()
	{
		Play.Start();
		Press("OnClick_Gear");
		Press("Customize_HatHead");
		string[] ids = new string[3];
		for (int i = 0; i < ids.Length; i++)
		{
			Press("OnClick_Next");
			ids[i] = Customizer.GetSelectedAccessoryID();
		}
		// Two materials of the headband, then the next piece, the cap.
		Assert.Equal(new[] { "M_HEADBAND", "M_HEADBAND_RED", "M_CAP" }, ids);
		Press("OnClick_Previous");
		// Previous goes back one material, not one piece; the price is that material's.
		Assert.Equal(new object[] { "M_HEADBAND_RED", 100 }, new object[] { Customizer.GetSelectedAccessoryID(), Customizer.selectedPiecePrice });
		Assert.Empty(Engine.Exceptions);
	}

	// Flip turns a paired body part's selection from mirror (both sides) to left, to right; the piece bought goes on those sides.
	[Theory]
	[InlineData(0, "M_WRISTBAND-l,M_WRISTBAND-r")]
	[InlineData(1, "M_WRISTBAND-l")]
	[InlineData(2, "M_WRISTBAND-r")]
	public void FlipChoosesTheSidesAnAccessoryIsWornOn(int flips, string worn)
	{
		Play.Start();
		Press("OnClick_Gear");
		Press("Customize_Wrist");
		for (int i = 0; i < flips; i++)
		{
			Press("OnClick_Flip");
			Engine.RunSeconds(0.3f);						// the flip icon's turn
		}
		Press("OnClick_Next");
		// 50 is the wristband's price, and it stays locked until bought.
		Assert.Equal(new object[] { "M_WRISTBAND", 50, true }, new object[] { Customizer.GetSelectedAccessoryID(), Customizer.selectedPiecePrice, Customizer.selectedPieceLocked });
		Assert.True(Shown("MasterPanel/Customization/Navigation/CustomizationLock"));
		Press("OnClick_CustomizationLock");
		Press("OnClick_ConfirmAccessoryUseCurrency");
		// 450 = 500 GP less the wristband's 50.
		Assert.Equal(450, SaveLoadManager.instance.currency);
		string[] saved = SaveLoadManager.instance.LoadCharacter("Male").accessoryList.Split(',');
		// Only the wristband ids count, in order: mirror gives both sides, left before right.
		Assert.Equal(worn.Split(','), saved.Where(id => id.StartsWith("M_WRISTBAND")));
		Assert.Empty(Engine.Exceptions);
	}

	// A locked ball shows what unlocks it, by its price code: GP, friends, VIP, upgrade pack, the Ball-Hop link;
	// leaving the ball choice puts the saved ball back.
	[Theory]
	[InlineData(1, "ConfirmAccessoryPurchase")]
	[InlineData(2, "FreemiumLocked")]
	[InlineData(3, "ConfirmPremium/VIPExperience")]
	[InlineData(4, "ConfirmPremium/Upgrade")]
	[InlineData(5, "BallHop_Reward")]
	public void LockedBallShowsItsRequirement(int next, string panel)
	{
		Play.Start();
		Press("OnClick_Gear");
		Press("Customize_Basketball");
		// The nth Next lands on a ball whose price code is n, counting from 1.
		for (int i = 0; i < next; i++)
		{
			Press("OnClick_Next");
		}
		Assert.True(Shown("MasterPanel/Customization/Navigation/CustomizationLock"));
		// The panel opens only when the lock is tapped, not while browsing.
		Assert.False(Shown("OverlayPanel/" + panel));
		Press("OnClick_CustomizationLock");
		Assert.True(Shown("OverlayPanel/" + panel));
		Press("OnClick_Return");
		// Browsing does not change the saved ball; leaving puts the classic ball back.
		Assert.Equal("BALL_CLASSIC", BallCustomizer.instance.selectedBallData.id);
		Assert.Empty(Engine.Exceptions);
	}

	// A drag on the customization screen turns the player; let go, it turns back.
	[Fact]
	public void DraggingTurnsThePlayerAndItTurnsBack()
	{
		Play.Start();
		Press("OnClick_Gear");
		Transform player = Customizer.baseGeoRotateControl.transform;
		UIFE.instance.SendMessage("OnPress", true);			// the touch lands on the front end's backdrop
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved })
		{
			// A 300 px drag to the left, from x 600 to x 300.
			Input.SetTouches(new Touch { phase = phase, position = phase == TouchPhase.Began ? new Vector2(600f, 400f) : new Vector2(300f, 400f) });
			Engine.Frame();
		}
		float turned = Mathf.DeltaAngle(0f, player.localEulerAngles.y);
		// DeltaAngle maps 0..360 to -180..180, so a turn either way counts if it is at least 1
		// degree.
		Assert.InRange(Mathf.Abs(turned), 1f, 180f);
		Engine.RunSeconds(2f);
		// Two seconds after the drag, the player is back within half a degree.
		Assert.InRange(Mathf.DeltaAngle(0f, player.localEulerAngles.y), -0.5f, 0.5f);
		Assert.Empty(Engine.Exceptions);
	}
}
