// Job 9: what SaveLoadManager keeps survives a restart through the encrypted file and its hashes; the new-player
// save when there is no file; the cloud copy handed on; the licence check (Application.genuine is false) in force.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// Starting the program again on the same save folder, or on a save that already holds given missions.
public static class Saves
{
	/// <summary>
	/// The tests read and rewrite the save file at this path directly, outside SaveLoadManager.
	/// </summary>
	public static string File { get { return Path.Combine(Application.persistentDataPath, SaveLoad.saveLoadFilename); } }

	public static void Restart()
	{
		// The folder is taken before Play.Reset and set back after it, so Boot.Start reads the
		// save written before the restart and not a fresh one.
		string folder = Application.persistentDataPath;
		Play.Reset();
		Application.persistentDataPath = folder;
		Boot.Start();
		Engine.RunSeconds(3f);
	}

	// A returning player whose save holds these current missions (easy, medium, hard ids of missiondata).
	public static void StartWithMissions(params int[] ids)
	{
		// The missions are written into the save before Boot.Start so that start-up reads them as
		// a returning player's.
		Play.Reset();
		SaveLoadManager save = SaveLoadManager.instance;
		// Loading first keeps the rest of the save as it was; only the current missions are
		// replaced.
		save.LoadData();
		// Only the id is set, so each mission starts with no progress.
		save.SetCurrentMissions(ids.Select(id => new MissionData { id = id }).ToArray());
		save.SaveData();
		Boot.Start();
		Engine.RunSeconds(3f);
	}

	// Everything that completes any easy mission of missiondata (baskets, points, games played, swishes), raised
	// through MissionEventDispatcher as a round raises it.
	public static void PlayEasyMissionEvents()
	{
		MissionEventDispatcher events = MissionEventDispatcher.instance;
		for (int i = 0; i < 5; i++) events.OnIncrementBaskets(null, 1);
		events.OnIncrementPoints(null, 20);
		for (int i = 0; i < 3; i++) events.OnGamePlayed(null, 1);
		for (int i = 0; i < 2; i++) events.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
	}

	// The events of a round count for the mode being played.
	public static void InRound()
	{
		// ONE_SHOT is also the mode whose per-mode counts the tests set and read back.
		LoadManager.instance.myGameMode = LoadManager.GAME_MODE.ONE_SHOT;
	}
}

public class SaveLoadTests
{
	[Fact]
	public void ProgressSurvivesARestartThroughTheEncryptedFile()
	{
		Saves.StartWithMissions(4, 7, 11);
		SaveLoadManager save = SaveLoadManager.instance;
		MissionManager missions = MissionManager.instance;
		// One swish and one magnet use in a round: after the restart, one swish and one basket are
		// counted, one powerup use is made, and each current mission's progress is 1.
		Saves.InRound();
		MissionEventDispatcher.instance.OnShotTypeMade(null, Basketball.SHOT_TYPE.SWISH);
		MissionEventDispatcher.instance.OnUsePowerup(null, UIPowerup.POWERUP.MAGNET);
		save.currency = 1234;
		save.SetHighScoreFromTypeAndMode(77, LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_060);
		save.gamesPlayed = 3;
		// This per-mode count is separate from gamesPlayed on the line above, and both are checked
		// after the restart.
		save.IncrementGamesPlayedInMode(LoadManager.GAME_MODE.ONE_SHOT, 3);
		// The saved character keeps the accessory list it already had, so only the other fields
		// change.
		string outfit = save.LoadCharacter("Male").accessoryList;	// as the customizer keeps it
		save.SaveCharacter("Male", new CharacterData("ANN", "HOOPERS", "23", outfit, true, 40));
		save.currentCharacter = "Male";
		// The magnet uses held (4) are checked apart from the uses made (1, from the event above).
		save.AddUsesFromType(UIPowerup.POWERUP.MAGNET, 4);
		save.SetPowerupLock(UIPowerup.POWERUP.FREEZE_TIME, false);
		save.AddToBonusTotals(Bonus.BONUS_TYPE.SCORE, 9);
		save.ClaimReward(4);
		// The missions are written again after the events so that their progress of 1 is saved and
		// not the zero from StartWithMissions.
		save.SetCurrentMissions(new[] { missions.currentEasyMission, missions.currentMediumMission, missions.currentHardMission });
		save.SaveData();
		// On disk no node name can be read. Decrypted, the file is XML holding a Currency element.
		Assert.DoesNotContain("Currency", System.IO.File.ReadAllText(Saves.File));
		Assert.Contains("<Currency", DecryptEncrypt.Decrypt(System.IO.File.ReadAllText(Saves.File)));

		Saves.Restart();
		save = SaveLoadManager.instance;
		missions = MissionManager.instance;
		Assert.Equal(1234, save.currency);
		Assert.Equal(77, save.GetHighScoreFromTypeAndMode(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_060));
		Assert.Equal(3, save.gamesPlayed);
		// An increment of 0 returns the stored count without changing it.
		Assert.Equal(3, save.IncrementGamesPlayedInMode(LoadManager.GAME_MODE.ONE_SHOT, 0));
		Assert.Equal(1, save.totalSwishes);
		Assert.Equal(1, save.totalBaskets);
		CharacterData ann = save.LoadCharacter("Male");
		// 40L because xp comes back as a long. A boxed int 40 would not equal it in this object
		// comparison.
		Assert.Equal(new object[] { "ANN", "HOOPERS", "23", outfit, true, 40L }, new object[] { ann.playerName, ann.teamName, ann.playerNumber, ann.accessoryList, ann.leftHanded, ann.xp });
		Assert.Equal("Male", save.currentCharacter);
		Assert.Equal(4, save.GetPowerupUses(UIPowerup.POWERUP.MAGNET));
		Assert.Equal(1, save.GetTotalPowerupUses());
		Assert.False(save.PowerupLocked(UIPowerup.POWERUP.FREEZE_TIME));
		Assert.Equal(9, save.GetBonusTotalsFromType(Bonus.BONUS_TYPE.SCORE));
		Assert.True(save.HasClaimedReward(4));
		Assert.Equal(new[] { 4, 7, 11 }, new[] { missions.currentEasyMission.id, missions.currentMediumMission.id, missions.currentHardMission.id });
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { missions.currentEasyMission.primaryCurrentNum, missions.currentMediumMission.primaryCurrentNum, missions.currentHardMission.primaryCurrentNum });
		Assert.Empty(Engine.Exceptions);
	}

	// Where Application.genuine is false the unlocks are kept in the file but read locked, achievement progress
	// is not kept, a social reward reads as paid, and an unlocked achievement's reward is paid again at each start.
	[Fact]
	public void UnlocksAreKeptButReadLockedWhileTheCopyIsNotGenuine()
	{
		Play.Start();
		SaveLoadManager save = SaveLoadManager.instance;
		Saves.InRound();
		MissionEventDispatcher.instance.OnIncrementBaskets(null, 1);	// "First Basket": unlocked, 50 GP
		MissionEventDispatcher.instance.OnUsePowerup(null, UIPowerup.POWERUP.MAGNET);	// "Power Player": 1 of 10
		save.UnlockLevel("SE_ASIA");
		save.UnlockGameMode("THREE_POINT");
		save.UnlockBall("Ball_Gold");
		save.UnlockAccessory("hat01");
		save.UnlockPurchase("RemoveAds");
		save.SaveData();
		// The currency is taken after First Basket's 50 GP has already been paid, so the extra 50
		// below is that reward paid again at start.
		long gp = save.currency;

		Saves.Restart();
		save = SaveLoadManager.instance;
		Assert.Equal(new[] { "SE_ASIA", "THREE_POINT", "Ball_Gold", "hat01", "RemoveAds" },
			new[] { "UnlockedLevels", "UnlockedGameModes", "UnlockedBalls", "UnlockedAccessories", "UnlockedPurchases" }.Select(n => save.GetNodeValue("Data/" + n, true).Split(',').Last()));
		Assert.False(save.UnlockedLevel("SE_ASIA") || save.UnlockedGameMode("THREE_POINT") || save.UnlockedBall("Ball_Gold") || save.UnlockedAccessory("hat01") || save.UnlockedPurchase("RemoveAds"));
		Assert.Equal(new[] { 1 }, save.GetUnlockedAchievements());
		Assert.False(save.UnlockedAchievement(1));
		Assert.Equal(gp + 50, save.currency);
		string progress, second;
		save.FillAchievementProgressFromID(12, out progress, out second);
		// A powerup was used before the restart, yet the progress reads 0 because it is not kept.
		Assert.Equal("0", progress);
		Assert.True(save.IsSocialRewardUnlocked(GameEngine.SOCIAL_REWARDS.TWITTER_FOLLOW));
		// The file is reported invalid while the copy is not genuine, although its values loaded.
		Assert.False(save.IsSaveLoadFileValid());
	}

	// Each value is kept with an MD5 hash of its node: a changed value or attribute reads as empty (0). A node
	// whose hash is taken away is trusted for its value (and hashed anew), never for its attributes.
	[Theory]
	[InlineData("Currency", false, false, 0)]
	[InlineData("Currency", false, true, 99999)]
	[InlineData("LifetimeTotals", true, false, 0)]
	[InlineData("LifetimeTotals", true, true, 0)]
	public void ATamperedNodeIsCaughtByItsHash(string node, bool attribute, bool dropHash, long expected)
	{
		Play.Start();
		SaveLoadManager.instance.currency = 700;
		SaveLoadManager.instance.gamesPlayed = 4;
		SaveLoadManager.instance.SaveData();
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(DecryptEncrypt.Decrypt(System.IO.File.ReadAllText(Saves.File)));
		XmlElement element = (XmlElement)xml.SelectSingleNode("Data/" + node);
		// gamesPlayed is kept as the gamesplayed attribute of LifetimeTotals. Currency is kept as
		// the text of its own node.
		if (attribute) element.SetAttribute("gamesplayed", "99999");
		else element.InnerText = "99999";
		if (dropHash) element.RemoveAttribute("hash");
		// The document is encrypted again as it stands, so the one edited node is the only
		// difference from a proper save.
		System.IO.File.WriteAllText(Saves.File, DecryptEncrypt.Encrypt(xml.OuterXml));

		Saves.Restart();
		Assert.Equal(expected, attribute ? SaveLoadManager.instance.gamesPlayed : SaveLoadManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}

	// No save file, or one that does not decrypt: the new player's save from GameData/data, written at once.
	[Theory]
	[InlineData(null)]
	[InlineData("not an encrypted save")]
	[InlineData("QUJDREVGR0hJSktMTU5PUA==")]
	public void WithoutAReadableSaveANewPlayerStarts(string file)
	{
		Play.Reset();
		// With null, no file exists at all. The other rows write text that SaveLoad cannot
		// decrypt.
		if (file != null) System.IO.File.WriteAllText(Saves.File, file);
		Boot.Start();
		Engine.RunSeconds(3f);
		// 500 GP is the new player's starting currency, used as the baseline throughout these
		// tests.
		Assert.Equal(500, SaveLoadManager.instance.currency);
		Assert.Equal(0, SaveLoadManager.instance.gamesPlayed);
		Assert.NotEqual(DateTime.MinValue, SaveLoadManager.instance.accountCreationDate);
		Assert.Contains("<Currency", DecryptEncrypt.Decrypt(System.IO.File.ReadAllText(Saves.File)));
		Assert.Equal(UIFE.SCREEN.MAIN_MENU, UIFE.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	// The encrypted text that SaveLoad hands to GooglePlayCloud.SaveState comes back from the native side as
	// NativeHandler.CloudLoad: it replaces the save and everything built from it, missions drawn anew and running.
	[Fact]
	public void ACloudCopyHandedOnReplacesTheSave()
	{
		Play.Start();
		SaveLoadManager.instance.currency = 4321;
		SaveLoadManager.instance.SaveData();
		string cloud = System.IO.File.ReadAllText(Saves.File);

		// A second start gives a new player again (500 GP), who then receives the first player's
		// cloud copy.
		Play.Start();
		Assert.Equal(500, SaveLoadManager.instance.currency);
		GameObject.Find("NativeHandler").SendMessage("CloudLoad", cloud);
		Engine.RunFrames(2);
		Assert.Equal(4321, SaveLoadManager.instance.currency);
		// The received text is written as the save without change.
		Assert.Equal(cloud, System.IO.File.ReadAllText(Saves.File));
		Saves.InRound();
		Saves.PlayEasyMissionEvents();
		// This passes only if the missions were drawn anew from the cloud save and are counting
		// events.
		Assert.True(MissionManager.instance.currentEasyMission.requirementsMet);
		Assert.Empty(Engine.Exceptions);
	}
}
