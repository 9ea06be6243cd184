/*
 * ScriptableObject holding one online player's record: name, win/loss/tie/disconnect/streak
 * counts, platform, capture texture and connection status. GetStringData and ParseStringData turn
 * the name, counters and platform into a comma-separated string and back. LoadFromSaveManager and
 * UpdateSaveManager copy the counters to and from the SaveLoadManager singleton. EnableRPC(true)
 * subscribes to RPCHandler's static status event, and status changes are passed on to
 * UpdateP2PUIEvent listeners. Destroy must be used to tear an instance down, since it unsubscribes
 * before the object is destroyed.
 */
using UnityEngine;

/**
 * <summary>
 * Contains every element of data for a players information over the network.
 * </summary>
 */
public class OnlinePlayerData : ScriptableObject
{
    /// <summary>
    /// Records which part of a player's data has arrived; ClearData resets onlineDataReceived to
    /// NONE.
    /// </summary>
    public enum DATA_RECEIVED
    {
        NONE,
        PICTURE,
        DETAILS
    }

    public enum P2P_STATUS
    {
        /// <summary>
        /// Each value is a distinct bit (1, 2, 4 … 32), but the code here stores and sends single
        /// values, cast to int for transport.
        /// </summary>
        DISCONNECTED         = 1 << 0,
        CONNECTED            = 1 << 1,
        REMATCH              = 1 << 2,
        LEFT_MATCH           = 1 << 3,
        POSTING_FACEBOOK     = 1 << 4,
        POSTING_TWITTER      = 1 << 5
    }

    public enum PLAYER_PLATFORM
    {
        /// <summary>
        /// NONE is -1, outside the 0–9 range, and is the fallback for unmapped runtimes and
        /// unparseable platform text.
        /// </summary>
        NONE               = -1,
        IOS                =  0,
        ANDROID_GOOGLE     =  1,
        ANDROID_AMAZON     =  2,
        WIN_METRO          =  3,
        WIN_WP8            =  4,
        WINDOWS_STANDALONE =  5,
        WINDOWS_WEB        =  6,
        MACOSX_STANDALONE  =  7,
        MACOSX_WEB         =  8,
        DEVELOPER          =  9
    }

    public static Vector2 CAPTURE_DIMENSIONS = new Vector2( 200f, 300f );
    public static Texture2D LoadPlayerCapture( byte[] bytes )
    {
        // Starts as a 200x300 RGB24 texture without mipmaps; Unity's LoadImage then resizes it to
        // the decoded image's own dimensions.
        Texture2D output = new Texture2D( (int)CAPTURE_DIMENSIONS.x, (int)CAPTURE_DIMENSIONS.y, TextureFormat.RGB24, false );
        output.LoadImage( bytes );
        return output;
    }

    public static PLAYER_PLATFORM GetPlayerPlatformFromRuntimePlatform(RuntimePlatform platform)
    {
        // Any RuntimePlatform not listed below, such as Linux, falls through and returns NONE.
        PLAYER_PLATFORM output = PLAYER_PLATFORM.NONE;
        
        switch ( platform )
        {
            case RuntimePlatform.Android:
                // Android is the one runtime split further, by the Amazon.IsAmazon() check.
                output = Amazon.IsAmazon() ? PLAYER_PLATFORM.ANDROID_AMAZON : PLAYER_PLATFORM.ANDROID_GOOGLE;
                break;
            case RuntimePlatform.IPhonePlayer:
                output = PLAYER_PLATFORM.IOS;
                break;
            case RuntimePlatform.WindowsWebPlayer:
                output = PLAYER_PLATFORM.WINDOWS_WEB;
                break;
            case RuntimePlatform.WindowsPlayer:
                output = PLAYER_PLATFORM.WINDOWS_STANDALONE;
                break;
            case RuntimePlatform.WP8Player:
                output = PLAYER_PLATFORM.WIN_WP8;
                break;
            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.MetroPlayerX64:
            case RuntimePlatform.MetroPlayerARM:
                output = PLAYER_PLATFORM.WIN_METRO;
                break;
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXDashboardPlayer:
                output = PLAYER_PLATFORM.MACOSX_STANDALONE;
                break;
            case RuntimePlatform.OSXWebPlayer:
                output = PLAYER_PLATFORM.MACOSX_WEB;
                break;
            // Both editors map to DEVELOPER rather than to their host OS.
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                output = PLAYER_PLATFORM.DEVELOPER;
                break;
        }

        return output;
    }

    public void Destroy()
    {
        // Unsubscribes first so RPCHandler's static event no longer points at this object once it
        // is destroyed.
        EnableRPC( false );
        UpdateP2PUIEvent = null;

        // Resolves to the static Object.Destroy(Object) overload with this instance as argument,
        // not to this parameterless method.
        Destroy( this );
    }

    public void EnableRPC( bool isEnabled )
    {
        if ( isEnabled )
        {
            // The event is static, so calling EnableRPC(true) twice adds the handler twice; each
            // false call removes one subscription.
            RPCHandler.UpdateP2PStatusEvent += UpdateP2PState;
        }
        else
        {
            RPCHandler.UpdateP2PStatusEvent -= UpdateP2PState;
        }
    }

    /// <summary>
    /// Resets to an unknown-player state and returns this so the call can be chained; _inGame and
    /// _isHost are left unchanged.
    /// </summary>
    public OnlinePlayerData ClearData()
    {
        _name = UIOnlinePlayerWidgetBase.UNKOWN_PLAYER_STRING;
        _wins = 0L;
        _losses = 0L;
        _ties = 0L;
        _disconnects = 0L;
        _winStreak = 0L;
        _p2pStatus = P2P_STATUS.DISCONNECTED;
        onlineDataReceived = DATA_RECEIVED.NONE;
        _playerCapture = null;
        platform = PLAYER_PLATFORM.NONE;

        return this;
    }

    /// <summary>
    /// Copies only the five online counters; the name, platform and status are untouched.
    /// UpdateSaveManager below writes the same five back.
    /// </summary>
    public void LoadFromSaveManager()
    {
        SaveLoadManager save_manager = SaveLoadManager.instance;
        _wins = save_manager.onlineWins;
        _losses = save_manager.onlineLosses;
        _ties = save_manager.onlineTies;
        _disconnects = save_manager.onlineDisconnects;
        _winStreak = save_manager.onlineWinStreak;
    }

    public void UpdateSaveManager()
    {
        SaveLoadManager save_manager = SaveLoadManager.instance;
        save_manager.onlineWins = _wins;
        save_manager.onlineLosses = _losses;
        save_manager.onlineTies = _ties;
        save_manager.onlineDisconnects = _disconnects;
        save_manager.onlineWinStreak = _winStreak;
    }

    /// <summary>
    /// Expects seven comma-separated fields in GetStringData's order; fewer than seven throws
    /// IndexOutOfRangeException. Counters that fail to parse become 0. Example: "Ace,3,1,0,2,1,IOS"
    /// gives wins 3, losses 1, ties 0, disconnects 2, streak 1, platform IOS.
    /// </summary>
    public void ParseStringData( string val )
    {
        string[] string_array    = val.Split(',');
        _name                    = string_array[0];
        long num_out             = 0L;
        _wins                    = long.TryParse(string_array[1], out num_out) ? num_out : 0L;
        _losses                  = long.TryParse(string_array[2], out num_out) ? num_out : 0L;
        _ties                    = long.TryParse(string_array[3], out num_out) ? num_out : 0L;
        _disconnects             = long.TryParse(string_array[4], out num_out) ? num_out : 0L;
        _winStreak               = long.TryParse(string_array[5], out num_out) ? num_out : 0L;
        PLAYER_PLATFORM platform = PLAYER_PLATFORM.NONE;
        // NONE is passed as the fallback for platform text that does not name a PLAYER_PLATFORM
        // value.
        Utilities.TryParseEnum<PLAYER_PLATFORM>(string_array[6], out platform, PLAYER_PLATFORM.NONE );
        _platform = platform;
    }

    public string GetStringData()
    {
        // The platform is written by enum name, such as ANDROID_GOOGLE, which is the form
        // ParseStringData reads back.
        return string.Format("{0},{1},{2},{3},{4},{5},{6}", _name, _wins, _losses, _ties, _disconnects, _winStreak, _platform.ToString());
    }

    public event RPCHandler.RPCP2PStatusDelegate UpdateP2PUIEvent;
    /// <summary>
    /// Re-raises the UI event with the already stored status without changing it.
    /// </summary>
    public void UpdateP2PState()                                { UpdateP2PState( _p2pStatus );                                          }
    public void UpdateP2PState( P2P_STATUS status )
    {
        // Stores the status locally without sending an RPC, unlike the p2pStatus setter, so a
        // status applied here is not sent on to other players.
        _p2pStatus = status;
        // The event is null when nothing is subscribed, so invoking it without this check would
        // throw.
        if ( UpdateP2PUIEvent != null )
        {
	        UpdateP2PUIEvent( status );
        }
    }

    public string playerName
    {
        get { return _name; }
        set { _name = value; }
    }
    
    public long wins
    {
        get { return _wins; }
        set { _wins = value; }
    }

    public long losses
    {
        get{ return _losses; }
        set{ _losses = value; }
    }

    public long ties
    {
        get{ return _ties; }
        set{ _ties = value; }
    }

    /// <summary>
    /// Derived, not stored, and disconnects are not counted: 3 wins, 1 loss and 0 ties give 4.
    /// </summary>
    public long gamesPlayed
    {
        get { return _wins + _losses + _ties; }
    }

    public long disconnects
    {
        get { return _disconnects; }
        set { _disconnects = value; }
    }
    
    public long winStreak
    {
        get { return _winStreak; }
        set { _winStreak = value; }
    }
    
    /**
     * <summary>
     * Returns the (number of wins / total games played) * 100f 
     * </summary>
     */
    public float winPercentage
    {
        // With 3 wins in 4 games this returns 75f; zero games returns 0f instead of dividing by
        // zero.
        get { return gamesPlayed > 0L ? ((float)_wins / (float)gamesPlayed) * 100f : 0f; }
    }
    
    public Texture2D playerCapture
    {
        get  { return _playerCapture; }
        set 
        { 
            _playerCapture = null;
            _playerCapture = value;
        }
    }

    public PLAYER_PLATFORM platform
    {
        get  { return _platform; }
        set  { _platform = value; }
    }

    public bool inGame
    {
        get { return _inGame;  }
        set { _inGame = value; }
    }

    public bool isHost
    {
        get  { return _isHost; }
        set  { _isHost = value; }
    }

    public P2P_STATUS p2pStatus
    {
        get { return _p2pStatus;  }
        set
        { 
            _p2pStatus                                          = value; 
            // Besides storing the value, the setter sends it as an int through RPCHandler's
            // buffered call to other players.
            RPCHandler.RPCOthersBuffered( RPCHandler.RemoteCalls.UpdateP2PStatus, (int)_p2pStatus                                          ); 
        }
    }

    /// <summary>
    /// Public field with no property; ClearData resets it to NONE.
    /// </summary>
    public DATA_RECEIVED onlineDataReceived;
    /// <summary>
    /// "YOUR NAME" holds only until ClearData replaces it with the unknown-player string or a
    /// parsed name overwrites it.
    /// </summary>
    string _name                                                = "YOUR NAME";
    long _wins;
    long _losses;
    long _ties;
    long _disconnects;
    long _winStreak;
    Texture2D _playerCapture;
    PLAYER_PLATFORM _platform                                   = PLAYER_PLATFORM.NONE;
    bool _inGame;
    bool _isHost; 
    P2P_STATUS _p2pStatus                                       = P2P_STATUS.DISCONNECTED;
}
