/*
 * Singleton that turns Photon matchmaking callbacks into NetworkManager calls. Init connects with
 * the given game version. Joining the lobby tries a random room, and if that fails it creates an
 * open, visible two-player room. On entering a room the master client is reported to
 * NetworkManager as server and any other client as connected, and isOriginalHost records which
 * side this was. Player departures and master-client switches become NetworkManager disconnect
 * codes.
 */
using UnityEngine;

public class PhotonNetworkManager : Photon.MonoBehaviour 
{
    private static PhotonNetworkManager _instance               = null;
    public static PhotonNetworkManager instance                 { get { return _instance; } }
    public bool isOriginalHost                                  = false;

	void Awake()
	{
		// The latest Awake wins; instance stays null until some Awake has run.
		_instance = this;
	}
    
    public void Init( string gameVersion )                      { PhotonNetwork.ConnectUsingSettings( gameVersion );                    }

    // Photon Callbacks
    void OnJoinedLobby()
    {
        Debug.Log( "AutoMatch" );
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
		Debug.Log( "CreateRoom" );

        RoomOptions options                   = new RoomOptions();
        options.isOpen                        = true;
        options.isVisible                     = true;
        // Two players at most, so each room holds exactly one head-to-head match.
        options.maxPlayers                    = 2;
        // A null name lets the Photon server assign the room name.
        PhotonNetwork.CreateRoom( null, options, null );
    }

    /// <summary>
    /// When the concurrent-user limit is reached, NetworkManager is asked to move to the next
    /// server.
    /// </summary>
    void OnPhotonMaxCccuReached()                               { NetworkManager.UseNextServer();                               }
    void OnJoinedRoom()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("Joined as MasterClient");
            NetworkManager.instance.OnServerInitialized();
            isOriginalHost = true;
        }
        else
        {
            Debug.Log("Joined as Client");
            NetworkManager.instance.OnConnectedToServer();
            isOriginalHost = false;
        }
    }

	void OnPhotonPlayerConnected( PhotonPlayer player )
	{
		Debug.Log( "Player Connected: " + player.ID );
        // Passes a fresh default NetworkPlayer, not one built from the Photon player.
        NetworkManager.instance.OnPlayerConnected( new NetworkPlayer() );
	}

    void OnPhotonPlayerDisconnected( PhotonPlayer player )
    {
        Debug.Log("Player Disconnected: " + player.ID + " isHost: " + player.isMasterClient + " isOriginalHost: " + isOriginalHost);
        // Removes the departed player's buffered RPCs so they are not replayed to anyone joining
        // later.
        PhotonNetwork.RemoveRPCs(player);
        // Only the original host reports a client disconnect; the other side is told through
        // OnMasterClientSwitched instead.
        if(isOriginalHost)
        {
            NetworkManager.instance.HandleDisconnectCode(NetworkManager.DisconnectCode.Code_ClientDisconnected);
        }
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        NetworkManager.instance.HandleDisconnectCode(NetworkManager.DisconnectCode.Code_ServerDisconnected);
    }
}
