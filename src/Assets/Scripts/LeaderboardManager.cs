/*
 * Keeps a table of platform leaderboard ids and submits scores, challenges and leaderboard views
 * to Game Center on iOS and to the Amazon or Google Play service on Android. The first read of
 * instance creates the object and parses the tab-separated GameData/leaderboarddata resource into
 * LEADERBOARD_LIST, grouped by game mode. The static methods read LEADERBOARD_LIST directly, so
 * instance must be touched before any of them. Rows are found in two ways: by game mode and
 * detailed game type, or, for rows filed under GAME_MODE.NONE, by override id. Destroy clears the
 * table and the instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System;
using System.Collections.Generic;

/// <summary>
/// One parsed row of the leaderboard table, holding the id of the same leaderboard on each
/// platform.
/// </summary>
public class LeaderboardData
{
	public LoadManager.GAME_MODE gameMode;
	public GameTypeWidget.GAME_TYPE gameTypeDetailed;
	public LeaderboardManager.OVERRIDE_LEADERBOARD_ID overrideID; // Some leaderboards don't show on Game Type, they are ENDLESS only (-1 is false)
	public string gameCenterID;
	public string amazonID;
	public string googlePlayID;

	// Constructor (Default)
	public LeaderboardData()
	{
	}

	// Functions
	public override string ToString()
	{
		return "gameMode: " + gameMode + " gameTypeDetailed: " + gameTypeDetailed + " overrideID: " + overrideID + " gameCenterID: " + gameCenterID + " amazonID: " + amazonID + " googlePlayID: " + googlePlayID;
	}
}

// This manager is independent of any scene, not attached on anything
public class LeaderboardManager : ScriptableObject
{
	public enum OVERRIDE_LEADERBOARD_ID
	{
		NONE = -1,
		TOTAL_POINTS = 0,
		TOTAL_EARNED_CURRENCY,
		ID_MAX
	}

	public static Dictionary<LoadManager.GAME_MODE, List<LeaderboardData>> LEADERBOARD_LIST;
	public static LeaderboardManager _instance;

	// Accessors
	public static LeaderboardManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ScriptableObject.CreateInstance<LeaderboardManager>();
				DontDestroyOnLoad(_instance); // Perist through scene changes

				PopulateLeaderboardTable();
			}

			return _instance;
		}
	}

	// Functions
	public void Destroy()
	{
		ClearLeaderboardTables();
		LEADERBOARD_LIST = null;
		_instance = null;

		Destroy(this);
	}

	public static void ReportScores(long score, LeaderboardManager.OVERRIDE_LEADERBOARD_ID leaderboardID)
	{
		// Uses the override rows, which are the ones filed under GAME_MODE.NONE.
		ReportScoresHelper(score, GetLeaderboardData(leaderboardID));
	}

	public static void ReportScores(long score, LoadManager.GAME_MODE gameMode, GameTypeWidget.GAME_TYPE detailedGameType)
	{
		// THREE_POINT has a single leaderboard, looked up with GAME_TYPE.NONE whatever detailed
		// type is passed.
		if (gameMode == LoadManager.GAME_MODE.THREE_POINT)
		{
			ReportScoresHelper(score, GetLeaderboardData(gameMode, GameTypeWidget.GAME_TYPE.NONE));
		}
		else
		{
			ReportScoresHelper(score, GetLeaderboardData(gameMode, detailedGameType));
		}
	}

	private static void ReportScoresHelper(long score, LeaderboardData data)
	{
		// With no matching row, nothing is reported.
		if (data == null)
		{
			return;
		}

		// Any platform other than iPhone or Android reports nothing.
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			if (Social.localUser.authenticated)
			{
				// The callback ignores the result, so a failed submission is not retried.
				GameCenter.SubmitScore(data.gameCenterID, score, (bool result) =>
				{
				});
			}
			break;

		case RuntimePlatform.Android:
			if (Amazon.IsAmazon())
			{
				// If the Amazon service is not initialised or ready, the score is dropped.
				if (GameEngine.isAGSInit && AGSClient.IsServiceReady())
				{
					AGSLeaderboardsClient.SubmitScore(data.amazonID, score, 0);
				}
			}
			else // Google Play
			{
				if (GooglePlay.IsSignedIn())
				{
					GooglePlay.SubmitScore(data.googlePlayID, score);
				}
			}
			break;
		}
	}

	private static LeaderboardData GetLeaderboardData(LoadManager.GAME_MODE gameMode, GameTypeWidget.GAME_TYPE detailedGameType)
	{
		// The first row whose detailed type matches wins; an unknown mode or type returns null.
		if (LEADERBOARD_LIST.ContainsKey(gameMode))
		{
			List<LeaderboardData> dataList = LEADERBOARD_LIST[gameMode];

			for (int i = 0; i < dataList.Count; ++i)
			{
				if (dataList[i].gameTypeDetailed == detailedGameType)
				{
					return dataList[i];
				}
			}
		}

		return null;
	}

	private static LeaderboardData GetLeaderboardData(LeaderboardManager.OVERRIDE_LEADERBOARD_ID overrideID)
	{
		if (LEADERBOARD_LIST.ContainsKey(LoadManager.GAME_MODE.NONE))
		{
			List<LeaderboardData> dataList = LEADERBOARD_LIST[LoadManager.GAME_MODE.NONE];
			
			for (int i = 0; i < dataList.Count; ++i)
			{
				if (dataList[i].overrideID == overrideID)
				{
					return dataList[i];
				}
			}
		}

		return null;
	}

	private static void PopulateLeaderboardTable()
	{
		if (LEADERBOARD_LIST == null)
		{
			LEADERBOARD_LIST = new Dictionary<LoadManager.GAME_MODE, List<LeaderboardData>>();
		}

		// Clearing first means a second population, after Destroy, does not keep entries from the
		// earlier load.
		ClearLeaderboardTables();

		// Parse leaderboard file
		TextAsset textFile = (TextAsset)Resources.Load("GameData/leaderboarddata");
		string filetext = textFile.text;
		Resources.UnloadAsset(textFile);

		// Splitting on both CR and LF and dropping empty entries handles both line-ending styles
		// and skips blank lines; the first remaining line is treated as a header.
		string[] lineList = filetext.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
		
		// Make a dictionary of each column and the row for that column.  Skip first line.
		for(int iii = 1; iii < lineList.Length; ++iii)
		{
			LeaderboardData dataRetVal = new LeaderboardData();

			string[] columnData = lineList[iii].Split(new char[]{'\t'}, StringSplitOptions.None);
			// Rows without exactly six tab-separated columns are skipped without any message.
			if (columnData.Length == 6)
			{
				dataRetVal.gameMode = Utilities.ParseEnum<LoadManager.GAME_MODE>(columnData[0]);
				dataRetVal.gameTypeDetailed = Utilities.ParseEnum<GameTypeWidget.GAME_TYPE>(columnData[1]);
				dataRetVal.overrideID = Utilities.ParseEnum<LeaderboardManager.OVERRIDE_LEADERBOARD_ID>(columnData[2]);
				dataRetVal.gameCenterID = columnData[3];
				dataRetVal.amazonID = columnData[4];
				dataRetVal.googlePlayID = columnData[5];
				AddLeaderboardData(dataRetVal);
			}
		}
	}

	private static void AddLeaderboardData(LeaderboardData data)
	{
		if (LEADERBOARD_LIST.ContainsKey(data.gameMode))
		{
			// LeaderboardData does not override Equals, so this is a reference check, and two
			// identical rows in the file are both added.
			if (!(LEADERBOARD_LIST[data.gameMode].Contains(data)))
			{
				LEADERBOARD_LIST[data.gameMode].Add(data);
			}
		}
		else
		{
			List<LeaderboardData> dataList = new List<LeaderboardData>();
			dataList.Add(data);

			LEADERBOARD_LIST.Add(data.gameMode, dataList);
		}
	}

	private static void ClearLeaderboardTables()
	{
		if (LEADERBOARD_LIST == null)
		{
			return;
		}

		// Walks every game mode value from NONE up to COUNT and empties its list before the
		// dictionary itself is cleared.
		for (LoadManager.GAME_MODE gameMode = LoadManager.GAME_MODE.NONE; gameMode < LoadManager.GAME_MODE.COUNT; ++gameMode)
		{
			if (LEADERBOARD_LIST.ContainsKey(gameMode))
			{
				LEADERBOARD_LIST[gameMode].Clear();
			}
		}

		LEADERBOARD_LIST.Clear();
	}
	
	// Challenge friends (GAMECENTER ONLY)
	public static void Challenge(long score, LoadManager.GAME_MODE gameMode, GameTypeWidget.GAME_TYPE detailedGameType)
	{
		// Uses the same THREE_POINT rule as ReportScores; only iPhone does anything, and only when
		// a row was found.
		LeaderboardData data = GetLeaderboardData(gameMode, gameMode == LoadManager.GAME_MODE.THREE_POINT ? GameTypeWidget.GAME_TYPE.NONE : detailedGameType);

		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			if(Social.localUser.authenticated && data != null)
			{
				GameCenter.Challenge(data.gameCenterID, score);
			}
			break;
		}
	}

	// Show the leaderboard
	public static void ViewCurrentLeaderboard()
	{
		// GAMECENTER (IOS Only)
		if (Social.localUser.authenticated && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string currentLeaderboardID = string.Empty;
			if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
			{
				currentLeaderboardID = GetLeaderboardData(LoadManager.instance.myGameMode, GameTypeWidget.GAME_TYPE.NONE).gameCenterID;
			}
			else
			{
				currentLeaderboardID = GetLeaderboardData(LoadManager.instance.myGameMode, LoadManager.instance.myGameTypeDetail).gameCenterID;;
			}
			// Opens the current mode's Game Center leaderboard with the weekly time scope.
			GameCenterPlatform.ShowLeaderboardUI(currentLeaderboardID, UnityEngine.SocialPlatforms.TimeScope.Week);
		}

		// GOOGLEPLAY (Android Only)
		if (GooglePlay.IsSignedIn())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// When UIFE.instance exists, all leaderboards are shown; otherwise only the
				// current mode's leaderboard is shown.
				if (UIFE.instance != null)
				{
					// Show all leaderboards
					GooglePlay.ShowLeaderboards();
				}
				else
				{
					// Show a specific leaderboard
					string currentLeaderboardID = string.Empty;
					if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
					{
						currentLeaderboardID = GetLeaderboardData(LoadManager.instance.myGameMode, GameTypeWidget.GAME_TYPE.NONE).googlePlayID;
					}
					else
					{
						currentLeaderboardID = GetLeaderboardData(LoadManager.instance.myGameMode, LoadManager.instance.myGameTypeDetail).googlePlayID;;
					}
					GooglePlay.ShowLeaderboard(currentLeaderboardID);
				}
			}
			else // Don't call ShowLeaderboardUI() unless non-GPG game.
			{
				// Signed in to Google Play but not on Android, the generic Social leaderboard UI
				// is shown instead.
				Social.ShowLeaderboardUI();
			}
		}
	}
}
