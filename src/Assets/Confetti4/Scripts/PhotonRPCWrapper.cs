/*
 * Singleton Photon component that maps Unity's RPCMode values onto PhotonTargets and sends RPCs
 * through its own PhotonView. Each incoming [RPC] method below passes its arguments straight to
 * the matching method on RPCHandler.instance. Awake builds the static map and keeps the object
 * across scene loads. OnDestroy clears and nulls the map and the instance. RPCHelper depends on
 * Awake having run on an object that has a PhotonView component.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotonRPCWrapper : Photon.MonoBehaviour 
{
    /// <summary>
    /// Static map rebuilt by every Awake; a later instance replaces it, and any instance's
    /// OnDestroy sets it to null.
    /// </summary>
    public static Dictionary<RPCMode, PhotonTargets> RPC_PHOTONTARGET_MAP;
    private static PhotonRPCWrapper _instance                   = null;
    public static PhotonRPCWrapper instance                     { get { return _instance; } }
    PhotonView _photonView;

	void Awake()
	{
		_instance                                               = this;
		_photonView                                             = GetComponent<PhotonView>();
		RPC_PHOTONTARGET_MAP                                    = new Dictionary<RPCMode, PhotonTargets>();
		RPC_PHOTONTARGET_MAP.Add( RPCMode.Others,               PhotonTargets.Others );
        RPC_PHOTONTARGET_MAP.Add( RPCMode.All,                  PhotonTargets.All );
        RPC_PHOTONTARGET_MAP.Add( RPCMode.AllBuffered,          PhotonTargets.AllBuffered );
		RPC_PHOTONTARGET_MAP.Add( RPCMode.OthersBuffered,       PhotonTargets.OthersBuffered );
		// Server sends to the Photon master client. Only these five modes are mapped, so any other
		// RPCMode makes RPCHelper's lookup throw KeyNotFoundException.
		RPC_PHOTONTARGET_MAP.Add( RPCMode.Server,               PhotonTargets.MasterClient );

		// Survives scene loads so the PhotonView and the map stay available between menus and
		// games.
		DontDestroyOnLoad(gameObject);
	}

    void OnDestroy()
    {
        RPC_PHOTONTARGET_MAP.Clear();
        RPC_PHOTONTARGET_MAP = null;
        _instance = null;
    }

    /// <summary>
    /// methodName must match one of the [RPC] receivers below, and args are passed in order.
    /// Example: RPCHelper("UpdateOpponentsScore", RPCMode.Others, 12) runs UpdateOpponentsScore(12)
    /// on the other clients.
    /// </summary>
    public void RPCHelper( string methodName, RPCMode rpcMode, params object[] args ) 
                                                                { _photonView.RPC( methodName, RPC_PHOTONTARGET_MAP[ rpcMode ], args );        }
    
    // Photon RPC calls below //
    [RPC] void LoadGameRemote( int gameMode, int gameType )     { RPCHandler.instance.LoadGameRemote( gameMode, gameType );                   }
    /// <summary>
    /// Each receiver runs on the remote side and only forwards to RPCHandler.instance; its name and
    /// parameter types must match what the sender passes.
    /// </summary>
    [RPC] void UpdateOpponentsScore( int scoreVal )             { RPCHandler.instance.UpdateOpponentsScore( scoreVal );                       }
    [RPC] void UpdateOpponentsClutchPoints(int clutchVal)       { RPCHandler.instance.UpdateOpponentsClutchPoints(clutchVal);                 }
    [RPC] void UpdateOpponentPic(byte[] bytes)                  { RPCHandler.instance.UpdateOpponentPic( bytes );                             }
    [RPC] void UpdateOpponentName(string text)                  { RPCHandler.instance.UpdateOpponentName( text );                             }
    [RPC] void UpdateOpponentData( string data )                { RPCHandler.instance.UpdateOpponentData( data );                             }
    [RPC] void ReadyOnlineGame()                                { RPCHandler.instance.ReadyOnlineGame();                                      }
    [RPC] void PlayerLoadedIntoGame()                           { RPCHandler.instance.PlayerLoadedIntoGame();                                 }
    [RPC] void StartOnlineGame()                                { RPCHandler.instance.StartOnlineGame();                                      }
    [RPC] void PlayerFinishedGame()                             { RPCHandler.instance.PlayerFinishedGame();                                   }
    [RPC] void ShowEndGame()                                    { RPCHandler.instance.ShowEndGame();                                          }
    [RPC] void UpdateOpponentsFireState(int ballState)          { RPCHandler.instance.UpdateOpponentsFireState(ballState);                    }
    /// <summary>
    /// The status arrives as an int, matching the cast in OnlinePlayerData's p2pStatus setter.
    /// </summary>
    [RPC] void UpdateP2PStatus(int status)                      { RPCHandler.instance.UpdateP2PStatus(status);                                }
    [RPC] void UpdateServerDisconnectStatus( bool isDisconnecting ) { RPCHandler.instance.UpdateServerDisconnectStatus( isDisconnecting ); }
}
