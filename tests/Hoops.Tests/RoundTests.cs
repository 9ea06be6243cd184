// Job 3 (an offline round: load, countdown, swipe to shoot, made and missed shots, the end, game over, restart,
// back to the menu), job 17 (effects and camera) and job 18 (debug aids), played as a user plays them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A round as a player plays it: started as UIFE.PlayGame starts one, shots swiped up the touch screen.
public static class Round
{
	// Swipe lengths (pixels up a 768 high screen): the ball drops through the hoop from every spot / flies long.
	public const float Make = 160f, Miss = 400f;

	// The program started to its main menu, then a round as UIFE.PlayGame starts it, run through the load (the menu
	// music fades out first) and the 3-2-1 countdown.
	public static void Start(LoadManager.GAME_MODE mode, GameTypeWidget.GAME_TYPE type, LoadManager.ENVIRONMENT destination = LoadManager.ENVIRONMENT.PRACTICE_COURT)
	{
		Play.Start();
		LoadManager.instance.myEnvironment = destination;
		UIFE.instance.GameStartHelper();
		LoadManager.instance.LoadGame(mode, type);
		Engine.RunSeconds(8f);
	}

	// A finger swiped straight up (touches, and the mouse Unity makes of them, as the host's swipe does); the ball flies.
	public static void Shoot(float length, float seconds = 2.5f) { Shoot(0f, length, seconds); }

	// A finger swiped by (dx, dy) pixels from the same start.
	public static void Shoot(float dx, float dy, float seconds)
	{
		// Six frames: Began at `from`, then four Moved steps a quarter of the way each, reaching
		// `to`, then Ended. Math.Min holds that last frame at `to`. The mouse button is down on
		// the first five frames and up on the Ended one.
		Vector3 from = new Vector3(500f, 100f, 0f), to = new Vector3(500f + dx, 100f + dy, 0f);
		for (int i = 0; i <= 5; i++)
		{
			Vector3 at = Vector3.Lerp(from, to, Math.Min(i, 4) / 4f);
			Input.SetTouches(new Touch { fingerId = 0, position = at, phase = i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved });
			Input.SetMouse(at, i < 5);
			Engine.Frame();
		}
		// Time for the ball's flight and landing before the caller reads the score.
		Engine.RunSeconds(seconds);
	}

	public static int Score { get { return StatsManager.instance.earnedTotalScore; } }

	public static Vector3 PlayerAt { get { return GameAssets.instance.playerControl.transform.position; } }

	public static GameStateManager.GAME_STATE State { get { return GameStateManager.instance.gameState; } }

	public static UIGame UI { get { return UIGame.instance; } }

	// A label of the in-game HUD (HUD3D).
	public static string Hud(string path) { return HUD3D.instance.transform.Find("Panel/" + path).GetComponent<UILabel>().text; }
}

public class RoundTests
{
	// From the menu: the carousel (every mode shows its lock: the licence check) and the game type, then UIFE.PlayGame,
	// where the destination's Go button leads: the selected mode (One Shot, the default) at the last destination.
	[Fact]
	public void ARoundPlaysToGameOverSavesItsResultThenRestartsAndGoesBackToTheMenu()
	{
		Play.Start();
		// Privacy and tutorial are answered first. Two Next presses on the game type then land on
		// BALL_5, as asserted below.
		foreach (string button in new[] { "OnClick_ConfirmPrivacyPolicyAgree", "OnClick_ConfirmTutorialSkip", "OnClick_Play", "OnClick_GameType_Next", "OnClick_GameType_Next" })
		{
			UIFE.instance.SendMessage(button);
			Engine.RunFrames(2);
		}
		UIFE.instance.PlayGame();
		Engine.RunSeconds(8f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME, Round.State);
		Assert.Equal(LoadManager.GAME_MODE.ONE_SHOT, LoadManager.instance.myGameMode);
		Assert.Equal(GameTypeWidget.GAME_TYPE.BALL_5, LoadManager.instance.myGameTypeDetail);
		Assert.NotNull(GameObject.Find("HoopsManager/basketball_goal_hoop_PF new(Clone)"));		// SE Asia's
		Assert.Equal("5", Round.Hud("Anchor_TopLeft/Grid/01_Counter/Label"));

		Round.Shoot(Round.Make);
		Assert.Equal("2", Round.Hud("Anchor_TopLeft/Grid/00_Score/Label"));
		Assert.Equal("5", Round.Hud("Anchor_TopLeft/Grid/01_Counter/Label"));	// a made shot keeps its ball
		// The made shot kept its ball, so five misses are needed to use up all five.
		for (int i = 0; i < 5; i++)
		{
			Round.Shoot(Round.Miss);
		}
		Engine.RunSeconds(2f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME_OVER, Round.State);	// one basket: no clutch shot
		Transform gameOver = Round.UI.transform.Find("Anchor/MasterPanel/GameOver");
		Assert.True(gameOver.gameObject.activeInHierarchy);
		Assert.Equal("2", gameOver.Find("00_Score/HighScore_Value").GetComponent<UILabel>().text);
		SaveLoadManager save = SaveLoadManager.instance;
		Assert.Equal(2, save.GetHighScoreFromTypeAndMode(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.BALL_5));
		Assert.Equal(1, save.gamesPlayed);
		Assert.Equal(500 + 5 + 50, save.currency);	// the basket's GP and the "First Basket" achievement's

		Round.UI.PlayAgain();
		Engine.RunSeconds(2f);
		Assert.Equal(GameStateManager.GAME_STATE.LOAD, Round.State);	// the powerup screen comes first
		UIPowerup.instance.OnClick_Continue();
		Engine.RunSeconds(3.5f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME, Round.State);
		Assert.Equal("0", Round.Hud("Anchor_TopLeft/Grid/00_Score/Label"));

		Round.UI.OnPause();
		Round.UI.OnMainMenu();
		Engine.RunSeconds(4f);
		Assert.Equal(GameStateManager.GAME_STATE.FE, Round.State);
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.Null(GameObject.Find("Game"));
		Assert.Empty(Engine.Exceptions);
	}

	// Each mode loads its tuning and hoops at its venue; a made shot scores the hoop's points; the player moves on
	// to the next spot after the mode's shots per spot (never in Three Baskets).
	[Theory]
	[InlineData(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_10, LoadManager.ENVIRONMENT.USA_WESTCOAST, "USA_basketball_hoop_pf new", 1, 2, 3)]
	[InlineData(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_060, LoadManager.ENVIRONMENT.SE_ASIA, "basketball_goal_hoop_PF new", 1, 2, 1)]
	[InlineData(LoadManager.GAME_MODE.THREE_POINT, GameTypeWidget.GAME_TYPE.PRO_MODE, LoadManager.ENVIRONMENT.PRACTICE_COURT, "Hoop new", 1, 3, 5)]
	[InlineData(LoadManager.GAME_MODE.THREE_BASKETS, GameTypeWidget.GAME_TYPE.BALL_20, LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS, "AC_basketball_hoop_PF new", 3, 2, 0)]
	public void EachModePlaysWithItsHoopsPointsAndSpots(LoadManager.GAME_MODE mode, GameTypeWidget.GAME_TYPE type, LoadManager.ENVIRONMENT destination,
		string hoop, int hoops, int points, int shotsPerSpot)
	{
		Round.Start(mode, type, destination);
		Assert.Equal(hoops, HoopsManager.instance.transform.childCount);
		Assert.Equal(hoop + "(Clone)", HoopsManager.instance.transform.GetChild(0).name);

		Vector3 spot = Round.PlayerAt;
		Round.Shoot(Round.Make);
		Assert.Equal(points, Round.Score);
		// Starts at 1 because the first shot was taken above. With 0 shots per spot the loop never
		// runs, and the player must stay put.
		for (int i = 1; i < shotsPerSpot; i++)
		{
			Assert.Equal(spot, Round.PlayerAt);
			Round.Shoot(Round.Make);
		}
		// The player has moved exactly when the mode has shots per spot; One Shot moves after its
		// first basket.
		Assert.Equal(shotsPerSpot > 0, spot != Round.PlayerAt);
		Assert.Empty(Engine.Exceptions);
	}

	// Three Baskets: a swipe to the left turns the player to the left basket, worth 3.
	[Fact]
	public void ThreeBasketsSideHoopIsAimedAtByASidewaysSwipe()
	{
		Round.Start(LoadManager.GAME_MODE.THREE_BASKETS, GameTypeWidget.GAME_TYPE.BALL_10);
		// 170 px left and 220 px up.
		Round.Shoot(-170f, 220f, 2.5f);
		Assert.Equal(3, Round.Score);
		Assert.Empty(Engine.Exceptions);
	}

	// Moving Baskets: the hoop sweeps between its ends; a straight shot scores only when timed to meet it.
	[Fact]
	public void MovingBasketsHoopSweepsAndAShotTimedToMeetItScores()
	{
		Round.Start(LoadManager.GAME_MODE.MOVING_BASKETS, GameTypeWidget.GAME_TYPE.TIME_060, LoadManager.ENVIRONMENT.SE_ASIA);
		Transform hoop = HoopsManager.instance.GetHoopTransform(0);
		// 300 frames must cover a full sweep for both ends to be reached.
		float min = 0f, max = 0f;
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame();
			min = Math.Min(min, hoop.position.x);
			max = Math.Max(max, hoop.position.x);
		}
		Assert.InRange(min, -2.1f, -1.9f);
		Assert.InRange(max, 1.9f, 2.1f);

		// Runs until the hoop is left of -1.5. The 600-frame cap makes a stopped hoop fail the
		// assert instead of hanging.
		for (int i = 0; i < 600 && hoop.position.x > -1.5f; i++)
		{
			Engine.Frame();		// moving left, away
		}
		Round.Shoot(Round.Make);
		Assert.Equal(0, Round.Score);

		float last;
		int frames = 0;
		do
		{
			last = hoop.position.x;
			Engine.Frame();
		}
		while (!(hoop.position.x > last && hoop.position.x >= -1.8f && hoop.position.x <= -1.7f) && ++frames < 600);	// coming, 1.7 s away
		Round.Shoot(Round.Make);
		Assert.Equal(2, Round.Score);
		Assert.Empty(Engine.Exceptions);
	}

	// A ball-based round ends once its last ball has landed, a timed one when its clock runs out (balls in the air
	// still count); without eight baskets there is no clutch shot and the buzzer ends it.
	[Theory]
	[InlineData(GameTypeWidget.GAME_TYPE.BALL_5, "5", 5, 0f)]			// balls left
	[InlineData(GameTypeWidget.GAME_TYPE.TIME_030, "29.", 0, 30f)]		// half a second gone since the countdown
	public void ARoundEndsWhenItsBallsOrClockRunOut(GameTypeWidget.GAME_TYPE type, string counter, int misses, float clock)
	{
		Round.Start(LoadManager.GAME_MODE.ONE_SHOT, type);
		// Only the prefix is compared: the timed counter shows more digits after "29.".
		Assert.Equal(counter, Round.Hud("Anchor_TopLeft/Grid/01_Counter/Label").Substring(0, counter.Length));
		// Starts at 1, so one miss is held back until after the state check.
		for (int i = 1; i < misses; i++)
		{
			Round.Shoot(Round.Miss);
		}
		// The timed row waits 29 s, one short of its clock, and is still in the round.
		Engine.RunSeconds(clock - 1f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME, Round.State);
		if (misses > 0)
		{
			// Shot with no wait, so the round is still on when the last ball leaves; the four
			// seconds below cover its landing.
			Round.Shoot(Round.Miss, 0f);
		}
		Engine.RunSeconds(4f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME_OVER, Round.State);
		Assert.True(Round.UI.transform.Find("Anchor/MasterPanel/GameOver").gameObject.activeInHierarchy);
		Assert.Empty(Engine.Exceptions);
	}

	// Job 17: the camera button cycles the in-game cameras (kept in PlayerPrefs); a made shot shakes the camera and
	// plays the basket's particles at the hoop; shadows are made for the player and every ball; the hoop freezes and
	// thaws; the clutch shot darkens the venue (light, lens flare, ambient light) under its spot lights, and a restart
	// brings it back with the glow off.
	[Fact]
	public void EffectsAndCamerasRunThroughARoundAndItsClutchShot()
	{
		Round.Start(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.TIME_030);
		Camera camera = CameraMain.instance.GetCamera();
		Assert.Equal(45f, camera.fieldOfView);		// the first landscape camera (the screen is 1024 x 768)
		HUD3D.instance.OnPress_CameraBtn();
		HUD3D.instance.OnRelease_HUDBtn();
		Assert.Equal(40f, camera.fieldOfView);
		// One press moves to index 1 and the 40° view; a second press returns to 45°.
		Assert.Equal(1, PlayerPrefs.GetInt("GameCameraIndex"));
		HUD3D.instance.OnPress_CameraBtn();
		HUD3D.instance.OnRelease_HUDBtn();
		Assert.Equal(45f, camera.fieldOfView);
		Assert.Equal(1 + 8 + 1, GameObject.Find("ShadowContainer").transform.childCount);	// the player, 8 balls, the clutch ball

		Transform view = GameAssets.instance.playerControl.transform.Find("CameraPosition");
		// No wait after the shot. Frames are stepped until the score changes, up to 90, so the
		// shake is seen while it lasts.
		Round.Shoot(Round.Make, 0f);
		for (int i = 0; i < 90 && Round.Score == 0; i++)
		{
			Engine.Frame();
		}
		Assert.NotEqual(view.position, camera.transform.position);		// shaking
		Assert.Contains(Engine.AllObjects, o => o.name == "Basket_Regular_FX(Clone)" && o.transform.position == HoopsManager.instance.GetBasketPosition(0));
		Engine.RunSeconds(1f);
		// A second later the camera is back at the player's CameraPosition.
		Assert.Equal(view.position, camera.transform.position);

		// a freeze-time basket ices the hoop (its trigger sends the effect up to the hoop), which thaws after its hold
		HoopsManager.instance.GetHoopTransform(0).GetComponentInChildren<HoopTrigger>().SendMessageUpwards("ActivateHoopEffect",
			new HoopEffectVO(HoopEffect.EFFECT_TYPE.FREEZE, 0.25f, 1f, 1f), SendMessageOptions.DontRequireReceiver);
		Engine.RunSeconds(2.5f);

		// Seven more makes, eight baskets counting the first, as the clutch shot needs.
		for (int i = 0; i < 7; i++)
		{
			Round.Shoot(Round.Make);
		}
		Light sun = GameObject.Find("Environment/Light").GetComponent<Light>();
		LensFlare flare = GameObject.Find("Environment/Sun").GetComponent<LensFlare>();
		// The ambient light before the clutch, which the restart brings back.
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), RenderSettings.ambientLight);
		Engine.RunSeconds(10.5f);
		Assert.Equal(GameStateManager.GAME_STATE.CLUTCH, Round.State);
		Assert.Equal(0f, sun.intensity);
		Assert.Equal(0f, flare.brightness);
		Assert.Equal(GameTuningCommon.instance.clutchTuning.clutchFadeInAmbientColor, RenderSettings.ambientLight);
		Assert.All(ClutchHandler.instance.GetComponentsInChildren<Light>(), spot => Assert.True(spot.enabled));

		// A missed clutch shot ends the round.
		Round.Shoot(Round.Miss, 6f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME_OVER, Round.State);
		Round.UI.PlayAgain();
		Engine.RunSeconds(1f);
		Assert.Equal(1f, sun.intensity);
		Assert.Equal(1f, flare.brightness);
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), RenderSettings.ambientLight);
		Assert.False(CameraMain.instance.GetComponent<GlowCamera>().enabled);
		Assert.Empty(Engine.Exceptions);
	}

	// Job 18: dropped into a round, DetectLeaks lists the live objects by type on screen (OnGUI) and DebugPrint shows
	// the lines added to it this frame.
	[Fact]
	public void DebugOverlaysShowObjectCountsAndDebugText()
	{
		Round.Start(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_5);
		new GameObject("Leaks", typeof(DetectLeaks));
		UILabel overlay = new GameObject("DebugText", typeof(DebugPrint)).GetComponent<UILabel>();

		DebugPrint.AddText("balls left 5");
		DebugPrint.AddText("shots 0", true);
		Engine.Frame();
		Assert.Contains("Basketball: 9", Engine.GuiLabels);		// 8 balls and the clutch ball
		// Both lines added this frame, joined by a newline.
		Assert.Equal("balls left 5\nshots 0", overlay.text);
		Engine.Frame();
		// Lines last only for the frame they were added in.
		Assert.Equal("", overlay.text);
		Assert.Empty(Engine.Exceptions);
	}

	// InputController's debug shot keys (GameTuningCommon.shootDebug) work off the phone only: there it reads touches.
	[Theory]
	[InlineData(RuntimePlatform.Android, 0)]
	[InlineData(RuntimePlatform.WindowsEditor, 2)]	// Alpha1: the short shot, a basket from the free-throw line
	public void DebugShotKeysShootOnlyOffThePhone(RuntimePlatform platform, int score)
	{
		Round.Start(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_5);
		// Set after the round starts, and put back to Android in finally even when an assert
		// throws.
		Application.platform = platform;
		try
		{
			Input.PressKey(KeyCode.Alpha1);
			Engine.RunSeconds(2.5f);
			Assert.Equal(score, Round.Score);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Application.platform = RuntimePlatform.Android;
		}
	}
}
