// Stand-in for the studio's Google Play Games bridge (native code): the player is never signed in; calls are logged.
using UnityEngine;

public static class GooglePlay
{
	public static bool IsSignedIn() { return false; }

	public static void ShowLoggedInWindow() { Debug.Log("GooglePlay.ShowLoggedInWindow()"); }
	public static void ShowLoggedOutWindow() { Debug.Log("GooglePlay.ShowLoggedOutWindow(): not signed in"); }
	public static void ShowLeaderboards() { Debug.Log("GooglePlay.ShowLeaderboards(): not signed in"); }
	public static void ShowLeaderboard(string leaderboardId) { Debug.Log("GooglePlay.ShowLeaderboard(" + leaderboardId + "): not signed in"); }
	public static void SubmitScore(string leaderboardId, long score) { Debug.Log("GooglePlay.SubmitScore(" + leaderboardId + ", " + score + "): not signed in"); }
	public static void UnlockAchievement(string achievementId) { Debug.Log("GooglePlay.UnlockAchievement(" + achievementId + "): not signed in"); }
}
