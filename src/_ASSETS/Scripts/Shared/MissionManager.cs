/*
 * Keeps three current missions, one per difficulty, drawn at random from id pools built out of the
 * tab-separated missiondata table in Resources. Init must run first: it parses the table, builds
 * and shuffles the pools, restores the saved current missions with their progress, removes ids
 * SaveLoadManager lists as completed, and draws a new mission for any empty slot. When
 * MissionEventDispatcher raises TaskComplete, the handler records the mission as completed and
 * rebuilds a pool once it runs dry. Destroy saves the current missions to SaveLoadManager, tears
 * down all state and clears the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MissionManager : ScriptableObject
{
    /// <summary>
    /// Created lazily by the instance getter and set back to null by Destroy.
    /// </summary>
    public static MissionManager _instance;
    // Private Members

    private List<int> _completedEasyMissions;
    /// <summary>
    /// Completed ids per difficulty, loaded from SaveLoadManager in Init and added to by the
    /// completion handler.
    /// </summary>
    private List<int> _completedMediumMissions;
    private List<int> _completedHardMissions;

    /// <summary>
    /// Ids still available to draw per difficulty; each GetNew*Mission call removes the id it
    /// draws.
    /// </summary>
    private List<int> _easyMissionIDList;
    private List<int> _mediumMissionIDList;
    private List<int> _hardMissionIDList;

    /// <summary>
    /// All parsed missions keyed by id. Current slots hold these same objects, except the
    /// placeholders made when a pool is empty.
    /// </summary>
    private Dictionary<int, MissionData> _missionList;

    // Current Missions
    private MissionData _currentEasyMission;
    private MissionData _currentMediumMission;
    private MissionData _currentHardMission;

    private SaveLoadManager _slManager;

    // Event Handlers
    private MissionEventDispatcher _eventDispatcher;

    // Public
    public static MissionManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Kept across scene loads, but still empty until Init is called.
                _instance = ScriptableObject.CreateInstance<MissionManager>();
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    // Current Mission
    public MissionData currentEasyMission
    {
        get
        {
            return _currentEasyMission;
        }
    }

    public MissionData currentMediumMission
    {
        get
        {
            return _currentMediumMission;
        }
    }

    public MissionData currentHardMission
    {
        get
        {
            return _currentHardMission;
        }
    }

    public void Destroy()
	{
		// Non-accumulative progress is reset first, so the missions saved below carry that reset.
		ResetMissionProgress();

		// remove events listeners
		_eventDispatcher.TaskComplete -= Handle_eventDispatcherCompleteMission;

		_slManager.DestroyEventListeners();
		Destroy(_eventDispatcher);
		_eventDispatcher = null;

		// Must run before the current slots are set to null a few lines below.
		_slManager.SetCurrentMissions(new MissionData[] { _currentEasyMission, _currentMediumMission, _currentHardMission });

		_slManager = null;

		_currentEasyMission = null;
		_currentMediumMission = null;
		_currentHardMission = null;

		MissionData[] missions = new MissionData[_missionList.Values.Count];
		int i = 0;
		foreach (MissionData missionData in _missionList.Values)
		{
			missions[i] = missionData;
			i++;
		}
		for (i = 0; i < missions.Length; i++)
		{
			if (missions[i] != null)
			{
				missions[i].Destroy();
			}
		}
		missions = null;

		if (_easyMissionIDList != null) _easyMissionIDList.Clear();
		_easyMissionIDList = null;

		if (_mediumMissionIDList != null) _mediumMissionIDList.Clear();
		_mediumMissionIDList = null;

		if (_hardMissionIDList != null) _hardMissionIDList.Clear();
		_hardMissionIDList = null;

		if (_hardMissionIDList != null) _hardMissionIDList.Clear();
		_hardMissionIDList = null;

		if (_completedEasyMissions != null) _completedEasyMissions.Clear();
		_completedEasyMissions = null;

		if (_completedMediumMissions != null) _completedMediumMissions.Clear();
		_completedMediumMissions = null;

		if (_completedHardMissions != null) _completedHardMissions.Clear();
		_completedHardMissions = null;

		if (_missionList != null) _missionList.Clear();
		_missionList = null;

		// With the static cleared, the next access to instance creates a new manager.
		_instance = null;
	}

	public void Init()
	{
		// mission and savemanager setup

		if (_eventDispatcher == null)
		{
			_eventDispatcher = MissionEventDispatcher.instance;
		}

		if (_slManager == null)
		{
			_slManager = SaveLoadManager.instance;
		}

		// clear everything

		if (_missionList == null)
		{
			_missionList = new Dictionary<int, MissionData>();
		}
		// On a repeat Init, listeners of missions from the previous run are detached before the
		// dictionary is cleared.
		foreach (MissionData missionData in _missionList.Values)
		{
			missionData.RemoveEventListeners();
		}
		_missionList.Clear();
		_currentEasyMission = _currentMediumMission = _currentHardMission = null;

		if (_easyMissionIDList == null) _easyMissionIDList = new List<int>();
		_easyMissionIDList.Clear();

		if (_mediumMissionIDList == null) _mediumMissionIDList = new List<int>();
		_mediumMissionIDList.Clear();

		if (_hardMissionIDList == null) _hardMissionIDList = new List<int>();
		_hardMissionIDList.Clear();

		// build missison list from xml

		TextAsset xmlData = (TextAsset)Resources.Load("GameData/missiondata");
		string data = xmlData.text;
		// Only the text is needed, so the asset is unloaded before parsing.
		Resources.UnloadAsset(xmlData);

		// Blank lines are dropped, and the loop starts at 1, so the first line is never read as a
		// mission.
		string[] lines = data.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 1; i < lines.Length; i++)
		{
			MissionData missionData = new MissionData();
			// RemoveEmptyEntries also drops empty cells, so a row with a blank field has fewer
			// than 12 values and is skipped.
			string[] missionValues = lines[i].Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
			if (missionValues.Length == 12)
			{
				// Columns: 0 id, 1 description, 2 and 3 primary requirement and target, 4 and 5
				// secondary, 6 difficulty, 7 track type, 8 to 11 reward types and values.
				// int.Parse throws on a non-numeric id.
				missionData.id = int.Parse(missionValues[0]);
				missionData.description = missionValues[1];

				missionData.primaryTarget = missionValues[3].ToLower();
				missionData.secondaryTarget = missionValues[5].ToLower();

				missionData.primaryRewardValue = missionValues[9];
				missionData.secondaryRewardValue = missionValues[11];

				TaskData.TASK_REQUIREMENT taskReq = TaskData.TASK_REQUIREMENT.NONE;
				Utilities.TryParseEnum<TaskData.TASK_REQUIREMENT>(missionValues[2], out taskReq, TaskData.TASK_REQUIREMENT.NONE);
				missionData.primaryRequirement = taskReq;

				Utilities.TryParseEnum<TaskData.TASK_REQUIREMENT>(missionValues[4], out taskReq, TaskData.TASK_REQUIREMENT.NONE);
				missionData.secondaryRequirement = taskReq;

				MissionData.DIFFICULTY_LEVEL diff = MissionData.DIFFICULTY_LEVEL.EASY;
				Utilities.TryParseEnum<MissionData.DIFFICULTY_LEVEL>(missionValues[6], out diff, MissionData.DIFFICULTY_LEVEL.EASY);
				missionData.difficulty = diff;

				TaskData.TASK_TRACK_TYPE trackType = TaskData.TASK_TRACK_TYPE.ACCUMULATIVE;
				Utilities.TryParseEnum<TaskData.TASK_TRACK_TYPE>(missionValues[7], out trackType, TaskData.TASK_TRACK_TYPE.ACCUMULATIVE);
				missionData.taskTrackType = trackType;

				TaskData.REWARD_TYPE rewardType = TaskData.REWARD_TYPE.NONE;
				Utilities.TryParseEnum<TaskData.REWARD_TYPE>(missionValues[8], out rewardType, TaskData.REWARD_TYPE.NONE);
				missionData.primaryRewardType = rewardType;
				Utilities.TryParseEnum<TaskData.REWARD_TYPE>(missionValues[10], out rewardType, TaskData.REWARD_TYPE.NONE);
				missionData.secondaryRewardType = rewardType;

				// Dictionary.Add throws if two rows share an id.
				_missionList.Add(missionData.id, missionData);
			}
		}

		// get the last recorded missions
		_completedEasyMissions = _slManager.GetCompletedMissions(MissionData.DIFFICULTY_LEVEL.EASY);
		_completedMediumMissions = _slManager.GetCompletedMissions(MissionData.DIFFICULTY_LEVEL.MEDIUM);
		_completedHardMissions = _slManager.GetCompletedMissions(MissionData.DIFFICULTY_LEVEL.HARD);

		// fill out mission pools based on previously recorded completeions
		FillMissionList(_easyMissionIDList, _missionList, MissionData.DIFFICULTY_LEVEL.EASY);
		FillMissionList(_mediumMissionIDList, _missionList, MissionData.DIFFICULTY_LEVEL.MEDIUM);
		FillMissionList(_hardMissionIDList, _missionList, MissionData.DIFFICULTY_LEVEL.HARD);

		// get the last recorded mission pool data
		Dictionary<int, string> currentMissionList = _slManager.GetCurrentMissions();
		if (currentMissionList.Count > 0)
		{
			foreach (KeyValuePair<int, string> missionData in currentMissionList)
			{
				if (_missionList.ContainsKey(missionData.Key))
				{
					MissionData mission = _missionList[missionData.Key];
					// Saved progress is "primary,secondary"; for example "3,1" restores counts 3
					// and 1. A part that is not an integer is kept as the current string with its
					// count left at 0, and with fewer than two parts both counts stay 0.
					string[] missionProgressNums = missionData.Value.Split(',');
					int primaryNumProgress = 0;
					int secondaryNumProgress = 0;
					if (missionProgressNums.Length > 1)
					{
						if (!int.TryParse(missionProgressNums[0], out primaryNumProgress))
						{
							mission.primaryCurrentString = missionProgressNums[0];
						}
						if (!int.TryParse(missionProgressNums[1], out secondaryNumProgress))
						{
							mission.secondaryCurrentString = missionProgressNums[1];
						}
					}
					mission.primaryCurrentNum = primaryNumProgress;
					mission.secondaryCurrentNum = secondaryNumProgress;

					mission.InitEventListeners();

					// If several saved entries share a difficulty, the last one enumerated fills
					// the slot.
					switch (mission.difficulty)
					{
					case MissionData.DIFFICULTY_LEVEL.EASY:
						_currentEasyMission = mission;
						break;
					case MissionData.DIFFICULTY_LEVEL.MEDIUM:
						_currentMediumMission = mission;
						break;
					case MissionData.DIFFICULTY_LEVEL.HARD:
						_currentHardMission = mission;
						break;
					default:
						break;
					}
				}
			}
		}

		// filter out those completed missions again
		FilterCompletedMissions(_easyMissionIDList, _completedEasyMissions);
		FilterCompletedMissions(_mediumMissionIDList, _completedMediumMissions);
		FilterCompletedMissions(_hardMissionIDList, _completedHardMissions);

		// A slot with no saved mission draws from its pool, or gets a placeholder if that pool is
		// empty.
		if (_currentEasyMission == null)
		{
			GetNewEasyMission();
		}
		if (_currentMediumMission == null)
		{
			GetNewMediumMission();
		}
		if (_currentHardMission == null)
		{
			GetNewHardMission();
		}

		// remove existing event handlers
		_eventDispatcher.TaskComplete -= Handle_eventDispatcherCompleteMission;

		// register new event handlers
		_eventDispatcher.TaskComplete += Handle_eventDispatcherCompleteMission;

		// Destroyed then re-initialised, matching the unsubscribe-then-subscribe of the
		// TaskComplete handler just above.
		_slManager.DestroyEventListeners();
		_slManager.InitEventListeners();
	}

	public MissionData GetNewEasyMission()
	{
		// The placeholder has only its difficulty set, is not in _missionList and gets no
		// InitEventListeners call.
		if (_easyMissionIDList.Count == 0)
		{
			_currentEasyMission = new MissionData(MissionData.DIFFICULTY_LEVEL.EASY);
			return _currentEasyMission;
		}
        // Integer Random.Range excludes its max, so any index from 0 to Count-1 can come up.
        // Removing the id keeps it from being drawn again until the pool is rebuilt.
        int randomId =_easyMissionIDList[UnityEngine.Random.Range(0, _easyMissionIDList.Count)];
		_easyMissionIDList.Remove(randomId);
		_currentEasyMission = _missionList[randomId];
		_currentEasyMission.InitEventListeners();
		return _currentEasyMission;
	}

	public MissionData GetNewMediumMission()
	{
		if (_mediumMissionIDList.Count == 0)
		{
			_currentMediumMission = new MissionData(MissionData.DIFFICULTY_LEVEL.MEDIUM);
			return _currentMediumMission;
		}
        // Same draw as GetNewEasyMission, on the medium pool.
        int randomId = _mediumMissionIDList[UnityEngine.Random.Range(0, _mediumMissionIDList.Count)];
		_mediumMissionIDList.Remove(randomId);
		_currentMediumMission = _missionList[randomId];
		_currentMediumMission.InitEventListeners();
		return _currentMediumMission;
	}

	public MissionData GetNewHardMission()
	{
		if (_hardMissionIDList.Count == 0)
		{
			_currentHardMission = new MissionData(MissionData.DIFFICULTY_LEVEL.HARD);
			return _currentHardMission;
		}
        // Same draw as GetNewEasyMission, on the hard pool.
        int randomId = _hardMissionIDList[UnityEngine.Random.Range(0, _hardMissionIDList.Count)];
		_hardMissionIDList.Remove(randomId);
		_currentHardMission = _missionList[randomId];
		_currentHardMission.InitEventListeners();
		return _currentHardMission;
	}

	public void ResetMissionProgress()
	{
        // Accumulative missions keep their counts; every other track type is reset.
        if (_currentEasyMission != null && _currentEasyMission.taskTrackType != TaskData.TASK_TRACK_TYPE.ACCUMULATIVE)
        {
            _currentEasyMission.ResetTaskProgress();
        }
        if (_currentMediumMission != null && _currentMediumMission.taskTrackType != TaskData.TASK_TRACK_TYPE.ACCUMULATIVE)
        {
            _currentMediumMission.ResetTaskProgress();
        }
        if (_currentHardMission != null && _currentHardMission.taskTrackType != TaskData.TASK_TRACK_TYPE.ACCUMULATIVE)
        {
            _currentHardMission.ResetTaskProgress();
        }
	}

	/// <summary>
	/// Affects only the three current slots, and skips any that are still null.
	/// </summary>
	public void EnableMissions(bool enable)
	{
		if (enable)
		{
			if (_currentEasyMission != null)
			{
				_currentEasyMission.InitEventListeners();
			}
			if (_currentMediumMission != null)
			{
				_currentMediumMission.InitEventListeners();
			}
			if (_currentHardMission != null)
			{
				_currentHardMission.InitEventListeners();
			}
		}
		else
		{
			if (_currentEasyMission != null)
			{
				_currentEasyMission.RemoveEventListeners();
			}
			if (_currentMediumMission != null)
			{
				_currentMediumMission.RemoveEventListeners();
			}
			if (_currentHardMission != null)
			{
				_currentHardMission.RemoveEventListeners();
			}
		}
	}
	
	public bool MissionCompleted()
	{
		// Reads all three slots without null checks, so it relies on Init having filled them.
		return _currentEasyMission.requirementsMet || _currentMediumMission.requirementsMet || _currentHardMission.requirementsMet;
	}
	
	private void FillMissionList(List<int> destinationList, Dictionary<int, MissionData> masterList, MissionData.DIFFICULTY_LEVEL difficulty)
	{
		// missions haven't been initialized yet
		if (masterList.Count == 0) return;
		
		destinationList.Clear();
		
		foreach (MissionData missionData in masterList.Values)
		{
			if (missionData.difficulty == difficulty)
			{
				destinationList.Add(missionData.id);
			}
		}
		
		// The pool order is shuffled here, and GetNew*Mission also picks a random index.
		Utilities.Shuffle<int>(destinationList);
	}
	
	private void FilterCompletedMissions(List<int> missionList, List<int> completedList)
	{
		// Completed ids that are not in the pool are ignored.
		foreach (int missionId in completedList)
		{
			if (missionList.Contains(missionId))
			{
				missionList.Remove(missionId);
			}
		}
	}
	
	private void Handle_eventDispatcherCompleteMission(TaskData task)
	{
		// TaskComplete carries any TaskData; only missions are handled here.
		if (false == task is MissionData)
		{
			return;
		}

		MissionData complettedMission = task as MissionData;
		List<int> difficultyList = null;
		switch (complettedMission.difficulty)
		{
		case MissionData.DIFFICULTY_LEVEL.EASY:
			difficultyList = _completedEasyMissions;
			if (_easyMissionIDList.Contains(complettedMission.id))
			{
				_easyMissionIDList.Remove(complettedMission.id);
			}
			// When the last easy id is used up, the pool is rebuilt from all easy missions and the
			// completed list is cleared in memory and in SaveLoadManager, starting a new cycle.
			// The current slot is not replaced here.
			if (_easyMissionIDList.Count == 0)
			{
				FillMissionList(_easyMissionIDList, _missionList, MissionData.DIFFICULTY_LEVEL.EASY);
				difficultyList.Clear();
				_slManager.ResetCompletedMissions(MissionData.DIFFICULTY_LEVEL.EASY);
			}
			break;
		case MissionData.DIFFICULTY_LEVEL.MEDIUM:
			difficultyList = _completedMediumMissions;
			if (_mediumMissionIDList.Contains(complettedMission.id))
			{
				_mediumMissionIDList.Remove(complettedMission.id);
			}
			if (_mediumMissionIDList.Count == 0)
			{
				// Same rebuild as the easy case, for medium missions.
				FillMissionList(_mediumMissionIDList, _missionList, MissionData.DIFFICULTY_LEVEL.MEDIUM);
				difficultyList.Clear();
				_slManager.ResetCompletedMissions(MissionData.DIFFICULTY_LEVEL.MEDIUM);
			}
			break;
		case MissionData.DIFFICULTY_LEVEL.HARD:
			difficultyList = _completedHardMissions;
			if (_hardMissionIDList.Contains(complettedMission.id))
			{
				_hardMissionIDList.Remove(complettedMission.id);
			}
			if (_hardMissionIDList.Count == 0)
			{
				// Same rebuild as the easy case, for hard missions.
				FillMissionList(_hardMissionIDList, _missionList, MissionData.DIFFICULTY_LEVEL.HARD);
				difficultyList.Clear();
				_slManager.ResetCompletedMissions(MissionData.DIFFICULTY_LEVEL.HARD);
			}
			break;
		default:
			break;
		}
		if (difficultyList != null)
		{
			// After a rebuild, the just-completed id becomes the only entry in the cleared list,
			// though it stays in the rebuilt pool. The Contains check keeps an id from being added
			// twice in memory and in save data.
			if (!difficultyList.Contains(complettedMission.id))
			{
				difficultyList.Add(complettedMission.id);
				_slManager.AddToCompletedMissions(complettedMission);
			}
		}
	}
}
