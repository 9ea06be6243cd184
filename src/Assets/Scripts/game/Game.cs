/*
 * Runs one basketball shooting session: it sets up the player, input and camera, counts down,
 * tracks the clock or balls left, moves the player between shooting spots, scores made and missed
 * shots, and ends the game or hands it to a clutch shot. Awake caches the shared managers and the
 * saved camera choice. Start launches Init, which ends in the power-up screen or in
 * GameStartHandler, and StartCountdownHelper finally sets isInitialized so Update starts working.
 * Made and missed shots build streak, fire and zone-tier state that persists across calls. When
 * balls or time run out, WaitForBalls waits for balls still in flight before deciding the outcome.
 */
using System;
using System.Collections;
using UnityEngine;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Groups the hoop index, ball state and ball type of one shot.
	/// </summary>
	public class ShotInfo
	{
		public int hoopIndex;

		public Basketball.BALL_STATE ballState;

		public Basketball.BALL_TYPE ballType;
	}

	/// <summary>
	/// Index into inGameTuning.playerPositions. It starts at 0 unless forceLocation is set, and
	/// NextLocation advances it.
	/// </summary>
	private int locationIndex;

	/// <summary>
	/// Update returns at once until StartCountdownHelper sets this, so nothing ticks during loading
	/// or the power-up screen.
	/// </summary>
	private bool isInitialized;

	private Transform cameraTransform;

	/// <summary>
	/// Index into the portrait or the landscape camera array, chosen by screen orientation. It is
	/// saved in PlayerPrefs, and SetCamera wraps it to 0 when it is past the end of the active
	/// array.
	/// </summary>
	private int cameraIndex;

	/// <summary>
	/// Seconds left in time-based modes. HandleTime subtracts from it without clamping, so it can
	/// go negative, and the time-based end check needs it below zero.
	/// </summary>
	public float timeLeft;

	[HideInInspector]
	public bool gameStarted;

	/// <summary>
	/// Keeps WaitForBalls from starting a second wait coroutine, and stops FreezeTimeBallSunk from
	/// re-enabling input during a wait.
	/// </summary>
	private bool _waitingForBalls;

	/// <summary>
	/// Seconds the clock stays frozen. While this is positive, HandleTime drains it instead of
	/// timeLeft.
	/// </summary>
	private float _holdTime;

	private float _gameTime;

	/// <summary>
	/// Balls used so far; balls left is myNumBalls minus this. Ball-based makes and AddExtraBalls
	/// lower it, so it can fall below zero.
	/// </summary>
	private int numBallsThrown;

	private int _numHits;

	[HideInInspector]
	public int _numShots;

	private CameraZoom _camZoom;

	private PlayerControl _myPlayer;

	/// <summary>
	/// Both tables are keyed by a multiball groupId and hold boxed int counts of made and missed
	/// shots in that group.
	/// </summary>
	private Hashtable multiballShotMadeTable;

	private Hashtable multiballShotMissTable;

	[HideInInspector]
	public bool hidePlayer;

	[HideInInspector]
	public int consecutiveBaskets;

	/// <summary>
	/// Consecutive scoring makes that drive the on-fire and burning-up states; a miss resets it to
	/// 0.
	/// </summary>
	private int onFireCount;

	private GameObject _gameObject;

	private GameTuningCommon _gameTuningCommon;

	private BonusManager bonusManager;

	private GameTuningCommon.InTheZoneTier _currentZoneTier;

	/// <summary>
	/// Zone tier index; it also multiplies the clutch points for each basket.
	/// </summary>
	private int _currentZoneIndex;

	/// <summary>
	/// Progress toward _currentZoneTier.nextTierScore. It is reset to 0 on each tier-up and never
	/// drops below 0 on a miss.
	/// </summary>
	private int _inTheZoneScore;

	private GameStateManager _gameStateManager;

	private StatsManager _statsManager;

	private ShotTracker _playerShotTracker;

	private string GAME_CAMERA_INDEX_KEY = "GameCameraIndex";

	private static Game _instance = null;

	public static Game instance
	{
		get
		{
			return _instance;
		}
	}

	public GameTuningCommon.InTheZoneTier currentZoneTier
	{
		get
		{
			return _currentZoneTier;
		}
	}

	public int currentZoneScore
	{
		get
		{
			return _inTheZoneScore;
		}
	}

	public bool waitingForBalls
	{
		set
		{
			_waitingForBalls = value;
		}
	}

	public float gameTime
	{
		get
		{
			return _gameTime;
		}
	}

	public void Awake()
	{
		// The static accessor points here until OnDestroy clears it.
		_instance = this;
		_playerShotTracker = base.gameObject.AddComponent<ShotTracker>();
		_gameObject = base.gameObject;
		_gameTuningCommon = GameTuningCommon.instance;
		_gameStateManager = GameStateManager.instance;
		_statsManager = StatsManager.instance;
		// Parenting the stats manager under this object means Unity destroys it along with the
		// game object.
		_statsManager.transform.parent = base.transform;
		multiballShotMadeTable = new Hashtable();
		multiballShotMissTable = new Hashtable();
		_camZoom = Camera.main.GetComponent<CameraZoom>();
		// Falls back to camera 0 when no choice has been saved.
		cameraIndex = PlayerPrefs.GetInt(GAME_CAMERA_INDEX_KEY, 0);
	}

	public void Start()
	{
		bonusManager = BonusManager.instance;
		StartCoroutine(Init());
		ClutchHandler.instance.game = this;
		UIAdInterstitial.instance.ReloadIadInterstitial();
	}

	private IEnumerator Init()
	{
		// Removing before adding leaves exactly one subscription, even if Init runs again on a
		// reused delegate.
		RPCHandler.StartOnlineGameEvent -= StartCountdown;
		RPCHandler.StartOnlineGameEvent += StartCountdown;
		_myPlayer = GameAssets.instance.CreatePlayer();
		BallManager.instance.CreateBalls(_myPlayer);
		GameAssets.instance.SetPlayerParent();
		GameObject inputController = new GameObject("InputController");
		InputController ic = inputController.AddComponent<InputController>();
		ic.ownedPlayer = _myPlayer;
		inputController.transform.parent = base.transform;
		if (GameTuning.instance.inGameTuning.forceLocation)
		{
			locationIndex = GameTuning.instance.inGameTuning.forceLocationInt;
		}
		GameTuning.PlayerPosition playerPos = GameTuning.instance.inGameTuning.playerPositions[locationIndex];
		_myPlayer.SetPosition(playerPos.position);
		_myPlayer.SetLookAt(GameTuning.instance.inGameTuning.lookAtPosition);
		// Reuses the player's CameraPosition child and zeroes its local transform, or creates one.
		// SetCamera then places it relative to the player.
		cameraTransform = _myPlayer.GetTransform().Find("CameraPosition");
		if (cameraTransform == null)
		{
			cameraTransform = new GameObject("CameraPosition").transform;
			cameraTransform.parent = _myPlayer.GetTransform();
		}
		else
		{
			cameraTransform.localPosition = Vector3.zero;
			cameraTransform.localRotation = Quaternion.identity;
		}
		if (hidePlayer)
		{
			Renderer[] componentsInChildren = _myPlayer.GetComponentsInChildren<Renderer>();
			Renderer[] array = componentsInChildren;
			foreach (Renderer renderer in array)
			{
				renderer.enabled = false;
			}
		}
		// Time modes start the clock display coroutine by name, so StopCoroutine("SetClock") can
		// stop it later. Ball-only modes show balls left instead.
		if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_BASED || LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_AND_BALL_BASED)
		{
			timeLeft = LoadManager.instance.myGameTime;
			StartCoroutine("SetClock");
		}
		else
		{
			SetBallsLeft();
		}
		if (PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey) == 1)
		{
			CameraMain.instance.amplify.enabled = true;
		}
		// The camera is placed and targeted once before the loading screen hides, then again after
		// the frame ends, followed by a zoom reset.
		SetCamera();
		CameraMain.instance.SetTarget(cameraTransform);
		Resources.UnloadUnusedAssets();
		UILoad.instance.Show(false);
		yield return new WaitForEndOfFrame();
		SetCamera();
		CameraMain.instance.SetTarget(cameraTransform);
		_camZoom.Reset();
		// With the power-up menu, starting is deferred until that screen leads on; otherwise the
		// game starts right away.
		if (LoadManager.instance.showPowerUpMenu)
		{
			UIPowerup.instance.ShowPowerupScreen(true, false, true);
		}
		else
		{
			GameStartHandler();
		}
	}

	public void GameStartHandler()
	{
		// Online, the server records its own load directly while a client reports it by RPC. The
		// countdown itself waits for StartOnlineGameEvent to call StartCountdown. Offline play
		// starts the countdown at once.
		if (GameEngine.IsOnline)
		{
			if (NetworkManager.IS_SERVER)
			{
				NetworkManager.instance.OnPlayerLoadedIntoGame();
			}
			else
			{
				RPCHandler.RPCServer(RPCHandler.RemoteCalls.PlayerLoadedIntoGame);
			}
			ShowCountdown();
			Analytics.TrackView("Start Game - Online - " + NetworkManager.SERVER_TYPE);
		}
		else
		{
			ShowCountdown();
			StartCountdown();
			Analytics.TrackView("Start Game - Offline");
		}
	}

	private void OnApplicationQuit()
	{
		UnityEngine.Object.Destroy(_gameObject);
	}

	public void OnDestroy()
	{
		// Unsubscribing from the static event keeps it from calling into a destroyed component.
		RPCHandler.StartOnlineGameEvent -= StartCountdown;
		if (_gameTuningCommon != null)
		{
			UnityEngine.Object.Destroy(_gameTuningCommon.gameObject);
		}
		_gameTuningCommon = null;
		if (_playerShotTracker != null)
		{
			_playerShotTracker.Destroy();
		}
		_playerShotTracker = null;
		StopAllCoroutines();
		_instance = null;
	}

	/// <summary>
	/// Each frame, in order: applies live tuning, refreshes the camera, runs the clock during GAME,
	/// and shows the end screen once on GAME_OVER.
	/// </summary>
	private void Update()
	{
		if (!isInitialized)
		{
			return;
		}
		// Under live tuning, the look-at point and camera index are reapplied every frame,
		// overriding the player's own camera choice.
		if (GameTuning.instance.updateTuning)
		{
			_myPlayer.SetLookAt(GameTuning.instance.inGameTuning.lookAtPosition);
			cameraIndex = GameTuningCommon.instance.cameraTuning.cameraIndex;
		}
		if (_gameStateManager.gameState == GameStateManager.GAME_STATE.GAME || (_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH && BallManager.instance.GetClutchMode() == Basketball.CLUTCH_MODE.BEGINNING))
		{
			SetCamera();
		}
		float deltaTime = Time.deltaTime;
		if (_gameStateManager.gameState == GameStateManager.GAME_STATE.GAME)
		{
			if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_BASED || LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_AND_BALL_BASED)
			{
				// Once timeLeft reaches 0 or below, WaitForBalls is called every frame; its
				// _waitingForBalls guard keeps it to a single wait coroutine.
				if (gameStarted && !_gameTuningCommon.disableClock)
				{
					if (timeLeft > 0f)
					{
						HandleTime(deltaTime);
					}
					else
					{
						WaitForBalls();
					}
				}
			}
			if (gameStarted)
			{
				_gameTime += deltaTime;
			}
		}
		else if (_gameStateManager.gameState == GameStateManager.GAME_STATE.GAME_OVER)
		{
			if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
			{
				HUD3D.instance.Show_TutorialComplete();
			}
			else
			{
				UIGame.instance.GameOver();
			}
			StopAllCoroutines();
			base.enabled = false;
		}
		else if (_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			// During the clutch, game time runs whether or not gameStarted is set.
			_gameTime += deltaTime;
		}
	}

	public void EnablePlayerInput(bool enable)
	{
		_myPlayer.DisableInput(!enable);
	}

	public void WaitForBalls()
	{
		// Input is disabled on every call, even when a wait is already under way.
		EnablePlayerInput(false);
		if (!_waitingForBalls)
		{
			_waitingForBalls = true;
			StartCoroutine(WaitForBallsToRegisterBallBased());
		}
	}

	private void HandleTime(float deltaTime)
	{
		// A freeze uses up its hold time first. For example, 0.5 s of hold at 0.02 s frames takes
		// 25 frames before timeLeft moves again.
		if (_holdTime > 0f)
		{
			_holdTime -= deltaTime;
			if (_holdTime <= 0f)
			{
				_holdTime = 0f;
				HUD3D.instance.ResumeEffect();
			}
		}
		else
		{
			// Under 11 s, this fires in the frame whose step crosses a whole second. For example,
			// timeLeft 5.01 with deltaTime 0.02 gives 0.01 < 0.02, so it ticks, then drops to
			// 4.99. The final crossing into zero shows the effect with no sound.
			if (timeLeft < 11f && timeLeft % 1f < deltaTime)
			{
				if (timeLeft > 1f)
				{
					SFXManager.instance.TimerCountdown();
				}
				HUD3D.instance.CountdownEffect();
			}
			timeLeft -= deltaTime;
		}
	}

	/// <summary>
	/// Places the camera anchor from the tuning entry for the current orientation and index, lifted
	/// by the player's head height.
	/// </summary>
	private void SetCamera()
	{
		Vector3 cameraRotationOffset = Vector3.zero;
		float cameraFov = 0f;
		float headHeight = _myPlayer.GetHeadPositionY();
		headHeight *= 1f;
		// Head height has a floor of 1.67. For example, a head at 1.5 and an offset y of 0.2 give
		// a local camera y of 1.87.
		if (headHeight < 1.67f)
		{
			headHeight = 1.67f;
		}
		Vector3 cameraPositionOffset = Vector3.zero;
		if (Screen.height > Screen.width)
		{
			// The index can be past the end after an orientation change, because portrait and
			// landscape arrays may differ in length.
			if (cameraIndex >= GameTuning.instance.inGameTuning.cameraPortraits.Length)
			{
				cameraIndex = 0;
			}
			cameraPositionOffset = GameTuning.instance.inGameTuning.cameraPortraits[cameraIndex].cameraPositionOffset;
			cameraRotationOffset = GameTuning.instance.inGameTuning.cameraPortraits[cameraIndex].cameraRotationOffset;
			cameraFov = GameTuning.instance.inGameTuning.cameraPortraits[cameraIndex].cameraFov;
		}
		else
		{
			if (cameraIndex >= GameTuning.instance.inGameTuning.cameraLandscapes.Length)
			{
				cameraIndex = 0;
			}
			cameraPositionOffset = GameTuning.instance.inGameTuning.cameraLandscapes[cameraIndex].cameraPositionOffset;
			cameraRotationOffset = GameTuning.instance.inGameTuning.cameraLandscapes[cameraIndex].cameraRotationOffset;
			cameraFov = GameTuning.instance.inGameTuning.cameraLandscapes[cameraIndex].cameraFov;
		}
		cameraTransform.localPosition = new Vector3(cameraPositionOffset.x, cameraPositionOffset.y + headHeight, cameraPositionOffset.z);
		cameraTransform.localRotation = Quaternion.Euler(cameraRotationOffset);
		CameraMain.instance.SetFov(cameraFov);
	}

	/// <summary>
	/// Called once per throw as a coroutine. It counts the shot, ends a clutch shot, updates balls
	/// left and, in moving modes, relocates the player with input disabled during the move.
	/// </summary>
	public IEnumerator RegisterShot()
	{
		_numShots++;
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
		{
			HUD3D.instance.Show_Tutorial();
		}
		if (_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			timeLeft = 0f;
			ClutchHandler.instance.EndClutchShot();
		}
		else if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
		{
			numBallsThrown++;
			SetBallsLeft();
			// On the last ball, the game waits for balls in flight and input stays off;
			// WaitForBallsToRegisterBallBased re-enables it if play continues.
			if (numBallsThrown >= LoadManager.instance.myNumBalls)
			{
				WaitForBalls();
				if (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.RANDOM || LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.IN_ORDER)
				{
					EnablePlayerInput(false);
					if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
					{
						yield return StartCoroutine(NextLocation());
					}
				}
			}
			else if (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.RANDOM || LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.IN_ORDER)
			{
				EnablePlayerInput(false);
				yield return StartCoroutine(NextLocation());
				EnablePlayerInput(true);
			}
		}
		else if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_BASED)
		{
			if (timeLeft > 0f && (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.RANDOM || LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.IN_ORDER))
			{
				EnablePlayerInput(false);
				yield return StartCoroutine(NextLocation());
				EnablePlayerInput(true);
			}
		}
		else if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_AND_BALL_BASED)
		{
			if (timeLeft > 0f)
			{
				numBallsThrown++;
				if (numBallsThrown >= LoadManager.instance.myNumBalls)
				{
					WaitForBalls();
					if (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.RANDOM || LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.IN_ORDER)
					{
						EnablePlayerInput(false);
						if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
						{
							yield return StartCoroutine(NextLocation());
						}
					}
				}
				else if (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.RANDOM || LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.IN_ORDER)
				{
					EnablePlayerInput(false);
					yield return StartCoroutine(NextLocation());
					EnablePlayerInput(true);
				}
			}
		}
		// Three-point mode makes the last ball of each rack a money ball. With 5 balls per rack,
		// after shot 4 (4 % 5 == 4) the next ball becomes MONEY, and after shot 5 (5 % 5 == 0) it
		// goes back to REGULAR. Only REGULAR and MONEY swap, so other power-up balls are left
		// alone.
		if (LoadManager.instance.myGameMode != LoadManager.GAME_MODE.THREE_POINT || _gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			yield break;
		}
		int threePtr = LoadManager.instance.myNumBallsPerLocation;
		if (_numShots % threePtr == 0)
		{
			if (UIPowerup.instance.powerUpBall == Basketball.BALL_TYPE.MONEY)
			{
				UIPowerup.instance.powerUpBall = Basketball.BALL_TYPE.REGULAR;
			}
		}
		else if (_numShots % threePtr == threePtr - 1)
		{
			if (UIPowerup.instance.powerUpBall == Basketball.BALL_TYPE.REGULAR)
			{
				UIPowerup.instance.powerUpBall = Basketball.BALL_TYPE.MONEY;
			}
			HUD3D.instance.MoneyBall();
			SFXManager.instance.ThreePointMoneyBall();
		}
	}

	/// <summary>
	/// Waits the configured switch time, then picks a new spot only when the shot count is a
	/// multiple of the balls per location.
	/// </summary>
	private IEnumerator NextLocation()
	{
		yield return new WaitForSeconds(GameTuningCommon.instance.randomMovementSettings.playerSwitchTime);
		if (_gameStateManager.gameState != GameStateManager.GAME_STATE.CLUTCH && GameTuning.instance.inGameTuning.playerPositions.Length > 1)
		{
			if (_numShots % LoadManager.instance.myNumBallsPerLocation == 0)
			{
				int lastLocationIndex = locationIndex;
				if (!GameTuning.instance.inGameTuning.forceLocation)
				{
					if (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.RANDOM)
					{
						// Random mode never repeats the last spot: a repeat steps to the next
						// index. For example, with 4 spots and last index 3, a roll of 3 becomes 4
						// and wraps to 0.
						locationIndex = UnityEngine.Random.Range(0, GameTuning.instance.inGameTuning.playerPositions.Length);
						if (lastLocationIndex == locationIndex)
						{
							locationIndex++;
							if (locationIndex >= GameTuning.instance.inGameTuning.playerPositions.Length)
							{
								locationIndex = 0;
							}
						}
					}
					else if (LoadManager.instance.myGameMovement == LoadManager.GAME_MOVEMENT.IN_ORDER)
					{
						locationIndex++;
						if (locationIndex >= GameTuning.instance.inGameTuning.playerPositions.Length)
						{
							locationIndex = 0;
						}
					}
				}
			}
			// Runs even when the index did not change; SetPlayerPosition then only refreshes the
			// camera, but the move count still goes up.
			SetPlayerPosition(GameTuning.instance.inGameTuning.playerPositions[locationIndex]);
			MissionEventDispatcher.instance.OnIncrementMoveCount(_gameObject, 1);
		}
	}

	/// <summary>
	/// Resets the per-game counters and the zone tier to index 0. The broadcast reaches GameStarted
	/// on this object and its children, which sets gameStarted so the clock and game time begin.
	/// </summary>
	public void StartGame()
	{
		_numHits = 0;
		_numShots = 0;
		_currentZoneIndex = 0;
		consecutiveBaskets = 0;
		onFireCount = 0;
		_holdTime = 0f;
		_gameTime = 0f;
		MissionEventDispatcher.instance.OnZoneTierReached(_gameObject, _currentZoneIndex);
		MissionManager.instance.ResetMissionProgress();
		AchievementManager.instance.ResetAchievementProgress();
		_currentZoneTier = _gameTuningCommon.GetZoneTierFromIndex(_currentZoneIndex);
		if (bonusManager != null)
		{
			bonusManager.SetActiveBonuses(_currentZoneTier);
		}
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
		{
			HUD3D.instance.Show_Tutorial();
		}
		_gameObject.BroadcastMessage("GameStarted", SendMessageOptions.DontRequireReceiver);
		GameAssets.instance.StartGame();
	}

	/// <summary>
	/// Receiver of the GameStarted broadcast; BroadcastMessage also reaches private methods.
	/// </summary>
	private void GameStarted()
	{
		gameStarted = true;
	}

	public void StartTutorial()
	{
		_gameObject.BroadcastMessage("TutorialStarted", SendMessageOptions.DontRequireReceiver);
		GameAssets.instance.StartTutorial();
	}

	public void StartClock()
	{
		StartCoroutine("SetClock");
	}

	/// <summary>
	/// Every 0.01 s, writes either the main clock or the clutch clock to the HUD with two decimals.
	/// Clamp turns negative times into 0.00.
	/// </summary>
	private IEnumerator SetClock()
	{
		ClutchHandler clutchHandler = ClutchHandler.instance;
		while (true)
		{
			float shownTimeLeft = ((_gameStateManager.gameState != GameStateManager.GAME_STATE.CLUTCH) ? timeLeft : clutchHandler.timeLeft);
			HUD3D.instance.SetCounter(string.Format("{0,0:N2}", Mathf.Clamp(shownTimeLeft, 0f, shownTimeLeft)));
			yield return new WaitForSeconds(0.01f);
		}
	}

	/// <summary>
	/// Freezes stack: each sunk freeze ball adds its duration to the hold left. The total is
	/// returned.
	/// </summary>
	public float FreezeTimeBallSunk(float duration)
	{
		HUD3D.instance.FreezeEffect();
		_holdTime += duration;
		if (!_waitingForBalls)
		{
			EnablePlayerInput(true);
		}
		return _holdTime;
	}

	/// <summary>
	/// For example, with 10 balls and 10 thrown, adding 3 brings thrown back to 7, so the HUD shows
	/// 3 left.
	/// </summary>
	public void AddExtraBalls(int amount)
	{
		numBallsThrown -= amount;
		SetBallsLeft();
	}

	public void ShotMade(int hoopIndex, Basketball ball)
	{
		UIGame.instance.UpdateHUDStats();
		SetBallsLeft();
		Basketball.BALL_TYPE ballType = ball.GetBallType();
		// For a multiball group, only the first make counts toward stats and streaks. The group is
		// recorded after this check, so the first make still sees a count of 0.
		if ((ballType == Basketball.BALL_TYPE.MULTI_BALL && GetNumMultiBallShotMade(ball.groupId) == 0) || ballType != Basketball.BALL_TYPE.MULTI_BALL)
		{
			Basketball.BALL_STATE ballState = ball.GetBallState();
			GameAssets.instance.ShotMade(hoopIndex, ballState, ballType);
			consecutiveBaskets++;
			_numHits++;
			MissionEventDispatcher instance = MissionEventDispatcher.instance;
			instance.OnUpdateConsecutiveBaskets(_gameObject, consecutiveBaskets);
			// Accuracy is makes over shots; RegisterShot must have counted the throw first, or
			// _numShots could be 0.
			instance.OnUpdateAccuracy(_gameObject, (float)_numHits / (float)_numShots);
			instance.OnIncrementBaskets(_gameObject, 1);
			if (ballType == Basketball.BALL_TYPE.CLUTCH)
			{
				instance.OnIncrementClutchShotsMade(_gameObject, 1);
				SFXManager.instance.Cheer();
			}
			if (_gameStateManager.gameState != GameStateManager.GAME_STATE.CLUTCH)
			{
				// Clutch points grow with the zone tier: tier index 0 gives one times the basket
				// score, and index 2 gives three times.
				StatsManager.instance.clutchScore += _gameTuningCommon.clutchTuning.clutchPointBasketScore * (_currentZoneIndex + 1);
				if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED)
				{
					// In ball-based games a make gives the ball back, so balls left does not drop.
					numBallsThrown--;
					SetBallsLeft();
				}
				int onFireBaskets = _gameTuningCommon.onFireMultiplier.consecutiveBaskets;
				int burningUpBaskets = _gameTuningCommon.burningUpMultiplier.consecutiveBaskets;
				BallManager ballManager = BallManager.instance;
				Basketball.BALL_STATE globalBallState = ballManager.globalBallState;
				// onFireCount is the streak before this make. With an onFire threshold of 3, the
				// fourth straight make while REGULAR shows OnFire and sets ON_FIRE; burning up
				// follows the same way from ON_FIRE. A ball that is already on fire or burning up
				// enters its branch, but the global state changes only once the count reaches the
				// threshold.
				if ((globalBallState == Basketball.BALL_STATE.ON_FIRE && onFireCount >= burningUpBaskets) || ballState == Basketball.BALL_STATE.BURNING_UP)
				{
					if (onFireCount == burningUpBaskets)
					{
						HUD3D.instance.BurningUp();
					}
					if (onFireCount >= burningUpBaskets)
					{
						globalBallState = Basketball.BALL_STATE.BURNING_UP;
					}
				}
				else if ((globalBallState == Basketball.BALL_STATE.REGULAR && onFireCount >= onFireBaskets) || ballState == Basketball.BALL_STATE.ON_FIRE)
				{
					if (onFireCount == onFireBaskets)
					{
						HUD3D.instance.OnFire();
					}
					if (onFireCount >= onFireBaskets)
					{
						globalBallState = Basketball.BALL_STATE.ON_FIRE;
					}
				}
				onFireCount++;
				ballManager.globalBallState = globalBallState;
				// Zone progress starts only from the second straight make and stops at the top
				// tier. For example, with a shot value of 10 and nextTierScore 50, the fifth
				// scoring make reaches 50, the tier rises and the bar shows full.
				if (consecutiveBaskets > 1 && _currentZoneIndex < _gameTuningCommon.zoneTuningMax)
				{
					_inTheZoneScore += _gameTuningCommon.zoneTuningShotValue;
					float zoneProgress = (float)_inTheZoneScore / (float)_currentZoneTier.nextTierScore;
					if (_inTheZoneScore >= _currentZoneTier.nextTierScore)
					{
						_inTheZoneScore = 0;
						_currentZoneIndex++;
						MissionEventDispatcher.instance.OnZoneTierReached(_gameObject, _currentZoneIndex);
						_currentZoneTier = _gameTuningCommon.GetZoneTierFromIndex(_currentZoneIndex);
						if (bonusManager != null)
						{
							bonusManager.SetActiveBonuses(_currentZoneTier);
						}
						zoneProgress = 1f;
					}
					HUD3D.instance.SetITZTier(_currentZoneTier.tierID, zoneProgress);
				}
			}
		}
		if (ball.myBallType == Basketball.BALL_TYPE.MULTI_BALL)
		{
			RegisterMultiBall(true, ball.groupId);
		}
		// Recomputed after every make and miss, so the clutch decision at game end uses the latest
		// hit count.
		StatsManager.instance.clutchEarned = _numHits >= _gameTuningCommon.zoneTuningClutchTarget;
	}

	/// <summary>
	/// A miss costs zone points, floored at 0. It breaks every streak and drops the global ball
	/// state back to REGULAR.
	/// </summary>
	public void ShotMissed(Basketball.BALL_TYPE ballType)
	{
		_inTheZoneScore -= _gameTuningCommon.zoneTuningMissValue;
		_inTheZoneScore = ((_inTheZoneScore < 0) ? 0 : _inTheZoneScore);
		consecutiveBaskets = 0;
		onFireCount = 0;
		MissionEventDispatcher instance = MissionEventDispatcher.instance;
		instance.OnUpdateConsecutiveBaskets(_gameObject, consecutiveBaskets);
		instance.OnUpdateAccuracy(_gameObject, (float)_numHits / (float)_numShots);
		instance.OnPowerupUsed(_gameObject, false);
		if (ballType == Basketball.BALL_TYPE.CLUTCH)
		{
			instance.OnIncrementClutchShotsMissed(_gameObject, 1);
		}
		HUD3D.instance.ShotMissed();
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT && ballType != Basketball.BALL_TYPE.CLUTCH)
		{
			// The rack number comes from balls thrown. For example, 12 thrown at 5 per rack gives
			// index 2, shown as rack 3, and it is only shown while the index is within the spot
			// list.
			int rackIndex = numBallsThrown / LoadManager.instance.myNumBallsPerLocation;
			if (rackIndex < GameTuning.instance.inGameTuning.playerPositions.Length)
			{
				HUD3D.instance.SetThreePointRackNumber(rackIndex + 1);
			}
		}
		StatsManager.instance.clutchEarned = _numHits >= _gameTuningCommon.zoneTuningClutchTarget;
		GameAssets.instance.ShotMissed();
		BallManager.instance.globalBallState = Basketball.BALL_STATE.REGULAR;
	}

	/// <summary>
	/// Compares the position before and after the move. Only a real move re-aims the player and
	/// sets camera smoothing; otherwise the camera is just refreshed.
	/// </summary>
	public void SetPlayerPosition(Vector3 position)
	{
		Vector3 previousPosition = _myPlayer.GetTransform().position;
		_myPlayer.SetPosition(position);
		if (previousPosition != _myPlayer.GetTransform().position)
		{
			_myPlayer.SetLookAt(GameTuning.instance.inGameTuning.lookAtPosition);
			SetCamera();
			CameraMain.instance.SetSmoothSpeed(GameTuningCommon.instance.cameraTuning.cameraSmoothSpeed, true);
		}
		else
		{
			SetCamera();
		}
	}

	/// <summary>
	/// Same as the Vector3 overload, taking the position from a tuning entry.
	/// </summary>
	public void SetPlayerPosition(GameTuning.PlayerPosition playerPos)
	{
		Vector3 position = _myPlayer.GetTransform().position;
		_myPlayer.SetPosition(playerPos.position);
		if (position != _myPlayer.GetTransform().position)
		{
			_myPlayer.SetLookAt(GameTuning.instance.inGameTuning.lookAtPosition);
			SetCamera();
			CameraMain.instance.SetSmoothSpeed(GameTuningCommon.instance.cameraTuning.cameraSmoothSpeed, true);
		}
		else
		{
			SetCamera();
		}
	}

	public void ShowCountdown()
	{
		UIGame.instance.Show_Countdown();
	}

	public void StartCountdown()
	{
		// Unsubscribing first means a repeated online start event cannot run the countdown twice.
		RPCHandler.StartOnlineGameEvent -= StartCountdown;
		StartCoroutine(StartCountdownHelper());
	}

	/// <summary>
	/// Creates power-up balls and enters GAME, then after the frame starts the UI countdown and
	/// sets isInitialized so Update begins.
	/// </summary>
	private IEnumerator StartCountdownHelper()
	{
		BallManager.instance.CreatePowerupBalls(_myPlayer);
		GameAssets.instance.SetPowerupPlayerParent();
		GameStateManager.instance.gameState = GameStateManager.GAME_STATE.GAME;
		yield return new WaitForEndOfFrame();
		UIGame.instance.StartCountdown();
		StatsManager.instance.clutchEarned = _numHits >= _gameTuningCommon.zoneTuningClutchTarget;
		isInitialized = true;
	}

	/// <summary>
	/// Shares the HUD counter with SetClock, which overwrites it every 0.01 s while the clock runs.
	/// </summary>
	public void SetBallsLeft()
	{
		int value = LoadManager.instance.myNumBalls - numBallsThrown;
		HUD3D.instance.SetCounter(value.ToString());
	}

	/// <summary>
	/// Waits while balls are still active. It stops early if extra balls or time came back, then
	/// decides whether the game ends.
	/// </summary>
	private IEnumerator WaitForBallsToRegisterBallBased()
	{
		while (BallManager.instance.GetNumActiveBalls() > 0)
		{
			if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.BALL_BASED && numBallsThrown < LoadManager.instance.myNumBalls)
			{
				_waitingForBalls = false;
				break;
			}
			if (LoadManager.instance.myGameType == LoadManager.GAME_TYPE.TIME_BASED && timeLeft > 0f)
			{
				_waitingForBalls = false;
				break;
			}
			yield return null;
		}
		bool canEndBallBasedGame = LoadManager.instance.myGameType != LoadManager.GAME_TYPE.TIME_BASED && numBallsThrown >= LoadManager.instance.myNumBalls;
		// TIME_AND_BALL_BASED can end on either condition; TIME_BASED ends only once timeLeft is
		// below zero.
		bool canEndTimeBasedGame = LoadManager.instance.myGameType != LoadManager.GAME_TYPE.BALL_BASED && timeLeft < 0f;
		if (canEndBallBasedGame || canEndTimeBasedGame || _gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			HUD3D.instance.Show_PauseButton(false);
			HUD3D.instance.Show_CameraButton(false);
			StopCoroutine("SetClock");
			_myPlayer.ShootCanceled();
			// overrideWin jumps straight to GAME_OVER, which skips the clutch branch below.
			if (_statsManager.overrideWin)
			{
				_gameStateManager.gameState = GameStateManager.GAME_STATE.GAME_OVER;
			}
			if (_gameStateManager.gameState == GameStateManager.GAME_STATE.GAME)
			{
				// A clutch shot follows when it was earned or in the tutorial. Otherwise the music
				// stops and, after the clutch start delay, the game ends with a buzzer.
				if (_statsManager.clutchEarned || LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
				{
					ClutchHandler.instance.StartClutchShotEffect();
				}
				else
				{
					SFXManager.instance.StopMusic();
					yield return new WaitForSeconds(_gameTuningCommon.clutchTuning.clutchStartDelay);
					_gameStateManager.gameState = GameStateManager.GAME_STATE.GAME_OVER;
					SFXManager.instance.Buzzer();
					_waitingForBalls = false;
				}
				UIPowerup.instance.Hide_Powerups();
			}
			else if (_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH)
			{
				// Ending the clutch uploads the tracked shots along with the configured game time
				// and the total score.
				ClutchHandler.instance.EndClutchMode(false);
				_playerShotTracker.UploadPlayerShotData(LoadManager.instance.myGameTime, _statsManager.earnedTotalScore);
			}
		}
		else
		{
			// The game is not over (balls or time were added), so play resumes.
			EnablePlayerInput(true);
			_waitingForBalls = false;
		}
	}

	/// <summary>
	/// A group holds the power-up value plus one balls; for example, a value of 2 gives 3. Once a
	/// group id has recorded that many outcomes, both counts are cleared before this shot is
	/// recorded, so a reused id starts fresh.
	/// </summary>
	public void RegisterMultiBall(bool madeShot, int id)
	{
		int maxShots = (int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.MULTI_BALL) + 1;
		int numMissed = ((!multiballShotMissTable.ContainsKey(id)) ? 0 : ((int)multiballShotMissTable[id]));
		int numMade = ((!multiballShotMadeTable.ContainsKey(id)) ? 0 : ((int)multiballShotMadeTable[id]));
		int totalShots = numMissed + numMade;
		if (totalShots >= maxShots)
		{
			multiballShotMissTable.Remove(id);
			multiballShotMadeTable.Remove(id);
		}
		if (madeShot)
		{
			if (multiballShotMadeTable.ContainsKey(id))
			{
				multiballShotMadeTable[id] = (int)multiballShotMadeTable[id] + 1;
			}
			else
			{
				multiballShotMadeTable.Add(id, 1);
			}
		}
		else if (multiballShotMissTable.ContainsKey(id))
		{
			multiballShotMissTable[id] = (int)multiballShotMissTable[id] + 1;
		}
		else
		{
			multiballShotMissTable.Add(id, 1);
		}
	}

	public int GetNumMultiBallShotMade(int id)
	{
		if (multiballShotMadeTable.ContainsKey(id))
		{
			return (int)multiballShotMadeTable[id];
		}
		return 0;
	}

	public int GetNumMultiBallShotMiss(int id)
	{
		if (multiballShotMissTable.ContainsKey(id))
		{
			return (int)multiballShotMissTable[id];
		}
		return 0;
	}

	/// <summary>
	/// Cycles to the next camera for the current orientation, wraps to 0, and saves the choice so
	/// later games start with it.
	/// </summary>
	public void NextInGameCamera()
	{
		int numCameras = 0;
		if (Screen.height > Screen.width)
		{
			numCameras = GameTuning.instance.inGameTuning.cameraPortraits.Length;
		}
		else
		{
			numCameras = GameTuning.instance.inGameTuning.cameraLandscapes.Length;
		}
		cameraIndex++;
		if (cameraIndex >= numCameras)
		{
			cameraIndex = 0;
		}
		PlayerPrefs.SetInt(GAME_CAMERA_INDEX_KEY, cameraIndex);
		SetCamera();
	}

	/// <summary>
	/// The shots collected here are uploaded when clutch mode ends.
	/// </summary>
	public void AddPlayerShotData(ShotData shotData)
	{
		_playerShotTracker.AddShotData(shotData);
	}
}
