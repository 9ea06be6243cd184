// Job 6: the tutorial. The first run's prompt (UIFE), the front end's guided steps (TutorialFE), the guided game
// (HUD3D's hints, UIPowerup's multi-ball step, the clutch) and its completion, after which missions and achievements count again.
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Transform.Find returns null for a missing path, so a renamed object fails here with an
	/// exception rather than reading as inactive.
	/// </summary>
	static bool Active(Transform root, string path) { return root.Find(path).gameObject.activeInHierarchy; }
	static bool Fe(string path) { return Active(UIFE.instance.transform, "2D Foreground/Anchor/" + path); }
	static bool Hint(string path) { return Active(HUD3D.instance.transform, "Panel/" + path); }

	// What a round reports to missions and achievements: a basket, points, a game played, a swish.
	static void RaiseRoundEvents(LoadManager.GAME_MODE mode)
	{
		LoadManager.instance.myGameMode = mode;
		MissionEventDispatcher events = MissionEventDispatcher.instance;
		events.OnIncrementBaskets(null, 1);
		events.OnIncrementPoints(null, 20);
		events.OnGamePlayed(null, 1);
		events.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
	}

	[Fact]
	public void TheTutorialGuidesTheFirstGameThenMissionsAndAchievementsCountAgain()
	{
		Play.Start();
		Assert.True(Fe("OverlayPanel/ConfirmPrivacyPolicy"));
		UIFE.instance.OnClick_ConfirmPrivacyPolicyAgree();
		Assert.True(Fe("OverlayPanel/ConfirmTutorial"));
		UIFE.instance.OnClick_ConfirmTutorialStart();
		Assert.False(Fe("OverlayPanel/ConfirmTutorial"));
		// Raised while the mode is TUTORIAL, these must not unlock First Basket or move the easy
		// mission.
		RaiseRoundEvents(LoadManager.GAME_MODE.TUTORIAL);
		Assert.DoesNotContain(1, SaveLoadManager.instance.GetUnlockedAchievements());	// First Basket
		Assert.Equal(0f, MissionManager.instance.currentEasyMission.missionProgess);

		TutorialFE steps = TutorialFE.instance;
		Assert.True(Active(steps.transform, "00_Play"));
		steps.OnClick_Tutorial00_Play();
		// Lets the screen change finish before it is checked.
		Engine.RunSeconds(1f);
		Assert.Equal(UIFE.SCREEN.GAME_MODE, UIFE.currentScreen);
		steps.OnClick_Tutorial01_GameMode();
		steps.OnClick_Tutorial02_Powerups_Select();
		Assert.Equal(UIPowerup.POWERUP.MULTI_BALL, UIPowerup.instance.powerupSlots[0]);
		steps.OnClick_Tutorial03_Powerups_Continue();
		Assert.True(Active(steps.transform, "04_Destination"));
		steps.OnClick_Tutorial04_Destination();
		// Time for the practice court to load into GAME state.
		Engine.RunSeconds(10f);

		Assert.Equal(GameStateManager.GAME_STATE.GAME, GameStateManager.instance.gameState);
		Assert.Equal(LoadManager.ENVIRONMENT.PRACTICE_COURT, LoadManager.instance.myEnvironment);
		Assert.NotNull(GameObject.Find("TutorialAssets"));
		Assert.True(Hint("Anchor_Bottom/Tutorial01_Swipe"));
		int shots = 0;
		bool clutchHint = false;
		// The cap of 20 shots makes a tutorial that never ends fail on the asserts below instead
		// of hanging.
		while (GameStateManager.instance.gameState != GameStateManager.GAME_STATE.GAME_OVER && shots < 20)
		{
			if (UIPowerup.instance.IsBlockingShotInput())
			{
				Assert.Equal(7, shots);	// the multi-ball step, after the swipe and zone meter hints
				UIPowerup.instance.OnClick_Tutorial_InGame();
				Assert.Equal(Basketball.BALL_TYPE.MULTI_BALL, UIPowerup.instance.powerUpBall);
				Engine.RunSeconds(1.5f);
			}
			// Sampled before every shot because the clutch state passes; |= keeps it once it has
			// been seen.
			clutchHint |= GameStateManager.instance.gameState == GameStateManager.GAME_STATE.CLUTCH && Hint("Anchor_TopLeft/Tutorial07_ClutchCounter");
			Round.Shoot(Round.Miss, 3f);	// a missed shot uses up its ball
			shots++;
		}
		Assert.True(clutchHint);
		Assert.True(Hint("Anchor_Bottom/Tutorial08_Complete"));
		Assert.True(PlayerPrefs.HasKey("ShowTutorial"));

		HUD3D.instance.OnClick_TutorialComplete();
		Engine.RunSeconds(10f);
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.False(Fe("OverlayPanel/ConfirmTutorial"));
		Assert.Null(GameObject.Find("TutorialAssets"));
		// The same events in ONE_SHOT after completion now count.
		RaiseRoundEvents(LoadManager.GAME_MODE.ONE_SHOT);
		Assert.Contains(1, SaveLoadManager.instance.GetUnlockedAchievements());
		Assert.True(MissionManager.instance.currentEasyMission.missionProgess > 0f);
		Assert.Empty(Engine.Exceptions);
	}

	// In the tutorial the power-up screen hands out the multi-ball only, free, in the first slot, whatever is chosen.
	[Fact]
	public void TheTutorialEquipsOnlyTheFreeMultiBall()
	{
		Play.Start();
		UIFE.instance.OnClick_ConfirmPrivacyPolicyAgree();
		UIFE.instance.OnClick_ConfirmTutorialStart();
		TutorialFE.instance.OnClick_Tutorial00_Play();
		Engine.RunSeconds(1f);
		UIPowerup ui = UIPowerup.instance;
		ui.OnClick_PlasmaB();
		ui.OnClick_HoopSize();
		// Neither click changes the slots or opens the unlock prompt.
		Assert.Equal(new[] { UIPowerup.POWERUP.MULTI_BALL, UIPowerup.POWERUP.NONE, UIPowerup.POWERUP.NONE }, ui.powerupSlots);
		Assert.False(ui.transform.Find("2D Foreground/Anchor/PowerupOverlay/Menus/ConfirmPowerupUnlock").gameObject.activeInHierarchy);
		TutorialFE.instance.OnClick_Tutorial03_Powerups_Continue();
		// Continuing spends nothing, so the balance is still 500.
		Assert.Equal(500, SaveLoadManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}

	// Skipping the prompt is remembered across a restart; the options' replay asks again.
	[Fact]
	public void SkippingIsRememberedAndReplayAsksAgain()
	{
		Play.Start();
		UIFE.instance.OnClick_ConfirmPrivacyPolicyAgree();
		UIFE.instance.OnClick_ConfirmTutorialSkip();
		Assert.False(Fe("OverlayPanel/ConfirmTutorial"));

		// Restored after Reset so the restarted game reads the same save folder; otherwise the
		// skip would not be found and the prompt would show again.
		string folder = Application.persistentDataPath;
		Play.Reset();
		Application.persistentDataPath = folder;
		Boot.Start();
		Engine.RunSeconds(3f);
		Assert.False(Fe("OverlayPanel/ConfirmTutorial"));
		Assert.True(Fe("MasterPanel/MainMenu"));

		UIFE.instance.OnClick_ReplayTutorial();
		Assert.True(Fe("OverlayPanel/ConfirmTutorial"));
		Assert.Empty(Engine.Exceptions);
	}
}
