/*
 * Connects this game to one online opponent, either through the Unity master server, a PHP master
 * server reached over HTTP, or Photon, while a coroutine keeps pinging to decide whether online
 * play is available. Init resets the server index, and UseNextServer either starts Photon or asks
 * for a host list. The list is then scanned for an open host, and the client connects to one or,
 * after the retries run out, starts its own one-slot server. Unity network callbacks update the
 * shared static state, and that state is reported through initCode, the static events and
 * _networkStatusString. On the host, counters collected from RPC callbacks decide when every
 * player has loaded or finished a game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*============================================================================
    Manages connections between parties online. Can also act as a client.
    It should exist in the game session and persist.
    
    ENABLE_ONLINE: Set to false to disable online features.
============================================================================*/
public class NetworkManager : MonoBehaviour {
    /// <summary>
    /// When true, USING_PHOTON reports Photon for any valid server index, whatever that entry's
    /// configured type.
    /// </summary>
    public static bool TEST_PHOTON = false;

    // Toggle to disable/enable online settings
    public static bool ONLINE_SETTINGS_ENABLED = false;
    /// <summary>
    /// Written only through the ENABLE_ONLINE setter, so that the connectability event fires when
    /// it changes.
    /// </summary>
    private static bool CONNECTION_AVAILABLE = false;

    // Used for updating the status lable on the main screen
    private static string _networkStatusString = null;

    /// <summary>
    /// Set in Awake and cleared in Destroy; the static helpers reach coroutines and the host list
    /// through it.
    /// </summary>
    private static NetworkManager     _instance                    = null;
    /// <summary>
    /// Changed only through the initCode property, which raises OnNetworkInitializedEvent on each
    /// new value.
    /// </summary>
    private static InitCode           _initCode                    = InitCode.Code_Initializing;
    /// <summary>
    /// Read on every pass of VerifyOnlineLoop, so clearing it ends the ping loop after its current
    /// wait.
    /// </summary>
    private static bool               _CHECK_ONLINE_CONNECTABILITY = true;
    /// <summary>
    /// Filled either from MasterServer.PollHostList or from the PHP query. ValidateHostList
    /// connects to the first entry with a free slot.
    /// </summary>
    private static List<HostData>     _hostList                    = null;
    /// <summary>
    /// Reset to 3 by UseNextServer and decremented by each ValidateHostList pass that finds no open
    /// host. At zero, this client becomes the server.
    /// </summary>
    private static int                _retryCount                  = 3;
    /// <summary>
    /// Counted on the host by OnPlayerLoadedIntoGame and compared with CONNECTIONS.
    /// </summary>
    private static int                _playersLoadedIntoGame       = 0;
    private static int                _playersFinishedGame         = 0;
    private static int                _defaultPort                 = 7665;         // Default: 25000
    private static float              _retryDelay                  = 0.1f;         // seconds
    /// <summary>
    /// Sent as the game type in master server queries and registrations, so only hosts built with
    /// the same APP_VERSION are listed.
    /// </summary>
    private static string             _gameHostString              = string.Format("ASB Online v{0}", GameEngine.APP_VERSION);   // for verifying game version
    private static string             _gameType                    = "Online Vs";
    /// <summary>
    /// Guards against a second VerifyOnlineLoop running at the same time.
    /// </summary>
    private static bool               RUNNING_ONLINE_VERIFY        = false;
    /// <summary>
    /// Indexed by CURRENT_SERVER_INDEX; most server-type checks here index it directly, so it must
    /// be filled and an index chosen before they run.
    /// </summary>
    public  static OnlineServerSettings[] SERVER_SETTINGS          = null;
    public  static bool SERVER_DISCONNECTING                       = false;
    /// <summary>
    /// Stays at -1 until UseNextServer runs. Init resets it to -1 so that the next step lands on
    /// entry 0.
    /// </summary>
    public  static int CURRENT_SERVER_INDEX                        = -1;
    /// <summary>
    /// Base URL with the script names appended by the PHP coroutines. UseNextServer overwrites it
    /// with the selected server's masterServerIP.
    /// </summary>
    public  static string _phpMasterServerURL                      = "masterserver.example/PHPMasterServer";   // Master server path
    /// <summary>
    /// Token returned by RegisterHost.php. The update, player-count and unregister requests
    /// identify this host with it.
    /// </summary>
    private static string _serverID                                = string.Empty;
    private static float _delayBetweenPHPUpdates                   = 30.0f;     
    private static string _phpURLUpdateString                      = string.Empty;  
    /// <summary>
    /// Set when a pause forces a disconnect, so that only one forced disconnect happens until a new
    /// server start or join clears it.
    /// </summary>
    private static bool forceDisconnect                            = false;
    
    /// <summary>
    /// Callback types for the static events below.
    /// </summary>
    public delegate void InitCodeDelegate(InitCode code);
    public delegate void NetworkPlayerDelegate(NetworkPlayer networkPlayer);
    public delegate void BoolDelegate(bool isSet);
    public delegate void DisconnectCodeDelegate(DisconnectCode code);
    public delegate void GenericDelegate();

    /// <summary>
    /// Progress and error codes reported to Init callbacks through OnNetworkInitializedEvent.
    /// </summary>
    public enum InitCode {
        Code_Initializing = 0,
        Code_ServerStarted = 1,
        Code_ServerJoined = 2,
        Code_HostListReceived = 3,
        Code_ErrorMasterServer = 4,
        Code_ErrorServerInit = 5,
        Code_ErrorClientFailConnect = 6,
        Code_RegisteredWithMasterServer = 7
    };

    /// <summary>
    /// Chosen by OnDisconnectedFromServer and OnPlayerDisconnected, then passed to
    /// OnDisconnectedEvent.
    /// </summary>
    public enum DisconnectCode {
        Code_ServerDisconnected = 0,
        Code_ClientDisconnected = 1,
        Code_ServerLostConnection = 2,
        Code_ClientLostConnection = 3
    }

    /// <summary>
    /// Selects which master server path RequestHostList, Disconnect and the Unity callbacks use.
    /// </summary>
    public enum ServerType {
        Server_Unity = 0,
        Server_PHP = 1,
        Server_Photon = 2
    }

    /// <summary>
    /// Private, so it can be subscribed only through Init. It is cleared once a server starts or a
    /// join succeeds.
    /// </summary>
    private static event InitCodeDelegate OnNetworkInitializedEvent;
    public    static event NetworkPlayerDelegate OnPlayerConnectedEvent;
    public    static event BoolDelegate OnNetworkConnectablilityChangedEvent;
    public    static event DisconnectCodeDelegate OnDisconnectedEvent;

    // returns true if online code is enabled globally and connection is available
    public static bool ENABLE_ONLINE {
        // Online is usable only when both the settings toggle and the ping result allow it. The
        // setter changes only the ping half and notifies only on a real change.
        get { return ONLINE_SETTINGS_ENABLED && CONNECTION_AVAILABLE; }
        set {
            if (CONNECTION_AVAILABLE != value) {
                CONNECTION_AVAILABLE = value;
                if (OnNetworkConnectablilityChangedEvent != null) {
                    OnNetworkConnectablilityChangedEvent(CONNECTION_AVAILABLE);
                }
            }
        }
    }

    public static ServerType SERVER_TYPE {
        // Valid only after UseNextServer has chosen an index; at -1 the array index is out of
        // range.
        get { return SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType; }
    }

    /// <summary>
    /// Setting this to true starts the ping loop; the loop's own guard stops a second copy from
    /// running.
    /// </summary>
    public static bool CHECK_ONLINE_CONNECTABILITY {
        get { return _CHECK_ONLINE_CONNECTABILITY; }
        set {
            _CHECK_ONLINE_CONNECTABILITY = value;
            if (_CHECK_ONLINE_CONNECTABILITY) {
                instance.VerifyOnline();
            }
        }
    }

    public static bool USING_PHOTON {
        // Bounds-checked, so before any server is chosen (index -1) this is false even with
        // TEST_PHOTON set.
        get { return CURRENT_SERVER_INDEX >= 0 && CURRENT_SERVER_INDEX < SERVER_SETTINGS.Length && 
            (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_Photon || TEST_PHOTON); }
    }

    public static int CONNECTIONS {
        get {
            // Unity's Network.connections leaves out the local player, so 1 is added. A host with
            // one client gives 1 + 1 = 2, which matches Photon's playerList count.
            int numConnections = USING_PHOTON ? PhotonNetwork.playerList.Length : Network.connections.Length + 1;
            return numConnections;
        }
    }

    public static bool IS_SERVER {
        get { 
            // True for a Unity server or for the original Photon room host.
            return Network.isServer || PhotonNetworkManager.instance.isOriginalHost; 
        }
    }

    public static NetworkManager instance {
        get { return _instance; }
    }

    public static InitCode initCode {
        get { return _initCode; }
        private set {
            // Subscribers hear only changes; setting the same code twice raises nothing.
            if (_initCode != value) {
                _initCode = value;
                if (OnNetworkInitializedEvent != null) {
                    OnNetworkInitializedEvent(_initCode);
                }
            }
        }
    }

    private void Awake() {
        // Keeps a single instance reachable through the statics and survives scene loads.
        _instance = this;
        _hostList = new List<HostData>();

        DontDestroyOnLoad(this.gameObject);
    }

    private void VerifyOnline() {
        StartCoroutine(VerifyOnlineLoop());
    }

    // Verify functionality using external URL
    // second successDelay: wait time between success checks
    // second failDelay: wait time between failed checks
    // second maxTime: max time to allow the ping to sit (and fail) before moving on
    // int tries: number of fails before bailing out
    private IEnumerator VerifyOnlineLoop(float succeedDelay = 10.0f, float failDelay = 1.0f, float maxTime = 5.0f, int tries = 3) {
        // Each pass pings for up to maxTime seconds. A success sets ENABLE_ONLINE true and waits
        // succeedDelay. A failure waits the current delay, and only after `tries` failures in a
        // row is ENABLE_ONLINE set false. With the defaults, three 5-second timeouts plus the
        // waits between them pass before online is switched off.
        if (RUNNING_ONLINE_VERIFY) {
            yield break;
        }
        int numTries = 0;
        float timeTaken = 0.0f;
        float delay = failDelay;
        bool checkSucceed = false;

        while (_CHECK_ONLINE_CONNECTABILITY) {
            RUNNING_ONLINE_VERIFY = true;
            timeTaken = 0.0f;
            Ping testPing = new Ping("173.194.33.160");
            // Ping is polled once per frame and deltaTime is summed, so the timeout is measured in
            // game time.
            while (!testPing.isDone) {
                timeTaken += Time.deltaTime;
                if (timeTaken > maxTime) {
                    checkSucceed |= false;
                    delay = failDelay;
                    break;
                }
                yield return null;
            }
            // A ping that finished within maxTime counts as a success; a timeout leaves timeTaken
            // above maxTime.
            checkSucceed |= timeTaken <= maxTime;

            // The counter is reset after reporting failure, so checking goes on and can switch
            // online back on later.
            if (++numTries >= tries && !checkSucceed) {
                ENABLE_ONLINE = checkSucceed; // sometimes not online, check again
                numTries = 0;
            } else if (checkSucceed) {
                ENABLE_ONLINE = checkSucceed;
                numTries = 0;
                delay = succeedDelay;
                checkSucceed = false;
            }
            yield return new WaitForSeconds(delay);
        }
        RUNNING_ONLINE_VERIFY = false;
    }

    public static void UseNextServer() {
        // Steps to the next entry and wraps to 0 after the last. With two servers the index goes
        // -1, 0, 1, 0.
        CURRENT_SERVER_INDEX = (CURRENT_SERVER_INDEX >= (SERVER_SETTINGS.Length - 1)) ? 0 : CURRENT_SERVER_INDEX + 1;
        OnlineServerSettings server = SERVER_SETTINGS[CURRENT_SERVER_INDEX];
        // Hack to fix global static accesslability
        _phpMasterServerURL = server.masterServerIP;
        // The Unity master server is pointed at the same host and port as the PHP URL.
        MasterServer.ipAddress = server.masterServerIP;
        MasterServer.port = server.masterServerPort;

        if (USING_PHOTON) {
            PhotonNetworkManager.instance.Init(_gameHostString);
        } else {
            // Each server gets a fresh three-attempt budget before this client falls back to
            // hosting.
            _retryCount = 3;
            NetworkManager.instance.RequestHostList();
        }
    }

    public static void InitHelper(InitCodeDelegate initCompleteCallback) {
        instance.Init(initCompleteCallback);
    }
    public void Init(InitCodeDelegate initCompleteCallback){
        // When offline, the callback is not registered, so it is never invoked.
        if (!ENABLE_ONLINE) {
            return;
        }
        // Removing before adding keeps repeated Init calls from subscribing the same callback
        // twice.
        OnNetworkInitializedEvent -= initCompleteCallback;
        OnNetworkInitializedEvent += initCompleteCallback;
        // Connect to local server first
        CURRENT_SERVER_INDEX = -1;
        UseNextServer();
    }

    public static void CancelNetworkEvents() {
        // Drops pending Init callbacks first, so the disconnect's later codes reach no one.
        OnNetworkInitializedEvent = null;
        NetworkManager.Disconnect();
    }
    
    public void Destroy() {
        SERVER_DISCONNECTING = false;
        // Stops the ping loop at its next check, before the instance goes away.
        _CHECK_ONLINE_CONNECTABILITY = false;    // stop the online checker
        NetworkManager.Disconnect();
        OnNetworkInitializedEvent = null;
        OnPlayerConnectedEvent = null;
        OnDisconnectedEvent = null;
        _instance = null;
        // Resolves to UnityEngine.Object.Destroy, because this overload takes no arguments.
        Destroy(this.gameObject);
    }

    public void OnApplicationPause(bool isPaused) {
        GameStateManager gameState = GameStateManager.instance;
        bool isInGame = (gameState.gameState == GameStateManager.GAME_STATE.GAME || gameState.gameState == GameStateManager.GAME_STATE.CLUTCH);
        // Acts only on pause, during GAME or CLUTCH, with live Unity connections, and once per
        // session.
        if (isPaused && !forceDisconnect && Network.connections.Length > 0 && isInGame) {
            // The Android SDK cannot handle the device chamngin between full screen
            // and landscape orientation. We force the app to disconnect as if we
            // lost connection in order to circumvent the crash.
            forceDisconnect = true;
            // Marks the local player data as disconnected before the network drop is reported.
            AccessoryCustomizer.instance.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.DISCONNECTED;
            NetworkManager.Disconnect();
        }
    }
    
    public void OnApplicationQuit() {
        if (Network.isServer && Network.connections.Length > 0) {
            SERVER_DISCONNECTING = true;
            // Buffered, so every client gets SERVER_DISCONNECTING true and reports
            // Code_ServerDisconnected instead of a plain client disconnect.
            RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateServerDisconnectStatus, new object[] { SERVER_DISCONNECTING });
        }
    }
    
    public static void Disconnect() {
        if (USING_PHOTON) {
            // Only the Photon master client tears down every player's objects and RPCs before
            // leaving.
            if (PhotonNetwork.isMasterClient) {
                foreach (PhotonPlayer player in PhotonNetwork.playerList) {
                    PhotonNetwork.DestroyPlayerObjects(player);
                    PhotonNetwork.RemoveRPCs(player);
                    PhotonNetwork.CloseConnection(player);
                }
            }
            PhotonNetwork.Disconnect();
        } else {
            if (Network.isServer) {
                // Clients are told first, then the host listing is removed from whichever master
                // server registered it, and only then are connections closed.
                SERVER_DISCONNECTING = true;
                RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateServerDisconnectStatus, new object[] { SERVER_DISCONNECTING });
                if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_PHP) {
                    instance.UnregisterHostPHP();
                } else {
                    MasterServer.UnregisterHost();
                }
                foreach (NetworkPlayer player in Network.connections) {
                    Network.DestroyPlayerObjects(player);
                    Network.RemoveRPCs(player);
                    // The true argument sends a disconnect notice to each client.
                    Network.CloseConnection(player, true);
                }
            }
            Network.Disconnect();
        }
    }
    
    /// <summary>
    /// Called both by Unity for its master server and directly by the PHP coroutines with matching
    /// events, so both paths share the same handling.
    /// </summary>
    public void OnMasterServerEvent(MasterServerEvent msEvent){
        _networkStatusString = msEvent.ToString();
        switch (msEvent){
            case MasterServerEvent.RegistrationFailedGameName:
            case MasterServerEvent.RegistrationFailedGameType:
            case MasterServerEvent.RegistrationFailedNoServer:
                initCode = InitCode.Code_ErrorServerInit;
                break;
            case MasterServerEvent.RegistrationSucceeded:
                initCode = InitCode.Code_RegisteredWithMasterServer;
                break;
            case MasterServerEvent.HostListReceived:
                initCode = InitCode.Code_HostListReceived;
                // For PHP, RequestHostListPHP has already filled _hostList, so it must not be
                // replaced here.
                if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType != ServerType.Server_PHP) {
                    _hostList.Clear();
                    _hostList.AddRange(MasterServer.PollHostList());
                }
                StartCoroutine(ValidateHostList());
                break;
        }
    }

    public void OnFailedToConnect(NetworkConnectionError error) {
        _networkStatusString = error.ToString();
        if (_hostList != null && _hostList.Count > 0) {
            // Drops the front entry so that the next validation moves on through the list. Once no
            // open host remains, the retry budget is spent.
            _hostList.RemoveAt(0);
        }
        StartCoroutine(ValidateHostList());
    }

    public void OnFailedToConnectToMasterServer(NetworkConnectionError error) {
        // Reported through initCode only; no retry is started here.
        initCode = InitCode.Code_ErrorMasterServer;
        _networkStatusString = error.ToString();
    }

    public void OnServerInitialized() {
        _networkStatusString = "Server Started. Registering with master server.";
        _playersLoadedIntoGame = 0;
        // Subscribes host-side counters with remove-then-add, so that restarting a server does not
        // double-count.
        RPCHandler.PlayerLoadedIntoGameEvent -= OnPlayerLoadedIntoGame;
        RPCHandler.PlayerLoadedIntoGameEvent += OnPlayerLoadedIntoGame;
        RPCHandler.PlayerFinisedGameEvent -= OnPlayerFinishedGame;
        RPCHandler.PlayerFinisedGameEvent += OnPlayerFinishedGame;
        AccessoryCustomizer.instance.playerData.isHost = true;
        // PHP registration is asynchronous. Its success or failure comes later through
        // OnMasterServerEvent.
        if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_PHP) {
            StartCoroutine(RegisterServerPHP());
        }
        // Set before subscribers are cleared, so the Init callback gets Code_ServerStarted once.
        // Later codes only update the stored value.
        initCode = InitCode.Code_ServerStarted;
        SERVER_DISCONNECTING = false;
        forceDisconnect = false;
        OnNetworkInitializedEvent = null;
        if (USING_PHOTON) {
            initCode = InitCode.Code_RegisteredWithMasterServer;
        }
    }

    public void OnConnectedToServer() {
        _networkStatusString = "Connected to Server.";
        SERVER_DISCONNECTING = false;
        forceDisconnect = false;
        AccessoryCustomizer.instance.playerData.isHost = false;
        // Clients listen for the host's buffered disconnect flag so that OnDisconnectedFromServer
        // can tell a host quitting from a dropped link.
        RPCHandler.UpdateServerDisconnectStatusEvent -= OnUpdateServerDisconnectStatus;
        RPCHandler.UpdateServerDisconnectStatusEvent += OnUpdateServerDisconnectStatus;
        if (OnPlayerConnectedEvent != null) {
            OnPlayerConnectedEvent(Network.player);
        }
        // The Init callback receives Code_ServerJoined and is then cleared.
        initCode = InitCode.Code_ServerJoined;
        OnNetworkInitializedEvent = null;
    }

    public void OnPlayerConnected(NetworkPlayer player) {
        // The server was started with one slot; setting this to zero closes the game to further
        // joins once the opponent arrives.
        Network.maxConnections = 0;
        if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_PHP) {
            StartCoroutine(UpdatePlayersPHP());
        }
        // Only in Photon mode is the connection forwarded to subscribers here. Unity clients raise
        // it themselves in OnConnectedToServer.
        if (USING_PHOTON && OnPlayerConnectedEvent != null) {
            OnPlayerConnectedEvent(player);
        }
    }
    
    public void OnDisconnectedFromServer(NetworkDisconnection info) {
        DisconnectCode code = DisconnectCode.Code_ClientDisconnected;
        // The server side always reports Code_ServerDisconnected and removes its PHP listing.
        if (Network.isServer) {
            code = DisconnectCode.Code_ServerDisconnected;
            if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_PHP) {
                UnregisterHostPHP();
            }
        } else if (info == NetworkDisconnection.LostConnection) {
            // For a client that lost its link, having no public address is taken as a local fault.
            // Otherwise the host is treated as gone and its PHP listing is removed.
            if (!Network.HavePublicAddress()) {
                code = DisconnectCode.Code_ClientLostConnection;
            } else {
                if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_PHP) {
                    UnregisterHostPHP();
                }
                code = DisconnectCode.Code_ServerLostConnection;
            }
        } else {
            // A clean disconnect counts as the server's when the host's buffered RPC set
            // SERVER_DISCONNECTING.
            code = SERVER_DISCONNECTING ? DisconnectCode.Code_ServerDisconnected : DisconnectCode.Code_ClientDisconnected;
        }

        HandleDisconnectCode(code);
    }

    public void HandleDisconnectCode(DisconnectCode code) {
        if (OnDisconnectedEvent != null) {
            OnDisconnectedEvent(code);
        }
    }

    public void OnPlayerDisconnected(NetworkPlayer player) {
        // Clears the departed player's buffered RPCs and objects so that a new joiner does not
        // replay them.
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.FE) {
            // Back in the front end, the single slot opens again for a new opponent.
            Network.maxConnections = 1;
        }
        StartCoroutine(UpdatePlayersPHP());
        DisconnectCode code = SERVER_DISCONNECTING ? DisconnectCode.Code_ServerDisconnected : DisconnectCode.Code_ClientDisconnected;
        HandleDisconnectCode(code);
    }
    
    private void RequestHostList() {
        _networkStatusString = "Requesting Host List from Master Server...";
        // Photon falls into the default case, although UseNextServer does not call this method for
        // Photon.
        switch (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType) {
            case ServerType.Server_PHP:
                StartCoroutine(RequestHostListPHP());
                break;
            case ServerType.Server_Unity:
            default:
                MasterServer.ClearHostList();
                MasterServer.RequestHostList(_gameHostString);
                break;
        }
    }

    private IEnumerator ValidateHostList() {
        _networkStatusString = "Validating Host List...";
        // Takes the first host with a free slot and connects. Any failure returns through
        // OnFailedToConnect, and the retry budget is not spent here.
        int hostCount = _hostList.Count;
        for (int ii = 0; ii < hostCount; ++ii) {
            if (_hostList[ii].connectedPlayers < _hostList[ii].playerLimit) {
                _networkStatusString = "Host Found. Attempting to connect...";
                Network.Connect(_hostList[ii].ip, _hostList[ii].port);
                yield break;
            }
        }
        // With the budget of 3 and an empty list every time, the list is requested three times,
        // 0.1 seconds apart, and the third empty result starts a server.
        _retryCount--;
        if (_retryCount <= 0) {
            _networkStatusString = "Host not found. Starting Server.";
            IntializeServer();
        } else {
            _networkStatusString = "Host not found. Retrying.";
            yield return new WaitForSeconds(_retryDelay);
            RequestHostList();
        }
    }

    private void IntializeServer() {
        _networkStatusString = "Attempting to start a server.";
		// One connection allowed, and NAT is used when the machine has no public address.
		Network.InitializeServer(1, _defaultPort, !Network.HavePublicAddress());
        // Only Unity hosts register here. PHP hosts register in OnServerInitialized once the
        // server is actually up.
        if (SERVER_SETTINGS[CURRENT_SERVER_INDEX].serverType == ServerType.Server_Unity) {
            MasterServer.RegisterHost(_gameHostString, _gameType, string.Format("{0}'s Game", AccessoryCustomizer.instance.playerName));
        }
    }

// -----------------------------------------------------------------------------
//      PHP Master server specific code
// -----------------------------------------------------------------------------
    private IEnumerator RequestHostListPHP() {
        // The response lists hosts separated by ';' with a trailing ';' and ten comma-separated
        // fields per host. The empty piece after the final ';' is skipped, so "a;b;" splits into
        // three pieces and gives two hosts.
        string url = _phpMasterServerURL + "QueryMS.php";
        url += "?gameType=" + System.Uri.EscapeUriString(_gameHostString);
        WWW www = new WWW(url);
        yield return www;
        // An empty reply still raises HostListReceived, so validation finds no host and uses up a
        // retry.
        if (www.text == null || www.text == string.Empty) {
            _hostList.Clear();
        }
        else {
            _hostList.Clear();
            string[] hostStrings = www.text.Split(';');

            // no host number 0, ends in ";" char
            int hostCount = Mathf.Max(hostStrings.Length-1, 0);
            // Field order is ip, port, useNat, guid, gameType, gameName, connectedPlayers,
            // playerLimit, passwordProtected, comment. Flags are "1" for true.
            for (int ii = 0; ii < hostCount; ++ii) {
                string[] data = hostStrings[ii].Split(',');
                HostData newHostdata = new HostData();
                newHostdata.ip = new string[] { data[0] };
                newHostdata.port = int.Parse(data[1]);
                newHostdata.useNat = data[2].Equals("1");
                newHostdata.guid = data[3];
                newHostdata.gameType = data[4];
                newHostdata.gameName = data[5];
                newHostdata.connectedPlayers = int.Parse(data[6]);
                newHostdata.playerLimit = int.Parse(data[7]);
                newHostdata.passwordProtected = data[8] == "1";
                newHostdata.comment = data[9];
                
                //Add it to the list
                _hostList.Add(newHostdata);
            }
        }
        OnMasterServerEvent(MasterServerEvent.HostListReceived);
    }

    private IEnumerator RegisterServerPHP() {
        string url = _phpMasterServerURL + "RegisterHost.php";
        url += "?gameType=" + System.Uri.EscapeUriString(_gameHostString);
        url += "&gameName=" + System.Uri.EscapeUriString(_gameType);
        url += "&comment=" + System.Uri.EscapeUriString(string.Format("{0}\\'s Game", AccessoryCustomizer.instance.playerName));
        // A C# bool appended to a string becomes "True" or "False".
        url += "&useNat=" + !Network.HavePublicAddress();
        url += "&connectedPlayers=" + Network.connections.Length;
        url += "&playerLimit=" + Network.maxConnections;
        url += "&internalIp=" + Network.player.ipAddress;
        url += "&internalPort=" + Network.player.port;
        url += "&guid=" + Network.player.guid;
        url += "&passwordProtected=" + (Network.incomingPassword != string.Empty ? 1 : 0);
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) {
            OnMasterServerEvent(MasterServerEvent.RegistrationFailedNoServer);
            yield break;
        }
        // Takes the token after the first ':' in the reply and stores it for later requests.
        string[] responseString = www.text.Split(':');
        _serverID = responseString[1];
        OnMasterServerEvent(MasterServerEvent.RegistrationSucceeded);
        // The heartbeat starts only after a token exists.
        StartCoroutine(UpdateServerPHPLoop());
    }

    private IEnumerator UpdateServerPHPLoop() {
        _phpURLUpdateString = _phpMasterServerURL + "UpdateHost.php";
        _phpURLUpdateString += "?gameType=" + System.Uri.EscapeUriString(_gameHostString);
        _phpURLUpdateString += "&gameName=" + System.Uri.EscapeUriString(_gameType);
        _phpURLUpdateString += "&token=" + _serverID;
        // Re-sends the listing every 30 seconds while this instance is a server, and stops at the
        // first HTTP error.
        while (Network.isServer) {
            WWW www = new WWW(_phpURLUpdateString);
            yield return www;
            if (www.error != null) {
                yield break;
            }
            yield return new WaitForSeconds(_delayBetweenPHPUpdates);
        }
    }

    private IEnumerator UpdatePlayersPHP() {
        string url = _phpMasterServerURL + "UpdatePlayers.php";
        url += "?gameType=" + System.Uri.EscapeUriString(_gameHostString);
        url += "&gameName=" + System.Uri.EscapeUriString(_gameType);
        url += "&token=" + _serverID;
        // Sends the current client count, excluding the host itself.
        url += "&connectedPlayers=" + Network.connections.Length;
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) {
            yield break;
        }
    }

    private void UnregisterHostPHP() {
        // Lets the static Disconnect run this request as a coroutine through the instance.
        StartCoroutine(UnregisterHostPHPHelper());
    }

    private IEnumerator UnregisterHostPHPHelper() {
        string url = _phpMasterServerURL + "UnregisterHost.php";
        url += "?gameType=" + System.Uri.EscapeUriString(_gameHostString);
        url += "&gameName=" + System.Uri.EscapeUriString(_gameType);
        url += "&token=" + _serverID;
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) {
            yield break;
        }
    }

// -----------------------------------------------------------------------------
//      Network send codes
// -----------------------------------------------------------------------------    
    public static void SendPlayerNameToOthers(string name) {
        // Buffered, so an opponent who joins later still receives the value.
        RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateOpponentName, new object[] { name });
    }
    public static void SendPlayerPicToOthers(Texture2D texture) {
        // Textures are sent as PNG-encoded bytes.
        RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateOpponentPic, new object[] { texture.EncodeToPNG() });
    }
    public static void SendPlayerDataToOthers(string playerData) {
        RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateOpponentData, new object[] { playerData});
    }

// -----------------------------------------------------------------------------
//      End network SEND codes
// -----------------------------------------------------------------------------
// -----------------------------------------------------------------------------
//      Start network RECEIVE code
// -----------------------------------------------------------------------------
    public void OnPlayerLoadedIntoGame() {
        // Runs on the host. With two players, CONNECTIONS is 2, so the second call starts the game
        // for everyone and resets both counters for the next round.
        _playersLoadedIntoGame++;
        if (_playersLoadedIntoGame >= CONNECTIONS) {
            _playersLoadedIntoGame = 0;
            _playersFinishedGame = 0;
            RPCHandler.RPCAllBuffered(RPCHandler.RemoteCalls.StartOnlineGame, new object[0]);
        }
    }
    
    public void OnPlayerFinishedGame() {
        _playersFinishedGame++;
        // Not reset here; the next round's start in OnPlayerLoadedIntoGame clears it.
        if (_playersFinishedGame >= CONNECTIONS) {
            RPCHandler.RPCAllBuffered(RPCHandler.RemoteCalls.ShowEndGame, new object[0]);
        }
    }

    public void OnUpdateServerDisconnectStatus(bool isDisconnecting) {
        // Read by OnDisconnectedFromServer to choose between the server and client disconnect
        // codes.
        SERVER_DISCONNECTING = isDisconnecting;
    }
// -----------------------------------------------------------------------------
//      End network RECEIVE code
// -----------------------------------------------------------------------------
}
