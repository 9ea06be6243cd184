// Job 13, online 1v1 on the Photon stand-in. The rival's messages arrive as the server delivers them
// (PhotonNetwork.SimulatePlayerConnected / SimulateRPC / SimulatePlayerDisconnected); the rest is the program's own code.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// The settings turn online on and name the server as type, host and port.
	/// </summary>
	const string Settings = "{\"onlineEnabled\": true, \"servers\": \"Server_Photon,127.0.0.1,5055\"}";
	/// <summary>
	/// The fields are name, wins 4, losses 2, ties 1, disconnects 0, streak 3 and platform.
	/// </summary>
	const string RivalCard = "Rival,4,2,1,0,3,IOS";

	[Fact]
	public void OnlineMatchRunsFromTheMenuToARecordedResult()
	{
		PhotonPlayer rival = FindRival(Settings);
		Assert.Equal(NetworkManager.ServerType.Server_Photon, NetworkManager.SERVER_TYPE);
		// This player hosts the room, which is the view these tests take.
		Assert.True(PhotonNetwork.isMasterClient);
		// This player's own card is sent in the same format as the rival's.
		Assert.Equal(AccessoryCustomizer.instance.playerData.GetStringData(), Sent("UpdateOpponentData")[0]);
		Assert.NotEmpty((byte[])Sent("UpdateOpponentPic")[0]);
		// The record is wins-losses-ties from the rival's card: 4-2-1.
		Assert.Equal("4-2-1", Label(UILoad.instance.onlineOpponentWidget.transform, "Record"));

		PhotonNetwork.SimulateRPC(rival, "ReadyOnlineGame");
		Engine.RunSeconds(8f);
		// The host chooses the mode and type and sends them as ints.
		Assert.Equal(new object[] { (int)LoadManager.GAME_MODE.ONE_SHOT, (int)GameTypeWidget.GAME_TYPE.TIME_060 }, Sent("LoadGameRemote"));
		Assert.Equal(GameStateManager.GAME_STATE.LOAD, GameStateManager.instance.gameState);
		Assert.True(UILoad.instance.transform.Find("Anchor/OnlinePanel").GetComponent<UIPanel>().enabled);
		PhotonNetwork.SimulateRPC(rival, "PlayerLoadedIntoGame");
		RunUntil(GameStateManager.GAME_STATE.GAME);
		// 250 = the 500 GP start less the 250 fee, charged by the time the round starts.
		Assert.Equal(250, SaveLoadManager.instance.currency);

		StatsManager.instance.AddScore(20);
		// Each score change is sent to the rival.
		Assert.Equal(20, Sent("UpdateOpponentsScore")[0]);
		PhotonNetwork.SimulateRPC(rival, "UpdateOpponentsScore", 30);
		PhotonNetwork.SimulateRPC(rival, "UpdateOpponentsClutchPoints", 5);
		PhotonNetwork.SimulateRPC(rival, "UpdateOpponentsFireState", (int)Basketball.BALL_STATE.ON_FIRE);
		Assert.Equal("30", Label(HUD3D.instance.transform, "Panel/Anchor_TopLeft/Grid/02_OpponentScore/Label"));
		// 35 = 30 score + 5 clutch points.
		Assert.Equal(35, StatsManager.instance.opponentsEarnedTotalScore);
		// HUD3D keeps the rival's ball state in a private field, which is read by reflection here.
		Assert.Equal(Basketball.BALL_STATE.ON_FIRE, typeof(HUD3D).GetField("OpponentBallStateUI", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(HUD3D.instance));

		EndRound(rival);
		Assert.Contains("lost", Label(UIGame.instance.transform, "Anchor/MasterPanel/GameOverOnlineVsResults/Title/Label"));
		// A loss pays nothing back; the fee stays paid.
		Assert.Equal(250, SaveLoadManager.instance.currency);
		Assert.Equal(1, SaveLoadManager.instance.onlineLosses);
		Assert.Empty(Engine.Exceptions);
	}

	// Online needs the settings from the server (and the connectivity check); the agreement offers play when GP covers the fee.
	[Theory]
	[InlineData(true, 500, UIFE.SCREEN.ONLINE_AGREEMENT, true)]
	[InlineData(true, 100, UIFE.SCREEN.ONLINE_AGREEMENT, false)]
	[InlineData(false, 500, UIFE.SCREEN.MAIN_MENU, false)]
	public void OnlinePlayNeedsTheSettingsAndTheFee(bool served, int currency, UIFE.SCREEN screen, bool playOffered)
	{
		StartOnline(served ? Settings : null);
		SaveLoadManager.instance.currency = currency;
		UIFE.instance.OnClick_PlayOnline();
		Engine.RunSeconds(1f);
		Assert.Equal(screen, UIFE.currentScreen);
		Transform agreement = UIFE.instance.transform.Find("2D Foreground/Anchor/MasterPanel/OnlineAgreement");
		Assert.Equal(playOffered, agreement.Find("PlayButton").gameObject.activeInHierarchy);
		// GetMoreGP takes Play's place when the settings came but GP is below the fee, as with 100
		// < 250.
		Assert.Equal(served && !playOffered, agreement.Find("GetMoreGP").gameObject.activeInHierarchy);
	}

	// Win pays the reward, loss nothing, tie refunds the fee less the rematch bonus; defaults or the server's values.
	[Theory]
	[InlineData(Settings, 40, 35, 225, "won", 1, 0, 0)]
	[InlineData(Settings, 30, 35, -250, "lost", 0, 1, 0)]
	[InlineData(Settings, 35, 35, -25, "tied", 0, 0, 1)]
	[InlineData("{\"onlineEnabled\": true, \"servers\": \"Server_Photon,127.0.0.1,5055\", \"ONLINE_VS_COST_KEY\": 100, \"ONLINE_REMATCH_BONUS_KEY\": 10}", 35, 35, -10, "tied", 0, 0, 1)]
	public void ResultPaysAndRecords(string settings, int mine, int theirs, int gained, string title, int wins, int losses, int ties)
	{
		// Gains from the 500 start: a win is +225, the 475 reward less the 250 fee; a loss is
		// -250; a tie is -25, the fee back less the 25 rematch bonus. With a server fee of 100 and
		// a bonus of 10, a tie is -10.
		PlayMatch(settings, mine, theirs);
		Assert.Equal(500 + gained, SaveLoadManager.instance.currency);
		Assert.Contains(title, Label(UIGame.instance.transform, "Anchor/MasterPanel/GameOverOnlineVsResults/Title/Label"));
		SaveLoadManager save = SaveLoadManager.instance;
		Assert.Equal(new long[] { wins, losses, ties }, new[] { save.onlineWins, save.onlineLosses, save.onlineTies });
	}

	[Fact]
	public void RematchPaysTheBonusAndTheFeeAgain()
	{
		PhotonPlayer rival = PlayMatch(Settings, 40, 35);
		GameObject rematch = UIGame.instance.transform.Find("Anchor/MasterPanel/GameOverOnlineVsResults/Anchor_BottomRight/Re-match").gameObject;
		Assert.True(rematch.activeInHierarchy);
		long before = SaveLoadManager.instance.currency;
		UIGame.instance.PlayAgain();
		Assert.Equal((int)OnlinePlayerData.P2P_STATUS.REMATCH, Sent("UpdateP2PStatus")[0]);
		PhotonNetwork.SimulateRPC(rival, "UpdateP2PStatus", (int)OnlinePlayerData.P2P_STATUS.REMATCH);
		PhotonNetwork.SimulateRPC(rival, "PlayerLoadedIntoGame");
		RunUntil(GameStateManager.GAME_STATE.GAME);
		// The rematch pays the 25 bonus and charges the 250 fee again.
		Assert.Equal(before + 25 - 250, SaveLoadManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}

	// The host's view: the rival leaving (a client code) wins by default, its own lost connection (a server code)
	// is a loss and a disconnect; after the result, the rival leaving only withdraws the rematch.
	[Theory]
	[InlineData("rival leaves in the round", 475, 1, 0, 0)]
	[InlineData("connection lost in the round", 0, 0, 1, 1)]
	[InlineData("rival leaves after the result", 475, 1, 0, 0)]
	public void DisconnectIsScoredByItsCode(string how, int paid, int wins, int losses, int disconnects)
	{
		PhotonPlayer rival = StartRound(Settings);
		if (how.EndsWith("after the result"))
		{
			StatsManager.instance.AddScore(40);
			EndRound(rival);
		}
		if (how.StartsWith("rival leaves"))
		{
			PhotonNetwork.SimulatePlayerDisconnected(rival);
		}
		else
		{
			// The host's own lost connection is given by its server code.
			NetworkManager.instance.HandleDisconnectCode(NetworkManager.DisconnectCode.Code_ServerLostConnection);
		}
		Engine.RunSeconds(5f);
		SaveLoadManager save = SaveLoadManager.instance;
		// 475 is the win reward; a lost connection pays nothing back.
		Assert.Equal(500 - 250 + paid, save.currency);
		Assert.Equal(new long[] { wins, losses, disconnects }, new[] { save.onlineWins, save.onlineLosses, save.onlineDisconnects });
		// In every case the rematch is not offered.
		Assert.False(UIGame.instance.transform.Find("Anchor/MasterPanel/GameOverOnlineVsResults/Anchor_BottomRight/Re-match").gameObject.activeInHierarchy);
		Assert.Empty(Engine.Exceptions);
	}

	// The player card travels as "name,wins,losses,ties,disconnects,streak,platform"; bad numbers read 0, an unknown platform NONE.
	[Theory]
	[InlineData(RivalCard, "Rival", 4, 2, 1, 0, 3, OnlinePlayerData.PLAYER_PLATFORM.IOS, RivalCard)]
	[InlineData("Ann,x,2,,0,1,MARS", "Ann", 0, 2, 0, 0, 1, OnlinePlayerData.PLAYER_PLATFORM.NONE, "Ann,0,2,0,0,1,NONE")]
	public void PlayerCardString(string card, string name, long wins, long losses, long ties, long disconnects, long streak, OnlinePlayerData.PLAYER_PLATFORM platform, string sentBack)
	{
		OnlinePlayerData data = ScriptableObject.CreateInstance<OnlinePlayerData>();
		data.ParseStringData(card);
		Assert.Equal(name, data.playerName);
		Assert.Equal(new[] { wins, losses, ties, disconnects, streak }, new[] { data.wins, data.losses, data.ties, data.disconnects, data.winStreak });
		Assert.Equal(platform, data.platform);
		Assert.Equal(sentBack, data.GetStringData());
	}

	// Boots with the online settings served from this machine (or a 404 when null) and waits for the connectivity check.
	static void StartOnline(string settings)
	{
		using (new SettingsServer(settings))
		{
			Play.Start();
			// The loop runs at most 2000 frames 5 ms apart, about 10 s. Without the settings,
			// ENABLE_ONLINE stays false and every frame runs; the server stops when the block
			// ends.
			for (int i = 0; i < 2000 && !NetworkManager.ENABLE_ONLINE; i++)
			{
				Engine.Frame();
				Thread.Sleep(5);
			}
		}
	}

	// Agrees, picks a court, goes; the rival joins and sends its card, photo and status as its client would.
	static PhotonPlayer FindRival(string settings)
	{
		StartOnline(settings);
		UIFE ui = UIFE.instance;
		ui.OnClick_PlayOnline();
		ui.OnClick_PlayOnlineAgree();
		ui.SendMessage("SetDestinationPracticeCourt");
		Engine.RunSeconds(1f);
		ui.OnClick_DestinationGo();
		Engine.RunSeconds(1f);
		PhotonPlayer rival = PhotonNetwork.SimulatePlayerConnected();
		Engine.RunFrames(2);
		PhotonNetwork.SimulateRPC(rival, "UpdateP2PStatus", (int)OnlinePlayerData.P2P_STATUS.CONNECTED);
		PhotonNetwork.SimulateRPC(rival, "UpdateOpponentData", RivalCard);
		// Any valid PNG serves as the photo.
		PhotonNetwork.SimulateRPC(rival, "UpdateOpponentPic", new Texture2D(4, 4).EncodeToPNG());
		return rival;
	}

	// Both ready, both loaded: the round starts.
	static PhotonPlayer StartRound(string settings)
	{
		PhotonPlayer rival = FindRival(settings);
		PhotonNetwork.SimulateRPC(rival, "ReadyOnlineGame");
		Engine.RunSeconds(8f);
		PhotonNetwork.SimulateRPC(rival, "PlayerLoadedIntoGame");
		RunUntil(GameStateManager.GAME_STATE.GAME);
		return rival;
	}

	static PhotonPlayer PlayMatch(string settings, int mine, int theirs)
	{
		PhotonPlayer rival = StartRound(settings);
		StatsManager.instance.AddScore(mine);
		PhotonNetwork.SimulateRPC(rival, "UpdateOpponentsScore", theirs);
		EndRound(rival);
		return rival;
	}

	// The clock runs out; the rival finishes too and the result is tallied.
	static void EndRound(PhotonPlayer rival)
	{
		RunUntil(GameStateManager.GAME_STATE.GAME_OVER);
		PhotonNetwork.SimulateRPC(rival, "PlayerFinishedGame");
		Engine.RunSeconds(5f);
	}

	static void RunUntil(GameStateManager.GAME_STATE state)
	{
		// At most 90 s of game time. It does not fail on a timeout; the caller's asserts do.
		for (int i = 0; i < 90 && GameStateManager.instance.gameState != state; i++)
		{
			Engine.RunSeconds(1f);
		}
	}

	// The parameters of the last RPC of that name that this player sent to the room.
	static object[] Sent(string methodName)
	{
		// Last throws if no RPC of that name was sent, which fails the test.
		return PhotonNetwork.sentRPCs.Last(r => r.methodName == methodName).parameters;
	}

	static string Label(Transform root, string path)
	{
		return root.Find(path).GetComponent<UILabel>().text;
	}

	// The online settings server for one boot: 127.0.0.1 on a free port with WWW pointed at it, answering every
	// request with the settings (404 when null); it stops when disposed or after 30 seconds.
	sealed class SettingsServer : IDisposable
	{
		/// <summary>
		/// With port 0, the system picks a free port.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly CancellationTokenSource stop = new CancellationTokenSource(TimeSpan.FromSeconds(30));

		public SettingsServer(string body)
		{
			listener.Start();
			// Stopping the listener ends a pending accept, so the accept loop ends with the
			// server.
			stop.Token.Register(listener.Stop);
			// WWW requests go to this port while it is set.
			WWW.localPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			// Content-Length counts UTF-8 bytes, not characters; a null body sends length 0 and no
			// body.
			byte[] answer = Encoding.UTF8.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Length: "
				+ Encoding.UTF8.GetByteCount(body ?? "") + "\r\nConnection: close\r\n\r\n" + body);
			Task.Run(async () =>
			{
				while (!stop.IsCancellationRequested)
				{
					using (TcpClient client = await listener.AcceptTcpClientAsync(stop.Token))
					{
						NetworkStream stream = client.GetStream();
						// One read takes the request without parsing it; every request gets the
						// same answer.
						await stream.ReadAsync(new byte[4096], 0, 4096, stop.Token);
						await stream.WriteAsync(answer, 0, answer.Length, stop.Token);
					}
				}
			});
		}

		/// <summary>
		/// The port goes back to 0 so later WWW requests do not come here.
		/// </summary>
		public void Dispose() { stop.Cancel(); WWW.localPort = 0; }
	}
}
