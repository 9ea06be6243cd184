// Job 7: missions from GameData/missiondata, progress from the game's events (raised through
// MissionEventDispatcher as the round's code raises them), completion, the reward paid once, new missions drawn.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	static MissionEventDispatcher Events { get { return MissionEventDispatcher.instance; } }

	static string Label(string widget, string part)
	{
		return UIFE.instance.transform.Find("2D Foreground/Anchor/OverlayPanel/Missions/" + widget + "/" + part).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ThreeMissionsAreShownProgressInARoundAndArePaidAfterIt()
	{
		Play.Start();
		MissionManager missions = MissionManager.instance;
		MissionData easy = missions.currentEasyMission;
		// Ids by difficulty in missiondata: easy 1-4, medium 5-8, hard 9-12.
		Assert.InRange(easy.id, 1, 4);
		Assert.InRange(missions.currentMediumMission.id, 5, 8);
		Assert.InRange(missions.currentHardMission.id, 9, 12);

		GameObject panelFE = UIFE.instance.transform.Find("2D Foreground/Anchor/OverlayPanel/Missions").gameObject;
		UIFE.instance.OnClick_Missions();
		Engine.RunFrames(2);
		Assert.True(panelFE.activeInHierarchy);
		// The panel lists the hardest first: Mission0 is hard and Mission2 is easy.
		Assert.Equal(missions.currentHardMission.description, Label("Mission0", "Label"));
		Assert.Equal("500 GP", Label("Mission0", "RewardLabel"));
		Assert.Equal(missions.currentMediumMission.description, Label("Mission1", "Label"));
		Assert.Equal(easy.description, Label("Mission2", "Label"));
		Assert.Equal("100 GP", Label("Mission2", "RewardLabel"));
		Play.Click("FE/UIFE/2D Foreground/Anchor/OverlayPanel/Common/Close");
		Assert.False(panelFE.activeInHierarchy);

		long gp = SaveLoadManager.instance.currency;
		UIFE.instance.PlayGame();
		// Eight seconds to load into the round.
		Engine.RunSeconds(8f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME, GameStateManager.instance.gameState);
		Saves.PlayEasyMissionEvents();
		Assert.True(easy.requirementsMet);
		// The id is saved as completed as soon as the mission is met, before game over.
		Assert.Equal(new[] { easy.id }, SaveLoadManager.instance.GetCompletedMissions(MissionData.DIFFICULTY_LEVEL.EASY));

		// the clock runs out: the game-over screen pays the completed mission and draws a new one
		Engine.RunSeconds(75f);
		MissionData next = missions.currentEasyMission;
		Transform panel = UIGame.instance.transform.Find("Anchor/MasterPanel/Missions");
		Assert.Equal("100 GP", panel.Find("03_MissionReward/Value").GetComponent<UILabel>().text);
		Assert.Equal(next.description, panel.Find("02_Mission2/Label").GetComponent<UILabel>().text);
		// The new easy mission is never the one just done.
		Assert.NotEqual(easy.id, next.id);
		Assert.True(SaveLoadManager.instance.HasClaimedReward(easy.id));
		Assert.Equal(gp + 100 + 50, SaveLoadManager.instance.currency);	// the mission, and "First Basket"
		Assert.Empty(Engine.Exceptions);

		Saves.Restart();
		// The drawn mission is saved, so a restart keeps it.
		Assert.Equal(next.id, MissionManager.instance.currentEasyMission.id);
	}

	// SINGLE_GAME and CONSECUTIVE progress starts again each round (Game.StartGame), ACCUMULATIVE keeps it;
	// a miss breaks a CONSECUTIVE run only.
	[Fact]
	public void TrackTypesKeepOrDropProgress()
	{
		Saves.StartWithMissions(4, 5, 11);	// 2 swishes (accumulative), 3 in a row (single game), 5 swishes in a row (consecutive)
		MissionManager missions = MissionManager.instance;
		Saves.InRound();
		// Hard counts swishes in a row: the miss resets it, so the last swish leaves 1.
		Events.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
		Events.OnShotTypeMade(null, Basketball.SHOT_TYPE.MISS);
		Events.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
		// Medium takes the consecutive count as given, 2.
		Events.OnUpdateConsecutiveBaskets(null, 2);
		Assert.Equal(1f, missions.currentHardMission.primaryCurrentNum);
		Assert.Equal(2f, missions.currentMediumMission.primaryCurrentNum);

		// As at round start, single-game and consecutive progress go back to 0; the accumulative
		// easy mission stays met.
		missions.ResetMissionProgress();
		Assert.Equal(0f, missions.currentMediumMission.primaryCurrentNum);
		Assert.Equal(0f, missions.currentHardMission.primaryCurrentNum);
		Assert.True(missions.currentEasyMission.requirementsMet);
	}

	// A two-part mission counts its second target only once the first is reached, and stops listening once done.
	[Fact]
	public void SecondTargetCountsAfterTheFirstAndCompletionStopsProgress()
	{
		Saves.StartWithMissions(1, 8, 9);	// medium 8: 25 baskets, then 100 GP
		MissionData mission = MissionManager.instance.currentMediumMission;
		Saves.InRound();
		// Currency earned before the first target is reached does not count.
		Events.OnIncrementCurrency(null, 100);
		// Thirty baskets stop at the target, 25.
		for (int i = 0; i < 30; i++) Events.OnIncrementBaskets(null, 1);
		Assert.Equal(25f, mission.primaryCurrentNum);
		Assert.Equal(0f, mission.secondaryCurrentNum);
		Assert.False(mission.requirementsMet);

		// 60 + 60 = 120 GP, held at the target, 100.
		Events.OnIncrementCurrency(null, 60);
		Events.OnIncrementCurrency(null, 60);
		Assert.True(mission.requirementsMet);
		Assert.Equal(100f, mission.secondaryCurrentNum);
		Assert.Contains(8, SaveLoadManager.instance.GetCompletedMissions(MissionData.DIFFICULTY_LEVEL.MEDIUM));
		// Once done, the mission no longer listens, so the reset progress stays 0 after more
		// events.
		Events.OnIncrementCurrency(null, 60);
		mission.ResetTaskProgress();
		Events.OnIncrementBaskets(null, 1);
		Assert.Equal(0f, mission.primaryCurrentNum);
	}

	// Two targets that listen to one event (two shot types) count each shot once.
	[Fact]
	public void TargetsSharingOneEventCountEachShotOnce()
	{
		Play.Start();
		Saves.InRound();
		MissionData mission = new MissionData { primaryRequirement = TaskData.TASK_REQUIREMENT.SHOT_SWISH, primaryTarget = "3", secondaryRequirement = TaskData.TASK_REQUIREMENT.SHOT_BANK, secondaryTarget = "1" };
		mission.InitEventListeners();
		Events.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
		// The count is 1, not 2: the swish counts once, though both targets listen to shots.
		Assert.Equal(1f, mission.primaryCurrentNum);
	}

	// The primary reward is paid once (kept in the save); a mission done again pays the secondary one. The 2x and
	// 4x options multiply currency rewards.
	[Theory]
	[InlineData(0, 0, 100, 50)]
	[InlineData(1, 0, 200, 100)]
	[InlineData(1, 1, 400, 200)]
	public void PrimaryRewardIsPaidOnceThenTheSecondary(int doubleGP, int quadGP, int first, int again)
	{
		Saves.StartWithMissions(1, 5, 9);
		PlayerPrefs.SetInt(GameEngine.OptionsCurrencyDoubleKey, doubleGP);
		PlayerPrefs.SetInt(GameEngine.OptionsCurrencyQuadKey, quadGP);
		SaveLoadManager save = SaveLoadManager.instance;
		MissionData mission = MissionManager.instance.currentEasyMission;
		// 100 is the primary reward and 50 the secondary.
		Assert.Equal("100", mission.rewardValue);
		TaskData.REWARD_TYPE type;
		string value;
		long gp = save.currency;
		// value is what was paid after the multiplier: 100, 200 with 2x, and 400 with both options
		// on.
		mission.ClaimReward(out type, out value);
		Assert.Equal(gp + first, save.currency);
		Assert.Equal(first.ToString(), value);
		// After the claim, the reward shown is the secondary one.
		Assert.Equal("50", mission.rewardValue);

		// Saved before the restart, so the claim survives it.
		save.SaveData();
		Saves.Restart();
		save = SaveLoadManager.instance;
		gp = save.currency;
		MissionManager.instance.currentEasyMission.ClaimReward(out type, out value);
		Assert.Equal(gp + again, save.currency);
		// totalCurrency counts both payments: 100 + 50 = 150 with no multiplier.
		Assert.Equal(first + again, save.totalCurrency);
	}

	// Completed missions are not drawn again until every mission of that difficulty is done; then the pool refills.
	[Fact]
	public void NewMissionsAreDrawnFromThoseNotDoneUntilAllAreDone()
	{
		Play.Start();
		Saves.InRound();
		MissionManager missions = MissionManager.instance;
		int[] drawn = new int[4];
		for (int i = 0; i < 4; i++)
		{
			drawn[i] = missions.currentEasyMission.id;
			Saves.PlayEasyMissionEvents();
			Assert.True(missions.currentEasyMission.requirementsMet);
			missions.GetNewEasyMission();
		}
		// Four draws give all four easy missions, none twice.
		Assert.Equal(new[] { 1, 2, 3, 4 }, drawn.OrderBy(id => id));
		// Once all four are done, the completed list starts over, holding only the last one.
		Assert.Equal(new[] { drawn[3] }, SaveLoadManager.instance.GetCompletedMissions(MissionData.DIFFICULTY_LEVEL.EASY));
		Assert.InRange(missions.currentEasyMission.id, 1, 4);
	}

	// Every row of missiondata is read as written: twelve columns and names the enums know (the parser would
	// otherwise drop the row or fall back to a default silently).
	[Fact]
	public void MissionDataRowsMatchTheParser()
	{
		// The first line is the header.
		string[] rows = File.ReadAllLines(Path.Combine(Engine.ResourcesRoot, "GameData/missiondata.txt")).Skip(1).ToArray();
		Assert.Equal(12, rows.Length);
		foreach (string[] v in rows.Select(r => r.Split('\t')))
		{
			Assert.Equal(12, v.Length);
			// Columns 2 and 4 hold requirements, 6 the difficulty, 7 the track type, and 8 and 10
			// reward types. The row's first column names it in a failure.
			Assert.True(Enum.IsDefined(typeof(TaskData.TASK_REQUIREMENT), v[2]) && Enum.IsDefined(typeof(TaskData.TASK_REQUIREMENT), v[4]), v[0]);
			Assert.True(Enum.IsDefined(typeof(MissionData.DIFFICULTY_LEVEL), v[6]), v[0]);
			Assert.True(Enum.IsDefined(typeof(TaskData.TASK_TRACK_TYPE), v[7]), v[0]);
			Assert.True(Enum.IsDefined(typeof(TaskData.REWARD_TYPE), v[8]) && Enum.IsDefined(typeof(TaskData.REWARD_TYPE), v[10]), v[0]);
		}
	}
}
