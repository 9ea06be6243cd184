/*
 * Runs one basketball through its whole life: it is held in a player's hand, launched with an
 * impulse, moved by physics, then scored or counted as a miss before it blinks out and is parked
 * again under the pool parent. Launch clears the per-shot flags and opens a ShotData record, and
 * whichever of Score or RegisterMissShot runs first after that closes it; hasRegisteredShot makes
 * the other one do nothing. Collisions and the falling check in FixedUpdate classify the shot and
 * trigger misses. Ball type and fire state choose sound cues, score multipliers, clutch slow
 * motion and the magnet pull, while Update also replays buffered network states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Basketball : MonoBehaviour
{
#region Internal Structs
	/// <summary>
	/// Snapshot of a remote ball's rigidbody at a network timestamp; Update treats index 0 of
	/// _bufferedStates as the newest one.
	/// </summary>
	internal struct NetworkState
	{
		internal double timestamp;
		internal Vector3 position, velocity, angularVelocity;
		internal Quaternion rotation;
	};
#endregion

#region Enums
	public enum BALL_STATE
	{
		REGULAR = 0,
		ON_FIRE = 1,
		BURNING_UP = 2
	};
	
	public enum BALL_TYPE
	{
		REGULAR = 0,
		CLUTCH = 1,
		FREEZE_TIME = 2,
		MAGNET = 3,
		PLASMA_B = 4,
		EXTRA_BALL = 5,
		HOOP_SIZE = 6,
		PLASMA_A = 7,
		CURRENCY = 8,
		MULTI_BALL = 9,
		SMOKE_BALL = 10,
		MONEY = 11

	}

	public enum SHOT_TYPE
	{
		NONE = -1,
		REGULAR,
		SWISH,
		BANK_SHOT,
		RIM_SHOT,
		AIR_BALL,
		BRICK,
		MISS,
		SHOT_TYPE_MAX
	}
#endregion
	
#region Properties
	private PlayerControl _ownedPlayer = null;
	/// <summary>
	/// Received snapshots, newest first; interpolation scans only the first _timestampCount
	/// entries.
	/// </summary>
	private List<NetworkState> _bufferedStates = new List<NetworkState>(5);
	/// <summary>
	/// Playback runs this many seconds behind Network.time, and extrapolation from the newest
	/// snapshot stops once that snapshot is this many seconds stale.
	/// </summary>
	private double _interpolationBackTime = 0.1f, _extrapolationLimit = 0.5f;
	
	private Transform playerParent, _originalParent, myTransform;
	private GameObject myGameObject;
	private Rigidbody myRigidbody;
	private Renderer[] myRenderers;
	private Shadow _ballShadow = null;
	
	bool canBePickedUp = true;

	private ParticleSystem fireEmitter = null;
	private ParticleSystem burningUpEmitter = null;
	private GameObject ballEffectObj = null;
		
	/// <summary>
	/// Chooses sound cues, scoring rules, clutch and magnet behaviour and the rotation used in the
	/// hand.
	/// </summary>
	public BALL_TYPE myBallType = BALL_TYPE.REGULAR;
	private BALL_STATE myBallState = BALL_STATE.REGULAR;
	private SHOT_TYPE _shotType = SHOT_TYPE.NONE;

	[HideInInspector]
	public CLUTCH_MODE clutchMode = CLUTCH_MODE.BEGINNING;
	public enum CLUTCH_MODE
	{
		BEGINNING = 0,
		SLOW_DOWN,
		RESUME_SPEED
	}
	
	/// <summary>
	/// Set once the shot has been scored or missed; later Score or RegisterMissShot calls return
	/// without effect until Launch clears it.
	/// </summary>
	bool hasRegisteredShot = false;
	/// <summary>
	/// Makes a multi-ball report its own fall to Game only once per launch, however many frames it
	/// stays low.
	/// </summary>
	bool _hasRegisteredFall = false;
	/// <summary>
	/// Guards the single shot-type event fired from RegisterMissShot.
	/// </summary>
	public bool hasRegisteredShotType = false;
	
	/// <summary>
	/// Gates the clutch and miss logic in FixedUpdate and the random nudge in Update; Activate sets
	/// it and ResetBallState clears it.
	/// </summary>
	bool isActive = false;
	/// <summary>
	/// True while DelayedHide runs; it stops repeated floor bounces from starting a second hide,
	/// and clearing it through CancelHide ends the blink loop early.
	/// </summary>
	bool _isBeingHid = false;
	bool _didEnterTopHoopTrigger = false;

	Vector3 _shotStartPosition;
	ShotData _shotData = null;
	/// <summary>
	/// Hide timings in seconds: wait blinkStartDelay, then blink for delayHideDuration while the
	/// gap between blinks shrinks from blinkStartDuration to blinkEndDuration; each blink-off lasts
	/// blinkRendererDelay.
	/// </summary>
	static float delayHideDuration = 1.25f, blinkStartDelay = 1.75f, blinkStartDuration = 0.25f, blinkEndDuration = 0.01f, blinkRendererDelay = 0.01f;
	int _groupId = -1;
	/// <summary>
	/// Running shot index; Score splits it into a rack number and a ball-in-rack using the
	/// balls-per-location count.
	/// </summary>
	int _shootId = 0;
	int _timestampCount = 0;
	
	/// <summary>
	/// Position of the entered electric zone, which the magnet pull in Update moves toward.
	/// </summary>
	Vector3 electricTarget;
	bool isInElectricZone = false;
	LightningBolt[] lightningBolts;
	
	GameTuningCommon.ClutchTuning _clutchTuning;
	
	private CameraZoom _camZoom = null;
	#endregion
	
#region Init
	void Awake() 
	{
		// The camera zoom, BallManager and tuning singletons are read here, so they must already
		// exist when the ball is created.
		_camZoom = Camera.main.GetComponent<CameraZoom>();
		myTransform = transform;
		myGameObject = gameObject;
		myRigidbody = rigidbody;
		myRenderers = GetComponentsInChildren<Renderer>();
		
		_originalParent = BallManager.instance.transform;
		myTransform.parent = _originalParent;
		
		Transform t = myTransform.FindChild("ball_effect");
		if (t != null )
		{
			ballEffectObj = t.gameObject;
		}
		
		// The fire and burning-up effects become children centred on the ball and are stopped and
		// cleared at once, so they only appear when Launch plays them.
		GameObject firePrefab = (GameObject)Instantiate(Resources.Load("VFX/BallFX/FireFX"), Vector3.zero, Quaternion.identity);
		firePrefab.transform.parent = myTransform;
		firePrefab.transform.localPosition = Vector3.zero;
		fireEmitter = firePrefab.particleSystem;
		fireEmitter.Stop();
		fireEmitter.Clear();
		
		GameObject burningUpPrefab = (GameObject)Instantiate(Resources.Load("VFX/BallFX/BurningUpFX"), Vector3.zero, Quaternion.identity);
		burningUpPrefab.transform.parent = myTransform;
		burningUpPrefab.transform.localPosition = Vector3.zero;
		burningUpEmitter = burningUpPrefab.particleSystem;
		burningUpEmitter.Stop();
		burningUpEmitter.Clear();
		lightningBolts = GetComponentsInChildren<LightningBolt>();

		_clutchTuning = GameTuningCommon.instance.clutchTuning;
	}

	void Start()
	{
		// Starts kinematic so the ball stays put until Launch hands it to physics.
		Disable(true);
	}
	#endregion
	
#region Core Functionality
	public void Show(bool show)
	{
		for (int i = 0; i < myRenderers.Length; i++)
		{
			myRenderers[i].enabled = show;
		}
		
		if (ballEffectObj != null)
		{
			ballEffectObj.SetActive(show);
		}
		
		// _ballShadow is used without a null check, so ballShadow has to be assigned before Show
		// is called.
		_ballShadow.Show(show);		
	}
	
	public void SetLightningTarget(Transform target)
	{
		if (lightningBolts == null)
    	{
    		return;
    	}
    	
    	for (int i = 0; i < lightningBolts.Length; ++i)
    	{
    		lightningBolts[i].SetTarget(target);
    	}
	}

	// Called when the ball collides with another collider.
	void OnCollisionEnter(Collision collision)
	{		
		// The three flags handle each surface at most once per collision, even when several
		// contact points touch the same collider.
		ContactPoint[] contacts = collision.contacts;
		
		bool hitFloor = false;
		bool hitRim = false;
		bool hitBackboard = false;

		for (int i = 0; i < contacts.Length; i++)
		{
			if (!hitFloor && contacts[i].otherCollider.CompareTag("Ground"))
			{
				hitFloor = true;
				
				SFXManager.instance.BallBounce();
				
				fireEmitter.Stop();
				burningUpEmitter.Stop();
				
				if (myBallType == BALL_TYPE.MAGNET)
				{
					SetLightningTarget(null);					
				}
				
				// Touching the floor counts as a miss unless a score was already registered, and
				// starts the hide sequence only if one is not already running.
				RegisterMissShot();
				
				if (!_isBeingHid)
				{
					StartCoroutine("DelayedHide");
				}
			}
			else if (!hitBackboard && contacts[i].otherCollider.CompareTag("Backboard"))
			{
				SFXManager.instance.BallHitBackboard();
				
				hitBackboard = true;
				
				// reset clutch mode
				if (myBallType == BALL_TYPE.CLUTCH)
				{
					if (clutchMode == CLUTCH_MODE.SLOW_DOWN)
					{
						EndClutchSlowTime();
					}
				}
				
				// Backboard first gives BANK_SHOT, and rim then backboard turns RIM_SHOT into
				// REGULAR; for example NONE, then rim gives RIM_SHOT, then backboard gives
				// REGULAR.
				_shotType = _shotType == SHOT_TYPE.NONE ? SHOT_TYPE.BANK_SHOT : _shotType;
				_shotType = _shotType == SHOT_TYPE.RIM_SHOT ? SHOT_TYPE.REGULAR : _shotType;
			}
			else if (!hitRim && contacts[i].otherCollider.CompareTag("Rim"))
			{
				hitRim = true;

				// reset clutch mode
				if ( myBallType == BALL_TYPE.CLUTCH )
				{
					if ( clutchMode == CLUTCH_MODE.SLOW_DOWN )
					{
						EndClutchSlowTime();
					}
				}
				
				SFXManager.instance.RimHit();
				
				// The rim sets a type only when nothing was touched yet, so backboard then rim
				// keeps BANK_SHOT.
				_shotType = _shotType == SHOT_TYPE.NONE ? SHOT_TYPE.RIM_SHOT : _shotType;
			}
		}
	}
  	
	/// <summary>
	/// Only a magnet ball that has not scored or missed reacts; entering an ElectricZone records
	/// the pull target and points the lightning at it.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
    	if (myBallType != BALL_TYPE.MAGNET)
    	{
    		return;
    	}
    	
    	if (hasRegisteredShot)
    	{
    		return;
    	}
    	
    	if (!other.CompareTag("ElectricZone"))
    	{
    		return;
    	}
    	
    	isInElectricZone = true;
    	electricTarget = other.transform.position;
		SetLightningTarget(other.transform);		
	}
	
	void OnDestroy()
	{
		// Stops a pending hide so the coroutine cannot touch the ball while it is being destroyed.
		CancelHide();
	}
#endregion
	
#region Scoring / Missing
	// Registers the ball as missing and turns off triggers.
	private void RegisterMissShot()
	{
		if (!hasRegisteredShot)
		{
			if (!hasRegisteredShotType)
			{
				hasRegisteredShotType = true;
				
				// Maps the touch history to a miss category: rim only gives BRICK, no contact
				// gives AIR_BALL, and backboard alone or rim plus backboard gives MISS.
				_shotType = _shotType == SHOT_TYPE.RIM_SHOT ? SHOT_TYPE.BRICK : _shotType;
				_shotType = _shotType == SHOT_TYPE.NONE ? SHOT_TYPE.AIR_BALL : _shotType;
				_shotType = _shotType == SHOT_TYPE.BANK_SHOT || _shotType == SHOT_TYPE.REGULAR ? SHOT_TYPE.MISS : _shotType;

				MissionEventDispatcher.instance.OnShotTypeMade(gameObject, _shotType);
			}

			if (_shotData != null)
			{
				// A sinkTime of -1 marks the record as not sunk before Game takes it; the field is
				// then cleared so it is handed over only once.
				_shotData.sinkTime = -1;

				Game.instance.AddPlayerShotData(_shotData);
				_shotData = null;
			}	

			hasRegisteredShot = true;
			Game.instance.ShotMissed(myBallType);
		}
	}
	#endregion
	
#region Physics
	/// <summary>
	/// Scales the direction by launchForce and launches from the ball's current position.
	/// </summary>
	public void Launch(Vector3 dir, float launchForce, int id, int shootId)	
	{
		Launch(myTransform.position, dir * launchForce, id, shootId);
	}
	
	public void Launch(Vector3 pos, Vector3 force, int id, int shootId)
	{
		// Cancels any pending hide, so a ball relaunched while it is blinking is not reset in
		// mid-flight.
		CancelHide();
		
		groupId = id;
		_shootId = shootId;
		
		for (int i = 0; i < myRenderers.Length; i++)
		{
			myRenderers[i].enabled = true;
		}
		
		canBePickedUp = false;
		isInElectricZone = false;
		
		_shotType = SHOT_TYPE.NONE;
		
		myTransform.position = pos;
		myTransform.parent = _originalParent;
		
		// Must come before AddForce, because forces have no effect on a kinematic rigidbody.
		Disable(false);
		
		myRigidbody.velocity = Vector3.zero;
		myRigidbody.angularVelocity = Vector3.zero;
		
		myRigidbody.AddForce(force, ForceMode.Impulse);
		
		hasRegisteredShot = false;
		_hasRegisteredFall = false;
		hasRegisteredShotType = false;
		
		// record the shot start pos for swishes
		_shotStartPosition = _ownedPlayer.GetTransform().position;
		myRigidbody.AddTorque(_ownedPlayer.GetTransform().right * GameTuningCommon.instance.playerTuning.ballTorqueForce, ForceMode.Impulse);

		switch(myBallType)
		{
			case BALL_TYPE.CURRENCY:
				SFXManager.instance.ReleaseCurrencyBall();
				break;
			case BALL_TYPE.FREEZE_TIME:
				SFXManager.instance.ReleaseFreezeTime();
				break;
			case BALL_TYPE.MAGNET:				
				SetLightningTarget(HoopsManager.instance.GetElectricZoneTransform(0));
				SFXManager.instance.ReleaseMagnet();
				break;
			case BALL_TYPE.MULTI_BALL:				
				SFXManager.instance.ReleaseMultiball();
				break;
			case BALL_TYPE.PLASMA_A:
				SFXManager.instance.ReleasePlasmaA();
				break;
			case BALL_TYPE.PLASMA_B:
				SFXManager.instance.ReleasePlasmaB();
				break;
			case BALL_TYPE.SMOKE_BALL:
				SFXManager.instance.ReleaseSmokeBall();
				break;				
			default:
				SFXManager.instance.ReleaseStandard();
				break;
		}
		
		// Only the two fire states play an effect; REGULAR falls through with none.
		switch(myBallState)
		{
		case BALL_STATE.BURNING_UP:
			burningUpEmitter.Play();
			fireEmitter.Stop();
			SFXManager.instance.ReleaseBurningUp();
			break;			
		case BALL_STATE.ON_FIRE:
			fireEmitter.Play();
			SFXManager.instance.ReleaseOnFire();
			break;
		}
		
		// initialize shot data
		_shotData = new ShotData();
		_shotData.shotPos = pos;
		_shotData.shotForce = force;
		_shotData.shotTime = Game.instance.gameTime;
		
		_shotData.isClutch = myBallType == BALL_TYPE.CLUTCH;
		
		_didEnterTopHoopTrigger = false;
	}
	
	/// <summary>
	/// Parents the ball to the hand transform given to SetPlayerParent, then makes it kinematic and
	/// hidden. Regular, money and clutch balls get a random orientation; other types get a fixed
	/// rotation for the left or right shooting hand.
	/// </summary>
	public void PutInPlayerHand()
	{
		myTransform.parent = playerParent;
		myTransform.localPosition = Vector3.zero;
		
		// randomize cosmetic balls
		if (myBallType == BALL_TYPE.REGULAR || myBallType == BALL_TYPE.MONEY || myBallType == BALL_TYPE.CLUTCH)
		{
			myTransform.localRotation = Random.rotation;
		}
		else
		{
			if (AccessoryCustomizer.instance.shotHand == AccessoryCustomizer.SIDE.SIDE_LEFT)
			{	
				myTransform.localEulerAngles = new Vector3(341.7661f, 142.5493f, 329.0761f);
			}
			else
			{
				myTransform.localEulerAngles = new Vector3(11.54519f, 331.5099f, 209.6856f);
			}
		}
		
		Disable(true);
		Show(false);
	}
	
	/// <summary>
	/// Parks the ball at (0,0,-100) under the pool parent, clears type-specific state and effects,
	/// and hides it, ready to be picked up again.
	/// </summary>
	public void Reset()
	{
		myTransform.parent = _originalParent;
		myTransform.position = new Vector3(0f, 0f, -100f);
		
		ResetBallState();
		Disable(true);
		
		_shotType = SHOT_TYPE.NONE;
		canBePickedUp = true;
		
		isInElectricZone = false;
		
		clutchMode = CLUTCH_MODE.BEGINNING;
		
		SetLightningTarget(null);
		CancelHide();
		ResetBlink();
		
		SFXManager.instance.DeactivatePowerupBall(myBallType);
		
		Show(false);
	}
	
	public void SetPlayerParent(Transform playerTransform)
	{
		playerParent = playerTransform;
	}
	
	private void Disable(bool disable)
	{
		rigidbody.isKinematic = disable;
	}
#endregion
	
#region Propertiy Getters / Setters
	public int groupId
	{
		get { return _groupId; }
		set { _groupId = value; }
	}

	public PlayerControl ownedPlayer
	{
		get 
		{
			return _ownedPlayer;
		}
		
		set 
		{
			_ownedPlayer = value;
		}
	}
	
	public Basketball.SHOT_TYPE shotType
	{
		get 
		{
			return _shotType; 
		}
		set
		{
			_shotType = value;
		}
	}
	
	public Vector3 shotStartPosition
	{
		get 
		{
			return _shotStartPosition; 
		}
	}

	public Shadow ballShadow
	{
		get 
		{
			return _ballShadow; 
		}
		set
		{
			_ballShadow = value;
		}
	}

	// Static Functions
	public static bool IsShotMiss(Basketball.SHOT_TYPE type)
	{
		// True only for the three categories that RegisterMissShot produces.
		return type == SHOT_TYPE.AIR_BALL || type == SHOT_TYPE.BRICK || type == SHOT_TYPE.MISS;
	}
	
	#region Misc Functions
	/// <summary>
	/// A clutch ball stores its points as earnedClutchScore with no multipliers. Other balls
	/// multiply points and currency by a money factor and a fire factor; for example 2 points on a
	/// money ball with multiplier 3 while burning up with multiplier 4 gives 2*3*4 = 24.
	/// </summary>
	public void Score(int points, int currencyValue, bool useMultiplier)
	{
		if (hasRegisteredShot)
		{
			return;
		}
		
		StatsManager stats = StatsManager.instance;
		
		// Clutch Ball
		if (myBallType == BALL_TYPE.CLUTCH)
		{
			stats.earnedClutchScore = points;
		}
		else
		{	
			int fireMult = 1;
			if (useMultiplier)
			{
				if (myBallState == BALL_STATE.BURNING_UP)
				{
					fireMult = GameTuningCommon.instance.burningUpMultiplier.fireMultiplier;
				}
				else if (myBallState == BALL_STATE.ON_FIRE)
				{
					fireMult = GameTuningCommon.instance.onFireMultiplier.fireMultiplier;
				}
				
				if (myBallType == BALL_TYPE.PLASMA_B || myBallType == BALL_TYPE.PLASMA_A)
				{
					// The plasma bonus is added to the fire factor after flooring: ON_FIRE at 2
					// with a powerup value of 1.7 gives 2 + 1 = 3.
					fireMult += Mathf.FloorToInt(GameTuningCommon.instance.GetPowerupValue(myBallType));
				}
			}
			
			int moneyMult = 1;
			if (myBallType == BALL_TYPE.MONEY)
			{
				moneyMult = GameTuning.instance.inGameTuning.moneyBallMultiplier;
			}
			
			stats.AddScore(points * moneyMult * fireMult);
			stats.AddCurrency(currencyValue * moneyMult * fireMult);
		
			// reset electric zone state
			isInElectricZone = false;		
			
			// With 5 balls per location, _shootId 12 gives rack 2 and ball 2.
			int shot  = _shootId % LoadManager.instance.myNumBallsPerLocation;
			int rackNum = _shootId / LoadManager.instance.myNumBallsPerLocation;
				
			if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
			{
				// A multi-ball updates the rack HUD only while Game reports no made shots for its
				// group; racks beyond the tuned player positions are skipped.
				if (myBallType != BALL_TYPE.MULTI_BALL || (myBallType == BALL_TYPE.MULTI_BALL && Game.instance.GetNumMultiBallShotMade(groupId) == 0))
				{
					if (rackNum < GameTuning.instance.inGameTuning.playerPositions.Length)
					{
						// old hud
						UIGame.instance.SetRackBall(rackNum, shot);
						
						// new hud
						HUD3D.instance.SetThreePointRackNumber(rackNum+1);
						HUD3D.instance.SetThreePointBallMade(shot);
					}
				}
			}
		}
		
		if (_shotData != null)
		{
			// A real game time here marks a made shot, unlike the -1 written for misses.
			_shotData.sinkTime = Game.instance.gameTime;
			
			Game.instance.AddPlayerShotData(_shotData);
			_shotData = null;
		}
		
		hasRegisteredShot = true;
	}
	
	public Transform GetTransform()
	{
		return myTransform;
	}
	
	public Vector3 GetPosition()
	{
		return myTransform.position;
	}
	#endregion
#endregion
	
#region Update
	void FixedUpdate ()
	{
		if (!isActive)
		{
			return;
		}
		
		// Clutch slow motion starts once the ball is falling below the start height and ends below
		// the end height; a rim or backboard hit also ends it.
		bool falling = myRigidbody.velocity.y < 0.0f;
		
		// Slow Time Clutch Ball
		if (myBallType == BALL_TYPE.CLUTCH)
		{
			if (clutchMode == CLUTCH_MODE.BEGINNING && falling)
			{
				if (myTransform.position.y < _clutchTuning.clutchHeightSlowdownStart)
				{
					// Slow down this interval
					StartClutchSlowTime();
				}
			}
			else if (clutchMode == CLUTCH_MODE.SLOW_DOWN)
			{
				if (myTransform.position.y < _clutchTuning.clutchHeightSlowdownEnd)
				{
					EndClutchSlowTime();
				}			
			}
		}
		
		// Falling to a height of 2.5 or lower without a score counts as a miss. A multi-ball
		// misses only when its group's miss count reaches the powerup value plus one; a value of 2
		// needs 3 misses.
		if (!hasRegisteredShot && falling && (myTransform.position.y <= 2.5f))
		{
			if (myBallType == BALL_TYPE.MULTI_BALL)
			{
				if (!_hasRegisteredFall)
				{
					_hasRegisteredFall = true;
					Game.instance.RegisterMultiBall(false, groupId);
				}
				
				int maxNumFalls = (int)GameTuningCommon.instance.GetPowerupValue(BALL_TYPE.MULTI_BALL) + 1;
				if (Game.instance.GetNumMultiBallShotMiss(groupId) >= maxNumFalls)
				{
					RegisterMissShot();
				}
			}
			else
			{
				RegisterMissShot();
			}
		}
	}
	
	public void Update()
	{
		// An active ball with zero velocity above a height of 3 gets a small random force to start
		// it moving again.
		if (isActive && myRigidbody.velocity == Vector3.zero)
		{
			if (myTransform.position.y > 3.0f)
			{
				myRigidbody.AddForce(Random.onUnitSphere);
			}
		}
		
		// Magnet pull: horizontal velocity is zeroed and the position is lerped toward a point
		// 0.25 above the target at smoothDeltaTime*15. The pull ends once the ball is below
		// target+0.2 and falling.
		if (isInElectricZone)
		{		
			myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);
			
			myTransform.position = MathS.Vector3Lerp(myTransform.position, new Vector3(electricTarget.x, electricTarget.y + 0.25f, electricTarget.z), Time.smoothDeltaTime * 15.0f);
			
			if (myTransform.position.y < electricTarget.y + 0.2f)
			{
				// start to fall
				if (myRigidbody.velocity.y < 0.0f)
				{
					isInElectricZone = false;
					SetLightningTarget(null);
				}
			}
		}
		
		// updating ball position for clients (interpolation code)
		if (_bufferedStates.Count > 0)
	    {
			// Playback time is the current network time minus the back time; states newer than
			// this are buffered ahead.
			double interpolationTime = Network.time - _interpolationBackTime;
	        // We have a window of interpolationBackTime where we basically play 
	        // By having interpolationBackTime the average ping, you will usually use interpolation.
	        // And only if no more data arrives we will use extrapolation

	        // Use interpolation
	        // Check if latest state exceeds interpolation time, if this is the case then 
	        // it is too old and extrapolation should be used
	        if (_bufferedStates[0].timestamp > interpolationTime)
	        {
	            for (int i=0; i < _timestampCount; i++)
	            {
	                // Find the state which matches the interpolation time (time+0.1) or use last state
	                if (_bufferedStates[i].timestamp <= interpolationTime || i == _timestampCount-1)
	                {
	                    // The state one slot newer (<100ms) than the best playback state
	                    NetworkState rhs = _bufferedStates[Mathf.Max(i-1, 0)];
	                    // The best playback state (closest to 100 ms old (default time))
	                    NetworkState lhs = _bufferedStates[i];
	                    
	                    // Use the time between the two slots to determine if interpolation is necessary
	                    double length = rhs.timestamp - lhs.timestamp;
	                    // t measures from the newer state: rhs at 1.00, lhs at 0.90 and a playback
	                    // time of 0.95 give t = 0.5. The length check avoids dividing by a
	                    // near-zero gap, as when i is 0 and both slots are the same.
	                    float t = 0.0F;
	                    if (length > 0.0001f)
	                    	t = (float)((rhs.timestamp - interpolationTime) / length);
	                    
	                    rigidbody.position = MathS.Vector3Lerp(rhs.position, lhs.position, t);
	                    rigidbody.rotation = Quaternion.Slerp(rhs.rotation, lhs.rotation, t);
	                    
	                    return;
	                }
	            }
	        } else {
	            // Use extrapolation. Here we do something really simple and just repeat the last
	            // received state. You can do clever stuff with predicting what should happen.
	            NetworkState latest = _bufferedStates[0];
		
	            float extrapolationLength = (float)(interpolationTime - latest.timestamp);
				// Don't extrapolation for more than 0.5 second, you would need to do
				// something intelligent like total disable interaction etc
	            if (extrapolationLength < _extrapolationLimit)
	            {
	                // The turn angle is elapsed time times angular speed in degrees about the spin
	                // axis; 0.2 s at 3 rad/s gives about 34.4 degrees.
	                float axisLength = extrapolationLength * latest.angularVelocity.magnitude * Mathf.Rad2Deg;
	                Quaternion angularRotation = Quaternion.AngleAxis(axisLength, latest.angularVelocity);
					
					// This is extremely crude you would also need to do some sanity angle checks 
	                rigidbody.position = latest.position + latest.velocity * extrapolationLength;
	                rigidbody.rotation = angularRotation * latest.rotation;
	                // Velocities are copied only to a non-kinematic body, where physics then
	                // continues from them.
	                if (!rigidbody.isKinematic)
	                {
						rigidbody.velocity = latest.velocity;
	                    rigidbody.angularVelocity = latest.angularVelocity;		
	                }
	            }
	        }
	    }
	}
	#endregion

#region RPCs
	/// <summary>
	/// Balls sent by another peer get a name that includes the sender.
	/// </summary>
	public void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		// Give the ball owner some debug info		
		if (info.sender != Network.player)
		{
			myGameObject.name = "Ball_Player_" + info.sender.ToString();
		}
	}
#endregion
	
#region Ball State
	public bool CanBePickedUp()
	{
		return canBePickedUp;
	}
	
	public BALL_TYPE GetBallType()
	{
		return myBallType;
	}
	
	public void SetBallType(BALL_TYPE ballType)
	{
		myBallType = ballType;
	}
	
	public BALL_STATE GetBallState()
	{
		return myBallState;
	}
	
	/// <summary>
	/// Acts only on a real change: it tells missions and sends a buffered RPC, so players who join
	/// later receive the current fire state.
	/// </summary>
	public void SetBallState(BALL_STATE state)
	{
		if (myBallState != state)
		{
			myBallState = state;
			
			MissionEventDispatcher.instance.OnBallStateChange(myGameObject, myBallState);
			// Inform other player of fire state (for when they join in)
			RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateOpponentsFireState, (int)myBallState);
		}
	}

	/// <summary>
	/// Clears the fire state and activity and allows pickup; it does not touch the shot type or any
	/// effects.
	/// </summary>
	private void ResetBallState()
	{
		myBallState = BALL_STATE.REGULAR;
		isActive = false;
		canBePickedUp = true;
	}
	
	/// <summary>
	/// A clutch ball waits 3 seconds and then only becomes kinematic, staying visible and enabled.
	/// Other types wait, blink, reset, hide and disable this component, which stops Update and
	/// FixedUpdate.
	/// </summary>
	IEnumerator DelayedHide()
	{
		_isBeingHid = true;
		
		ResetBallState();
		
		if (myBallType == BALL_TYPE.CLUTCH)
		{
			yield return new WaitForSeconds(3.0f);
		}
		else
		{			
			yield return new WaitForSeconds(blinkStartDelay);
			yield return StartCoroutine(BlinkBallOverTime(delayHideDuration, blinkStartDuration, blinkEndDuration));
	
			Reset();
			Show(false);
			
			enabled = false;
		}
		
		Disable(true);
		_isBeingHid = false;
	}
	
	/// <summary>
	/// t runs from 0 to 1 over the total duration, and the gap between blinks shrinks linearly;
	/// with the defaults it is 0.25 s at the start, 0.13 s halfway and 0.01 s at the end. Each time
	/// the gap elapses, the renderers go off for blinkRendererDelay.
	/// </summary>
	IEnumerator BlinkBallOverTime(float totalBlinkDuration, float startBlinkDuration, float endBlinkDuration)
	{
		float startTime = Time.time;
		float endTime = startTime + totalBlinkDuration;
		
		float t = 0.0f;
		
		float blinkStart = startTime;
		float blinkTime = startTime;
		float currentBlinkDuration = startBlinkDuration;
		
		while(_isBeingHid && t < 1.0f)
		{
			t = MathS.InverseLerp(startTime, endTime, Time.time);
			currentBlinkDuration = MathS.Lerp(startBlinkDuration, endBlinkDuration, t);
			
			blinkTime += Time.deltaTime;
			if (blinkTime >= blinkStart + currentBlinkDuration)
			{
				for (int i = 0; i < myRenderers.Length; i++)
				{
					myRenderers[i].enabled = false;
				}
				
				yield return new WaitForSeconds(blinkRendererDelay);
				
				for (int i = 0; i < myRenderers.Length; i++)
				{
					myRenderers[i].enabled = true;
				}
				
				blinkStart = Time.time;
				blinkTime = blinkStart;
			}
			
			yield return null;
		}
	}
	
	private void CancelHide()
	{
		StopCoroutine("DelayedHide");
		_isBeingHid = false;
	}
	
	/// <summary>
	/// Ramps the time scale down, stores the current FOV and a look origin one unit ahead of the
	/// camera, and then zooms toward basket 0.
	/// </summary>
	private void StartClutchSlowTime()
	{
		clutchMode = CLUTCH_MODE.SLOW_DOWN;
		
		SFXManager.instance.TimeScale_Slow();
		TimeScaling.SetTimeScale(_clutchTuning.clutchTimeScale, 0.0f, 0.0f, _clutchTuning.clutchTimeRampSpeed);
		
		Vector3 newLookOrigin = _camZoom.transform.position + _camZoom.transform.forward;
		_camZoom.baseFOV = _camZoom.camera.fieldOfView;
		_camZoom.lookOrigin = newLookOrigin;
		_camZoom.ZoomOverTime(_clutchTuning.clutchZoomInTimeRampSpeed, _camZoom.baseFOV, _clutchTuning.clutchZoomInFOV, newLookOrigin, HoopsManager.instance.GetBasketPosition(0));
	}
	
	/// <summary>
	/// Zooms back using the baseFOV and lookOrigin saved by StartClutchSlowTime, so it must follow
	/// that call; the time ramp argument is halved.
	/// </summary>
	private void EndClutchSlowTime()
	{
		clutchMode = CLUTCH_MODE.RESUME_SPEED;
		
		SFXManager.instance.TimeScale_Resume();
		TimeScaling.SetTimeScale(1.0f, 0.0f, 0.0f, _clutchTuning.clutchTimeRampSpeed * 0.5f);
	
		Vector3 newLookOrigin = _camZoom.transform.position + _camZoom.transform.forward;
		_camZoom.ZoomOverTime(_clutchTuning.clutchZoomOutTimeRampSpeed, _camZoom.camera.fieldOfView, _camZoom.baseFOV, newLookOrigin, _camZoom.lookOrigin);
	}
	
	public Vector3 GetVelocity()
	{
		return myRigidbody.velocity;
	}
	
	public bool IsActive()
	{
		return isActive;
	}
	
	public void Activate()
	{
		isActive = true;
	}
	
	/// <summary>
	/// Cleared by each Launch, so it reflects only the current shot.
	/// </summary>
	public bool DidEnterTopHoopTrigger()
	{
		return _didEnterTopHoopTrigger;
	}
	
	public void EnteredTopHoopTrigger()
	{
		_didEnterTopHoopTrigger = true;
	}
	
	/// <summary>
	/// Turns back on any renderers a blink left off; Reset hides them again straight after through
	/// Show.
	/// </summary>
	private void ResetBlink()
	{
		for (int i = 0; i < myRenderers.Length; i++)
		{
			myRenderers[i].enabled = true;
		}
	}
	#endregion
}
