using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Allows components to hook into and listen to game events
/// </summary>
public class MissionEventDispatcher : ScriptableObject
{
    /// <summary>
    /// Every On* method below raises its event only when it has subscribers, because invoking an
    /// event with no handlers would throw a NullReferenceException.
    /// </summary>
    public delegate void CountEventHandler(GameObject sender, int count);
    public delegate void FloatEventHandler(GameObject sender, float count);
    public delegate void BoolEventHandler(GameObject sender, bool isTrue);
    public delegate void PowerupEventHandler(GameObject sender, UIPowerup.POWERUP powerupUsed);
    public delegate void PowerupIncrementEventHandler(GameObject sender, UIPowerup.POWERUP powerupUsed, int increment);
    public delegate void PurchasePowerupEventHandler(GameObject sender, UIPowerup.POWERUP powerupPurchased);
    public delegate void BallStateEventHandler(GameObject sender, Basketball.BALL_STATE ballState);
    public delegate void ShotTypeEventHandler(GameObject sender, Basketball.SHOT_TYPE shotType);
    public delegate void TaskCompleteEventHandler(TaskData sender);
    public delegate void StringEventHandler(GameObject sender, string id);

    /// <summary>
    /// Maps the powerup enum to the demanded TASK_REQUIREMENT enum in the xml file.
    /// </summary>
    public static Dictionary<UIPowerup.POWERUP, TaskData.TASK_REQUIREMENT> powerupTaskRequirementMapping;

    /// <summary>
    /// Maps the monitored shot types to the demanded TASK_REQUIREMENT enum in the xml file.
    /// </summary>
    public static Dictionary<Basketball.SHOT_TYPE, TaskData.TASK_REQUIREMENT> shotTypeTaskRequirementMapping;

    /// <summary>
    /// Occurs when the player has shot a basket.
    /// </summary>
    public event CountEventHandler IncrementBaskets;
    
    /// <summary>
    /// Occurs when updating the number of consecutive baskets.
    /// </summary>
    public event CountEventHandler UpdateConsecutiveBaskets;

    /// <summary>
    /// Occurs when incrementing the score.
    /// </summary>
    public event CountEventHandler IncrementPoints;

    /// <summary>
    /// Occurs when a powerup has been used.
    /// </summary>
    public event PowerupEventHandler UsePowerup;

    /// <summary>
    /// Occurs when a powerup has been purchased.
    /// </summary>
    public event PurchasePowerupEventHandler PurchasePowerup;

    /// <summary>
    /// Occurs when a ball has changed state (i.e. Hit floor, backboard, etc.)
    /// </summary>
    public event BallStateEventHandler BallStateChange;

    /// <summary>
    /// Occurs when a shot has been made that ended up being one of the pre-determined types.
    /// Should only trigger for baskets made.
    /// </summary>
    public event ShotTypeEventHandler ShotTypeMade;

    /// <summary>
    /// Occurs when a user has completed an the specified task.
    /// </summary>
    public event TaskCompleteEventHandler TaskComplete;

    /// <summary>
    /// Occurs when the number of currencies has been incremented.
    /// </summary>
    public event CountEventHandler IncrementCurrency;

    /// <summary>
    /// Occurs when an accessory has been purchased.
    /// </summary>
    public event StringEventHandler PurchaseAccessory;

    /// <summary>
    /// Occurs when the amount of powerups slot purchaed has been updated.
    /// </summary>
    public event CountEventHandler UpdatePowerupSlotsPurchased;

    /// <summary>
    /// Occurs when a game mode is being purchased
    /// </summary>
    public event StringEventHandler PurchaseGameMode;

    /// <summary>
    /// Occurs when a game level is being purchased
    /// </summary>
    public event StringEventHandler PurchaseLevel;

    /// <summary>
    /// Occurs when a basket is set to be taken out and the powerup used status is updated
    /// </summary>
    public event BoolEventHandler PowerupUsed;

    /// <summary>
    /// Occurs when an accuracy update has been made.
    /// </summary>
    public event FloatEventHandler UpdateAccuracy;

    /// <summary>
    /// Occurs when the ball is set to shoot
    /// </summary>
    public event FloatEventHandler ShotDistance;

    /// <summary>
    /// Occurs when the move count is incremented
    /// </summary>
    public event CountEventHandler IncrementMoveCount;

    /// <summary>
    /// Occurs when the time played has been updated during game play
    /// </summary>
    public event FloatEventHandler UpdateTimePlayed;

    /// <summary>
    /// Occurs when the roulette is being set as active or not
    /// </summary>
    public event BoolEventHandler RouletteActive;

    /// <summary>
    /// Occurs when a powerup is earned during the game and we're in a retail build. The player gains one for free
    /// </summary>
    public event PowerupEventHandler EarnPowerup;

    /// <summary>
    /// Occurs when the zone is updated with a new tier
    /// </summary>
    public event CountEventHandler ZoneTierReached;

    /// <summary>
    /// Occurs when the jersey 3d in the scene graph is being modified
    /// </summary>
    public event StringEventHandler ModifyJersey;

    /// <summary>
    /// Occurs when Text is being altered
    /// </summary>
    public event StringEventHandler TextChanged;

	/// <summary>
	/// Occurs when the roulette has a point awarded
	/// </summary>
	public event CountEventHandler IncrementRoulettePoints;
	/// <summary>
	/// Occurs when the roulette has a currency awareded
	/// </summary>
	public event CountEventHandler IncrementRouletteCurrency;

	/// <summary>
	/// Occurs when the roulette has a powerup awarded
	/// </summary>
	public event PowerupIncrementEventHandler RouletteEarnPowerup;

	/// <summary>
	/// Occurs when the clutch shot has been made
	/// </summary>
	public event CountEventHandler IncrementClutchShotsMade;

	/// <summary>
	/// Occurs when the clutch shot has been missed
	/// </summary>
	public event CountEventHandler IncrementClutchShotsMissed;

	/// <summary>
	/// Occurs when the finalStats presentation panel has been popped and a game has certainly been played.
	/// </summary>
	public event CountEventHandler GamePlayed;

    /// <summary>
    /// The singleton that stores the event listeners
    /// </summary>
    public static MissionEventDispatcher _instance;
    public static MissionEventDispatcher instance
    {
        get 
        {
			// The mappings are filled only on this path, so assigning the public _instance
			// directly leaves them unbuilt.
			if (_instance == null) {
				//Create an instance of this object via Scriptable Object class
				_instance = ScriptableObject.CreateInstance<MissionEventDispatcher>();
				//Prevent it from being destroyed
				DontDestroyOnLoad (_instance);

                //Maps the powerup enum to the demanded TASK_REQUIREMENT enum in the xml file.
                powerupTaskRequirementMapping = new Dictionary<UIPowerup.POWERUP, TaskData.TASK_REQUIREMENT>();
                // Dictionary.Add throws on a duplicate key, so each powerup may appear here only
                // once. Powerups not listed have no task requirement entry.
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.PLASMA_B, TaskData.TASK_REQUIREMENT.USE_POWERUP_PLASMA_B);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.EXTRA_BALL, TaskData.TASK_REQUIREMENT.USE_POWERUP_EXTRA_BALL);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.FREEZE_TIME, TaskData.TASK_REQUIREMENT.USE_POWERUP_FREEZE_TIME);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.HOOP_SIZE, TaskData.TASK_REQUIREMENT.USE_POWERUP_HOOP_SIZE);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.MAGNET, TaskData.TASK_REQUIREMENT.USE_POWERUP_MAGNET);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.MULTI_BALL, TaskData.TASK_REQUIREMENT.USE_POWERUP_MULTI_BALL);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.PLASMA_A, TaskData.TASK_REQUIREMENT.USE_POWERUP_PLASMA_A);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.SMOKE_BALL, TaskData.TASK_REQUIREMENT.USE_POWERUP_SMOKE_BALL);
                powerupTaskRequirementMapping.Add(UIPowerup.POWERUP.CURRENCY_BALL, TaskData.TASK_REQUIREMENT.USE_POWERUP_CURRENCY_BALL);

                //Maps the monitored ball states to the demanded TASK_REQUIREMENT enum in the xml file
                shotTypeTaskRequirementMapping = new Dictionary<Basketball.SHOT_TYPE, TaskData.TASK_REQUIREMENT>();
                // The keys are shot types. A shot type missing from this list has no mapped
                // requirement.
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.AIR_BALL, TaskData.TASK_REQUIREMENT.SHOT_AIRBALL);
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.BANK_SHOT, TaskData.TASK_REQUIREMENT.SHOT_BANK);
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.BRICK, TaskData.TASK_REQUIREMENT.SHOT_BRICK);
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.MISS, TaskData.TASK_REQUIREMENT.SHOT_MISS);
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.REGULAR, TaskData.TASK_REQUIREMENT.SHOT_NORMAL);
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.RIM_SHOT, TaskData.TASK_REQUIREMENT.SHOT_RIM);
                shotTypeTaskRequirementMapping.Add(Basketball.SHOT_TYPE.SWISH, TaskData.TASK_REQUIREMENT.SHOT_SWISH);
			}
            return _instance; 
        }
    }

    public void OnIncrementBaskets(GameObject sender, int increment)
    {
        if (IncrementBaskets != null)
        {
            IncrementBaskets(sender, increment);
        }
    }

    public void OnUpdateConsecutiveBaskets(GameObject sender, int consecutiveBaskets)
    {
        if (UpdateConsecutiveBaskets != null)
        {
            UpdateConsecutiveBaskets(sender, consecutiveBaskets);
        }
    }

    public void OnIncrementPoints(GameObject sender, int increment)
    {
        if (IncrementPoints != null)
        {
            IncrementPoints(sender, increment);
        }
    }

    public void OnUsePowerup(GameObject sender, UIPowerup.POWERUP powerupUsed)
    {
        if (UsePowerup != null)
        {
            UsePowerup(sender, powerupUsed);
        }
    }

	public void OnPurchasePowerup(GameObject sender, UIPowerup.POWERUP powerupPurchased)
    {
        if (PurchasePowerup != null)
        {
			PurchasePowerup(sender, powerupPurchased);
        }
    }

    public void OnBallStateChange(GameObject sender, Basketball.BALL_STATE ballState)
    {
        if (BallStateChange != null)
        {
            BallStateChange(sender, ballState);
        }
    }

    public void OnShotTypeMade(GameObject sender, Basketball.SHOT_TYPE shotType)
    {
        if (ShotTypeMade != null)
        {
            ShotTypeMade(sender, shotType);
        }
    }

    /// <summary>
    /// Request for the task to unregister itself, and then invokes the OnTaskComplete event for TaskManager to receive.
    /// Unregistering the task first before invoking the OnTaskComplete event prevents a mutatation on the event's 
    /// call list that is caused by TaskManager setting the event to null.
    /// </summary>
    /// <param name="sender">The task's TaskData.</param>
    public void OnTaskComplete(TaskData sender)
    {
        // sender must be non-null. Its listeners are removed before TaskComplete is raised, so
        // handlers that clear the event do not change the list while it is being called.
        sender.RemoveEventListeners();
        if (TaskComplete != null)
        {      
            TaskComplete(sender);
        }
    }

    public void OnIncrementCurrency(GameObject sender, int increment)
    {
        if (IncrementCurrency != null)
        {
            IncrementCurrency(sender, increment);
        }
    }

    public void OnPurchaseAccessory(GameObject sender, string slot)
    {
        if (PurchaseAccessory != null)
        {
            // Slot ids reach listeners in lowercase via the culture-sensitive ToLower. A null slot
            // throws only when there are subscribers, because the call sits inside the check.
            PurchaseAccessory(sender, slot.ToLower());
        }
    }

    public void OnUpdatePowerupSlotsPurchased(GameObject sender, int count)
    {
        if (UpdatePowerupSlotsPurchased != null)
        {
            UpdatePowerupSlotsPurchased(sender, count);
        }
    }

    public void OnPurchaseGameMode(GameObject sender, string modeID)
    {
        if (PurchaseGameMode != null)
        {
            // Mode ids are lowercased for listeners in the same way, and a null id throws only
            // when there are subscribers.
            PurchaseGameMode(sender, modeID.ToLower());
        }
    }

    public void OnPurchaseLevel(GameObject sender, string levelID)
    {
        if (PurchaseLevel != null)
        {
            // Level ids are lowercased in the same way.
            PurchaseLevel(sender, levelID.ToLower());
        }
    }

    public void OnPowerupUsed(GameObject sender, bool powerupUsed)
    {
        if (PowerupUsed != null)
        {
            PowerupUsed(sender, powerupUsed);
        }
    }

    public void OnUpdateAccuracy( GameObject sender, float normalizedPercent )
    {
        if (UpdateAccuracy != null)
        {
            UpdateAccuracy(sender, normalizedPercent);
        }
    }

    public void OnShotDistance(GameObject sender, float distance)
    {
        if(ShotDistance != null)
        {
            ShotDistance(sender, distance);
        }
    }

    public void OnIncrementMoveCount(GameObject sender, int increment)
    {
        if(IncrementMoveCount != null)
        {
            IncrementMoveCount(sender, increment);
        }
    }

    public void OnUpdateTimePlayed(GameObject sender, float timePlayed)
    {
        if(UpdateTimePlayed != null)
        {
            UpdateTimePlayed(sender, timePlayed);
        }
    }

    public void OnRouletteActive(GameObject sender, bool isActive)
    {
        if(RouletteActive != null)
        {
            RouletteActive(sender, isActive);
        }
    }

    public void OnEarnPowerup(GameObject sender, UIPowerup.POWERUP powerupEarned)
    {
        if (EarnPowerup != null)
        {
            EarnPowerup(sender, powerupEarned);
        }
    }

    public void OnZoneTierReached(GameObject sender, int tier)
    {
        if (ZoneTierReached != null)
        {
            ZoneTierReached(sender, tier);
        }
    }

    public void OnModifyJersey(GameObject sender, string itemModified)
    {
        if (ModifyJersey != null)
        {
            // The modified item name is lowercased before being passed on.
            ModifyJersey(sender, itemModified.ToLower());
        }
    }

    public void OnTextChanged(GameObject sender, string text)
    {
        if(TextChanged != null)
        {
            // Listeners only ever receive the text in lowercase.
            TextChanged(sender, text.ToLower());
        }
    }

    public void OnIncrementRoulettePoints(GameObject sender, int increment)
    {
        if(IncrementRoulettePoints != null)
        {
            IncrementRoulettePoints(sender, increment);
        }
    }

    public void OnIncrementRouletteCurrency(GameObject sender, int increment)
    {
        if(IncrementRouletteCurrency != null)
        {
            IncrementRouletteCurrency(sender, increment);
        }
    }
	
	public void OnIncrementClutchShotsMade(GameObject sender, int increment)
    {
		if(IncrementClutchShotsMade != null)
        {
			IncrementClutchShotsMade(sender, increment);
        }
    }
	
	public void OnIncrementClutchShotsMissed(GameObject sender, int increment)
    {
		if(IncrementClutchShotsMissed != null)
        {
			IncrementClutchShotsMissed(sender, increment);
        }
    }

    public void OnRouletteEarnPowerup(GameObject sender, UIPowerup.POWERUP powerupEarned, int increment)
    {
        if (RouletteEarnPowerup != null)
        {
            RouletteEarnPowerup(sender, powerupEarned, increment);
        }
    }
    public void OnGamePlayed(GameObject sender, int increment)
    {
        if (GamePlayed != null)
        {
            GamePlayed(sender, increment);
        }
    }
}
