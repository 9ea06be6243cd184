// Stand-in for Photon PUN classic's PhotonNetwork, PhotonPlayer, PhotonTargets, RoomOptions and TypedLobby:
// a game server on this machine that behaves like PUN's offline mode. Connecting succeeds and joins the lobby;
// no room exists but the one this player creates (so a random join fails and no opponent ever joins by itself);
// the creator is the master client. Callbacks reach every script by message on a later frame, as PUN sends them.
// Test hooks: SimulatePlayerConnected / SimulatePlayerDisconnected / SimulateRPC and the sentRPCs record.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class RoomOptions
{
	public bool isOpen = true;
	public bool isVisible = true;
	public int maxPlayers;
}

public class TypedLobby { }

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	public bool isMasterClient { get { return PhotonNetwork.inRoom && PhotonNetwork.masterClient == this; } }

	internal PhotonPlayer(bool isLocal, int id)
	{
		this.isLocal = isLocal;
		ID = id;
	}

	public override string ToString() { return "#" + ID + (isLocal ? " (local)" : ""); }
}

public static class PhotonNetwork
{
	// An RPC as the server got it: the test-facing record of what this player sent to the room.
	public class SentRPC
	{
		public string methodName;
		public PhotonTargets target;
		public object[] parameters;
		public PhotonPlayer sender;
	}

	public static readonly List<SentRPC> sentRPCs = new List<SentRPC>();

	static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
	static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
	static bool connected, insideLobby;
	static int lastPlayerId;
	internal static bool inRoom;
	internal static PhotonPlayer masterClient;
	internal static string roomName;

	public static bool isMasterClient { get { return inRoom && masterClient == localPlayer; } }

	public static PhotonPlayer[] playerList
	{
		get
		{
			List<PhotonPlayer> list = new List<PhotonPlayer>();
			list.Add(localPlayer);
			list.AddRange(others);
			return list.ToArray();
		}
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected)
		{
			Debug.Log("PhotonNetwork.ConnectUsingSettings(" + gameVersion + ") failed: already connected");
			return false;
		}
		Debug.Log("PhotonNetwork.ConnectUsingSettings(" + gameVersion + "): offline game server on this machine");
		connected = true;
		NativeBridge.Later(() =>
		{
			if (!connected || inRoom) return;
			insideLobby = true;
			NativeBridge.SendToAll("OnJoinedLobby", null);
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!insideLobby)
		{
			Debug.Log("PhotonNetwork.JoinRandomRoom() failed: not in the lobby");
			return false;
		}
		Debug.Log("PhotonNetwork.JoinRandomRoom(): no room exists");
		NativeBridge.Later(() => NativeBridge.SendToAll("OnPhotonRandomJoinFailed", null));
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!insideLobby)
		{
			Debug.Log("PhotonNetwork.CreateRoom() failed: not in the lobby");
			return false;
		}
		PhotonNetwork.roomName = roomName ?? Guid.NewGuid().ToString();
		Debug.Log("PhotonNetwork.CreateRoom(" + PhotonNetwork.roomName + ", max " + roomOptions.maxPlayers + ")");
		insideLobby = false;
		inRoom = true;
		lastPlayerId = 1;
		localPlayer.ID = 1;
		masterClient = localPlayer;
		NativeBridge.Later(() => { if (inRoom) NativeBridge.SendToAll("OnJoinedRoom", null); });
		return true;
	}

	// Only the master client may remove another player from the room.
	public static void CloseConnection(PhotonPlayer kickPlayer)
	{
		Debug.Log("PhotonNetwork.CloseConnection(" + kickPlayer + ")");
		if (isMasterClient && !kickPlayer.isLocal) others.Remove(kickPlayer);
	}

	// Drops the player's buffered RPCs from the room.
	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		Debug.Log("PhotonNetwork.RemoveRPCs(" + targetPlayer + ")");
		sentRPCs.RemoveAll(r => r.sender == targetPlayer && (r.target == PhotonTargets.AllBuffered || r.target == PhotonTargets.OthersBuffered));
	}

	// Nothing is instantiated over the network here (no PhotonNetwork.Instantiate), so no object belongs to a player.
	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer) { Debug.Log("PhotonNetwork.DestroyPlayerObjects(" + targetPlayer + ")"); }

	public static void Disconnect()
	{
		Debug.Log("PhotonNetwork.Disconnect()");
		connected = insideLobby = inRoom = false;
		others.Clear();
		masterClient = null;
		roomName = null;
		localPlayer.ID = -1;
	}

	// Test hook: a remote player joins the room; every script gets OnPhotonPlayerConnected(player) at once.
	public static PhotonPlayer SimulatePlayerConnected()
	{
		if (!inRoom)
		{
			Debug.Log("PhotonNetwork.SimulatePlayerConnected(): not in a room");
			return null;
		}
		PhotonPlayer player = new PhotonPlayer(false, ++lastPlayerId);
		others.Add(player);
		Debug.Log("PhotonNetwork.SimulatePlayerConnected(): " + player);
		NativeBridge.SendToAll("OnPhotonPlayerConnected", player);
		return player;
	}

	// Test hook: a remote player leaves the room; every script gets OnPhotonPlayerDisconnected(player) at once.
	public static void SimulatePlayerDisconnected(PhotonPlayer player)
	{
		if (!others.Remove(player)) return;
		Debug.Log("PhotonNetwork.SimulatePlayerDisconnected(): " + player);
		NativeBridge.SendToAll("OnPhotonPlayerDisconnected", player);
	}

	// Test hook: an RPC that a remote player in the room sent, delivered to this player's views as the server would.
	public static void SimulateRPC(PhotonPlayer sender, string methodName, params object[] parameters)
	{
		if (!inRoom || !others.Contains(sender))
		{
			Debug.Log("PhotonNetwork.SimulateRPC(" + methodName + ") dropped: " + sender + " is not in the room");
			return;
		}
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
			view.Execute(methodName, parameters);
	}

	// Records an RPC sent to the room; true when it runs on this machine too.
	internal static bool Send(SentRPC rpc)
	{
		if (!inRoom)
		{
			Debug.Log("PhotonView.RPC(" + rpc.methodName + ") dropped: not in a room");
			return false;
		}
		rpc.sender = localPlayer;
		sentRPCs.Add(rpc);
		return rpc.target == PhotonTargets.All || rpc.target == PhotonTargets.AllBuffered || (rpc.target == PhotonTargets.MasterClient && isMasterClient);
	}
}
