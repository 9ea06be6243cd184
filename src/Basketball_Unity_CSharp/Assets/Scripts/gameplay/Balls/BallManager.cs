/*
 * Pools and hands out the player's basketballs: regular, clutch, money (three-point mode only) and
 * one pool per distinct powerup chosen in the powerup slots. Awake builds physics-free "held"
 * display copies, CreateBalls and CreatePowerupBalls then instantiate the physical pools, and
 * SetPlayerParent and SetPowerupPlayerParent attach both to the player, so that order of calls is
 * needed before balls are handed out. GetNextBall picks the ball for the hand from the game state
 * and the selected powerup, cycling a ring index per pool, while hasBallInHand and currentBall
 * track the ball in hand until PostLaunchBall. A ball state written to globalBallState is pushed
 * to the regular, money and powerup pools, and a coroutine recomputes the highest active ball
 * height every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallManager : MonoBehaviour
{
    /// <summary>
    /// One entry per distinct powerup type, rebuilt by CreatePowerupBalls; empty until then.
    /// </summary>
    private List<PowerUpBalls> powerUpBalls;
    
    /// <summary>
    /// Last state pushed to the regular, money and powerup pools through the globalBallState
    /// setter.
    /// </summary>
    private Basketball.BALL_STATE _globalBallState;
    /// <summary>
    /// Only ever raises the global state, never lowers it; see the powerupBallState setter.
    /// </summary>
    private Basketball.BALL_STATE _powerupBallState;
    
    /// <summary>
    /// Ball currently given to the player; GetNextBall puts it back before choosing another, unless
    /// its type already matches the selected powerup.
    /// </summary>
    private Basketball currentBall;
    /// <summary>
    /// Maximum Y of all active balls, floored at 0; refreshed every frame by
    /// DetermineHighestYPosition.
    /// </summary>
    private float highestYPos;
    
    //Each player gets N amount of balls to shoot
    Basketball[] balls;
    /// <summary>
    /// Index of the last regular ball handed out; GetNextRegularBall pre-increments, so from 0 the
    /// first ball handed out is balls[1].
    /// </summary>
    int ballIndex = 0;

    /// <summary>
    /// Allocated only in THREE_POINT mode and null otherwise, which is why other methods null-check
    /// it.
    /// </summary>
    Basketball[] moneyBalls;
    /// <summary>
    /// Unlike ballIndex, this points at the next money ball to hand out (post-increment).
    /// </summary>
    int moneyBallIndex = 0;
    
    /// <summary>
    /// Held balls are visual copies with physics stripped, shown at the player's hand while the
    /// real pool ball waits.
    /// </summary>
    GameObject _heldMoneyBall;
    Renderer _heldMoneyBallRenderer;
    
    GameObject _heldBall;
    Renderer _heldBallRenderer;

    Basketball clutchBall;
    GameObject _heldClutchBall;
    Renderer _heldClutchBallRenderer;
    
    private Vector3 _tiltForce;

    UnityEngine.Object _ballShadowPrefab;

    /// <summary>
    /// Set when a ball is put in the hand, cleared by PostLaunchBall, ResetAllBalls or when
    /// GetNextBall puts the ball back.
    /// </summary>
    bool hasBallInHand;

    private static BallManager _instance = null;
    /// <summary>
    /// Lazily creates a GameObject with this component on first access; AddComponent runs Awake,
    /// which also assigns _instance.
    /// </summary>
    public static BallManager instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("BallManager").AddComponent<BallManager>();
            }
            return _instance;
        }
    }
    
    public Vector3 tiltForce {
        get {
            return _tiltForce;
        }
        set {
            _tiltForce = value;
        }
    }
    
    public Basketball.BALL_STATE globalBallState {
        get {
            return _globalBallState;
        }
        set {
            // The setter pushes the new state to all pool balls except the clutch ball.
            _globalBallState = value;
            SetBallStates(_globalBallState);
        }
    }
    
    public Basketball.BALL_STATE powerupBallState {
        get {
            return _powerupBallState;
        }
        set {
            _powerupBallState = value;
            // Compares enum underlying values: a powerup state with a larger value raises the
            // global state (and so every pooled ball), while a smaller or equal one leaves it
            // unchanged.
            if (_globalBallState < _powerupBallState) {
                globalBallState = _powerupBallState;
            }
        }
    }
    
    void Awake() 
    {
        // Assigned here too so an instance placed in the scene, not created by the getter, becomes
        // the singleton.
        _instance = this;
        
        highestYPos = 0;
        
        // Loaded once and reused by CreateBallsHelper for every ball's shadow.
        _ballShadowPrefab = Resources.Load("Props/Balls/BallShadow");
        
        //Create Balls
        int numBalls = 8;
        // Only the array is allocated; slots stay null until CreateBalls fills them, which the
        // null checks in GetHighestBallYPositionHelper cover.
        balls = new Basketball[numBalls];
        
        // The held regular ball uses the same customized prefab that CreateBalls uses for the
        // physical balls.
        CreateHeldBall(BallCustomizer.instance.selectedBallPrefab, ref _heldBall, ref _heldBallRenderer);

        CreateHeldBall("Props/Balls/ClutchBall", ref _heldClutchBall, ref _heldClutchBallRenderer);
        
        if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT) {
            int numMoneyBalls = 2;
            moneyBalls = new Basketball[numMoneyBalls];

            CreateHeldBall("Props/Balls/BasketballMoney", ref _heldMoneyBall, ref _heldMoneyBallRenderer);
        }

        // Must exist before HideAllHeldBalls, which iterates it.
        powerUpBalls = new List<PowerUpBalls>();
        
        //Hide balls being held
        HideAllHeldBalls();
        
        // Starts now, before any ball exists, so the helper it calls has to tolerate null pool
        // entries.
        StartCoroutine(DetermineHighestYPosition());
    }
    
    void OnDestroy() 
    {
        // Clearing the reference lets the next access to instance create a fresh manager.
        _instance = null;
    }
    
    /// <summary>
    /// Fills the regular, clutch and money pools; calling it again destroys and replaces each
    /// existing ball through CreateBallsHelper. Balls start with the component disabled until
    /// handed out.
    /// </summary>
    public void CreateBalls(PlayerControl ownedPlayer) {
        UnityEngine.Object ballPrefab = BallCustomizer.instance.selectedBallPrefab;
        for (int i = 0; i < balls.Length; i++) {
            CreateBallsHelper(ballPrefab, ref balls[i], ownedPlayer, Basketball.BALL_TYPE.REGULAR);
            balls[i].enabled = false;
        }
        
        CreateBallsHelper("Props/Balls/ClutchBall", ref clutchBall, ownedPlayer, Basketball.BALL_TYPE.CLUTCH);
        clutchBall.enabled = false;
        
        if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT) {
            for (int i = 0; i < moneyBalls.Length; i++) {
                CreateBallsHelper("Props/Balls/BasketballMoney", ref moneyBalls[i], ownedPlayer, Basketball.BALL_TYPE.MONEY);
                moneyBalls[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the powerup pools from the current UI slot loadout, destroying every previous pool
    /// ball, its shadow and its held copy first.
    /// </summary>
    public void CreatePowerupBalls(PlayerControl ownedPlayer) {
        //Destroy existing balls and create new ones
        for (int i = 0; i < powerUpBalls.Count; i++) {
            for (int j = 0; j < powerUpBalls[i].powerUpPool.Length; j++) {
                Shadow.RemoveShadow(powerUpBalls[i].powerUpPool[j].ballShadow);
                Destroy(powerUpBalls[i].powerUpPool[j].gameObject);
            }
            Destroy(powerUpBalls[i].powerUpHeldBall);
        }
        powerUpBalls.Clear();
        
        UIPowerup.POWERUP[] slots = UIPowerup.instance.powerupSlots;
        for (int i = 0; i < slots.Length; i++) {
            // Locked and empty slots create nothing.
            if (slots[i] != UIPowerup.POWERUP.LOCKED && slots[i] != UIPowerup.POWERUP.NONE) {
                //Create powerup ball
                PowerUpBalls powerUpBall = new PowerUpBalls();
                
                // Pool size scales with the slot count so every slot could hold this powerup.
                // Example with powerUpShots 3 and 4 slots: MULTI_BALL with value 2 gives 3 * (2 +
                // 1) * 4 = 36; EXTRA_BALL with value 2 gives 2 * 4 = 8, ignoring powerUpShots; any
                // other gives 3 * 4 = 12.
                int numPowerUpBalls = GameTuningCommon.instance.powerUpShots;
                
                if (slots[i] == UIPowerup.POWERUP.MULTI_BALL) { 
                    numPowerUpBalls *= (int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.MULTI_BALL) + 1; //+1 for the actual shot themselves
                    numPowerUpBalls *= slots.Length;
                } else if (slots[i] == UIPowerup.POWERUP.EXTRA_BALL) {
                    numPowerUpBalls = (int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.EXTRA_BALL);
                    numPowerUpBalls *= slots.Length;
                } else {
                    numPowerUpBalls *= slots.Length;
                }
                
                powerUpBall.powerUpPool = new Basketball[numPowerUpBalls];
                
                switch (slots[i]) {
                    case UIPowerup.POWERUP.FREEZE_TIME:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.FREEZE_TIME;
                        powerUpBall.assetPath = "Props/Balls/FreezeTimeBall";
                        break;
                    case UIPowerup.POWERUP.MAGNET:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.MAGNET;
                        powerUpBall.assetPath = "Props/Balls/MagnetBall";
                        break;
                    case UIPowerup.POWERUP.PLASMA_B:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.PLASMA_B;
                        powerUpBall.assetPath = "Props/Balls/PlasmaBBall";
                        break;
                    case UIPowerup.POWERUP.EXTRA_BALL:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.EXTRA_BALL;
                        powerUpBall.assetPath = "Props/Balls/ExtraBall";
                        break;
                    case UIPowerup.POWERUP.HOOP_SIZE:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.HOOP_SIZE;
                        powerUpBall.assetPath = "Props/Balls/HoopSizeBall";
                        break;
                    case UIPowerup.POWERUP.PLASMA_A:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.PLASMA_A;
                        powerUpBall.assetPath = "Props/Balls/PlasmaABall";
                        break;
                    case UIPowerup.POWERUP.CURRENCY_BALL:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.CURRENCY;
                        powerUpBall.assetPath = "Props/Balls/CurrencyBall";
                        break;
                    case UIPowerup.POWERUP.MULTI_BALL:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.MULTI_BALL;
                        powerUpBall.assetPath = "Props/Balls/MultiBall";
                        break;
                    case UIPowerup.POWERUP.SMOKE_BALL:
                        powerUpBall.powerUpType = Basketball.BALL_TYPE.SMOKE_BALL;
                        powerUpBall.assetPath = "Props/Balls/SmokeBall";
                        break;
                }
                    
                // A powerup equipped in several slots keeps only its first entry; later duplicates
                // are dropped before their held ball is created.
                bool addBall = true;
                for (int j = 0; j < powerUpBalls.Count; j++) {
                    //Make sure we don't create duplicates
                    if (powerUpBalls[j].powerUpType == powerUpBall.powerUpType)
                        addBall = false;
                }
                
                if (addBall) {
                    CreateHeldBall(powerUpBall.assetPath, ref powerUpBall.powerUpHeldBall, ref powerUpBall.powerUpHeldBallRenderer);
                    powerUpBalls.Add(powerUpBall);
                }
            }
        }

        // Physical balls are created only after the list is final, so dropped duplicates never
        // allocate balls.
        for (int i = 0; i < powerUpBalls.Count; i++) {
            for (int j = 0; j < powerUpBalls[i].powerUpPool.Length; j++) {
                //Create User Powerup Balls based on loadout
                CreateBallsHelper(powerUpBalls[i].assetPath, ref powerUpBalls[i].powerUpPool[j], ownedPlayer, powerUpBalls[i].powerUpType);
                powerUpBalls[i].powerUpPool[j].enabled = false;
            }
        }
        
        // Newly instantiated held copies are active, so this hides them again.
        HideAllHeldBalls();
    }

    /// <summary>
    /// Coroutine that launches num balls of ballType, waiting delay before each one, including the
    /// first; with num 3 and delay 0.1 they fire at about 0.1, 0.2 and 0.3 seconds. Each launch
    /// advances the same ring index GetNextBall uses.
    /// </summary>
    public IEnumerator LaunchPowerupBallWithDelay(int num, float delay, Basketball.BALL_TYPE ballType, Vector3 pos, Vector3 dir, float launchForce, int id, int shootId) {
        for (int i = 0; i < num; i++) {
            yield return new WaitForSeconds(delay);
            
            // For a type with no pool this returns 0 and no ball is found below, so nothing
            // launches.
            int index = GetNextPowerUpIndex(ballType);
            
            Basketball ball = null;
            for (int j = 0, count = powerUpBalls.Count; j < count; j++) {
                if (powerUpBalls[j].powerUpType == ballType) {
                    ball = powerUpBalls[j].powerUpPool[index];
                    break;
                }
            }
            
            if (ball != null) {  
                ball.Show(true);
                ball.Launch(pos, dir * launchForce, id, shootId);
            }
        }
    }

    /// <summary>
    /// Chooses the ball for the hand in priority order: keep a matching ball already held, the
    /// clutch ball during clutch state, a powerup ball, a money ball, then a regular ball. Returns
    /// null when the next regular ball cannot be picked up.
    /// </summary>
    public Basketball GetNextBall() 
    {
        bool currentBallIsActive = false;
        
        Basketball.BALL_TYPE powerUpBallType = UIPowerup.instance.powerUpBall;
        
        // A ball still in hand is either kept when its type matches the selected one (regular
        // included) or put back below.
        if (hasBallInHand) { 
            //If you have a ball held, put it back
            currentBallIsActive = currentBall.IsActive();
            
            //if we had the same power up and ball, just return it, should be already in hand
            if (currentBall.GetBallType() == powerUpBallType) {
                return currentBall;
            }
            
            currentBall.Show(false);
            currentBall.Reset();
            hasBallInHand = false;

            // Rewinds the regular index so GetNextRegularBall hands this same ball out again:
            // ballIndex 3 becomes 2 and the next pick is 3; from 0 it wraps to balls.Length - 1.
            // Money and powerup indices are not rewound.
            if (currentBall.GetBallType() == Basketball.BALL_TYPE.REGULAR) {
                ballIndex--;
                if (ballIndex < 0)
                    ballIndex = balls.Length - 1;
            }
            currentBall = null;
        }

        //Always return clutch ball
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.CLUTCH) { 
            ResetAllBalls();
            HideAllHeldBalls();
            clutchBall.enabled = true;
            clutchBall.PutInPlayerHand();
            clutchBall.Show(true);
            hasBallInHand = true;
            currentBall = clutchBall;
            return clutchBall;
        }
        
        //Powerup mode, find right powerup ball, reset it, and show it in the players hand
        if (powerUpBallType != Basketball.BALL_TYPE.REGULAR
            && powerUpBallType != Basketball.BALL_TYPE.CLUTCH && powerUpBallType != Basketball.BALL_TYPE.MONEY) {
            
            int index = GetNextPowerUpIndex(powerUpBallType);
            for (int i = 0, count = powerUpBalls.Count; i < count; i++) {
                if (powerUpBalls[i].powerUpType == powerUpBallType) {
                    GetNextPowerUpBall(ref powerUpBalls[i].powerUpPool[index]);
                    // Activation carries over: when the ball just put back reported IsActive, the
                    // new powerup ball is activated too.
                    if (currentBallIsActive) {
                        powerUpBalls[i].powerUpPool[index].Activate();
                    }
                    return powerUpBalls[i].powerUpPool[index];
                }
            }
        }

        // Relies on moneyBalls having been created, which only happens in THREE_POINT mode.
        if (powerUpBallType == Basketball.BALL_TYPE.MONEY) { 
            HideAllHeldBalls();
            hasBallInHand = true;
            moneyBalls[moneyBallIndex].enabled = true;
            currentBall = moneyBalls[moneyBallIndex];
            currentBall.PutInPlayerHand();
            // Post-increment ring: with two money balls the hand order is 0, 1, 0, 1 and so on.
            moneyBallIndex++;
            if (moneyBallIndex >= moneyBalls.Length)
                moneyBallIndex = 0;
            return currentBall;
        }
        
        //Find next regular ball, if theres times when we didn't return a powerup ball or a clutch, its a regular ball
        return GetNextRegularBall();
    }
    
    /// <summary>
    /// Tries only the next slot in the ring; when that ball cannot be picked up it returns null
    /// without searching the others and leaves the index where it was.
    /// </summary>
    private Basketball GetNextRegularBall() {
        int originalIndex = ballIndex;
        
        ballIndex++;
        if (ballIndex >= balls.Length)
            ballIndex = 0;

        if (balls[ballIndex].CanBePickedUp()) {
            balls[ballIndex].enabled = true;
            HideAllHeldBalls();
            balls[ballIndex].PutInPlayerHand();
            hasBallInHand = true;
            currentBall = balls[ballIndex];
            return balls[ballIndex];
        } else {
            ballIndex = originalIndex; //No ball can be found, didn't advance index
            currentBall = null;
            return null;
        }
    }

    /// <summary>
    /// Puts the given pool ball in the hand and marks it as current, after hiding all held display
    /// copies.
    /// </summary>
    private void GetNextPowerUpBall(ref Basketball powerUpBall) {
        powerUpBall.Show(false);
        HideAllHeldBalls();
        
        //Reset and put the new powerup ball in the players hand
        powerUpBall.enabled = true;
        powerUpBall.PutInPlayerHand();
        
        hasBallInHand = true;
        currentBall = powerUpBall;
        
        //Hide all held powerup balls
        for (int i = 0, count = powerUpBalls.Count; i < count; i++) {
            if (powerUpBalls[i].powerUpHeldBall.activeSelf) {
                powerUpBalls[i].powerUpHeldBall.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Advances and returns the ring index of the pool for ballType; it pre-increments, so a fresh
    /// pool of 12 yields 1, 2, ..., 11, 0. If several entries matched, the last one would win. An
    /// unknown type returns 0 and changes no state.
    /// </summary>
    private int GetNextPowerUpIndex(Basketball.BALL_TYPE ballType) {
        PowerUpBalls powerUpBall = null;

        for (int i = 0, count = powerUpBalls.Count; i < count; i++) {
            if (powerUpBalls[i].powerUpType == ballType) {
                powerUpBall = powerUpBalls[i];
            }
        }

        if (powerUpBall != null) { 
            powerUpBall.powerUpIndex++;
            if (powerUpBall.powerUpIndex >= powerUpBall.powerUpPool.Length)
                powerUpBall.powerUpIndex = 0;
            return powerUpBall.powerUpIndex;
        }

        return 0;
    }
    
    /// <summary>
    /// Needs CreateBalls to have run first, since clutchBall and the pool entries are dereferenced.
    /// Held copies are moved to the parent's origin.
    /// </summary>
    public void SetPlayerParent(Transform playerParent) {
        int totalBalls = balls.Length;
        for (int i = 0; i < totalBalls; i++) {
            balls[i].SetPlayerParent(playerParent);
        }
        _heldBall.transform.parent = playerParent;
        _heldBall.transform.localPosition = Vector3.zero;
        
        clutchBall.SetPlayerParent(playerParent);
        _heldClutchBall.transform.parent = playerParent;
        _heldClutchBall.transform.localPosition = Vector3.zero;
        
        if (moneyBalls != null) {
            totalBalls = moneyBalls.Length;
            for (int i = 0; i < totalBalls; i++) {
                moneyBalls[i].SetPlayerParent(playerParent);
            }
            _heldMoneyBall.transform.parent = playerParent;
            _heldMoneyBall.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Needs CreatePowerupBalls to have run for the current loadout, and again after each rebuild,
    /// since rebuilt balls are new objects.
    /// </summary>
    public void SetPowerupPlayerParent(Transform playerParent) {
        for (int i = 0, count = powerUpBalls.Count; i < count; i++) {
            for (int j = 0, count2 = powerUpBalls[i].powerUpPool.Length; j < count2; j++) {
                powerUpBalls[i].powerUpPool[j].SetPlayerParent(playerParent);
            }
            
            powerUpBalls[i].powerUpHeldBall.transform.parent = playerParent;
            powerUpBalls[i].powerUpHeldBall.transform.localPosition = Vector3.zero;
        }
    }
    void GameRestarted() 
    {
        ResetAllBalls();
    }
    
    /// <summary>
    /// Resets and disables every pooled ball and clears the hand flag; the ring indices and
    /// currentBall are left as they are.
    /// </summary>
    void ResetAllBalls() {
        HideAllHeldBalls();
        
        // Goes through the setter, so REGULAR is pushed to the regular, money and powerup balls.
        globalBallState = Basketball.BALL_STATE.REGULAR;
        
        int totalBalls = balls.Length;
        for (int i = 0; i < totalBalls; i++) {
            balls[i].Reset();
            balls[i].enabled = false;
        }
        
        clutchBall.Reset();
        clutchBall.enabled = false;
        
        if (moneyBalls != null) {
            totalBalls = moneyBalls.Length;
            for (int i = 0; i < totalBalls; i++) {
                moneyBalls[i].Reset();
                moneyBalls[i].enabled = false;
            }
        }
        
        totalBalls = powerUpBalls.Count;
        for (int i = 0; i < totalBalls; i++) {
            for (int j = 0, count = powerUpBalls[i].powerUpPool.Length; j < count; j++) {
                powerUpBalls[i].powerUpPool[j].Reset();
                powerUpBalls[i].powerUpPool[j].enabled = false;
            }
        }
        
        hasBallInHand = false;
    }
    
    /// <summary>
    /// Shows at most one held copy, the one for ballType; every other copy is hidden first.
    /// Regular, clutch and money copies get a random rotation only when their visibility is
    /// changing, so a copy already in that state keeps its rotation. Powerup copies are never
    /// rotated.
    /// </summary>
    public void ShowHeldBall(bool show, Basketball.BALL_TYPE ballType) {
        if (ballType == Basketball.BALL_TYPE.REGULAR && show != _heldBallRenderer.enabled) {
            _heldBall.transform.localRotation = UnityEngine.Random.rotation;
        }

        if (ballType == Basketball.BALL_TYPE.CLUTCH && show != _heldClutchBallRenderer.enabled) {
            _heldClutchBall.transform.localRotation = UnityEngine.Random.rotation;
        }

        if (ballType == Basketball.BALL_TYPE.MONEY && show != _heldMoneyBallRenderer.enabled) {
            _heldMoneyBall.transform.localRotation = UnityEngine.Random.rotation;
        }
        
        HideAllHeldBalls();
        // When hidePlayer is set everything stays hidden, even with show true.
        if (show && !Game.instance.hidePlayer) {
            if (ballType == Basketball.BALL_TYPE.REGULAR) {
                _heldBall.SetActive(true);
                _heldBallRenderer.enabled = true;
            } else if (ballType == Basketball.BALL_TYPE.CLUTCH) {
                _heldClutchBall.SetActive(true);
                _heldClutchBallRenderer.enabled = true;
            } else if (ballType == Basketball.BALL_TYPE.MONEY) {
                _heldMoneyBall.SetActive(true);
                _heldMoneyBallRenderer.enabled = true;
            } else {
                // Any other type is looked up among the powerup entries; a type with no entry
                // shows nothing.
                for (int i = 0, count = powerUpBalls.Count; i < count; i++) {
                    if (ballType == powerUpBalls[i].powerUpType) {
                        powerUpBalls[i].powerUpHeldBall.SetActive(true);
                        powerUpBalls[i].powerUpHeldBallRenderer.enabled = true;
                        break;
                    }
                }
            }
        }
    }

    private void CreateHeldBall(string assetPath, ref GameObject heldBall, ref Renderer heldBallRenderer) {
        CreateHeldBall(Resources.Load(assetPath), ref heldBall, ref heldBallRenderer);
    }

    /// <summary>
    /// Builds a visual-only copy at z = -100 by removing its Rigidbody, SphereCollider and
    /// Basketball components; the previous copy in the ref slot is destroyed only after the new one
    /// exists.
    /// </summary>
    private void CreateHeldBall(UnityEngine.Object prefab, ref GameObject heldBall, ref Renderer heldBallRenderer) {
        GameObject oldHeldBall = heldBall;
        heldBall = (GameObject)Instantiate(prefab, new Vector3(0, 0, -100), Quaternion.identity);
        Destroy(heldBall.GetComponent<Rigidbody>());
        Destroy(heldBall.GetComponent<SphereCollider>());
        Destroy(heldBall.GetComponent<Basketball>());
        // The first Renderer found on the copy or its children is the one toggled by ShowHeldBall
        // and HideAllHeldBalls.
        heldBallRenderer = heldBall.GetComponentInChildren<Renderer>();

        if (oldHeldBall != null) {
            Destroy(oldHeldBall);
        }
    }
    
    private void CreateBallsHelper(string assetPath, ref Basketball ball, PlayerControl ownedPlayer, Basketball.BALL_TYPE ballType) {
        CreateBallsHelper(Resources.Load(assetPath), ref ball, ownedPlayer, ballType);
    }
    
    /// <summary>
    /// Instantiates the prefab, replaces any ball already in the ref slot (removing its shadow
    /// before destroying it), then adds a fresh Basketball component, typed, owned, shadowed and
    /// reset.
    /// </summary>
    private void CreateBallsHelper(UnityEngine.Object prefab, ref Basketball ball, PlayerControl ownedPlayer, Basketball.BALL_TYPE ballType) {
        Basketball oldBall = ball;
        GameObject ballObj = (GameObject)Instantiate(prefab, new Vector3(0, 0, -100), Quaternion.identity);
        if (oldBall != null) {
            Shadow.RemoveShadow(oldBall.ballShadow);
            Destroy(oldBall.gameObject);
        }
        ball = ballObj.AddComponent<Basketball>();
        ball.SetBallType(ballType);
        ball.ownedPlayer = ownedPlayer;
        ball.ballShadow = Shadow.AddShadow(_ballShadowPrefab, ballObj.transform, 0.075f);
        ball.Reset();
    }
    
    /// <summary>
    /// Only clears the hand flag; currentBall stays set, so the next GetNextBall does not put a
    /// launched ball back or rewind the index.
    /// </summary>
    public void PostLaunchBall() {
        hasBallInHand = false;
    }
    
    public bool IsBallInHand() {
        return hasBallInHand;
    }
    
    /// <summary>
    /// Reports the powerup selected in the UI, which can differ from the type of the ball actually
    /// in hand.
    /// </summary>
    public Basketball.BALL_TYPE GetCurrentBallType() {
        return UIPowerup.instance.powerUpBall;
    }

    /// <summary>
    /// Applies the state to the regular, money and powerup pools; the clutch ball is not updated
    /// here.
    /// </summary>
    public void SetBallStates(Basketball.BALL_STATE state) {
        int totalBalls = balls.Length;
        for (int i = 0; i < totalBalls; i++) {
            balls[i].SetBallState(state);
        }

        if (moneyBalls != null) {
            totalBalls = moneyBalls.Length;
            for (int i = 0; i < totalBalls; i++) {
                moneyBalls[i].SetBallState(state);
            }
        }

        totalBalls = powerUpBalls.Count;
        for (int i = 0; i < totalBalls; i++) {
            for (int j = 0, count = powerUpBalls[i].powerUpPool.Length; j < count; j++) {
                powerUpBalls[i].powerUpPool[j].SetBallState(state);
            }
        }
    }

    private void HideAllHeldBalls() {
        _heldBall.SetActive(false);
        _heldBallRenderer.enabled = false;
        
        _heldClutchBall.SetActive(false);
        _heldClutchBallRenderer.enabled = false;
        
        // The held money copy exists only in THREE_POINT mode.
        if (_heldMoneyBall != null) {
            _heldMoneyBall.SetActive(false);
            _heldMoneyBallRenderer.enabled = false;
        }
        
        for (int i = 0, count = powerUpBalls.Count; i < count; i++) {
            powerUpBalls[i].powerUpHeldBallRenderer.enabled = false;
            powerUpBalls[i].powerUpHeldBall.SetActive(false);
        }
    }
    
    /// <summary>
    /// Marks the clutch ball as current and shows its held copy, but does not set hasBallInHand;
    /// GetNextBall puts it in the hand.
    /// </summary>
    void ClutchStarted()
    {
        clutchBall.enabled = true;
        currentBall = clutchBall;
        ShowHeldBall(true, Basketball.BALL_TYPE.CLUTCH);
    }
    
    /// <summary>
    /// Counts the balls whose IsActive is true across the regular, powerup, clutch and money pools;
    /// requires CreateBalls to have run.
    /// </summary>
    public int GetNumActiveBalls() {
        int total = 0;
        int totalBalls = balls.Length;
        for (int i = 0; i < totalBalls; i++) {
            if (balls[i].IsActive()) {
                total++;
            }
        }
        
        totalBalls = powerUpBalls.Count;
        for (int i = 0; i < totalBalls; i++) {
            for (int j = 0, count = powerUpBalls[i].powerUpPool.Length; j < count; j++) {
                if (powerUpBalls[i].powerUpPool[j].IsActive()) {
                    total++;
                }
            }
        }
        
        if (clutchBall.IsActive()) {
            total++;
        }

        if (moneyBalls != null) {
            totalBalls = moneyBalls.Length;
            for (int i = 0; i < totalBalls; i++) {
                if (moneyBalls[i].IsActive()) {
                    total++;
                }
            }
        }
        
        return total;
    }
    
    public Basketball.CLUTCH_MODE GetClutchMode() {
        return clutchBall.clutchMode;
    }

    /// <summary>
    /// Value from the most recent frame's scan, not computed on call.
    /// </summary>
    public float GetHighestBallYPosition() {
        return highestYPos;
    }
    
    /// <summary>
    /// Loops until the coroutine is stopped or the object is destroyed, rescanning once per frame
    /// at end of frame.
    /// </summary>
    IEnumerator DetermineHighestYPosition() {
        while (true) {
            GetHighestBallYPositionHelper();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Starts at 0, so with no active balls, or all active balls below 0, the result is 0. Pool
    /// entries are null-checked because this runs before the create methods fill them.
    /// </summary>
    private void GetHighestBallYPositionHelper() {
        highestYPos = 0;
        
        for (int i = 0; i < balls.Length; i++) {
            if (balls[i] != null && balls[i].IsActive()) {
                float yPos = balls[i].GetPosition().y;
                highestYPos = highestYPos < yPos ? yPos : highestYPos;
            }
        }
        
        if (moneyBalls != null) {
            for (int i = 0; i < moneyBalls.Length; i++) {
                if (moneyBalls[i] != null && moneyBalls[i].IsActive()) {
                    float yPos = moneyBalls[i].GetPosition().y;
                    highestYPos = highestYPos < yPos ? yPos : highestYPos;
                }
            }
        }

        if (clutchBall != null && clutchBall.IsActive()) {
            float yPos = clutchBall.GetPosition().y;
            highestYPos = highestYPos < yPos ? yPos : highestYPos;
        }
        
        for (int i = 0; i < powerUpBalls.Count; i++) {
            for (int j = 0, count = powerUpBalls[i].powerUpPool.Length; j < count; j++) {
                if (powerUpBalls[i].powerUpPool[j] != null && powerUpBalls[i].powerUpPool[j].IsActive()) {
                    float yPos = powerUpBalls[i].powerUpPool[j].GetPosition().y;
                    highestYPos = highestYPos < yPos ? yPos : highestYPos;
                }
            }
        }
    }
    
    /// <summary>
    /// Per-powerup record: the physical pool, its held display copy and renderer, the ball type,
    /// the prefab path and the ring index.
    /// </summary>
    public class PowerUpBalls {
        public Basketball[] powerUpPool;
        public GameObject powerUpHeldBall;
        public Renderer powerUpHeldBallRenderer;
        public Basketball.BALL_TYPE powerUpType;
        public string assetPath;
        
        /// <summary>
        /// Index of the last ball handed out from the pool; starts at 0 and is advanced by
        /// GetNextPowerUpIndex.
        /// </summary>
        public int powerUpIndex;
    }
}
