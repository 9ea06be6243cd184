/// <summary>
/// Mutable record for one powerup: its UIPowerup.POWERUP kind, remaining and spent use counts as
/// longs, whether it is unlocked, and which LoadManager.GAME_TYPE it applies to. The properties
/// only wrap private fields, and no count is checked or clamped.
/// </summary>
public class PowerupData
{
    public UIPowerup.POWERUP powerupType
    {
        get { return _powerupType; }
        set { _powerupType = value; }
    }

    public long usesAvailable
    {
        get { return _usesAvailable; }
        set { _usesAvailable = value; }
    }

    public long timesUsed
    {
        get { return _timesUsed; }
        set { _timesUsed = value; }
    }

    public bool isUnlocked
    {
        get { return _isUnlocked; }
        set { _isUnlocked = value; }
    }

    public LoadManager.GAME_TYPE gameTypeAvailability
    {
        get { return _gameTypeAvailability; }
        set { _gameTypeAvailability = value; }
    }

    UIPowerup.POWERUP _powerupType;
    long _usesAvailable;
    long _timesUsed;
    bool _isUnlocked;
    LoadManager.GAME_TYPE _gameTypeAvailability;
}
