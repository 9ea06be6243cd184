/*
 * Drives the player character's shooting from touch input: a press arms the shot animation,
 * dragging sideways turns the player, and an upward release triggers the release and fixes the
 * launch force. Input handlers defer their work by one frame through coroutines and share the
 * swipe fields, the owning touch id and the inputDown flag. The Animator's current state, cached
 * each Update, gates which inputs take effect. The ball itself launches only when LaunchBallEvent
 * arrives after Update has seen the shoot_B state. Game lifecycle methods toggle input, reset shot
 * state and switch cloth simulation on and off around pauses and position changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles all aspects of the player's shooting controls
/// </summary>
public class PlayerControl : MonoBehaviour {
	private const string SHOOT = "Shoot";
	private const string RELEASE = "Release";
	private const string CHARGE = "Charge";
	private const string SHOOT_ANIMATION = "Shoot Animation";
    private const string SPEED = "Speed";
	private const string SIDE = "Side";

	private Transform myTransform;
    private Transform myHeadTransform;
	private Transform _ballSnap;
	public Transform ballSnap
	{
		get { return _ballSnap; }
		set { _ballSnap = value; }
	}
	/// <summary>
	/// Yaw offset added by horizontal dragging, applied on top of originalRotationValue every
	/// LateUpdate.
	/// </summary>
	private float rotationValue;
	/// <summary>
	/// Yaw captured by ResetRotation; together with rotationValue it overrides the transform's
	/// rotation each frame.
	/// </summary>
	private float originalRotationValue;
    private SkinnedCloth[] _skinnedCloths;

	private Animator anim;
	
	private static int idleState = Animator.StringToHash("Base Layer.idle");
	private static int chargeState = Animator.StringToHash("Base Layer.charge");
	private static int shootAState = Animator.StringToHash("Base Layer.shoot_A");
	private static int shootBState = Animator.StringToHash("Base Layer.shoot_B");
	private static int shootCState = Animator.StringToHash("Base Layer.shoot_C");

	private AnimatorStateInfo currentBaseState;

	// networking
	internal struct NetworkState
	{
		internal double timestamp;
		internal Vector3 position;
		internal Vector3 rotation;
	}

	private NetworkState _currentNetState;
	
	// input vars
	private Vector2 lastInputPos;
	private Vector2 swipeStart;
	private float swipeTime;
	private float quickSwipeTime;
	private bool swipeTimerStarted;
	private float minShotDistance;
	private float maxShotDistance;
	private Basketball basketball;
	private float launchForce;
	private bool didShootClutchBall;
	/// <summary>
	/// Counts launches since the last restart and is passed along with each launched ball.
	/// </summary>
	private int _shootIndex;

	private GameStateManager _gameStateManager;

	public enum ShotType
	{
		FREE_THROW,
		JUMP,
		DEFAULT
	}

	private bool inputDown;
	/// <summary>
	/// Starts true, so no shot is accepted until GameStarted, ClutchStarted or a resume clears it.
	/// </summary>
	private bool inputDisabled = true;
	/// <summary>
	/// Id of the touch that armed the current shot; -1 means no touch owns it, and Release and
	/// FaceTarget ignore every other id.
	/// </summary>
	private int myInputId = -1;
	/// <summary>
	/// Starts true so LaunchBallEvent does nothing until Update sees the shoot_B state and clears
	/// it.
	/// </summary>
	private bool hasShotBall = true;

	private void Awake() {
		myTransform = transform;
        myHeadTransform = myTransform.Find("reference/hips/spine_A/spine_B/spine_C/chest/neck_B");

		string handSide = ((AccessoryCustomizer.instance.shotHand == AccessoryCustomizer.SIDE.SIDE_LEFT) ? "left" : "right");
		_ballSnap = transform.Find("reference/hips/spine_A/spine_B/spine_C/chest/clavicle_" + handSide + "/arm_" + handSide + "/forearm_" + handSide + "/wrist_" + handSide + "/ball_snap_" + handSide);
		
		anim = GetComponent<Animator>();
		
		RuntimeAnimatorController r = Resources.Load("Characters/Animator Controllers/Player Control") as RuntimeAnimatorController;
		anim.runtimeAnimatorController = r;
		// The Side parameter is 0 for a left shooting hand and 1 for a right one, matching the
		// ball snap bone chosen above.
		anim.SetFloat(SIDE, (AccessoryCustomizer.instance.shotHand == AccessoryCustomizer.SIDE.SIDE_LEFT) ? 0f : 1f);
		anim.SetFloat(SPEED, GameTuningCommon.instance.playerTuning.animationSpeed);
		
		_skinnedCloths = GetComponentsInChildren<SkinnedCloth>(true);
	
		_gameStateManager = GameStateManager.instance;
		
		// disable player and AI eye blink scripts
		EyeBlink[] eyeBlinks = GetComponentsInChildren<EyeBlink>();
		for (int i = 0; i < eyeBlinks.Length; i++) {
			eyeBlinks[i].enabled = false;
		}

		// disable skinned mesh renderers with FrontCulled tag (like front hair)
		GameObject[] frontCulledObjects = GameObject.FindGameObjectsWithTag("FrontCulled");
		for (int i = 0, imax = frontCulledObjects.Length; i < imax; i++) {
			frontCulledObjects[i].GetComponent<SkinnedMeshRenderer>().enabled = false;
		}
		
		GameTuning gameTuning = GameTuning.instance;
		Vector3 hoopPosition = new Vector3(0f, 0f, 12.525f);
		// The near and far distances to the fixed hoop point define the range that SetLaunchForce
		// normalizes the player's distance against.
		minShotDistance = Vector3.Distance(hoopPosition, gameTuning.playerTuning.nearPosition);
		maxShotDistance = Vector3.Distance(hoopPosition, gameTuning.playerTuning.farPosition);

		CapsuleCollider cc = NGUITools.AddMissingComponent<CapsuleCollider>(gameObject);
		cc.radius = 0.25f;
		cc.height = 2f;
		cc.center = new Vector3(0, cc.height * 0.5f, 0);

		Rigidbody rb = NGUITools.AddMissingComponent<Rigidbody>(gameObject);
		rb.isKinematic = true;
	}

	private void OnDestroy() {
		Rigidbody existingRigidBody = GetComponent<Rigidbody>();
		if (existingRigidBody != null) {
			Destroy(existingRigidBody);
		}
		
		CapsuleCollider existingCollider = GetComponent<CapsuleCollider>();
		if (existingCollider != null) {
			Destroy(existingCollider);
		}
	}

	private void Update() {
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);

		// On reaching shoot_B outside a transition, the shot bools are cleared so the animator
		// does not loop back into a shot, and launching is armed for LaunchBallEvent.
		if (currentBaseState.nameHash == shootBState && !anim.IsInTransition(0)) {
			anim.SetBool(SHOOT, false);
			anim.SetBool(RELEASE, false);
			hasShotBall = false;
		} 

		// Back in idle with no ball in hand, a held ball is shown again: always a regular ball
		// during clutch, the current type during a normal game, nothing in other states.
		if (currentBaseState.nameHash == idleState && !anim.IsInTransition(0) && !BallManager.instance.IsBallInHand()) {
			if (_gameStateManager.gameState == GameStateManager.GAME_STATE.CLUTCH) {
				BallManager.instance.ShowHeldBall(true, Basketball.BALL_TYPE.REGULAR);
			} else if (_gameStateManager.gameState == GameStateManager.GAME_STATE.GAME) {
				BallManager.instance.ShowHeldBall(true, BallManager.instance.GetCurrentBallType());
			}
		}
	}

	private void LateUpdate() {
		// Rotation is rebuilt from the stored yaw every frame, so any other rotation change is
		// lost unless ResetRotation captures it first.
		float y = originalRotationValue + rotationValue;
		// convert to quat inside one call to avoid gimbal lock
		myTransform.rotation = Quaternion.Euler(0, y, 0);
	}

	private void ShowBall(bool show) {
		if (basketball != null) {
			// The physics ball and the held ball are shown oppositely, so exactly one of them is
			// visible.
			basketball.Show(!show);
			
			//show hand ball
			BallManager.instance.ShowHeldBall(show, basketball.GetBallType());
		}
	}

	private IEnumerator PostLaunchBall() {
		// waiting to unparent the ball until the end of the frame fixes a bug in Unity that left the ball in the player's hand
		yield return new WaitForEndOfFrame();
		BallManager.instance.PostLaunchBall();
		UIPowerup.instance.ResetPowerups();
	}

	private void GameRestarted() {
		// Clears the shot and hands the player a held ball before the look direction and input are
		// reset.
		ShootCanceled();

		SetLookAt(GameTuning.instance.inGameTuning.lookAtPosition);

		didShootClutchBall = false;
		hasShotBall = true;
		swipeTimerStarted = false;
		DisableInput(true);

		_shootIndex = 0;
	}

	private void GameStarted() {
		// GameRestarted leaves input disabled, so it is re-enabled afterwards.
		GameRestarted();
		DisableInput(false);
	}
	
	public void SetPosition(Vector3 pos) {
		// Cloth is switched off during the jump and back on at the end of the frame so the
		// simulation does not react to the move; an unchanged position skips this.
		if (pos != myTransform.position) {
			EnableCloths(false);
			myTransform.position = pos;
			StartCoroutine(ReenableCloths());
		}
	}

	public void SetLookAt(Vector3 pos) {
		// ResetRotation must follow so LateUpdate keeps this new facing instead of restoring the
		// old yaw.
		myTransform.rotation = Quaternion.LookRotation(pos - myTransform.position);
		ResetRotation();
		CameraMain.instance.SetSmoothSpeed(GameTuningCommon.instance.cameraTuning.cameraSmoothSpeed, false);
	}

	public Transform GetTransform() {
		return myTransform;
	}

	public float GetHeadPositionY() {
		return myHeadTransform.position.y;
	}

	/// <summary>
	/// Runs a complete shot without touch input: it arms and releases the animation in one step and
	/// uses the given swipe values for the force.
	/// </summary>
	public void ShootDebug(Vector3 lookAtPosition, float swipeDistance, float swipeDuration) {
		if (!inputDisabled) {
			if (currentBaseState.nameHash == idleState || currentBaseState.nameHash == shootCState) {
		
				basketball = BallManager.instance.GetNextBall();
				if (basketball != null) {
					basketball.Activate();
					SetShotType();
					anim.SetBool(SHOOT, true);
					anim.SetBool(RELEASE, true);
					
					SetLookAt(lookAtPosition);
					SetLaunchForce(swipeDistance, swipeDuration);
				}
			}
		}
	}
	
	public void PlayChargeAnim () {
		// Cancels any pending stop so a fresh charge gets its full duration instead of ending
		// early from an earlier charge.
		CancelInvoke("StopChargeAnim");
		
		// particle FX for powerup activation and charge
		ParticleEffectsManager.instance.PlayParticleType(basketball.GetPosition(), ParticleEffectsManager.PARTICLE_TYPE.Special_Activate_FX, basketball.GetTransform());
		ParticleEffectsManager.instance.PlayParticleType(basketball.GetPosition(), ParticleEffectsManager.PARTICLE_TYPE.Special_Charge_FX, basketball.GetTransform());
		
		anim.SetBool(CHARGE, true);
		// When the charge duration ends, StopChargeAnim clears the charge and cancels the armed
		// shot.
		Invoke("StopChargeAnim", GameTuningCommon.instance.powerupChargeDuration);

		// Ball types without a case here play no activation sound.
		switch (basketball.myBallType) {
			case Basketball.BALL_TYPE.EXTRA_BALL:
				SFXManager.instance.ActivateExtraBall();
				break;
			case Basketball.BALL_TYPE.FREEZE_TIME:
				SFXManager.instance.ActivateFreezeTime();
				break;
			case Basketball.BALL_TYPE.CURRENCY:
				SFXManager.instance.ActivateCurrencyBall();
				break;
			case Basketball.BALL_TYPE.MAGNET:
				SFXManager.instance.ActivateMagnet();
				break;
			case Basketball.BALL_TYPE.MULTI_BALL:
				SFXManager.instance.ActivateMultiball();
				break;
			case Basketball.BALL_TYPE.PLASMA_A:
				SFXManager.instance.ActivatePlasmaA();
				break;
			case Basketball.BALL_TYPE.PLASMA_B:
				SFXManager.instance.ActivatePlasmaB();
				break;
			case Basketball.BALL_TYPE.SMOKE_BALL:
				SFXManager.instance.ActivateSmokeBall();
				break;
		}
	}

	private void StopChargeAnim() {
		anim.SetBool(CHARGE, false);
		ShootCanceled();
	}

	public void InputDown(int inputId, Vector2 inputPos) {
		if (UIPowerup.USING_POWERUP) {
			return;
		}

		if (HUD3D.USING_HUD_BUTTON) {
			return;
		}
		
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL && UIPowerup.instance.IsBlockingShotInput()) {
			return;
		}

		// Blocked while a powerup or HUD button is in use, or while the tutorial is holding shot
		// input.
		StartCoroutine(Shoot(inputId, inputPos));
	}

	private IEnumerator Shoot(int inputId, Vector2 inputPos) {
		// A second press while one is already held is ignored; Release clears the flag.
		if (inputDown) {
			yield break;
		}
		inputDown = true;

		// waiting for end of frame fixes bug on iOS where the shot input would not show visible effects of shot animation
		yield return new WaitForEndOfFrame();

		// A shot can be armed from idle, shoot_C or charge; during shoot_A a press instead clears
		// the shoot and charge flags.
		if (currentBaseState.nameHash == idleState || currentBaseState.nameHash == shootCState || currentBaseState.nameHash == chargeState) {
			swipeStart = inputPos;

			if (!inputDisabled) {
				ResetRotation();
				basketball = BallManager.instance.GetNextBall();
					
				if (basketball != null) {
					swipeStart = inputPos;
					swipeTime = 0;
					quickSwipeTime = 0;
					swipeTimerStarted = false;
					
					SetShotType();
					anim.SetFloat(SPEED, GameTuningCommon.instance.playerTuning.animationSpeed);
					anim.SetBool(SHOOT, true);
					anim.SetBool(CHARGE, false);
					
					// Records the pressing touch so only its release and moves drive this shot.
					myInputId = inputId;
				}
			}
		} else if (currentBaseState.nameHash == shootAState){
			anim.SetBool(SHOOT, false);
			anim.SetBool(CHARGE, false);
		}
	}
	
	public void ShootCanceled() {
		if (!BallManager.instance.IsBallInHand()) {
			BallManager.instance.ShowHeldBall(true, BallManager.instance.GetCurrentBallType());
		}

		anim.SetBool(SHOOT, false);
		anim.SetBool(RELEASE, false);
		anim.SetBool(CHARGE, false);
		
		swipeTime = 0;
		quickSwipeTime = 0;
		swipeTimerStarted = false;

		myInputId = -1;
	}

	public void InputUp(int inputId, Vector2 inputPos) {
		StartCoroutine(Release (inputId, inputPos));
	}

	private IEnumerator Release(int inputId, Vector2 inputPos) {
		if (!inputDown) {
			yield break;
		}
		inputDown = false;

		// waiting for end of frame fixes bug on iOS where the shot input would not show visible effects of shot animation
		yield return new WaitForEndOfFrame();

		// Only the touch that armed the shot, with the ball still in hand and Shoot still set, can
		// release it.
		if (!inputDisabled && BallManager.instance.IsBallInHand() && myInputId == inputId && anim.GetBool(SHOOT)) {
			myInputId = -1;
			CameraMain.instance.SetSmoothSpeed(GameTuningCommon.instance.cameraTuning.cameraSmoothSpeed, false);
			
			// Vertical travel as a fraction of screen height; a start of 200 and release at 680 on
			// a 1920 pixel screen gives 0.25.
			float swipeDistance = (inputPos.y - swipeStart.y) / Screen.height;
			float minScreenDistance = GameTuningCommon.instance.playerTuning.minScreenDistance;
			
			// Too short or downward swipes drop the armed shot instead of releasing it.
			if (swipeDistance > minScreenDistance && inputPos.y > swipeStart.y) {
				basketball.Activate();
				
				anim.SetBool(RELEASE, true);
				SetLaunchForce(swipeDistance, swipeTime);
			} else {
				anim.SetBool(SHOOT, false);
				anim.SetBool(RELEASE, false);
			}
			
			swipeTime = 0;
			quickSwipeTime = 0;
		}
	}

	private void SetLaunchForce (float swipeDistance, float swipeDuration) {
		GameTuning gameTuning = GameTuning.instance;
		GameTuningCommon gameTuningCommon = GameTuningCommon.instance;
		
		float nearMinForce = gameTuning.playerTuning.nearMinForce;
		float nearMaxForce = gameTuning.playerTuning.nearMaxForce;
		float midMinForce = gameTuning.playerTuning.midMinForce;
		float midMaxForce = gameTuning.playerTuning.midMaxForce;
		float farMinForce = gameTuning.playerTuning.farMinForce;
		float farMaxForce = gameTuning.playerTuning.farMaxForce;
		float swipeSpeedFactor = gameTuning.playerTuning.swipeSpeedFactor;
		float swipeDistanceFactor = gameTuning.playerTuning.swipeDistanceFactor;
		Vector3 hoopPosition = new Vector3 (0f, 0f, 12.525f);
		// Maps the player's hoop distance onto 0 to 1 between the near and far distances; equal
		// near and far uses a divisor of 1 to avoid dividing by zero.
		float normalizedPlayerPosition = (Vector3.Distance(hoopPosition, myTransform.position) - minShotDistance) / (maxShotDistance == minShotDistance ? 1f : maxShotDistance - minShotDistance);
		float playerMinForce, playerMaxForce;
		// min force for far position less than max force for near position so ball can land in the entire hoop
		if (normalizedPlayerPosition < 0.5f) {
			playerMaxForce = nearMaxForce + (midMaxForce - nearMaxForce) * normalizedPlayerPosition * 2f;
			playerMinForce = nearMinForce + (midMinForce - nearMinForce) * normalizedPlayerPosition * 2f;
		} else {
			playerMaxForce = midMaxForce + (farMaxForce - midMaxForce) * (normalizedPlayerPosition - 0.5f) * 2f;
			playerMinForce = midMinForce + (farMinForce - midMinForce) * (normalizedPlayerPosition - 0.5f) * 2f;
		}
		
		// A clutch ball ignores position: its force range is the clutch near range and its swipe
		// factors come from clutch tuning.
		if (basketball != null && basketball.GetBallType() == Basketball.BALL_TYPE.CLUTCH) {
			nearMinForce = gameTuningCommon.clutchTuning.playerTuning.nearMinForce;
			nearMaxForce = gameTuningCommon.clutchTuning.playerTuning.nearMaxForce;
			midMaxForce = gameTuningCommon.clutchTuning.playerTuning.midMaxForce;
			midMinForce = gameTuningCommon.clutchTuning.playerTuning.midMinForce;
			farMinForce = gameTuningCommon.clutchTuning.playerTuning.farMinForce;
			farMaxForce = gameTuningCommon.clutchTuning.playerTuning.farMaxForce;
			swipeSpeedFactor = gameTuningCommon.clutchTuning.playerTuning.swipeSpeedFactor;
			swipeDistanceFactor = gameTuningCommon.clutchTuning.playerTuning.swipeDistanceFactor;
			playerMaxForce = gameTuningCommon.clutchTuning.playerTuning.nearMaxForce;
			playerMinForce = gameTuningCommon.clutchTuning.playerTuning.nearMinForce;
		}

		float forceRange = playerMaxForce - playerMinForce;
		float minSwipeDistance = gameTuningCommon.playerTuning.minSwipeDistance;
		float maxSwipeDistance = gameTuningCommon.playerTuning.maxSwipeDistance;
		float swipeDistanceRange = maxSwipeDistance - minSwipeDistance;
		// Swipe distance beyond the minimum, clamped and scaled to 0 to 1 across the allowed swipe
		// range.
		float normalizedSwipeDistance = Mathf.Clamp(swipeDistance - minSwipeDistance, 0f, swipeDistanceRange) / swipeDistanceRange;
		float maxSwipeTime = gameTuningCommon.playerTuning.maxSwipeTime;
		// Faster swipes leave more of maxSwipeTime unused, so they add more force; a swipe slower
		// than maxSwipeTime makes this term negative.
		float swipeTimeRange = maxSwipeTime - swipeDuration;
		// Adds a share of the force range from speed and distance, scaled by the sensitivity
		// setting (0.5 gives a factor of 1); for example, range 4, time term 0.2 and distance term
		// 0.5 give an extra 2.8, clamped to 0 through 4.
		float normalizedSwipeTime = Mathf.Clamp(forceRange * (swipeTimeRange * swipeSpeedFactor + normalizedSwipeDistance * swipeDistanceFactor) * ((PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey)-0.5f)*gameTuning.playerTuning.shotSensitivitySliderFactor + 1), 0f, forceRange);
		launchForce = playerMinForce + normalizedSwipeTime;
	}

	public void InputMove(int inputId, Vector2 inputPos) {
		if (UIPowerup.USING_POWERUP) {
			return;
		}

		if (HUD3D.USING_HUD_BUTTON) {
			return;
		}

		// Blocked while a powerup or HUD button is in use.
		StartCoroutine(FaceTarget(inputId, inputPos));
	}

	private IEnumerator FaceTarget(int inputId, Vector2 inputPos) {
		// waiting for end of frame fixes bug on iOS where the shot input would not show visible effects of shot animation
		yield return new WaitForEndOfFrame();

		if (!inputDisabled && inputDown && BallManager.instance.IsBallInHand() && myInputId == inputId) {
			CameraMain camMain = CameraMain.instance;
			
			float swipeDistance = (inputPos.y - swipeStart.y) / Screen.height;
			float minSwipeDistance = GameTuningCommon.instance.playerTuning.minSwipeDistance;
			float turnSpeed = (PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey) - 0.5f) * GameTuning.instance.playerTuning.turnSpeedSliderFactor + 1;
			// Horizontal drag converted to physical distance through the screen DPI, then scaled
			// by sensitivity and the turn speed setting, which equals 1 at the 0.5 midpoint.
			rotationValue = (inputPos.x - swipeStart.x) / GetDPI() * GameTuning.instance.playerTuning.rotationSensitivity * turnSpeed;
				
			// Timing of the swipe starts only once the finger has moved up past the minimum
			// distance.
			if (swipeDistance > minSwipeDistance) {
				swipeTimerStarted = true;
			}
			
			// handle quick swipe (used to increase ball power)
			if (swipeTimerStarted) {
		    	// Time accumulates once per move event, so swipeTime is the sum of frame times at
		    	// which moves arrived after the timer started.
		    	swipeTime += Time.deltaTime;
		    	quickSwipeTime += Time.deltaTime;
		    	if (quickSwipeTime > GameTuningCommon.instance.playerTuning.quickSwipeTimeThreshold) {
		    		camMain.SetSmoothSpeed(GameTuningCommon.instance.cameraTuning.cameraSmoothSpeed, false);
		    	}
			}

			// handle horizontal swipe (used to instantly angle the view to the hoop)
			float swipeSegment = Vector3.Distance(lastInputPos, inputPos) / Screen.height;
			// Short segments since the last recorded point are ignored, and lastInputPos only
			// advances past them.
			if (swipeSegment > minSwipeDistance) {
				quickSwipeTime = 0;
				if (inputPos.x - lastInputPos.x != 0f) {
					// Slope of the latest segment; a vertical segment is skipped to avoid dividing
					// by zero, and a slope within the threshold counts as a near horizontal swipe.
					float slope = (inputPos.y - lastInputPos.y) / (inputPos.x - lastInputPos.x);
					if (Mathf.Abs(slope) <= GameTuningCommon.instance.playerTuning.quickSwipeSlopeThreshold) {
						camMain.SetSmoothSpeed(GameTuningCommon.instance.cameraTuning.cameraSmoothSpeed, false);
					}
				}
				lastInputPos = inputPos;
			}
	    }
	}

	private void GamePaused() {
		// Cloth and input are both stopped for the pause; EnableAllInputs restores them on resume.
		EnableCloths(false);
		DisableInput(true);
	}

	private void GameResumed() {
		// Recaptures the current yaw so leftover drag offset is not reapplied after the pause.
		ResetRotation();
		StartCoroutine(EnableAllInputs());
	}

	private IEnumerator EnableAllInputs() {
		// waiting for end of frame fixes bug on iOS where the shot input would not show visible effects of shot animation
		yield return new WaitForEndOfFrame();

		// Cloth comes back only when the option is stored as 1.
		if (PlayerPrefs.GetInt(GameEngine.OptionsClothKey) == 1) {
			EnableCloths(true);
		}
		
		// waiting for end of frame fixes bug on iOS where the ball would reappear in middle of play after pausing
		yield return new WaitForEndOfFrame();
		
		// Input returns a frame after cloth so nothing triggers a shot during the resume frames.
		DisableInput(false);
	}
	
	private void GameEnded() {
		DisableInput(true);
		ShootCanceled();
	}
	
	public void SwappedBall () {
		// Re-fetches the next ball so a later launch and charge use the newly swapped ball.
		basketball = BallManager.instance.GetNextBall();
	}

	private void ResetRotation() {
		originalRotationValue = myTransform.eulerAngles.y;
		rotationValue = 0f;
	}
	
	public void DisableInput(bool disable) {
		inputDisabled = disable;
	}

	private void ClutchEffectStarted () {
		DisableInput(true);
	}

	private void ClutchStarted () {
		BallManager.instance.ShowHeldBall(true, BallManager.instance.GetCurrentBallType());
		DisableInput(false);
	}

	public bool DidShootClutchBall () {
		return didShootClutchBall;
	}

    private void EnableCloths(bool enable)
    {
        // Does nothing when cloth is turned off in graphics settings; null entries are skipped.
        if (GraphicsSettings._isClothEnabled && _skinnedCloths != null)
        {
            for (int i = 0, imax = _skinnedCloths.Length; i < imax; i++)
            {
                if (_skinnedCloths[i] != null)
                {
                    _skinnedCloths[i].enabled = enable;
                }
            }
        }
    }

    private IEnumerator ReenableCloths()
    {
        yield return new WaitForEndOfFrame();
        EnableCloths(true);
    }
	
	public void LaunchBallEvent() {
		// Launches at most once per shot: the ball must still be in hand and Update must have
		// armed it by reaching shoot_B.
		if (BallManager.instance.IsBallInHand() && !hasShotBall)
		{
			hasShotBall = true;
			int id = basketball.GetInstanceID();
			// Keeps the player's horizontal facing but replaces its vertical component with the
			// tuned launch height.
			Vector3 forward = new Vector3(myTransform.forward.x, GameTuning.instance.playerTuning.launchYDirection, myTransform.forward.z);
			basketball.Launch(forward, launchForce, id, _shootIndex);
            StartCoroutine(Game.instance.RegisterShot());
			
			// handle launch of the 2nd and possible 3rd ball for MultiBall powerup
			if (basketball.myBallType == Basketball.BALL_TYPE.MULTI_BALL) {
				// Extra balls for the multi ball powerup launch from the same position, direction
				// and force, their count taken from the powerup value with a 0.1 second delay.
				StartCoroutine(BallManager.instance.LaunchPowerupBallWithDelay((int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.MULTI_BALL), 0.1f, Basketball.BALL_TYPE.MULTI_BALL, basketball.GetPosition(), forward, launchForce, id, _shootIndex));
			} else if (basketball.myBallType == Basketball.BALL_TYPE.CLUTCH) {
				didShootClutchBall = true;
				// After a clutch shot input stays off, and DidShootClutchBall reports it.
				DisableInput(true);
			}

			_shootIndex++;

			// Release of the ball from the hand and powerup reset are delayed to the end of the
			// frame.
			StartCoroutine(PostLaunchBall());
		}
	}
	
	public void ShowPhysicsBallEvent() {
		// Passing false shows the physics ball and hides the held one.
		ShowBall(false);
	}

	public void SetShotType () {
		ShotType shotType = GameTuningCommon.instance.playerTuning.forceShotType;
		// With DEFAULT, the distance to the first hoop picks a jump shot beyond the threshold and
		// a free throw otherwise; any other tuned type is used as is.
		if (shotType == ShotType.DEFAULT) {
			if (Vector3.Distance(HoopsManager.instance.GetHoopTransform(0).position, myTransform.position) > GameTuningCommon.instance.playerTuning.jumpShotDistanceThreshold) {
				shotType = ShotType.JUMP;
			} else {
				shotType = ShotType.FREE_THROW;
			}
		}
		// The enum is stored as a float: 0 free throw, 1 jump, and GetShotType casts it back.
		anim.SetFloat(SHOOT_ANIMATION, (float)shotType);
	}

	public ShotType GetShotType () {
		float curShotType = anim.GetFloat(SHOOT_ANIMATION);
		return (ShotType)(int)curShotType;
	}

    float GetDPI() {
        float dpi = Screen.dpi;
        // Screen.dpi can report 0, so a fixed fallback keeps the rotation math from dividing by
        // zero.
        if (dpi == 0) {
            dpi = 221;
        }
        return dpi;
    }
}
