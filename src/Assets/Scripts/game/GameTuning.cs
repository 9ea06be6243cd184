/*
 * Holds hand-tuned values that are edited in the Unity inspector: player shot forces, the
 * placement and motion of each hoop, and the in-game camera and position tables. The component
 * exposes itself as a static instance from Awake until it is destroyed. Unlike GameTuningCommon it
 * is never created on demand, so readers get null until one exists in the scene.
 */
using UnityEngine;

public class GameTuning : MonoBehaviour
{
    public bool                         updateTuning        = false;

    public PlayerTuning                 playerTuning;
    /// <summary>
    /// Indexed by hoop index. Hoop reads startPosition, moveSpeed, minX and maxX from the entry for
    /// its own index, so the array needs an entry for every index in use.
    /// </summary>
    public HoopTuning[]                 hoops;
    public InGameTuning                 inGameTuning;

    // singleton 
    private static GameTuning           _instance           = null;
    public static GameTuning            instance
    {
        get { return _instance; }
    }

    // singleton 
    void                                Awake()
    {
        // Each Awake overwrites any earlier instance, so the last GameTuning to wake becomes the
        // instance.
        _instance = this;
    }

    void                                OnDestroy()
    {
        _instance = null;
    }

    // all classes must be tagged as serializable for editor to be able to edit them
    [System.Serializable]
    public class                        PlayerTuning
    {
        public float                    launchYDirection            = 0f;

        public float                    nearMinForce                = 0f;
        public float                    nearMaxForce                = 0f;
        public float                    midMinForce                 = 0f;
        public float                    midMaxForce                 = 0f;
        public float                    farMinForce                 = 0f;
        public float                    farMaxForce                 = 0f;
        public float                    swipeSpeedFactor            = 0f;
        public float                    swipeDistanceFactor         = 0f;

        public Vector3                  nearPosition                = Vector3.zero;
        public Vector3                  farPosition                 = Vector3.zero;

        // settings
        public float                    shotSensitivitySliderFactor = 0f;
        public float                    rotationSensitivity         = 0f;
        public float                    turnSpeedSliderFactor       = 0f;
    }

    [System.Serializable]
    public class                        HoopTuning
    {
        /// <summary>
        /// Hoop moves to this position on Awake and on every restart.
        /// </summary>
        public Vector3                  startPosition               = Vector3.zero;
        public Vector3                  hoopRotation                = Vector3.zero;
        public int                      pointValue                  = 0;
        public int                      currencyValueSwish          = 0;
        public int                      currencyValue               = 0;
        /// <summary>
        /// Measured in units per second along the hoop's local x axis; 0 keeps the hoop still. In
        /// the editor, Hoop re-reads this value every frame, so edits apply during play.
        /// </summary>
        public float                    moveSpeed                   = 0f;
        /// <summary>
        /// Hoop compares these bounds with its world x and reverses once past one, so it can
        /// overshoot a bound by one frame's step.
        /// </summary>
        public float                    maxX                        = 0f;
        public float                    minX                        = 0f;
    }

    [System.Serializable]
    public class                        CameraValues
    {
        public Vector3                  cameraPositionOffset        = Vector3.zero;
        public Vector3                  cameraRotationOffset        = Vector3.zero;
        public float                    cameraFov                   = 0f;
    }

    [System.Serializable]
    public class                        PlayerPosition
    {
        public string                   name;
        public Vector3                  position                    = new Vector3(0f, 0f, 8.31f);
    }

    [System.Serializable]
    public class                        InGameTuning
    {
        public bool                     forceLocation               = false;
        public bool                     rouletteAlwaysOn            = false;

        public int                      forceLocationInt            = 0;
        public PlayerPosition[]         playerPositions             = null;
        public CameraValues[]           cameraPortraits             = null;
        public CameraValues[]           cameraLandscapes            = null;
        public Vector3                  lookAtPosition              = Vector3.zero;

        public int                      bonusConsecutiveMissThreshold = 0;

        public int                      moneyBallMultiplier         = 0;
    }
}
