/*
 * Runs the game's front-end menus as one Unity component. A static currentScreen value records
 * which panel is in front: button handlers move it forward through SwitchPanel, and OnClick_Return
 * steps it back one screen. Start hooks up the four globe pins and the player shadow, then
 * YieldStart waits for the base setup before it shows the first-run dialogs, the main menu and any
 * server message. Customization handlers choose a group on the shared AccessoryCustomizer and
 * BallCustomizer and aim the 3D camera at that body part. ControlDestination turns drags into
 * globe rotation and then settles the globe onto the nearest destination. Purchases either spend
 * currency through the save manager or pass a store item to StoreKitAppSpecific, while online play
 * chains NetworkManager and RPCHandler events from connecting, to exchanging player data, to
 * counting ready players, to starting the match.
 */
using System;
using System.Collections;
using Photon;
using UnityEngine;

public class UIFE : HoopsFE
{
	private const int ZERO = 0;
	private const int ONE = 1;
	private const int TWO = 2;
	
	/// <summary>
	/// Float bounds used by DestinationInput when it clamps the globe's pitch into the allowed
	/// range on either side of zero or 360 degrees.
	/// </summary>
	private const float ZEROf = 0.0f;
	private const float ONEf = 1.0f;
    private const float ONEEIGHTYf = 180f;
    private const float THREESIXTYf = 360f;
	
	/// <summary>
	/// Scales a drag delta into degrees of globe rotation; DestinationInput multiplies it by
	/// Time.smoothDeltaTime. Only the Y value is read there, and it is used for both the pitch and
	/// the yaw axes.
	/// </summary>
	private const float destinationSensitivityX = 62500f;
	private const float destinationSensitivityY = 25000f;
	/// <summary>
	/// Largest tilt in degrees, either side of zero, that DestinationInput lets the universe pitch
	/// reach.
	/// </summary>
	private const float pitchClamp = 70f;
	/// <summary>
	/// PlayerPrefs keys read by SetDestination: when the event type stored under the first key is
	/// 2, the environment named under the second key counts as unlocked.
	/// </summary>
	private const string OnlineEventTypeKey = "OnlineEventType";
	private const string OnlineEventValueKey = "OnlineEventValue";

	/// <summary>
	/// Camera presets for one handedness. SetCamTarget picks the left- or right-handed set from
	/// shotHand, then the Left or Right field from the selected side; Show_EditShootingHand and the
	/// handedness buttons use ShootHandCamera.
	/// </summary>
	[Serializable]
	public class SideSpecificCameraSettings
	{
		public FECamera3D.FECameraValues BasketballCamera; 
		public FECamera3D.FECameraValues ArmLeftCamera; 
		public FECamera3D.FECameraValues ArmRightCamera; 
		public FECamera3D.FECameraValues ElbowLeftCamera;
		public FECamera3D.FECameraValues ElbowRightCamera;
		public FECamera3D.FECameraValues WristLeftCamera;
		public FECamera3D.FECameraValues WristRightCamera;
		public FECamera3D.FECameraValues FingersLeftCamera;
		public FECamera3D.FECameraValues FingersRightCamera;
		public FECamera3D.FECameraValues KneeLeftCamera;
		public FECamera3D.FECameraValues KneeRightCamera;
		public FECamera3D.FECameraValues AnkleLeftCamera;
		public FECamera3D.FECameraValues AnkleRightCamera;
		public FECamera3D.FECameraValues SocksLeftCamera;
		public FECamera3D.FECameraValues SocksRightCamera;
		public FECamera3D.FECameraValues ShootHandCamera;
	}
	
	/// <summary>
	/// Panels the front end can show. OnClick_Return, OnPress and SwitchPanel all branch on which
	/// of these is current.
	/// </summary>
	public enum SCREEN{NONE, CUSTOMIZATION, CUSTOMIZATION_EDIT, CUSTOMIZATION_EDIT_SHOOTING, CUSTOMIZATION_EDIT_NAME,
		CUSTOMIZATION_EDIT_NUMBER, CUSTOMIZATION_EDIT_TEAM, CUSTOMIZATION_ACCESSORY, GAME_MODE, MAIN_MENU,
        NOTENOUGHGOLD, POWERUPS, POWERUP_3SHOTS, POWERUP_ONESHOT, POWERUP_MOVING, POWERUP_PRO3PT, SHOP, SHOP_FREEGOLD,
        SHOP_GOLD, SHOP_PREMIUM, SHOP_FREEMIUM, SHOP_DESTINATIONS, STAGE_SELECT, ONLINE_CONNECT, ONLINE_AGREEMENT};
	/// <summary>
	/// Static, so it is shared by every reader of UIFE.currentScreen. SwitchPanel sets it after
	/// each transition, but several handlers also assign it directly without running a transition.
	/// </summary>
	public static SCREEN currentScreen = SCREEN.NONE;
    public static SCREEN powerupScreen = SCREEN.NONE;

	public enum PLAYER_DETAIL{NAME, NUMBER, TEAM}
	
	private UIRoot _uiRoot;
    private TouchScreenKeyboard _keyboard;
	
    private AccessoryCustomizer _customizer;
    private BallCustomizer _ballCustomizer;
	
	private Shadow _playerShadow;
	
	private Transform _universe;
	private Transform _earthMoon;

    /// <summary>
    /// Globe pins for the four destinations. Start fills them, and VerifyLocationLockState and
    /// UpdateUnlockedDestination switch them between locked and unlocked.
    /// </summary>
    private GlobeLocation locatorNetherlands;
    private GlobeLocation locatorPracticeCourt;
    private GlobeLocation locatorSEAsia;
    private GlobeLocation locatorUSA;

	// Online
	static string NOT_CONNECTED_TITLE = "Not Connected";
	static string NOT_CONNECTED_DESC = "You must have your device online to make store purchases.";
	
	/// <summary>
	/// Static, so the online-settings message is handled at most once while the program runs, even
	/// if this menu starts again.
	/// </summary>
	private static bool ONLINE_SETTINGS_PROCESSED;
	/// <summary>
	/// Counts ready signals on the hosting side. FindOpponent resets it, and so does
	/// OnPlayerOnlineReady once the count reaches NetworkManager.CONNECTIONS.
	/// </summary>
	int _playersConnectReady = 0;

	/// <summary>
	/// Which jersey text the keyboard is editing. It is set before OnPress_Edit, and HandleKeyboard
	/// reads it every frame.
	/// </summary>
	private PLAYER_DETAIL currentDetail;

	/// <summary>
	/// Per-body-part camera presets. SetCamTarget uses them when no side is selected, and the name,
	/// number and team editors use the first three directly.
	/// </summary>
	public FECamera3D.FECameraValues NameCamera;
	public FECamera3D.FECameraValues NumberCamera;
	public FECamera3D.FECameraValues TeamCamera;
	public FECamera3D.FECameraValues SuitCamera;
	public FECamera3D.FECameraValues FaceCamera;
	public FECamera3D.FECameraValues HeadCamera;
	public FECamera3D.FECameraValues ShirtCamera;
	public FECamera3D.FECameraValues ArmCamera;
	public FECamera3D.FECameraValues UndershirtCamera;
	public FECamera3D.FECameraValues ElbowCamera;
	public FECamera3D.FECameraValues WristCamera;
	public FECamera3D.FECameraValues FingersCamera;
	public FECamera3D.FECameraValues ShortsCamera;
	public FECamera3D.FECameraValues UnderpantsCamera;
	public FECamera3D.FECameraValues KneeCamera;
	public FECamera3D.FECameraValues AnkleCamera;
	public FECamera3D.FECameraValues SocksCamera;
	public FECamera3D.FECameraValues ShoesCamera;
	public SideSpecificCameraSettings LeftHandedCameraSettings;
	public SideSpecificCameraSettings RightHandedCameraSettings;

	/// <summary>
	/// Side chosen by the last successful flip. Show_CustomizationNavigation reapplies it when a
	/// mirrorable group is opened again.
	/// </summary>
	private AccessoryCustomizer.SIDE _previousInputSide;
	/// <summary>
	/// Raised when a ControlDestination run starts and cleared when that run begins settling. An
	/// earlier run that is still settling sees it raised and stops, so only the newest run moves
	/// the globe.
	/// </summary>
	private bool newControl;
	/// <summary>
	/// Last combined width of the currency label, icon and two spacings, as computed by
	/// UpdateGPDisplay.
	/// </summary>
	private static float GPWidth;
	private static float IconWidth = 50f;
	private static float Spacing = 10f;
	/// <summary>
	/// Screen and item data saved when the not-enough-currency overlay opens, so that closing it
	/// can return to the right screen and reopen the matching confirm dialog.
	/// </summary>
	private SCREEN NotEnoughGP_prevScreen;
	private object NotEnoughGP_data;
	/// <summary>
	/// Environment offered in the destination purchase dialog. Show_ConfirmLevelPurchase sets it,
	/// and the confirm and analytics handlers read it.
	/// </summary>
	private LoadManager.ENVIRONMENT _selectedEnvironment = LoadManager.ENVIRONMENT.NONE;
	/// <summary>
	/// Group last passed to SetCamTarget. The value "basketball", in any letter case, sends Next,
	/// Previous, lock and purchase handling to BallCustomizer instead of AccessoryCustomizer.
	/// </summary>
	private string _currentSelection = string.Empty;
	/// <summary>
	/// Jersey values captured before the keyboard opens. HandleKeyboard puts them back if the
	/// keyboard is canceled and replaces them when editing finishes.
	/// </summary>
	private string _savedName = string.Empty;
	private string _savedNumber = string.Empty;
	private string _savedTeam = string.Empty;
	/// <summary>
	/// Drag momentum carried from frame to frame in ControlDestination. InputDrag shrinks it each
	/// frame, and it is zeroed once the globe settles.
	/// </summary>
	private Vector2 masterInputDelta = Vector2.zero;
	/// <summary>
	/// How much momentum InputDrag removes per second on each axis; the Y axis decays at 0.4 times
	/// the X rate.
	/// </summary>
	private float momentumDragFactorX = 1f;
	private float momentumDragFactorY = 0.4f;
	/// <summary>
	/// Holds the last connectability report received by HandleOnNetworkConnectablilityChangedEvent.
	/// </summary>
	protected bool isOnline = true;
	
	private static UIFE _instance;
    public static UIFE instance
    {
        get
        {
            return _instance;
        }
    }
	
	public UIRoot uiRoot
	{
		get
		{
			return _uiRoot;
		}
	}
	
	/// <summary>
	/// Registers the singleton and switches on the network manager's connectability checks;
	/// OnDestroy reverses both.
	/// </summary>
	public void Awake()
	{
		// Save Instance
        _instance = this;

		NetworkManager.CHECK_ONLINE_CONNECTABILITY = true;
	}

	public override void Start()
	{
		base.Start();
		
		// Save References
        _uiRoot = _transform.FindChild("2D Foreground").GetComponent<UIRoot>();
        _customizer = AccessoryCustomizer.instance;
        _ballCustomizer = BallCustomizer.instance;
		
		// The globe is looked up by its instantiated name, so the Universe prefab must already be
		// in the scene when Start runs.
		_universe = GameObject.Find("Universe(Clone)").transform;
		_earthMoon = _universe.Find("EarthMoon").transform;

		// Each pin gets a click delegate naming one of the SetDestination methods, is turned to
		// face along its own position, and is shown locked or unlocked from saved progress.
		Transform tNetherlands = _earthMoon.Find("europe_netherlands");
		tNetherlands.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "SetDestinationNetherlands"));
        // Setting forward to the local position vector points the pin away from its parent's
        // origin.
        tNetherlands.forward = tNetherlands.localPosition;
		locatorNetherlands = tNetherlands.GetComponent<GlobeLocation>();
        VerifyLocationLockState(locatorNetherlands, LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS);
		
		Transform tPractice = _earthMoon.Find("practice_court");
		tPractice.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "SetDestinationPracticeCourt"));
        tPractice.forward = tPractice.localPosition;
		locatorPracticeCourt = tPractice.GetComponent<GlobeLocation>();
        VerifyLocationLockState(locatorPracticeCourt, LoadManager.ENVIRONMENT.PRACTICE_COURT);
		
		Transform tSeAsia = _earthMoon.Find("se_asia");
		tSeAsia.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "SetDestinationAsia"));
        tSeAsia.forward = tSeAsia.localPosition;
		locatorSEAsia = tSeAsia.GetComponent<GlobeLocation>();
        VerifyLocationLockState(locatorSEAsia, LoadManager.ENVIRONMENT.SE_ASIA);
		
		Transform tUsa = _earthMoon.Find("usa_westcoast");
		tUsa.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this, "SetDestinationUSA"));
        tUsa.forward = tUsa.localPosition;
		locatorUSA = tUsa.GetComponent<GlobeLocation>();
        VerifyLocationLockState(locatorUSA, LoadManager.ENVIRONMENT.USA_WESTCOAST);

		// This is a transparent collider that is disabled when selecting a location
		// But is needed for when we deselect a pin and touching elsewhere needs to provide the slider functionality
		_earthMoon.Find("earth").GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(this, "OnPress_DestinationControl"));

		// Enable shadow on player
		_playerShadow = Shadow.AddShadow(Resources.Load("Characters/PlayerShadow"), _customizer.playerPrefab.transform, 0.01f);
		_playerShadow.gameObject.SetLayerRecursively(LayerMask.NameToLayer("UI3D"));
		_playerShadow.Show(true);

		// The rest of setup runs as a coroutine because it waits on the base class and on a timed
		// delay.
		StartCoroutine(YieldStart());
	}
	
	protected override IEnumerator YieldStart()
	{
		// Waits for the base class setup to finish before touching screens or network events.
		yield return StartCoroutine(base.YieldStart());

		NetworkManager.OnNetworkConnectablilityChangedEvent += HandleOnNetworkConnectablilityChangedEvent;

		// MAIN_MENU is set before the first-run dialogs appear, so OnClick_Return and OnPress
		// treat the starting state as the main menu.
		currentScreen = SCREEN.MAIN_MENU;
		UpdateGPDisplay();
		SetMissionFEInfo();
		
		// First-run chain: the privacy dialog comes first, then the tutorial offer, and only a
		// returning player lands on the main menu. OnClick_ConfirmPrivacyPolicyAgree continues the
		// same chain.
		if(!PlayerPrefs.HasKey("ConfirmedPrivacyPolicy")) {
			Show_ConfirmPrivacyPolicy();
		} else if (!PlayerPrefs.HasKey("ShowTutorial")) {
			Show_ConfirmTutorial(); 
		} else {
			Show_MainMenu();
		}
			
		// If the load asked for a start screen other than the main menu, the shop opens instead.
		if(LoadManager.instance.startScreen != currentScreen) {
			SwitchPanel(SCREEN.SHOP);
		}

		// Removing the handler first keeps it from being subscribed twice when the menu starts
		// again. The settings are then applied at once if they already arrived; otherwise the
		// handler waits for the event.
		GameEngine.onlineSettingsReceivedEvent -= UpdateOnlineSettingsInfo;
		if(GameEngine.onlineSettingsReceived) {
			UpdateOnlineSettingsInfo();
		} else {
			GameEngine.onlineSettingsReceivedEvent += UpdateOnlineSettingsInfo;
		}
		
		// Waits out the UI scale-in before an ad may cover the screen.
		yield return new WaitForSeconds(UI_SCALE_TIME);

		// Show Startup Ad
		if(GameEngine.IsFirstLoad) {
			if (!SaveLoadManager.instance.UnlockedRemoveAdsPurchase() && ! GameTuningCommon.instance.unlockAds && _saveLoadManager.gamesPlayed > 1) {
				UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.StartUp);
			}
		}
		
		// The load blocker is hidden last, so input stays blocked until the ad decision has been
		// made.
		Hide(_transform.Find("2D Foreground/Anchor/LoadBlocker").gameObject);
	}
	
	/// <summary>
	/// GetEnvironmentLockState returns true when the environment is playable, so true unlocks the
	/// pin and false locks it.
	/// </summary>
	private void VerifyLocationLockState(GlobeLocation location, LoadManager.ENVIRONMENT environment)
	{
		switch(GetEnvironmentLockState(environment)) {
            case true: location.Unlocked(); break;
            case false: location.Locked(); break;
        }
	}
	
	/// <summary>
	/// Refreshes all four pins. It runs on every transition into STAGE_SELECT, so purchases made on
	/// other screens show on the globe.
	/// </summary>
	private void VerifyLocationLockStates()
	{
        VerifyLocationLockState(locatorNetherlands, LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS);
        VerifyLocationLockState(locatorPracticeCourt, LoadManager.ENVIRONMENT.PRACTICE_COURT);
        VerifyLocationLockState(locatorSEAsia, LoadManager.ENVIRONMENT.SE_ASIA);
        VerifyLocationLockState(locatorUSA, LoadManager.ENVIRONMENT.USA_WESTCOAST);
	}
	
	/// <summary>
	/// True when the level itself is unlocked, when the TimeSaver purchase is owned, or when tuning
	/// unlocks everything; any one of these is enough.
	/// </summary>
	private bool GetEnvironmentLockState(LoadManager.ENVIRONMENT environment)
	{
        return (_saveLoadManager.UnlockedLevel(environment.ToString()) ||
			_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString()) ||
			GameTuningCommon.instance.unlockAll);
	}
	
	/// <summary>
	/// Shows the play-online button if online play is enabled, then shows the server message
	/// window. The window opens only when both the header and the details stored in PlayerPrefs are
	/// non-empty.
	/// </summary>
	private void UpdateOnlineSettingsInfo()
	{
		if(ONLINE_SETTINGS_PROCESSED == false)
		{
			ONLINE_SETTINGS_PROCESSED = true;
			
			if(NetworkManager.ENABLE_ONLINE)
				Show(_goOnlinePlayButton);
			
			string message = string.Empty;
			string desc = string.Empty;
			
			if(PlayerPrefs.HasKey(GameEngine.SERVER_MESSAGE_HEADER_KEY))
				message = PlayerPrefs.GetString(GameEngine.SERVER_MESSAGE_HEADER_KEY, string.Empty);
			
			if(PlayerPrefs.HasKey(GameEngine.SERVER_MESSAGE_DETAILS_KEY))
				desc = PlayerPrefs.GetString(GameEngine.SERVER_MESSAGE_DETAILS_KEY, string.Empty);
			
			if(message.Length > 0 && desc.Length > 0) {
				_lblServerMessageHeader.text = message;
				_lblServerMessageDetails.text = desc;
				Show(_goServerMessageWindow);
			}
		}
	}
	
	#region Util
	/// <summary>
	/// Starts the mode chosen on the game-mode screen with the type currently selected in the type
	/// widget.
	/// </summary>
	public void PlayGame()
    {
		PlayGame(_selectedMode, GameType.SelectedType);
    }
	
	/// <summary>
	/// Launches the tutorial with fixed mode TUTORIAL and type BALL_10, whatever mode was selected.
	/// </summary>
	public void PlayGameTutorial()
	{
		GameStartHelper();
		PlayGame(LoadManager.GAME_MODE.TUTORIAL, GameTypeWidget.GAME_TYPE.BALL_10);
	}
	
	/// <summary>
	/// Every launch passes through here, so menu audio, the shadow and the ratings tweens are
	/// cleaned up before LoadManager takes over.
	/// </summary>
	private void PlayGame(LoadManager.GAME_MODE mode, GameTypeWidget.GAME_TYPE gameType)
	{
		GameStartHelper();
		LoadManager.instance.LoadGame(mode, gameType);
	}
	
	/// <summary>
	/// Sets currentScreen to NONE so the menu input handlers stop reacting. The null check means
	/// the shadow is removed only once and the field is cleared.
	/// </summary>
	public void GameStartHelper()
	{
		SFXManager.instance.DestinatoinGo();
        SFXManager.instance.StopMusic();
		SFXManager.instance.StopDestinationLoop();
        currentScreen = SCREEN.NONE;
		if(_playerShadow != null) {
			Shadow.RemoveShadow(_playerShadow);
			_playerShadow = null;
		}
		// Cancels both ratings-notification tweens before the scene changes.
		LeanTween.cancel(_goRatingsNotification_anim);
		LeanTween.cancel(_goRatingsNotification);
	}
	#endregion
	
	#region Cleanup
	/// <summary>
	/// Unsubscribes from every static event this class joins, since a static event would otherwise
	/// go on calling into the destroyed object. The singleton is cleared last.
	/// </summary>
	private void OnDestroy()
	{
		GameEngine.onlineSettingsReceivedEvent -= UpdateOnlineSettingsInfo;
		NetworkManager.OnNetworkConnectablilityChangedEvent -= HandleOnNetworkConnectablilityChangedEvent;

		NetworkManager.CHECK_ONLINE_CONNECTABILITY = false;
		EnableOpponentDataEvents(false);
		EnableConnectionEvents(false);
		
		base.OnDestroy();
		
		_instance = null;
	}
	#endregion

	/// <summary>
	/// Adds or removes the three RPC handlers as a group. Callers remove before adding, so no
	/// handler is ever added twice.
	/// </summary>
	private void EnableOpponentDataEvents(bool isEnabled)
	{
		if(isEnabled) {
			RPCHandler.UpdateOpponentPicEvent += OnUpdateOpponentPic;
			RPCHandler.UpdateOpponentDataEvent += OnUpdateOpponentData;
			RPCHandler.ReadyOnlineGameEvent += OnPlayerOnlineReady;
		} else {
			RPCHandler.UpdateOpponentPicEvent -= OnUpdateOpponentPic;
			RPCHandler.UpdateOpponentDataEvent -= OnUpdateOpponentData;
			RPCHandler.ReadyOnlineGameEvent -= OnPlayerOnlineReady;
		}
	}
	
	/// <summary>
	/// Adds or removes the connect and disconnect handlers as a pair, following the same
	/// remove-before-add rule.
	/// </summary>
	private void EnableConnectionEvents(bool isEnabled)
	{
		if(isEnabled) {
			NetworkManager.OnPlayerConnectedEvent += OnPlayerConnected;
			NetworkManager.OnDisconnectedEvent += OnDisconnectedFromOnline;
		} else {
			NetworkManager.OnPlayerConnectedEvent -= OnPlayerConnected;
			NetworkManager.OnDisconnectedEvent -= OnDisconnectedFromOnline;
		}
	}
	
	/// <summary>
	/// Starts or restarts matchmaking. It resets the ready count, shows the local player and a
	/// cleared opponent in both the menu and load widgets, rebinds the connection events and asks
	/// NetworkManager to initialise, with OnNetworkInit as the result callback.
	/// </summary>
	private void FindOpponent()
	{
		_playersConnectReady = 0;
		
		_onlineTitleWidget.text = FINDING_OPPONENT_STRING;
		_onlineLocalPlayerWidget.SetPlayerData(_customizer.playerData);
		_onlineOpponentPlayerWidget.SetPlayerData(_customizer.opponentData.ClearData());
		UILoad.instance.onlineLocalPlayerWidget.SetPlayerData(_customizer.playerData);
		
		// Removing before adding leaves exactly one subscription each, because removing a handler
		// that is not subscribed does nothing.
		EnableConnectionEvents(false);
		EnableConnectionEvents(true);
		
		SwitchPanel(SCREEN.ONLINE_CONNECT);
		
		NetworkManager.InitHelper(OnNetworkInit);
	}
	
	/// <summary>
	/// Opponent details and picture can arrive in either order. Each handler sets its own flag and
	/// calls OnPlayerReady only if the other flag is already set, so OnPlayerReady runs once, after
	/// both have arrived.
	/// </summary>
	private void OnUpdateOpponentData(string data)
	{
		_customizer.opponentData.ParseStringData(data);
		_onlineOpponentPlayerWidget.SetPlayerData(_customizer.opponentData);
		UILoad.instance.onlineOpponentWidget.SetPlayerData(_customizer.opponentData);
		
		_customizer.opponentData.onlineDataReceived |= OnlinePlayerData.DATA_RECEIVED.DETAILS;
		if((_customizer.opponentData.onlineDataReceived & OnlinePlayerData.DATA_RECEIVED.PICTURE) > 0) {
			OnPlayerReady();
		}
	}
	
	/// <summary>
	/// Decodes the received bytes into one texture, which the opponent data and both opponent
	/// widgets share.
	/// </summary>
	private void OnUpdateOpponentPic(byte[] bytes)
	{
		Texture2D playerPic = OnlinePlayerData.LoadPlayerCapture(bytes);
		_customizer.opponentData.playerCapture = playerPic;
		_onlineOpponentPlayerWidget.playerImage = playerPic;
		UILoad.instance.onlineOpponentWidget.playerImage = playerPic;
		
		_customizer.opponentData.onlineDataReceived |= OnlinePlayerData.DATA_RECEIVED.PICTURE;
		if((_customizer.opponentData.onlineDataReceived & OnlinePlayerData.DATA_RECEIVED.DETAILS) > 0) {
			OnPlayerReady();
		}
	}
	
	/// <summary>
	/// Success codes leave the events in place and wait for OnPlayerConnected. Any of the three
	/// error codes drops both event groups, and codes that are not listed do nothing.
	/// </summary>
	private void OnNetworkInit(NetworkManager.InitCode networkInitCode)
	{
		switch(networkInitCode)
		{
			case NetworkManager.InitCode.Code_ServerJoined:
			case NetworkManager.InitCode.Code_RegisteredWithMasterServer:
				break;
			case NetworkManager.InitCode.Code_ErrorMasterServer:
			case NetworkManager.InitCode.Code_ErrorServerInit:
			case NetworkManager.InitCode.Code_ErrorClientFailConnect:
				EnableConnectionEvents(false);
				EnableOpponentDataEvents(false);
				break;
		}
	}
	
	/// <summary>
	/// Brings back the back button and clears the opponent. For the zero code or a lost server
	/// connection, matchmaking restarts from scratch; any other code leaves the player on the
	/// connect screen.
	/// </summary>
	private void OnDisconnectedFromOnline(NetworkManager.DisconnectCode code)
	{
		Show(_goCommonBack);
		_onlineOpponentPlayerWidget.SetPlayerData(AccessoryCustomizer.instance.opponentData.ClearData());
			
		if(code == 0 || code == NetworkManager.DisconnectCode.Code_ServerLostConnection) {
			EnableConnectionEvents(false);
			NetworkManager.Disconnect();
			FindOpponent();
		}
	}
	
	/// <summary>
	/// Once a peer connects, the connection events are dropped, the opponent events and RPCs are
	/// rebound, and the local player is marked CONNECTED, which makes OnClick_Return ignore back on
	/// the connect screen. The local data and picture are then sent to the peer.
	/// </summary>
	private void OnPlayerConnected(NetworkPlayer networkPlayer)
	{
		Hide(_goCommonBack);
		EnableConnectionEvents(false);
		EnableOpponentDataEvents(false);
		EnableOpponentDataEvents(true);
		_customizer.opponentData.EnableRPC(false);
		_customizer.opponentData.EnableRPC(true);
		_customizer.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.CONNECTED;
		
		_onlineTitleWidget.text = OPPONENT_FOUND_STRING;
		
		NetworkManager.SendPlayerDataToOthers(_customizer.playerData.GetStringData());
		NetworkManager.SendPlayerPicToOthers(_customizer.playerData.playerCapture);
	}
	
	private void OnPlayerReady()
	{
		_onlineTitleWidget.text = GET_READY_STRING;
		Debug.Log("[UIFE.cs] OnPlayerReady() | isServer: " + Network.isServer);
		
		// Rebinds the disconnect handler without duplicating it, because OnPlayerConnected removed
		// it.
		NetworkManager.OnDisconnectedEvent -= OnDisconnectedFromOnline;
		NetworkManager.OnDisconnectedEvent += OnDisconnectedFromOnline;
		
		// The host counts itself as ready directly. A client instead stops listening for opponent
		// data and sends the ReadyOnlineGame call to the server.
		if(Network.isServer || PhotonNetwork.isMasterClient)
		{
			OnPlayerOnlineReady();
		}
		else
		{
			EnableOpponentDataEvents(false);
			RPCHandler.RPCServer(RPCHandler.RemoteCalls.ReadyOnlineGame);
		}
	}
	
	/// <summary>
	/// Each ready signal adds one to the count. With NetworkManager.CONNECTIONS at 1, the first
	/// call reaches the limit and starts the countdown; at 2, two calls are needed. Resetting the
	/// count and dropping the events keeps later signals from starting a second countdown.
	/// </summary>
	private void OnPlayerOnlineReady()
	{
		Debug.Log("[UIFE.cs] OnPlayerOnlineReady()");
		_playersConnectReady++;
		if(_playersConnectReady >= NetworkManager.CONNECTIONS) {
			EnableOpponentDataEvents(false);
			_playersConnectReady = 0;
			StartCoroutine(OnPlayersReadyHelper());
		}
	}

	/// <summary>
	/// Waits five seconds, then starts the match only if a connection is still open; otherwise it
	/// disconnects and searches again.
	/// </summary>
	IEnumerator OnPlayersReadyHelper()
	{
		yield return new WaitForSeconds(5f);
		
		if(NetworkManager.CONNECTIONS > 0) {
			OnlineGameStart();
		} else {
			NetworkManager.Disconnect();
			FindOpponent();
		}
	}
	
	/// <summary>
	/// Only the server picks the match settings and loads the game: ONE_SHOT mode, time-based,
	/// TIME_060.
	/// </summary>
	private void OnlineGameStart()
	{
		if(NetworkManager.IS_SERVER)
		{
			_selectedMode = LoadManager.GAME_MODE.ONE_SHOT;
			LoadManager.instance.myGameType = LoadManager.GAME_TYPE.TIME_BASED;
			LoadManager.instance.myGameTypeDetail =  GameTypeWidget.GAME_TYPE.TIME_060;
			PlayGame(_selectedMode, GameTypeWidget.GAME_TYPE.TIME_060);
		}
	}

	#region General Buttons
	private void SfxSelect()
	{
        SFXManager.instance.Select();
	}
	
	private void SfxReturn()
	{
        SFXManager.instance.Return();
	}
	#endregion
	
	#region GAME MODE BUTTONS
	/// <summary>
	/// Only the powerup screens move forward, to STAGE_SELECT. The other listed screens just play
	/// the select sound and stay where they are.
	/// </summary>
	public void OnPress_Continue()
	{
		SfxSelect();
		
		switch(currentScreen)
		{
			case SCREEN.GAME_MODE: break;
			case SCREEN.STAGE_SELECT: break;
			case SCREEN.CUSTOMIZATION: break;
			case SCREEN.CUSTOMIZATION_EDIT: break;
			case SCREEN.POWERUPS:
			case SCREEN.POWERUP_3SHOTS:
			case SCREEN.POWERUP_ONESHOT:
			case SCREEN.POWERUP_MOVING:
			case SCREEN.POWERUP_PRO3PT:
				SwitchPanel(SCREEN.STAGE_SELECT);
				break;
		}
	}
	
	/// <summary>
	/// Steps back one screen from wherever currentScreen points. Each case undoes what entering
	/// that screen set up and then calls SwitchPanel; screens without a case only play the return
	/// sound.
	/// </summary>
	public void OnClick_Return()
	{
		SfxReturn();
		
		switch(currentScreen)
		{
			case SCREEN.MAIN_MENU:
				// On the main menu, back first closes the missions panel. Only when that panel is
				// closed does it offer to quit, naming "ShutDown" as the callback.
				if (_showingMissions)
				{
					Hide_Missions();
				}
				else
				{
					NativeUtilities.ShowExitGameDialog("Quitting Game", "Are you sure you want to quit the game?", "ShutDown");
				}
				break;
			// Leaving customization runs the ball customizer's locked-selection handling, puts the
			// player in the menu idle pose and applies changes. The switch to MAIN_MENU then saves
			// data and captures the player image.
			case SCREEN.CUSTOMIZATION:
                _ballCustomizer.HandleLockedSelection(true);
                _customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_MENU;
                _customizer.ApplyChanges(null, true);
                Deactive_CustomizationButtons();
				SwitchPanel(SCREEN.MAIN_MENU);
				break;
			case SCREEN.CUSTOMIZATION_EDIT:
                Deactive_CustomizationButtons();
				HandleInactiveAccessoryGroups(_customizer.inactiveGroups);
				SwitchPanel(SCREEN.CUSTOMIZATION);
				SetCamTarget(string.Empty);
				break;
			case SCREEN.CUSTOMIZATION_EDIT_SHOOTING:
				_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
				SwitchPanel(SCREEN.CUSTOMIZATION_EDIT);
				SetCamTarget(string.Empty);
				break;
			// The three text editors share one exit: each label tweens back over 0.5 s to the
			// position saved when editing began.
			case SCREEN.CUSTOMIZATION_EDIT_NAME:
			case SCREEN.CUSTOMIZATION_EDIT_NUMBER:
			case SCREEN.CUSTOMIZATION_EDIT_TEAM:
				MoveTo(_tCustomizationName, _customizationNamePosition, 0.5f);
				MoveTo(_tCustomizationNumber, _customizationNumberPosition, 0.5f);
				MoveTo(_tCustomizationTeamName, _customizationTeamPosition, 0.5f);
				
				SwitchPanel(SCREEN.CUSTOMIZATION_EDIT);
				SetCamTarget(string.Empty);
				break;
			// Closing an accessory group puts back the equipped pieces and the locked-selection
			// state, then returns to the group list with the default camera.
			case SCREEN.CUSTOMIZATION_ACCESSORY:
                Deactive_CustomizationButtons();
				Hide_CustomizationNavigation();
				Hide(_goCustomizationLock);
                _customizer.ShowSelectedAccessories();
				_customizer.HandleLockedSelection();
				_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
				HandleInactiveAccessoryGroups(_customizer.inactiveGroups);
				SwitchPanel(SCREEN.CUSTOMIZATION);
				SetCamTarget(string.Empty);
				break;
			case SCREEN.GAME_MODE:
			case SCREEN.SHOP:
				SwitchPanel(SCREEN.MAIN_MENU);
				break;
			// Powerup screens go back to the main menu in online play and to the game-mode list
			// offline.
			case SCREEN.POWERUPS:
			case SCREEN.POWERUP_3SHOTS:
			case SCREEN.POWERUP_ONESHOT:
			case SCREEN.POWERUP_MOVING:
			case SCREEN.POWERUP_PRO3PT:
				if(GameEngine.IsOnline) {
					SwitchPanel(SCREEN.MAIN_MENU);
				} else {
					SwitchPanel(SCREEN.GAME_MODE);
				}
				break;
			// Leaving the free-gold screen clears any pending social reward.
			case SCREEN.SHOP_FREEGOLD:
				SwitchPanel(SCREEN.SHOP_GOLD);
				GameEngine.instance.currentReward = GameEngine.SOCIAL_REWARDS.NONE;
				break;
           	case SCREEN.SHOP_GOLD:
            case SCREEN.SHOP_PREMIUM:
            case SCREEN.SHOP_FREEMIUM:
			case SCREEN.SHOP_DESTINATIONS:
				SwitchPanel(SCREEN.SHOP);
				break;
			// Offline, back from the globe reopens the powerup screen for the selected mode; any
			// mode other than the four listed does nothing.
			case SCREEN.STAGE_SELECT:
				if(GameEngine.IsOnline) {
					SwitchPanel(SCREEN.MAIN_MENU);
				} else {
					switch(_selectedMode) {
						case LoadManager.GAME_MODE.THREE_SHOTS: SwitchPanel(SCREEN.POWERUP_3SHOTS); break;
						case LoadManager.GAME_MODE.ONE_SHOT: SwitchPanel(SCREEN.POWERUP_ONESHOT); break;
						case LoadManager.GAME_MODE.MOVING_BASKETS: SwitchPanel(SCREEN.POWERUP_MOVING); break;
						case LoadManager.GAME_MODE.THREE_POINT: SwitchPanel(SCREEN.POWERUP_PRO3PT); break;
					}
				}
				break;
			// Once the local player is CONNECTED, back is ignored. Before that, it drops the
			// connection events and returns to the globe.
			case SCREEN.ONLINE_CONNECT:
				if(_customizer.playerData.p2pStatus != OnlinePlayerData.P2P_STATUS.CONNECTED) {
					EnableConnectionEvents(false);
					SwitchPanel(SCREEN.STAGE_SELECT);
				}
				break;
			case SCREEN.ONLINE_AGREEMENT:
				SwitchPanel(SCREEN.MAIN_MENU);
				break;
		}
	}

	/// <summary>
	/// Brings back every purchase dialog's buttons and cost labels and hides every spinner, since
	/// any of them may have been hidden when a store purchase began. The multiplier buttons return
	/// only for tiers not yet owned.
	/// </summary>
	public void OnCancelPurchase()
	{
		_SaleCost.enabled = true;
		_SaleStrikeout.enabled = true;

		Upgrade_Cost.enabled = true;
		Upgrade_UseMoney.SetActive(true);
		Upgrade_Loading.Hide();
		
		TimeSaver_Cost.enabled = true;
		TimeSaver_UseMoney.SetActive(true);
		TimeSaver_Loading.Hide();
		
		InfinitePowerups_Cost.enabled = true;
		InfinitePowerups_UseMoney.SetActive(true);
		InfinitePowerups_Loading.Hide();
		
		VIPExperience_Cost.enabled = true;
		VIPExperience_UseMoney.SetActive(true);
		VIPExperience_Loading.Hide();

		Multiplier4x_Loading.Hide ();
		Multiplier2x_Loading.Hide ();
		if(!SaveLoadManager.instance.UnlockedPurchase (StoreKitAppSpecific.STORE_ITEM.DoubleCurrency.ToString ())) {
			Multiplier2x_Yes.SetActive(true);
			Multiplier_2xCost.enabled = true;
		}
		if(!SaveLoadManager.instance.UnlockedPurchase (StoreKitAppSpecific.STORE_ITEM.QuadCurrency.ToString ())) {
			Multiplier4x_Yes.SetActive(true);
			Multiplier_4xCost.enabled = true;
		}
		
		GoldPack_Loading.Hide();
		GoldPack_UseMoney.SetActive(true);

		// Destinations
		ConfirmDestination_UseMoney.SetActive(true);
		ConfirmDestination_Cost.enabled = true;
		ConfirmDestination_Loading.Hide();

		// Accessory Purchases
		ConfirmAccessoryUseMoney.SetActive(true);
		ConfirmAccessoryLoading.Hide();

		// Game Mode Purchases
		ConfirmModePurchaseLoading.Hide();
		ConfirmModePurchaseUseMoney.SetActive(true);
	}
	#endregion

	#region CUSTOMIZATION MENU
	public void OnClick_Customize()
	{
		SfxSelect();
		SwitchPanel(SCREEN.CUSTOMIZATION_EDIT);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
	}
	
	/// <summary>
	/// Saves the current value for a possible cancel, opens the platform keyboard filled with that
	/// value, and starts HandleKeyboard to copy typing into the customizer. Name and team are
	/// upper-cased first; the number uses the number pad.
	/// </summary>
	void OnPress_Edit()
	{
		switch(currentDetail)
		{
			case PLAYER_DETAIL.NAME:	
				_savedName = _customizer.playerName.ToUpper();
				_keyboard = TouchScreenKeyboard.Open(_savedName.ToUpper());
				break;
			case PLAYER_DETAIL.NUMBER:
				_savedNumber = _customizer.playerNumber;
				_keyboard = TouchScreenKeyboard.Open(_savedNumber, TouchScreenKeyboardType.NumberPad);
				break;
			case PLAYER_DETAIL.TEAM:	
				_savedTeam = _customizer.teamName.ToUpper();
				_keyboard = TouchScreenKeyboard.Open(_savedTeam.ToUpper());
				break;
		}
		StartCoroutine(HandleKeyboard());
	}
	
	public void OnClick_CustomizeShootingHand()
	{
		// Ignored when already on the shooting screen, so the sound and the transition do not
		// repeat.
		if(currentScreen == SCREEN.CUSTOMIZATION_EDIT_SHOOTING) return;

		SfxSelect();
		SwitchPanel(SCREEN.CUSTOMIZATION_EDIT_SHOOTING);
	}
	
	/// <summary>
	/// Hides the jersey text buttons, switches off the customizer's cameras and ball, plays the
	/// shooting pose and frames the shooting hand. The button for the hand that matches shotHand is
	/// tinted green.
	/// </summary>
	void Show_EditShootingHand()
	{
		Show(_goCustomizationLeftHand);
		Show(_goCustomizationRightHand);
		Hide(_goCustomizationName);
		Hide(_goCustomizationNumber);
		Hide(_goCustomizationTeamName);
		
		_customizer.EnableCameras(false);
		_customizer.ShowBall(false);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.SHOOTING;
		
		if(_customizer.shotHand == AccessoryCustomizer.SIDE.SIDE_LEFT) {
			_camera3D.SetCustomizeValues(LeftHandedCameraSettings.ShootHandCamera);
			_customizationLeftHand.color = Color.green;
			_customizationRightHand.color = Color.white;
		} else {
			_camera3D.SetCustomizeValues(RightHandedCameraSettings.ShootHandCamera);
			_customizationLeftHand.color = Color.white;
			_customizationRightHand.color = Color.green;
		}
	}
	
	/// <summary>
	/// Reverses Show_EditShootingHand; Expand_EditMenu brings back all four edit buttons.
	/// </summary>
	void Hide_EditShootingHand()
	{
		_customizer.ShowBall(true);
		
		_customizer.EnableCameras(true);
		Hide(_goCustomizationLeftHand);
		Hide(_goCustomizationRightHand);
		Expand_EditMenu();
	}
	
	void Expand_EditMenu()
	{
		Show(_goCustomizationShootingHand);
		Show(_goCustomizationName);
		Show(_goCustomizationNumber);
		Show(_goCustomizationTeamName);
	}
	
	/// <summary>
	/// Acts only when the hand actually changes. Tapping the hand that is already selected plays
	/// the sound and changes nothing else.
	/// </summary>
	public void OnClick_HandednessLeft()
	{
		SfxSelect();
		
		if(_customizer.shotHand == AccessoryCustomizer.SIDE.SIDE_RIGHT) {
			_customizer.shotHand = AccessoryCustomizer.SIDE.SIDE_LEFT;
			_camera3D.SetCustomizeValues(LeftHandedCameraSettings.ShootHandCamera);
			_customizationLeftHand.color = Color.green;
			_customizationRightHand.color = Color.white;
		}
	}
	
	public void OnClick_HandednessRight()
	{
		SfxSelect();
		
		if(_customizer.shotHand == AccessoryCustomizer.SIDE.SIDE_LEFT) {
			_customizer.shotHand = AccessoryCustomizer.SIDE.SIDE_RIGHT;
			_camera3D.SetCustomizeValues(RightHandedCameraSettings.ShootHandCamera);
			_customizationLeftHand.color = Color.white;
			_customizationRightHand.color = Color.green;
		}
	}
	
	public void OnClick_EditName()
	{
		// The early return stops a second tap from saving label positions while the label is
		// already moved away.
		if(currentScreen == SCREEN.CUSTOMIZATION_EDIT_NAME) return;
		
		SfxSelect();
		
		// Save Original Postions
		_customizationNamePosition = _tCustomizationName.position;
		_customizationNumberPosition = _tCustomizationNumber.position;
		_customizationTeamPosition = _tCustomizationTeamName.position;
		
		Hide(_goCustomizationShootingHand);
		Show(_goCustomizationName);
		// The name label slides into the place of the shooting-hand button, which is hidden.
		MoveTo(_tCustomizationName, _tCustomizationShootingHand.position, 0.5f);
		Hide(_goCustomizationNumber);
		Hide(_goCustomizationTeamName);
		
		SwitchPanel(SCREEN.CUSTOMIZATION_EDIT_NAME);
		
		currentDetail = PLAYER_DETAIL.NAME;
		_camera3D.SetCustomizeValues(NameCamera);
		// The keyboard opens only after currentDetail is set, because OnPress_Edit and
		// HandleKeyboard branch on it.
		OnPress_Edit();
	}
	
	public void OnClick_EditNumber()
	{
		// Follows the same flow as OnClick_EditName, for the number label and NumberCamera.
		if(currentScreen == SCREEN.CUSTOMIZATION_EDIT_NUMBER) return;
		
		SfxSelect();
		
		// Save Original Postions
		_customizationNamePosition = _tCustomizationName.position;
		_customizationNumberPosition = _tCustomizationNumber.position;
		_customizationTeamPosition = _tCustomizationTeamName.position;
		
		Hide(_goCustomizationShootingHand);
		Hide(_goCustomizationName);
		Show(_goCustomizationNumber);
		MoveTo(_tCustomizationNumber, _tCustomizationShootingHand.position, 0.5f);
		Hide(_goCustomizationTeamName);
		
		SwitchPanel(SCREEN.CUSTOMIZATION_EDIT_NUMBER);
		
		currentDetail = PLAYER_DETAIL.NUMBER;
		_camera3D.SetCustomizeValues(NumberCamera);
		OnPress_Edit();
	}
	
	public void OnClick_EditTeam()
	{
     	// Follows the same flow as OnClick_EditName, for the team label and TeamCamera.
     	if(currentScreen == SCREEN.CUSTOMIZATION_EDIT_TEAM) return;
		
		SfxSelect();
		
		// Save Original Postions
		_customizationNamePosition = _tCustomizationName.position;
		_customizationNumberPosition = _tCustomizationNumber.position;
		_customizationTeamPosition = _tCustomizationTeamName.position;
		
		Hide(_goCustomizationShootingHand);
		Hide(_goCustomizationName);
		Hide(_goCustomizationNumber);
		Show(_goCustomizationTeamName);
		MoveTo(_tCustomizationTeamName, _tCustomizationShootingHand.position, 0.5f);
		
		SwitchPanel(SCREEN.CUSTOMIZATION_EDIT_TEAM);
		
		currentDetail = PLAYER_DETAIL.TEAM;
		_camera3D.SetCustomizeValues(TeamCamera);
		OnPress_Edit();
	}
	
    /// <summary>
    /// For a locked item, a zero-duration alpha tween hides the equipped label at once and the
    /// padlock shows. An unlocked item fades the label in over 0.3 s and hides the padlock. The
    /// ball customizer decides for the basketball group and the accessory customizer for all
    /// others.
    /// </summary>
    public void UpdateLockIcon()
    {
		if(_currentSelection.ToLower().Equals("basketball")) {
			if(_ballCustomizer.selectedBallLocked) {
				TweenAlpha.Begin(_goCustomizationEquippedLabel, 0, 0);
				Show(_goCustomizationLock);
			} else {
				TweenAlpha.Begin(_goCustomizationEquippedLabel, 0.3f, 1f);
				Hide(_goCustomizationLock);
			}
		} else {
			if(_customizer.selectedPieceLocked) {
				TweenAlpha.Begin(_goCustomizationEquippedLabel, 0, 0);
	            Show(_goCustomizationLock);
			} else {
				TweenAlpha.Begin(_goCustomizationEquippedLabel, 0.3f, 1f);
	            Hide(_goCustomizationLock);
			}
		}
    }
	
    /// <summary>
    /// A destination shows its shop padlock only when none of level unlock, TimeSaver purchase or
    /// unlock-all applies; the practice court has no padlock here.
    /// </summary>
    public void UpdateEnvironmentLockIcons()
    {
		bool hasTimeSaver = _saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
		bool unlockAll = GameTuningCommon.instance.unlockAll;
        Shop_Destinations_USA_WestCoast_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.USA_WESTCOAST.ToString()) && !hasTimeSaver && !unlockAll);
        Shop_Destinations_SE_Asia_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.SE_ASIA.ToString()) && !hasTimeSaver && !unlockAll);
        Shop_Destinations_Europe_Netherlands_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS.ToString()) && !hasTimeSaver && !unlockAll);
    }
	
	/// <summary>
	/// In the basketball group, the next ball prefab is built and the player holds it. Otherwise
	/// the next accessory in the group is shown, and the groups it disables are updated before the
	/// lock icon.
	/// </summary>
	public void OnClick_Next()
	{
		if(_currentSelection.ToLower().Equals("basketball")) {
			_customizer.InstantiateBallObject(_ballCustomizer.SelectNextBallPrefab(), true);
			UpdateLockIcon();
			_customizer.animState = AccessoryCustomizer.ANIM_STATE.HOLDING_BALL;
		} else {
			_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
			_customizer.SelectNextAccessory();
			HandleInactiveAccessoryGroups(_customizer.inactiveGroups);
			UpdateLockIcon();
		}
		SfxSelect();
	}
	
	public void OnClick_Previous()
	{
		if(_currentSelection.ToLower().Equals("basketball")) {
			_customizer.InstantiateBallObject(_ballCustomizer.SelectPreviousBallPrefab(), true);
			UpdateLockIcon();
			_customizer.animState = AccessoryCustomizer.ANIM_STATE.HOLDING_BALL;
		} else {
			_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
			_customizer.SelectPrevAccessory();
			HandleInactiveAccessoryGroups(_customizer.inactiveGroups);
			UpdateLockIcon();
		}
		SfxSelect();
	}
	
	/// <summary>
	/// Cycles the side NONE → LEFT → RIGHT → NONE. The flip control must accept the change; if it
	/// refuses, the side, camera and sound all stay as they were. A successful flip is remembered
	/// in _previousInputSide.
	/// </summary>
	public void OnClick_Flip()
	{
		bool flipped = false;
		
		switch(_customizer.selectedSide)
		{
			case AccessoryCustomizer.SIDE.SIDE_NONE:
				flipped = _customizationFlip.MirrorToLeft();
				if(flipped) {
					_customizer.SelectSide(AccessoryCustomizer.SIDE.SIDE_LEFT);
					_previousInputSide = AccessoryCustomizer.SIDE.SIDE_LEFT;
				}
				break;
			case AccessoryCustomizer.SIDE.SIDE_LEFT:
				flipped = _customizationFlip.LeftToRight();
				if(flipped) {
					_customizer.SelectSide(AccessoryCustomizer.SIDE.SIDE_RIGHT);
					_previousInputSide = AccessoryCustomizer.SIDE.SIDE_RIGHT;
				}
				break;
			case AccessoryCustomizer.SIDE.SIDE_RIGHT:
				flipped = _customizationFlip.RightToMirror();
				if(flipped) {
					_customizer.SelectSide(AccessoryCustomizer.SIDE.SIDE_NONE);
					_previousInputSide = AccessoryCustomizer.SIDE.SIDE_NONE;
				}
				break;
		}
		
		if(flipped) {
			SfxSelect();
			SetCamTarget(_currentSelection);
			UpdateLockIcon();
		}
	}
	
	/// <summary>
	/// Gives the same display as UpdateLockIcon, but with the locked state passed in by the caller.
	/// </summary>
	void Lock(bool locked)
	{
		if(locked) {
			TweenAlpha.Begin(_goCustomizationEquippedLabel, 0, 0);
			Show(_goCustomizationLock);
		} else {
			TweenAlpha.Begin(_goCustomizationEquippedLabel, 0.3f, 1f);
			Hide(_goCustomizationLock);
		}
	}
    #endregion
	
	#region CUSTOMIZE ACCESSORIES
	/// <summary>
	/// Each Customize_ handler acts as a toggle. currentScreen becomes CUSTOMIZATION_ACCESSORY, and
	/// if this group's active marker is already showing, OnClick_Return closes the group instead of
	/// reopening it. Suit, like Basketball, passes false, so no accessory group is selected by
	/// name; Suit also sets selectingCharacter.
	/// </summary>
	public void Customize_Suit()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_SuitActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		_customizer.selectingCharacter = true;
		SelectGroup("Suit", false, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_SuitActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Basketball()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_BasketballActive.activeInHierarchy)
		{
			OnClick_Return();
			return;
		}
		SelectGroup("Basketball", false, AccessoryCustomizer.SIDE.SIDE_NONE);
		// The HOLDING_BALL pose shows the ball that is being browsed.
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.HOLDING_BALL;
		Deactive_CustomizationButtons();
		_gCustomization_BasketballActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_HatHead()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_HatHeadActive.activeInHierarchy)
		{
			OnClick_Return();
			return;
		}
		SelectGroup("Head", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_HatHeadActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Face()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_FaceActive.activeInHierarchy)
		{
			OnClick_Return();
			return;
		}
		SelectGroup("Face", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_FaceActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_UpperBody()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_UpperBodyActive.activeInHierarchy)
		{
			OnClick_Return();
			return;
		}
		SelectGroup("Shirt", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_UpperBodyActive.SetActive(true);
		SfxSelect();
	}
	
	
	public void Customize_Undershirt()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_UndershirtActive.activeInHierarchy)
		{
			OnClick_Return();
			return;
		}
		SelectGroup("Undershirt", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_UndershirtActive.SetActive(true);
		SfxSelect();
	}
	
    /// <summary>
    /// The sided groups (arm, elbow, wrist, finger, knee, socks) use the two-argument SelectGroup,
    /// which keeps the customizer's current side. The other groups force SIDE_NONE.
    /// </summary>
    public void Customize_Arm()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_ArmActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Arm", true);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_ArmActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Elbow()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_ElbowActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Elbow", true);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_ElbowActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Wrist()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_WristActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Wrist", true);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_WristActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Fingers()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_FingersActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Finger", true);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_FingersActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_LowerBody()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_LowerActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Shorts", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_LowerActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Underpants()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_UnderpantsActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Undershorts", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_UnderpantsActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Knee()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_KneeActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Knee", true);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_KneeActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Ankle()
	{
	}
	
	public void Customize_Socks()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_SocksActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Socks", true);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_SocksActive.SetActive(true);
		SfxSelect();
	}
	
	public void Customize_Shoes()
	{
		currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
		if(_gCustomization_ShoesActive.activeInHierarchy) {
			OnClick_Return();
			return;
		}
		SelectGroup("Shoes", true, AccessoryCustomizer.SIDE.SIDE_NONE);
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Deactive_CustomizationButtons();
		_gCustomization_ShoesActive.SetActive(true);
		SfxSelect();
	}
    #endregion
    
    #region SELECT GROUP
	/// <summary>
	/// Keeps whichever side the customizer already has selected.
	/// </summary>
	void SelectGroup(string selectedGroup, bool selectingAccessory)
	{
		SelectGroupHelper(selectedGroup, selectingAccessory, _customizer.selectedSide);
	}
	
	void SelectGroup(string selectedGroup, bool selectingAccessory, AccessoryCustomizer.SIDE side)
	{
		SelectGroupHelper(selectedGroup, selectingAccessory, side);
	}
	
	/// <summary>
	/// Runs the customizer's locked-selection handling and shows the equipped pieces before
	/// switching. Only accessory groups are selected by name in the customizer; the navigation,
	/// equipped label, padlock and camera are then set for the new group.
	/// </summary>
	void SelectGroupHelper(string selectedGroup, bool selectingAccessory, AccessoryCustomizer.SIDE side)
	{
		_customizer.HandleLockedSelection();
		_customizer.ShowSelectedAccessories();
		
		if(selectingAccessory) {
			_customizer.SelectAccessoryGroupByString(selectedGroup, side);
		}
		
		Show_CustomizationNavigation(selectingAccessory);
		TweenAlpha.Begin(_goCustomizationEquippedLabel, 0.3f, 1f);
		Hide(_goCustomizationLock);
		SetCamTarget(selectedGroup);
	}
	
	/// <summary>
	/// Leaving the basketball group runs the ball customizer's locked-selection handling first.
	/// Names match in any letter case. A sided part uses its mirrored camera when no side is
	/// selected, and otherwise the left or right camera from the handedness set. For example,
	/// shotHand LEFT, side RIGHT and "Elbow" give LeftHandedCameraSettings.ElbowRightCamera. Any
	/// other name, including the empty string passed when leaving a group, falls to TargetCustom.
	/// </summary>
	void SetCamTarget(string bodyPart)
	{
		if(_currentSelection.ToLower().Equals("basketball")) {
			_ballCustomizer.HandleLockedSelection(true);
		}
		_currentSelection = bodyPart;
		bool isMirror = (_customizer.selectedSide == AccessoryCustomizer.SIDE.SIDE_NONE);
		bool isLeft = (_customizer.selectedSide == AccessoryCustomizer.SIDE.SIDE_LEFT);
		SideSpecificCameraSettings handednessSettings = (_customizer.shotHand == AccessoryCustomizer.SIDE.SIDE_LEFT ? LeftHandedCameraSettings : RightHandedCameraSettings);
		
        switch (bodyPart.ToLower())
		{
			case "suit":
				_camera3D.SetCustomizeValues(SuitCamera);
				break;
			case "basketball":
				_camera3D.SetCustomizeValues(handednessSettings.BasketballCamera);
				break;
			case "head":
				_camera3D.SetCustomizeValues(HeadCamera);
				break;
			case "face":
				_camera3D.SetCustomizeValues(FaceCamera);
				break;
			case "shirt":
				_camera3D.SetCustomizeValues(ShirtCamera);
                break;
			case "undershirt":
				_camera3D.SetCustomizeValues(UndershirtCamera);
				break;
			case "arm":
				_camera3D.SetCustomizeValues( (isMirror ? ArmCamera :
					(isLeft ? handednessSettings.ArmLeftCamera : handednessSettings.ArmRightCamera) ));
				break;
			case "elbow":
				_camera3D.SetCustomizeValues( (isMirror ? ElbowCamera :
					(isLeft ? handednessSettings.ElbowLeftCamera : handednessSettings.ElbowRightCamera) ));
				break;
			case "wrist":
				_camera3D.SetCustomizeValues( (isMirror ? WristCamera :
					(isLeft ? handednessSettings.WristLeftCamera : handednessSettings.WristRightCamera) ));
				break;
			case "finger":
				_camera3D.SetCustomizeValues( (isMirror ? FingersCamera :
					(isLeft ? handednessSettings.FingersLeftCamera : handednessSettings.FingersRightCamera) ));
				break;
			case "shorts":
				_camera3D.SetCustomizeValues(ShortsCamera);
				break;
			case "undershorts":
				_camera3D.SetCustomizeValues(UnderpantsCamera);
				break;
			case "knee":
				_camera3D.SetCustomizeValues( (isMirror ? KneeCamera :
					(isLeft ? handednessSettings.KneeLeftCamera : handednessSettings.KneeRightCamera) ));
				break;
			case "ankle":
				_camera3D.SetCustomizeValues( (isMirror ? AnkleCamera :
					(isLeft ? handednessSettings.AnkleLeftCamera : handednessSettings.AnkleRightCamera) ));
				break;
			case "socks":
				_camera3D.SetCustomizeValues( (isMirror ? SocksCamera :
					(isLeft ? handednessSettings.SocksLeftCamera : handednessSettings.SocksRightCamera) ));
				break;
			case "shoes":
				_camera3D.SetCustomizeValues(ShoesCamera);
				break;
			default: _camera3D.TargetCustom(); break;
		}
	}
	#endregion
	
	#region Confirm
	/// <summary>
	/// A negative price stands for a purchase requirement rather than a cost: that price is cast
	/// straight to REQUIREMENT_ENUM, and any price of zero or more gives 0. The listed requirements
	/// open their own dialogs, and everything else opens the ordinary confirm dialog with the item
	/// data.
	/// </summary>
	public void OnClick_CustomizationLock()
	{
		SFXManager.instance.Locked();

		object data = null;

		StoreKitAppSpecific.REQUIREMENT_ENUM requirement = StoreKitAppSpecific.REQUIREMENT_ENUM.NONE;
		if(_currentSelection.ToLower().Equals("basketball")) {
			data = _ballCustomizer.selectedBallData;
			requirement = (int)(data as BallXMLData).price < 0 ? (StoreKitAppSpecific.REQUIREMENT_ENUM)(data as BallXMLData).price : 0;
		} else {
			data = _customizer.GetSelectedXMLAccessoryData();
			requirement = (int)(data as AccessoryXMLData).price < 0 ? (StoreKitAppSpecific.REQUIREMENT_ENUM)(data as AccessoryXMLData).price : 0;
		}

		switch(requirement) {
		case StoreKitAppSpecific.REQUIREMENT_ENUM.FRIENDS_REQUIREMENT:
			if(data is AccessoryXMLData) {
				Show_ShopFreemium(data as AccessoryXMLData);
			} else if(data is BallXMLData) {
				Show_ShopFreemium(data as BallXMLData);
			}
			break;
		case StoreKitAppSpecific.REQUIREMENT_ENUM.UPGRADE_PACK:
			Show_PremiumUpgrade();
			break;
		case StoreKitAppSpecific.REQUIREMENT_ENUM.VIP_EXPERIENCE:
			Show_PremiumVIPExperience();
			break;
		case StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHB:
			Show_BallHopReward();
			break;
		case StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHBAE:
			Show_BallHopAEReward();
			break;
		case StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHB_ALL:
			Show_BHB_BHAEReward();
			break;
		default:
			Show_ConfirmAccessory(data);
			break;
		}
	}
	#endregion

	#region KEYBOARD
    /// <summary>
    /// Polls the keyboard every frame until it is done or canceled, trimming the text and copying
    /// it into the customizer as the player types. Cancel restores the saved value. Completion
    /// reports the change to mission events and stores it as the new saved value. On iOS and
    /// Android it then steps back to the edit panel.
    /// </summary>
    public IEnumerator HandleKeyboard()
    {
        while(!_keyboard.done && !_keyboard.wasCanceled) { // Loop while keyboard is active.
            switch(currentDetail) {
                case PLAYER_DETAIL.NAME:
                    // For example, a 26-character name is cut back to its first 24 characters; the
                    // number is limited to 2 characters.
                    if(_keyboard.text.Length > 24) {
                        _keyboard.text = _keyboard.text.Substring(0, 24);
                    }
                    _customizer.playerName = _keyboard.text; break;
                case PLAYER_DETAIL.NUMBER:
                    if(_keyboard.text.Length > 2) {
                        _keyboard.text = _keyboard.text.Substring(0, 2);
                    }
                    _customizer.playerNumber = _keyboard.text;
                    break;
                case PLAYER_DETAIL.TEAM:
                    if(_keyboard.text.Length > 24) {
                        _keyboard.text = _keyboard.text.Substring(0, 24);
                    }
                    _customizer.teamName = _keyboard.text;
                    break;
            }
            yield return 0; // Wait for next frame.
        }
		
        // Handle Canceled Keyboard
        if(_keyboard.wasCanceled) {
            // restore what was displayed before the keyboard was opened
			switch(currentDetail) {
			    case PLAYER_DETAIL.NAME: _customizer.playerName = _savedName; break;
				case PLAYER_DETAIL.NUMBER: _customizer.playerNumber = _savedNumber; break;
			    case PLAYER_DETAIL.TEAM: _customizer.teamName = _savedTeam; break;
			}
		}
        // save data if successful
		else {
			MissionEventDispatcher eventDispatcher = MissionEventDispatcher.instance;
			eventDispatcher.OnModifyJersey(_gameObject, currentDetail.ToString());
			switch(currentDetail) {
			    case PLAYER_DETAIL.NAME:
					_savedName = _customizer.playerName;
					eventDispatcher.OnTextChanged(_gameObject, _savedName);
					break;
				case PLAYER_DETAIL.NUMBER:
					_savedNumber = _customizer.playerNumber;
					eventDispatcher.OnTextChanged(_gameObject, _savedNumber);
					break;
			    case PLAYER_DETAIL.TEAM:
					_savedTeam = _customizer.teamName;
					eventDispatcher.OnTextChanged(_gameObject, _savedTeam);
					break;
			}
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			OnClick_Return();
		}
    }
	#endregion

	#region Destination
	public void OnClick_DestinationGo()
	{
		// Nothing happens until a pin has been dropped. Online play then goes to matchmaking, and
		// offline play starts the game.
		if(!DestinationMarker.IsPinDropped()) return;
		
		SfxSelect();
		if(GameEngine.IsOnline) {
			FindOpponent();
		} else {
			PlayGame();
		}
	}

	/// <summary>
	/// Does nothing in the tutorial. The go button hides while the globe is moving, and
	/// SetDestination shows it again if the pick is unlocked. The coroutine is started by name with
	/// findNearestDestination set to true.
	/// </summary>
	void OnPress_DestinationControl()
	{
		if(LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL) {
			return;
		}
		
		Hide(_goDestinationGo);
		StartCoroutine("ControlDestination", true);
	}
	
	/// <summary>
	/// Runs in two phases. While a touch or the mouse is held, drag movement and momentum rotate
	/// the globe. After release, the globe eases toward the destination angles until it is close,
	/// then snaps there and the marker drops.
	/// </summary>
	IEnumerator ControlDestination(bool findNearestDestination = true)
	{
		DestinationMarker.Lift();
		
		SFXManager.instance.PlayDestinationLoop();
		
		newControl = true;
		
		yield return 0; // Wait a frame to make sure we aren't controlling with the release of the destination button
		
		Vector2 previousInput = Vector2.zero;
		// The first touch, or the mouse, is turned into a world point 0.3 units in front of the
		// main camera.
		while(Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			Vector2 currentInput = Vector2.zero;
			if(Input.touchCount > 0) {
				Touch touch = Input.touches[0];
				currentInput = CameraMain.instance.GetCamera().ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0.3f));
			} else {
				currentInput = CameraMain.instance.GetCamera().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.3f));
			}
			Vector2 currentInputDelta = currentInput - previousInput;
			
			// Existing momentum decays, ten times faster while the finger is moving than while it
			// is still, and is applied on its own.
			if(masterInputDelta.magnitude > 0.0f) {
				masterInputDelta = InputDrag(masterInputDelta, (currentInputDelta == Vector2.zero ? 1.0f : 10.0f));
				DestinationInput(masterInputDelta);
			}
			
			// To prevent a delta from being applied as the slider is picked up.
			if(previousInput != Vector2.zero) {
				masterInputDelta += currentInputDelta;
			}
			
			Vector2 appliedInputDelta = Vector2.zero;
			// This frame's movement plus the accumulated momentum is applied as a second step in
			// the same frame.
			if(previousInput != Vector2.zero) {
				appliedInputDelta += currentInputDelta;
			}
			
			if(masterInputDelta.magnitude > 0.0f) {
				appliedInputDelta += masterInputDelta;
			}
			
			if(appliedInputDelta.magnitude > 0.0f) {
				DestinationInput(appliedInputDelta);
			}
			
			if(currentScreen == SCREEN.STAGE_SELECT) {
				// Loop volume follows the momentum: a momentum of 0.1 gives a volume of 0.5.
				SFXManager.instance.SetDestinationLoopVolume((masterInputDelta.magnitude * 5.0f));
			}
			
			previousInput = currentInput;
			
			yield return 0; // Wait for next frame.
		}
		
		// The target angles come from the destination nearest the marker, or from the destination
		// already set when findNearestDestination is false.
		if(findNearestDestination) {
			DestinationMarker.UpdateNearestDestination();
		}
		Vector2 targetXY = GetDestinationXY(DestinationMarker.DestinationID);

		bool wasInputClamped = false;
		float gravityStartTime = Time.time;
		newControl = false;
		// Repeats until the pitch and yaw errors together are within 10 degrees. For example,
		// pitch 30 against 38.25 and yaw 20 against 19 give 8.25 + 1 = 9.25, so the loop ends. The
		// errors are raw Euler differences with no wrap-around.
		while(Mathf.Abs(_universe.localEulerAngles.x - targetXY.x) + Mathf.Abs(_earthMoon.localEulerAngles.y - targetXY.y) > 10.0f)
		{
			// A newer ControlDestination run has started, so this run stops without snapping.
			if(newControl) break;
			
			if(masterInputDelta.magnitude > 0.0f) {
				masterInputDelta = InputDrag(masterInputDelta, 0.5f);
				Vector2 previousInputDelta = masterInputDelta;
				DestinationInput(masterInputDelta);
				if(previousInputDelta == masterInputDelta) {
					wasInputClamped = true;
				}
			}
			
			if(findNearestDestination) {
				DestinationMarker.UpdateNearestDestination();
				targetXY = GetDestinationXY(DestinationMarker.DestinationID);
			}
			
			if(!wasInputClamped) {
				// Runs only while wasInputClamped is false. Remaining momentum pushes the lerp
				// start forward by up to one frame's time, which holds back the pull. For example,
				// momentum 0.001 with smoothDeltaTime 0.02 adds 0.002, so the lerp factor still
				// grows by 0.018; momentum 0.01 adds the full 0.02 and freezes it.
				gravityStartTime += Mathf.Clamp(masterInputDelta.magnitude * Time.smoothDeltaTime * 100.0f, 0.0f, Time.smoothDeltaTime);
			}
			
			// The lerp factor is the number of seconds since gravityStartTime, so the pull grows
			// stronger over time and reaches the target once the factor passes 1.
			_universe.localRotation = Quaternion.Lerp(_universe.localRotation, Quaternion.Euler(targetXY.x, 0, 0), Time.time - gravityStartTime);
			_earthMoon.localRotation = Quaternion.Lerp(_earthMoon.localRotation, Quaternion.Euler(0, targetXY.y, 0), Time.time - gravityStartTime);
			
			if(currentScreen == SCREEN.STAGE_SELECT) {
				SFXManager.instance.SetDestinationLoopVolume((masterInputDelta.magnitude * 5.0f));
			}
			
			yield return 0; // Wait for next frame.
		}
		
		// Only the run that finished settling resets the momentum, snaps to the exact angles and
		// drops the marker.
		if(!newControl) {
			// Cleanup
			masterInputDelta = Vector2.zero;
			SetDestination(DestinationMarker.GetDestinationIndex(), true);
			DestinationMarker.Drop();
			
			SFXManager.instance.StopDestinationLoop();
		}
	}
	
	/// <summary>
	/// Returns the universe pitch and the earth-moon yaw, in degrees, for each destination; these
	/// are the same angles SnapDestination sets. Any other ID gets the USA west coast angles.
	/// </summary>
	private Vector2 GetDestinationXY(LoadManager.ENVIRONMENT destinationID)
	{
		switch (destinationID)
		{
			case LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS:
				return new Vector2(38.25f, 19);
			case LoadManager.ENVIRONMENT.SE_ASIA:
				return new Vector2(3.4f, 132.25f);
			case LoadManager.ENVIRONMENT.PRACTICE_COURT:
				return new Vector2(42.35f, 237.75f);
			case LoadManager.ENVIRONMENT.USA_WESTCOAST:
			default:
				return new Vector2(30.75f, 244.1f);
		}
	} 
	
	/// <summary>
	/// Moves each axis toward zero by smoothDeltaTime × factor × dragFactor and never lets it cross
	/// zero. For example, with (0.05, -0.02), smoothDeltaTime 0.02 and dragFactor 1: x becomes 0.05
	/// - 0.02 = 0.03, and y becomes -(0.02 - 0.008) = -0.012.
	/// </summary>
	private Vector2 InputDrag(Vector2 inputDelta, float dragFactor = 1.0f)
	{
		return new Vector2(Mathf.Max(0.0f, Mathf.Abs(inputDelta.x) - (Time.smoothDeltaTime * momentumDragFactorX * dragFactor)) * (inputDelta.x > 0.0f ? 1.0f : -1.0f),
                           Mathf.Max(0.0f, Mathf.Abs(inputDelta.y) - (Time.smoothDeltaTime * momentumDragFactorY * dragFactor)) * (inputDelta.y > 0.0f ? 1.0f : -1.0f));
	}
	
	private void DestinationInput(Vector2 inputDelta)
	{
		Vector2 sensitivity = new Vector2(destinationSensitivityX, destinationSensitivityY);
		
		// Vertical drag changes the pitch. For example, pitch 350 with inputDelta.y 0.01 and
		// smoothDeltaTime 0.02 gives 350 - 5 = 345, which stays inside 290 to 360; starting at
		// 295, the same drag gives 290 after clamping. Because localEulerAngles reports 0 to 360,
		// the negative ranges are reached only when the subtraction crosses zero.
		float newX = _universe.localEulerAngles.x - (inputDelta.y) * sensitivity.y * Time.smoothDeltaTime;
		if (newX >= 0 && newX < ONEEIGHTYf)
			newX = Mathf.Clamp(newX, ZEROf, pitchClamp);
		else if (newX >= ONEEIGHTYf && newX < THREESIXTYf)
			newX = Mathf.Clamp(newX, 360f - pitchClamp, THREESIXTYf);
		else if (newX < ZEROf && newX >= -180f)
			newX = Mathf.Clamp(newX, -pitchClamp, ZEROf);
		else if (newX < -180f && newX >= -360f)
			newX = Mathf.Clamp(newX, pitchClamp - 360f, -180f);
		
		_universe.localRotation = Quaternion.Euler(newX, ZEROf, ZEROf);
		
		// Horizontal drag turns the earth-moon about Y; it is not clamped.
		_earthMoon.localRotation = Quaternion.Euler(0, _earthMoon.localEulerAngles.y - (inputDelta.x) * sensitivity.y * Time.smoothDeltaTime, 0);
	}
	
	/// <summary>
	/// Sets the exact angles for a known destination. For any other ID it applies the given delta
	/// as it is, which is zero by default, so nothing moves.
	/// </summary>
	protected void SnapDestination(Vector2 inputDelta = default(Vector2))
	{
		switch (DestinationMarker.DestinationID)
		{
			case LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS:
				_universe.localEulerAngles = new Vector3(38.25f, 0, 0);
				_earthMoon.localEulerAngles = new Vector3(0, 19f, 0);
				break;
			case LoadManager.ENVIRONMENT.PRACTICE_COURT: 
				_universe.localEulerAngles = new Vector3(42.35f, 0, 0);
				_earthMoon.localEulerAngles = new Vector3(0, 237.75f, 0); 
				break;
			case LoadManager.ENVIRONMENT.SE_ASIA:
				_universe.localEulerAngles = new Vector3(3.4f, 0, 0);
				_earthMoon.localEulerAngles = new Vector3(0, 132.25f, 0); 
				break;
			case LoadManager.ENVIRONMENT.USA_WESTCOAST:
				_universe.localEulerAngles = new Vector3(30.75f, 0, 0);
				_earthMoon.localEulerAngles = new Vector3(0, 244.10f, 0); 
				break;
			default:
				_universe.localRotation = Quaternion.Euler(_universe.localEulerAngles.x - inputDelta.y, 0, 0);
				_earthMoon.localRotation = Quaternion.Euler(0, _earthMoon.localEulerAngles.y - inputDelta.x, 0);
				break;
		}
	}
	
	/// <summary>
	/// Click targets that Start registers by name. Each goes through SetDestination, which animates
	/// the globe to the chosen pin.
	/// </summary>
	protected override void SetDestinationAsia() { SetDestination(LoadManager.ENVIRONMENT.SE_ASIA); }
	protected override void SetDestinationUSA() { SetDestination(LoadManager.ENVIRONMENT.USA_WESTCOAST); }
	protected override void SetDestinationNetherlands() { SetDestination(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS); }
	protected override void SetDestinationPracticeCourt() { SetDestination(LoadManager.ENVIRONMENT.PRACTICE_COURT); }
	
	/// <summary>
	/// Turns off every destination collider so no other pin can be clicked, then selects the
	/// practice court.
	/// </summary>
	public void SetDestinationTutorial()
	{
		for (int i = 0; i < destination_colliders.size; i++) {
	        destination_colliders[i].enabled = false;
	    }
	    SetDestination(LoadManager.ENVIRONMENT.PRACTICE_COURT);
	}
	
	/// <summary>
	/// Records the destination on the marker, then continues with its index. The int overload casts
	/// the index back to ENVIRONMENT, so the index must equal the enum value.
	/// </summary>
	public void SetDestination(LoadManager.ENVIRONMENT destinationID)
	{
		DestinationMarker.DestinationID = destinationID;
		SetDestination(DestinationMarker.GetDestinationIndex());
	}
	
	/// <summary>
	/// Cycles Netherlands → SE Asia → practice court → USA → Netherlands; SetPreviousDestination
	/// walks the same ring backwards. An index outside the four does nothing.
	/// </summary>
	public void SetNextDestination()
	{
		switch(DestinationMarker.GetDestinationIndex()) {
			case (int)LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS: SetDestinationAsia(); break;
			case (int)LoadManager.ENVIRONMENT.PRACTICE_COURT: SetDestinationUSA(); break;
			case (int)LoadManager.ENVIRONMENT.SE_ASIA: SetDestinationPracticeCourt(); break;
			case (int)LoadManager.ENVIRONMENT.USA_WESTCOAST: SetDestinationNetherlands(); break;
		}
	}
	
	public void SetPreviousDestination()
	{
		switch(DestinationMarker.GetDestinationIndex()) {
			case (int)LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS: SetDestinationUSA(); break;
			case (int)LoadManager.ENVIRONMENT.PRACTICE_COURT: SetDestinationAsia(); break;
			case (int)LoadManager.ENVIRONMENT.SE_ASIA: SetDestinationNetherlands(); break;
			case (int)LoadManager.ENVIRONMENT.USA_WESTCOAST: SetDestinationPracticeCourt(); break;
		}
	}
	
	/// <summary>
	/// With snap true, used at the end of ControlDestination, the globe jumps to the exact angles
	/// and the marker drops. Otherwise a ControlDestination run with no nearest-pin search animates
	/// the globe to this pin. In both cases the environment is written to LoadManager, and an
	/// unlocked pick is stored under KEY_LAST_ENVIRONMENT and shows the go button.
	/// </summary>
	protected void SetDestination(int index, bool snap = false)
	{
		if(snap) {
			SnapDestination();
			DestinationMarker.Drop();
			SFXManager.instance.StopDestinationLoop();
		} else {
			StartCoroutine("ControlDestination", false);
		}
		
		LoadManager.ENVIRONMENT destinationID = (LoadManager.ENVIRONMENT)index;
		LoadManager.instance.myEnvironment = destinationID;
		bool unlocked = GetEnvironmentLockState(destinationID);
		
		// An online event of type 2 that names this environment makes it count as unlocked; if no
		// value is stored, the name of NONE is parsed.
		if(PlayerPrefs.GetInt(OnlineEventTypeKey, -1) == 2) {
			unlocked |= destinationID == Utilities.ParseEnum<LoadManager.ENVIRONMENT>(PlayerPrefs.GetString(OnlineEventValueKey, LoadManager.ENVIRONMENT.NONE.ToString()));
		}

		SetDestinationTitleSprite(index, unlocked);
		
		if(unlocked) {
			PlayerPrefs.SetString(KEY_LAST_ENVIRONMENT, destinationID.ToString());
			Show(_goDestinationGo);
		} else {
			Hide(_goDestinationGo);
		}
	}
	
	/// <summary>
	/// The lock backing, icon and collider follow the unlocked state. Sprites are chosen per
	/// destination, and any other value gets the practice court sprites.
	/// </summary>
	void SetDestinationTitleSprite(int index, bool unlocked)
	{
        LoadManager.ENVIRONMENT destination = (LoadManager.ENVIRONMENT)index;
		
		if(unlocked) {
			DestinationThumbnailLockBacking.SetActive(false);
			DestinationThumbnailLockIcon.SetActive(false);
			DestinationThumbnailLockCollider.enabled = false;
		}
		else {
			DestinationThumbnailLockBacking.SetActive(true);
			DestinationThumbnailLockIcon.SetActive(true);
			DestinationThumbnailLockCollider.enabled = true;
		}
		
		switch(destination)
		{
			case LoadManager.ENVIRONMENT.SE_ASIA: 
				DestinationThumbnail.spriteName = "destinationmenu_thumbnail_se_asia";
			    DestinationLogo.spriteName = "destinationmenu_destination_flag_SE_Asia";
				break;
			case LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS: 
				DestinationThumbnail.spriteName = "destinationmenu_thumbnail_europe_netherlands";
			    DestinationLogo.spriteName = "destinationmenu_destination_flag_Netherlands";
				break;
			case LoadManager.ENVIRONMENT.USA_WESTCOAST: 
				DestinationThumbnail.spriteName = "destinationmenu_thumbnail_usa_westcoast";
			    DestinationLogo.spriteName = "destinationmenu_destination_flag_USA";
				break;
			case LoadManager.ENVIRONMENT.PRACTICE_COURT: 
			default: 
				DestinationThumbnail.spriteName = "destinationmenu_thumbnail_practice_court";
			    DestinationLogo.spriteName = "destinationmenu_destination_flag_Canada";
				break;
		}
	}
    #endregion
	
	#region Destination Unlock
	public void OnClick_UnlockLevel()
	{
		// Opens the purchase dialog for the current environment when it is neither unlocked nor
		// covered by unlock-all; these two are the only conditions checked here.
		if(!_saveLoadManager.UnlockedLevel(LoadManager.instance.myEnvironment.ToString()) && !GameTuningCommon.instance.unlockAll) {
			SFXManager.instance.Locked();
			Show_ConfirmLevelPurchase(LoadManager.instance.myEnvironment);
		}
	}
	
	public void OnClick_Unlock_USA_WestCoast()
	{
		if(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.USA_WESTCOAST.ToString()) && !GameTuningCommon.instance.unlockAll) {
			SFXManager.instance.Locked();
			Show_ConfirmLevelPurchase(LoadManager.ENVIRONMENT.USA_WESTCOAST);
		}
	}

	public void OnClick_Unlock_SE_Asia()
	{
		bool hasTimeSaver = _saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
		if(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.SE_ASIA.ToString()) && !hasTimeSaver && !GameTuningCommon.instance.unlockAll) {
			SFXManager.instance.Locked();
			Show_ConfirmLevelPurchase(LoadManager.ENVIRONMENT.SE_ASIA);
		}
	}
	
	public void OnClick_Unlock_Europe_Netherlands()
	{
		bool hasTimeSaver = _saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
		if(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS.ToString()) && !hasTimeSaver && !GameTuningCommon.instance.unlockAll) {
			SFXManager.instance.Locked();
			Show_ConfirmLevelPurchase(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS);
		}
	}
	#endregion

	#region Game Type
	/// <summary>
	/// Moves to the next game type, stores it in LoadManager, and shows the high score for the
	/// focused mode with the new type.
	/// </summary>
	public void OnClick_GameType_Next()
	{
		SfxSelect();
		LoadManager.instance.myGameTypeDetail = GameType.NextGameType();
		int highScore = _saveLoadManager.GetHighScoreFromTypeAndMode(targetGameMode.mode, GameType.SelectedType);
		targetGameMode.UpdateHighScore(highScore);
	}
	
	public void OnClick_GameType_Previous()
	{
		SfxReturn();
		LoadManager.instance.myGameTypeDetail = GameType.PreviousGameType();
		int highScore = _saveLoadManager.GetHighScoreFromTypeAndMode(targetGameMode.mode, GameType.SelectedType);
		targetGameMode.UpdateHighScore(highScore);
	}
    #endregion
	
	#region Game Mode
	/// <summary>
	/// The four mode buttons share a two-tap pattern. The first tap focuses the mode; a tap on the
	/// focused mode opens the purchase dialog if the mode is locked, or goes on to powerups if it
	/// is not.
	/// </summary>
	public void OnClick_3Shots()
	{
		_allowGameModeOnPress = false;
		
		if(FocusShot.isActive == false) {
			SfxSelect();
			targetGameMode = FocusShot;
			GameMode_TargetMode();
		} else if(FocusShot.Locked) {
			OnClick_ThreeShotsLock();
		} else {
			OnClick_GameModeContinue();
		}
	}

	public void OnClick_OneShot()
	{
		_allowGameModeOnPress = false;
		
		if(QuickShot.isActive == false) {
			SfxSelect();
			targetGameMode = QuickShot;
			GameMode_TargetMode();
		} else if(QuickShot.Locked) {
			OnClick_OneShotLock();
		} else {
			OnClick_GameModeContinue();
		}
	}
	
	public void OnClick_MovingHoop()
	{
		_allowGameModeOnPress = false;
		
		if(MovingHoop.isActive == false) {
			SfxSelect();
			targetGameMode = MovingHoop;
			GameMode_TargetMode();
		} else if(MovingHoop.Locked) {
			OnClick_MovingLock();
		} else {
			OnClick_GameModeContinue();
		}
	}
	
	public void OnClick_Pro3pt()
	{
		_allowGameModeOnPress = false;
		
		if(ProMode_3pt.isActive == false) {
			SfxSelect();
			targetGameMode = ProMode_3pt;
			GameMode_TargetMode();
		} else if(ProMode_3pt.Locked) {
			OnClick_Pro3ptLock();
		} else {
			OnClick_GameModeContinue();
		}
	}

	void OnClick_OneShotLock()
	{
		SFXManager.instance.Locked();
		ConfirmModePurchase_Icons_QuickShot.SetActive(true);
		ConfirmModePurchase_Icons_MovingHoop.SetActive(false);
		ConfirmModePurchase_Icons_3PointChallenge.SetActive(false);
		ConfirmModePurchase(LoadManager.GAME_MODE.ONE_SHOT);
	}
	
	void OnClick_ThreeShotsLock()
	{
		SFXManager.instance.Locked();
		ConfirmModePurchase_Icons_QuickShot.SetActive(false);
		ConfirmModePurchase_Icons_MovingHoop.SetActive(false);
		ConfirmModePurchase_Icons_3PointChallenge.SetActive(false);
		ConfirmModePurchase(LoadManager.GAME_MODE.THREE_SHOTS);
	}

	void OnClick_MovingLock()
	{
		SFXManager.instance.Locked();
		ConfirmModePurchase_Icons_QuickShot.SetActive(false);
		ConfirmModePurchase_Icons_MovingHoop.SetActive(true);
		ConfirmModePurchase_Icons_3PointChallenge.SetActive(false);
		ConfirmModePurchase(LoadManager.GAME_MODE.MOVING_BASKETS);
	}
	
	void OnClick_Pro3ptLock()
	{
		SFXManager.instance.Locked();
		ConfirmModePurchase_Icons_QuickShot.SetActive(false);
		ConfirmModePurchase_Icons_MovingHoop.SetActive(false);
		ConfirmModePurchase_Icons_3PointChallenge.SetActive(true);
		ConfirmModePurchase(LoadManager.GAME_MODE.THREE_POINT);
	}
	
	/// <summary>
	/// Fills the dialog from the mode's LevelData: the price with culture thousands separators plus
	/// the currency tag (1500 becomes "1,500" in English), and the display string. The data is kept
	/// so the not-enough-currency overlay can reopen this dialog.
	/// </summary>
	void ConfirmModePurchase(LoadManager.GAME_MODE mode)
	{
		_selectedMode = mode;
		LevelData.GameModeData data = LevelData.instance.GetGameModeDataFromEnum(_selectedMode);
		ConfirmModePurchasePointCost.text = string.Format("{0:N0} {1}", data.price, CURRENCY_TAG);
		RePositionGPInfo(ConfirmModePurchasePointIcon, ConfirmModePurchasePointCost, null);
		ConfirmModePurchaseItemDescriptionLabel.text = LevelData.instance.GetGameModeDataFromEnum(mode).displayString;
		Show_ConfirmModePurchase(data);

		NotEnoughGP_data = data;
	}
	#endregion
	
	#region Server Message
	public void OnClick_CloseServerMessageWindow()
	{
		SfxReturn();
		Hide(_goServerMessageWindow);
	}
    #endregion
	
	#region Gameplay
	/// <summary>
	/// Offline play: the remembered game type is reset to NONE before the type toggle is refreshed.
	/// </summary>
	public void OnClick_Play()
	{
		GameEngine.IsOnline = false;
		
        SfxSelect();
		SwitchPanel(SCREEN.GAME_MODE);
		TurnOnBannerAds();
		GameType.SetLastGameType(GameTypeWidget.GAME_TYPE.NONE);
		UpdateGameTypeToggle();
	}
	
	/// <summary>
	/// Same as OnClick_Play, except that it presets BALL_10 and disables the back button; the mode
	/// colliders are disabled only when the tutorial mode is active.
	/// </summary>
	public void OnClick_Play_TutorialMode()
	{
		GameEngine.IsOnline = false;
		
		SfxSelect();
		SwitchPanel(SCREEN.GAME_MODE);
		TurnOnBannerAds();
		GameType.SetLastGameType(GameTypeWidget.GAME_TYPE.BALL_10);
		UpdateGameTypeToggle();

		// Disable commonBack button during tutorial.
		commonBack_collider.enabled = false;
		
		if(LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL) {
			for(int i = 0; i < gameMode_colliders.size; i++)
			{
				gameMode_colliders[i].enabled = false;
			}
		}
	}
	
	public void OnClick_Shop()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP);
		TurnOnBannerAds();
	}
	
	public void OnClick_Gear()
	{	
        SfxSelect();
		SwitchPanel(SCREEN.CUSTOMIZATION);
		TurnOnBannerAds();
	}
	
	public void OnClick_Missions()
	{
		SfxSelect();
		Show_Missions();
		TurnOnBannerAds();
	}
	
	public void OnClick_Options()
	{
		SfxSelect();
		Show_Options();
		TurnOnBannerAds();
	}
	
	public void OnClick_PlayOnline()
	{
		// Ignored unless online play is enabled.
		if(NetworkManager.ENABLE_ONLINE)
		{
			SfxSelect();
			SwitchPanel(SCREEN.ONLINE_AGREEMENT);
			TurnOnBannerAds();
		}
	}
	
	/// <summary>
	/// Agreeing presets the online match as ONE_SHOT, time-based, TIME_090, and goes straight to
	/// the globe.
	/// </summary>
	public void OnClick_PlayOnlineAgree()
	{
        GameEngine.IsOnline = true;
	    SfxSelect();
		LoadManager.instance.myGameMode = LoadManager.GAME_MODE.ONE_SHOT;
	    LoadManager.instance.myGameType = LoadManager.GAME_TYPE.TIME_BASED;
		LoadManager.instance.myGameTypeDetail = GameTypeWidget.GAME_TYPE.TIME_090;
		
		SwitchPanel(SCREEN.STAGE_SELECT);
		
		TurnOnBannerAds();
	}
	
	public void OnClick_PlayOnlineTerms()
	{
        SfxSelect();
        Application.OpenURL("http://www.cyviza.com/EULA");
	}
    
    public void OnClick_PlayOnlineGetGP()
    {
        SfxSelect();
        SwitchPanel(SCREEN.SHOP_GOLD);
    }
	
	public void OnClick_FreeGames()
	{
        SfxSelect();
	}
	
	/// <summary>
	/// Banners show unless ad removal was bought or tuning unlocks ads.
	/// </summary>
	void TurnOnBannerAds()
	{
		UIAdBanner.instance.EnabledAd(!(SaveLoadManager.instance.UnlockedRemoveAdsPurchase() || GameTuningCommon.instance.unlockAds));
	}
	#endregion
	#region Missions
	void OnPress_MissionsClose()
	{
		SfxReturn();
		Hide_Missions();
	}
	#endregion
	
	#region OPTIONS
	/// <summary>
	/// Ignored while loading. A change is saved, with a toggle sound, only when the value moves
	/// into a different tenth. For example, a stored 0.55 and a new 0.58 both floor to 5, so
	/// nothing happens; 0.61 floors to 6, which plays Toggle1 and saves 0.61.
	/// </summary>
	public void OnChange_ShotSensitivity()
	{
        if(GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD) {
            return;
        }
		
		float lastVal = PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey);
		if(Mathf.Floor(Settings_ShotSensitivity.value*10) != Mathf.Floor(lastVal*10)) {
            if(Settings_ShotSensitivity.value < lastVal) {
                SFXManager.instance.Toggle0();
            } else {
                SFXManager.instance.Toggle1();
            }
			PlayerPrefs.SetFloat(GameEngine.SettingsShotSensitivityKey, Settings_ShotSensitivity.value);
		}
	}
	
	/// <summary>
	/// Follows the same tenth-bucket rule as OnChange_ShotSensitivity, for turn speed.
	/// </summary>
	public void OnChange_TurnSpeed()
	{
        if(GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD) {
            return;
        }
		float lastVal = PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey);
        if(Mathf.Floor(Settings_TurnSpeed.value*10) != Mathf.Floor(lastVal*10)) {
            if(Settings_TurnSpeed.value < lastVal) {
                SFXManager.instance.Toggle0();
            } else {
                SFXManager.instance.Toggle1();
            }
			PlayerPrefs.SetFloat(GameEngine.SettingsTurnSpeedKey, Settings_TurnSpeed.value);
		}
	}
	
	public void ToggleMultiplierShop()
	{
        // Acts only while the settings panel is open. The string names the handler used when the
        // multiplier panel closes.
        if(_goSettings.activeSelf){
            SfxSelect();
			Hide_Options();
			Show_PremiumMultiplier("Hide_PremiumMultiplier_Show_Options");
		}
	}
	
	public void ToggleInfinitePowerupsShop()
	{
		if(_goSettings.activeSelf) {
            SfxSelect();
			Hide_Options();
			Show_PremiumInfinitePowerups("Hide_PremiumInfinitePowerups_Show_Options");
		}
	}
	
	/// <summary>
	/// Ignored while the game state is LOAD.
	/// </summary>
	public void OnChange_MusicVolume()
	{
		if(GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD) {
	        return;
	    }
		SFXManager.instance.OnChange_MusicVolume(Settings_Music.value);
	}
	
	public void OnChange_SfxVolume()
	{
		if(GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD) {
	        return;
	    }
		SFXManager.instance.OnChange_SfxVolume(Settings_SoundFX.value);
	}
	#endregion
	
	#region SHOP
	public void OnClick_Destinations()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP_DESTINATIONS);
	}
	
	public void OnClick_Freemium()
	{
        SfxReturn();
		SwitchPanel(SCREEN.SHOP_FREEMIUM);
	}
	
	public void OnClick_GoldPacks()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP_GOLD);
	}
	
	public void OnClick_Premium()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP_PREMIUM);
	}
	
	public void OnClick_RestorePurchases()
	{
        SfxReturn();
        StoreKit.RestorePurchases();
	}
	
	public void OnClick_FreeGold()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP_FREEGOLD);
	}
	
	#region Buy Gold
	/// <summary>
	/// The five pack handlers fill one shared confirm dialog and switch on exactly one title icon.
	/// OnClick_GoldPackConfirm reads which icon is active to decide which pack to buy. The built-in
	/// title and the price label text are passed to the store helper as the second argument.
	/// </summary>
	public void OnClick_GoldPack0()
	{
		GoldPack_Title.text = "Rookie Gold Pack";
		GoldPack_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack1, GoldPack_Title.text);
		GoldPack_TitleIcon_A.SetActive(true);
		GoldPack_TitleIcon_B.SetActive(false);
		GoldPack_TitleIcon_C.SetActive(false);
		GoldPack_TitleIcon_D.SetActive(false);
		GoldPack_TitleIcon_E.SetActive(false);
		GoldPack_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack1, _tShopGoldPack0PriceLabel.text);
		// CurrencyPackValues index 0 belongs to CurrencyPack1, and "N0" adds thousands separators.
		GoldPack_Description.text = "A shiny pack of " + StoreKitAppSpecific.CurrencyPackValues[0].ToString("N0") + " gold to spend in All-Star Basketball!";
        SfxSelect();
		Show_ShopGoldConfirm();
	}
	
	public void OnClick_GoldPack1()
	{
		GoldPack_Title.text = "MVP Gold Pack";
		GoldPack_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack2, GoldPack_Title.text);
		GoldPack_TitleIcon_A.SetActive(false);
		GoldPack_TitleIcon_B.SetActive(true);
		GoldPack_TitleIcon_C.SetActive(false);
		GoldPack_TitleIcon_D.SetActive(false);
		GoldPack_TitleIcon_E.SetActive(false);
		GoldPack_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack2, _tShopGoldPack1PriceLabel.text);
		GoldPack_Description.text = "A shiny pack of " + StoreKitAppSpecific.CurrencyPackValues[1].ToString("N0") + " gold to spend in All-Star Basketball!";
        SfxSelect();
		Show_ShopGoldConfirm();
	}
	
	public void OnClick_GoldPack2()
	{
		GoldPack_Title.text = "Pro Gold Pack";
		GoldPack_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack3, GoldPack_Title.text);
		GoldPack_TitleIcon_A.SetActive(false);
		GoldPack_TitleIcon_B.SetActive(false);
		GoldPack_TitleIcon_C.SetActive(true);
		GoldPack_TitleIcon_D.SetActive(false);
		GoldPack_TitleIcon_E.SetActive(false);
		GoldPack_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack3, _tShopGoldPack2PriceLabel.text);
		GoldPack_Description.text = "A shiny pack of " + StoreKitAppSpecific.CurrencyPackValues[2].ToString("N0") + " gold to spend in All-Star Basketball!";
        SfxSelect();
		Show_ShopGoldConfirm();
	}
	
	public void OnClick_GoldPack3()
	{
		GoldPack_Title.text = "Elite Gold Pack";
		GoldPack_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack4, GoldPack_Title.text);
		GoldPack_TitleIcon_A.SetActive(false);
		GoldPack_TitleIcon_B.SetActive(false);
		GoldPack_TitleIcon_C.SetActive(false);
		GoldPack_TitleIcon_D.SetActive(true);
		GoldPack_TitleIcon_E.SetActive(false);
		GoldPack_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack4, _tShopGoldPack3PriceLabel.text);
		GoldPack_Description.text = "A shiny pack of " + StoreKitAppSpecific.CurrencyPackValues[3].ToString("N0") + " gold to spend in All-Star Basketball!";
        SfxSelect();
		Show_ShopGoldConfirm();
	}
	
	public void OnClick_GoldPack4()
	{
		GoldPack_Title.text = "All-Star Gold Pack";
		GoldPack_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack5, GoldPack_Title.text);
		GoldPack_TitleIcon_A.SetActive(false);
		GoldPack_TitleIcon_B.SetActive(false);
		GoldPack_TitleIcon_C.SetActive(false);
		GoldPack_TitleIcon_D.SetActive(false);
		GoldPack_TitleIcon_E.SetActive(true);
		GoldPack_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack5, _tShopGoldPack4PriceLabel.text);
		GoldPack_Description.text = "A shiny pack of " + StoreKitAppSpecific.CurrencyPackValues[4].ToString("N0") + " gold to spend in All-Star Basketball!";
        SfxSelect();
		Show_ShopGoldConfirm();
	}
	
	/// <summary>
	/// Needs network reachability. The active title icon decides the pack, a spinner replaces the
	/// buy button, and DebugRegisterPurchase starts alongside the purchase call. Without
	/// reachability, the not-connected message appears.
	/// </summary>
	public void OnClick_GoldPackConfirm()
	{
        SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			if(GoldPack_TitleIcon_A.activeSelf) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.CurrencyPack1);
				GoldPack_Loading.Show();
				GoldPack_UseMoney.SetActive(false);
				
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.CurrencyPack1));
			} else if(GoldPack_TitleIcon_B.activeSelf) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.CurrencyPack2);
				GoldPack_Loading.Show();
				GoldPack_UseMoney.SetActive(false);
				
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.CurrencyPack2));
			} else if(GoldPack_TitleIcon_C.activeSelf) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.CurrencyPack3);
				GoldPack_Loading.Show();
				GoldPack_UseMoney.SetActive(false);
				
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.CurrencyPack3));
			} else if(GoldPack_TitleIcon_D.activeSelf) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.CurrencyPack4);
				GoldPack_Loading.Show();
				GoldPack_UseMoney.SetActive(false);
				
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.CurrencyPack4));
			} else if(GoldPack_TitleIcon_E.activeSelf) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.CurrencyPack5);
				GoldPack_Loading.Show();
				GoldPack_UseMoney.SetActive(false);
				
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.CurrencyPack5));
			}
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	#endregion
	
	#region Buy Premium
	public void OnClick_UpgradePack()
	{
        SfxSelect();
        Show_PremiumUpgrade();
	}
	
	public void OnClick_Multiplier()
	{
        SfxSelect();
        Show_PremiumMultiplier("Hide_PremiumMultiplier");
	}
	
	public void OnClick_InfinitePowerups()
	{
        SfxSelect();
        Show_PremiumInfinitePowerups("Hide_PremiumInfinitePowerups");
	}
	
	public void OnClick_TimeSaver()
	{
        SfxSelect();
        Show_PremiumTimeSaver();
	}
	
	public void OnClick_VIPExperience()
	{
        SfxSelect();
        Show_PremiumVIPExperience();
	}

	/// <summary>
	/// Picks the remove-ads item from the PlayerPrefs sale flags: the 199 flag wins over the 99
	/// flag, and when neither is 1 the regular item is bought.
	/// </summary>
	public void OnClick_UpgradeConfirm()
	{
        SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_199) == 1) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.RemoveAds_199);
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.RemoveAds_199));
			}
			else if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_99) == 1) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.RemoveAds_99);
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.RemoveAds_99));
			}
			else {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.RemoveAds);
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.RemoveAds));
			}
			
			Upgrade_UseMoney.SetActive(false);
			Upgrade_Cost.enabled = false;
			_SaleCost.enabled = false;
			_SaleStrikeout.enabled = false;
			Upgrade_Loading.Show();
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	public void OnClick_Multiplier2xConfirm()
	{
        SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency);
			Multiplier2x_Yes.SetActive(false);
			Multiplier_2xCost.enabled = false;
			Multiplier2x_Loading.Show();
			
			StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency));
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	/// <summary>
	/// The 4x multiplier can be bought only when the 2x multiplier is owned; otherwise an alert
	/// explains this.
	/// </summary>
	public void OnClick_Multiplier4xConfirm()
	{
		SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			if(_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency.ToString())) {
				StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.QuadCurrency);
				Multiplier4x_Yes.SetActive(false);
				Multiplier_4xCost.enabled = false;
				Multiplier4x_Loading.Show();
				
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.QuadCurrency));
			}
			else {
				NativeUtilities.ShowAlertDialog("Upgrade Info", "You must first own the 2x Gold Multiplier to upgrade to the 4x Gold Multiplier. Thank you for your support.");
			}
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	public void OnClick_InfinitePowerupsConfirm()
	{
        SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups);
			InfinitePowerups_UseMoney.SetActive(false);
			InfinitePowerups_Cost.enabled = false;
			InfinitePowerups_Loading.Show();
			
			StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups));
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	public void OnClick_TimeSaverConfirm()
	{
        SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.TimeSaver);
			TimeSaver_UseMoney.SetActive(false);
			TimeSaver_Cost.enabled = false;
			TimeSaver_Loading.Show();
			
			StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver));
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	public void OnClick_VIPExperienceConfirm()
	{
        SfxSelect();
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			StoreKitAppSpecific.PurchaseContent(StoreKitAppSpecific.STORE_ITEM.VIPPackage);
			VIPExperience_UseMoney.SetActive(false);
			VIPExperience_Cost.enabled = false;
			VIPExperience_Loading.Show();
			
			StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage));
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	#endregion
	
	#region Buy Freemium
	/// <summary>
	/// Shows the unlocked view when the number of friends with the game installed meets the item's
	/// requirement, or when unlock-all is on. For example, a requirement of 5 with 3 friends shows
	/// the locked view.
	/// </summary>
	public void Show_ShopFreemium(AccessoryXMLData data)
	{	
		if(GameEngine.FacebookNumFriendsInstalled >= data.friendRequirement || GameTuningCommon.instance.unlockAll) {
			Show_ShopFreemiumUnlockItem(data);
		} else {
			Show_ShopFreemiumLockedItem(data);
		}
	}

	public void Show_ShopFreemium(BallXMLData data)
	{	
		if(GameEngine.FacebookNumFriendsInstalled >= data.friendRequirement || GameTuningCommon.instance.unlockAll) {
			Show_ShopFreemiumUnlockItem(data);
		} else {
			Show_ShopFreemiumLockedItem(data);
		}
	}

	public void OnClick_FremiumItem(object genericData)
	{
		// Ignores null and items that are already unlocked; accepts either data type.
		if(genericData == null) return;

		if(genericData is AccessoryXMLData) {
			if((genericData as AccessoryXMLData).isLocked) {
				Show_ShopFreemium(genericData as AccessoryXMLData);
			}
		} else if(genericData is BallXMLData) {
			if((genericData as BallXMLData).isLocked) {
				Show_ShopFreemium(genericData as BallXMLData);
			}
		}
	}
	
	public void OnClick_FacebookInvite()
	{
        SfxSelect();
	    Facebook.ShowWindow();
	}
	
	/// <summary>
	/// Unlocks the whole bundle the item belongs to, then refreshes the freemium locks and the
	/// padlock on the gear screen.
	/// </summary>
	public void OnClick_Gear_FacebookRedeemGift()
	{
        SfxSelect();
		
		if(_currentFreemiumBundle != null) {
			if(_currentFreemiumBundle is AccessoryXMLData) {
				AccessoryCustomizer.instance.UnlockAccessoryBundle((_currentFreemiumBundle as AccessoryXMLData).bundleID);
			} else if(_currentFreemiumBundle is BallXMLData) {
				BallCustomizer.instance.UnlockBallBundle((_currentFreemiumBundle as BallXMLData).bundleID);
			}
			
			VerifyShopFreemiumLockState();
			Hide_ShopFreemiumUnlocked();
			UpdateLockIcon();
		}
	}
	
	/// <summary>
	/// Shop version: after unlocking, the freemium shop is rebuilt and shown again. Ball bundle IDs
	/// get a "ball" prefix for analytics.
	/// </summary>
	public void OnClick_FacebookRedeemGift()
	{
        SfxSelect();
		
		if(_currentFreemiumBundle != null) {
			string id = string.Empty;
			if(_currentFreemiumBundle is AccessoryXMLData) {
				id = (_currentFreemiumBundle as AccessoryXMLData).bundleID;
				AccessoryCustomizer.instance.UnlockAccessoryBundle(id);
			} else if(_currentFreemiumBundle is BallXMLData) {
				id = (_currentFreemiumBundle as BallXMLData).bundleID;
				BallCustomizer.instance.UnlockBallBundle(id);
				id = "ball" + id;
			}
			
			Hide_ShopFreemiumUnlocked();
			UpdateLockIcon();
			PrepareShopFreemium();
			Show_ShopFreemium();
			
			StartCoroutine(TrackEventShopRedeem("Facebook Friends", id));
		}
	}
	
	/// <summary>
	/// Sets the analytics dimensions, waits for the retention-days dimension, and only then sends
	/// the event, so the event carries all of them.
	/// </summary>
	IEnumerator TrackEventShopRedeem(string label, string id)
	{
		Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, currentScreen.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.ID, id);
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAMES_PLAYED, _saveLoadManager.gamesPlayed.ToString());
		yield return StartCoroutine(GameEngine.instance.SetRetentionDaysDimension());
		Analytics.TrackEvent("Shop", "Redeem", label, 0, true);
	}
	#endregion
	#endregion
	
	#region UI STATE
	/// <summary>
	/// A transition table keyed on the current screen and the next one. Each pair runs its own
	/// hide, show, camera and customizer steps, and pairs without a case run nothing. currentScreen
	/// is then set to nextScreen in every case, overwriting any value the helpers assigned.
	/// </summary>
	void SwitchPanel(SCREEN nextScreen)
	{
		// With the visual filter option on, the amplify effect is turned back on for both cameras;
		// transitions into the globe turn it off again afterwards.
		if(PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey) == 1) {
			_camera3D.amplify.enabled = true;
			CameraMain.instance.amplify.enabled = true;
		}
		
		// Exit
		switch(currentScreen)
		{
			case SCREEN.CUSTOMIZATION:
				switch(nextScreen)
				{
                	case SCREEN.MAIN_MENU:
						Hide_Customization();
						Show_MainMenu();
						Hide(_goCommonBack);
						
						// Save upon exit for extra safety
						_saveLoadManager.SaveData();
						
						// Capture Player Image
						_customizer.CapturePlayerImage();
						break;
					case SCREEN.CUSTOMIZATION_EDIT:
						Hide_Customization();
						Show_CustomizationEdit(true);
						_customizer.EnableCameras(true);
						break;
					// Going straight from the gear list to the gold shop resets the customizer the
					// same way OnClick_Return does when leaving customization.
					case SCREEN.SHOP_GOLD:
						Show_ShopGold();
						Hide_Customization();
						Hide_ConfirmAccessory();
						_camera3D.TargetShop();
						_ballCustomizer.HandleLockedSelection(true);
	                    _customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_MENU;
	                    _customizer.ApplyChanges(null, true);
						break;
				}
				break;
			case SCREEN.GAME_MODE:
				switch (nextScreen)
				{
					case SCREEN.MAIN_MENU:
						GameModeToMainMenu();
						break;
					case SCREEN.POWERUP_3SHOTS:
						GameMode_3Shots();
						UIPowerup.instance.ShowPowerupScreen(true, true, false);
						break;
					case SCREEN.POWERUP_ONESHOT:
						GameMode_OneShot();
						UIPowerup.instance.ShowPowerupScreen(true, true, false);
						break;
					case SCREEN.POWERUP_MOVING:
						GameMode_Moving();
						UIPowerup.instance.ShowPowerupScreen(true, true, false);
						break;
					case SCREEN.POWERUP_PRO3PT:
						GameMode_3pt();
						UIPowerup.instance.ShowPowerupScreen(true, true, false);
						break;
                    // Opening the overlay from here records GAME_MODE as the screen to return to.
                    case SCREEN.NOTENOUGHGOLD:
                        Hide_ConfirmModePurchase();
                        Show_NotEnoughGP(SCREEN.GAME_MODE);
                        break;
					case SCREEN.SHOP_GOLD:
						_camera3D.TargetShop();
						Hide_ConfirmModePurchase();
						Hide(_goGameMode);
						Hide(_goGameModeScroll);
						Hide(_goGameModeScrollCollider);
						Show_ShopGold();
						break;
				}
				break;
			case SCREEN.CUSTOMIZATION_EDIT:
				switch(nextScreen)
				{
					case SCREEN.CUSTOMIZATION:
						Hide_CustomizationEdit(false);
						Show_Customization(false);
						_customizer.EnableCameras(false);
						break;
					case SCREEN.CUSTOMIZATION_EDIT_SHOOTING:
						Show_EditShootingHand();
						break;
				}
				break;
			case SCREEN.CUSTOMIZATION_EDIT_SHOOTING:
				switch(nextScreen)
				{
					case SCREEN.CUSTOMIZATION_EDIT:
						Hide_EditShootingHand();
						break;
				}
				break;
			case SCREEN.CUSTOMIZATION_EDIT_NAME:
			case SCREEN.CUSTOMIZATION_EDIT_NUMBER:
			case SCREEN.CUSTOMIZATION_EDIT_TEAM:
				switch(nextScreen)
				{
					case SCREEN.CUSTOMIZATION_EDIT:
						Expand_EditMenu();
						break;
				}
				break;
			case SCREEN.CUSTOMIZATION_ACCESSORY:
				switch(nextScreen)
				{
					case SCREEN.NOTENOUGHGOLD:
						Hide_ConfirmAccessory();
						Show_NotEnoughGP(SCREEN.CUSTOMIZATION_ACCESSORY);
						break;
					// From an accessory group, the gold shop also closes the not-enough overlay
					// and the confirm dialog and resets the customizer.
					case SCREEN.SHOP_GOLD:
						Show_ShopGold();
						Hide_NotEnoughGP_Shop(true);
						Hide_Customization();
						Hide_ConfirmAccessory();
						Deactive_CustomizationButtons();
						_camera3D.TargetShop();
						_ballCustomizer.HandleLockedSelection(true);
	                    _customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_MENU;
	                    _customizer.ApplyChanges(null, true);
						break;
					case SCREEN.CUSTOMIZATION_EDIT:
						Hide_Customization();
						Show_CustomizationEdit(true);
						_customizer.EnableCameras(true);
						_customizer.HandleLockedSelection();
	                    _ballCustomizer.HandleLockedSelection(true);
						break;
				}
				break;
			case SCREEN.MAIN_MENU:
				switch (nextScreen)
				{
					case SCREEN.GAME_MODE:
						MainMenuToGameMode();
						break;
					case SCREEN.CUSTOMIZATION:
						Show_Customization(true);
						Analytics.TrackView("Customization");
						break;
					case SCREEN.SHOP:
						MainToShop();
						break;
					case SCREEN.POWERUP_ONESHOT:
						MainMenuToPowerup();
						_selectedMode = LoadManager.GAME_MODE.ONE_SHOT;
						UIPowerup.instance.ShowPowerupScreen(true, true, false);
						break;
					case SCREEN.ONLINE_AGREEMENT:
						MainMenuToOnlineAgreement();
						break;
				}
				break;
			case SCREEN.ONLINE_AGREEMENT:
				switch(nextScreen) {
					case SCREEN.MAIN_MENU: OnlineAgreementToMainMenu(); break;
					// Entering the globe refreshes the pin locks, turns on the glow camera and
					// turns off the amplify effect.
					case SCREEN.STAGE_SELECT:
						VerifyLocationLockStates();
						FE.instance.EnableGlowCamera(true);
						OnlineAgreementToDestination();
						_camera3D.amplify.enabled = false;
						CameraMain.instance.amplify.enabled = false;
						break;
                    case SCREEN.SHOP_GOLD: OnlineAgreementToShopGold(); break;
				}
				break;
			case SCREEN.POWERUPS:
			case SCREEN.POWERUP_3SHOTS:
			case SCREEN.POWERUP_ONESHOT:
			case SCREEN.POWERUP_MOVING:
			case SCREEN.POWERUP_PRO3PT:
				switch(nextScreen)
				{
					case SCREEN.GAME_MODE: PowerupToGameMode(); break;
					case SCREEN.STAGE_SELECT:
						VerifyLocationLockStates();
						FE.instance.EnableGlowCamera(true);
						PowerupToDestination();
						_camera3D.amplify.enabled = false;
						CameraMain.instance.amplify.enabled = false;
						break;
					case SCREEN.MAIN_MENU:
                        GameEngine.IsOnline = false;
						PowerupToMainMenu();
						break;
				}
				break;
			case SCREEN.SHOP:
				switch(nextScreen)
				{
					case SCREEN.MAIN_MENU: ShopToMain(); break;
					case SCREEN.SHOP_GOLD: Show_ShopGold(); break;
					case SCREEN.SHOP_PREMIUM: Show_ShopPremium(); break;
					case SCREEN.SHOP_FREEMIUM: Show_ShopFreemium(); break;
					case SCREEN.SHOP_DESTINATIONS: Show_ShopDestinations(); break;
				}
				break;
			case SCREEN.SHOP_FREEGOLD:
				switch(nextScreen)
				{
					case SCREEN.SHOP_GOLD:
						Show_ShopGold();
						Hide_ShopFreeGold();
						break;
				}
				break;
			case SCREEN.SHOP_GOLD:
				switch(nextScreen)
				{
					case SCREEN.SHOP:
						Hide_ShopGold();
						Show(_goShop);
						break;
					case SCREEN.SHOP_FREEGOLD:
						Hide_ShopGold();
						Show_ShopFreeGold();
						break;
				}
				break;
			case SCREEN.SHOP_DESTINATIONS:
				switch(nextScreen)
				{
					case SCREEN.SHOP: Hide_ShopDestinations(); break;
					case SCREEN.NOTENOUGHGOLD:
						Hide_ConfirmDestination();
						Show_NotEnoughGP(SCREEN.SHOP_DESTINATIONS);
						break;
				}
				break;
			case SCREEN.SHOP_PREMIUM:
				switch(nextScreen)
				{
					case SCREEN.SHOP: Hide_ShopPremium(); break;
				}
				break;
			case SCREEN.SHOP_FREEMIUM:
				switch(nextScreen)
				{
					case SCREEN.SHOP: Hide_ShopFreemium(); break;
				}
				break;
			// Leaving the globe always turns off the glow camera and the destination loop sound,
			// whatever the next screen is.
			case SCREEN.STAGE_SELECT:
				FE.instance.EnableGlowCamera(false);
				SFXManager.instance.StopDestinationLoop();
				switch(nextScreen)
				{
					case SCREEN.POWERUP_3SHOTS: DestinationToPowerup(); break;
					case SCREEN.POWERUP_ONESHOT: DestinationToPowerup(); break;
					case SCREEN.POWERUP_MOVING: DestinationToPowerup(); break;
					case SCREEN.POWERUP_PRO3PT: DestinationToPowerup(); break;
					case SCREEN.ONLINE_CONNECT: DestinationToOnline(); break;
					case SCREEN.MAIN_MENU: DestinationToMainMenu(); GameEngine.IsOnline = false; break;
					case SCREEN.NOTENOUGHGOLD:
						Hide_ConfirmDestination();
						Show_NotEnoughGP(SCREEN.STAGE_SELECT);
						break;
				}
				break;
			case SCREEN.ONLINE_CONNECT:
				switch(nextScreen)
				{
					case SCREEN.STAGE_SELECT:
						FE.instance.EnableGlowCamera(true);
						OnlineToDestination();
						_camera3D.amplify.enabled = false;
						break;
				}
				break;
			case SCREEN.NOTENOUGHGOLD:
				break;
			// From NONE, only a move to the main menu does anything.
			default:
				switch(nextScreen)
				{
					case SCREEN.MAIN_MENU: Show_MainMenu(); break;
				}
				break;
		}
		
		currentScreen = nextScreen;
	}
	
	#region Show/Hide Panels
	#region Customization
	/// <summary>
	/// With resetSelection true and not coming back from the edit panel, the character is reloaded,
	/// saved accessories are reselected and the player is turned to -180 degrees yaw.
	/// resetSelection also retargets the camera; false keeps the current view.
	/// </summary>
	void Show_Customization(bool resetSelection)
	{

		if(currentScreen != SCREEN.CUSTOMIZATION_EDIT && resetSelection) {
			_customizer.LoadCharacterResources(AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION);
			_customizer.SelectSaved();
			_customizer.localEulerAngles = new Vector3(_customizer.localEulerAngles.x, -180, _customizer.localEulerAngles.z);
		}

		if(resetSelection) {
			currentScreen = SCREEN.CUSTOMIZATION;
			_camera3D.TargetCustom();
		}
		
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_CUSTOMIZATION;
		Show_CustomizationList();
		Hide(_goMainMenu);
		Hide(_goRemoveAds);
		Show(_goCommonBack);
	}
	
	void Hide_Customization()
	{
		Hide_CustomizationNavigation();
		Hide_CustomizationList();
		_customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_MENU;
	}
	#endregion
	
	#region Customization Navigation
	/// <summary>
	/// The flip button appears only for accessory groups the customizer can mirror, and the side
	/// from the last flip is applied again.
	/// </summary>
	void Show_CustomizationNavigation(bool selectingAccessory)
	{
		if(selectingAccessory && _customizer.UseMirror()) {
			if(_customizer.selectedSide != _previousInputSide) {
				_customizer.SelectSide(_previousInputSide);
			}
				
			_customizationFlip.SetSide(_previousInputSide);
			Show(_goNavigationFlip);
		} else {
			Hide(_goNavigationFlip);
		}
		
		Show(_goNavigation);
	}

	void Hide_CustomizationNavigation()
	{
		Hide(_goNavigationFlip);
		Hide(_goNavigation);
	}
	#endregion

	#region Confirm Accessory
	/// <summary>
	/// Three layouts, chosen by the price's sign and the store ID. Price zero or more with a store
	/// ID offers currency and money; a negative price with a store ID offers money only; price zero
	/// or more without a store ID offers currency and a get-more button. A negative price without a
	/// store ID matches none, leaving the buttons as they were. Only accessories set the
	/// description.
	/// </summary>
	void Show_ConfirmAccessory(object data)
	{
		int price = 0;
		StoreKitAppSpecific.STORE_ITEM storeId = StoreKitAppSpecific.STORE_ITEM.None;
		if(data is BallXMLData) {
			BallXMLData ball = data as BallXMLData;
			price = ball.price;
			storeId = ball.storeID;
		} else if(data is AccessoryXMLData) {
			AccessoryXMLData acc = data as AccessoryXMLData;
			price = acc.price;
			storeId = acc.storeID;
			ConfirmAccessoryPurchaseDescription.text = acc.description;
		}

		if(price >= 0 && storeId != StoreKitAppSpecific.STORE_ITEM.None) {
			ConfirmAccessoryUseMoney.SetActive(true);
			ConfirmAccessoryUseCurrencyObject.SetActive(true);
			ConfirmAccessoryGetMoreGP.SetActive(false);
			ConfirmAccessoryPointCost.text = string.Format("{0:N0} {1}", price, HoopsFE.CURRENCY_TAG);
			RePositionGPInfo(ConfirmAccessoryGPIcon, ConfirmAccessoryPointCost, null);
		} else if(price < 0 && storeId != StoreKitAppSpecific.STORE_ITEM.None) {
			ConfirmAccessoryUseMoney.SetActive(true);
			ConfirmAccessoryUseCurrencyObject.SetActive(false);
			ConfirmAccessoryGetMoreGP.SetActive(false);
		} else if(price >= 0 && storeId == StoreKitAppSpecific.STORE_ITEM.None) {
			ConfirmAccessoryPointCost.text = string.Format("{0:N0} {1}", price, HoopsFE.CURRENCY_TAG);
			RePositionGPInfo(ConfirmAccessoryGPIcon, ConfirmAccessoryPointCost, null);
			ConfirmAccessoryUseMoney.SetActive(false);
			ConfirmAccessoryUseCurrencyObject.SetActive(true);
			ConfirmAccessoryGetMoreGP.SetActive(true);
		}
		
		ConfirmAccessoryHeaderUnlock.SetActive(false);
		PrepareConfirmAccessory();
		Show(_goAccessory);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		SetCloseDelegate("OnClick_CloseConfirmAccessory");
		Show(_goCommonOverlayBackingLong);

		NotEnoughGP_data = data;
	}
	
	void OnClick_CloseConfirmAccessory()
	{
		SfxReturn();
		Hide_ConfirmAccessory();
	}
	
	/// <summary>
	/// Sets the padlock and equipped label back to the selection's real lock state, then hides the
	/// overlay.
	/// </summary>
	void Hide_ConfirmAccessory()
	{
		if(_currentSelection.ToLower().Equals("basketball")) {
			Lock(_ballCustomizer.selectedBallLocked);
		} else {
			Lock(_customizer.selectedPieceLocked);
		}
		Hide(_goAccessory);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}
	
	/// <summary>
	/// Checks the balance before anything changes: with 300 currency and a 500 price, the
	/// not-enough overlay opens and nothing is spent. Otherwise the price is deducted, the piece is
	/// unlocked and saved as current, missions are told, data is saved and the display is
	/// refreshed.
	/// </summary>
	public void OnClick_ConfirmAccessoryUseCurrency()
    {
		int price = 0;
		if(_currentSelection.ToLower().Equals("basketball")) {
			price = _ballCustomizer.selectedBallPrice;
		} else {
			price = _customizer.selectedPiecePrice;
		}
		if(_saveLoadManager.currency < price) {
			SwitchPanel(SCREEN.NOTENOUGHGOLD);
			return;
		}
		
        SFXManager.instance.UseCurrency();
        SFXManager.instance.Unlock();
		
		_saveLoadManager.currency -= (int)price;
		
		string name = string.Empty;
		if(_currentSelection.ToLower().Equals("basketball")) {
			_ballCustomizer.UnlockSelectedBall();
			_ballCustomizer.SaveCurrent();
			name = _ballCustomizer.GetSelectedBallAccessoryName();
		} else {
			_customizer.UnlockSelectedAccessory();
			_customizer.SaveCurrent();
			name = _customizer.GetSelectedAccessoryName();
		}


		MissionEventDispatcher.instance.OnPurchaseAccessory(_gameObject, _currentSelection);
		
		_saveLoadManager.SaveData();
		UpdateGPDisplay();
		Hide_ConfirmAccessory();

		StartCoroutine(TrackEventShopPurchaseCurrency(name));
	}

	/// <summary>
	/// Analytics for currency purchases, with the same wait-then-send order as
	/// TrackEventShopRedeem.
	/// </summary>
	IEnumerator TrackEventShopPurchaseCurrency(string id)
	{
		Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, currentScreen.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.ID, id);
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAMES_PLAYED, _saveLoadManager.gamesPlayed.ToString());
		yield return StartCoroutine(GameEngine.instance.SetRetentionDaysDimension());
		Analytics.TrackEvent("Shop", "Purchase", "Currency", 0, true);
	}
	
	/// <summary>
	/// Buys the selection's store item if it has one; a selection without a store ID just closes
	/// the dialog.
	/// </summary>
	public void OnClick_ConfirmAccessoryYes()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			StoreKitAppSpecific.STORE_ITEM productID = StoreKitAppSpecific.STORE_ITEM.None;

			productID = _currentSelection.ToLower().Equals("basketball") ?
				_ballCustomizer.selectedBallData.storeID : _customizer.GetSelectedXMLAccessoryData().storeID;

			if(productID != StoreKitAppSpecific.STORE_ITEM.None){
				StoreKitAppSpecific.PurchaseContent(productID);
				ConfirmAccessoryUseMoney.SetActive(false);
				ConfirmAccessoryLoading.Show();
			} else {
				Hide_ConfirmAccessory();
			}
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	public void OnClick_ConfirmAccessoryMoreGP()
	{
        SfxSelect();
		SwitchPanel(SCREEN.NOTENOUGHGOLD);
	}
	
	public void OnClick_ConfirmAccessoryToShop()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP_GOLD);
	}
	#endregion
	
	#region Confirm Mode Purchase
	/// <summary>
	/// Uses the same balance check as accessories. A successful purchase unlocks the mode,
	/// revalidates the mode list and focuses the mode again.
	/// </summary>
	public void OnClick_ConfirmModePurchaseUseCurrency()
	{
		int price = LevelData.instance.GetGameModePriceFromEnum(_selectedMode);
		if(_saveLoadManager.currency < price) {
			SwitchPanel(SCREEN.NOTENOUGHGOLD);
			return;
		}
		
		string mode = _selectedMode.ToString();
		
        SFXManager.instance.UseCurrency();
        SFXManager.instance.Unlock();
		
		_saveLoadManager.currency -= price;
		_saveLoadManager.UnlockGameMode(mode);
		MissionEventDispatcher.instance.OnPurchaseGameMode(_gameObject, mode);
		_saveLoadManager.SaveData();
		Hide_ConfirmModePurchase();
		ValidateModes();
		UpdateGPDisplay();
		GameMode_TargetMode();
	}
	
	public void OnClick_ConfirmModePurchaseUseMoney()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			LevelData.GameModeData data = LevelData.instance.GetGameModeDataFromEnum(_selectedMode);
			if(data.storeID != StoreKitAppSpecific.STORE_ITEM.None){
				StoreKitAppSpecific.PurchaseContent(data.storeID);
				ConfirmModePurchaseLoading.Show();
				ConfirmModePurchaseUseMoney.SetActive(false);
			} else {
				Hide_ConfirmModePurchase();
			}
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
	public void OnClick_ConfirmModeToShop()
	{
        SfxSelect();
		SwitchPanel(SCREEN.SHOP_GOLD);
	}
	#endregion
	
	#region Confirm Destination
	void Show_ConfirmLevelPurchase(LoadManager.ENVIRONMENT environment)
	{
		_selectedEnvironment = environment;
		Show_ConfirmDestination(_selectedEnvironment);
	}
	
	/// <summary>
	/// Refreshes the view that opened the dialog: the shop padlocks on SHOP_DESTINATIONS, or the
	/// thumbnail lock and go button on STAGE_SELECT.
	/// </summary>
	public void Hide_ConfirmLevelPurchase()
	{
		Hide_ConfirmDestination();
		switch (currentScreen)
		{
			case SCREEN.SHOP_DESTINATIONS:
                Shop_Destinations_USA_WestCoast_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.USA_WESTCOAST.ToString()) && !GameTuningCommon.instance.unlockAll);
                Shop_Destinations_SE_Asia_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.SE_ASIA.ToString()) && !GameTuningCommon.instance.unlockAll);
                Shop_Destinations_Europe_Netherlands_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS.ToString()) && !GameTuningCommon.instance.unlockAll);
				break;
			case SCREEN.STAGE_SELECT:
				bool unlocked = _saveLoadManager.UnlockedLevel(LoadManager.instance.myEnvironment.ToString()) && !GameTuningCommon.instance.unlockAll;
				DestinationThumbnailLockBacking.SetActive(!unlocked);
				DestinationThumbnailLockIcon.SetActive(!unlocked);
				if(unlocked) {
					Show(_goDestinationGo);
				} else {
					Hide(_goDestinationGo);
				}
				break;
		}
	}
	
	/// <summary>
	/// Follows the same pattern as the other currency purchases. After unlocking, the globe pin,
	/// shop price labels and padlocks all update before the dialog closes.
	/// </summary>
	public void OnClick_ConfirmDestinationUnlockUseCurrency()
	{
		int price = LevelData.instance.GetEnvironmentPriceFromEnum(_selectedEnvironment);
		if(_saveLoadManager.currency < price) {
            SwitchPanel(SCREEN.NOTENOUGHGOLD);
            return;
        }
		
		string level = _selectedEnvironment.ToString();
		
        SFXManager.instance.UseCurrency();
        SFXManager.instance.Unlock();
		
		_saveLoadManager.currency -= price;
		_saveLoadManager.UnlockLevel(level);
		
		UpdateUnlockedDestination(_selectedEnvironment);
		UpdateShopDestinationPriceLabels();
		
		MissionEventDispatcher.instance.OnPurchaseLevel(_gameObject, level);
		
		_saveLoadManager.SaveData();
		Hide_ConfirmLevelPurchase();
		UpdateEnvironmentLockIcons();
		UpdateGPDisplay();

		StartCoroutine(TrackEventShopPurchaseCurrency(_selectedEnvironment.ToString()));
	}
	
	public void OnClick_ConfirmDestinationUnlockYes()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			LevelData.EnvironmentData data = LevelData.instance.GetEnvironmentDataFromEnum(_selectedEnvironment);
			if(data.storeID != StoreKitAppSpecific.STORE_ITEM.None){
				StoreKitAppSpecific.PurchaseContent(data.storeID);
				ConfirmDestination_Loading.Show();
				ConfirmDestination_Cost.enabled = false;
				ConfirmDestination_UseMoney.SetActive(false);
				ConfirmDestination_UseCurrency.SetActive(false);
	
				StartCoroutine(StoreKitAppSpecific.instance.DebugRegisterPurchase(data.storeID));
			} else {
				Hide_ConfirmLevelPurchase();
			}
		} else {
			_lblServerMessageHeader.text = NOT_CONNECTED_TITLE;
			_lblServerMessageDetails.text = NOT_CONNECTED_DESC;
			Show(_goServerMessageWindow);
		}
	}
	
    /// <summary>
    /// Updates only the globe pin; an environment outside the four is ignored.
    /// </summary>
    public void UpdateUnlockedDestination(LoadManager.ENVIRONMENT environment)
    {
        switch (environment)
        {
            case LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS: locatorNetherlands.Unlocked(); break;
            case LoadManager.ENVIRONMENT.PRACTICE_COURT: locatorPracticeCourt.Unlocked(); break;
            case LoadManager.ENVIRONMENT.SE_ASIA: locatorSEAsia.Unlocked(); break;
            case LoadManager.ENVIRONMENT.USA_WESTCOAST: locatorUSA.Unlocked(); break;
        }
    }

	public void UpdateGPDisplay()
	{
		UpdateGPDisplay(_saveLoadManager.currency);
	}
	
	/// <summary>
	/// Lays out the label and icon centred on zero. For example, with a label width of 100, GPWidth
	/// is 100 + 50 + 20 = 170; the icon goes to x -85, the label to -85 + 50 + 10 = -25, and the
	/// backing becomes 80 + 170 = 250 wide.
	/// </summary>
	public void UpdateGPDisplay(long amount)
	{
		string gpString = string.Format("{0:N0} {1}", amount, HoopsFE.CURRENCY_TAG);
		GP_Display.text = gpString;
		GPWidth = GP_Display.width + IconWidth + 2.0f * Spacing;
		GP_Display_Icon.localPosition = new Vector3(-GPWidth/2.0f, GP_Display_Icon.localPosition.y, GP_Display_Icon.localPosition.z);
		GP_Display.cachedTransform.localPosition = new Vector3(GP_Display_Icon.localPosition.x + IconWidth + Spacing, GP_Display.cachedTransform.localPosition.y, GP_Display.cachedTransform.localPosition.z);
		GP_Display_Backing.width = 80 + (int)GPWidth;
	}
    #endregion

	#region Play Online
	#endregion
	
	#region Treehouse Events
	public void OnClick_FreeGoldWaves()
	{
		SfxSelect();
		GameEngine.instance.FacebookVisitWavesFanpage();
	}
	
	public void OnClick_FreeGoldBHB()
	{
		SfxSelect();
		GameEngine.instance.FacebookVisitBHBFanpage();
	}
	
	public void OnClick_FreeGoldBHAE()
	{
		SfxSelect();
		GameEngine.instance.FacebookVisitBHAEFanpage();
	}
	
	public void OnClick_FreeGoldDalremex()
	{
		SfxSelect();
		GameEngine.instance.FacebookVisitDalremexFanpage();
	}
	
	/// <summary>
	/// Marks TWITTER_FOLLOW as the pending reward before opening the follow flow.
	/// </summary>
	public void OnClick_FreeGoldTwitterFollow()
	{
		SfxSelect();

		GameEngine.instance.currentReward = GameEngine.SOCIAL_REWARDS.TWITTER_FOLLOW;
		Twitter.FollowTwitter();
	}
	#endregion
	
	#region Free Gold
	/// <summary>
	/// Rewards at once when a session is already open; otherwise opens the login window with
	/// FACEBOOK_LOGIN as the pending reward.
	/// </summary>
	public void OnClick_FreeGoldFacebookConnect()
	{
		GameEngine.instance.currentReward = GameEngine.SOCIAL_REWARDS.FACEBOOK_LOGIN;
		SfxSelect();
		
		if(Facebook.IsSessionOpen()) {
			GameEngine.instance.FacebookLoginReward();
		} else {
			Facebook.ShowWindow();
		}
	}
	#endregion
	
	#region Incentiveized Ads
	/// <summary>
	/// Shows a rewarded video only when one is available; otherwise shows the try-later message.
	/// </summary>
	public void OnClick_GetFreeGold()
	{
		SFXManager.instance.Select();
		
		if(UIAdInterstitial.instance.CanShowIncentivizedVideo()) {
			Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, currentScreen.ToString());
			Analytics.TrackEvent("Incentivized Ads", "Click", "Free Gold", 0, true);
			UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.Shop);
		} else {
			UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
		}
	}
	
	/// <summary>
	/// Tags the click with the selection's ID, adding a "ball" prefix for balls.
	/// </summary>
	public void OnClick_ConfirmAccessory_GetFreeGold()
	{
		SFXManager.instance.Select();
		
		if(UIAdInterstitial.instance.CanShowIncentivizedVideo()) {
			string name = string.Empty;
			if(_currentSelection.ToLower().Equals("basketball")) {
				object ball = _ballCustomizer.selectedBallData;
				name = "ball"+(ball as BallXMLData).id;
			} else {
				object acc = _customizer.GetSelectedXMLAccessoryData();
				name = (acc as AccessoryXMLData).id;
			}
			
			Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, currentScreen.ToString());
			Analytics.SetCustomDimension(Analytics.DIMENSION.ID, name);
			Analytics.TrackEvent("Incentivized Ads", "Click", "Free Gold", 0, true);
			UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.MiscOverlays);
		} else {
			UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
		}
	}
	
	public void OnClick_ConfirmMode_GetFreeGold()
	{
		SFXManager.instance.Select();
		
		if(UIAdInterstitial.instance.CanShowIncentivizedVideo()) {
			Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, currentScreen.ToString());
			Analytics.SetCustomDimension(Analytics.DIMENSION.ID, _selectedMode.ToString());
			Analytics.TrackEvent("Incentivized Ads", "Click", "Free Gold", 0, true);
			UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.MiscOverlays);
		} else {
			UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
		}
	}

	/// <summary>
	/// Takes the analytics ID from the screen that opened the overlay: the mode name, the item name
	/// or the environment.
	/// </summary>
	public void OnClick_NotEnoughGP_GetFreeGold()
	{
		SFXManager.instance.Select();
		
		if(UIAdInterstitial.instance.CanShowIncentivizedVideo()) {
			string id = string.Empty;
			if(NotEnoughGP_prevScreen == SCREEN.GAME_MODE) {
				id = _selectedMode.ToString();
			} else if(NotEnoughGP_prevScreen == SCREEN.CUSTOMIZATION_ACCESSORY) {
				if(_currentSelection.ToLower().Equals("basketball")) {
					id = _ballCustomizer.GetSelectedBallAccessoryName();
				} else {
					id = _customizer.GetSelectedAccessoryName();
				}
			} else if(NotEnoughGP_prevScreen == SCREEN.SHOP_DESTINATIONS || NotEnoughGP_prevScreen == SCREEN.STAGE_SELECT) {
				id = _selectedEnvironment.ToString();
			}

			Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, NotEnoughGP_prevScreen.ToString());
			Analytics.SetCustomDimension(Analytics.DIMENSION.ID, id);
			Analytics.TrackEvent("Incentivized Ads", "Click", "Not Enough GP", 0, true);
			UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.MiscOverlays);
		} else {
			UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
		}
	}
	#endregion
	
	#region Not Enough GP
	/// <summary>
	/// Goes to the gold shop without SwitchPanel, undoing what each originating screen showed.
	/// currentScreen is set directly to SHOP_GOLD, and Hide_NotEnoughGP_Shop(true) leaves it there.
	/// </summary>
	public void OnClick_NotEnoughGP_BuyGold()
	{
		SfxSelect();
		currentScreen = SCREEN.SHOP_GOLD;
		
		switch(NotEnoughGP_prevScreen)
		{
			case SCREEN.CUSTOMIZATION_ACCESSORY:
				Show_ShopGold();
				Deactive_CustomizationButtons();
				Hide_NotEnoughGP_Shop(true);
				Hide_Customization();
				Hide_ConfirmAccessory();
				_camera3D.TargetShop();
				_ballCustomizer.HandleLockedSelection(true);
	            _customizer.animState = AccessoryCustomizer.ANIM_STATE.IDLE_MENU;
	            _customizer.ApplyChanges(null, true);
				break;
			case SCREEN.GAME_MODE:
				Hide(_goGameMode);
				Hide(_goGameModeScroll);
				Hide(_goGameModeScrollCollider);
				Show_ShopGold();
				Hide_NotEnoughGP_Shop(true);
				_camera3D.TargetShop();
				break;
			case SCREEN.STAGE_SELECT:
				Show_ShopGold();
				Hide(_goDestination);
				FE.instance.EnableGlowCamera(false);
				Hide_NotEnoughGP_Shop(true);
				_camera3D.TargetShop();
				break;
			case SCREEN.SHOP_DESTINATIONS:
				Show_ShopGold();
				Hide_ShopDestinations();
				Hide(_goShop);
				Hide_NotEnoughGP_Shop(true);
				break;
		}
	}
	
	/// <summary>
	/// Records the screen to come back to. When SwitchPanel is the caller, it then overwrites
	/// currentScreen with NOTENOUGHGOLD. The incentivized variant is used when its PlayerPrefs flag
	/// is 1.
	/// </summary>
	void Show_NotEnoughGP(SCREEN prevScreen)
	{
		SFXManager.instance.Locked();
		
		NotEnoughGP_prevScreen = prevScreen;
		currentScreen = prevScreen;
		
		if(PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != 1) {
			Show(_goNotEnoughGP);
			Show(_goCommonOverlayBackingShort);
		} else {
			Show(_goNotEnoughGPIncentivized);
			Show(_goCommonOverlayBackingLong);
		}
		
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		SetCloseDelegate("OnClick_CloseNotEnoughGP");
		Hide(_goCommonBack);
	}
	
	/// <summary>
	/// With gotoShop false, the saved screen is restored; with true, currentScreen is left to the
	/// caller.
	/// </summary>
	void Hide_NotEnoughGP_Shop(bool gotoShop)
	{
		if(PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != 1) {
			Hide(_goNotEnoughGP);
			Hide(_goCommonOverlayBackingShort);
		} else {
			Hide(_goNotEnoughGPIncentivized);
			Hide(_goCommonOverlayBackingLong);
		}

		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Show(_goCommonBack);
		
		if(!gotoShop) {
			currentScreen = NotEnoughGP_prevScreen;
		}
	}
	
	void OnClick_CloseNotEnoughGP()
	{
		SfxReturn();
		Hide_NotEnoughGP();
	}

	/// <summary>
	/// Reopens the confirm dialog that led here, using the saved data. From SHOP_DESTINATIONS, only
	/// the screen is restored.
	/// </summary>
	void Hide_NotEnoughGP()
	{
		if(PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != 1) {
			Hide(_goNotEnoughGP);
			Hide(_goCommonOverlayBackingShort);
		} else {
			Hide(_goNotEnoughGPIncentivized);
			Hide(_goCommonOverlayBackingLong);
		}
		
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Show(_goCommonBack);
		
		currentScreen = NotEnoughGP_prevScreen;
		
		switch(NotEnoughGP_prevScreen)
		{
			case SCREEN.CUSTOMIZATION_ACCESSORY:
				Show_ConfirmAccessory(NotEnoughGP_data);
				currentScreen = SCREEN.CUSTOMIZATION_ACCESSORY;
				break;
			case SCREEN.GAME_MODE:
				Show_ConfirmModePurchase(NotEnoughGP_data as LevelData.GameModeData);
				currentScreen = SCREEN.GAME_MODE;
				break;
			case SCREEN.STAGE_SELECT:
				Show_ConfirmDestination(_selectedEnvironment);
				currentScreen = SCREEN.STAGE_SELECT;
				_camera3D.amplify.enabled = false;
				FE.instance.EnableGlowCamera(true);
				break;
		}
	}
	#endregion
	#endregion
	
	#region FE INPUT
	/// <summary>
	/// Press message for this object, with isDown true on press and false on release. On the globe
	/// a press starts dragging, on the main menu the rotation input follows the press, and on every
	/// customization screen both rotate controls do.
	/// </summary>
	private void OnPress(bool isDown)
	{
		switch(currentScreen)
		{
			case SCREEN.STAGE_SELECT: if(isDown) OnPress_DestinationControl(); break;
			case SCREEN.MAIN_MENU: _customizer.playerRotateControl.enableInput = isDown; break;
			case SCREEN.CUSTOMIZATION:
			case SCREEN.CUSTOMIZATION_EDIT:
			case SCREEN.CUSTOMIZATION_EDIT_SHOOTING:
			case SCREEN.CUSTOMIZATION_EDIT_NAME:
			case SCREEN.CUSTOMIZATION_EDIT_NUMBER:
			case SCREEN.CUSTOMIZATION_EDIT_TEAM:
			case SCREEN.CUSTOMIZATION_ACCESSORY:
				_customizer.accessoryGeoRotateControl.enableInput = isDown;
				_customizer.baseGeoRotateControl.enableInput = isDown;
				break;
		}
	}
	#endregion
	
	#region TUTORIAL
	/// <summary>
	/// Mission and achievement tracking are switched off before the tutorial starts, and the menu
	/// is shown in tutorial mode.
	/// </summary>
	public void OnClick_ConfirmTutorialStart()
	{
		SfxSelect();
		// Disable misson/achivement tracking
		MissionManager.instance.EnableMissions(false);
		AchievementManager.instance.EnableAchievements(false);
		
		Hide_ConfirmTutorial();
		Hide(_goMainMenu);
		Hide(_goRemoveAds);
		
		_camera3D.TargetGameMode();
		LoadManager.instance.myGameMode = LoadManager.GAME_MODE.TUTORIAL;
		instance.Show_MainMenu();
		TutorialFE.instance.Show_Tutorial();
		_goRemoveAds.SetActive(false);
	}
	
	/// <summary>
	/// Marks the tutorial as answered, so YieldStart skips the offer on later starts.
	/// </summary>
	public void OnClick_ConfirmTutorialSkip()
	{
		SfxReturn();
		PlayerPrefs.SetInt("ShowTutorial", 1);
		
		Hide_ConfirmTutorial();
	}
	#endregion
	#endregion

	#region Start Game Button for ListView
	/// <summary>
	/// Maps the focused mode widget to its GAME_MODE; a locked mode stops here. The panel hides
	/// 0.05 s after the scroll list, and currentScreen is set to POWERUPS without SwitchPanel.
	/// </summary>
	public void OnClick_GameModeContinue()
	{
        if(targetGameMode.Locked) return;

		if(targetGameMode == QuickShot) _selectedMode = LoadManager.GAME_MODE.ONE_SHOT;
		else if(targetGameMode == FocusShot) _selectedMode = LoadManager.GAME_MODE.THREE_SHOTS;
		else if(targetGameMode == MovingHoop) _selectedMode = LoadManager.GAME_MODE.MOVING_BASKETS;
		else if(targetGameMode == ProMode_3pt) _selectedMode = LoadManager.GAME_MODE.THREE_POINT;
		
        _camera3D.TargetPowerups();
		Hide(_goGameModeScroll);
        BehaviourUtilities.BehaviourDelayedCall(0.05f, () => { Hide(_goGameMode); });
        
		currentScreen = SCREEN.POWERUPS;
        SfxSelect();
		
		UIPowerup.instance.ShowPowerupScreen(true, true, false);
	}
	#endregion

	#region network delegates
	/// <summary>
	/// Fades the play-online button to full alpha when connecting is possible and to 0.3 when it is
	/// not.
	/// </summary>
	private void HandleOnNetworkConnectablilityChangedEvent(bool showOnlineButton)
	{
		if (showOnlineButton) {
			isOnline = true;
			HoopsUI.TweenAlphaChildren(_tPlayOnline, 0, 1, true);
		}
		else {
			isOnline = false;
			HoopsUI.TweenAlphaChildren(_tPlayOnline, 0, 0.3f, true);
		}


	}
	#endregion
	
	/// <summary>
	/// Continues the first-run chain from YieldStart: the tutorial offer follows unless it was
	/// already answered.
	/// </summary>
	public void OnClick_ConfirmPrivacyPolicyAgree()
	{
		SfxSelect();
		Hide_ConfirmPrivacyPolicy();
		PlayerPrefs.SetInt("ConfirmedPrivacyPolicy", 1);
		if(!PlayerPrefs.HasKey("ShowTutorial")) {
			Show_ConfirmTutorial();
		} else {
			Show_MainMenu();
		}
	}
	
	public void OnClick_ReplayTutorial()
	{
		SfxSelect();
		Hide_Options();
		
		Show_ConfirmTutorial();
	}
	
	public void OnClick_ShowExternalPrivacyPolicy()
	{
		SfxSelect();
		Application.OpenURL("http://www.cyviza.com/privacy/");
	}
	
	public void OnClick_ShowExternalTOS()
	{
		SfxSelect();
		Application.OpenURL("http://www.cyviza.com/EULA/");
	}
	
	/// <summary>
	/// Opening the store page unlocks the items tied to this link and records the social reward. If
	/// the other link's reward is already recorded, the combined reward is unlocked as well.
	/// </summary>
	public void OnClick_Accessory_BHB()
	{
		SfxSelect();
		if(Amazon.IsAmazon()) {
			Application.OpenURL("amzn://apps/android?p=com.CyviZaertainment.BallHop");
		} else {
			Application.OpenURL("market://details?id=com.CyviZaertainment.BallHop&referrer=utm_source%3DAll-Star%2520Basketball%26utm_medium%3DGear%26utm_content%3DAd%2520Style%2520%25231%26utm_campaign%3DCross-Promo");
		}
		
		UnlockLinkRewards(StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHB);
		_saveLoadManager.UnlockSocialReward(GameEngine.SOCIAL_REWARDS.BALL_HOP_BOWLING_PLAYED);
		if(_saveLoadManager.IsSocialRewardUnlocked(GameEngine.SOCIAL_REWARDS.BALL_HOP_BOWLING_ANNIVERSARY_PLAYED)) {
			_saveLoadManager.UnlockSocialReward(GameEngine.SOCIAL_REWARDS.BALL_HOP_BOWLING_ALL_PLAYED);
			UnlockLinkRewards(StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHB_ALL);
		}
		StartCoroutine(TrackEventShopRedeem("Download", "Ball-Hop Bowling"));
	}
	
	/// <summary>
	/// Mirrors OnClick_Accessory_BHB for the second link, with the same combined-reward check.
	/// </summary>
	public void OnClick_Accessory_BHBAE()
	{
        SfxSelect();
		if(Amazon.IsAmazon()) {
		} else {
			Application.OpenURL("market://details?id=com.CyviZaertainment.BallHopAE&referrer=utm_source%3DAll-Star%2520Basketball%26utm_medium%3DGear%26utm_content%3DAd%2520Style%2520%25231%26utm_campaign%3DCross-Promo");
		}

		UnlockLinkRewards(StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHBAE);
		_saveLoadManager.UnlockSocialReward(GameEngine.SOCIAL_REWARDS.BALL_HOP_BOWLING_ANNIVERSARY_PLAYED);
		if(_saveLoadManager.IsSocialRewardUnlocked(GameEngine.SOCIAL_REWARDS.BALL_HOP_BOWLING_PLAYED)) {
			_saveLoadManager.UnlockSocialReward(GameEngine.SOCIAL_REWARDS.BALL_HOP_BOWLING_ALL_PLAYED);
			UnlockLinkRewards(StoreKitAppSpecific.REQUIREMENT_ENUM.LINK_REDIRECT_BHB_ALL);
		}
		StartCoroutine(TrackEventShopRedeem("Download", "Ball-Hop Anniversary"));
	}
	
	/// <summary>
	/// Unlocks both the balls and the accessories tied to the requirement, then refreshes the
	/// padlock for the current selection.
	/// </summary>
	private void UnlockLinkRewards(StoreKitAppSpecific.REQUIREMENT_ENUM linkRequirement)
	{
		BallCustomizer.instance.UnlockBallForPurchaseEnum(linkRequirement);
		AccessoryCustomizer.instance.UnlockAccessoryForPurchaseEnum(linkRequirement);
		UpdateLockIcon();
	}
	
	public void OnClick_RemoveAds()
	{
        SfxSelect();
        Show_PremiumUpgrade();
	}

	public void OnClick_AppleGameCenter()
	{
		SfxSelect();
		GameCenter.ShowWindow(false);
	}

	public void OnClick_GoogleGames()
	{
		SfxSelect();
		if(GooglePlay.IsSignedIn()) {
			GooglePlay.ShowLoggedInWindow();
		} else {
			GooglePlay.ShowLoggedOutWindow();
		}
	}
	
	public void OnClick_AmazonGameCenter()
	{
		SfxSelect();
		GameEngine.instance.AmazonGameCircleShowLoggedInWindow();
	}
}
