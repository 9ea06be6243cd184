// Stand-in for Unity's Social API: UnityEngine.Social, UnityEngine.SocialPlatforms (ILocalUser, IAchievement,
// TimeScope) and UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform. No social platform is signed in:
// the local user is not authenticated, no achievement loads, a reset answers false; calls are logged.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public enum TimeScope { Week }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ResetAllAchievements(Action<bool> callback)
		{
			Debug.Log("GameCenterPlatform.ResetAllAchievements(): not authenticated");
			callback(false);
		}

		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			Debug.Log("GameCenterPlatform.ShowLeaderboardUI(" + leaderboardID + ", " + timeScope + "): not authenticated");
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}

		static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			Debug.Log("Social.LoadAchievements(): not authenticated, none");
			callback(new IAchievement[0]);
		}

		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI(): not authenticated"); }
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI(): not authenticated"); }
	}
}
