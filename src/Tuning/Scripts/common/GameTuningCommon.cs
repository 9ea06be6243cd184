/*
 * Holds game-wide tuning edited in the inspector: ads, timing, shot input, camera shake, fire
 * multipliers, power-ups, clutch shots, bonuses, zone tiers and front-end rotation. It also
 * answers lookups over those tables. Unlike GameTuning, its instance property clones a prefab from
 * Resources on first use, so callers get an object even when none is in the scene. Most lookups
 * scan an array in order and return the first match or a fallback; the interstitial lookup and the
 * zone meter work differently.
 */
using UnityEngine;

public class GameTuningCommon : MonoBehaviour
{
    public bool                         disableAdInterstitialServer             = false;
    public AdInterstitial               adInterstitial;
    public AdInterstitial               overrideAdInterstitial;
    public int                          shopFreeGoldVideoReward                 = 0;

    public bool                         unlockAll                               = false;
    public bool                         unlockAds                               = false;

    public float                        gameTime                                = 0f;
    public int                          numBalls                                = 0;
    public int                          numBallsPerLocation                     = 0;
    public bool                         isLeftHanded                            = false;
    public bool                         disableClock                            = false;

    // For Device Development Only
    public LoadManager.ENVIRONMENT      forceEnvironment;
    public LoadManager.GAME_MOVEMENT    forcePlayerMovement;
    public LoadManager.GAME_MODE        forceGameMode;
    public LoadManager.GAME_TYPE        forceGameType;

    public RandomMovementSettings       randomMovementSettings;
    public PlayerTuning                 playerTuning;
    public ShootDebug[]                 shootDebug                              = null;
    public CameraTuning                 cameraTuning;
    public OnFireMultiplier             onFireMultiplier;
    public OnFireMultiplier             burningUpMultiplier;

    // power ups
    public int                          powerUpShots                            = 0;
    public float                        powerupChargeDuration                   = 0f; 
    public PowerUps[]                   powerUps                                = default(PowerUps[]);

    public ClutchTuning                 clutchTuning;
    public BonusTuning                  bonusTuning;

    /// <summary>
    /// Ordered by tier index; GetZoneMeterPercent, zoneTuningMax and GetZoneTierFromIndex all read
    /// this array.
    /// </summary>
    public InTheZoneTier[]              _inTheZoneTuning                        = null;

    public FETuning                     feTuning;

    public float                        inactiveBeforeDisconnect                = 10f;
    public int                          zoneTuningShotValue                     = 2;
    public int                          zoneTuningMissValue                     = 1;
    public int                          zoneTuningClutchTarget                  = 8;

    // singleton 
    private static GameTuningCommon     _instance                               = null;
    public static GameTuningCommon      instance
    {
        get 
        {
            if(_instance == null)
            {
                // Clones the prefab at the fixed Resources path and strips the "(Clone)" suffix
                // Unity adds, so the object carries the prefab's name.
                GameObject gameTuningCommonObj                                  = (GameObject)Instantiate(Resources.Load("GameTuning/GameTuningCommon"));
                gameTuningCommonObj.name                                        = gameTuningCommonObj.name.Replace("(Clone)", string.Empty);
                _instance                                                       = gameTuningCommonObj.GetComponent<GameTuningCommon>();
            }
            return _instance; 
        }
    }

    // singleton 
    void                                Awake()
    {
        // Awake also registers a copy placed directly in the scene, which then becomes the
        // instance without any loading.
        _instance                                                               = this;
    }

    void                                OnDestroy()
    {
        _instance                                                               = null;
    }


    public UIAdInterstitial.Networks    GetInterstitialNetworksInfo(UIAdInterstitial.LOCATION location, UIAdInterstitial.NETWORK network)
    {
        // Searches the normal table; the override version applies the same rules to
        // overrideAdInterstitial.
        return GetInterstitialNetworksInfo(adInterstitial, location, network);
    }

    public UIAdInterstitial.Networks    GetOverrideInterstitialNetworksInfo(UIAdInterstitial.LOCATION location, UIAdInterstitial.NETWORK network)
    {
        return GetInterstitialNetworksInfo(overrideAdInterstitial, location, network);
    }

    /// <summary>
    /// Scans every location entry. The break leaves only the inner loop, so when several entries
    /// share a location, the network from the last such entry that has it is returned. Returns null
    /// when nothing matches.
    /// </summary>
    UIAdInterstitial.Networks           GetInterstitialNetworksInfo(AdInterstitial interstitial, UIAdInterstitial.LOCATION location, UIAdInterstitial.NETWORK network)
    {
        UIAdInterstitial.Networks       foundNetwork  = null;
        for(int iL = 0; iL < interstitial.locationNetworks.Length; iL++)
        {
            if(location == interstitial.locationNetworks[iL].location)
            {
                for(int iN = 0; iN < interstitial.locationNetworks[iL].networks.Count; iN++)
                {
                    if(network == interstitial.locationNetworks[iL].networks[iN].network)
                    {
                        foundNetwork                = interstitial.locationNetworks[iL].networks[iN];
                        break;
                    }
                }
            }
        }
        return foundNetwork;
    }

    public int                          zoneTuningMax 
    {
        // The highest valid tier index: 4 tiers give 3, and an empty array gives -1.
        get { return _inTheZoneTuning.Length - 1; }
    }

    /// <summary>
    /// The meter's full length is the sum of nextTierScore over every tier except the last. The
    /// fill is the sum for tiers below tier, plus score. With three tiers of 6, the total is 12,
    /// and tier 1 with score 3 gives (6 + 3) / 12 = 0.75. The result is not clamped to 0..1.
    /// </summary>
    public float                        GetZoneMeterPercent(int tier, int score)
    {
        float total             = 0f;
        float fill              = 0f;
        for(int i = 0; i < _inTheZoneTuning.Length - 1; i++)
        {
            if(i < tier)
            {
                fill            += _inTheZoneTuning[i].nextTierScore;
            }

            total               += _inTheZoneTuning[i].nextTierScore;
        }

        fill                    += score;

        return fill / total;
    }

    public float                        GetPowerupValue(Basketball.BALL_TYPE ballType)
    {
        // The first entry with a matching ball type wins; the result is 0 when none match.
        float powerupValue                  = 0f;
        for(int i = 0; i < powerUps.Length; i++)
        {
            if(powerUps[i].ballType == ballType)
            {
                powerupValue                = powerUps[i].value;
                break;
            }
        }
        return powerupValue;
    }

    public InTheZoneTier                GetZoneTierFromIndex(int index)
    {
        // Returns null for an index outside the array instead of throwing.
        if(index < 0 || index >= _inTheZoneTuning.Length)
        {
            return null;
        }
        return _inTheZoneTuning[index];
    }

    public string                       GetBonusIconName(Bonus.BONUS_TYPE bonusType)
    {
        // The first matching bonus asset wins; the result is an empty string when none match.
        string                          iconName                            = string.Empty;
        for(int i = 0; i < bonusTuning.bonusAssets.Length; i++)
        {
            if(bonusTuning.bonusAssets[i].bonusType == bonusType)
            {
                iconName                                                    = bonusTuning.bonusAssets[i].iconName;
                break;
            }
        }
        return iconName;
    }

    public string                       GetBonusIconTitle(Bonus.BONUS_TYPE bonusType)
    {
        // Uses the same first-match rule as GetBonusIconName, with an empty string when no asset
        // matches.
        string                          iconTitle                           = string.Empty;
        for(int i = 0; i < bonusTuning.bonusAssets.Length; i++)
        {
            if(bonusTuning.bonusAssets[i].bonusType == bonusType)
            {
                iconTitle                                               = bonusTuning.bonusAssets[i].iconTitle;
                break;
            }
        }
        return iconTitle;
    }

    public int  GetRotatePlayerTuningIndex(UIFE.SCREEN screen)
    {
        // Returns the index of the first entry for the screen, or -1 when none matches.
        int                             index                               = -1;
        for(int i = 0; i < feTuning.rotatePlayerFE.Length; i++)
        {
            if(screen == feTuning.rotatePlayerFE[i].screen)
            {
                return i;
            }
        }
        return index;
    }

    [System.Serializable]
    public class                        AdInterstitial
    {
        public int                      gameOverInterval;
        public UIAdInterstitial.LocationNetworks[] locationNetworks;
    }

    [System.Serializable]
    public class                        RandomMovementSettings
    {
        public float                    playerSwitchTime;
    }

    [System.Serializable]
    public class                        PlayerBlinkTuning
    {
        public float                    speedDown;
        public float                    timeDown;
        public float                    speedUp;
        public float                    timeUpMin;
        public float                    timeUpMax;
        public Vector3                  targetRotation;
    }

    [System.Serializable]
    public class                        PlayerTuning
    {
        public PlayerControl.ShotType   forceShotType;
        public float                    jumpShotDistanceThreshold;
        public float                    animationSpeed;
        public float                    ballTorqueForce;
        public float                    minScreenDistance;
        public float                    minSwipeDistance;
        public float                    maxSwipeDistance;
        public float                    quickSwipeTimeThreshold;
        public float                    quickSwipeSlopeThreshold;
        public float                    minSwipeTime;
        public float                    maxSwipeTime;
        public float                    deadZone;
        public float                    tiltForce;
        public PlayerBlinkTuning        playerBlink;
    }

    [System.Serializable]
    public class                        ShootDebug
    {
        public string                   name;
        public KeyCode                  key;
        public Vector3                  lookAtPosition;
        public float                    swipeDistance;
        public float                    swipeDuration;
    }

    [System.Serializable]
    public class                        CameraTuning
    {
        public float                    cameraSmoothSpeed;
        public int                      cameraIndex;
        public CameraShakeTuning        shotMadeShake;
        public CameraShakeTuning        swishShake;
        public CameraShakeTuning        powerUpShake;
        public CameraShakeTuning        explosionShake;
    }

    [System.Serializable]
    public class                        CameraShakeTuning
    {
        public float                    shakeMagnitude;
        public float                    shakeTime;
        public float                    shakeFalloff;
    }

    [System.Serializable]
    public class                        OnFireMultiplier
    {
        public int                      consecutiveBaskets;
        public int                      fireMultiplier;
    }

    [System.Serializable]
    public class                        PowerUps
    {
        public string                   name;
        public Basketball.BALL_TYPE     ballType;
        public float                    value;
    }

    [System.Serializable]
    public class                        ClutchTuning
    {
        public float                    clutchTime;
        public float                    clutchTimeScale;
        public float                    clutchTimeRampSpeed;
        public float                    clutchFadeOutDuration;
        public float                    clutchFadeOutBuffer;
        public float                    clutchFadeInDuration;
        public float                    clutchFadeInBuffer;
        public float                    clutchHeightSlowdownStart;
        public float                    clutchHeightSlowdownEnd;
        /// <summary>
        /// Clutch shots reuse GameTuning's position and player tuning types, so they are edited
        /// with the same fields as normal play.
        /// </summary>
        public GameTuning.PlayerPosition[] clutchPositions;
        public GameTuning.PlayerTuning  playerTuning;
        public int                      clutchPointBasketScore                  = 10;
        public Color                    clutchFadeOutAmbientColor               = Color.black;
        public Color                    clutchFadeInAmbientColor                = new Color(0.1f, 0.1f, 0.1f, 1f);
        public float                    clutchStartDelay                        = 1f;
        public float                    clutchExplosionForce                    = 700f;
        public float                    clutchExplosionUpwardsModifier          = 100f;
        public float                    clutchExplosionTorque                   = 2000f;
        public float                    clutchMadeEndDelay                      = 5f;
        public float                    clutchMissEndDelay                      = 3f;
        public float                    clutchZoomInFOV                         = 20f;
        public float                    clutchZoomInTimeRampSpeed               = 1f;
        public float                    clutchZoomOutTimeRampSpeed              = 0.5f;
    }

    [System.Serializable]
    public class                        BonusTuning
    {
        public Vector3                  bonusHoopOffset;
        public Vector3                  bonusArrowOffset;
        public float                    cycleTime;
        public float                    bonusEarnedHoldTime;
        public BonusAsset[]             bonusAssets;
        /// <summary>
        /// HideInInspector keeps these fields serialized but hidden from the inspector.
        /// </summary>
        [HideInInspector]
        public BonusData[]              bonuses;
        [HideInInspector]
        public int                      _consecutiveSame;
    }

    [System.Serializable]
    public class                        BonusData
    {
        public string                   name;
        public Bonus.BONUS_TYPE         bonusType;
        public string                   text;
        public float                    textSize;
        public int                      rewardValue;
    }

    [System.Serializable]
    public class                        BonusAsset
    {
        public string                   geoName;
        public Bonus.BONUS_TYPE         bonusType;
        public string                   iconName;
        public string                   iconTitle;
    }

    [System.Serializable]
    public class                        InTheZoneTier
    {
        public string[]                 bonusOrdering;
        public GameTuningCommon.BonusData[] BonusData;
        public string                   tierName                                = "Tier 1";
        public int                      tierID                                  = 1;
        /// <summary>
        /// Points needed to leave this tier. GetZoneMeterPercent adds these up for every tier
        /// except the last, so the last tier's value never counts toward the meter.
        /// </summary>
        public int                      nextTierScore                           = 6;
    }

    [System.Serializable]
    public class                        FETuning
    {
        public float                    returnSpeed;
        public float                    rotateSensitivity;
        public RotatePlayerFE[]         rotatePlayerFE;
        public Vector3                  ballRotationCustomizationLeft;
        public Vector3                  ballRotationCustomizationRight;
        public Vector3                  ballRotationCustomizationBallLeft;
        public Vector3                  ballRotationCustomizationBallRight;
    }

    [System.Serializable]
    public class                        RotatePlayerFE
    {
        public string                   name;
        public UIFE.SCREEN              screen;
        public Vector3                  startRotation;
        public float                    maxRotation;
        public float                    minRotation;
    }
}
