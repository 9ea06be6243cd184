// Stand-in for Unity's legacy networking (Network, MasterServer, HostData, MasterServerEvent,
// NetworkConnectionError, NetworkDisconnection, NetworkMessageInfo, NetworkPlayer, RPC attribute, RPCMode).
// There is no server anywhere: InitializeServer makes this machine the server, a connection attempt fails,
// the master server's host list is empty and a registration succeeds (MasterServer.ipAddress is only stored,
// never contacted). Answers reach every script by message on a later frame, as Unity's network messages do.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

	public enum MasterServerEvent
	{
		RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived
	}

	public struct NetworkPlayer
	{
		internal int index;
		internal NetworkPlayer(int index) { this.index = index; }

		public string ipAddress { get { return "127.0.0.1"; } }
		public int port { get { return Network.isServer && index == 0 ? Network.listenPort : 0; } }
		public string guid { get { return index.ToString(); } }

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object other) { return other is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender { get; internal set; }
	}

	public sealed class HostData
	{
		public bool useNat { get; set; }
		public string gameType { get; set; }
		public string gameName { get; set; }
		public int connectedPlayers { get; set; }
		public int playerLimit { get; set; }
		public string[] ip { get; set; }
		public int port { get; set; }
		public bool passwordProtected { get; set; }
		public string comment { get; set; }
		public string guid { get; set; }
	}

	public sealed class Network
	{
		internal static int listenPort;
		static bool running;

		public static bool isServer { get; private set; }
		public static int maxConnections { get; set; }
		public static string incomingPassword { get; set; } = "";
		// No client ever connects to this machine.
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		// The server is player 0; a machine neither serving nor connected is unassigned (-1).
		public static NetworkPlayer player { get { return new NetworkPlayer(isServer ? 0 : -1); } }
		public static double time { get { return Time.realtimeSinceStartup; } }

		public static bool HavePublicAddress() { return false; }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			Debug.Log("Network.InitializeServer(" + connections + ", " + listenPort + ", " + useNat + "): this machine is the server");
			Network.listenPort = listenPort;
			maxConnections = connections;
			isServer = running = true;
			NativeBridge.Later(() => NativeBridge.SendToAll("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string[] IPs, int remotePort)
		{
			Debug.Log("Network.Connect(" + string.Join(",", IPs) + ":" + remotePort + "): no server to reach");
			NativeBridge.Later(() => NativeBridge.SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			if (!running) return;
			Debug.Log("Network.Disconnect()");
			running = false;
			NativeBridge.SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			isServer = false;
		}

		// No player other than this machine exists, so there is nothing to close, remove or destroy.
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { Debug.Log("Network.CloseConnection(" + target + ")"); }
		public static void RemoveRPCs(NetworkPlayer playerID) { Debug.Log("Network.RemoveRPCs(" + playerID + ")"); }
		public static void DestroyPlayerObjects(NetworkPlayer playerID) { Debug.Log("Network.DestroyPlayerObjects(" + playerID + ")"); }
	}

	public sealed class MasterServer
	{
		public static string ipAddress { get; set; }
		public static int port { get; set; }

		public static void ClearHostList() { }

		public static void RequestHostList(string gameTypeName)
		{
			Debug.Log("MasterServer.RequestHostList(" + gameTypeName + "): no host");
			NativeBridge.Later(() => NativeBridge.SendToAll("OnMasterServerEvent", MasterServerEvent.HostListReceived));
		}

		public static HostData[] PollHostList() { return new HostData[0]; }

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			Debug.Log("MasterServer.RegisterHost(" + gameTypeName + ", " + gameName + ", " + comment + ")");
			NativeBridge.Later(() => NativeBridge.SendToAll("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		public static void UnregisterHost() { Debug.Log("MasterServer.UnregisterHost()"); }
	}
}
