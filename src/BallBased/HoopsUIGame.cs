/*
 * Runs the in-game UI overlay: at startup it finds each panel under fixed hierarchy paths and
 * caches the references, then shows, animates and hides those panels as play moves through
 * countdown, pause, game over, missions, online results and rating prompts. Each panel has an
 * Initialize method, which caches its children and is called from Start, and a Yield_ method,
 * which hides the panel. The public Show, Hide and onClick methods are the entry points for
 * buttons, animation events and other game code. Options, rating state and reward flags live in
 * PlayerPrefs. The game-over screen is a chain of LeanTween tweens and delayed calls, most set to
 * run on unscaled time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Relies on HoopsUI for the Show, Hide and TweenAlphaChildren helpers and for
/// GetModifiedAspectRatio.
/// </summary>
public class HoopsUIGame : HoopsUI
{	
	/// <summary>
	/// Names of animation clips for moves between the game-over, missions, pause, options and
	/// settings screens. Each name joins the screen being left to the screen being entered.
	/// </summary>
	private const string ANIM_GAMEOVER_MISSIONS = "GameOver_Missions"; 
	private const string ANIM_GAMEOVER_SHOW = "GameOver_Show"; 
	private const string ANIM_MISSIONS_GAMEOVER = "Missions_GameOver";
	protected const string ANIM_PAUSE_CLOSE = "Pause_Close";
	protected const string ANIM_PAUSE_MISSIONS = "Pause_Missions";
	protected const string ANIM_PAUSE_MISSIONS_OPTIONS = "Pause_Missions_Options";
	protected const string ANIM_PAUSE_MISSIONS_SETTINGS = "Pause_Missions_Settings";
	protected const string ANIM_PAUSE_OPTIONS = "Pause_Options";
	protected const string ANIM_PAUSE_OPTIONS_MISSIONS = "Pause_Options_Missions";
	protected const string ANIM_PAUSE_OPTIONS_SETTINGS = "Pause_Options_Settings";
	protected const string ANIM_PAUSE_SETTINGS = "Pause_Settings";
	protected const string ANIM_PAUSE_SETTINGS_MISSIONS = "Pause_Settings_Missions";
	protected const string ANIM_PAUSE_SETTINGS_OPTIONS = "Pause_Settings_Options";
	
	protected GameObject _gameObject; 
	protected Transform _transform; 
	protected GameObject goCamera;
	protected Camera _camera;
	
	protected bool _opponentAvailable; 
	/// <summary>
	/// The tab shown inside the pause panel. Start sets it to OPTIONS, which neither Pause_Missions
	/// nor Pause_Settings treats as current, so the first request for either tab always passes
	/// their early-return guard.
	/// </summary>
	private PAUSE_SCREEN _currentPauseScreen;

	private GameObject _goAYSMain;
	/// <summary>
	/// Set by RatingsDialog. When true, closing either rating prompt (Hide_RatingsConfirm or
	/// Hide_RatingsInteractive) reopens the main-menu are-you-sure dialog, so the player still
	/// reaches the exit choice they asked for.
	/// </summary>
	public bool _showAYSMainFromRatings;
	private GameObject _goAYSShop;
	private GameObject _goAYSRestart;
	
	
	protected GameObject _goCountdown;
	protected GameObject _goCountdownHeader;
	protected GameObject _goCountdownIcon;
	protected UILabel CountdownLabel;
	protected UILabel CountdownLabel_1;
	protected CircleFillWidget CountdownCircle;
	
	
	protected GameObject _goGameOver; 
	protected UILabel GameOver_HighScore; 
	protected UILabel GameOver_Score;
	protected UILabel GameOver_GP_Value;
	protected Transform tGameOver_PlayAgain;
	protected Transform tGameOver_MainMenu;
	protected Animation Anim_GameOver;
	protected UISprite[] GameOverITZ_Icons;
	protected Animation[] Anims_GameOverITZ_Icons;
	protected UILabel GameOverITZ_BigHoop_Quantity; 
	protected UILabel GameOverITZ_CurrencyBall_Quantity;
	protected UILabel GameOverITZ_ExtraBall_Quantity; 
	protected UILabel GameOverITZ_ExtraCurrency_Quantity;
	protected UILabel GameOverITZ_ExtraPoints_Quantity;
	protected UILabel GameOverITZ_FreezeTimeBall_Quantity;
	protected UILabel GameOverITZ_MagnetBall_Quantity;
	protected UILabel GameOverITZ_MultiBall_Quantity;
	protected UILabel GameOverITZ_PlasmaABall_Quantity;
	protected UILabel GameOverITZ_PlasmaBBall_Quantity;
	protected Animation Anim_GameOverITZ_BigHoop;
	protected Animation Anim_GameOverITZ_CurrencyBall;
	protected Animation Anim_GameOverITZ_ExtraBall;
	protected Animation Anim_GameOverITZ_ExtraCurrency;
	protected Animation Anim_GameOverITZ_ExtraPoints;
	protected Animation Anim_GameOverITZ_FreezeTimeBall;
	protected Animation Anim_GameOverITZ_MagnetBall;
	protected Animation Anim_GameOverITZ_MultiBall;
	protected Animation Anim_GameOverITZ_PlasmaABall;
	protected Animation Anim_GameOverITZ_PlasmaBBall;
	
	protected GameObject _gGameOver_SNS_Facebook;
	protected GameObject _gGameOver_SNS_Twitter;
	protected GameObject _gGameOver_SNS_GooglePlay;
	protected GameObject _gGameOver_SNS_Amazon;
	protected Transform _tGameOver_SNS_Facebook;
	protected Transform _tGameOver_SNS_Twitter;
	protected Transform _tGameOver_Twitter_container;
	protected Transform _tGameOver_Facebook_container;
	protected Transform _tGameOver_GooglePlay_container;
	protected GameObject _gGameOver_free_gold;
	protected GameObject _gGameOver_Score;
	protected GameObject _gGameOver_Score_Parent;
	protected GameObject _gGameOver_Score_Icon;
	protected GameObject _gGameOver_ITZ; 
	protected GameObject _gGameOver_HighScore;
	protected GameObject _gGameOver_HighScore_Value;
	protected GameObject _goGameOver_NewHighScore; 
	protected UISprite _gGameOver_GP_Icon;
	protected GameObject _gGameOver_GP;
	private Transform _tGameOver_GP;
	protected GameObject _gGameOver_GP_Value;
	protected Transform _tGameOver_Missions_Btn;
	protected GameObject _gGameOver_Missions_Btn_Collider;
	protected GameObject _gGameOver_MainMenu_Btn_Collider;
	protected GameObject _gGameOver_Replay_Btn_Collider;
	protected GameObject _gGameOver_ClickAnywhere;
	protected GameObject _gGameOver_SNS_AppleGameCenter;
	protected GameObject _gGameOver_DeviceGameCenterIcon;
	
	protected GameObject[] Coins;
	/// <summary>
	/// Maps each bonus type to the Pivot transform of its in-the-zone entry on the game-over panel.
	/// PrepareGameOver fades every entry in this map to zero alpha. Each pivot needs the "+",
	/// "Icon", "Quantity" and "Title" children that ITZ_Bonus_TweenAlpha looks up.
	/// </summary>
	protected Dictionary<Bonus.BONUS_TYPE,Transform> _tITZ_Bonus; 
	/// <summary>
	/// Reward transforms animated on the current game-over screen, taken from rewards when
	/// Animate_GameOver runs. The in, cycle, reset and tween-cancel code all read this list, and
	/// the cycle, reset and cancel code accept null.
	/// </summary>
	private List<Transform> rewardsCollected;
	/// <summary>
	/// Guard read by GameOver_ShowAd. Animate_GameOver requests the ad first and clears this flag
	/// afterwards, so a later direct call to GameOver_ShowAd can show another interstitial.
	/// </summary>
	private bool GameOver_adShown = false;
	protected List<float> TweenIds;
	/// <summary>
	/// True only when the final score is strictly above the stored high score. With score 500 and
	/// high score 500 it stays false, and the ordinary high-score labels are shown.
	/// </summary>
	private bool isHighScore;
	private int score;
	private int highscore;
	private int GP;
	private List<Transform> rewards;
	/// <summary>
	/// Stops Animate_GameOver from restarting its sequence. Only SetGameOverValues clears it, so
	/// each new set of values allows one animation run.
	/// </summary>
	private bool animateGameOver_shown;	
	
	//vs mode
	protected GameObject _goGameOverThreePoint;
	/// <summary>
	/// One entry per rack found under the three-point game-over panel. Entries keep the order the
	/// racks were found, which SetRackBall's row index follows.
	/// </summary>
	protected List<GameOver3PointRackDisplay> _gameOver3PointRackDisplay;
	protected UILabel _gameOver3PointTotalScore;
	
	
	protected MissionWidget Mission0;
	protected MissionWidget Mission1;
	protected MissionWidget Mission2;
	protected UILabel Missions_Title_Complete;
	protected UISprite Missions_Reward_Icon;
	protected UILabel Missions_Reward_Value;
	protected GameObject _goMissions;
	protected GameObject _goMissionsTitle;
	protected GameObject _missionsTitleLabelComplete;
	protected GameObject _missionsTitleLabel;
	protected GameObject _goMissionsReward;
	protected GameObject _goMissionsClose;
	protected GameObject _goMission0Complete;
	protected GameObject _goMission1Complete;
	protected GameObject _goMission2Complete;
	
	protected GameObject _goMissionBackingLong;
	protected GameObject _goMissionBackingMedium;
	
	protected GameObject _missionsOverlay;
	protected BoxCollider _missionsOverlayCollider;
	
	protected OptionsWidget_Toggle Pause_Options_Multiplier2x;
	protected OptionsWidget_Toggle Pause_Options_Multiplier4x;
	protected OptionsWidget_Toggle Pause_Options_InfinitePowerups;
	protected OptionsWidget_Toggle Pause_Options_Cloth;
	protected OptionsWidget_Toggle Pause_Options_VisualFilter;
	protected OptionsWidget_Toggle Pause_Options_LandscapeMode;
	
	protected UISlider Pause_Settings_Music;
	protected UISlider Pause_Settings_SFX;
	protected UISlider Pause_Settings_ShotSensitivity;
	protected UISlider Pause_Settings_TurnSpeed;

	protected GameObject _goPause;
	protected GameObject _goPauseSettings;
	protected GameObject _goPauseMissions;
	/// <summary>
	/// Snapshot of each option and slider, taken when the pause screen opens. Hide_Pause compares
	/// these values with PlayerPrefs and reports only the ones changed during this pause.
	/// </summary>
	private int pauseOptionsMultiplier2x;
	private int pauseOptionsMultiplier4x;
	private int pauseOptionsInfinitePowerups;
	private int pauseOptionsCloth;
	private int pauseOptionsVisualFilter;
	private float pauseSettingsMusic;
	private float pauseSettingsSfx;
	private float pauseSettingsShotSensitivity;
	private float pauseSettingsTurnSpeed;

	protected Animation Animation_Pause;
	protected Transform tSettings;
	protected GameObject _goSettings;
	
	protected GameObject _goGameOverOnlineResults;
	protected Transform _tLocalPlayerResultsTrans;
	protected Transform _tOpponentPlayerResultsTrans;
	protected GameObject _goGameOverVs;
	protected UILabel _gameOverTitleLabel;
	protected UIOnlinePlayerResultsWidget _localPlayerInfo;
	protected UIOnlinePlayerResultsWidget _opponentPlayerInfo;
	protected GameObject _goOnlineLeaveButton;
	protected GameObject _goOnlineRematchButton;
	protected UIP2PStatusWidget _p2pStatus;
	protected UILabel _gameOverConnectionStatusLabel;
	protected UISprite _gameOverConnectionStatusIcon;

	protected GameObject _goGameOverRewardInfo;
	protected UISprite _gameOverRewardIcon;
	protected UILabel _gameOverRewardValueLabel;
	protected UILabel _gameOverRewardPostBonusLabel;
	
	protected Transform _tGameOverOnline_Twitter;
	protected Transform _tGameOverOnline_Facebook;
	
	/// <summary>
	/// N0 formatting adds group separators and no decimals, so 12500 becomes "12,500 GP", with the
	/// separator taken from the current culture.
	/// </summary>
	protected static string REWARD_AMOUNT_STRING = "{0:N0} GP";
	/// <summary>
	/// Bracketed hex codes set the label colour, and "[-]" ends it.
	/// </summary>
	protected static string ONLINE_RESULTS_TALLY_STRING = "[ffffff]Results[-]";
	protected static string MATCH_RESULTS_STRING = "[0074c8]Match Results[-]";
	protected static string MATCH_LOST_STRING = "[FF0000]You lost the match.[-]";
	protected static string MATCH_TIED_STRING = "[ffffff]Match tied.[-]";
	protected static string MATCH_WON_POINTS_STRING = "[00ff33]You won the match![-]";
	protected static string MATCH_WON_DEFAULT_STRING = "[00ff33]You won by default.[-]";

	protected GameObject _goTitleBar;
	protected Transform _tTitleBanner;
	protected Transform _tCurrencyDisplay;
	
	protected UILabel _currencyDisplayLabel;
	protected Transform GP_Display_Icon;
	/// <summary>
	/// These fields are static and shared by every instance. UpdateGPDisplay recomputes GPWidth on
	/// each call, and the backing sprite is whichever one InitializeTitleBar found most recently.
	/// </summary>
	private static UISprite GP_Display_Backing;
	private static float IconWidth = 50f;
	private static float Spacing = 10f;
	private static float GPWidth;
	
	protected GameObject _goOnlinePlayerDisconnected;
	protected UILabel _onlinePlayerDisconnectedDescription;
	
	protected GameObject _goServerMessageWindow;
	protected UILabel _lblServerMessageHeader;
	protected UILabel _lblServerMessageDetails;
	
	protected GameObject _ratingsConfirm;
	protected Transform _tRatingsInteractive;
	protected GameObject _gStars;
	protected GameObject _gStar1;
	protected GameObject _gStar2;
	protected GameObject _gStar3;
	protected GameObject _gStar4;
	protected GameObject _gStar5;
	protected GameObject _gThanks4Star;
	protected GameObject _gThanks5Star;
	protected GameObject _gThanksRating;
	protected GameObject _gRatingsInteractiveBg;
	protected GameObject _gRatingsInteractiveDescription;
	protected UILabel _RatingsInteractiveReward;
		
	
	/// <summary>
	/// Texts for the player-disconnected window: the opponent left before a rematch, the opponent
	/// defaulted, or the local player defaulted.
	/// </summary>
	protected static string ONLINE_OPPONENT_DISCONNECTED_REMATCH = "Your opponent has left the match.";
	protected static string ONLINE_OPPONENT_DISCONNECTED_DEFAULT = "Your opponent has disconnected and defaulted on this match.\n\nYou have won this match by default.";
	protected static string ONLINE_PLAYER_DISCONNECTED_DEFAULT = "You have been disconnected and defaulted on this match.\n\nThe other player has won this match by default.";
	
	protected bool acceptInput = true;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start () {
		// GameObject
		_gameObject = this.gameObject;
		
		// Transform
		_transform = this.transform;
		
		// Find takes a path through the scene hierarchy. If the path is missing, Find returns null
		// and the .gameObject access throws, which stops the rest of Start.
		goCamera = GameObject.Find("UICameras/CameraPerspective").gameObject;
		_camera = goCamera.GetComponent<Camera>();

		_currentPauseScreen = PAUSE_SCREEN.OPTIONS;
		
		// BUG: Rendering bad quality when HD device is not retina, so use SD with low resolution.
		GetComponentInChildren<UIRoot>().manualHeight = HoopsUI.GetModifiedAspectRatio();
		
		// Each Initialize call caches references by path, and a few also set starting values. Any
		// renamed child in the hierarchy makes its Find return null and breaks startup from that
		// call on.
		InitializeAYSMainMenu();
		InitializeAreYouSureShop();
		InitializeAreYouSureRestart();
		InitializeCountdown();
		InitializeGameOver();
		InitializeGameOverOnlineResults();
		InitializeGameOverThreePoint();
		InitializeMissions();
		InitializePause();
		InitializePlayerDisconnected();
		InitializeTitleBar();
		InitializeServerMessage();
		InitializeRatingsConfirm();
		InitializeRatingsInteractive();
		
		// Seeds the rate-prompt interval with 10 when none is stored. RatingsDialog divides by
		// this value, so it needs a stored number.
		if (!PlayerPrefs.HasKey(GameEngine.RATE_GAME_NUMGAMES))
			PlayerPrefs.SetInt(GameEngine.RATE_GAME_NUMGAMES, 10);

		
		// Start Handle Sampling
		StartCoroutine(HandleSampling());
	}
	
	/// <summary>
	/// Waits one frame, then hides every panel set up in Start, in the same order the panels were
	/// initialized.
	/// </summary>
	protected virtual IEnumerator YieldStart() {
		yield return 0;

		Yield_InitializeAYSMainMenu();
		Yield_InitializeAreYouSureShop();
		Yield_InitializeAreYouSureRestart();
		Yield_InitializeCountdown();
		Yield_InitializeGameOver();
		Yield_InitializeGameOverOnlineResults();
		Yield_InitializeGameOverThreePoint();
		Yield_InitializeMissions();
		Yield_InitializePause();
		Yield_InitializePlayerDisconnected();
		Yield_InitializeTitleBar();
		Yield_InitializeServerMessage();
		Yield_InitializeRatingsConfirm();
		Yield_InitializeRatingsInteractive();
	}
	
	private IEnumerator HandleSampling() {
		// sample once to prevent ingame lag spike.
		_gameObject.SampleAnimationsInChildren();
		
		// Yielding on the nested coroutine keeps HandleSampling running until UIRoot.SampleAtlases
		// completes.
		yield return StartCoroutine(GetComponentInChildren<UIRoot>().SampleAtlases());
	}
	
	private void InitializeAYSMainMenu() {
		_goAYSMain = _transform.Find("Anchor/OverlayPanel/AreYouSureMainMenu").gameObject;
	}
	
	private void Yield_InitializeAYSMainMenu() {
		Hide(_goAYSMain);
	}
	
	/// <summary>
	/// During game over the request goes through RatingsDialog, which may show a rating prompt
	/// first. Hiding that prompt then opens this dialog through _showAYSMainFromRatings. In any
	/// other state the dialog opens at once.
	/// </summary>
	public void Show_AreYouSureMainMenu() {
		SFXManager.instance.Select();
		if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.GAME_OVER)
		{
			RatingsDialog(true);
		}
		else
		{
			Show(_goAYSMain);
		}
	}
	
	/// <summary>
	/// Decides whether a rating prompt appears before the are-you-sure dialog. It does so only
	/// offline, only while the game is unrated or was rated under a different app version, and only
	/// on every Nth game played, where N is RATE_GAME_NUMGAMES.
	/// </summary>
	public void RatingsDialog(bool showAYSMain)
	{
		_showAYSMainFromRatings = showAYSMain;
		if (!GameEngine.IsOnline)
		{
			if (PlayerPrefs.GetInt(GameEngine.RATE_GAME_KEY) == 0 || !String.Equals(PlayerPrefs.GetString(GameEngine.VERSION_KEY), GameEngine.APP_VERSION))
			{
				// With the default interval of 10, games played of 10, 20 and 30 give remainder 0
				// and show a prompt, while 11 through 19 do not. A stored games-played count of 0
				// also gives remainder 0.
				if (SaveLoadManager.instance.gamesPlayed % PlayerPrefs.GetInt(GameEngine.RATE_GAME_NUMGAMES) == 0)
				{
					// The flag chooses the star-rating variant (value 1) or the plain confirm
					// prompt (any other value).
					if (PlayerPrefs.GetInt(GameEngine.ENABLE_RATINGS_INTERACTIVE) == 1)
						Show_RatingsInteractive();
					else
						Show_RatingsConfirm();
					// Returns without opening the are-you-sure dialog here. The prompt's Hide
					// method reopens it when _showAYSMainFromRatings is set.
					return;
				}
			}	
		}
		// Reached when online, when the game is already rated for this version, or when the
		// games-played count is not a multiple of the interval.
		if (_showAYSMainFromRatings)
			Show(_goAYSMain);		
	}
		
	
	/// <summary>
	/// Closing the dialog during an offline game over brings the game-over panel back, through
	/// Show_GameOver and its reset. In the paused state nothing else is shown again.
	/// </summary>
	public void Hide_AreYouSureMainMenu() {
		Hide(_goAYSMain);
		
		switch(GameStateManager.instance.gameState)
		{
			case GameStateManager.GAME_STATE.GAME_OVER:
				if (!GameEngine.IsOnline)
					Show_GameOver();
				break;
			case GameStateManager.GAME_STATE.PAUSE:
				break;
		}
	}
	
	/// <summary>
	/// Button handler: plays the return sound, then closes the dialog by the same path as
	/// Hide_AreYouSureMainMenu.
	/// </summary>
	public void Close_AreYouSureMainMenu() {
		SFXManager.instance.Return();
		Hide_AreYouSureMainMenu();
	}
	
	
	private void InitializeAreYouSureShop() {
		_goAYSShop = _transform.Find("Anchor/OverlayPanel/AreYouSureShop").gameObject;
	}
	
	private void Yield_InitializeAreYouSureShop() {
		Hide(_goAYSShop);
	}
	
	/// <summary>
	/// Button handler that plays the select sound and opens the shop confirmation.
	/// Close_AreYouSureShop plays the return sound and hides it again.
	/// </summary>
	public void Show_AreYouSureShop() {
		SFXManager.instance.Select();
		Show(_goAYSShop);
	}
	
	public void Hide_AreYouSureShop() {
		Hide(_goAYSShop);
	}
	
	public void Close_AreYouSureShop() {
		SFXManager.instance.Return();
		Hide_AreYouSureShop();
	}
	
	private void InitializeAreYouSureRestart() {
		_goAYSRestart =  _transform.Find("Anchor/OverlayPanel/AreYouSureRestart").gameObject;
	}
	
	private void Yield_InitializeAreYouSureRestart() {
		Hide(_goAYSRestart);
	}
	
	/// <summary>
	/// Shows the restart confirmation. During game over it also calls UIGame.OnRestart at once, in
	/// addition to showing the dialog.
	/// </summary>
	public void Show_AreYouSureRestart() {
		Show(_goAYSRestart);
		if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.GAME_OVER)
			UIGame.instance.OnRestart();
	}
	
	/// <summary>
	/// Hides the restart confirmation. The switch on game state takes no further action in either
	/// the game-over or the paused case.
	/// </summary>
	public void Hide_AreYouSureRestart() {
		Hide(_goAYSRestart);
		
		switch(GameStateManager.instance.gameState)
		{
			case GameStateManager.GAME_STATE.GAME_OVER:
				break;
			case GameStateManager.GAME_STATE.PAUSE:
				break;
		}
	}
	
	public void Close_AreYouSureRestart() {
		SFXManager.instance.Return();
		Hide_AreYouSureRestart();
	}
	
	/// <summary>
	/// Initializes the start countdown.
	/// </summary>
	private void InitializeCountdown() {
		
		// Caches the countdown root, its header, icon, the two number labels and the fill circle.
		Transform tCountdown = _transform.Find("Anchor/OverlayPanel/Countdown");
		_goCountdown = tCountdown.gameObject;
		_goCountdownHeader = tCountdown.Find("CountdownHeader").gameObject;
		_goCountdownIcon = tCountdown.Find("CountdownIcon").gameObject;
		CountdownLabel = tCountdown.Find("CountdownLabel").GetComponent<UILabel>();
		CountdownLabel_1 = tCountdown.Find("CountdownLabel_1").GetComponent<UILabel>();
		CountdownCircle = tCountdown.Find("CountdownCircle").GetComponent<CircleFillWidget>();

		// Starts the circle at zero scale with empty labels, so nothing is visible before a Show
		// helper or the countdown coroutine sets them.
		CountdownCircle.transform.localScale = Vector3.zero;
		CountdownLabel.text = string.Empty;
		CountdownLabel_1.text = string.Empty;
	}
	
	private void Yield_InitializeCountdown() {
		Hide(_goCountdown);
	}
	
	/// <summary>
	/// Shows the countdown panel in one of two layouts. The circle is reset, enabled and scaled up
	/// to 2.7 in both.
	/// </summary>
	protected void Show_CountdownHelper() {
		CountdownCircle.ResetFill();
		CountdownCircle.Show(true);
		CountdownCircle.transform.localScale = new Vector3(2.7f, 2.7f, 2.7f);
		
		// Online with at least one network connection, the header and icon are shown and both
		// number labels are hidden. Otherwise only the first label is shown. That branch leaves
		// CountdownLabel_1 as it was.
		if(GameEngine.IsOnline && NetworkManager.CONNECTIONS > 0)
		{
			Show(_goCountdownHeader);
			Show(_goCountdownIcon);
			Hide(CountdownLabel.cachedGameObject);
			Hide(CountdownLabel_1.cachedGameObject);
		}
		else
		{
			Hide(_goCountdownHeader);
			Hide(_goCountdownIcon);
			Show(CountdownLabel.cachedGameObject);
		}
		
		Show(_goCountdown);
	}
	
	/// <summary>
	/// Turns off the circle, both labels, the header and the icon before hiding the root panel, so
	/// the next Show helper starts from hidden children.
	/// </summary>
	protected void Hide_CountdownHelper() {
		CountdownCircle.Show(false);
		Hide(_goCountdownHeader);
		Hide(_goCountdownIcon);
		Hide(CountdownLabel.cachedGameObject);
		Hide(CountdownLabel_1.cachedGameObject);
		
		Hide(_goCountdown);
	}
	
	/// <summary>
	/// Starts the countdown.
	/// </summary>
	protected void StartCountdownHelper() {
		Hide(_goCountdownHeader);
		Hide(_goCountdownIcon);
		Show(CountdownLabel.cachedGameObject);
		Show(CountdownLabel_1.cachedGameObject);
		
		Show(_goCountdown);
		StartCoroutine(StartCountdown_Coroutine());			
	}
	
	/// <summary>
	/// Timeline in real seconds: "3" at 0.1, "2" at 1.1, "1" at 2.1, the game starts at 3.1, and
	/// for ball-based games the ball count is set at 3.2. Every wait uses WaitForNonScaledSeconds,
	/// so the count runs even when Time.timeScale is zero.
	/// </summary>
	private IEnumerator StartCountdown_Coroutine() {
		CountdownLabel.text = "3";
		CountdownLabel_1.text = string.Empty;
		
		//3
		yield return StartCoroutine(WaitForNonScaledSeconds(0.1f));
		CountdownCircle.Show(true);
		// Each tick restarts the circle fill with the same arguments, so the meter animates once
		// per number.
		CountdownCircle.FillMeterOverTime(1f, 0f, 1f, null);
		
		CountdownLabel.text = "3";
		CountdownLabel_1.text = string.Empty;
		
		SFXManager.instance.GameCountdown();
		
		
		yield return StartCoroutine(WaitForNonScaledSeconds(1f));
		
		//2
		CountdownCircle.FillMeterOverTime(1f, 0f, 1f, null);

		CountdownLabel.text = "2";
		CountdownLabel_1.text = string.Empty;
		
		SFXManager.instance.GameCountdown();
		
		yield return StartCoroutine(WaitForNonScaledSeconds(1f));
		
		//1
		CountdownCircle.FillMeterOverTime(1f, 0f, 1f, null);
		
		// The final number moves to the second label while the first is cleared, so "1" uses
		// CountdownLabel_1's look and position.
		CountdownLabel.text = string.Empty;
		CountdownLabel_1.text = "1";
		
		SFXManager.instance.GameCountdown();
		
		yield return StartCoroutine(WaitForNonScaledSeconds(1f));
		
		// Clears the countdown visuals and plays the start sound and game music before the game
		// itself starts.
		Hide_CountdownHelper();
		SFXManager.instance.GameStart();
		
		SFXManager.instance.PlayGameMusic();
		
		Game.instance.StartGame();
		
		// The extra 0.1 real seconds pass after StartGame before SetBallsLeft is called.
		// SetBallsLeft runs only when the loaded game type is BALL_BASED.
		yield return StartCoroutine(WaitForNonScaledSeconds(0.1f));
		if(LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
		{
			Game.instance.SetBallsLeft();
		}
	}

	/// <summary>
	/// Caches the game-over panel's score, GP, rewards, social and button objects. It also picks
	/// which game-service icon the device uses and builds the bonus-type-to-pivot map.
	/// </summary>
	private void InitializeGameOver() {
		
		Transform tGameOver = _transform.Find("Anchor/MasterPanel/GameOver");
		_goGameOver = tGameOver.gameObject;
		// Allocates ten empty slots. This method does not fill them.
		Coins = new GameObject[10];
		Anim_GameOver = tGameOver.GetComponent<Animation>();
		GameOver_HighScore = tGameOver.Find("00_Score/HighScore_Value").GetComponent<UILabel>();
		_goGameOver_NewHighScore = tGameOver.Find("00_Score/NewHighScore_Title").gameObject; 
		GameOver_Score = tGameOver.Find("00_Score/Score_Value").GetComponent<UILabel>();
		GameOver_GP_Value = tGameOver.Find("01_GP/Value").GetComponent<UILabel>();
		tGameOver_PlayAgain = tGameOver.Find("Anchor_BottomRight/PlayAgain");
		tGameOver_MainMenu = tGameOver.Find("Anchor_BottomLeft/Menu");
		
		_gGameOver_SNS_AppleGameCenter = tGameOver.Find("03_SNS/Pivot/AppleGameCenter/Icon").gameObject;
		_tGameOver_SNS_Facebook = tGameOver.Find("03_SNS/Pivot/Facebook/Icon");
		_tGameOver_SNS_Twitter = tGameOver.Find("03_SNS/Pivot/Twitter/Icon");
		_gGameOver_SNS_Facebook = _tGameOver_SNS_Facebook.gameObject;
		_gGameOver_SNS_GooglePlay = tGameOver.Find("03_SNS/Pivot/GooglePlay/Icon").gameObject;
		_gGameOver_SNS_Twitter = _tGameOver_SNS_Twitter.gameObject;
		_gGameOver_SNS_Amazon = tGameOver.Find("03_SNS/Pivot/AmazonGameCenter/Icon").gameObject;

		_gGameOver_free_gold = tGameOver.Find("05_FreeGold").gameObject;
		
		_gGameOver_Score = tGameOver.Find("00_Score/Score_Value").gameObject;
		_gGameOver_Score_Parent = tGameOver.Find("00_Score").gameObject;
		_gGameOver_Score_Icon = tGameOver.Find("00_Score/Score_Icon").gameObject;
		_tGameOver_GP = tGameOver.Find("01_GP");
		_gGameOver_GP = _tGameOver_GP.gameObject;
		_gGameOver_GP_Value = tGameOver.Find("01_GP/Value").gameObject;
		_gGameOver_GP_Icon = tGameOver.Find("01_GP/Icon").GetComponent<UISprite>();
		_gGameOver_ITZ = tGameOver.Find("02_ITZ").gameObject;
		_tGameOver_Missions_Btn = tGameOver.Find("04_Missions");
		_gGameOver_Missions_Btn_Collider = tGameOver.Find("04_Missions/Collider").gameObject;
		_gGameOver_HighScore = tGameOver.Find("00_Score/HighScore_Title").gameObject;
		_gGameOver_HighScore_Value = tGameOver.Find("00_Score/HighScore_Value").gameObject;
		_gGameOver_ClickAnywhere = tGameOver.Find("ClickAnywhere").gameObject;
		_gGameOver_MainMenu_Btn_Collider = tGameOver.Find("Anchor_BottomLeft/Menu/Collider").gameObject;
		_gGameOver_Replay_Btn_Collider = tGameOver.Find("Anchor_BottomRight/PlayAgain/Collider").gameObject;
		
		_tGameOver_Twitter_container = tGameOver.Find("03_SNS/Pivot/Twitter");
		_tGameOver_Facebook_container = tGameOver.Find("03_SNS/Pivot/Facebook");
		_tGameOver_GooglePlay_container = tGameOver.Find("03_SNS/Pivot/GooglePlay");
		
		// All three game-service icons are turned off, then exactly one is turned back on: the
		// Amazon.IsAmazon() branch enables its own icon, and otherwise the GooglePlay one is
		// enabled. The enabled icon is kept in _gGameOver_DeviceGameCenterIcon, which the
		// animation code treats as a second social icon. The AppleGameCenter icon stays off here.
		_gGameOver_SNS_AppleGameCenter.SetActive(false);
		_gGameOver_SNS_Amazon.SetActive(false);
		_gGameOver_SNS_GooglePlay.SetActive(false);
		if(Amazon.IsAmazon())
		{
			_gGameOver_SNS_Amazon.SetActive(true);
			_gGameOver_DeviceGameCenterIcon = _gGameOver_SNS_Amazon;
		}
		else
		{
			_gGameOver_SNS_GooglePlay.SetActive(true);
			_gGameOver_DeviceGameCenterIcon = _gGameOver_SNS_GooglePlay;
		}
		
		Transform tITZ = tGameOver.Find("02_ITZ");

		// Dictionary.Add throws on a repeated key, so each bonus type may appear only once in this
		// list.
		_tITZ_Bonus = new Dictionary<Bonus.BONUS_TYPE, Transform>();
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_HOOP_SIZE, tITZ.Find("BonusBigHoop/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_CURRENCY,	tITZ.Find("BonusCurrencyBall/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_EXTRA_BALL, tITZ.Find("BonusExtraBall/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.CURRENCY,	tITZ.Find("BonusExtraCurrency/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.SCORE,	tITZ.Find("BonusExtraPoints/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_FREEZE_TIME, tITZ.Find("BonusFreezeTimeBall/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_MAGNET, tITZ.Find("BonusMagnetBall/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_MULTI_BALL, tITZ.Find("BonusMultiBall/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_PLASMA_A, tITZ.Find("BonusPlasmaABall/Pivot"));
		_tITZ_Bonus.Add(Bonus.BONUS_TYPE.POWER_UP_PLASMA_B, tITZ.Find("BonusPlasmaBBall/Pivot"));
	}
	
	private void Yield_InitializeGameOver() {
		Hide(_goGameOver);
	}
	
	/// <summary>
	/// Resets the panel before it is shown. The panel is hidden, the new-high-score badge and every
	/// bonus entry are set to zero alpha at once, and the social row is rearranged.
	/// </summary>
	private void PrepareGameOver() {
		
		Hide(_goGameOver);
		TweenAlpha.Begin(_goGameOver_NewHighScore, 0f, 0f);
		
		foreach (KeyValuePair<Bonus.BONUS_TYPE, Transform> kv in _tITZ_Bonus){
			Transform go = kv.Value;
			ITZ_Bonus_TweenAlpha(go, 0f, 0f);
		}
		
		// Hides the Twitter icon and spreads the two remaining containers to x -80 and x 80, so
		// the row stays balanced with one icon fewer.
		_gGameOver_SNS_Twitter.SetActive(false);
		_tGameOver_Facebook_container.transform.localPosition = new Vector3(-80.0f,0f,0f);
		_tGameOver_GooglePlay_container.transform.localPosition = new Vector3(80.0f,0f,0f);
	}
	

	
	
	/// <summary>
	/// Fades the four parts of one bonus entry together. A duration of 0 applies the alpha
	/// immediately. Each part is found by name, so the entry needs all four children.
	/// </summary>
	protected void ITZ_Bonus_TweenAlpha(Transform t, float duration, float alpha) {
		TweenAlpha.Begin(t.Find("+").gameObject, duration, alpha);
		TweenAlpha.Begin(t.Find("Icon").gameObject, duration, alpha);
		TweenAlpha.Begin(t.Find("Quantity").gameObject, duration, alpha);
		TweenAlpha.Begin(t.Find("Title").gameObject, duration, alpha);	
	}
	
	/// <summary>
	/// Stores the values the next game-over animation will show, and clears animateGameOver_shown
	/// so that Animate_GameOver can run once more.
	/// </summary>
	public void SetGameOverValues(int _score, int _highscore, int _GP, List<Transform> _rewards) {
		score = _score;
		highscore = _highscore;
		GP = _GP;
		rewards = _rewards;
		
		animateGameOver_shown = false;
	}

	
	/// <summary>
	/// Plays the game-over reveal. The score counts up, the high-score result appears, the social
	/// icons slide in, the GP count-up follows, and then the rewards are shown. It returns at once
	/// if it has already run for the current values.
	/// </summary>
	public void Animate_GameOver() {
		if (animateGameOver_shown)
			return;
		
		
		// The interstitial is requested here unless ENABLE_ALT_GAMEOVER_INTERSTITIAL is 0 or
		// missing. GetInt returns 0 for a missing key, so an absent setting still shows the ad.
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_ALT_GAMEOVER_INTERSTITIAL) == 0)
			GameOver_ShowAd();
		
		// Cancels tweens left from an earlier sequence so they cannot move the same objects while
		// the new one runs.
		GameOver_StopAllTweens();
		
		animateGameOver_shown = true;
		
		// While the sequence runs, the tap-anywhere catcher is on, the three buttons fade to alpha
		// 0 over 0.3 s, and their colliders are off. GameOver_SkipAnimation restores all of them.
		_gGameOver_ClickAnywhere.SetActive(true);
		HoopsUI.TweenAlphaChildren(_tGameOver_Missions_Btn, 0f, 0.3f, true);
		HoopsUI.TweenAlphaChildren(tGameOver_MainMenu, 0f, 0.3f, true);
		HoopsUI.TweenAlphaChildren(tGameOver_PlayAgain, 0f, 0.3f, true);
		
		_gGameOver_Missions_Btn_Collider.SetActive(false);
		_gGameOver_MainMenu_Btn_Collider.SetActive(false);
		_gGameOver_Replay_Btn_Collider.SetActive(false);
		
		rewardsCollected = rewards;
		GameOver_adShown = false;
		
		if (score > highscore)
		{
			isHighScore = true;
		}
		else
		{
			isHighScore = false;
		}
		
		// Social icons start invisible, and the rest of the sequence fades them in as they slide
		// down from y 100.
		TweenAlpha.Begin(_gGameOver_SNS_Facebook, 0f, 0f);
		TweenAlpha.Begin(_gGameOver_DeviceGameCenterIcon, 0f, 0f);
		
		if(_gGameOver_SNS_Twitter.activeSelf)
		{
			TweenAlpha.Begin(_gGameOver_SNS_Twitter, 0f, 0f);
		}
		
		TweenAlpha.Begin(_gGameOver_HighScore, 0.0f, 1.0f);
		TweenAlpha.Begin(_gGameOver_HighScore_Value, 0.0f, 1.0f);
	
		TweenAlpha.Begin(_gGameOver_GP_Icon.cachedGameObject, 0.0f, 0.0f);
		
		TweenAlpha.Begin(_gGameOver_GP_Value, 0.0f, 0.0f);
		
		// Over 1 s the score group rises to y 56 while the score text counts from 0 to score. Over
		// 1.7 s the group grows to 1.4 scale.
		LeanTween.moveLocalY(_gGameOver_Score_Parent, 56f, 1f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
		
		_tGameOver_SNS_Facebook.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
		_gGameOver_DeviceGameCenterIcon.transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
		_tGameOver_SNS_Twitter.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
		_goGameOver_NewHighScore.transform.localScale = Vector3.zero;
		
		LeanTween.value (_gGameOver_Score, updateScore, 0f, score, 1f).setUseEstimatedTime(true);
		LeanTween.scale(_gGameOver_Score_Parent, new Vector3(1.4f, 1.4f, 1.4f), 1.7f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
		// At 1.7 s a new high score pops the badge to full size and fades out the old high-score
		// labels. Otherwise the high-score labels are faded to full alpha.
		LeanTween.delayedCall(_goGameOver_NewHighScore, 1.7f, () => {
			if (isHighScore) {
				LeanTween.scale(_goGameOver_NewHighScore, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
				TweenAlpha.Begin(_goGameOver_NewHighScore, 0.3f, 1.0f);
				TweenAlpha.Begin(_gGameOver_HighScore, 0.3f, 0.0f);
				TweenAlpha.Begin(_gGameOver_HighScore_Value, 0.3f, 0.0f);
			} else {
				TweenAlpha.Begin(_gGameOver_HighScore, 0.3f, 1.0f);
				TweenAlpha.Begin(_gGameOver_HighScore_Value, 0.3f, 1.0f);
			}
		});
		// Also at 1.7 s the score group shrinks back to scale 1 and moves to y 118 over 0.2 s.
		// When that move completes, the social icons drop to y 0 and fade in.
		LeanTween.scale(_gGameOver_Score_Parent, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeOutBack).setDelay(1.7f).setUseEstimatedTime(true);
		LeanTween.moveLocalY(_gGameOver_Score_Parent, 118f, 0.2f).setEase(LeanTweenType.easeOutBack).setDelay(1.7f).setOnComplete(() => {
			LeanTween.moveLocal(_gGameOver_SNS_Facebook, new Vector3(0f, 0f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack);
			LeanTween.moveLocal(_gGameOver_DeviceGameCenterIcon, new Vector3(0f, 0f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack);
			if(_gGameOver_SNS_Twitter.activeSelf)
				LeanTween.moveLocal(_gGameOver_SNS_Twitter, new Vector3(0f, 0f, 0f), 0.3f).setEase(LeanTweenType.easeOutBack);
			TweenAlpha.Begin(_gGameOver_SNS_Facebook, 0.1f, 1.0f);
			TweenAlpha.Begin(_gGameOver_DeviceGameCenterIcon, 0.1f, 1.0f);
			if(_gGameOver_SNS_Twitter.activeSelf)
				TweenAlpha.Begin(_gGameOver_SNS_Twitter, 0.1f, 1.0f);
		}).setUseEstimatedTime(true);
		// The GP group starts at (-48, 0). At 2.2 s it slides to (-48, -178), its icon scales to
		// 0.5, and its icon and value fade in.
		_tGameOver_GP.localPosition = new Vector3(-48, 0, 0);
		LeanTween.delayedCall(_gGameOver_GP, 2.2f, () => {
			LeanTween.moveLocal(_gGameOver_GP, new Vector3(-48f, -178f, 0f), 0.5f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
			LeanTween.scale(_gGameOver_GP_Icon.cachedGameObject, new Vector3(0.5f, 0.5f, 0.5f), 0.2f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
			TweenAlpha.Begin(_gGameOver_GP_Value, 0.5f, 1f);
			TweenAlpha.Begin(_gGameOver_GP_Icon.cachedGameObject, 0.2f, 1f);
		});
		// From 2.2 s the GP text counts from 0 to GP over 0.5 s. When the count finishes, the
		// rewards are started and GameOver_SkipAnimation settles the screen into its final state.
		LeanTween.value (_gGameOver_GP_Value, updateGP, 0f, GP, 0.5f).setDelay(2.2f).setOnComplete(() => {
			GameOver_ShowRewards();
			GameOver_SkipAnimation();
		}).setUseEstimatedTime(true);
		// At 2.7 s the GP group slides left to x -204, the position GameOver_ResetGUI also uses
		// for its final layout.
		LeanTween.moveLocal(_gGameOver_GP, new Vector3(-204f, -178f, 0f), 0.1f).setDelay(2.7f).setEase(LeanTweenType.linear).setUseEstimatedTime(true);
	}
	
	
	/// <summary>
	/// With skipInAnimation set, the reward cycle starts directly. Otherwise each reward first
	/// plays its entry animation and only then joins the cycle.
	/// </summary>
	private void GameOver_ShowRewards(bool skipInAnimation = false) {
		
		if (skipInAnimation) {
			GameOver_ITZ_CycleAnimation(rewardsCollected, 0f, 0);
		} else {
			GameOver_ITZ_InAnimation(rewardsCollected, 0f, 0);
		}
	}
	
	/// <summary>
	/// Brings rewards in one at a time. Each is scaled from zero and moved from (-240, 160) to
	/// (-140, 0) over 0.5 s while fading in. An empty list does nothing.
	/// </summary>
	private void GameOver_ITZ_InAnimation(List<Transform> l, float timeDelay, int animIndex) {
		if (l.Count > 0) {
			GameObject lGameObject = l[animIndex].gameObject;
			LeanTween.delayedCall(lGameObject, timeDelay, () => {
				l[animIndex].localScale = Vector3.zero;
				l[animIndex].localPosition = new Vector3(-240f, 160f, 100f);
				
				LeanTween.scale(lGameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
				LeanTween.moveLocal(lGameObject, new Vector3(-140f, 0f, 100f), 0.5f).setEase(LeanTweenType.easeOutBack).setUseEstimatedTime(true);
				
				ITZ_Bonus_TweenAlpha(l[animIndex], 0.5f, 1f);
				
				// A single reward stays on screen after its entry and never enters the cycle.
				if(l.Count < 2) return;

				// After 1 s the reward fades out over 0.2 s. The next index then enters 0.2 s
				// later, and after the last one the cycle starts 0.5 s later from index 0. With 3
				// rewards the entries begin at 0, 1.2 and 2.4 s, and the cycle at 3.6 s.
				LeanTween.delayedCall(lGameObject, 1f, () => {
					ITZ_Bonus_TweenAlpha(l[animIndex], 0.2f, 0f);
					l[animIndex].localScale = Vector3.one;
					if (animIndex < l.Count-1) {
						animIndex++;
						GameOver_ITZ_InAnimation(l, 0.2f, animIndex);
					} else {
						GameOver_ITZ_CycleAnimation(l, 0.5f, 0);
					}
				}).setUseEstimatedTime(true);

			}).setUseEstimatedTime(true);
		}
	}
	
	/// <summary>
	/// Shows one reward at a time, endlessly. The current entry is placed at y -10, rises to y 0
	/// over 0.3 s and fades in. It accepts a null or empty list.
	/// </summary>
	private void GameOver_ITZ_CycleAnimation(List<Transform> l, float timeDelay, int animIndex) {
		if (null != l && l.Count > 0) {
			GameObject lGameObject = l[animIndex].gameObject;
			// Cancels anything still pending on this reward's object, so the cycle and any
			// unfinished entry chain do not both drive it.
			LeanTween.cancel(lGameObject);
			LeanTween.delayedCall(lGameObject, timeDelay, () => {
				l[animIndex].localPosition = new Vector3(-140, -10, 100);
				
				LeanTween.moveLocalY(lGameObject, 0f, 0.3f).setUseEstimatedTime(true);
				
				ITZ_Bonus_TweenAlpha(l[animIndex], 0.4f, 1f);
				
				if(l.Count < 2) return;
				
				// After 1 s the reward drifts to y 10 and fades out. The shared animIndex is then
				// advanced and wrapped: with 3 rewards it goes 0, 1, 2, 0.
				LeanTween.delayedCall(lGameObject, 1f, () => {
					LeanTween.moveLocalY(lGameObject, 10f, 0.3f).setUseEstimatedTime(true);
					ITZ_Bonus_TweenAlpha(l[animIndex], 0.3f, 0f);
					animIndex++;
					if (animIndex > l.Count - 1) {
						animIndex = 0;
					}
				}).setUseEstimatedTime(true);
				
				// The 1.3 s call reads the same captured animIndex that the 1 s call advanced, so
				// it starts the next reward rather than repeating this one.
				LeanTween.delayedCall(lGameObject, 1.3f, () => {
					GameOver_ITZ_CycleAnimation(l, 0f, animIndex);
				}).setUseEstimatedTime(true);
			}).setUseEstimatedTime(true);
		}
	}
	
	/// <summary>
	/// Starts the interstitial coroutine on UIGame and sets the guard, so further calls do nothing
	/// until Animate_GameOver clears it.
	/// </summary>
	public void GameOver_ShowAd() {
		if (GameOver_adShown) {
			return;
		}

		StartCoroutine(UIGame.instance.ShowInterstitialAd());
		
		GameOver_adShown = true;
	}
	
	/// <summary>
	/// Jumps the screen to its end state. The buttons return at full alpha with working colliders,
	/// the tap catcher goes away, all tweens stop, and GameOver_ResetGUI sets the values and
	/// positions the animation ends at. The GP count-up calls it too.
	/// </summary>
	public void GameOver_SkipAnimation() {
		
		HoopsUI.TweenAlphaChildren(_tGameOver_Missions_Btn, 0f, 1f, true);
		HoopsUI.TweenAlphaChildren(tGameOver_MainMenu, 0f, 1f, true);
		HoopsUI.TweenAlphaChildren(tGameOver_PlayAgain, 0f, 1f, true);
		
		_gGameOver_MainMenu_Btn_Collider.SetActive(true);
		_gGameOver_Replay_Btn_Collider.SetActive(true);
		_gGameOver_Missions_Btn_Collider.SetActive(true);
		_gGameOver_ClickAnywhere.SetActive(false);
		
		GameOver_StopAllTweens();
		
		GameOver_ResetGUI();
	}
	
	/// <summary>
	/// Sets the final game-over layout. The score text comes from StatsManager's earned total, not
	/// from the stored score field. The GP text is StatsManager's currency times the active
	/// multiplier.
	/// </summary>
	protected void GameOver_ResetGUI() {
		GameOver_Score.text = string.Format("{0:N0}", StatsManager.instance.earnedTotalScore);
		
		// The quad option overrides the double option. With currency 150, double on and quad on,
		// multi is 4 and the text reads 600. With only double on it reads 300.
		int multi = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == 1 ? 2 : 1;
		multi = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == 1 ? 4 : multi;
		
		GameOver_GP_Value.text = (StatsManager.instance.currency * multi).ToString();
		
		_gGameOver_Score_Parent.transform.localPosition = new Vector3(0f, 118f, 0f);
		_gGameOver_Score_Parent.transform.localScale = Vector3.one;
		
		TweenAlpha.Begin(_gGameOver_SNS_Facebook, 0, 1f);
		TweenAlpha.Begin(_gGameOver_DeviceGameCenterIcon, 0, 1f);
		
		if(_gGameOver_SNS_Twitter.activeSelf) {
			TweenAlpha.Begin(_gGameOver_SNS_Twitter, 0, 1f);
		}
		
		TweenAlpha.Begin(_gGameOver_GP_Icon.cachedGameObject, 0, 1f);
		TweenAlpha.Begin(_gGameOver_GP_Value, 0, 1f);
		
		// A new high score shows the badge and hides the old high-score labels. Otherwise the
		// labels are shown at full alpha.
		if (isHighScore) {
			TweenAlpha.Begin(_goGameOver_NewHighScore, 0, 1f);
			Show(_goGameOver_NewHighScore);
			TweenAlpha.Begin(_gGameOver_HighScore, 0f, 0.0f);
			TweenAlpha.Begin(_gGameOver_HighScore_Value, 0f, 0.0f);
		} else {
			TweenAlpha.Begin(_gGameOver_HighScore, 0, 1f);
			TweenAlpha.Begin(_gGameOver_HighScore_Value, 0, 1f);
		}
			
		_tGameOver_SNS_Facebook.localPosition = Vector3.zero;
		_gGameOver_DeviceGameCenterIcon.transform.localPosition = Vector3.zero;
		_tGameOver_SNS_Twitter.localPosition = Vector3.zero;
		
		//GP
		_tGameOver_GP.localPosition = new Vector3(-204, -178, 0);
		_gGameOver_GP_Icon.cachedTransform.localScale = Vector3.one * 0.5f;

		// Each reward is placed at (-140, 0) at full scale and made invisible before the cycle
		// starts. The cycle then fades the entries in one by one.
		if (null != rewardsCollected) {
			foreach (Transform t in rewardsCollected) {
				t.localPosition = new Vector3(-140, 0, 0);
				t.localScale = Vector3.one;
				ITZ_Bonus_TweenAlpha(t, 0f, 0f);
			}
		}
		
		GameOver_ShowRewards(true);
	}
	
	/// <summary>
	/// Cancels every tween and delayed call registered on the game-over objects. This includes each
	/// reward's object, so both the entry chain and the cycle chain stop.
	/// </summary>
	public void GameOver_StopAllTweens() {
		LeanTween.cancel(_gGameOver_Score);
		LeanTween.cancel(_gGameOver_Score_Parent);
		
		LeanTween.cancel(_gGameOver_SNS_Facebook);
		LeanTween.cancel(_gGameOver_DeviceGameCenterIcon);
		
		// The Twitter icon is cancelled only while it is active, matching the guards that start
		// its tweens.
		if(_gGameOver_SNS_Twitter.activeSelf)
			LeanTween.cancel(_gGameOver_SNS_Twitter);
		LeanTween.cancel(_gGameOver_GP);
		LeanTween.cancel(_gGameOver_GP_Icon.cachedGameObject);
		LeanTween.cancel(_gGameOver_GP_Value);
		
		if (null != rewardsCollected) {
			foreach (Transform t in rewardsCollected) {
				LeanTween.cancel(t.gameObject);
			}
		}
	}
	
	/// <summary>
	/// LeanTween.value callback. It truncates the float and adds group separators, so 1234.8 shows
	/// as "1,234".
	/// </summary>
	void updateScore(float val) {
		GameOver_Score.text = string.Format("{0:N0}", (int)val);
	}
	
	/// <summary>
	/// LeanTween.value callback for the GP count-up. The float is truncated and shown without
	/// separators, so 1234.8 shows as "1234".
	/// </summary>
	void updateGP(float val) {
		int newGP = (int)val;
		GameOver_GP_Value.text = newGP.ToString("");
	}
	
	/// <summary>
	/// Resets the panel through PrepareGameOver before showing it. The free-gold element is hidden
	/// unless the incentivized option is stored as 1.
	/// </summary>
	protected void Show_GameOver() {
		PrepareGameOver();
		Show(_goGameOver);
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != 1) {
			Hide(_gGameOver_free_gold);
		}
	}
	
	protected void Hide_GameOver() {
		Hide(_goGameOver);
	}
	
	#region GAMEOVER VS MODE
	
	/// <summary>
	/// Builds one display per player position from children named "Rack0" plus the index, for
	/// example Rack00 and Rack01. Each display gets one "Full" ball object per ball at that
	/// location. Racks that are not found are skipped, so list indices can differ from rack
	/// numbers.
	/// </summary>
	private void InitializeGameOverThreePoint() {
		Transform tGameOverThreePoint = _transform.Find("Anchor/MasterPanel/GameOverThreePoint");
		_goGameOverThreePoint = tGameOverThreePoint.gameObject;
		
		_gameOver3PointRackDisplay = new List<GameOver3PointRackDisplay>();
		
		// The number of player positions in the tuning sets how many racks are looked for.
		int maxRack = GameTuning.instance.inGameTuning.playerPositions.Length;
		
		for (int r = 0; r < maxRack; r++) {
			GameOver3PointRackDisplay tmp = new GameOver3PointRackDisplay();
			tmp.fullBall  = new List<GameObject>();
			
			Transform t = tGameOverThreePoint.Find("Rack0"+r);
			
			if (t != null) {
				int maxBall = LoadManager.instance.myNumBallsPerLocation;
				for (int i = 0; i < maxBall; i++) {
					tmp.fullBall.Add(t.Find("Rack/Ball" + i + "/Full").gameObject);
				}
				
				tmp.scoreLabel = t.Find("Score/Label").GetComponent<UILabel>();
				tmp.score = 0;
				
				_gameOver3PointRackDisplay.Add(tmp);
			}
		}
		
		_gameOver3PointTotalScore = tGameOverThreePoint.Find("Total/Score/Label").GetComponent<UILabel>();
		
		ResetGameOverThreePoint();
	}
	
	private void Yield_InitializeGameOverThreePoint() {
		Hide(_goGameOverThreePoint);
	}
	
	/// <summary>
	/// Sums the rack scores into the total label. With rack scores 3, 5 and 0 the total reads 8.
	/// </summary>
	private void PrepareGameOverThreePoint() {
		int playersTotalScore = 0;
		
		for (int i = 0; i < _gameOver3PointRackDisplay.Count; i++) {
			playersTotalScore += _gameOver3PointRackDisplay[i].score;
		}
		
		_gameOver3PointTotalScore.text = playersTotalScore.ToString();
	}
	
	/// <summary>
	/// Hides every filled ball, sets each rack score and label to 0, and sets the total label to
	/// "0".
	/// </summary>
	protected void ResetGameOverThreePoint() {
		for (int i = 0; i < _gameOver3PointRackDisplay.Count; i++) {
			for (int j = 0; j < _gameOver3PointRackDisplay[i].fullBall.Count; j++) {
				Hide(_gameOver3PointRackDisplay[i].fullBall[j]);
			}
			_gameOver3PointRackDisplay[i].score = 0;
			_gameOver3PointRackDisplay[i].scoreLabel.text = _gameOver3PointRackDisplay[i].score.ToString();
		}
		
		_gameOver3PointTotalScore.text = "0";
	}
	
	protected void Show_GameOverThreePoint() {
		PrepareGameOverThreePoint();
		Show(_goGameOverThreePoint);
	}
	
	protected void Hide_GameOverThreePoint() {
		Hide(_goGameOverThreePoint);
	}
	
	/// <summary>
	/// Marks one ball as scored and adds 1 to that rack's score. The last ball index earns 1 extra:
	/// with 5 balls per rack, ball 4 adds 2 and the others add 1. Row is an index into the found
	/// racks.
	/// </summary>
	public void SetRackBall(int row, int ball) {
		Show(_gameOver3PointRackDisplay[row].fullBall[ball]);
		_gameOver3PointRackDisplay[row].score++;
		if (ball == _gameOver3PointRackDisplay[row].fullBall.Count-1) {
			// Bonus Score, Ball got in at the first throw
			_gameOver3PointRackDisplay[row].score += 1;
		}
		
		_gameOver3PointRackDisplay[row].scoreLabel.text = _gameOver3PointRackDisplay[row].score.ToString();
	}
	#endregion
	
	/// <summary>
	/// Initializes the missions.
	/// </summary>
	private void InitializeMissions() {
		// Caches the missions panel: title labels, reward row, close button, the three mission
		// widgets with their complete markers, the two backings and the overlay collider.
		Transform tMissions = _transform.Find("Anchor/MasterPanel/Missions");
		_goMissions = tMissions.gameObject;
		_goMissionsTitle = tMissions.Find("Title").gameObject;
		_missionsTitleLabel = tMissions.Find("Title/Label").gameObject;
		_missionsTitleLabelComplete = tMissions.Find("Title/LabelComplete").gameObject;
		_goMissionsReward = tMissions.Find("03_MissionReward").gameObject;
		_goMissionsClose = tMissions.Find("Close").gameObject;
		Missions_Reward_Icon = tMissions.Find("03_MissionReward/Icon").GetComponent<UISprite>();
		Missions_Reward_Value = tMissions.Find("03_MissionReward/Value").GetComponent<UILabel>();
		Mission0 = tMissions.Find("00_Mission0").GetComponent<MissionWidget>();
		Mission1 = tMissions.Find("01_Mission1").GetComponent<MissionWidget>();
		Mission2 = tMissions.Find("02_Mission2").GetComponent<MissionWidget>();
		_goMission0Complete = tMissions.Find("00_Mission0/Complete").gameObject;
		_goMission1Complete = tMissions.Find("01_Mission1/Complete").gameObject;
		_goMission2Complete = tMissions.Find("02_Mission2/Complete").gameObject;
		_goMissionBackingLong = tMissions.Find("Backing/BackingLong").gameObject;
		_goMissionBackingMedium = tMissions.Find("Backing/BackingMedium").gameObject;
		_missionsOverlay = tMissions.Find("Overlay").gameObject;
		_missionsOverlayCollider = _missionsOverlay.GetComponent<BoxCollider>();
	}

	/// <summary>
	/// Hides the missions panel together with its title, reward and close parts, which later
	/// screens show one by one.
	/// </summary>
	private void Yield_InitializeMissions() {
		Hide(_goMissions);
		Hide(_goMissionsTitle);
		Hide(_goMissionsReward);
		Hide(_goMissionsClose);
	}
	
	/// <summary>
	/// Hides the missions.
	/// </summary>
	protected void Hide_Missions() {
		Hide(_goMissions);
	}
	
	/// <summary>
	/// Name is according animation in inGamePanel:GameOver (GameOver to Missions animation). (This must be public as it is called from animation events.
	/// </summary>
	public void GameOver_Missions() {
		SFXManager.instance.Select();
		
		MissionManager mm = MissionManager.instance;
		
		// Slot 0 shows the hard mission, slot 1 the medium mission and slot 2 the easy mission.
		Mission0.SetProgress(mm.currentHardMission.missionProgess);
		Mission1.SetProgress(mm.currentMediumMission.missionProgess);
		Mission2.SetProgress(mm.currentEasyMission.missionProgess);
		
		// This screen uses the plain title and the medium backing, shows no reward row, and shows
		// no mission as complete.
		_missionsTitleLabel.SetActive(true);
		_missionsTitleLabelComplete.SetActive(false);
		
		Show(_goMissions);
		Show(_goMissionsClose);
		
		Show(_goMissionsTitle);
		Hide(_goMissionsReward);
		Show(_goMissionBackingMedium);
		Hide(_goMissionBackingLong);
		
		Mission0.SetCompleteActive(false);
		Mission1.SetCompleteActive(false);
		Mission2.SetCompleteActive(false);
		
		Hide(_goGameOver);
		
		// Tags the analytics view with the current mode, game type detail, environment and game
		// state before the view event is sent.
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_MODE, LoadManager.instance.myGameMode.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_TYPE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_STATE, GameStateManager.instance.gameState.ToString());
		Analytics.TrackEvent("Missions", "View", string.Empty, 0, true);
	}
	
	/// <summary>
	/// Name is according animation in inGamePanel:GameOver_Missions (Missions to GameOver animation). (This must be public as it is called from animation events.
	/// </summary>
	public void Missions_GameOver() {
		SFXManager.instance.Return();
		Hide(_goMissions);
		Hide(_goMissionsClose);
		
		Show(_goGameOver);
		
		PrepareGameOver();
		Show_GameOver();
		Animate_GameOver();
	}
	
	#region PAUSE
	
	/// <summary>
	/// Caches the pause panel, its settings and missions sections, and the option toggles and
	/// sliders, which live under a separate settings scroll panel.
	/// </summary>
	private void InitializePause() {
		
		Transform tPause = _transform.Find("Anchor/MasterPanel/Pause");
		Transform tSettings = _transform.Find("Anchor/MasterPanel/ScrollPanel_Settings");
		
		_goSettings = tSettings.gameObject;
		_goPause =  tPause.gameObject;
		_goPauseSettings = tPause.Find("Settings").gameObject;
		_goPauseMissions = tPause.Find("Missions").gameObject;
		Animation_Pause = tPause.GetComponent<Animation>();
		
		Pause_Options_Multiplier2x = tSettings.Find("Grid/05_Multiplier2x").GetComponent<OptionsWidget_Toggle>();
		Pause_Options_Multiplier4x = tSettings.Find("Grid/06_Multiplier4x").GetComponent<OptionsWidget_Toggle>();
		Pause_Options_InfinitePowerups = tSettings.Find("Grid/07_InfinitePowerups").GetComponent<OptionsWidget_Toggle>();
		Pause_Options_Cloth = tSettings.Find("Grid/04_Cloth").GetComponent<OptionsWidget_Toggle>();
		Pause_Options_VisualFilter = tSettings.Find("Grid/08_VisualFilter").GetComponent<OptionsWidget_Toggle>();
		Pause_Options_LandscapeMode = tSettings.Find("Grid/09_LandscapeMode").GetComponent<OptionsWidget_Toggle>();
		
		Pause_Settings_Music = tSettings.Find("Grid/00_Music/Slider").GetComponent<UISlider>();
		Pause_Settings_SFX = tSettings.Find("Grid/01_SoundFX/Slider").GetComponent<UISlider>();
		Pause_Settings_ShotSensitivity = tSettings.Find("Grid/02_ShotSensitivity/Slider").GetComponent<UISlider>();
		Pause_Settings_TurnSpeed = tSettings.Find("Grid/03_TurnSpeed/Slider").GetComponent<UISlider>();
	}
	
	/// <summary>
	/// Loads every toggle and slider from PlayerPrefs, where a toggle is on only for a stored 1.
	/// The panels stay active for one more frame and are hidden by Yield2_InitializePause.
	/// </summary>
	private void Yield_InitializePause() {
		Pause_Options_VisualFilter.toggleValue = PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey) == 1;
		Pause_Options_Cloth.toggleValue = PlayerPrefs.GetInt(GameEngine.OptionsClothKey) == 1;
		Pause_Options_Multiplier2x.toggleValue = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == 1;
		Pause_Options_Multiplier4x.toggleValue = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == 1;
		Pause_Options_InfinitePowerups.toggleValue = PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey) == 1;
		Pause_Options_LandscapeMode.toggleValue = PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == 1;
		
		Pause_Settings_Music.value = PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey);
		Pause_Settings_SFX.value = PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey);
		Pause_Settings_ShotSensitivity.value = PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey);
		Pause_Settings_TurnSpeed.value = PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey);
		
		StartCoroutine(Yield2_InitializePause());
	}
	
	private IEnumerator Yield2_InitializePause() {
		yield return 0;
		Hide(_goPause);
		Hide(_goSettings);
		Hide(_goPauseSettings);
		Hide(_goPauseMissions);
	}
	
	/// <summary>
	/// Resets the pause screen to a neutral state, with the settings section, missions parts and
	/// title bar hidden and no mission marked complete. It also refreshes the currency display.
	/// </summary>
	private void PreparePause() {
		
		Hide(_goPauseSettings);
		
		//default
		Hide(_goMissions);
		Hide(_goMissionsClose);
		Hide(_goMissionsTitle);
		Hide(_goMissionsReward);
		Hide(_goTitleBar);
		
		Mission0.SetCompleteActive(false);
		Mission1.SetCompleteActive(false);
		Mission2.SetCompleteActive(false);
		
		UpdateGPDisplay();
		
		// The double multiplier toggle is disabled when double currency or the VIP package is
		// owned, or when unlockAll is set. The quad toggle follows the same rule for quad
		// currency.
		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency.ToString())
			|| SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString())
			|| GameTuningCommon.instance.unlockAll) {
				Pause_Options_Multiplier2x.DisableToggle();
		}
		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.QuadCurrency.ToString())
			|| SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString())
			|| GameTuningCommon.instance.unlockAll) {
				Pause_Options_Multiplier4x.DisableToggle();
		}
	}
	
	/// <summary>
	/// Opens the pause screen on the tab the player last chose. A stored 1 means settings and
	/// anything else means missions. It then snapshots every option and slider for Hide_Pause to
	/// compare.
	/// </summary>
	protected void Show_Pause() {
		PreparePause();
		
		Show(_goTitleBar);
	
		if (PlayerPrefs.GetInt(GameEngine.PauseMissionsSettingsKey) == 1) {
			Show_PauseSettings(); // skip anims
		} else {
			Show_PauseMissions(); //skip anims
		}
		
		pauseOptionsMultiplier2x = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey);
		pauseOptionsMultiplier4x = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey);
		pauseOptionsInfinitePowerups = PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey);
		pauseOptionsCloth = PlayerPrefs.GetInt(GameEngine.OptionsClothKey);
		pauseOptionsVisualFilter = PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey);
		pauseSettingsMusic = PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey);
		pauseSettingsSfx = PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey);
		pauseSettingsShotSensitivity = PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey);
		pauseSettingsTurnSpeed = PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey);
	}
	
	/// <summary>
	/// Closes every pause section and the title bar. Each option or slider that differs from the
	/// snapshot sends one analytics event carrying its new value.
	/// </summary>
	protected void Hide_Pause() {
		Hide(_goPause);
		Hide(_goSettings);
		Hide(_goMissions);
		Hide(_goPauseMissions);
		Hide(_goTitleBar);
				
		if (pauseOptionsMultiplier2x != PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey)) {
			Analytics.TrackEvent("Settings", "Toggle Setting", "Multiplier 2x", PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey), true);
		}
		
		if (pauseOptionsMultiplier4x != PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey)) {
			Analytics.TrackEvent("Settings", "Toggle Setting", "Multiplier 4x",PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey), true);
		}
		
		if (pauseOptionsInfinitePowerups != PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey)) {
			Analytics.TrackEvent("Settings", "Toggle Setting", "Infinite Power-ups", PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey), true);

		}
		
		if (pauseOptionsCloth != PlayerPrefs.GetInt(GameEngine.OptionsClothKey)) {
			Analytics.TrackEvent("Settings", "Toggle Setting", "Cloth", PlayerPrefs.GetInt(GameEngine.OptionsClothKey), true);
		}
		
		if (pauseOptionsVisualFilter != PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey)) {
			Analytics.TrackEvent("Settings", "Toggle Setting", "Visual Filter", PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey), true);
		}
		
		// Slider values are sent as rounded percentages: a music volume of 0.756 is sent as 76.
		// The comparison is exact float equality with the snapshot.
		if (pauseSettingsMusic != PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey)) {
			Int64 val = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey)*100));
			Analytics.TrackEvent("Settings", "Slider Setting", "Music Volume", val, true);
		}
		
		if (pauseSettingsSfx != PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey)) {
			Int64 val = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey)*100));
			Analytics.TrackEvent("Settings", "Slider Setting", "SFX Volume", val, true);
		}
		
		if (pauseSettingsShotSensitivity != PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey)) {
			Int64 val = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey)*100));
			Analytics.TrackEvent("Settings", "Slider Setting", "Shot Sensitivity", val, true);
		}
		
		if (pauseSettingsTurnSpeed != PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey)) {
			Int64 val = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey)*100));
			Analytics.TrackEvent("Settings", "Slider Setting", "Turn Speed", val, true);
		}
		
	}
	
	/// <summary>
	/// Shows the missions tab with current progress, then tags and sends the same missions view
	/// event as GameOver_Missions.
	/// </summary>
	protected void Show_PauseMissions() {

		MissionManager mm = MissionManager.instance;
		
		Mission0.SetProgress(mm.currentHardMission.missionProgess);
		Mission1.SetProgress(mm.currentMediumMission.missionProgess);
		Mission2.SetProgress(mm.currentEasyMission.missionProgess);
		
		
		Show(_goPauseMissions);
		Show(_goMissions);
		
		// The overlay is switched off here.
		_missionsOverlay.SetActive(false);
		
		// Opening the tab while the pause panel is closed shows the panel. When the panel is
		// already open, the settings section is hidden, which switches tabs.
		if (!_goPause.gameObject.activeSelf) {
			Show(_goPause);
		} else {
			Hide(_goPauseSettings);
			Hide(_goSettings);
		}

		_currentPauseScreen = PAUSE_SCREEN.MISSIONS;
		
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_MODE, LoadManager.instance.myGameMode.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_TYPE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_STATE, GameStateManager.instance.gameState.ToString());
		Analytics.TrackEvent("Missions", "View", string.Empty, 0, true);
	}
		
	/// <summary>
	/// Settings counterpart of Show_PauseMissions: it shows the settings sections and, if the pause
	/// panel is already open, hides the missions ones.
	/// </summary>
	private void Show_PauseSettings() {
		Show(_goPauseSettings);
		Show(_goSettings);
		
		if (!_goPause.gameObject.activeSelf) {
			Show(_goPause);
		} else {
			Hide(_goMissions);
			Hide(_goPauseMissions);
		}
		
		_currentPauseScreen = PAUSE_SCREEN.SETTINGS;
	}
	
	/// <summary>
	/// Tab button handler. It does nothing when the tab is already shown; otherwise it switches and
	/// stores 0, so the next pause opens on missions.
	/// </summary>
	public void Pause_Missions() {
		if (PAUSE_SCREEN.MISSIONS == _currentPauseScreen) {
			return;
		}
		
		SFXManager.instance.Select();
		Show_PauseMissions();
		PlayerPrefs.SetInt(GameEngine.PauseMissionsSettingsKey, 0);
	}
	
	/// <summary>
	/// Tab button handler. It does nothing when settings is already shown; otherwise it switches
	/// and stores 1, so the next pause opens on settings.
	/// </summary>
	public void Pause_Settings() {
		if (PAUSE_SCREEN.SETTINGS == _currentPauseScreen) {
			return;
		}
		
		SFXManager.instance.Select();
		Show_PauseSettings();
		PlayerPrefs.SetInt(GameEngine.PauseMissionsSettingsKey, 1);
	}
	
	private enum PAUSE_SCREEN {
		MISSIONS,
		OPTIONS,
		SETTINGS
	}
	
	/// <summary>
	/// Keeps the two currency multipliers exclusive. Turning one on switches the other off, while
	/// turning one off changes nothing. Other toggle types are ignored.
	/// </summary>
	public void ToggleMultipliers(OptionsWidget_Toggle.TOGGLE type, bool value) {
		switch (type) {
			case OptionsWidget_Toggle.TOGGLE.MULTIPLIER_DOUBLE:
				if (value) Pause_Options_Multiplier4x.toggleValue = false;
				break;
			case OptionsWidget_Toggle.TOGGLE.MULTIPLIER_QUAD:
				if (value) Pause_Options_Multiplier2x.toggleValue = false;
				break;
		}
	}
	#endregion 
	
	/// <summary>
	/// Waits on real time rather than scaled time, so it still finishes when Time.timeScale is
	/// zero. A wait of zero or less ends without yielding.
	/// </summary>
	protected IEnumerator WaitForNonScaledSeconds(float waitTime)
	{
		float endTime = Time.realtimeSinceStartup + waitTime;
		while (endTime > Time.realtimeSinceStartup) {
			
			yield return 0;
		}
	}

	#region Online Game Over
	/// <summary>
	/// Caches the online versus results panel, its player result widgets, status widget, reward
	/// info and buttons, and sets up the status widget's texts.
	/// </summary>
	private void InitializeGameOverOnlineResults() {
		
		Transform tOnlineGameOver = _transform.Find("Anchor/MasterPanel/GameOverOnlineVsResults");
		_goGameOverOnlineResults = tOnlineGameOver.gameObject;
		
		_goGameOverVs = tOnlineGameOver.Find("VS").gameObject;
		
		_gameOverTitleLabel = tOnlineGameOver.Find("Title/Label").GetComponent<UILabel>();
		
		_tLocalPlayerResultsTrans = tOnlineGameOver.Find("LocalPlayerResults");
		_localPlayerInfo = _tLocalPlayerResultsTrans.GetComponent<UIOnlinePlayerResultsWidget>();
		
		_tOpponentPlayerResultsTrans = tOnlineGameOver.Find("NetworkPlayerResults");
		_opponentPlayerInfo = _tOpponentPlayerResultsTrans.GetComponent<UIOnlinePlayerResultsWidget>();
		
		_p2pStatus = tOnlineGameOver.GetComponentInChildren<UIP2PStatusWidget>();
		
		// The rematch bonus comes from PlayerPrefs, with 25 used when no value is stored.
		int vsRematchBonus = PlayerPrefs.GetInt("VsRematchBonus", 25);
		// Flat list of status and value pairs. The connected and rematch statuses carry the
		// rematch bonus, and the other statuses carry an empty string.
		_p2pStatus.SetWidgetData(new object[]{
			OnlinePlayerData.P2P_STATUS.CONNECTED, vsRematchBonus,
			OnlinePlayerData.P2P_STATUS.DISCONNECTED, string.Empty,
			OnlinePlayerData.P2P_STATUS.LEFT_MATCH, string.Empty,
			OnlinePlayerData.P2P_STATUS.POSTING_FACEBOOK, string.Empty,
			OnlinePlayerData.P2P_STATUS.POSTING_TWITTER, string.Empty,
			OnlinePlayerData.P2P_STATUS.REMATCH, vsRematchBonus
		});
		// The widget shows the opponent's current status as soon as it is set up.
		_p2pStatus.UpdateP2PStatus(AccessoryCustomizer.instance.opponentData.p2pStatus);
		
		Transform tRewardInfo = tOnlineGameOver.Find("RewardInfo");
		_goGameOverRewardInfo = tRewardInfo.gameObject;
		_gameOverRewardIcon = tRewardInfo.Find("Reward/Icon").GetComponent<UISprite>();
		_gameOverRewardValueLabel = tRewardInfo.Find("Reward/Value").GetComponent<UILabel>();
		_gameOverRewardPostBonusLabel = tRewardInfo.Find("PostBonus").GetComponent<UILabel>();
		
		_goOnlineLeaveButton = tOnlineGameOver.Find("Anchor_BottomLeft/Leave").gameObject;
		_goOnlineRematchButton = tOnlineGameOver.Find("Anchor_BottomRight/Re-match").gameObject;
		
		_tGameOverOnline_Twitter = tOnlineGameOver.Find("RewardInfo/Social/Twitter");
		_tGameOverOnline_Facebook = tOnlineGameOver.Find("RewardInfo/Social/Facebook");
		
		// Twitter is hidden in the online results, and the Facebook icon is centred in its place.
		_tGameOverOnline_Twitter.gameObject.SetActive(false);
		_tGameOverOnline_Facebook.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
	}
	
	private void Yield_InitializeGameOverOnlineResults() {
		Hide(_goGameOverOnlineResults);
	}
	#endregion
	
	#region TitleBar
	/// <summary>
	/// Caches the title bar and currency display, sizes the display for the current amount, and
	/// places it lower in landscape mode (y -120 instead of y -100).
	/// </summary>
	private void InitializeTitleBar() {
		Transform tTitleBar = _transform.Find("Anchor/OverlayPanel/Common/Anchor_Top/TitleBar");
		_goTitleBar = tTitleBar.gameObject;
		
		_tTitleBanner = tTitleBar.Find("Title_Banner");
		_tCurrencyDisplay = tTitleBar.Find("Currency_Display");
		
		GP_Display_Icon = _tCurrencyDisplay.Find("Icon");
		GP_Display_Backing = _tCurrencyDisplay.Find("Backing").GetComponent<UISprite>();
		_currencyDisplayLabel = _tCurrencyDisplay.Find("Value").GetComponent<UILabel>();
		
		UpdateGPDisplay();
		
		if (PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == 1)
			_tCurrencyDisplay.localPosition = new Vector3(0f, -120f, 0f);
		else
			_tCurrencyDisplay.localPosition = new Vector3(0f, -100f, 0f);
	}
	
	private void Yield_InitializeTitleBar() {
		Hide(_goTitleBar);
	}
	
	/// <summary>
	/// Shows the saved currency amount by passing it to the overload below.
	/// </summary>
	public void UpdateGPDisplay() {
		UpdateGPDisplay(SaveLoadManager.instance.currency);
	}
	
	/// <summary>
	/// Lays out icon, amount and backing around the display's centre. With a label width of 100,
	/// GPWidth is 100 + 50 + 20 = 170. The icon then sits at x -85, the label at -85 + 50 + 10 =
	/// -25, and the backing is 80 + 170 = 250 wide.
	/// </summary>
	public void UpdateGPDisplay(long amount) {
		string text = string.Format("{0:N0} {1}", amount, HoopsFE.CURRENCY_TAG);
		
		_currencyDisplayLabel.text = text;
		
		GPWidth = _currencyDisplayLabel.width + IconWidth + (2f * Spacing);
		
		GP_Display_Icon.localPosition = new Vector3(-GPWidth / 2f, GP_Display_Icon.localPosition.y, GP_Display_Icon.localPosition.z);
		
		_currencyDisplayLabel.cachedTransform.localPosition = new Vector3(GP_Display_Icon.localPosition.x + IconWidth + Spacing, _currencyDisplayLabel.cachedTransform.localPosition.y, _currencyDisplayLabel.cachedTransform.localPosition.z);
		
		GP_Display_Backing.width = 80 + (int)GPWidth;
	}
	
	#endregion
	
	#region Player Disconnected Window
	/// <summary>
	/// Caches the disconnected window and the label that receives one of the three disconnect
	/// messages.
	/// </summary>
	private void InitializePlayerDisconnected() {
		_goOnlinePlayerDisconnected = _transform.Find("Anchor/OverlayPanel/PlayerDisconnected").gameObject;
		_onlinePlayerDisconnectedDescription = _transform.Find("Anchor/OverlayPanel/PlayerDisconnected/Description").GetComponent<UILabel>();
	}
	
	private void Yield_InitializePlayerDisconnected() {
		Hide(_goOnlinePlayerDisconnected);
	}
	#endregion
	
	#region ServerMessage
	/// <summary>
	/// Caches the message window and its header and body labels, which Show_LandscapeModeError
	/// fills in.
	/// </summary>
	private void InitializeServerMessage() {
		Transform tServerMessage = _transform.Find("Anchor/OverlayPanel/ServerMessage");
		
		_goServerMessageWindow = tServerMessage.gameObject;
		_lblServerMessageHeader = tServerMessage.Find("Header").GetComponent<UILabel>();
		_lblServerMessageDetails = tServerMessage.Find("Message").GetComponent<UILabel>();
	}
	
	private void Yield_InitializeServerMessage() {
		Hide(_goServerMessageWindow);
	}
	
	public void OnClick_CloseServerMessageWindow() {
		SFXManager.instance.Return();
		Hide(_goServerMessageWindow);
	}
	
	/// <summary>
	/// Reuses the server message window to say that landscape mode cannot be changed during a game.
	/// </summary>
	public void Show_LandscapeModeError() {
		SFXManager.instance.Select();
		
		_lblServerMessageHeader.text = "Error";
		
		_lblServerMessageDetails.text = "You cannot change Landscape Mode while in the middle of a game.  Please change this option by clicking on the 'Settings' button in the Main Menu.";
		
		Show(_goServerMessageWindow);
	}
	#endregion
	
	#region RatingsConfirm
	
	
	/// <summary>
	/// Caches the plain rating prompt shown by RatingsDialog when the interactive variant is off.
	/// </summary>
	public void InitializeRatingsConfirm()
	{
		_ratingsConfirm = _transform.Find("Anchor/OverlayPanel/ConfirmRatings").gameObject;
	}
	
	public void Yield_InitializeRatingsConfirm()
	{
		Hide(_ratingsConfirm);
	}
	
	public void Show_RatingsConfirm()
	{
		Show(_ratingsConfirm);
	}
	
	/// <summary>
	/// Closing the prompt by either path reopens the are-you-sure dialog when RatingsDialog asked
	/// for it.
	/// </summary>
	public void Hide_RatingsConfirm()
	{
		Hide(_ratingsConfirm);
		if (_showAYSMainFromRatings)
			Show(_goAYSMain);	
	}
	
	/// <summary>
	/// Opens the platform rating page. It also stores the rated flag and the current app version,
	/// so RatingsDialog stops prompting until the version string changes.
	/// </summary>
	public void onClick_RatingsConfirm()
	{
		Hide_RatingsConfirm();
		
		SFXManager.instance.Select();
		NativeUtilities.RateGame(false);
		PlayerPrefs.SetInt(GameEngine.RATE_GAME_KEY, 1);
		PlayerPrefs.SetString(GameEngine.VERSION_KEY, GameEngine.APP_VERSION);
		
		Analytics.TrackEvent("Ratings", "Click", "Not Rewarded", 0, true);
	}
	#endregion
	
	#region Ratings Interactive
	/// <summary>
	/// Caches the star-rating prompt, its five filled stars, the three thank-you panels, backing,
	/// description and reward label, and hides all of them.
	/// </summary>
	public void InitializeRatingsInteractive()
	{
		_tRatingsInteractive = _transform.Find("Anchor/OverlayPanel/ConfirmRatingsVariation");
		_gStars = _tRatingsInteractive.Find("Stars").gameObject;
		_gStar1 = _tRatingsInteractive.Find("Stars/Fullstars/Star1").gameObject;
		_gStar2 = _tRatingsInteractive.Find("Stars/Fullstars/Star2").gameObject;
		_gStar3 = _tRatingsInteractive.Find("Stars/Fullstars/Star3").gameObject;
		_gStar4 = _tRatingsInteractive.Find("Stars/Fullstars/Star4").gameObject;
		_gStar5 = _tRatingsInteractive.Find("Stars/Fullstars/Star5").gameObject;
		
		_gThanks4Star = _tRatingsInteractive.Find("Thanks4Star").gameObject;
		_gThanks5Star = _tRatingsInteractive.Find("Thanks5Star").gameObject;
		_gThanksRating = _tRatingsInteractive.Find("ThanksRating").gameObject;
		
		_gRatingsInteractiveBg = _tRatingsInteractive.Find("BackingLong").gameObject;
		_gRatingsInteractiveDescription = _tRatingsInteractive.Find("Description").gameObject;
		_RatingsInteractiveReward = _tRatingsInteractive.Find("Stars/Reward").GetComponent<UILabel>();
		
		Hide(_tRatingsInteractive.gameObject);
		Hide(_gThanks4Star);
		Hide(_gThanks5Star);
		Hide(_gThanksRating);
		
		Hide(_gStar1);
		Hide(_gStar2);
		Hide(_gStar3);
		Hide(_gStar4);
		Hide(_gStar5);
		Hide(_RatingsInteractiveReward.gameObject);
	}
	
	public void Yield_InitializeRatingsInteractive()
	{
		Hide(_tRatingsInteractive.gameObject);
	}
	
	/// <summary>
	/// Opens the star prompt with no stars filled and only the stars and description visible. The
	/// reward line is shown only while a reward is set and has not yet been paid.
	/// </summary>
	public void Show_RatingsInteractive()
	{
		if (PlayerPrefs.GetInt(GameEngine.RATE_GAME_INTERACTIVE_REWARD) > 0 && PlayerPrefs.GetInt("RatingRewardPaid") == 0)
		{
			_RatingsInteractiveReward.text = "Reward: " + PlayerPrefs.GetInt(GameEngine.RATE_GAME_INTERACTIVE_REWARD);
			Show(_RatingsInteractiveReward.gameObject);			
		}
		else
		{
			Hide(_RatingsInteractiveReward.gameObject);
		}
		
		Show(_tRatingsInteractive.gameObject);
		_gRatingsInteractiveBg.transform.localScale = new Vector3(1f,1f,1f);
		
		Show(_gStars);
		Show(_gRatingsInteractiveDescription);
		Hide(_gThanks4Star);
		Hide(_gThanks5Star);
		Hide(_gThanksRating);
		
		
		Hide(_gStar1);
		Hide(_gStar2);
		Hide(_gStar3);
		Hide(_gStar4);
		Hide(_gStar5);
	}
	/// <summary>
	/// Closes the star prompt and pays the reward once. The paid flag is stored before the 0.5 s
	/// delayed alert and credit, so a second close cannot pay again.
	/// </summary>
	public void Hide_RatingsInteractive()
	{
		Hide(_tRatingsInteractive.gameObject);
		
		if (PlayerPrefs.GetInt(GameEngine.RATE_GAME_INTERACTIVE_REWARD) > 0 && PlayerPrefs.GetInt("RatingRewardPaid") == 0)
		{
			PlayerPrefs.SetInt("RatingRewardPaid", 1);
			int reward = PlayerPrefs.GetInt(GameEngine.RATE_GAME_INTERACTIVE_REWARD);
			LeanTween.delayedCall(0.5f,() => {
				NativeUtilities.ShowAlertDialog("Congratulations!", "You earned " + reward + " " + HoopsFE.CURRENCY_TAG + ".");
				StoreKitAppSpecific.instance.RegisterCustomCurrencyPurchase(reward);
			});
		}
		if (_showAYSMainFromRatings)
			Show(_goAYSMain);	
	}
	
	/// <summary>
	/// Each star handler fills the stars up to the one tapped, so star 3 fills stars 1 to 3, then
	/// passes the rating on.
	/// </summary>
	public void onClick_Star_1()
	{
		SFXManager.instance.Select();
		
		Show(_gStar1);
		Show_ThanksOverlay(1);
	}
		
	public void onClick_Star_2()
	{	
		SFXManager.instance.Select();
		
		Show(_gStar1);
		Show(_gStar2);
		Show_ThanksOverlay(2);
	}
	
	public void onClick_Star_3()
	{	
		SFXManager.instance.Select();
		
		Show(_gStar1);
		Show(_gStar2);
		Show(_gStar3);
		Show_ThanksOverlay(3);
	}
	
	public void onClick_Star_4()
	{	
		SFXManager.instance.Select();
		
		Show(_gStar1);
		Show(_gStar2);
		Show(_gStar3);
		Show(_gStar4);
		Show_ThanksOverlay(4);
	}
	
	public void onClick_Star_5()
	{	
		SFXManager.instance.Select();
		
		Show(_gStar1);
		Show(_gStar2);
		Show(_gStar3);
		Show(_gStar4);
		Show(_gStar5);
		Show_ThanksOverlay(5);
	}
	
	
	/// <summary>
	/// Confirm button of the star prompt. It closes the prompt, which may pay the reward, and then
	/// opens the platform rating page and records this version as rated.
	/// </summary>
	public void onClick_ConfirmRatingsInteractive()
	{
		Hide_RatingsInteractive();
		
		SFXManager.instance.Select();
		NativeUtilities.RateGame(false);
		PlayerPrefs.SetInt(GameEngine.RATE_GAME_KEY, 1);
		PlayerPrefs.SetString(GameEngine.VERSION_KEY, GameEngine.APP_VERSION);
		
		Analytics.TrackEvent("Ratings", "Click", "Not Rewarded", 0, true);
	}
	
	/// <summary>
	/// After 0.4 s the stars are hidden while the backing grows to 1.69 on its Y scale. The
	/// thank-you panel shown depends on the rating.
	/// </summary>
	public void Show_ThanksOverlay(int rating)
	{
		LeanTween.delayedCall(0.4f, () => {
			Hide(_gStars);
		});
		LeanTween.scaleY(_gRatingsInteractiveBg, 1.69f, 0.4f);
	
		// Ratings 1 to 3 show the general thank-you, hide the description and record the game as
		// rated for this version. Ratings 4 and 5 show their own panels and leave the rated flag
		// for the confirm button. Any other value adds no panel.
		switch (rating)
		{
			case 1:
			case 2:
			case 3:
				LeanTween.delayedCall(0.4f, () => {
					Show(_gThanksRating);
					Hide(_gRatingsInteractiveDescription);
					PlayerPrefs.SetInt(GameEngine.RATE_GAME_KEY, 1);
					PlayerPrefs.SetString(GameEngine.VERSION_KEY, GameEngine.APP_VERSION);
				});
				break;
			case 4:
				LeanTween.delayedCall(0.4f, () => {
					Show(_gThanks4Star);	
				});
				break;
			case 5:
				LeanTween.delayedCall(0.4f, () => {
					Show(_gThanks5Star);	
				});
				break;
		}
	}
	
	/// <summary>
	/// Opens an external feedback page in the browser.
	/// </summary>
	public void onClick_SendFeedback()
	{
		SFXManager.instance.Select();
		Application.OpenURL("http://www.feedback.example/Feedback/Contact.html");
	}
	
	#endregion
	
	/// <summary>
	/// Per-rack display for the three-point results: one filled-ball object per ball, the rack's
	/// score label, and its running score.
	/// </summary>
	public class GameOver3PointRackDisplay {
		public List<GameObject> fullBall;
		public UILabel scoreLabel;
		public int score;
	}
}
