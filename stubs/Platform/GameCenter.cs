// Stand-in for the studio's iOS Game Center bridge (native code): the player is never signed in, calls are
// logged, a score submission answers false on a later frame.
using System;
using UnityEngine;

public static class GameCenter
{
	public static void SignIn(bool b) { Debug.Log("GameCenter.SignIn(" + b + "): not signed in"); }

	public static void ShowWindow(bool b) { Debug.Log("GameCenter.ShowWindow(" + b + "): not signed in"); }

	public static void SubmitScore(string leaderboardId, long score, Action<bool> callback)
	{
		Debug.Log("GameCenter.SubmitScore(" + leaderboardId + ", " + score + "): not signed in");
		NativeBridge.Later(() => callback(false));
	}

	public static void Challenge(string leaderboardId, long score) { Debug.Log("GameCenter.Challenge(" + leaderboardId + ", " + score + "): not signed in"); }

	public static void SubmitAchievement(string achievementId, float progress)
	{
		Debug.Log("GameCenter.SubmitAchievement(" + achievementId + ", " + progress + "): not signed in");
	}
}
