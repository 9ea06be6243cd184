using UnityEngine;
using System;

/// <summary>
/// This class holds different types of task data. All of the public static variables are filled in when the task manager loads all of the task data from the master task XML
/// </summary>
public class TaskData
{
	/// <summary>
	/// Reward types for both powerups and accessories.
	/// 
	/// NOTE: if an enum is changed here, update the MasterTask.xml file to reflect the change
	/// </summary>
	public enum REWARD_TYPE 
	{
		/// <summary>
		/// NONE sits at -1 so that CURRENCY starts at 0. Members after CURRENCY are numbered
		/// implicitly, so inserting one shifts every later number.
		/// </summary>
		NONE =-1,
		CURRENCY = 0,
		POWERUP_HOOP_SIZE,
		POWERUP_MAGNET,
		POWERUP_FREEZE_TIME,
		POWERUP_EXTRA_BALL,
		POWERUP_CURRENCY_BALL,
		POWERUP_PLASMA_A,
		POWERUP_PLASMA_B,
		POWERUP_MULTI_BALL,
		POWERUP_SMOKE_BALL,
		UNLOCK_LEVEL,
		UNLOCK_GAME_MODE,
		UNLOCK_CUSTOMIZATION,
		UNLOCK_CUSTOMIZATION_BUNDLE,
	};
	
	/// <summary>
	/// High-level requirement catagories
	/// 
	/// NOTE: if an enum is changed here, update the MasterTask.xml file to reflect the change
	/// </summary>
	public enum TASK_REQUIREMENT
	{
		// These are here as placeholders
		NONE=-1,
		
		/// <summary>
		/// BASKETS starts the real requirements at 0, and later members are numbered in order.
		/// </summary>
		BASKETS=0,
		POINTS,
		CURRENCY,
		
		// General Powerups
		USE_POWERUP_GENERIC,				//this is for a Genral task that doesn't care about the individual powerup
		
		// Specific Powerups
		USE_POWERUP_HOOP_SIZE,
		USE_POWERUP_MAGNET,
		USE_POWERUP_FREEZE_TIME,
		USE_POWERUP_EXTRA_BALL,
		USE_POWERUP_CURRENCY_BALL,
		USE_POWERUP_PLASMA_A,
		USE_POWERUP_PLASMA_B,
		USE_POWERUP_MULTI_BALL,
		USE_POWERUP_SMOKE_BALL,
		
		PURCHASE_POWERUP_GENERIC,			//this is for a general task that doesnt care what the individual powerup was
		PURCHASE_ACCESSORY,
		PURCHASE_POWERUP_SLOT,			//buying another powerup slot
		PURCHASE_GAME_MODE,				
		UNLOCK_LEVEL,						//unlock level

		
		// Streaks
		ON_FIRE,
		BURNING_UP,
		CONSECUTIVE_BASKETS,		// this is a general track of consecutive BASKETS

		// Other Modifiers
		SHOT_SWISH,				// split into each shot type  
		SHOT_BANK,				// split into each shot type  
		SHOT_RIM,					// split into each shot type  
		SHOT_BRICK,				// split into each shot type  
		SHOT_AIRBALL,				// split into each shot type  
		SHOT_NORMAL,				// split into each shot type  
		SHOT_MISS,				// split into each shot type  
		NO_POWERUP,				// no powerup used in current round
	
		ACCURACY,					// how accurate was the players shot
		DISTANCE,					// distance from basket of the players shot
		MOVE_POSITION,			// how far has the player moved since the last shot
		TIME_PLAYED,				// check the amount of time spent playing to let players earn time-based tasks

		ACTIVATE_ROULETTE,					// activate a roulette game
		ROULETTE_POINTS,		//earn points on roulette
		ROULETTE_CURRENCY,	//earn currency on roulette
		ROULETTE_POWERUP,		//earn powerup in roulette

		// Gameplay
		GET_POWERUP,							// earn a random powerup
		ZONE_TIER,								// advance to next zone or tier in a zone
		MODIFY_JERSEY,							// instead of having each peice of clothing an individual task, use MODIFY_JERSEY to track when the player
													// has bought each one
		SET_TEXT,								// task to track when the user has typed something

		//  Last ditch effort for players who are failing, clutch shot
		CLUTCH_SHOT_MISS,
		CLUTCH_SHOT_HIT,

		/// <summary>
		/// New requirements belong above REQUIREMENTS_MAX, which equals the number of real
		/// requirements because BASKETS starts at 0.
		/// </summary>
		GAMES_PLAYED,

		// Enum max
		REQUIREMENTS_MAX,
	}
	
	/// <summary>
	/// Track type describes how progression toward a goal is determined
	/// 
	/// NOTE: if an enum is changed here, update the MasterTask.xml file to reflect the change
	/// </summary>
	public enum TASK_TRACK_TYPE
	{
		// this means the player has to affect goal status in a single round	
		SINGLE_GAME = 0,
		
		// this means the player affects goal status across every round
		ACCUMULATIVE,
		
		// this means the player has to attain a goal, and maintain it across rounds
		// if a round is finished before the goal completed, restart track progress
		CONSECUTIVE
	}

	/// <summary>
	/// These are the instance variables of a task
	/// </summary>
	protected MissionEventDispatcher _eventDispatcher;
	protected string _description = string.Empty;
	protected int _id;
	
	protected string _primaryTarget = string.Empty;				// this is the target value that is attained in order to complete the goal		
	protected string _primaryCurrentString = string.Empty;		// this is the current value that is updated in String type tasks
	protected float _primaryCurrentNum;								// this is the current number value that is updated in Float/Int type tasks
	
	protected string _secondaryTarget = string.Empty;				// this is the target value that is attained in order to complete the goal		
	protected string _secondaryCurrentString = string.Empty;		// this is the current value that is updated in String type tasks
	protected float _secondaryCurrentNum;							// this is the current number value that is updated in Float/Int type tasks
	
	/// <summary>
	/// Set by UpdateSavedProgress; nothing in this class clears it.
	/// </summary>
	protected bool _isDirty;		//track if this task has been updated after it was last saved
	
	protected TASK_TRACK_TYPE _taskTrackType;
	protected TASK_REQUIREMENT _primaryRequirement; 
	protected TASK_REQUIREMENT _secondaryRequirement; 
	
	/// <summary>
	/// XmlSerializer needs a public parameterless constructor to create instances when loading.
	/// </summary>
	public TaskData() 
	{
	}
	
	/// <summary>
	/// XmlSerializer writes public read/write properties. The get-only requirementsMet and progress
	/// and the protected dispatcher field are left out.
	/// </summary>
	public int id
	{
		get {return _id;}
		set {_id = value;}
	}
	public string description
	{
		get {return _description;}
		set {_description = value;}
	}
	public string primaryTarget
	{
		get {return _primaryTarget;}
		set {_primaryTarget = value;}
	}
	public string primaryCurrentString
	{
		get {return _primaryCurrentString;}
		set {_primaryCurrentString = value;}
	}
	public string secondaryTarget
	{
		get {return _secondaryTarget;}
		set {_secondaryTarget = value;}
	}
	public string secondaryCurrentString
	{
		get {return _secondaryCurrentString;}
		set {_secondaryCurrentString = value;}
	}
	public float primaryCurrentNum
	{
		get {return _primaryCurrentNum;}
		set {_primaryCurrentNum = value;}
	}
	public float secondaryCurrentNum
	{
		get {return _secondaryCurrentNum;}
		set {_secondaryCurrentNum = value;}
	}
	public bool isDirty
	{
		get {return _isDirty;}
		set {_isDirty = value;}
	}
	public TASK_TRACK_TYPE taskTrackType
	{
		get {return _taskTrackType;}
		set {_taskTrackType = value;}
	}
	public TASK_REQUIREMENT primaryRequirement
	{
		get {return _primaryRequirement;}
		set {_primaryRequirement = value;}
	}
	public TASK_REQUIREMENT secondaryRequirement
	{
		get {return _secondaryRequirement;}
		set {_secondaryRequirement = value;}
	}
	
	/// <summary>
	/// This must list the same seven values that subscribe to ShotTypeMade below. The shot handler
	/// uses it to decide when a miss resets a consecutive streak.
	/// </summary>
	public static bool IsTaskShotType(TaskData.TASK_REQUIREMENT requirement)
	{
		return requirement == TaskData.TASK_REQUIREMENT.SHOT_AIRBALL ||
				requirement == TaskData.TASK_REQUIREMENT.SHOT_BANK ||
				requirement == TaskData.TASK_REQUIREMENT.SHOT_BRICK ||
				requirement == TaskData.TASK_REQUIREMENT.SHOT_MISS ||
				requirement == TaskData.TASK_REQUIREMENT.SHOT_NORMAL ||
				requirement == TaskData.TASK_REQUIREMENT.SHOT_RIM ||
				requirement == TaskData.TASK_REQUIREMENT.SHOT_SWISH ;
	}
	
	/// <summary>
	/// Determine whether or not requirements for this tast have been met yet
	/// </summary>
	public virtual bool requirementsMet
	{
		get
		{
			bool primaryIsTrue = false;
			bool secondaryIsTrue = false;
			
			// check if it's a float or a string
			float primaryTargetFlt;
			// A target that parses as a number is compared with the numeric current value. Any
			// other target must equal the current string exactly, using an ordinal, case-sensitive
			// comparison. float.TryParse reads the target with the current culture's number
			// format.
			if(float.TryParse(_primaryTarget, out primaryTargetFlt))
			{
				primaryIsTrue = _primaryCurrentNum >= primaryTargetFlt;
			}
			else if(_primaryCurrentString.Equals(_primaryTarget))
			{
				primaryIsTrue = true;
			}
			
			// same for secondary
			float secondaryTargetFlt;
			// Same rule as the primary, tested on its own here; the handlers only advance the
			// secondary after the primary is reached.
			if(float.TryParse(_secondaryTarget, out secondaryTargetFlt))
			{
				secondaryIsTrue = _secondaryCurrentNum >= secondaryTargetFlt;
			}
			else if(_secondaryCurrentString.Equals(_secondaryTarget))
			{
				secondaryIsTrue = true;
			}
			
			// Both halves must hold; no path completes a task on the primary alone.
			return primaryIsTrue && secondaryIsTrue;
		}
	}
	
	/// <summary>
	/// the progress can't be evaluated numerically (eg. background or jersey color)
	/// just check if it's true
	/// return 100 if true or 0 if false
	/// </summary>
	public float progress
	{
		get
		{
			// Progress is all-or-nothing, so a partial count such as 3 of 10 still reports 0.
			return requirementsMet ? 100f : 0f;
		}
	}
	
	/// <summary>
	/// Custom ToString to ease debugging
	/// </summary>
	/// <returns>
	/// The string file
	/// </returns>
	public override string ToString ()
	{
		return "id: " + _id
				+ " description: " + _description 
				+ " primaryReq: " + _primaryRequirement.ToString()
				+ " primaryTaret: " + _primaryTarget 
				+ " secondaryReq: " + _secondaryRequirement
				+ " secondaryTarget: " + _secondaryTarget
				+ " type: " + _taskTrackType.ToString()
				;
	}
	
	/// <summary>
	/// This is a public interface to reset the current progress on a task
	/// </summary>
	public void ResetTaskProgress()
	{
		// Clears current progress only; targets, requirements and the dirty flag stay as they are.
		_primaryCurrentString = string.Empty;
		_secondaryCurrentString = string.Empty;
		_primaryCurrentNum = 0f;
		_secondaryCurrentNum = 0f;
	}
	
	/// <summary>
	/// This marks a task as dirty so it knows that it needs to be updated
	/// </summary>
	public virtual void UpdateSavedProgress()
	{
		// Every handler falls back to this when the task is not yet complete.
		_isDirty = true;
	}
	
	public virtual void ClaimTask()
	{
	}
	
	/// <summary>
	/// Initializing event listeners and unregistering them is done outside the constructor
	/// so that the XMLSerializer doesn't try to serialize them
	/// </summary>
	public void Destroy()
	{
		// This must run before the dispatcher is cleared, since RemoveEventListeners returns early
		// once it is null.
		RemoveEventListeners();
		_eventDispatcher = null;
	}
	
	public void RemoveEventListeners()
	{
		// Listeners are only attached after InitEventListeners sets the dispatcher, so a null
		// dispatcher means there is nothing to remove.
		if(_eventDispatcher == null)
		{
			return;
		}
		
		RemoveEventListenersHelper (_primaryRequirement);
		RemoveEventListenersHelper (_secondaryRequirement);	
	}
	
	/// <summary>
	/// Because serialization of function pointers ain't pretty,
	/// this needs to be called separate to the class initialization
	/// /// </summary>
	public void InitEventListeners()
	{
		// This must come first, because both helpers subscribe through _eventDispatcher. Handlers
		// only run after this point, so OnTaskComplete always has a dispatcher to call.
		_eventDispatcher = MissionEventDispatcher.instance;
		InitEventListenersHelper (_primaryRequirement);
		// Removing the secondary's handler right before adding it keeps each event to one
		// subscription when both requirements use the same dispatcher event. That happens with the
		// same requirement twice, two shot types, ON_FIRE with BURNING_UP, or two USE_POWERUP
		// values. The primary's handler is dropped and added back once, so a single event is not
		// counted twice. When the events differ, removing a handler that was never added does
		// nothing.
		RemoveEventListenersHelper (_secondaryRequirement);
		InitEventListenersHelper (_secondaryRequirement);		
	}

	/// <summary>
	/// Handle claiming a reward
	/// </summary>
	/// <param name="rewardType">
	/// A <see cref="REWARD_TYPE"/>
	/// </param>
	/// <param name="rewardValue">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// The value of the reward
	/// </returns>
	protected static string ClaimReward(REWARD_TYPE rewardType, string rewardValue)
	{
		// Applies the reward to saved player state at once and returns the value for display.
		SaveLoadManager saveLoadManager = SaveLoadManager.instance;

		// convert to an int so saveLoadManager can update the values
		switch(rewardType)
		{
		case REWARD_TYPE.POWERUP_PLASMA_B:
		{
			int rewardUses;
			// A value that does not parse leaves 0, so the powerup gains no uses; the other
			// powerup cases follow the same rule.
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.PLASMA_B, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_EXTRA_BALL:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.EXTRA_BALL, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_FREEZE_TIME:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.FREEZE_TIME, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_HOOP_SIZE:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.HOOP_SIZE, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_MAGNET:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.MAGNET, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_MULTI_BALL:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.MULTI_BALL, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_PLASMA_A:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.PLASMA_A, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_SMOKE_BALL:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.SMOKE_BALL, rewardUses);
			break;
		}
		case REWARD_TYPE.POWERUP_CURRENCY_BALL:
		{
			int rewardUses;
			int.TryParse(rewardValue, out rewardUses);
			saveLoadManager.AddUsesFromType(UIPowerup.POWERUP.CURRENCY_BALL, rewardUses);
			break;
		}
		case REWARD_TYPE.CURRENCY:
		{
			int rewardCurrency;
			int.TryParse(rewardValue, out rewardCurrency);
			// PlayerPrefs.GetInt returns 0 for a missing key, so the multiplier defaults to 1.
			int modifier = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == 1 ? 2 : 1;
			// Quad wins when both flags are set. A reward of 50 pays 100 with double only, and 200
			// with quad.
			modifier = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == 1 ? 4 : modifier; //This will override the 2 modifier
			rewardCurrency *= modifier;
			saveLoadManager.currency += rewardCurrency;
			saveLoadManager.totalCurrency += rewardCurrency;
			// The returned string is the amount actually paid after the multiplier, for example
			// "200" for a base of "50" under quad.
			rewardValue = rewardCurrency.ToString();  // To display for the UI elements that might use it (don't want to write more code here)
			break;
		}
		case REWARD_TYPE.UNLOCK_CUSTOMIZATION:
		{
			saveLoadManager.UnlockAccessory(rewardValue);
			break;
		}
		case REWARD_TYPE.UNLOCK_CUSTOMIZATION_BUNDLE:
		{
			AccessoryCustomizer.instance.UnlockAccessoryBundle(rewardValue);
			break;
		}
		case REWARD_TYPE.UNLOCK_GAME_MODE:
		{
			saveLoadManager.UnlockGameMode(rewardValue);
			break;
		}
		case REWARD_TYPE.UNLOCK_LEVEL:
		{
			saveLoadManager.UnlockLevel(rewardValue);
			break;
		}
		}
		// For NONE, nothing is granted and the value comes back unchanged.
		return rewardValue;
	}
	
	/// <summary>
	/// Event dispatcher handlers.
	/// 
	/// Just so I don't have to keep them all in a mess and hidden between table header functions,
	/// these guys will be in a clumped up Handle_xxx format
	/// </summary>
	///<param name="sender">
	///	A <see cref="GameObject"/>
	///	</param>
	void Handle_eventDispatcherShotTypeMade (GameObject sender, Basketball.SHOT_TYPE shotType)
	{
		// The mapping turns the dispatched shot type into its SHOT_ requirement. Only that one
		// requirement gains a count from this shot.
		TaskData.TASK_REQUIREMENT localShotBreakdownReq = MissionEventDispatcher.shotTypeTaskRequirementMapping[shotType];
		
		// standard count
		int countIncrement = 1;
		
		// set a flag for whether or not we are making or missing the shot
		bool isShotMiss = Basketball.IsShotMiss(shotType);
		
		// check requirements and apply count if allowed
		if(_primaryRequirement == localShotBreakdownReq)
		{
			// Each matching shot adds exactly one.
			_primaryCurrentNum += countIncrement;
		}
		else if (IsTaskShotType(_primaryRequirement))
		{
			// if there is a shot type requirement and this shot isn't the qualifying type of shot, or isn't a qualifying shot, and this is consecutive, restart tracking progress
			if(isShotMiss && _taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
			{
				// Only a miss clears a consecutive shot-type streak; a made shot of another type
				// leaves the count as it is.
				_primaryCurrentNum = 0f;
				_primaryCurrentString = string.Empty;
			}
		}
		
		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		// If _primaryTarget is not numeric, TryParse leaves 0. Any non-negative count then reads
		// as reached, and the cap below sets it to 0. The other numeric helpers follow the same
		// rule.
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		
		// The secondary only advances while the primary is at its target, so it counts events from
		// that point on. The cap keeps the stored count at the target: with a target of 10, a
		// count of 9 plus 3 gives 12 and is stored as 10.
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// make sure we are done
			_primaryCurrentNum = primaryTargetFlt;
			
			if(_secondaryRequirement == localShotBreakdownReq)
			{
				_secondaryCurrentNum += countIncrement;
				
				// do the same for the secondary as te primary
				float secondaryTargetFlt;
				float.TryParse(_secondaryTarget, out secondaryTargetFlt);
				_secondaryCurrentNum = _secondaryCurrentNum > secondaryTargetFlt ? secondaryTargetFlt : _secondaryCurrentNum;
			}
			else if (IsTaskShotType(_secondaryRequirement))
			{
				// if there is a shot type requirement and this shot isn't the qualifying type of shot, or isn't a qualifying shot, and this is consecutive, restart tracking progress
				if(isShotMiss && _taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
				{
					_secondaryCurrentNum = 0f;
					_secondaryCurrentString = string.Empty;
				}
			}
		}
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			// restart tracking progress for consecutive tasks if the primary is not reached
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			// This runs each time the handler fires while both requirements hold, not only the
			// first time.
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	void Handle_eventDispatcherUsePowerup (GameObject sender, UIPowerup.POWERUP powerupUsed)
	{
		// The mapping gives the specific USE_POWERUP_ requirement, and USE_POWERUP_GENERIC is
		// passed as the second match, so a generic task counts every powerup used.
		HandlePowerupMessageHelper(powerupUsed, MissionEventDispatcher.powerupTaskRequirementMapping[powerupUsed], TASK_REQUIREMENT.USE_POWERUP_GENERIC);
	}
	
	void Handle_eventDispatcherPurchasePowerup (GameObject sender, UIPowerup.POWERUP powerupPurchased)
	{
		// Both match arguments are PURCHASE_POWERUP_GENERIC, so every purchase counts once
		// whichever powerup was bought.
		HandlePowerupMessageHelper (powerupPurchased, TASK_REQUIREMENT.PURCHASE_POWERUP_GENERIC, TASK_REQUIREMENT.PURCHASE_POWERUP_GENERIC);
	}
	
	void Handle_eventDispatcherIncrementPoints (GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.POINTS, increment);
	}
	
	/// <summary>
	/// This function receives notifications for when an increment affects other types than itself.
	/// For example when baskets with consecutive tasks fail
	/// </summary>
	void Handle_eventDispatcherUpdateConsecutiveBaskets(GameObject sender, int count)
	{
		// The event carries the current streak length rather than an increment, so a broken streak
		// reported as 0 sets progress back to 0.
		UpdateIntCountHelper(TASK_REQUIREMENT.CONSECUTIVE_BASKETS, count);
	}
	
	void Handle_eventDispatcherIncrementCurrency (GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.CURRENCY, increment);		
	}	
	
	void Handle_eventDispatcherUpdatePowerupSlotsPurchased (GameObject sender, int count)
	{
		UpdateIntCountHelper(TASK_REQUIREMENT.PURCHASE_POWERUP_SLOT, count);		
	}
	
	void Handle_eventDispatcherPowerupUsed (GameObject sender, bool powerupUsed)
	{
		UpdateBoolHelper(TASK_REQUIREMENT.NO_POWERUP, powerupUsed);
	}
	
	void Handle_eventDispatcherPowerupNotUsed (GameObject sender, bool powerupUsed)
	{
		// This handler is the one subscribed for NO_POWERUP: a used value of true stores 0, and
		// false stores 1.
		UpdateNotBoolHelper(TASK_REQUIREMENT.NO_POWERUP, powerupUsed);
	}
	
	void Handle_eventDispatcherIncrementMoveCount (GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.MOVE_POSITION, increment);
	}
	
	void Handle_eventDispatcherRouletteActive (GameObject sender, bool isActive)
	{
		// Stores 1 while the roulette is active and 0 when not; the last event wins.
		UpdateBoolHelper(TASK_REQUIREMENT.ACTIVATE_ROULETTE, isActive);
	}
	
	void Handle_eventDispatcherZoneTierReached(GameObject sender, int tier)
	{
		// The tier is stored as the reached value, so tier 3 against a target of "2" counts as
		// reached.
		UpdateIntCountHelper(TASK_REQUIREMENT.ZONE_TIER, tier);
	}
	
	void Handle_eventDispatcherBallStateChange (GameObject sender, Basketball.BALL_STATE ballState)
	{
		// first check our target type
		float primaryTargetFlt;
		// Parsed before the switch because every case compares the primary against it; a
		// non-numeric target reads as 0.
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		
		// on fire, burning up
		switch (ballState)
		{
		case Basketball.BALL_STATE.ON_FIRE:
		{
			// Sets the count rather than adding to it, so repeated ON_FIRE events still leave it
			// at 1.
			_primaryCurrentNum = _primaryRequirement == TASK_REQUIREMENT.ON_FIRE ? 1 : _primaryCurrentNum;
			
			// secondary should only go if the primary is reached
			if(_primaryCurrentNum >= primaryTargetFlt)
			{
				_secondaryCurrentNum = _secondaryRequirement == TASK_REQUIREMENT.ON_FIRE ? 1 : _secondaryCurrentNum;
			}
			// restart tracking progress for consecutive tasks if the primary is not reached
			else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
			{
				_secondaryCurrentNum = 0f;
				_secondaryCurrentString = string.Empty;
			}
			break;
		}
		case Basketball.BALL_STATE.BURNING_UP:
		{
			_primaryCurrentNum = _primaryRequirement == TASK_REQUIREMENT.BURNING_UP ? 1 : _primaryCurrentNum;
			
			// secondary should only go if the primary is reached
			if(_primaryCurrentNum >= primaryTargetFlt)
			{
				_secondaryCurrentNum = _secondaryRequirement == TASK_REQUIREMENT.BURNING_UP ? 1 : _secondaryCurrentNum;
			}
			// restart tracking progress for consecutive tasks if the primary is not reached
			else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
			{
				_secondaryCurrentNum = 0f;
				_secondaryCurrentString = string.Empty;
			}
			break;
		}
		case Basketball.BALL_STATE.REGULAR:
		{
			// cancel streak progress on ball state change
			if(_primaryRequirement == TASK_REQUIREMENT.BURNING_UP || _primaryRequirement == TASK_REQUIREMENT.ON_FIRE)
			{
				// Returning to a regular ball ends the streak, so a streak requirement drops back
				// to 0 even after it was reached.
				_primaryCurrentNum = 0f;	
			}
			
			// secondary should only go if the primary is reached
			if(_primaryCurrentNum >= primaryTargetFlt)
			{
				// While the primary stays reached, for example a non-streak primary, only a streak
				// secondary is cleared; other secondaries keep their count.
				_secondaryCurrentNum = _secondaryRequirement == TASK_REQUIREMENT.BURNING_UP || _secondaryRequirement == TASK_REQUIREMENT.ON_FIRE ? 0 : _secondaryCurrentNum;
			}
			// restart tracking progress for consecutive tasks if the primary is not reached
			else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
			{
				_secondaryCurrentNum = 0f;
				_secondaryCurrentString = string.Empty;
			}
			break;
		}
		default:
		break;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}

	void Handle_eventDispatcherIncrementBaskets(GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.BASKETS, increment);
		// The helper has already either completed the task or marked it dirty; this line marks it
		// dirty in both cases.
		UpdateSavedProgress();
	}
	
	void Handle_eventDispatcherIncrementRoulettePoints (GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.ROULETTE_POINTS, increment);
	}
	
	void Handle_eventDispatcherIncrementRouletteCurrency (GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.ROULETTE_CURRENCY, increment);
	}
	
	void Handle_eventDispatcherPurchaseAccessory (GameObject sender, string slotID)
	{
		HandleStringMessageHelper(TASK_REQUIREMENT.PURCHASE_ACCESSORY, slotID);
	}
	
	void Handle_eventDispatcherModifyJersey (GameObject sender, string modifiedPart)
	{
		HandleStringMessageHelper (TASK_REQUIREMENT.MODIFY_JERSEY, modifiedPart);
	}
	
	void Handle_eventDispatcherPurchaseGameMode (GameObject sender, string modeID)
	{
		HandleStringMessageHelper(TASK_REQUIREMENT.PURCHASE_GAME_MODE, modeID);
	}
	
	void Handle_eventDispatcherPurchaseLevel (GameObject sender, string levelID)
	{
		HandleStringMessageHelper(TASK_REQUIREMENT.UNLOCK_LEVEL, levelID);
	}
	
	void Handle_eventDispatcherTextChanged (GameObject sender, string text)
	{
		HandleStringMessageHelper(TASK_REQUIREMENT.SET_TEXT, text);
	}
	
	void Handle_eventDispatcherUpdateAccuracy(GameObject sender, float normalizedPercent)
	{
		HandleFloatUpdateMessageHelper(TASK_REQUIREMENT.ACCURACY, normalizedPercent);
	}
	
	void Handle_eventDispatcherShotDistance (GameObject sender, float distance)
	{
		HandleFloatUpdateMessageHelper(TASK_REQUIREMENT.DISTANCE, distance);
	}
	
	void Handle_eventDispatcherUpdateTimePlayed (GameObject sender, float timePlayed)
	{
		HandleFloatUpdateMessageHelper(TASK_REQUIREMENT.TIME_PLAYED, timePlayed);
	}
	
	void Handle_eventDispatcherEarnPowerup (GameObject sender, UIPowerup.POWERUP powerupEarned)
	{
		// Counts one per earned powerup; the powerup type is not checked.
		IncrementIntCountHelper(TASK_REQUIREMENT.GET_POWERUP, 1);
	}
	
	void Handle_eventDispatcherRouletteEarnPowerup(GameObject sender, UIPowerup.POWERUP powerupEarned, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.ROULETTE_POWERUP, increment);
	}
	
	void Handle_eventDispatcherIncrementClutchShotsMissed(GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.CLUTCH_SHOT_MISS, increment);
	}
	
	void Handle_eventDispatcherIncrementClutchShotsMade(GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.CLUTCH_SHOT_HIT, increment);
	}
	
	void Handle_eventDispatcherIncrementGamesPlayed(GameObject sender, int increment)
	{
		IncrementIntCountHelper(TASK_REQUIREMENT.GAMES_PLAYED, increment);
	}
	
	void InitEventListenersHelper(TASK_REQUIREMENT requirement)
	{
		// Only NONE and REQUIREMENTS_MAX have no case. A requirement set to either subscribes to
		// nothing, so that half never changes from events. Every case here needs the same handler
		// removed in RemoveEventListenersHelper, or the dispatcher keeps a reference to this task.
		switch (requirement)
		{
			case TASK_REQUIREMENT.BASKETS  :
			{
				_eventDispatcher.IncrementBaskets += Handle_eventDispatcherIncrementBaskets;
				break;
			}
			case TASK_REQUIREMENT.ON_FIRE :
			case TASK_REQUIREMENT.BURNING_UP :
			{
				_eventDispatcher.BallStateChange += Handle_eventDispatcherBallStateChange;
				break;
			}
			case TASK_REQUIREMENT.CONSECUTIVE_BASKETS :
			{
				_eventDispatcher.UpdateConsecutiveBaskets += Handle_eventDispatcherUpdateConsecutiveBaskets;
				break;
			}
			case TASK_REQUIREMENT.POINTS :
			{
				_eventDispatcher.IncrementPoints += Handle_eventDispatcherIncrementPoints;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_POWERUP_GENERIC  :
			{
				_eventDispatcher.PurchasePowerup += Handle_eventDispatcherPurchasePowerup;
				break;
			}
			case TASK_REQUIREMENT.USE_POWERUP_GENERIC  :
			case TASK_REQUIREMENT.USE_POWERUP_HOOP_SIZE  :
			case TASK_REQUIREMENT.USE_POWERUP_MAGNET  :
			case TASK_REQUIREMENT.USE_POWERUP_FREEZE_TIME  :
			case TASK_REQUIREMENT.USE_POWERUP_EXTRA_BALL  :
			case TASK_REQUIREMENT.USE_POWERUP_CURRENCY_BALL  :
			case TASK_REQUIREMENT.USE_POWERUP_PLASMA_A  :
			case TASK_REQUIREMENT.USE_POWERUP_PLASMA_B  :
			case TASK_REQUIREMENT.USE_POWERUP_MULTI_BALL  :
			case TASK_REQUIREMENT.USE_POWERUP_SMOKE_BALL  :
			{
				_eventDispatcher.UsePowerup += Handle_eventDispatcherUsePowerup;
				break;
			}
			case TASK_REQUIREMENT.SHOT_SWISH   :
			case TASK_REQUIREMENT.SHOT_BANK   :
			case TASK_REQUIREMENT.SHOT_RIM   :
			case TASK_REQUIREMENT.SHOT_BRICK   :
			case TASK_REQUIREMENT.SHOT_AIRBALL   :
			case TASK_REQUIREMENT.SHOT_NORMAL   :
			case TASK_REQUIREMENT.SHOT_MISS   :
			{
				_eventDispatcher.ShotTypeMade += Handle_eventDispatcherShotTypeMade;
				break;
			}
			case TASK_REQUIREMENT.CURRENCY  :
			{
				_eventDispatcher.IncrementCurrency += Handle_eventDispatcherIncrementCurrency;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_ACCESSORY	:
			{
				_eventDispatcher.PurchaseAccessory += Handle_eventDispatcherPurchaseAccessory;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_POWERUP_SLOT	:
			{
				_eventDispatcher.UpdatePowerupSlotsPurchased += Handle_eventDispatcherUpdatePowerupSlotsPurchased;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_GAME_MODE	:
			{
				_eventDispatcher.PurchaseGameMode += Handle_eventDispatcherPurchaseGameMode;
				break;
			}
			case TASK_REQUIREMENT.UNLOCK_LEVEL	:
			{
				_eventDispatcher.PurchaseLevel += Handle_eventDispatcherPurchaseLevel;
				break;
			}
			case TASK_REQUIREMENT.NO_POWERUP   :
			{
				_eventDispatcher.PowerupUsed += Handle_eventDispatcherPowerupNotUsed;
				break;
			}
			case TASK_REQUIREMENT.ACCURACY   :
			{
				_eventDispatcher.UpdateAccuracy += Handle_eventDispatcherUpdateAccuracy;
				break;
			}
			case TASK_REQUIREMENT.DISTANCE   :
			{
				_eventDispatcher.ShotDistance += Handle_eventDispatcherShotDistance;
				break;
			}
			case TASK_REQUIREMENT.MOVE_POSITION :
			{
				_eventDispatcher.IncrementMoveCount += Handle_eventDispatcherIncrementMoveCount;
				break;
			}
			case TASK_REQUIREMENT.TIME_PLAYED :
			{
				_eventDispatcher.UpdateTimePlayed += Handle_eventDispatcherUpdateTimePlayed;
				break;
			}
			case TASK_REQUIREMENT.ACTIVATE_ROULETTE:
			{
				_eventDispatcher.RouletteActive += Handle_eventDispatcherRouletteActive;
				break;
			}
			case TASK_REQUIREMENT.GET_POWERUP:
			{
				_eventDispatcher.EarnPowerup += Handle_eventDispatcherEarnPowerup;
				break;
			}
			case TASK_REQUIREMENT.ZONE_TIER:
			{
				_eventDispatcher.ZoneTierReached += Handle_eventDispatcherZoneTierReached;
				break;
			}
			case TASK_REQUIREMENT.MODIFY_JERSEY:
			{
				_eventDispatcher.ModifyJersey += Handle_eventDispatcherModifyJersey;
				break;	
			}
			case TASK_REQUIREMENT.SET_TEXT:
			{
				_eventDispatcher.TextChanged += Handle_eventDispatcherTextChanged;
				break;
			}
			case TASK_REQUIREMENT.ROULETTE_POINTS:
			{
				_eventDispatcher.IncrementRoulettePoints += Handle_eventDispatcherIncrementRoulettePoints;
				break;
			}
			case TASK_REQUIREMENT.ROULETTE_CURRENCY:
			{
				_eventDispatcher.IncrementRouletteCurrency += Handle_eventDispatcherIncrementRouletteCurrency;
				break;
			}
			case TASK_REQUIREMENT.ROULETTE_POWERUP:
			{
				_eventDispatcher.RouletteEarnPowerup += Handle_eventDispatcherRouletteEarnPowerup;
				break;
			}
			case TASK_REQUIREMENT.CLUTCH_SHOT_HIT:
			{
				_eventDispatcher.IncrementClutchShotsMade += Handle_eventDispatcherIncrementClutchShotsMade;
				break;
			}
			case TASK_REQUIREMENT.CLUTCH_SHOT_MISS:
			{
				_eventDispatcher.IncrementClutchShotsMissed += Handle_eventDispatcherIncrementClutchShotsMissed;
				break;
			}
			case TASK_REQUIREMENT.GAMES_PLAYED:
			{
				_eventDispatcher.GamePlayed += Handle_eventDispatcherIncrementGamesPlayed;
				break;
			}
		}
	}
	
	/// <summary>
	/// Removing a handler that is not subscribed has no effect, so calling this for both
	/// requirements also works when they share an event.
	/// </summary>
	void RemoveEventListenersHelper(TASK_REQUIREMENT requirement)
	{
		switch (requirement)
		{
			case TASK_REQUIREMENT.BASKETS  :
			{
				_eventDispatcher.IncrementBaskets -= Handle_eventDispatcherIncrementBaskets;
				break;
			}
			case TASK_REQUIREMENT.ON_FIRE :
			case TASK_REQUIREMENT.BURNING_UP :
			{
				_eventDispatcher.BallStateChange -= Handle_eventDispatcherBallStateChange;
				break;
			}
			case TASK_REQUIREMENT.CONSECUTIVE_BASKETS :
			{
				_eventDispatcher.UpdateConsecutiveBaskets -= Handle_eventDispatcherUpdateConsecutiveBaskets;
				break;
			}
			case TASK_REQUIREMENT.POINTS :
			{
				_eventDispatcher.IncrementPoints -= Handle_eventDispatcherIncrementPoints;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_POWERUP_GENERIC  :
			{
				_eventDispatcher.PurchasePowerup -= Handle_eventDispatcherPurchasePowerup;
				break;
			}
			case TASK_REQUIREMENT.USE_POWERUP_GENERIC  :
			case TASK_REQUIREMENT.USE_POWERUP_HOOP_SIZE  :
			case TASK_REQUIREMENT.USE_POWERUP_MAGNET  :
			case TASK_REQUIREMENT.USE_POWERUP_FREEZE_TIME  :
			case TASK_REQUIREMENT.USE_POWERUP_EXTRA_BALL  :
			case TASK_REQUIREMENT.USE_POWERUP_CURRENCY_BALL  :
			case TASK_REQUIREMENT.USE_POWERUP_PLASMA_A  :
			case TASK_REQUIREMENT.USE_POWERUP_PLASMA_B  :
			case TASK_REQUIREMENT.USE_POWERUP_MULTI_BALL  :
			case TASK_REQUIREMENT.USE_POWERUP_SMOKE_BALL  :
			{
				_eventDispatcher.UsePowerup -= Handle_eventDispatcherUsePowerup;
				break;
			}
			case TASK_REQUIREMENT.SHOT_SWISH   :
			case TASK_REQUIREMENT.SHOT_BANK   :
			case TASK_REQUIREMENT.SHOT_RIM   :
			case TASK_REQUIREMENT.SHOT_BRICK   :
			case TASK_REQUIREMENT.SHOT_AIRBALL   :
			case TASK_REQUIREMENT.SHOT_NORMAL   :
			case TASK_REQUIREMENT.SHOT_MISS   :
			{
				_eventDispatcher.ShotTypeMade -= Handle_eventDispatcherShotTypeMade;
				break;
			}
			case TASK_REQUIREMENT.CURRENCY  :
			{
				_eventDispatcher.IncrementCurrency -= Handle_eventDispatcherIncrementCurrency;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_ACCESSORY	:
			{
				_eventDispatcher.PurchaseAccessory -= Handle_eventDispatcherPurchaseAccessory;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_POWERUP_SLOT	:
			{
				_eventDispatcher.UpdatePowerupSlotsPurchased -= Handle_eventDispatcherUpdatePowerupSlotsPurchased;
				break;
			}
			case TASK_REQUIREMENT.PURCHASE_GAME_MODE	:
			{
				_eventDispatcher.PurchaseGameMode -= Handle_eventDispatcherPurchaseGameMode;
				break;
			}
			case TASK_REQUIREMENT.UNLOCK_LEVEL	:
			{
				_eventDispatcher.PurchaseLevel -= Handle_eventDispatcherPurchaseLevel;
				break;
			}
			case TASK_REQUIREMENT.NO_POWERUP :
			{
				_eventDispatcher.PowerupUsed -= Handle_eventDispatcherPowerupNotUsed;
				break;
			}
			case TASK_REQUIREMENT.ACCURACY  :
			{
				_eventDispatcher.UpdateAccuracy -= Handle_eventDispatcherUpdateAccuracy;
				break;
			}
			case TASK_REQUIREMENT.DISTANCE   :
			{
				_eventDispatcher.ShotDistance -= Handle_eventDispatcherShotDistance;
				break;
			}
			case TASK_REQUIREMENT.MOVE_POSITION :
			{
				_eventDispatcher.IncrementMoveCount -= Handle_eventDispatcherIncrementMoveCount;
				break;
			}
			case TASK_REQUIREMENT.TIME_PLAYED :
			{
				_eventDispatcher.UpdateTimePlayed -= Handle_eventDispatcherUpdateTimePlayed;
				break;
			}
			case TASK_REQUIREMENT.ACTIVATE_ROULETTE:
			{
				_eventDispatcher.RouletteActive -= Handle_eventDispatcherRouletteActive;
				break;
			}
			case TASK_REQUIREMENT.GET_POWERUP:
			{
				_eventDispatcher.EarnPowerup -= Handle_eventDispatcherEarnPowerup;
				break;
			}
			case TASK_REQUIREMENT.ZONE_TIER:
			{
				_eventDispatcher.ZoneTierReached -= Handle_eventDispatcherZoneTierReached;
				break;
			}
			case TASK_REQUIREMENT.MODIFY_JERSEY:
			{
				_eventDispatcher.ModifyJersey -= Handle_eventDispatcherModifyJersey;
				break;	
			}
			case TASK_REQUIREMENT.SET_TEXT:
			{
				_eventDispatcher.TextChanged -= Handle_eventDispatcherTextChanged;
				break;
			}
			case TASK_REQUIREMENT.ROULETTE_POINTS:
			{
				_eventDispatcher.IncrementRoulettePoints -= Handle_eventDispatcherIncrementRoulettePoints;
				break;
			}
			case TASK_REQUIREMENT.ROULETTE_CURRENCY:
			{
				_eventDispatcher.IncrementRouletteCurrency -= Handle_eventDispatcherIncrementRouletteCurrency;
				break;
			}
			case TASK_REQUIREMENT.ROULETTE_POWERUP:
			{
				_eventDispatcher.RouletteEarnPowerup -= Handle_eventDispatcherRouletteEarnPowerup;
				break;
			}
			case TASK_REQUIREMENT.CLUTCH_SHOT_HIT:
			{
				_eventDispatcher.IncrementClutchShotsMade -= Handle_eventDispatcherIncrementClutchShotsMade;
				break;
			}
			case TASK_REQUIREMENT.CLUTCH_SHOT_MISS:
			{
				_eventDispatcher.IncrementClutchShotsMissed -= Handle_eventDispatcherIncrementClutchShotsMissed;
				break;
			}
			case TASK_REQUIREMENT.GAMES_PLAYED:
			{
				_eventDispatcher.GamePlayed -= Handle_eventDispatcherIncrementGamesPlayed;
				break;
			}
		}
	}
	
	/// <summary>
	/// Generic float messages, floats are not used in any game progression, only in task rewards
	/// </summary>
	void HandleFloatUpdateMessageHelper(TASK_REQUIREMENT requirement, float val)
	{
		// apply to the primary - strings can't have hit before, just translate literally
		if(_primaryRequirement == requirement)
		{
			// Sets rather than adds: the latest reading replaces the previous one, so a lower
			// later value lowers progress.
			_primaryCurrentNum = val;
		}

		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		// For example, with an accuracy target of "0.8", a reading of 0.9 is stored as 0.8 and
		// counts as reached.
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// cap primary current
			_primaryCurrentNum = primaryTargetFlt;
			
			// apply to the secondary - strings can't have hit before, just translate literally
			if(_secondaryRequirement == requirement)
			{
				_secondaryCurrentNum = val;
				
				float secondaryTargetFlt;
				float.TryParse(_secondaryTarget, out secondaryTargetFlt);
				_secondaryCurrentNum = _secondaryCurrentNum > secondaryTargetFlt ? secondaryTargetFlt : _secondaryCurrentNum;
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}

		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	/// <summary>
	/// Generic string messages
	/// </summary>
	void HandleStringMessageHelper(TASK_REQUIREMENT requirement, string msgString)
	{
		// boolean flag for secondary if primary is met
		bool primaryReached = false;
		
		// apply to the primary - strings can't have hit before, just translate literally
		float primaryTargetFlt;
		// With a numeric target, the message is parsed as a number, and a non-number gives 0.
		// Otherwise the message text itself is kept for an exact comparison.
		if(_primaryRequirement == requirement)
		{
			// convert if we have a float to test for, otherwise compare to our finished string
			if(float.TryParse(_primaryTarget, out primaryTargetFlt))
			{
				float localFlt;
				float.TryParse(msgString, out localFlt);
				
				_primaryCurrentNum = localFlt;
			}
			else
			{
				_primaryCurrentString = msgString;
			}
		}
		
		// see if we need to trigger the secondary
		if(float.TryParse(_primaryTarget, out primaryTargetFlt))
		{
			if(_primaryCurrentNum >= primaryTargetFlt)
			{
				// cap primary current
				_primaryCurrentNum = primaryTargetFlt;
				primaryReached = true;
			}
		}
		else
		{
			// A string primary counts as reached only while its latest message equals the target;
			// a different later message unsets it.
			primaryReached = _primaryCurrentString.Equals(_primaryTarget);
		}
		
		// if the primary is met, apply to the secondary - strings can take multiple shots at hitting a requirement, just translate literally
		if(primaryReached)
		{
			if(_secondaryRequirement == requirement)
			{
				float secondaryTargetFlt;
				if(float.TryParse(_secondaryTarget, out secondaryTargetFlt))
				{
					float localFlt;
					float.TryParse(msgString, out localFlt);
					_secondaryCurrentNum = localFlt;
					if(_secondaryCurrentNum >= secondaryTargetFlt)
					{
						// cap numbers
						_secondaryCurrentNum = secondaryTargetFlt;	
					}
				}
				else
				{
					// A string secondary keeps only the latest message.
					_secondaryCurrentString = msgString;	
				}
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	/// <summary>
	/// Generic count increment sets the counter and it is up to the function to set it correctly. This is only used
	/// when the increment event needs to affect other tasks than itself
	/// </summary>
	void UpdateIntCountHelper(TASK_REQUIREMENT requirement, int count)
	{
		// count by in primary
		if(_primaryRequirement == requirement)
		{
			// Sets the counter to the reported total instead of adding, and the primary is not
			// capped in this helper.
			_primaryCurrentNum = count;
		}
		
		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// count by in secondary
			if(_secondaryRequirement == requirement)
			{
				// Set rather than added, then capped at the secondary target.
				_secondaryCurrentNum = count;  // Set it 
				int secondaryTargetFlt;
				int.TryParse(_secondaryTarget, out secondaryTargetFlt);
				// Keep it from rolling over, set it
				_secondaryCurrentNum = _secondaryCurrentNum > secondaryTargetFlt ? secondaryTargetFlt : _secondaryCurrentNum;
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	/// <summary>
	/// Generic function to set a bool to 1 if it has been used, useful for use once tasks
	/// </summary>
	void UpdateBoolHelper(TASK_REQUIREMENT requirement, bool used)
	{
		// count by in primary
		if(_primaryRequirement == requirement)
		{
			// The bool helpers store the last value, so a later false clears an earlier true.
			_primaryCurrentNum = (used ? 1 : 0);
		}
		
		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// count by in secondary
			if(_secondaryRequirement == requirement)
			{
				_secondaryCurrentNum = (used ? 1 : 0);
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	/// <summary>
	/// Generic function to set a bool to 1 if it has NOT been used, useful for use once tasks
	/// </summary>
	void UpdateNotBoolHelper(TASK_REQUIREMENT requirement, bool used)
	{
		// count by in primary
		if(_primaryRequirement == requirement)
		{
			_primaryCurrentNum = (used ? 0 : 1);
		}
		
		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// count by in secondary
			if(_secondaryRequirement == requirement)
			{
				_secondaryCurrentNum = (used ? 0 : 1);
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	/// <summary>
	/// general purposes powerup message helper, counts by one on one shot
	/// </summary>
	void HandlePowerupMessageHelper(UIPowerup.POWERUP powerup, TASK_REQUIREMENT requirement, TASK_REQUIREMENT secondaryReq)
	{
		// count by in primary
		if(_primaryRequirement == requirement || _primaryRequirement == secondaryReq)
		{
			// One per event; the powerup argument is not used for matching, only the two
			// requirements.
			_primaryCurrentNum ++;
		}
		
		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// cap primary requirement
			_primaryCurrentNum = primaryTargetFlt;
			// count by in secondary
			if(_secondaryRequirement == requirement || _secondaryRequirement == secondaryReq)
			{
				_secondaryCurrentNum ++;
				float secondaryTargetFlt;
				float.TryParse(_secondaryTarget, out secondaryTargetFlt);
				_secondaryCurrentNum = _secondaryCurrentNum > secondaryTargetFlt ? secondaryTargetFlt : _secondaryCurrentNum;
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
	
	/// <summary>
	/// Generic counter increment count by function
	/// </summary>
	void IncrementIntCountHelper(TASK_REQUIREMENT requirement, int increment)
	{
		// count by in primary
		if(_primaryRequirement == requirement)
		{
			// For example, with a target of "10", a count of 8 plus an increment of 5 gives 13 and
			// is stored as 10.
			_primaryCurrentNum += increment;
		}
		// convert the string of our current target value into a float and compare to our primary current - if reached, apply value to secondary by the same rules
		float primaryTargetFlt;
		float.TryParse(_primaryTarget, out primaryTargetFlt);
		if(_primaryCurrentNum >= primaryTargetFlt)
		{
			// cap primary requirement
			_primaryCurrentNum = primaryTargetFlt;
			// count by in secondary
			if(_secondaryRequirement == requirement)
			{
				_secondaryCurrentNum += increment;
				float secondaryTargetFlt;
				float.TryParse(_secondaryTarget, out secondaryTargetFlt);
				_secondaryCurrentNum = _secondaryCurrentNum > secondaryTargetFlt ? secondaryTargetFlt : _secondaryCurrentNum;
			}
		}
		// restart tracking progress for consecutive tasks if the primary is not reached
		else if(_taskTrackType == TASK_TRACK_TYPE.CONSECUTIVE)
		{
			_secondaryCurrentNum = 0f;
			// Consecutive tasks reset only the secondary here; the primary keeps its count.
			_secondaryCurrentString = string.Empty;
		}
		
		// check if we're done
		if(requirementsMet)
		{
			_eventDispatcher.OnTaskComplete(this);
		}
		// otherwise mark dirty for updates on next save
		else
		{
			UpdateSavedProgress();	
		}
	}
}
