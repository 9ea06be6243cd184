/// <summary>
/// Extends TaskData with a difficulty and two reward slots, primary and secondary. The first claim
/// for a mission id hands out the primary reward and records the claim in SaveLoadManager; every
/// later claim for that id hands out the secondary reward. Completion and progress compare the
/// current counts from TaskData with the primary and secondary targets, which are kept as strings
/// and parsed to floats on each read.
/// </summary>
public class MissionData : TaskData
{
	// Enums
	public enum DIFFICULTY_LEVEL
	{
		EASY = 0,
		MEDIUM,
		HARD,
		COUNT
	};

	//--------------------------------------
	// PRIVATE MEMBERS
	//--------------------------------------

	DIFFICULTY_LEVEL _difficulty;

	string _primaryRewardValue = string.Empty;
	string _secondaryRewardValue = string.Empty;
	REWARD_TYPE _primaryRewardType = TaskData.REWARD_TYPE.NONE;
	REWARD_TYPE _secondaryRewardType = TaskData.REWARD_TYPE.NONE;
	
	//--------------------------------------
	// GETTERS / SETTERS
	//--------------------------------------

	public string primaryRewardValue
	{
		get { return _primaryRewardValue; }
		set { _primaryRewardValue = value; }
	}

	public string secondaryRewardValue
	{
		get { return _secondaryRewardValue; }
		set { _secondaryRewardValue = value; }
	}

	public string rewardValue
	{
		get
		{ 
			// Matches ClaimReward, so this shows the value the next claim would hand out.
			return SaveLoadManager.instance.HasClaimedReward(id) ? _secondaryRewardValue : _primaryRewardValue;
		}
	}

	public DIFFICULTY_LEVEL difficulty
	{
		get { return _difficulty; }
		set { _difficulty = value; }
	}

	public REWARD_TYPE primaryRewardType
	{
		get { return _primaryRewardType; }
		set { _primaryRewardType = value; }
	}

	public REWARD_TYPE secondaryRewardType
	{
		get { return _secondaryRewardType; }
		set { _secondaryRewardType = value; }
	}

	//--------------------------------------
	// INITIALIZE
	//--------------------------------------
	
	public MissionData()
	{

	}

	public MissionData(DIFFICULTY_LEVEL missionDifficulty)
	{
		_difficulty = missionDifficulty;
	}

	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------

	public override bool requirementsMet
	{
		get
		{
			float primaryVal;
			float.TryParse(_primaryTarget, out primaryVal);
			float secondaryVal;
			float.TryParse(_secondaryTarget, out secondaryVal);

			// Met only when both counts reach their targets. A target that fails to parse becomes
			// 0, so that side is always met.
			return !(_primaryCurrentNum < primaryVal || _secondaryCurrentNum < secondaryVal);
		}
	}

	public float missionProgess
	{
		get
		{
			float primaryVal;
			float.TryParse(_primaryTarget, out primaryVal);
			float secondaryVal;
			float.TryParse(_secondaryTarget, out secondaryVal);

			float progress = _primaryCurrentNum + _secondaryCurrentNum;
			float max = primaryVal + secondaryVal;

			// Example: counts 3 and 1 against targets 5 and 5 give 4 / 10 = 0.4. When both targets
			// are 0 or unparsable the result is 0 instead of a division by zero. Counts above a
			// target are not capped, so the result can pass 1.
			return (max > 0f) ? progress / max : 0f;
		}
	}

	public override string ToString()
	{
		return "id: " + _id + " description: " + _description + " primaryReq: " + _primaryRequirement.ToString() + " primaryTaret: " + _primaryTarget + " secondaryReq: " + _secondaryRequirement + " secondaryTarget: " + _secondaryTarget + " difficulty: " + _difficulty.ToString() + " type: " + _taskTrackType.ToString() + " primaryRewardType: " + _primaryRewardType.ToString() + " primaryRewardValue: " + _primaryRewardValue + " secondaryRewardType: " + _secondaryRewardType.ToString() + " secondaryRewardValue: " + _secondaryRewardValue;
	}

	public void ClaimReward(out TaskData.REWARD_TYPE rewardType, out string rewardValue)
	{
		SaveLoadManager slManager = SaveLoadManager.instance;
		if (slManager.HasClaimedReward(id))
		{
			rewardType = _secondaryRewardType;
			rewardValue = TaskData.ClaimReward(rewardType, _secondaryRewardValue);
		}
		else
		{
			// Only this branch records the claim, so the primary reward is given at most once per
			// id as long as the saved claim persists.
			rewardType = _primaryRewardType;
			rewardValue = TaskData.ClaimReward(rewardType, _primaryRewardValue);
			slManager.ClaimReward(id);
		}
	}
}
