/*
 * Runs the in-game heads-up display. It finds its widgets by path under its own transform, sizes
 * label backings to fit their text, and plays named clips on several Animation components to show,
 * hide and restyle the score, counter, opponent score, clutch and bonus panels. Start builds the
 * HUD (InitializeHUD, which also sets up the tutorial objects), then waits one frame before
 * InitializeNotifications and GameRestarted. Which clip plays is chosen from state held by other
 * singletons: the game state, the global ball state, the game mode and type, and whether play is
 * online. ActivatePlay pairs each clip with a coroutine that turns its object off when the clip
 * ends, and shot results cycle through pools of animated children.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class HUD3D : HoopsUI
{
	/// <summary>
	/// Indexes into BonusTitles; its ten members map to positions 0 to 9 of the ten-slot array
	/// built in InitializeHUD.
	/// </summary>
	private enum BonusTitleIndex
	{
		ExtraBall,
		FreezeTime,
		GP,
		GPBall,		
		HoopSize,		
		MagnetBall,
		Multiball,
		PlasmaA,
		PlasmaB,
		Score
	}
	
	//static
	public static bool USING_HUD_BUTTON = false;
	
	//animation naming
	private const string ANIM_BONUS_DISPLAY = "Bonus_Display";
	/// <summary>
	/// Clip names are looked up by string on the matching Animation component, so each must equal a
	/// clip name on that component.
	/// </summary>
	private const string ANIM_BONUS_INITIALIZE = "Bonus_Initialize";
	private const string ANIM_CLUTCH_HIDE = "Clutch_Hide";
	private const string ANIM_CLUTCH_INITIALIZE = "Clutch_Initialize";
	private const string ANIM_CLUTCH_SCORE = "Clutch_Score";
	private const string ANIM_CLUTCH_SHOW = "Clutch_Show";
	private const string ANIM_COUNTER_CLUTCH_BALL = "Counter_Clutch_Ball";
	private const string ANIM_COUNTER_CLUTCH_TIME = "Counter_Clutch_Time";
	private const string ANIM_COUNTER_FREEZETIME = "Counter_FreezeTime";
	private const string ANIM_COUNTER_FREEZETIME_RESUME = "Counter_FreezeTime_Resume";
	private const string ANIM_COUNTER_HIDE_BALL = "Counter_Hide_Ball";
	private const string ANIM_COUNTER_HIDE_BALL_CLUTCH = "Counter_Hide_Ball_Clutch";
	private const string ANIM_COUNTER_HIDE_TIME = "Counter_Hide_Time";
	private const string ANIM_COUNTER_HIDE_TIME_CLUTCH = "Counter_Hide_Time_Clutch";
	private const string ANIM_COUNTER_INITIALIZE = "Counter_Initialize";	
	private const string ANIM_COUNTER_SHOW_BALL = "Counter_Show_Ball";
	private const string ANIM_COUNTER_SHOW_TIME = "Counter_Show_Time";
	private const string ANIM_COUNTER_TIMEWARNING = "Counter_TimeWarning";
	private const string ANIM_OPPONENTSCORE_BURNINGUP = "OpponentScore_BurningUp";
	private const string ANIM_OPPONENTSCORE_BURNINGUP_BEGIN = "OpponentScore_BurningUp_Begin";
	private const string ANIM_OPPONENTSCORE_BURNINGUP_END = "OpponentScore_BurningUp_End";
	private const string ANIM_OPPONENTSCORE_CLUTCH = "OpponentScore_Clutch";
	private const string ANIM_OPPONENTSCORE_CLUTCH_BURNINGUP = "OpponentScore_Clutch_BurningUp";
	private const string ANIM_OPPONENTSCORE_CLUTCH_ONFIRE = "OpponentScore_Clutch_OnFire";
	private const string ANIM_OPPONENTSCORE_CLUTCH_REGULAR = "OpponentScore_Clutch_Regular";
	private const string ANIM_OPPONENTSCORE_HIDE = "OpponentScore_Hide";
	private const string ANIM_OPPONENTSCORE_HIDE_CLUTCH = "OpponentScore_Hide_Clutch";
	private const string ANIM_OPPONENTSCORE_INITIALIZE = "OpponentScore_Initialize";
	private const string ANIM_OPPONENTSCORE_ONFIRE = "OpponentScore_OnFire";
	private const string ANIM_OPPONENTSCORE_ONFIRE_BEGIN = "OpponentScore_OnFire_Begin";
	private const string ANIM_OPPONENTSCORE_ONFIRE_END = "OpponentScore_OnFire_End";
	private const string ANIM_OPPONENTSCORE_STANDARD = "OpponentScore_Standard";	
	private const string ANIM_OPPONENTSCORE_SHOW = "OpponentScore_Show";
	private const string ANIM_SCORE_BURNINGUP = "Score_BurningUp";
	private const string ANIM_SCORE_BURNINGUP_BEGIN = "Score_BurningUp_Begin";
	private const string ANIM_SCORE_BURNINGUP_END = "Score_BurningUp_End";
	private const string ANIM_SCORE_BURNINGUP_IDLE = "Score_BurningUp_Idle";
	private const string ANIM_SCORE_CLUTCH = "Score_Clutch";
	private const string ANIM_SCORE_CLUTCH_ONFIRE = "Score_Clutch_OnFire";
	private const string ANIM_SCORE_CLUTCH_BURNINGUP = "Score_Clutch_BurningUp";
	private const string ANIM_SCORE_CLUTCH_REGULAR = "Score_Clutch_Regular";
	private const string ANIM_SCORE_HIDE = "Score_Hide";
	private const string ANIM_SCORE_HIDE_CLUTCH = "Score_Hide_Clutch";
	private const string ANIM_SCORE_INITIALIZE = "Score_Initialize";
	private const string ANIM_SCORE_ONFIRE = "Score_OnFire";
	private const string ANIM_SCORE_ONFIRE_BEGIN = "Score_OnFire_Begin";
	private const string ANIM_SCORE_ONFIRE_END = "Score_OnFire_End";
	private const string ANIM_SCORE_ONFIRE_IDLE = "Score_OnFire_Idle";
	private const string ANIM_SCORE_SHOW = "Score_Show";
	private const string ANIM_SCORE_STANDARD = "Score_Standard";
	
	//icon textures
	private const string ICON_SCORE_OFFLINE = "HUD_icon_score_crown";
	/// <summary>
	/// InitializeHUD picks one of these two sprite names for ScoreIcon based on
	/// GameEngine.IsOnline.
	/// </summary>
	private const string ICON_SCORE_ONLINE = "online_icon_player";
	
	//variables	
	protected Transform _transform;		
	protected GameObject goCamera;		
	protected GameStateManager _gameStateManager;
	protected Camera _camera;
	
	//animations
	private static HUD3D _instance;
	/// <summary>
	/// Each Animation is cached with its GameObject so the object can be switched on with SetActive
	/// before a clip plays on it.
	/// </summary>
	private Animation Anim_Bonus;
	private GameObject goAnimBonus;
	private Animation Anim_Clutch;
	private GameObject goAnimClutch;
	private Animation Anim_Counter;
	private GameObject goAnimCounter;
	private Animation Anim_OpponentScore;
	private GameObject goAnimOpponentScore;
	private Animation Anim_Score;
	private GameObject goAnimScore;
	
	//sprites and labels
	protected UISprite ScoreIcon;
	
	protected UILabel CounterLabel;	
	protected UILabel ScoreLabel;
	protected UILabel OpponentScoreLabel;
	/// <summary>
	/// Last opponent ball state the HUD has shown. UpdateOpponentBallState sets it, and
	/// GameRestarted resets it to REGULAR. SetOpponentScore and ClutchTimeTints read it to pick a
	/// clip variant, and UpdateOpponentBallState compares the new state against it to choose an end
	/// clip.
	/// </summary>
	private Basketball.BALL_STATE OpponentBallStateUI;
	
	//three-point stuff
	private GameObject _goThreePoint;
	/// <summary>
	/// Holds one "Full" object per rack slot. The count equals myNumBallsPerLocation at
	/// InitializeHUD time, so any ball index passed in must fall in 0 to count-1.
	/// </summary>
	private List<GameObject> ThreePointFullBalls;
	private UILabel ThreePointRackNumberLabel;
	/// <summary>
	/// The rack currently shown. ResetThreePointHUD sets it to 1, and SetThreePointRackNumber
	/// clears the ball marks only when this value changes.
	/// </summary>
	private int ThreePointRackNumber;
	
	//zone stuff
	protected ITZWidget ITZ;
	
	//other widgets
	protected GameObject PauseButton;
	protected GameObject CameraButton;
	
	//clutch info
	private UILabel ClutchLabel;
	
	//bonus stuff
	protected UILabel ITZValue_Label;
	protected UISprite BonusIcon;
	protected UILabel BonusValue;
	/// <summary>
	/// Holds one title object per BonusTitleIndex value. ShowBonus switches on exactly one of them
	/// after turning all of them off.
	/// </summary>
	protected GameObject[] BonusTitles;
	
	//animation backings
	protected UISprite ScoreBacking;
	protected UISprite ScoreBackingFire0;
	protected UISprite ScoreBackingFire1;
	protected UISprite ScoreBackingFire2;
	protected UISprite CounterBacking;	
	protected UISprite ClutchBacking;
	protected UISprite OpponentScoreBacking;

	//icon animation	
	protected Transform ClutchIcon;

	//active bonus title tracker
	private GameObject _activeBonusTitle;

	/// <summary>
	/// UpdateOpponentBallState sets this after playing a begin or end clip. The next non-clutch
	/// SetOpponentScore then skips its steady-state clip, so that clip does not cut off the
	/// transition, and clears the flag.
	/// </summary>
	private bool holdOpponentScoreAnim;			
	
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before any HUD3D has woken and after
	/// the current one is destroyed.
	/// </summary>
	public static HUD3D instance 
	{ 
		get { return _instance; }
	}
	
	/// <summary>
	/// A later HUD3D waking up replaces the reference held here.
	/// </summary>
	private void Awake() 
	{
		_instance = this;
	}
	
	/// <summary>
	/// _transform must be cached before InitializeHUD, because every Find there goes through it. An
	/// override must call this for the HUD to be built.
	/// </summary>
	public virtual void Start()
	{		
		_transform = transform;
		
		_gameStateManager = GameStateManager.instance;
		
		// GameObject.Find returns null when the path is missing, and the following member access
		// then throws.
		goCamera = GameObject.Find("UICameras/CameraPerspective").gameObject;
		_camera = goCamera.GetComponent<Camera>();
		
		USING_HUD_BUTTON = false;
		
		InitializeHUD();		
				
		StartCoroutine(YieldStart());
	}
	
	/// <summary>
	/// Yielding 0 resumes on the next frame. Notification setup and the first reset therefore run
	/// one frame after Start, and the notification and shot-result fields stay null until then.
	/// </summary>
	public IEnumerator YieldStart()
	{
		yield return 0;
		
		InitializeNotifications();
		
		GameRestarted();
	}

	/// <summary>
	/// Resets the labels to "0". In the clutch state, SetScore ignores its argument and starts
	/// ClutchScoreCoroutine instead. Each panel object is switched on and rewound with its
	/// Initialize clip.
	/// </summary>
	public void GameRestarted()
	{
		//update score values
		SetScore("0");
		SetOpponentScore("0");
		SetClutchScore("0");
		
		//animation sequences
		goAnimClutch.SetActive(true);
		UIAnimationHelper.Play(Anim_Clutch, ANIM_CLUTCH_INITIALIZE);
				
		goAnimBonus.SetActive(true);
		UIAnimationHelper.Play(Anim_Bonus, ANIM_BONUS_INITIALIZE);
				
		goAnimCounter.SetActive(true);
		UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_INITIALIZE);
		
		goAnimScore.SetActive(true);
		UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_INITIALIZE);
		
		// Offline, the opponent panel object was switched off in InitializeHUD, so it gets no
		// Initialize clip.
		if(GameEngine.IsOnline)
			UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_INITIALIZE);
		
		//reset zone meter
		ITZ.Reset();
		

		
		//three point
		if(LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
			ResetThreePointHUD();
		
		// Reset here so the opponent score styling starts from the regular variant on every
		// restart.
		OpponentBallStateUI = Basketball.BALL_STATE.REGULAR;
		
		USING_HUD_BUTTON = false;
	}
	
	/// <summary>
	/// Clears the singleton so other code sees null instead of a destroyed HUD.
	/// </summary>
	private void OnDestroy() 
	{
		_instance = null;
	}
	
	//initializes UI variables	
	private void InitializeHUD()
	{
		#region Anchor_TopLeft
		
		// Every path searched here must exist. A missing child makes the chained GetComponent or
		// .gameObject throw, and everything after it stays unset.
		Transform trans = _transform.Find("Panel/Anchor_TopLeft/Grid");
		
		//score
		ScoreIcon = trans.Find("00_Score/Icon").GetComponent<UISprite>();
		ScoreBacking = trans.Find("00_Score/Backing").GetComponent<UISprite>();
		ScoreBackingFire0 = trans.Find("00_Score/BackingFire/Fire0").GetComponent<UISprite>();
		ScoreBackingFire1 = trans.Find("00_Score/BackingFire/Fire1").GetComponent<UISprite>();
		ScoreBackingFire2 = trans.Find("00_Score/BackingFire/Fire2").GetComponent<UISprite>();
		
		if(GameEngine.IsOnline)
		{
			ScoreIcon.spriteName = ICON_SCORE_ONLINE;
		}
		else
		{
			ScoreIcon.spriteName = ICON_SCORE_OFFLINE;
		}
		// Resizes the sprite to the native size of whichever icon was just chosen.
		ScoreIcon.MakePixelPerfect();
		
		//counter
		CounterBacking = trans.Find("01_Counter/Backing").GetComponent<UISprite>();		
		CounterLabel = trans.Find("01_Counter/Label").GetComponent<UILabel>();				
		
		//score
		ScoreLabel = trans.Find("00_Score/Label").GetComponent<UILabel>();
		
		// Opponent score
		OpponentScoreLabel = trans.Find("02_OpponentScore/Label").GetComponent<UILabel>();
		OpponentScoreBacking = trans.Find("02_OpponentScore/Backing").GetComponent<UISprite>();	
		
		// Sizes the counter backing to a 142-pixel margin plus the label width. For example, a
		// 60-wide label gives a backing 202 wide. SetCounter applies the same formula.
		CounterBacking.width = 142 + CounterLabel.width;	
		
		//three point
		_goThreePoint = trans.Find("03_ThreePointRack").gameObject;
				
		ThreePointFullBalls = new List<GameObject>();
		
		// Child names follow the ball index, so 5 balls means Rack/Ball0 through Rack/Ball4 must
		// each have a Full child.
		int balls = LoadManager.instance.myNumBallsPerLocation;
		
		for(int i = 0; i < balls; i++)
		{
			ThreePointFullBalls.Add(trans.Find("03_ThreePointRack/Rack/Ball" + i + "/Full").gameObject);
		}
		
		ThreePointRackNumberLabel = trans.Find("03_ThreePointRack/RackNumber").GetComponent<UILabel>();
		
		// The rack stays hidden until Show_HUD runs in three-point mode.
		HideThreePoint();
		
		#endregion
		//end Anchor_TopLeft
				
		
		#region Anchor_TopRight
		
		trans = _transform.Find("Panel/Anchor_TopRight/Grid");
		
		//zone meter
		ITZ = trans.Find("Zone_Level").GetComponent<ITZWidget>();
		
		//pause button
		PauseButton = _transform.Find("Panel/Anchor_BottomRight/Pause").gameObject;
		// Hiding always succeeds; Show_PauseButton only refuses to show the button online.
		Show_PauseButton(false);
		
		CameraButton = _transform.Find("Panel/Anchor_BottomLeft/CameraBtn").gameObject;
		Show_CameraButton(false);
		
		//clutch
		ClutchLabel = trans.Find("Clutch/Label").GetComponent<UILabel>();
		ClutchBacking = trans.Find("Clutch/Backing").GetComponent<UISprite>();
		ClutchIcon = trans.Find("Clutch/Icon");		
		
		#endregion
		//end Anchor_TopRight
		
		
		#region Anchor_BottomLeft
		
		trans = _transform.Find("Panel/Anchor_BottomLeft/Grid");

		
		BonusIcon = trans.Find("Bonus/Icon/Icon").GetComponent<UISprite>();		
		BonusValue = trans.Find("Bonus/Value").GetComponent<UILabel>();
		
		
		// Ten slots, one per BonusTitleIndex member, each filled by casting the enum to its index.
		BonusTitles = new GameObject[10];
		
		BonusTitles[(int)BonusTitleIndex.ExtraBall] = trans.Find("Bonus/Titles/ExtraBall").gameObject;
		BonusTitles[(int)BonusTitleIndex.FreezeTime] = trans.Find("Bonus/Titles/FreezeTime").gameObject;
		BonusTitles[(int)BonusTitleIndex.GP] = trans.Find("Bonus/Titles/GP").gameObject;
		BonusTitles[(int)BonusTitleIndex.GPBall] = trans.Find("Bonus/Titles/GPBall").gameObject;
		BonusTitles[(int)BonusTitleIndex.HoopSize] = trans.Find("Bonus/Titles/HoopSize").gameObject;
		BonusTitles[(int)BonusTitleIndex.MagnetBall] = trans.Find("Bonus/Titles/MagnetBall").gameObject;
		BonusTitles[(int)BonusTitleIndex.Multiball] = trans.Find("Bonus/Titles/Multiball").gameObject;			
		BonusTitles[(int)BonusTitleIndex.PlasmaA] = trans.Find("Bonus/Titles/PlasmaA").gameObject;			
		BonusTitles[(int)BonusTitleIndex.PlasmaB] = trans.Find("Bonus/Titles/PlasmaB").gameObject;
		BonusTitles[(int)BonusTitleIndex.Score] = trans.Find("Bonus/Titles/Score").gameObject;
		
		for(int i = 0; i < BonusTitles.Length; i++)
		{
			BonusTitles[i].SetActive(false);
		}
		
		#endregion
				
						
		//grab animations
		Anim_Clutch = _transform.Find("Panel/Anchor_TopRight/Grid/Clutch").GetComponent<Animation>();
		// trans still points at Anchor_BottomLeft/Grid here, so Bonus is found relative to it. The
		// other animations use full paths from the root.
		Anim_Bonus = trans.Find("Bonus").GetComponent<Animation>();
		
		Anim_Counter = _transform.Find("Panel/Anchor_TopLeft/Grid/01_Counter").GetComponent<Animation>();		
		Anim_OpponentScore = _transform.Find("Panel/Anchor_TopLeft/Grid/02_OpponentScore").GetComponent<Animation>();		
		Anim_Score = _transform.Find("Panel/Anchor_TopLeft/Grid/00_Score").GetComponent<Animation>();		
		
		goAnimClutch = Anim_Clutch.gameObject;
		goAnimBonus = Anim_Bonus.gameObject;
		goAnimCounter = Anim_Counter.gameObject;
		goAnimOpponentScore = Anim_OpponentScore.gameObject;
		goAnimScore = Anim_Score.gameObject;
		
		// Offline, the opponent panel stays off. Show_HUD, Hide_HUD, ClutchTimeTints and
		// GameRestarted only touch its clips when online.
		if(!GameEngine.IsOnline)
			goAnimOpponentScore.SetActive(false);
		
		// Run last so the tutorial highlight sprites exist before SetCounter or ClutchTimeTints
		// resize them.
		InitializeTutorial();
	}
	
	public void Show_PauseButton(bool show)
	{
		// Online play never shows the pause button. A request to hide it is always honoured.
		if(show && GameEngine.IsOnline)
			return;
		
		PauseButton.SetActive(show);
	}
	
	public void Show_CameraButton(bool show)
	{
		CameraButton.SetActive(show);
	}
		
	//shows all UI elements	
	public void Show_HUD()
	{
		// The rack is shown only in three-point mode and is hidden explicitly otherwise, so a
		// leftover rack from another mode does not stay on screen.
		if(LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
     		ShowThreePoint();
		else
			HideThreePoint();
		
		if(_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{			
			// In clutch only the clutch variants are re-applied. The normal show clips, meter and
			// buttons are skipped, so the pause and camera buttons stay hidden.
			ClutchTimeTints();
		}
		else
		{
			//animations start from offscreen, reset to show 
			goAnimCounter.SetActive(true);
			
			if(LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
			{
				UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_SHOW_BALL);
			}
			else
			{
				UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_SHOW_TIME);	
			}
			
			goAnimScore.SetActive(true);
			UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_SHOW);
			
			if(GameEngine.IsOnline)
			{
				goAnimOpponentScore.SetActive(true);
				UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_SHOW);
			}
			
			//show meter
			ITZ.Show(true);
			
			// The tutorial never gets the pause or camera buttons through Show_HUD.
			if(LoadManager.instance.myGameMode != LoadManager.GAME_MODE.TUTORIAL)
			{
				//show pause button
				Show_PauseButton(true);
				Show_CameraButton(true);
			}
		}
	}
	
	//hides all UI elements	
	public void Hide_HUD()
	{
		// previousState is also checked, so hiding just after clutch ends still uses the clutch
		// hide clips that match what is on screen.
		if(_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH ||
			_gameStateManager.previousState == GameStateManager.GAME_STATE.CLUTCH)
		{
			if(LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
			{
				// ActivatePlay turns each object off once its hide clip finishes.
				ActivatePlay(goAnimCounter, Anim_Counter, ANIM_COUNTER_HIDE_BALL_CLUTCH);
			}
			else
			{				
				ActivatePlay(goAnimCounter, Anim_Counter, ANIM_COUNTER_HIDE_TIME_CLUTCH);
			} 						
			
			ActivatePlay(goAnimClutch, Anim_Clutch, ANIM_CLUTCH_HIDE);

			ActivatePlay(goAnimScore, Anim_Score, ANIM_SCORE_HIDE_CLUTCH);
			
			if(GameEngine.IsOnline)
				ActivatePlay(goAnimOpponentScore, Anim_OpponentScore, ANIM_OPPONENTSCORE_HIDE_CLUTCH);
		}
		else
		{			
			if(LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
			{
				ActivatePlay(goAnimCounter, Anim_Counter, ANIM_COUNTER_HIDE_BALL);
			}
			else
			{		
				ActivatePlay(goAnimCounter, Anim_Counter, ANIM_COUNTER_HIDE_TIME);
			}
			
			// Rewinds the state of the Score_Hide clip to its start before playing. The indexer
			// requires a clip with exactly this name on Anim_Score.
			Anim_Score[ANIM_SCORE_HIDE].time = 0;
			ActivatePlay(goAnimScore, Anim_Score, ANIM_SCORE_HIDE);
			
			if(GameEngine.IsOnline)
				ActivatePlay(goAnimOpponentScore, Anim_OpponentScore, ANIM_OPPONENTSCORE_HIDE);
		}
		
		//hide meter
		ITZ.Show(false);
		
		//hide pause button
		Show_PauseButton(false);
		Show_CameraButton(false);
	}
	
	public void Show_HUDImmediate()
	{
		//show pause button
		Show_PauseButton(true);
		Show_CameraButton(true);
	}
	
	public void Hide_HUDImmediate()
	{
		//hide pause button
		Show_PauseButton(false);
		Show_CameraButton(false);
	}
	
	public void SetScore(string value)
	{
		// In clutch the value passed in is ignored. The coroutine later reads the total from
		// StatsManager once the clutch score clip has finished.
		if(_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			// Started by name, so it can be stopped by the same string.
			StartCoroutine("ClutchScoreCoroutine");
			return;
		}
		
		//update widget
		ScoreLabel.text = value;
		// The backing is 128 pixels plus the label width. For example, a 90-wide label gives 218.
		// The three fire backings get the same width so they line up with it.
		ScoreBacking.width = 128 + (int)ScoreLabel.width;
		
		ScoreBackingFire0.width = 128 + (int)ScoreLabel.width;
		ScoreBackingFire1.width = 128 + (int)ScoreLabel.width;
		ScoreBackingFire2.width = 128 + (int)ScoreLabel.width;
		
		//perform burning up/on fire animations
		switch(BallManager.instance.globalBallState)
		{
			// The queued idle clip starts when the burning-up clip ends and keeps the effect
			// showing. Ball states not listed here play nothing.
			case Basketball.BALL_STATE.BURNING_UP:
				UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_BURNINGUP);
				UIAnimationHelper.PlayQueued(Anim_Score, ANIM_SCORE_BURNINGUP_IDLE);
				break;
			
			case Basketball.BALL_STATE.ON_FIRE:
				UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_ONFIRE);
				UIAnimationHelper.PlayQueued(Anim_Score, ANIM_SCORE_ONFIRE_IDLE);
				break;
		
			case Basketball.BALL_STATE.REGULAR:
				UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_STANDARD);
				break;
		}
	}
	
	/// <summary>
	/// Waits while any clip plays on Anim_Clutch, not only the score clip, before updating the
	/// label.
	/// </summary>
	private IEnumerator ClutchScoreCoroutine()
	{
		//play score animation
		goAnimClutch.SetActive(true);
		UIAnimationHelper.Play(Anim_Clutch, ANIM_CLUTCH_SCORE);		
		
		//wait till score to set score
		while(Anim_Clutch.isPlaying)
			yield return 0;
				
		
		//update widget
		ScoreLabel.text = StatsManager.instance.earnedTotalScore.ToString("N0");
		// Only the plain backing is resized here; the fire backings keep their previous width.
		ScoreBacking.width = 128 + (int)ScoreLabel.width;
		
		UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_CLUTCH);
		
		goAnimClutch.SetActive(false);
	}
	
	public void SetOpponentScore(string value)
	{
		// The label and backing update on every call. Only the choice of clip depends on the state
		// below.
		OpponentScoreLabel.text = value;
		OpponentScoreBacking.width = 128 + (int)OpponentScoreLabel.width;
		
		if(_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_CLUTCH);
		}
		else if(!holdOpponentScoreAnim)
		{
			switch(OpponentBallStateUI)
			{
				case Basketball.BALL_STATE.BURNING_UP:
					UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_BURNINGUP);
					break;
				
				case Basketball.BALL_STATE.ON_FIRE:
					UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_ONFIRE);
					break;
			
				case Basketball.BALL_STATE.REGULAR:
					UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_STANDARD);
					break;
			}
		}
		else
		{
			// Skips the steady-state clip once, so the begin or end clip from
			// UpdateOpponentBallState can play to the end.
			holdOpponentScoreAnim = false;
		}
	}
	
	//reset ball icons to empty and racknumber to 1
	public void ResetThreePointHUD()
	{
		// Leaves the rack hidden, clears every ball mark and shows rack 1, ready for the next
		// three-point round.
		HideThreePoint();
		
		//turn off all full balls
		for(int i = 0; i < ThreePointFullBalls.Count; i++)
		{
			Hide(ThreePointFullBalls[i]);
		}
		
		//reset rack number
		ThreePointRackNumber = 1;
		ThreePointRackNumberLabel.text = ThreePointRackNumber.ToString();
	}
	
	//set the current rack location in 3 point game
	public void SetThreePointRackNumber(int rackNumber)
	{
		// Calling with the current rack keeps its ball marks. Only a change of rack clears them.
		if(rackNumber != ThreePointRackNumber)
		{
			ThreePointRackNumber = rackNumber;
			ThreePointRackNumberLabel.text = ThreePointRackNumber.ToString();
			
			//turn off all full balls
			for(int i = 0; i < ThreePointFullBalls.Count; i++)
			{
				Hide(ThreePointFullBalls[i]);
			}
		}

	}
		
	//turn on a ball ui when you make it
	public void SetThreePointBallMade(int ball)
	{
		// ball is a zero-based slot index into ThreePointFullBalls.
		Show(ThreePointFullBalls[ball]);
	}
	
	//show ball indicators
	public void ShowThreePoint()
	{
		Show(_goThreePoint);
	}
	
	//hide ball indicators
	public void HideThreePoint()
	{
		Hide(_goThreePoint);
	}
		
	//clock
	public void SetCounter(string value)
	{
		//update widget
		CounterLabel.text = value;		
		// Uses the same 142-pixel margin as InitializeHUD, so the backing follows the label as the
		// counter text changes length.
		CounterBacking.width = 142 + (int)CounterLabel.width;
		
		//keep tutorial highlights sized to the counter
		if(LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
		{
			// These highlights come from InitializeTutorial, which InitializeHUD runs before any
			// counter update.
			_tutorialCounterBacking.width = CounterBacking.width;
			_tutorialClutchCounterBacking.width = CounterBacking.width;
		}
	}
	
	//zone meter
	public void SetITZTier(int tierID, float normalizedTierScore)
	{
		// Updates after game over are dropped, so the meter keeps the values it had when the game
		// ended.
		if(GameStateManager.instance.gameState != GameStateManager.GAME_STATE.GAME_OVER)
			ITZ.SetTargetValues(tierID, normalizedTierScore);
	}
	
	//set bonus icon
	public void ShowBonus(Bonus.BONUS_TYPE type, int value)
	{
		// A bonus type not listed here keeps the title and icon chosen by the previous call.
		switch(type)
		{
			case Bonus.BONUS_TYPE.CURRENCY:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.GP];
				BonusIcon.spriteName = "gameovermenu_icon_extragold";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_CURRENCY:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.GPBall];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_GPBall";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_EXTRA_BALL:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.ExtraBall];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_extraBall";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_FREEZE_TIME:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.FreezeTime];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_freezeTime";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_HOOP_SIZE:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.HoopSize];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_hoopSize";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_MAGNET:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.MagnetBall];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_magnetBall";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_MULTI_BALL:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.Multiball];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_multiBall";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_PLASMA_A:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.PlasmaA];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_fireBall";
				break;
			
			case Bonus.BONUS_TYPE.POWER_UP_PLASMA_B:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.PlasmaB];
				BonusIcon.spriteName = "powerupmenu_icon_powerup_burningUpBall";
				break;
			
			case Bonus.BONUS_TYPE.SCORE:
				_activeBonusTitle = BonusTitles[(int)BonusTitleIndex.Score];
				BonusIcon.spriteName = "gameovermenu_icon_extrapoints";
				break;
		}
		
		// Resizes the icon to the native size of the sprite just chosen.
		BonusIcon.MakePixelPerfect();
		
		BonusValue.text = value.ToString();
		
		// Turns off every title first, so exactly one title is visible even when two bonuses
		// arrive in a row.
		for(int i = 0; i < BonusTitles.Length; i++)
		{
			BonusTitles[i].SetActive(false);
		}
		
		//show the selected bonus title
		_activeBonusTitle.SetActive(true);
		
		// The bonus panel turns itself off when the display clip ends.
		ActivatePlay(goAnimBonus, Anim_Bonus, ANIM_BONUS_DISPLAY);
	}
		
	//pause
	public void OnPress_Pause()
	{
		// Marks that a HUD button is in use. OnRelease_HUDBtn, GameResumed and GameRestarted clear
		// the flag.
		USING_HUD_BUTTON = true;
		
		UIGame.instance.OnPause();
	}
	
	private void GameResumed()
	{
		// Clears the HUD-button flag that OnPress_Pause set.
		OnRelease_HUDBtn();
	}
	
	//animation display player is running low on time
	public void CountdownEffect()
	{
		UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_TIMEWARNING);
	}	
	
	public void SetClutchScore(string scoreString)
	{
	}
	
	//animation background on fire
	public void OnFireEffect()
	{
		// The queued idle clip loops the on-fire backing once the begin clip finishes, until
		// EndOnFireEffect replaces it.
		UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_ONFIRE_BEGIN);		
		UIAnimationHelper.PlayQueued(Anim_Score, ANIM_SCORE_ONFIRE_IDLE);	
	}
	
	public void EndOnFireEffect()
	{
		UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_ONFIRE_END);
	}
	
	//animation background burning up
	public void BurningUpEffect()
	{
		// Same pattern as OnFireEffect: the begin clip first, then the queued idle clip.
		UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_BURNINGUP_BEGIN);
		UIAnimationHelper.PlayQueued(Anim_Score, ANIM_SCORE_BURNINGUP_IDLE);
	}
	
	public void EndBurningUpEffect()
	{
		UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_BURNINGUP_END);
	}
	

	public void FreezeEffect()
	{
		// FreezeEffect and ResumeEffect only restyle the counter. Any pausing of time happens in
		// other code.
		UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_FREEZETIME);
	}
	
	public void ResumeEffect()
	{
		UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_FREEZETIME_RESUME);
	}
	
	public void ShotMissed()
	{
		//if we were in burning up or on fire, shut it off
		switch(BallManager.instance.globalBallState)
		{
			case Basketball.BALL_STATE.BURNING_UP:
				EndBurningUpEffect();
				break;
			
			case Basketball.BALL_STATE.ON_FIRE:
				EndOnFireEffect();
				break;
		}
	}
		
	public void UpdateOpponentBallState(Basketball.BALL_STATE ballState)
	{
		// In clutch the new state is neither shown nor recorded, so OpponentBallStateUI keeps its
		// pre-clutch value for ClutchTimeTints.
		if(_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			return;
		}
		
        switch (ballState)
        {
            case Basketball.BALL_STATE.BURNING_UP:
				UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_BURNINGUP_BEGIN);
                break;

            case Basketball.BALL_STATE.ON_FIRE:
				UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_ONFIRE_BEGIN);
                break;

            case Basketball.BALL_STATE.REGULAR:
                // A return to regular plays the end clip of the previous effect. For example,
                // ON_FIRE followed by REGULAR plays OnFire_End, while REGULAR followed by REGULAR
                // plays nothing.
                switch (OpponentBallStateUI)
                {
                    case Basketball.BALL_STATE.BURNING_UP:
                        UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_BURNINGUP_END);
                        break;

                    case Basketball.BALL_STATE.ON_FIRE:
                        UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_ONFIRE_END);
                        break;
                }
                break;
        }
		
		OpponentBallStateUI = ballState;
		
		// Holds off SetOpponentScore's steady-state clip for its next call, so the transition just
		// started is not cut short.
		holdOpponentScoreAnim = true;
	}
	
	public Color GetClockColor()
	{
		return CounterLabel.color;
	}
	
	public void StartClutchTime()
	{
		HideThreePoint();
		
		// Clamp(t, 0, t) gives 0 for negative time and t otherwise. "N2" then prints two decimals,
		// for example 4.567 becomes "4.57".
		instance.SetCounter(string.Format("{0,0:N2}",Mathf.Clamp(ClutchHandler.instance.timeLeft, 0f, ClutchHandler.instance.timeLeft)));
		
		// Swaps every panel to its clutch variant and shows the clutch score. The meter and
		// buttons are hidden below.
		ClutchTimeTints();

        //hide elements
        
        //hide meter
        ITZ.Show(false);
		
		//hide pause button
		Show_PauseButton(false);
		Show_CameraButton(false);
	}
	
	private void ClutchTimeTints()
	{
		// Time-based and mixed game types share the time clutch clip. Only ball-based games use
		// the ball clip.
		switch(LoadManager.instance.myGameType)
		{
			case LoadManager.GAME_TYPE.BALL_BASED:
				UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_CLUTCH_BALL);
				break;
				
			case LoadManager.GAME_TYPE.TIME_AND_BALL_BASED:
				UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_CLUTCH_TIME);
				break;
			
			case LoadManager.GAME_TYPE.TIME_BASED:
				UIAnimationHelper.Play(Anim_Counter, ANIM_COUNTER_CLUTCH_TIME);
				break;
		}
		
		switch(BallManager.instance.globalBallState)
		{
			case Basketball.BALL_STATE.BURNING_UP:
				UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_CLUTCH_BURNINGUP);
				break;
			
			case Basketball.BALL_STATE.ON_FIRE:
				UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_CLUTCH_ONFIRE);
				break;			
				
			case Basketball.BALL_STATE.REGULAR:
				UIAnimationHelper.Play(Anim_Score, ANIM_SCORE_CLUTCH_REGULAR);
				break;
		}
		
		if(GameEngine.IsOnline)
		{
			// Uses the opponent state recorded before clutch, because UpdateOpponentBallState
			// ignores changes during clutch.
			switch(OpponentBallStateUI)
			{
				case Basketball.BALL_STATE.BURNING_UP:
					UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_CLUTCH_BURNINGUP);
					break;
				
				case Basketball.BALL_STATE.ON_FIRE:
					UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_CLUTCH_ONFIRE);
					break;
			
				case Basketball.BALL_STATE.REGULAR:
					UIAnimationHelper.Play(Anim_OpponentScore, ANIM_OPPONENTSCORE_CLUTCH_REGULAR);
					break;
			}
		}
		
		goAnimClutch.SetActive(true);
		UIAnimationHelper.Play(Anim_Clutch, ANIM_CLUTCH_SHOW);

		ClutchLabel.text = StatsManager.instance.clutchScore.ToString();
		// The clutch backing is 110 pixels plus the label width, and the icon sits left of the
		// label at x = -78 - width. For example, a 40-wide label gives a 150 backing and an icon
		// at -118.
		ClutchBacking.width = 110 + (int)ClutchLabel.width;			
	
		ClutchIcon.localPosition = new Vector3(-78 - ClutchLabel.width, 6, 0);
		
		if(_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			// The tutorial highlight is resized only once the game state is CLUTCH, because
			// StartClutchTime can run this before the state changes.
			_tutorialClutchScoreBacking.width = ClutchBacking.width;			
		}
	}
	
	
	//shot types
	protected const string ANIM_BURNINGUP = "Notification_BurningUp";
	/// <summary>
	/// Notification clip names. Each one must exist on the Animation of the matching object under
	/// Anchor_Center/Notifications.
	/// </summary>
	protected const string ANIM_CLUTCHSHOT = "Notification_ClutchShot";
	protected const string ANIM_MONEYBALL = "Notification_MoneyBall";
	protected const string ANIM_ONFIRE = "Notification_OnFire";
	
	/// <summary>
	/// Every pooled shot-result child must carry these clips, because each one is played on
	/// whichever child is next in its pool.
	/// </summary>
	protected const string ANIM_SHOTRESULT_INITIALIZE = "ShotResult_Initialize";
	protected const string ANIM_SHOTRESULT_MISS = "ShotResult_Miss";
	protected const string ANIM_SHOTRESULT_MISS_CLUTCH = "ShotResult_Miss_Clutch";
	protected const string ANIM_SHOTRESULT_SCORE = "ShotResult_Score";
	protected const string ANIM_SHOTRESULT_SCORE_CLUTCH = "ShotResult_Score_Clutch";
	
	//notification animations
	protected Animation Animation_BurningUp;
	private GameObject goAnimBurningUp;
	protected Animation Animation_ClutchShot;	
	private GameObject goAnimClutchShot;
	protected Animation Animation_MoneyBall;	
	private GameObject goAnimMoneyBall;
	protected Animation Animation_OnFire;
	private GameObject goAnimOnFire;
	
	/// <summary>
	/// Each shot type has three parallel arrays of the same length (Animation, GameObject,
	/// Transform), indexed by that type's _iShotResult counter.
	/// </summary>
	protected Animation[] ShotResultAnims_Airball;	
	private GameObject[] goShotResult_Airball;
	private Transform[] tShotResult_Airball;
	
	protected Animation[] ShotResultAnims_Banked;	
	private GameObject[] goShotResult_Banked;
	private Transform[] tShotResult_Banked;
	
	protected Animation[] ShotResultAnims_Brick;
	private GameObject[] goShotResult_Brick;
	private Transform[] tShotResult_Brick;
	
	protected Animation[] ShotResultAnims_Miss;	
	private GameObject[] goShotResult_Miss;
	private Transform[] tShotResult_Miss;
	
	protected Animation[] ShotResultAnims_Rim;
	private GameObject[] goShotResult_Rim;
	private Transform[] tShotResult_Rim;
	
	protected Animation[] ShotResultAnims_Swish;
	private GameObject[] goShotResult_Swish;
	private Transform[] tShotResult_Swish;
	
	/// <summary>
	/// Round-robin positions into each pool. Each one wraps to 0 after the last child, so a pool of
	/// 3 is used 0, 1, 2, 0.
	/// </summary>
	private int _iShotResultAirball;
	private int _iShotResultBanked;
	private int _iShotResultBrick;
	private int _iShotResultMiss;
	private int _iShotResultRim;
	private int _iShotResultSwish;
	
	/// <summary>
	/// The most recent shot result and the clip name recorded for it. The next shot pushes it
	/// upward and skips it forward.
	/// </summary>
	private GameObject previousResult;
	private Animation previousAnimation;
	private string previousAnimationName;
	
	//tutorial elements
	private GameObject _tutorial01;
	private GameObject _tutorial02;
	private GameObject _tutorial03;
	private GameObject _tutorial04;	
	private GameObject _tutorial05;
	private GameObject _tutorial06;
	private GameObject _tutorial07;
	private GameObject _tutorial08;
	private GameObject _tutorial0304Arrow;
	
	/// <summary>
	/// Highlight sprites sized to match the live counter and clutch backings while the tutorial
	/// points at them.
	/// </summary>
	private UISprite _tutorialClutchCounterBacking;
	private UISprite _tutorialClutchScoreBacking;
	private UISprite _tutorialCounterBacking;
	
	private void InitializeNotifications()
	{
		// Runs one frame after Start, from YieldStart. Until then the notification and pool fields
		// are null.
		Transform trans = _transform.Find("Panel/Anchor_Center/Notifications");
		
		//initialize shot animations		
		goAnimBurningUp = trans.Find("BurningUp").gameObject;
		Animation_BurningUp = goAnimBurningUp.GetComponent<Animation>();
		
		goAnimClutchShot = trans.Find("ClutchShot").gameObject;
		Animation_ClutchShot = goAnimClutchShot.GetComponent<Animation>();
		
		goAnimMoneyBall = trans.Find("MoneyBall").gameObject;
		Animation_MoneyBall = goAnimMoneyBall.GetComponent<Animation>();
		
		goAnimOnFire = trans.Find("OnFire").gameObject;
		Animation_OnFire = goAnimOnFire.GetComponent<Animation>();
		
		// The notifications start hidden. ActivatePlay switches each one on when it fires and off
		// when its clip ends.
		Hide(goAnimBurningUp);
		Hide(goAnimClutchShot);
		Hide(goAnimMoneyBall);
		Hide(goAnimOnFire);
		
		
		trans = _transform.Find("Panel/Anchor_TopRight/Grid/ShotResults");
		
		// Each pool holds whatever Animation components GetComponentsInChildren finds under the
		// category. With no argument, inactive objects are skipped, so the active set at this
		// moment decides the pool size.
		ShotResultAnims_Airball = trans.Find("Airball").GetComponentsInChildren<Animation>();
		goShotResult_Airball = new GameObject[ShotResultAnims_Airball.Length];
		tShotResult_Airball = new Transform[ShotResultAnims_Airball.Length];
		for(int i = 0; i < ShotResultAnims_Airball.Length; i++)
		{
			tShotResult_Airball[i] = ShotResultAnims_Airball[i].transform;
			goShotResult_Airball[i] = ShotResultAnims_Airball[i].gameObject;
			// Plays the initialize clip on every pooled child, and ActivatePlay switches it off
			// when that clip ends.
			ActivatePlay(goShotResult_Airball[i], ShotResultAnims_Airball[i], ANIM_SHOTRESULT_INITIALIZE);
		}
		
		ShotResultAnims_Banked = trans.Find("Banked").GetComponentsInChildren<Animation>();
		goShotResult_Banked = new GameObject[ShotResultAnims_Banked.Length];
		tShotResult_Banked = new Transform[ShotResultAnims_Banked.Length];
		for(int i = 0; i < ShotResultAnims_Banked.Length; i++)
		{
			tShotResult_Banked[i] = ShotResultAnims_Banked[i].transform;
			goShotResult_Banked[i] = ShotResultAnims_Banked[i].gameObject;
			ActivatePlay(goShotResult_Banked[i], ShotResultAnims_Banked[i], ANIM_SHOTRESULT_INITIALIZE);
		}
		
		ShotResultAnims_Brick = trans.Find("Brick").GetComponentsInChildren<Animation>();
		goShotResult_Brick = new GameObject[ShotResultAnims_Brick.Length];
		tShotResult_Brick = new Transform[ShotResultAnims_Brick.Length];
		for(int i = 0; i < ShotResultAnims_Brick.Length; i++)
		{
			tShotResult_Brick[i] = ShotResultAnims_Brick[i].transform;
			goShotResult_Brick[i] = ShotResultAnims_Brick[i].gameObject;
			ActivatePlay(goShotResult_Brick[i], ShotResultAnims_Brick[i], ANIM_SHOTRESULT_INITIALIZE);
		}
		
		ShotResultAnims_Miss = trans.Find("Miss").GetComponentsInChildren<Animation>();		
		goShotResult_Miss = new GameObject[ShotResultAnims_Miss.Length];
		tShotResult_Miss = new Transform[ShotResultAnims_Miss.Length];
		for(int i = 0; i < ShotResultAnims_Miss.Length; i++)
		{
			tShotResult_Miss[i] = ShotResultAnims_Miss[i].transform;
			goShotResult_Miss[i] = ShotResultAnims_Miss[i].gameObject;
			ActivatePlay(goShotResult_Miss[i], ShotResultAnims_Miss[i], ANIM_SHOTRESULT_INITIALIZE);
		}
		
		ShotResultAnims_Rim = trans.Find("Rim").GetComponentsInChildren<Animation>();
		goShotResult_Rim = new GameObject[ShotResultAnims_Rim.Length];
		tShotResult_Rim = new Transform[ShotResultAnims_Rim.Length];
		for(int i = 0; i < ShotResultAnims_Rim.Length; i++)
		{
			tShotResult_Rim[i] = ShotResultAnims_Rim[i].transform;
			goShotResult_Rim[i] = ShotResultAnims_Rim[i].gameObject;
			ActivatePlay(goShotResult_Rim[i], ShotResultAnims_Rim[i], ANIM_SHOTRESULT_INITIALIZE);
		}
		
		ShotResultAnims_Swish = trans.Find("Swish").GetComponentsInChildren<Animation>();		
		goShotResult_Swish = new GameObject[ShotResultAnims_Swish.Length];
		tShotResult_Swish = new Transform[ShotResultAnims_Swish.Length];
		for(int i = 0; i < ShotResultAnims_Swish.Length; i++)
		{
			tShotResult_Swish[i] = ShotResultAnims_Swish[i].transform;
			goShotResult_Swish[i] = ShotResultAnims_Swish[i].gameObject;
			ActivatePlay(goShotResult_Swish[i], ShotResultAnims_Swish[i], ANIM_SHOTRESULT_INITIALIZE);
		}
	}
	
	public void BurningUp()
	{
		// Shows the notification and also starts the burning-up backing on the score panel.
		ActivatePlay(goAnimBurningUp, Animation_BurningUp, ANIM_BURNINGUP);
		
		BurningUpEffect();
	}
	
	public void ClutchShot()
	{
		ActivatePlay(goAnimClutchShot, Animation_ClutchShot, ANIM_CLUTCHSHOT);
	}
	
	public void MoneyBall()
	{
		ActivatePlay(goAnimMoneyBall, Animation_MoneyBall, ANIM_MONEYBALL);
	}

	public void OnFire()
	{
		ActivatePlay(goAnimOnFire, Animation_OnFire, ANIM_ONFIRE);
		
		OnFireEffect();
	}
	
	public void Handle_eventDispatcherShotTypeMade(GameObject sender, Basketball.SHOT_TYPE shotType)
	{		
		// If the last result is still showing, it slides up to y 80 over 0.3 seconds, and its
		// named clip state is moved forward to at least 0.6 seconds so it clears faster.
		if(previousResult != null && previousResult.activeSelf)
		{
			LeanTween.moveLocalY(previousResult, 80, .3f);
			if(previousAnimation[previousAnimationName].time < .6f)
			{
				previousAnimation[previousAnimationName].time = .6f;
			}
		}
		
		//check for clutch time
		bool clutch = (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.CLUTCH);
		
		// Misses (airball, brick, miss) use the miss clips, and made shots use the score clips,
		// each with a clutch variant. Regular shots and rim shots share the Rim pool.
		switch(shotType)
		{
			case Basketball.SHOT_TYPE.AIR_BALL:
				ActivatePlay(goShotResult_Airball[_iShotResultAirball], ShotResultAnims_Airball[_iShotResultAirball], clutch ? ANIM_SHOTRESULT_MISS_CLUTCH : ANIM_SHOTRESULT_MISS);
				// Resets y to 0 because this child may have been pushed up to 80 the last time it
				// was used.
				tShotResult_Airball[_iShotResultAirball].localPosition  = new Vector3(tShotResult_Airball[_iShotResultAirball].localPosition.x,
																				0,
																				tShotResult_Airball[_iShotResultAirball].localPosition.z);
				previousResult = goShotResult_Airball[_iShotResultAirball];
				previousAnimation = ShotResultAnims_Airball[_iShotResultAirball];
				// Records the non-clutch clip name even when the clutch variant was played.
				previousAnimationName = ANIM_SHOTRESULT_MISS;
				
				// Advances to the next child in the pool so the following airball can play while
				// this one is still animating.
				if(++_iShotResultAirball >= ShotResultAnims_Airball.Length)
					_iShotResultAirball = 0;
				break;
				
			case Basketball.SHOT_TYPE.BANK_SHOT:
				ActivatePlay(goShotResult_Banked[_iShotResultBanked], ShotResultAnims_Banked[_iShotResultBanked], clutch ? ANIM_SHOTRESULT_SCORE_CLUTCH : ANIM_SHOTRESULT_SCORE);
				tShotResult_Banked[_iShotResultBanked].localPosition  = new Vector3(tShotResult_Banked[_iShotResultBanked].localPosition.x,
																				0,
																				tShotResult_Banked[_iShotResultBanked].localPosition.z);
				previousResult = goShotResult_Banked[_iShotResultBanked];
				previousAnimation = ShotResultAnims_Banked[_iShotResultBanked];
				previousAnimationName = ANIM_SHOTRESULT_SCORE;
				
				if(++_iShotResultBanked >= ShotResultAnims_Banked.Length)
					_iShotResultBanked = 0;
				break;
			
			case Basketball.SHOT_TYPE.BRICK:
				ActivatePlay(goShotResult_Brick[_iShotResultBrick], ShotResultAnims_Brick[_iShotResultBrick], clutch ? ANIM_SHOTRESULT_MISS_CLUTCH : ANIM_SHOTRESULT_MISS);
				tShotResult_Brick[_iShotResultBrick].localPosition  = new Vector3(tShotResult_Brick[_iShotResultBrick].localPosition.x,
																				0,
																				tShotResult_Brick[_iShotResultBrick].localPosition.z);
				previousResult = goShotResult_Brick[_iShotResultBrick];
				previousAnimation = ShotResultAnims_Brick[_iShotResultBrick];
				previousAnimationName = ANIM_SHOTRESULT_MISS;
				
				if(++_iShotResultBrick >= ShotResultAnims_Brick.Length)
					_iShotResultBrick = 0;
				break;
				
			case Basketball.SHOT_TYPE.MISS:
				ActivatePlay(goShotResult_Miss[_iShotResultMiss], ShotResultAnims_Miss[_iShotResultMiss], clutch ? ANIM_SHOTRESULT_MISS_CLUTCH : ANIM_SHOTRESULT_MISS);
				tShotResult_Miss[_iShotResultMiss].localPosition  = new Vector3(tShotResult_Miss[_iShotResultMiss].localPosition.x,
																				0,
																				tShotResult_Miss[_iShotResultMiss].localPosition.z);
				previousResult = goShotResult_Miss[_iShotResultMiss];
				previousAnimation = ShotResultAnims_Miss[_iShotResultMiss];
				previousAnimationName = ANIM_SHOTRESULT_MISS;
				
				if(++_iShotResultMiss >= ShotResultAnims_Miss.Length)
					_iShotResultMiss = 0;
				break;
			
			case Basketball.SHOT_TYPE.REGULAR:
			case Basketball.SHOT_TYPE.RIM_SHOT:
				ActivatePlay(goShotResult_Rim[_iShotResultRim], ShotResultAnims_Rim[_iShotResultRim], clutch ? ANIM_SHOTRESULT_SCORE_CLUTCH : ANIM_SHOTRESULT_SCORE);
				tShotResult_Rim[_iShotResultRim].localPosition  = new Vector3(tShotResult_Rim[_iShotResultRim].localPosition.x,
																				0,
																				tShotResult_Rim[_iShotResultRim].localPosition.z);
				previousResult = goShotResult_Rim[_iShotResultRim];
				previousAnimation = ShotResultAnims_Rim[_iShotResultRim];
				previousAnimationName = ANIM_SHOTRESULT_SCORE;
				
				if(++_iShotResultRim >= ShotResultAnims_Rim.Length)
					_iShotResultRim = 0;
				break;
			
			case Basketball.SHOT_TYPE.SWISH:
				ActivatePlay(goShotResult_Swish[_iShotResultSwish], ShotResultAnims_Swish[_iShotResultSwish], clutch ? ANIM_SHOTRESULT_SCORE_CLUTCH : ANIM_SHOTRESULT_SCORE);
				tShotResult_Swish[_iShotResultSwish].localPosition  = new Vector3(tShotResult_Swish[_iShotResultSwish].localPosition.x,
																				0,
																				tShotResult_Swish[_iShotResultSwish].localPosition.z);
				previousResult = goShotResult_Swish[_iShotResultSwish];
				previousAnimation = ShotResultAnims_Swish[_iShotResultSwish];
				previousAnimationName = ANIM_SHOTRESULT_SCORE;
				
				if(++_iShotResultSwish >= ShotResultAnims_Swish.Length)
					_iShotResultSwish = 0;
				break;
		}
	}		

	//tutorial
	private void InitializeTutorial()
	{
		//isolate tutorial elements
		_tutorial01 = _transform.Find("Panel/Anchor_Bottom/Tutorial01_Swipe").gameObject;
		_tutorial02 = _transform.Find("Panel/Anchor_Bottom/Tutorial02_SwipeNote").gameObject;
		_tutorial03 = _transform.Find("Panel/Anchor_TopRight/Tutorial03_ZoneMeter").gameObject;
		_tutorial04 = _transform.Find("Panel/Anchor_TopRight/Tutorial04_ZoneMeterNote").gameObject;
		_tutorial05 = _transform.Find("Panel/Anchor_TopLeft/Tutorial05_Counter").gameObject;
		_tutorial06 = _transform.Find("Panel/Anchor_TopRight/Tutorial06_Clutch").gameObject;
		_tutorial07 = _transform.Find("Panel/Anchor_TopLeft/Tutorial07_ClutchCounter").gameObject;
		_tutorial08 = _transform.Find("Panel/Anchor_Bottom/Tutorial08_Complete").gameObject;
		_tutorial0304Arrow = _transform.Find("Panel/Anchor_TopRight/Tutorial03_04_Arrow").gameObject;
		
		// SetCounter and ClutchTimeTints resize these highlights to track the live backings.
		_tutorialClutchCounterBacking = _transform.Find("Panel/Anchor_TopLeft/Tutorial07_ClutchCounter/01_Counter/Highlight").GetComponent<UISprite>();
		_tutorialClutchScoreBacking = _transform.Find("Panel/Anchor_TopRight/Tutorial06_Clutch/Clutch/Highlight").GetComponent<UISprite>();
		_tutorialCounterBacking = _transform.Find("Panel/Anchor_TopLeft/Tutorial05_Counter/01_Counter/Highlight").GetComponent<UISprite>();
		
		Hide(_tutorial01);
		Hide(_tutorial02);
		Hide(_tutorial03);
		Hide(_tutorial04);
		Hide(_tutorial05);
		Hide(_tutorial06);
		Hide(_tutorial07);
		Hide(_tutorial08);
		Hide(_tutorial0304Arrow);
		
		// Restarts the tutorial sequence at its first step whenever the HUD is built.
		messageIndex = 0;
	}
	
	private void Tutorial_StartTweens(GameObject target)
	{
		// Passing true includes tweens on inactive children, and each one is rewound and replayed
		// from the start.
		UITweener[] tweens = target.GetComponentsInChildren<UITweener>(true);
		
		foreach(UITweener tween in tweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}
	
	//warning - must be in ascending order. and get incremented.
	private int messageIndex;
	
	public void Show_Tutorial()
	{
		// Each call advances one step. Steps that only increment wait for the next game event to
		// call again. Calls after step 11 do nothing.
		switch(messageIndex)
		{
			// Step 0 shows the swipe hint and starts its tweens.
			case 0:
				Show(_tutorial01);
				Tutorial_StartTweens(_tutorial01);				
				messageIndex++;				
				break;
			
			case 1:
				Show(_tutorial02);
				messageIndex++;
				break;
			
			// Step 2 changes nothing on screen; it only moves on to step 3.
			case 2:
				messageIndex++;
				break;
			
			// Step 3 swaps the swipe hints for the zone meter hint and its arrow.
			case 3:
				Hide(_tutorial01);
				Hide(_tutorial02);
				Show(_tutorial03);
				Show(_tutorial0304Arrow);
				Tutorial_StartTweens(_tutorial03);
				Tutorial_StartTweens(_tutorial0304Arrow);

				messageIndex++;
				break;
				
			// Step 4 waits for the player to hit the zone meter, which leads to the next call.
			case 4:
				//->player hits zone meter
				messageIndex++;
				break;
				
			// Step 5 replaces the zone meter hint with its follow-up note, while the arrow stays
			// up.
			case 5:		
				Hide(_tutorial03);
				Show(_tutorial04);
				Tutorial_StartTweens(_tutorial04);
				messageIndex++;
				break;
				
			case 6:
				//->player makes shot
				messageIndex++;
				break;
				
			// Step 7 removes the zone hints, including the arrow, and hands over to the in-game
			// power-up tutorial.
			case 7:
				Hide(_tutorial04);
				Hide(_tutorial0304Arrow);
				
				UIPowerup.instance.Show_Tutorial_InGame();
				
				messageIndex++;
				break;
			
			case 8:
				//->player clicks next
				messageIndex++;
				break;
				
			// Step 9 shows the counter hint, and step 11 hides it again.
			case 9:			
				Show(_tutorial05);
				Tutorial_StartTweens(_tutorial05);
				messageIndex++;
				break;
			
			case 10:
				//->player waits here
				messageIndex++;
				break;
				
			case 11:
				Hide(_tutorial05);
				messageIndex++;
				break;
		}
	}
	
	/// <summary>
	/// Runs outside messageIndex, so the clutch hints can appear whatever step the sequence has
	/// reached.
	/// </summary>
	public void Show_TutorialClutch()
	{
		Hide(_tutorial05);
		Show(_tutorial06);
	}
	
	public void Show_TutorialClutchTimer()
	{
		Hide(_tutorial06);
		Show(_tutorial07);
	}
	
	public void Show_TutorialComplete()
	{
		// Clears every tutorial panel before showing the completion panel.
		Hide_Tutorial();
		Show(_tutorial08);
		
		// Stores 1 under the "ShowTutorial" key in PlayerPrefs when the tutorial completes.
		PlayerPrefs.SetInt("ShowTutorial", 1);
	}
	
	public void Hide_Tutorial()
	{
		// Hides panels 01 to 08 but leaves the arrow alone, which step 7 of Show_Tutorial hides.
		Hide(_tutorial01);
		Hide(_tutorial02);
		Hide(_tutorial03);
		Hide(_tutorial04);
		Hide(_tutorial05);
		Hide(_tutorial06);
		Hide(_tutorial07);
		Hide(_tutorial08);
		UIPowerup.instance.Hide_Tutorial_InGame();
	}
	
	public void OnClick_TutorialComplete()
	{
		SFXManager.instance.Select();
		
		// Missions and achievements are re-enabled and time is unpaused before the game exits and
		// the main menu loads.
		MissionManager.instance.EnableMissions(true);
		AchievementManager.instance.EnableAchievements(true);
		
		TimeScaling.PauseTime(false);
		GameAssets.instance.ExitGame();
		// Resetting the mode to NONE means no HUD logic keyed to TUTORIAL applies after returning
		// to the menu.
		LoadManager.instance.myGameMode = LoadManager.GAME_MODE.NONE;
		
		UIGame.instance.GameOver_StopAllTweens();
		
		GameEngine.instance.LoadFE(UIFE.SCREEN.MAIN_MENU,false);
	}
	
	//play animation on object
	private void ActivatePlay(GameObject goAnim, Animation animation, string animationName, float time = 0f, float speed = 1f)
	{
		// The object must be active before Play. The coroutine started below switches it off again
		// after the clip.
		goAnim.SetActive(true);
		
		UIAnimationHelper.Play(animation, animationName, time, speed);
		
		// Each call starts its own watcher, so repeated plays on one object each wait for their
		// own named clip.
		StartCoroutine(DeactivateWhenComplete(goAnim, animation, animationName));
	}
	
	private IEnumerator DeactivateWhenComplete(GameObject goAnim, Animation animation, string animationName)
	{
		// Polls once per frame while the named clip plays. A destroyed Animation compares equal to
		// null, which ends the loop.
		while(animation != null && animation.IsPlaying(animationName))
		{
			yield return 0;
		}
		
		//after yielding, check to see if animation still exists
		if(animation != null && !animation.isPlaying)
		{
			//turn off animation object
			goAnim.SetActive(false);
		}
	}	
		
	//hud buttons
	public void OnPress_CameraBtn()
	{
		// Sets the HUD-button flag before switching to the next in-game camera. OnRelease_HUDBtn
		// clears it.
		USING_HUD_BUTTON = true;
		SFXManager.instance.Select();
		Game.instance.NextInGameCamera();
	}
	
	public void OnRelease_HUDBtn()
	{
		// Clears the flag set by OnPress_Pause and OnPress_CameraBtn.
		USING_HUD_BUTTON = false;
	}
}
