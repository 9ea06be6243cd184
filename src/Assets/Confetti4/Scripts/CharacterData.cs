/*
 * Holds one player's profile: name, team, number, accessory list, handedness and earned
 * experience, each exposed through a plain get/set property over a private field. The
 * parameterless constructor keeps the field defaults of empty strings, left-handed true and zero
 * xp. The full constructor overwrites every field.
 */
using UnityEngine;

public class CharacterData
{
    public CharacterData(){}
    public CharacterData( string name, string team, string number, string accessories, bool isLeftHanded, long earnedXP )
    {
        _playerName          = name;
        _teamName            = team;
        _playerNumber        = number;
        _accessoryList       = accessories;
        _xp                  = earnedXP;
        _leftHanded          = isLeftHanded;
    }

    public string playerName 
    {
        get { return _playerName;  }
        set { _playerName = value; }
    }

    public string teamName
    {
        get { return _teamName;  }
        set { _teamName = value; }
    }

    public string playerNumber
    {
        get { return _playerNumber;  }
        set { _playerNumber = value; }
    }

    public string accessoryList
    {
        get  { return _accessoryList; }
        set  { _accessoryList = value; }
    }

    public bool leftHanded
    {
        get { return _leftHanded; }
        set { _leftHanded = value; }
    }

    public long xp
    {
        get { return _xp; }
        set  { _xp = value; }
    }

    string _playerName = string.Empty;
    string _teamName = string.Empty;
    string _playerNumber = string.Empty;
    string _accessoryList = string.Empty;
    /// <summary>
    /// Defaults to true, so an instance built with the empty constructor counts as left-handed
    /// until the property is set.
    /// </summary>
    bool _leftHanded = true;
    long _xp;
}
