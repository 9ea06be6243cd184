// Job 14: leaderboards. At game over the round's high score, the total points and the total GP earned are reported
// to the leaderboard of the mode and type (GameData/leaderboarddata) on the platform's service; show and challenge.
// Nobody is signed in to Google Play, Game Center or GameCircle here, so no service takes a score.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{

	[Fact]
	public void GameOverReportsTheScoresAndNoServiceIsSignedIn()
	{
		Play.Start();
		UIFE.instance.GameStartHelper();
		LoadManager.instance.LoadGame(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.TIME_060);
		// Seventy seconds cover the 60-second clock and the move to game over.
		string log = Play.Log(() => Engine.RunSeconds(70f));					// the clock runs out, no shot taken
		Assert.Equal(GameStateManager.GAME_STATE.GAME_OVER, GameStateManager.instance.gameState);
		// The score is 0 because no shot was taken.
		Assert.Contains("Facebook.SubmitScore(0): no session", log);		// Facebook's board is Three Shots, 60 s
		// No service is signed in, so no board id is reported.
		Assert.DoesNotContain("hoops.leaderboard", log);
		log = Play.Log(() =>
		{
			NativeHandler.instance.SendMessage("SocialShowLeaderboards");
			NativeHandler.instance.SendMessage("SocialIssueChallenge");
		});
		Assert.DoesNotContain("hoops.leaderboard", log);
		Assert.Empty(Engine.Exceptions);
	}

	// The leaderboard of a mode and game type, from GameData/leaderboarddata: one per mode and type, one for all
	// Three Point rounds (reported as type NONE), none for the tutorial (its scores are not reported).
	[Theory]
	[InlineData(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_5, "hoops.leaderboard.three_shots.ball_5")]
	[InlineData(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_090, "hoops.leaderboard.one_shot.time_090")]
	[InlineData(LoadManager.GAME_MODE.THREE_POINT, GameTypeWidget.GAME_TYPE.NONE, "hoops.leaderboard.three_point.none")]
	[InlineData(LoadManager.GAME_MODE.THREE_POINT, GameTypeWidget.GAME_TYPE.TIME_060, null)]
	[InlineData(LoadManager.GAME_MODE.TUTORIAL, GameTypeWidget.GAME_TYPE.BALL_10, null)]
	public void TheLeaderboardIsLookedUpByModeAndType(LoadManager.GAME_MODE mode, GameTypeWidget.GAME_TYPE type, string id)
	{
		Play.Reset();
		LeaderboardManager leaderboards = LeaderboardManager.instance;
		// The lookup is private and static and is found by its parameter types; a rename or a
		// changed signature makes GetMethod return null, and Invoke then fails.
		MethodInfo lookup = typeof(LeaderboardManager).GetMethod("GetLeaderboardData", BindingFlags.NonPublic | BindingFlags.Static,
			new[] { typeof(LoadManager.GAME_MODE), typeof(GameTypeWidget.GAME_TYPE) });
		// A null result means that mode and type have no board.
		LeaderboardData data = (LeaderboardData)lookup.Invoke(null, new object[] { mode, type });
		Assert.Equal(id, data == null ? null : data.googlePlayID);
		// The data gives both platforms the same id for each board.
		Assert.Equal(id, data == null ? null : data.gameCenterID);
	}
}
