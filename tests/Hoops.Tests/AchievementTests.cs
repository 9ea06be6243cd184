// Job 8: achievements from GameData/achievementdata: progress from the game's events, unlocked once with their
// reward, reported to the platform (Android here: Google Play is not signed in, the Facebook bridge is told).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	static MissionEventDispatcher Events { get { return MissionEventDispatcher.instance; } }

	[Fact]
	public void AnAchievementUnlocksOncePaysItsRewardAndIsReported()
	{
		Play.Start();
		SaveLoadManager save = SaveLoadManager.instance;
		Saves.InRound();
		long gp = save.currency;
		// The console is swapped to catch the platform report lines. It is restored in finally so
		// that a throwing event does not leave it swapped for later tests.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			// The second basket must not unlock, pay or report again. The asserts expect one of
			// each.
			Events.OnIncrementBaskets(null, 1);	// "First Basket": 50 GP
			Events.OnIncrementBaskets(null, 1);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(new[] { 1 }, save.GetUnlockedAchievements());
		Assert.Equal(gp + 50, save.currency);
		Assert.Single(log.ToString().Split('\n'), line => line.Trim() == "Facebook.ReportAchievement(hoops.achievement.01): no session");
		Assert.DoesNotContain("GooglePlay.UnlockAchievement", log.ToString());
		Assert.Empty(Engine.Exceptions);
	}

	// ACCUMULATIVE progress runs on across rounds; SINGLE_GAME and CONSECUTIVE start again each round
	// (Game.StartGame), and a miss breaks a CONSECUTIVE run.
	[Fact]
	public void TrackTypesDecideWhatARoundStartKeeps()
	{
		Play.Start();
		SaveLoadManager save = SaveLoadManager.instance;
		Saves.InRound();
		for (int i = 0; i < 6; i++) Events.OnUsePowerup(null, UIPowerup.POWERUP.MAGNET);	// "Power Player": 10 powerups
		Events.OnIncrementPoints(null, 150);	// "High Scorer": 200 points in one game
		// This stands in for a round start. Power Player then needs 6 + 4 = 10 kept uses, while
		// High Scorer's 150 is dropped, so 150 + 150 never reaches 200.
		AchievementManager.instance.ResetAchievementProgress();

		for (int i = 0; i < 4; i++) Events.OnUsePowerup(null, UIPowerup.POWERUP.MAGNET);
		Events.OnIncrementPoints(null, 150);
		// The miss ends the first run at 2 swishes. The two after it make only 2, so Sharpshooter
		// waits for the third swish below.
		foreach (Basketball.SHOT_TYPE shot in new[] { Basketball.SHOT_TYPE.SWISH, Basketball.SHOT_TYPE.SWISH, Basketball.SHOT_TYPE.MISS, Basketball.SHOT_TYPE.SWISH, Basketball.SHOT_TYPE.SWISH })
		{
			Events.OnShotTypeMade(null, shot);	// "Sharpshooter": 3 swishes in a row
		}
		Assert.Equal(new[] { 12 }, save.GetUnlockedAchievements());
		Events.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
		Assert.Equal(new[] { 12, 10 }, save.GetUnlockedAchievements());
	}

	// A powerup reward adds uses of that powerup; 9 baskets in a row then a miss is not 10 in a row.
	[Fact]
	public void APowerupRewardAddsUses()
	{
		Play.Start();
		SaveLoadManager save = SaveLoadManager.instance;
		long gp = save.currency;
		// A run of 9 that is broken by 0 must leave Hot Hand locked.
		Events.OnUpdateConsecutiveBaskets(null, 9);
		Events.OnUpdateConsecutiveBaskets(null, 0);
		Assert.Empty(save.GetUnlockedAchievements());
		for (int i = 1; i <= 10; i++) Events.OnUpdateConsecutiveBaskets(null, i);	// "Hot Hand": 3 multi-balls
		Assert.Equal(new[] { 6 }, save.GetUnlockedAchievements());
		Assert.Equal(3, save.GetPowerupUses(UIPowerup.POWERUP.MULTI_BALL));
		// The reward is in multi-ball uses, so the GP balance stays unchanged.
		Assert.Equal(gp, save.currency);
	}

	// Every row of achievementdata has the sixteen columns the parser reads and names the enums know (an unknown
	// name would stop the start).
	[Fact]
	public void AchievementDataRowsMatchTheParser()
	{
		string[] rows = File.ReadAllLines(Path.Combine(Engine.ResourcesRoot, "GameData/achievementdata.txt")).Skip(1).ToArray();
		Assert.Equal(12, rows.Select(r => r.Split('\t')[0]).Distinct().Count());
		foreach (string[] v in rows.Select(r => r.Split('\t')))
		{
			Assert.Equal(16, v.Length);
			// Columns 3 and 5 are requirements, 7 is the track type and 13 is the reward type.
			Assert.True(Enum.IsDefined(typeof(TaskData.TASK_REQUIREMENT), v[3]) && Enum.IsDefined(typeof(TaskData.TASK_REQUIREMENT), v[5]), v[0]);
			Assert.True(Enum.IsDefined(typeof(TaskData.TASK_TRACK_TYPE), v[7]), v[0]);
			Assert.True(Enum.IsDefined(typeof(TaskData.REWARD_TYPE), v[13]), v[0]);
		}

		// a row with a blank column (no Amazon ID) is read whole, not dropped
		AchievementData blank = new AchievementData("13\tNet Gain\tMake a basket.\tBASKETS\t1\tNONE\t0\tSINGLE_GAME\t10\tgc.13\tgp.13\t\tFalse\tCURRENCY\t50\tfb.13");
		Assert.Equal(13, blank.id);
		Assert.Equal("fb.13", blank.facebookID);
	}
}
