// Stand-in for the Amazon GameCircle Unity plugin (AGSClient, AGSLeaderboardsClient, AGSAchievementsClient):
// the service is never ready (not signed in); calls are logged.
using UnityEngine;

public class AGSClient
{
	public static bool IsServiceReady() { return false; }
}

public class AGSLeaderboardsClient
{
	public static void SubmitScore(string leaderboardId, long score, int userData = 0)
	{
		Debug.Log("AGSLeaderboardsClient.SubmitScore(" + leaderboardId + ", " + score + "): service not ready");
	}
}

public class AGSAchievementsClient
{
	public static void UpdateAchievementProgress(string achievementId, float progress, int userData = 0)
	{
		Debug.Log("AGSAchievementsClient.UpdateAchievementProgress(" + achievementId + ", " + progress + "): service not ready");
	}
}
