/*
 * Moves the app between the front end and gameplay. It destroys loaded root objects by name, then
 * loads scenes additively in coroutines while filling the loading bar. LoadFE, LoadGame and
 * RestartGame each set the state to LOAD and show the load screen, then start LoadFE2 or
 * LoadGame2. Those coroutines wait for the music to fade, unload unused assets and load scenes in
 * a fixed order, and each LoadScene call fills its own slice of the bar. LoadGame also settles the
 * mode, movement, type, time and ball counts from the player's choice or from GameTuningCommon
 * overrides, and stores them in public fields on the instance. LoadGame is subscribed to
 * RPCHandler's remote load event for as long as the component exists.
 */
using System.Collections;
using System.Collections.Generic;
using Renown;
using UnityEngine;

public class LoadManager : MonoBehaviour
{
	private static LoadManager _instance;
	
	/// <summary>
	/// Set to the realtime clock at the start of each LoadFE and LoadGame call.
	/// </summary>
	public static float LOAD_START_TIME = 0;
	
	[HideInInspector] public GAME_MODE myGameMode;
	[HideInInspector] public GAME_TYPE myGameType;
    [HideInInspector] public GameTypeWidget.GAME_TYPE myGameTypeDetail;
	[HideInInspector] public GAME_MOVEMENT myGameMovement;
    [HideInInspector] public ENVIRONMENT myEnvironment;

    /// <summary>
    /// Both arrays are sized to ENVIRONMENT.TOTAL, one slot per real environment, and are filled
    /// with false in Awake.
    /// </summary>
    [HideInInspector] public bool[] environmentForward;
    [HideInInspector] public bool[] environmentForwardPrevious;
	
	[HideInInspector] public float myGameTime;
	[HideInInspector] public int myNumBalls;
	[HideInInspector] public int myNumBallsPerLocation;

	[HideInInspector] public bool showTutorial;
	
	[HideInInspector] public bool showPowerUpMenu;
	
	[HideInInspector] public UIFE.SCREEN startScreen;
	
    // game tuning instance holder
    private GameTuningCommon _gameTuningCommon;
    private EnvironmentFader _environmentFader;

    /// <summary>
    /// TOTAL equals the number of real environments (4) and sizes the per-environment arrays. NONE
    /// (-1) marks "no forced environment" in the tuning checks.
    /// </summary>
    public enum ENVIRONMENT
	{
		NONE = -1,
        SE_ASIA,
		EUROPE_NETHERLANDS,
		USA_WESTCOAST,
        PRACTICE_COURT,
		TOTAL,
	}
	
	public enum GAME_MODE
	{
		NONE = -1,
		THREE_SHOTS = 0,
		MOVING_BASKETS,
		ONE_SHOT,
		THREE_POINT,
		THREE_BASKETS,
		TUTORIAL,
		COUNT
	}
	
	public enum GAME_MOVEMENT
	{
		NONE = -1,
		STATIONARY = 0,
		RANDOM,
		IN_ORDER,
	}
	
	/// <summary>
	/// TIME_AND_BALL_BASED (3) has both bits set. NONE is -1, which has every bit set, so this code
	/// compares it by equality and never tests it as a flag.
	/// </summary>
	[System.Flags]
	public enum GAME_TYPE
	{
		NONE = -1,
		TIME_BASED = 1 << 0,
		BALL_BASED = 1 << 1,
		TIME_AND_BALL_BASED = TIME_BASED | BALL_BASED
	}
	
	// Use this for initialization
	public void Awake()
	{
        // This handler is removed in OnDestroy, which keeps the subscription paired with the
        // component's lifetime.
        RPCHandler.LoadGameRemoteEvent += LoadGame;

        environmentForward = new bool[(int)ENVIRONMENT.TOTAL];
        environmentForwardPrevious = new bool[(int)ENVIRONMENT.TOTAL];

        for (int index = 0; index < environmentForward.Length; ++index)
        {
            environmentForward[index] = false;
            environmentForwardPrevious[index] = false;
        }
	}

    private void OnDestroy()
    {
        RPCHandler.LoadGameRemoteEvent -= LoadGame;

        // Clearing the static reference lets the instance getter create a fresh manager later.
        _instance = null;
    }

	/// <summary>
	/// Removes every gameplay root, the cached tuning object and the environment with its fader
	/// before LoadFE2 loads the front end scene. It also re-enables the player rotation control
	/// that LoadGame disabled, and keeps the requested screen in startScreen.
	/// </summary>
	public void LoadFE(UIFE.SCREEN screen)
	{
		LOAD_START_TIME = Time.realtimeSinceStartup;
		
		GameStateManager.instance.gameState = GameStateManager.GAME_STATE.LOAD;
		UILoad.instance.Show(true);
		
		// Roots that are not present are skipped. Unity's Destroy takes effect at the end of the
		// frame, so these objects are gone before LoadFE2 loads anything.
		DestroyGameObject("TutorialAssets");
		DestroyGameObject("Game");
		DestroyGameObject("GameAssets");
		DestroyGameObject("GameTuning");

		// The cached tuning object is destroyed through its reference, and the reference is
		// cleared so that LoadGame2 fetches GameTuningCommon.instance again.
		if (_gameTuningCommon != null)
		{
			Destroy(_gameTuningCommon.gameObject);
		}
		_gameTuningCommon = null;

		DestroyGameObject("Environment");
		if (_environmentFader != null)
		{
			_environmentFader.Destroy();
		}
		_environmentFader = null;
        AccessoryCustomizer.instance.environmentMap = null;

		RotatePlayerControl playerRotateControl = AccessoryCustomizer.instance.playerRotateControl;
		if (playerRotateControl != null)
		{
			playerRotateControl.enabled = true;
		}

		startScreen = screen;

		CameraMain.instance.ResetAmplifyLutTexture();

		StartCoroutine(LoadFE2());
	}
	
	/// <summary>
	/// Settles every game parameter into the my* fields, then starts LoadGame2 with the resolved
	/// mode and environment.
	/// </summary>
	public void LoadGame(GAME_MODE gameMode, GameTypeWidget.GAME_TYPE gameType)
	{
		LOAD_START_TIME = Time.realtimeSinceStartup;
		switch (NetworkManager.initCode)
		{
			// The hosting server sends the mode and type, as ints, to the other peers in a
			// buffered remote call.
			case NetworkManager.InitCode.Code_RegisteredWithMasterServer:		// Server created
			{
				RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.LoadGameRemote, new object[] {(int)gameMode, (int)gameType});
				break;
			}
			// A client that joined a server runs the front end's start helper, when a front end is
			// present.
			case NetworkManager.InitCode.Code_ServerJoined:
			{
				UIFE uiFE = UIFE.instance;
				if (uiFE != null)
				{
					uiFE.GameStartHelper();
				}
				break;
			}
		}


		GameStateManager.instance.gameState = GameStateManager.GAME_STATE.LOAD;

        if (GameEngine.IsOnline)
        {
            UILoad.instance.ShowOnlineLoadingScreen(true);
        }
        else
        {
		    UILoad.instance.Show(true);
        }
		
		DestroyGameObject("FE");

        // Without a forced environment, myEnvironment keeps the value it already had.
        if (GameTuningCommon.instance.forceEnvironment != ENVIRONMENT.NONE)
        {
            myEnvironment = GameTuningCommon.instance.forceEnvironment;
        }

        if (GameTuningCommon.instance.forceGameMode == GAME_MODE.NONE)
        {
            myGameMode = gameMode;
        }
        else
        {
            myGameMode = GameTuningCommon.instance.forceGameMode;
        }

        // Movement follows the resolved mode, which may be forced. THREE_POINT gives IN_ORDER,
        // ONE_SHOT and THREE_SHOTS give RANDOM, and every other mode gives STATIONARY.
        if (GameTuningCommon.instance.forcePlayerMovement == GAME_MOVEMENT.NONE)
        {
            if (myGameMode == GAME_MODE.THREE_POINT)
            {
                myGameMovement = GAME_MOVEMENT.IN_ORDER;
            }
            else if (myGameMode == GAME_MODE.ONE_SHOT || myGameMode == GAME_MODE.THREE_SHOTS)
            {
                myGameMovement = GAME_MOVEMENT.RANDOM;
            }
            else
            {
                myGameMovement = GAME_MOVEMENT.STATIONARY;
            }
        }
        else
        {
            myGameMovement = GameTuningCommon.instance.forcePlayerMovement;
        }

		// The THREE_POINT test in this block reads the gameMode argument, so a forced mode does
		// not change this branch. For example, BALL_10 with ONE_SHOT yields BALL_BASED, 10 balls
		// and 1 ball per location, while THREE_SHOTS with TIME_030 yields TIME_BASED, 30 seconds
		// and 3 balls per location.
		if (GameTuningCommon.instance.forceGameType == GAME_TYPE.NONE)
		{
            // Balls per location starts at 1, because Max(1, 1) is 1, and only the THREE_POINT and
            // THREE_SHOTS branches raise it.
            int locationModifier = 1;
            myNumBallsPerLocation = Mathf.Max(1, locationModifier);

			if (gameMode == GAME_MODE.THREE_POINT)
			{
				myGameType = GAME_TYPE.TIME_AND_BALL_BASED;
				myGameTime = 60.0f;
				myNumBalls = 25;
				myNumBallsPerLocation = 5;
				myGameMovement = GAME_MOVEMENT.IN_ORDER;
			}
			else
			{
				// A detail value not listed here, such as PRO_MODE, leaves myGameType, myGameTime
				// and myNumBalls as they were from the previous load.
				switch (gameType)
				{
					case GameTypeWidget.GAME_TYPE.BALL_5:
					{
                        myGameType = GAME_TYPE.BALL_BASED;
                        myNumBalls = 5;
						break;
					}
					case GameTypeWidget.GAME_TYPE.BALL_10:
					{
                        myGameType = GAME_TYPE.BALL_BASED;
                        myNumBalls = 10;
						break;
					}
					case GameTypeWidget.GAME_TYPE.BALL_20:
					{
                        myGameType = GAME_TYPE.BALL_BASED;
                        myNumBalls = 20;
						break;
					}
					case GameTypeWidget.GAME_TYPE.TIME_060:
					{
						myGameType = GAME_TYPE.TIME_BASED;
						myGameTime = 60.0f;		
						break;
					}
					case GameTypeWidget.GAME_TYPE.TIME_030:
					{
						myGameType = GAME_TYPE.TIME_BASED;
						myGameTime = 30.0f;		
						break;
					}
					case GameTypeWidget.GAME_TYPE.TIME_090:
					{
						myGameType = GAME_TYPE.TIME_BASED;
						myGameTime = 90.0f;		
						break;
					}
				}

                if (gameMode == GAME_MODE.THREE_SHOTS)
                {
                    myNumBallsPerLocation = 3;
                }
			}
		}
		else
		{
			// A forced type copies the time and both ball counts from the tuning object, so the
			// player's selection is ignored.
			myGameType = GameTuningCommon.instance.forceGameType;
			myGameTime = GameTuningCommon.instance.gameTime;
			myNumBalls = GameTuningCommon.instance.numBalls;
			myNumBallsPerLocation = GameTuningCommon.instance.numBallsPerLocation;
		}
        // The detail is stored even when the type is forced, so GetGameTypeFromDetailedType()
        // reflects the player's selection.
        myGameTypeDetail = gameType;
		showPowerUpMenu = false;
		showTutorial = myGameMode == GAME_MODE.TUTORIAL;
		
		// Lightmaps are cleared before new scenes are loaded.
		LightmapSettings.lightmaps = new LightmapData[] {};
		
        if (myGameMode != GAME_MODE.TUTORIAL)
        {
            // The environment is saved by its enum name, except for the tutorial.
            PlayerPrefs.SetString(HoopsFE.KEY_LAST_ENVIRONMENT, myEnvironment.ToString());
        }

        AccessoryCustomizer.instance.environmentMap = null;
        AccessoryCustomizer.instance.playerRotateControl.enabled = false;

        CameraMain.instance.SetAmplifyLutTexture(myEnvironment);

        // LoadGame2 sets the bar to this same value again on its first step.
        UILoad.instance.LoadingBarProgress = 0.1f;

        StartCoroutine(LoadGame2(myGameMode, myEnvironment, false));
	}
	
	/// <summary>
	/// Reloads only the Game scene. The environment, tuning and asset roots stay loaded and are
	/// reused, because LoadGame2 loads each of them only when its root is missing. Passing restart
	/// as true keeps LoadGame2 from unloading the front end clips. The power-up menu is shown only
	/// when playing offline.
	/// </summary>
	public void RestartGame()
	{
        TimeScaling.ResetScaling();

        GameStateManager.instance.gameState = GameStateManager.GAME_STATE.LOAD;
		UILoad.instance.Show(true);
		
		DestroyGameObject("Game");
		
		GameAssets.instance.RestartGame();

		showPowerUpMenu = !GameEngine.IsOnline;
        
		StartCoroutine(LoadGame2(myGameMode, myEnvironment, true));
	}
	
	/// <summary>
	/// Maps unload progress from 0..1 onto offset..offset+percent of the bar. For example, an
	/// offset of 0.1, a percent of 0.2 and progress 0.5 give a bar value of 0.2.
	/// </summary>
	IEnumerator CleanupUnusedAssets(float loadingBarNormalizedOffset, float loadingBarNormalizedPercent)
	{
		AsyncOperation unloadAsync = Resources.UnloadUnusedAssets();
		while(!unloadAsync.isDone)
		{
			UILoad.instance.LoadingBarProgress = unloadAsync.progress * loadingBarNormalizedPercent + loadingBarNormalizedOffset;
			yield return new WaitForEndOfFrame();
		}
	}

	void DestroyGameObject(string gameObjectName)
	{
		GameObject go = GameObject.Find(gameObjectName);
		if (go != null)
		{
			Destroy(go);
		}
	}
	
	/// <summary>
	/// Bar plan: 0.1 at the start, asset cleanup from 0.1 to 0.3, then the FE scene from 0.3 over a
	/// 0.6 slice. Because LoadScene stops updating once progress reaches 0.9, the last value shown
	/// stays below 0.84.
	/// </summary>
	IEnumerator LoadFE2()
	{
		LightmapSettings.lightmaps = new LightmapData[] {};
        UILoad.instance.LoadingBarProgress = 0.1f;

        UIDrawCall.ReleaseInactive();

        // Loading does not continue until the music reports it has faded out. The check runs every
        // 0.1 seconds.
        while (!SFXManager.instance.IsMusicFadedOut())
        {
            yield return new WaitForSeconds(0.1f);
        }

        SFXManager.instance.UnloadGameClips();
        
		yield return StartCoroutine(CleanupUnusedAssets(0.1f, 0.2f));

		CameraMain.instance.Reset();
        yield return StartCoroutine(LoadScene("FE", 0.3f, 0.6f));

        AccessoryCustomizer.instance.RefreshClothSettings();
	}
	
	/// <summary>
	/// Bar plan on a fresh load: cleanup from 0.2 to 0.4, the environment at +0.4, tuning at +0.1,
	/// assets at +0.05, the tutorial at +0.05, and the Game scene takes the remainder. With the
	/// tutorial, the offset reaches 1.0 and Game gets a zero slice. Without it, Game fills from
	/// 0.95 over 0.05. On a restart the existing roots are skipped, so Game takes the slice from
	/// 0.4 to 1.0.
	/// </summary>
	IEnumerator LoadGame2(GAME_MODE gameMode, ENVIRONMENT environment, bool restart)
	{
		UILoad.instance.LoadingBarProgress = 0.1f;
		yield return new WaitForEndOfFrame();
		
        UIDrawCall.ReleaseInactive();

        while (!SFXManager.instance.IsMusicFadedOut())
        {
            yield return new WaitForSeconds(0.1f);
        }

        // On a restart, the front end clips were already unloaded by the first load.
        if (!restart)
        {
            SFXManager.instance.UnloadFEClips();
        }

		float loadOffset = 0.2f;
		
        yield return StartCoroutine(CleanupUnusedAssets(loadOffset, 0.2f));
		loadOffset += 0.2f;
		
		CameraMain.instance.EnableCamera(true);
		
		// An Environment root that is already loaded, as on a restart, is reused without loading
		// its scene again.
		GameObject environmentGameObject = GameObject.Find("Environment");
		if (environmentGameObject == null)
		{
			string sceneToLoad = string.Empty;
            switch (environment)
			{
				case ENVIRONMENT.SE_ASIA:
				{
                    sceneToLoad = "SE_Asia";
					break;
				}
				case ENVIRONMENT.USA_WESTCOAST:
				{
                    sceneToLoad = "USA_West";
					break;
				}
                case ENVIRONMENT.EUROPE_NETHERLANDS:
                {
                    sceneToLoad = "AC_Netherlands";
                    break;
                }
                case ENVIRONMENT.PRACTICE_COURT:
                // Any other value, including NONE, falls through to the practice court scene.
                default:
                {
                    sceneToLoad = "Practice_Court";
                    break;
                }
            }

			if (sceneToLoad.Length > 0)
			{
                yield return StartCoroutine(LoadScene(sceneToLoad, loadOffset, 0.4f));
                loadOffset += 0.4f;

                environmentGameObject = GameObject.Find("Environment");

                // The environment may still be initialising after its scene loads, so this loop
                // polls it every frame.
                while (!Environment.instance.IsLoaded())
                {
                    yield return null;
                }
			}
		}

        // The fader is fetched once and then reused. Its fadables are cleared and rebuilt from the
        // current environment root on every load.
        _environmentFader = _environmentFader ?? EnvironmentFader.instance;
        _environmentFader.ClearFadables();
        _environmentFader.AddFadables(environmentGameObject.transform);
        _environmentFader.environmentLight = environmentGameObject.GetComponentInChildren<Light>();

        if (_gameTuningCommon == null)
        {
            _gameTuningCommon = GameTuningCommon.instance;
        }

		// Modes not matched below (THREE_SHOTS, ONE_SHOT and TUTORIAL) use the one-shot tuning and
		// asset scenes.
		string tuningScene = "GameTuningOneShot";
		string assetsScene = "GameAssetsOneShot";
		string tutorialAssetsScene = "TutorialAssets";
		
		if (gameMode == GAME_MODE.THREE_BASKETS)
		{
			tuningScene = "GameTuning3Baskets";
			assetsScene = "GameAssets3Baskets";
		}
		else if (gameMode == GAME_MODE.MOVING_BASKETS)
		{
			tuningScene = "GameTuningMovingBaskets";
			assetsScene = "GameAssetsMovingBaskets";
		}
		else if (gameMode == GAME_MODE.THREE_POINT)
		{
			tuningScene = "GameTuning3Point";
			assetsScene = "GameAssets3Point";
		}
		
		// Tuning and assets are loaded only when their roots are absent. LoadFE destroys both
		// roots, and RestartGame keeps them.
		GameObject gameTuning = GameObject.Find("GameTuning");
		if (gameTuning == null)
		{	
            yield return StartCoroutine(LoadScene(tuningScene, loadOffset, 0.1f));
            loadOffset += 0.1f;
		}
		
		GameObject gameAssets = GameObject.Find("GameAssets");
		if (gameAssets == null)
		{
            yield return StartCoroutine(LoadScene(assetsScene, loadOffset, 0.05f));
            loadOffset += 0.05f;

            // The asset root may exist before its content is ready, so this loop waits for
            // GameAssets to report it is loaded.
            while (!GameAssets.instance.IsLoaded())
            {
                yield return new WaitForEndOfFrame();
            }
		}

		if (showTutorial)
		{
			GameObject tutorialAssets = GameObject.Find("TutorialAssets");
			if (tutorialAssets == null)
			{	
                yield return StartCoroutine(LoadScene(tutorialAssetsScene, loadOffset, 0.05f));
                loadOffset += 0.05f;
			}
		}
		
		// The clamp keeps the Game scene's slice, 1 minus the offset, from going negative.
		loadOffset = Mathf.Min(loadOffset, 1.0f);
        yield return StartCoroutine(LoadScene("Game", loadOffset, 1.0f - loadOffset));

        AccessoryCustomizer.instance.RefreshClothSettings();
	}

    /// <summary>
    /// Unity reports 0.9 once the scene data is loaded and only activation remains. The loop stops
    /// there, and one more frame passes before the coroutine returns.
    /// </summary>
    private IEnumerator LoadScene(string sceneName, float loadingBarNormalizedOffset, float loadingBarNormalizedPercent)
    {
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);
        while (async.progress < 0.9f)
        {
            UILoad.instance.LoadingBarProgress = async.progress * loadingBarNormalizedPercent + loadingBarNormalizedOffset;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }
	
	/// <summary>
	/// The manager created here is not marked to persist across scene loads, unlike the one
	/// GameStateManager creates.
	/// </summary>
	public static LoadManager instance
	{
		get
		{
			if(_instance == null)
			{
				// Instantiate the singleton
				_instance = new GameObject("LoadManager").AddComponent<LoadManager>();
			}
			
			return _instance;
		}
	}

    public static GAME_TYPE GetGameTypeFromDetailedType()
    {
        LoadManager instance = LoadManager.instance;
        return GetGameTypeFromDetailedType(instance.myGameTypeDetail, instance.myGameMode);
    }

    /// <summary>
    /// Collapses a detailed selection into its type flags. Detail values that are not listed return
    /// NONE, and selectedGameMode does not affect the result.
    /// </summary>
    public static GAME_TYPE GetGameTypeFromDetailedType(GameTypeWidget.GAME_TYPE detailedGameType, GAME_MODE selectedGameMode)
    {
        GAME_TYPE gameType = GAME_TYPE.NONE;
        switch (detailedGameType)
        {
            case GameTypeWidget.GAME_TYPE.BALL_5:
            case GameTypeWidget.GAME_TYPE.BALL_10:
            case GameTypeWidget.GAME_TYPE.BALL_20:
            {
                gameType = GAME_TYPE.BALL_BASED;
                break;
            }
            case GameTypeWidget.GAME_TYPE.TIME_030:
            case GameTypeWidget.GAME_TYPE.TIME_060:
            case GameTypeWidget.GAME_TYPE.TIME_090:
            {
                gameType = GAME_TYPE.TIME_BASED;
                break;
            }
            case GameTypeWidget.GAME_TYPE.PRO_MODE:
            {
                gameType = GAME_TYPE.TIME_AND_BALL_BASED;
                break;
            }
        }

        return gameType;
    }
}
