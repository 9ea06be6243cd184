using UnityEngine;

//This class stores the data for each online event. Used by RankingsPopup.
public class OnlineEvent
{

    public enum ONLINE_EVENT_TYPE
    {
        NONE = -1,
        BONUS_SP = 0,
        BONUS_TIME = 1,
        UNLOCK_LEVEL = 2,
        UNLOCK_MODE = 3,
        UNLOCK_PLAYER = 4
    }
        
    public ONLINE_EVENT_TYPE type;
    /// <summary>
    /// The only constructor overwrites this default, so it never survives construction.
    /// </summary>
    public string description = "Play this level for 24 hours";
    public string val;

    public OnlineEvent(string eventDescription, ONLINE_EVENT_TYPE eventType, string eventValue)
    {
        description = eventDescription;
        type = eventType;
        val = eventValue;
    }
}
