// Jobs 1 and 2: the start (loading screen, first-run prompts, main menu) and the front-end screens, driven as the
// host drives them: the wired buttons' UIFE methods, the back key, touches on the globe and on the player.
using UnityEngine;
using Xunit;

public class FrontEndTests
{
	static void Send(string method)
	{
		// The wired method is called by name, then two frames run, as Press does in the
		// customization tests.
		UIFE.instance.SendMessage(method);
		Engine.RunFrames(2);
	}

	static void Back()
	{
		// Unity reports the Android back key as Escape.
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrames(2);
	}

	static bool Shown(string panel)
	{
		return UIFE.instance.transform.Find("2D Foreground/Anchor/" + panel).gameObject.activeInHierarchy;
	}

	// Starts the program on a save folder whose PlayerPrefs already hold these keys (set to 1).
	static void StartWith(params string[] prefs)
	{
		// The prefs are set after the reset and before the boot, so the boot reads them.
		Play.Reset();
		foreach (string key in prefs)
		{
			PlayerPrefs.SetInt(key, 1);
		}
		Boot.Start();
		// Three seconds take the start past the loading screen.
		Engine.RunSeconds(3f);
	}

	[Fact]
	public void FirstStartShowsTheLoadingScreenThenPrivacyAndTutorialPromptsOverTheMainMenu()
	{
		Play.Reset();
		Boot.Start();
		// Five frames in, the loading screen is still up.
		Engine.RunFrames(5);
		Assert.Equal(GameStateManager.GAME_STATE.LOAD, GameStateManager.instance.gameState);
		Assert.True(UILoad.instance.transform.Find("Anchor/Panel").GetComponent<UIPanel>().enabled);

		Engine.RunSeconds(3f);
		Assert.Equal(GameStateManager.GAME_STATE.FE, GameStateManager.instance.gameState);
		Assert.False(UILoad.instance.transform.Find("Anchor/Panel").GetComponent<UIPanel>().enabled);
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.True(Shown("MasterPanel/MainMenu"));
		Assert.True(Shown("OverlayPanel/ConfirmPrivacyPolicy"));

		Send("OnClick_ConfirmPrivacyPolicyAgree");
		Assert.False(Shown("OverlayPanel/ConfirmPrivacyPolicy"));
		Assert.True(Shown("OverlayPanel/ConfirmTutorial"));

		Send("OnClick_ConfirmTutorialSkip");
		Assert.False(Shown("OverlayPanel/ConfirmTutorial"));
		// Agreeing stores 1.
		Assert.Equal(1, PlayerPrefs.GetInt("ConfirmedPrivacyPolicy"));
		// Skip stores 1 too: ShowTutorial at 1 marks the prompt as answered, which is why
		// StartWith sets it to keep the prompt away.
		Assert.Equal(1, PlayerPrefs.GetInt("ShowTutorial"));
		Assert.Empty(Engine.Exceptions);
	}

	// Which prompt a start shows follows the PlayerPrefs; agreeing to the privacy policy leads on to the tutorial prompt only if it was never answered.
	[Theory]
	[InlineData(false, false)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void PromptsFollowWhatTheSaveSays(bool privacyConfirmed, bool tutorialAnswered)
	{
		// A case that leaves a pref unset passes a key no check reads, so every call still sets
		// two keys.
		StartWith(privacyConfirmed ? "ConfirmedPrivacyPolicy" : "x", tutorialAnswered ? "ShowTutorial" : "y");
		Assert.Equal(!privacyConfirmed, Shown("OverlayPanel/ConfirmPrivacyPolicy"));
		Assert.Equal(privacyConfirmed && !tutorialAnswered, Shown("OverlayPanel/ConfirmTutorial"));
		if (!privacyConfirmed)
		{
			Send("OnClick_ConfirmPrivacyPolicyAgree");
			Assert.Equal(!tutorialAnswered, Shown("OverlayPanel/ConfirmTutorial"));
		}
		Assert.True(Shown("MasterPanel/MainMenu"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MenuScreensOpenAndCloseAndTheBackKeyReturns()
	{
		StartWith("ConfirmedPrivacyPolicy", "ShowTutorial");
		// This score appears on the Three Shots card once the 5-ball type is chosen.
		SaveLoadManager.instance.SetHighScoreFromTypeAndMode(42, LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_5);

		Send("OnClick_Missions");
		Assert.True(Shown("OverlayPanel/Missions"));
		Back();
		Assert.False(Shown("OverlayPanel/Missions"));
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);

		Send("OnClick_Options");
		Assert.True(Shown("OverlayPanel/Options"));
		Send("Close_Options");
		Assert.False(Shown("OverlayPanel/Options"));

		Send("OnClick_Play");
		Assert.Equal(UIFE.SCREEN.GAME_MODE, UIFE.currentScreen);
		Assert.True(Shown("MasterPanel/GameMode"));
		Assert.False(Shown("MasterPanel/MainMenu"));
		Assert.Equal("Three Shots", UIFE.instance.FocusShot.Title.text);
		// A fresh start opens on the 60-second type.
		Assert.Equal(GameTypeWidget.GAME_TYPE.TIME_060, LoadManager.instance.myGameTypeDetail);

		// 60 s -> 90 s -> 5 balls (wraps), and back past the pro-mode slot to 90 s
		Send("OnClick_GameType_Next");
		Assert.Equal(GameTypeWidget.GAME_TYPE.TIME_090, LoadManager.instance.myGameTypeDetail);
		Send("OnClick_GameType_Next");
		Assert.Equal(GameTypeWidget.GAME_TYPE.BALL_5, LoadManager.instance.myGameTypeDetail);
		Assert.Equal("42", UIFE.instance.transform.Find("2D Foreground/Anchor/ScrollPanel_GameModeItems/Grid/01_FocusShot/highscore_label").GetComponent<UILabel>().text);
		Send("OnClick_GameType_Previous");
		Assert.Equal(GameTypeWidget.GAME_TYPE.TIME_090, LoadManager.instance.myGameTypeDetail);

		Send("OnClick_OneShot");
		Assert.True(UIFE.instance.QuickShot.isActive);
		// Back from the one-shot view goes straight to the main menu, past the mode carousel.
		Back();
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.True(Shown("MasterPanel/MainMenu"));
		Assert.False(Shown("MasterPanel/GameMode"));

		Back();
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);	// the quit dialog is the platform's
		Assert.Empty(Engine.Exceptions);
	}

	// The licence check keeps every mode locked: continuing stays on the carousel and a tap offers the purchase.
	[Fact]
	public void ALockedModeOffersItsPurchaseAndDoesNotContinue()
	{
		StartWith("ConfirmedPrivacyPolicy", "ShowTutorial");
		Send("OnClick_Play");
		// The licence check locks every mode, so continuing is refused.
		Assert.True(UIFE.instance.FocusShot.Locked);

		Send("OnClick_GameModeContinue");
		Assert.Equal(UIFE.SCREEN.GAME_MODE, UIFE.currentScreen);
		Send("OnClick_3Shots");
		Assert.True(Shown("OverlayPanel/ConfirmModePurchase"));
		Assert.Empty(Engine.Exceptions);
	}

	// An online event (the settings the game downloads) opens its mode: carousel -> powerups -> destination globe and back.
	[Fact]
	public void AnEventModeLeadsToTheDestinationGlobeAndBackToTheMenu()
	{
		StartWith("ConfirmedPrivacyPolicy", "ShowTutorial");
		// The event keys are set after the boot and before Play, and that is enough to open the
		// mode.
		PlayerPrefs.SetInt("OnlineEventType", 3);
		PlayerPrefs.SetString("OnlineEventValue", "THREE_SHOTS");

		Send("OnClick_Play");
		Send("OnClick_3Shots");
		Assert.Equal(UIFE.SCREEN.POWERUPS, UIFE.currentScreen);
		Send("OnPress_Continue");
		// One second for the move to the globe.
		Engine.RunSeconds(1f);
		Assert.Equal(UIFE.SCREEN.STAGE_SELECT, UIFE.currentScreen);
		Assert.True(Shown("MasterPanel/Destination"));

		// a tap on a pin turns the globe to it; locked (licence), so there is no Go button
		Play.Click("se_asia");
		// Two seconds for the globe to turn to the pin.
		Engine.RunSeconds(2f);
		Assert.Equal(LoadManager.ENVIRONMENT.SE_ASIA, LoadManager.instance.myEnvironment);
		Assert.False(Shown("MasterPanel/Destination/Anchor_BottomRight/DestinationGo"));

		// a drag spins the globe and plays the earth loop until it settles on the nearest pin
		Input.SetMouse(new Vector3(100f, 300f, 0f), true);
		// fallThrough receives a press that hits no widget; here that press becomes the globe
		// drag.
		UICamera.Notify(UICamera.fallThrough, "OnPress", true);
		Engine.RunFrames(3);
		// The earth loop plays while the globe spins.
		Assert.True(EarthLoop().isPlaying);
		Input.SetMouse(new Vector3(300f, 300f, 0f), false);
		// Three seconds let the globe settle and the loop stop.
		Engine.RunSeconds(3f);
		Assert.False(EarthLoop().isPlaying);

		Back();
		// Back from the globe returns to the mode's own powerups screen, POWERUP_3SHOTS, not
		// POWERUPS.
		Assert.Equal(UIFE.SCREEN.POWERUP_3SHOTS, UIFE.currentScreen);
		Assert.False(Shown("MasterPanel/Destination"));
		Back();
		Assert.Equal(UIFE.SCREEN.GAME_MODE, UIFE.currentScreen);
		Back();
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	static AudioSource EarthLoop()
	{
		// Find gives null when no source has that clip, and the caller then fails on isPlaying; a
		// source without a clip is skipped.
		return System.Array.Find(SFXManager.instance.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "universeEarth");
	}

	// A drag on the main menu turns the player, no further than the tuning's limit, and he turns back when let go.
	[Fact]
	public void DraggingOnTheMainMenuTurnsThePlayerWithinItsLimit()
	{
		StartWith("ConfirmedPrivacyPolicy", "ShowTutorial");
		// The main menu turns playerRotateControl; the customization screen turns
		// baseGeoRotateControl.
		Transform player = AccessoryCustomizer.instance.playerRotateControl.transform;

		UICamera.Notify(UICamera.fallThrough, "OnPress", true);
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(500f, 400f), phase = TouchPhase.Began });
		Engine.Frame();
		// A 500 px drag to the left, more than the limit lets the player turn.
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(0f, 400f), phase = TouchPhase.Moved });
		Engine.Frame();
		float turned = Mathf.DeltaAngle(0f, player.localEulerAngles.y);
		// 90 degrees is the limit; the extra 0.01 leaves room for float rounding.
		Assert.InRange(Mathf.Abs(turned), 1f, 90.01f);

		UICamera.Notify(UICamera.fallThrough, "OnPress", false);
		Engine.RunSeconds(2f);
		// Once let go, the player turns back to within a degree.
		Assert.InRange(Mathf.DeltaAngle(0f, player.localEulerAngles.y), -1f, 1f);
		Assert.Empty(Engine.Exceptions);
	}
}
