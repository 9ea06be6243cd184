using System;
using UnityEngine;

/// <summary>
/// Online RPC facade: the game sends its remote calls through the static senders and
/// PhotonRPCWrapper forwards every received [RPC] here, where it is raised as a typed event.
/// </summary>
public class RPCHandler : MonoBehaviour
{
	// names equal the [RPC] methods of PhotonRPCWrapper
	public enum RemoteCalls
	{
		LoadGameRemote,
		UpdateOpponentsScore,
		UpdateOpponentsClutchPoints,
		UpdateOpponentPic,
		UpdateOpponentName,
		UpdateOpponentData,
		ReadyOnlineGame,
		PlayerLoadedIntoGame,
		StartOnlineGame,
		PlayerFinishedGame,
		ShowEndGame,
		UpdateOpponentsFireState,
		UpdateP2PStatus,
		UpdateServerDisconnectStatus
	}

	public delegate void RPCP2PStatusDelegate(OnlinePlayerData.P2P_STATUS status);

	public static event Action<LoadManager.GAME_MODE, GameTypeWidget.GAME_TYPE> LoadGameRemoteEvent;
	public static event Action<int> UpdateOpponentsScoreEvent;
	public static event Action<int> UpdateOpponentsClutchPointsEvent;
	public static event Action<byte[]> UpdateOpponentPicEvent;
	public static event Action<string> UpdateOpponentDataEvent;
	public static event Action ReadyOnlineGameEvent;
	public static event Action PlayerLoadedIntoGameEvent;
	public static event Action StartOnlineGameEvent;
	public static event Action PlayerFinisedGameEvent;
	public static event Action ShowEndGameEvent;
	public static event Action<Basketball.BALL_STATE> UpdateOpponentsFireStateEvent;
	public static event RPCP2PStatusDelegate UpdateP2PStatusEvent;
	public static event Action<bool> UpdateServerDisconnectStatusEvent;

	static RPCHandler _instance = null;
	public static RPCHandler instance { get { return _instance; } }

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (_instance == this) {
			_instance = null;
		}
	}

	// ---------------- send ----------------
	public static void RPCOthersBuffered(RemoteCalls call, params object[] args)	{ Send(call, RPCMode.OthersBuffered, args);	}
	public static void RPCAllBuffered(RemoteCalls call, params object[] args)		{ Send(call, RPCMode.AllBuffered, args);		}
	public static void RPCServer(RemoteCalls call, params object[] args)			{ Send(call, RPCMode.Server, args);			}

	static void Send(RemoteCalls call, RPCMode mode, object[] args)
	{
		// offline play also sets scores and states: nothing goes out then
		if (!GameEngine.IsOnline) return;

		// Photon and the Unity server types both go through the one RPC component (PhotonRPCWrapper maps RPCMode to its targets)
		PhotonRPCWrapper.instance.RPCHelper(call.ToString(), mode, args);
	}

	// ---------------- receive (called by PhotonRPCWrapper) ----------------
	public void LoadGameRemote(int gameMode, int gameType)
	{
		if (LoadGameRemoteEvent != null) LoadGameRemoteEvent((LoadManager.GAME_MODE)gameMode, (GameTypeWidget.GAME_TYPE)gameType);
	}

	public void UpdateOpponentsScore(int scoreVal)				{ if (UpdateOpponentsScoreEvent != null) UpdateOpponentsScoreEvent(scoreVal);					}
	public void UpdateOpponentsClutchPoints(int clutchVal)		{ if (UpdateOpponentsClutchPointsEvent != null) UpdateOpponentsClutchPointsEvent(clutchVal);	}
	public void UpdateOpponentPic(byte[] bytes)					{ if (UpdateOpponentPicEvent != null) UpdateOpponentPicEvent(bytes);							}
	public void UpdateOpponentData(string data)					{ if (UpdateOpponentDataEvent != null) UpdateOpponentDataEvent(data);							}
	public void ReadyOnlineGame()								{ if (ReadyOnlineGameEvent != null) ReadyOnlineGameEvent();									}
	public void PlayerLoadedIntoGame()							{ if (PlayerLoadedIntoGameEvent != null) PlayerLoadedIntoGameEvent();							}
	public void StartOnlineGame()								{ if (StartOnlineGameEvent != null) StartOnlineGameEvent();									}
	public void PlayerFinishedGame()							{ if (PlayerFinisedGameEvent != null) PlayerFinisedGameEvent();								}
	public void ShowEndGame()									{ if (ShowEndGameEvent != null) ShowEndGameEvent();											}

	public void UpdateOpponentsFireState(int ballState)
	{
		if (UpdateOpponentsFireStateEvent != null) UpdateOpponentsFireStateEvent((Basketball.BALL_STATE)ballState);
	}

	public void UpdateP2PStatus(int status)
	{
		if (UpdateP2PStatusEvent != null) UpdateP2PStatusEvent((OnlinePlayerData.P2P_STATUS)status);
	}

	public void UpdateServerDisconnectStatus(bool isDisconnecting)
	{
		if (UpdateServerDisconnectStatusEvent != null) UpdateServerDisconnectStatusEvent(isDisconnecting);
	}

	// no listener takes the name: it goes straight onto the opponent's data, which the player cards show
	public void UpdateOpponentName(string text)
	{
		AccessoryCustomizer.instance.opponentData.playerName = text;
	}
}
