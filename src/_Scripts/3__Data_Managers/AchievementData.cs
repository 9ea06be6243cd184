/*
 * Builds one achievement from a tab-separated row, then pulls saved progress for accumulative
 * achievements from SaveLoadManager. The constructor must parse before syncing, because SyncData
 * branches on the track type and ID that ParseData fills in. ClaimTask unlocks the achievement and
 * pays its reward on the first claim only, then marks both requirements complete by copying the
 * targets into the current values. UpdateSavedProgress writes numeric progress back, but only for
 * accumulative tracking.
 */
using UnityEngine;
using System;

public class AchievementData : TaskData
{
    // "title gameCenterID GooglePlayID AmazonID IsHidden rewardType rewardValue"
    private string _title = string.Empty;
    private string _gameCenterID = string.Empty;
    private string _googlePlayID = string.Empty;
    private string _amazonID = string.Empty;

    private bool _isHidden;
    private REWARD_TYPE _rewardType;
    private string _rewardValue;
    private int _achievementValue;
    private string _facebookID = string.Empty;

    public AchievementData(string data)
    {
        ParseData(data);
        SyncData();
    }

    public int achievementValue
    {
        get { return _achievementValue; }
        set { _achievementValue = value; }
    }

    public string title
    {
        get { return _title; }
        set { _title = value; }
    }

    public string gameCenterID
    {
        get { return _gameCenterID; }
        set { _gameCenterID = value; }
    }

    public string googlePlayID
    {
        get { return _googlePlayID; }
        set { _googlePlayID = value; }
    }

    public string amazonID
    {
        get { return _amazonID; }
        set { _amazonID = value; }
    }

    public bool isHidden
    {
        get { return _isHidden; }
        set { _isHidden = value; }
    }

    public REWARD_TYPE rewardType
    {
        get { return _rewardType; }
        set { _rewardType = value; }
    }

    public string rewardValue
    {
        get { return _rewardValue; }
        set { _rewardValue = value; }
    }

    public string facebookID
    {
        get { return _facebookID; }
        set { _facebookID = value; }
    }

    public override string ToString()
    {
        return "id: " + _id + " title: " + _title + " description: " + _description + " primaryReq: " + _primaryRequirement.ToString() + " primaryTaret: " + _primaryTarget + " secondaryReq: " + _secondaryRequirement + " secondaryTarget: " + _secondaryTarget + " type: " + _taskTrackType.ToString() + " value: " + _achievementValue + " gameCenterID: " + _gameCenterID + " amazonID: " + _amazonID + " googlePlayID: " + _googlePlayID + " isHidden: " + _isHidden + " rewardType: " + _rewardType.ToString() + " rewardValue: " + _rewardValue + " facebookID: " + _facebookID;
    }

    public override void ClaimTask()
    {
        SaveLoadManager info = SaveLoadManager.instance;
        // Unlocking and the reward run only the first time; a repeat claim skips both but still
        // refreshes the progress values below.
        if (!info.UnlockedAchievement(_id))
        {
            info.UnlockAchievement(_id);

            if (_rewardType != REWARD_TYPE.NONE)
                ClaimReward(_rewardType, rewardValue);
        }

        // Copying targets into current values makes the task read as complete; a non-numeric
        // target ends as 0 in the numeric field because TryParse zeroes its output on failure.
        _primaryCurrentString = _primaryTarget;
        float res;
        float.TryParse(_primaryTarget, out res);
        _primaryCurrentNum  = res;

        _secondaryCurrentString = _secondaryTarget;
        float.TryParse(_secondaryTarget, out res);
        _secondaryCurrentNum = res;
    }

    public AchievementData ParseData(string data)
    {
        string[] splitData = data.Split(new char[] { '\t' }, StringSplitOptions.None);

        // A row with any other column count, for example 15 fields, is ignored and leaves every
        // field as it was.
        if (splitData.Length == 16)
        {
            int result;
            // Unparseable integers become 0, since TryParse sets its output to 0 when it fails.
            Int32.TryParse(splitData[0], out result);
            id = result;

            title = splitData[1];
            description = splitData[2];
            primaryRequirement = Utilities.ParseEnum<TASK_REQUIREMENT>(splitData[3]);
            primaryTarget = splitData[4].ToLower();
            secondaryRequirement = Utilities.ParseEnum<TASK_REQUIREMENT>(splitData[5]);
            secondaryTarget = splitData[6].ToLower();
            taskTrackType = Utilities.ParseEnum<TASK_TRACK_TYPE>(splitData[7]);
            Int32.TryParse(splitData[8], out result);
            achievementValue = result;
            gameCenterID = splitData[9];
            googlePlayID = splitData[10];
            _amazonID = splitData[11];
            bool boolResult;
            // Only "true" or "false" in any letter case parse; any other text leaves isHidden
            // false.
            bool.TryParse(splitData[12], out boolResult);
            isHidden = boolResult;
            rewardType = Utilities.ParseEnum<REWARD_TYPE>(splitData[13]);
            rewardValue = splitData[14];
            facebookID = splitData[15];
        }

        return this;
    }

    public void SyncData()
    {
        // Only accumulative achievements keep saved progress; other track types leave their
        // current values untouched.
        if (_taskTrackType == TASK_TRACK_TYPE.ACCUMULATIVE)
        {
            SaveLoadManager info = SaveLoadManager.instance;

            info.FillAchievementProgressFromID(_id, out _primaryCurrentString, out _secondaryCurrentString);

            // A missing or non-numeric saved string leaves the matching number at 0.
            _primaryCurrentNum  = _secondaryCurrentNum = 0;
            float.TryParse(_primaryCurrentString, out _primaryCurrentNum);
            float.TryParse(_secondaryCurrentString, out _secondaryCurrentNum);
        }
    }

    public override void UpdateSavedProgress()
    {
        // Base bookkeeping runs first, then accumulative totals are stored by achievement ID.
        base.UpdateSavedProgress();

        if (_taskTrackType == TASK_TRACK_TYPE.ACCUMULATIVE)
            SaveLoadManager.instance.SetAchievementProgressFromID(_id, _primaryCurrentNum, _secondaryCurrentNum);
    }
}
