/*
 * Drives one basketball hoop. On Awake it sets up the net, the electric zone and the fire effects.
 * Each frame it slides the hoop back and forth between tuned x bounds and grows or shrinks it
 * toward the target scale set by SetScale. Its placement and speed come from the GameTuning hoop
 * entry chosen by hoopIndex. GameRestarted, run from Start and also reachable as a message,
 * returns the hoop to its start position, normal scale and idle effects. GamePaused and
 * GameResumed switch the cloth net off and on.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Hoop : MonoBehaviour
{
    /// <summary>
    /// Parent of the parts that scale. When it is unassigned, SetScale and the scaling in Update do
    /// nothing, and GetScale reports one.
    /// </summary>
    [SerializeField] private Transform      _scaleRoot                          = null;

    int                                     hoopIndex;
    int                                     pointValue;
    int                                     currencyValueSwish;
    int                                     currencyValue;
    Vector3                                 _targetScale                        = Vector3.one;
    Transform                               myTransform;
    /// <summary>
    /// Horizontal direction of travel, +1 or -1.
    /// </summary>
    float                                   dir                                 = 0f;
    /// <summary>
    /// -1 while shrinking, +1 while growing, 0 when idle.
    /// </summary>
    float                                   scaleDir                            = 0f;
    float                                   moveSpeed                           = 0f;
    InteractiveCloth                        clothNet                            = null;
    ClothRenderer                           _netClothRenderer                   = null;
    MeshRenderer                            _netMeshRenderer                    = null;
    GameStateManager                        _gameStateManager                   = null;
    Transform                               _electricZoneTransform              = null;
    Rigidbody                               _rigidBody                          = null;
    HoopTrigger                             _hoopTrigger                        = null;

    public Vector3                          basketPosition
    {
        get { return _hoopTrigger.transform.position; }
    }

    public bool                             useClothSim                         = true;

    //Fire/Burning up emitters
    ParticleSystem                          fireEmitter;
    ParticleSystem                          burningUpEmitter;
    public Vector3                          emitterPosition                     = Vector3.zero;
    public bool                             forceFireEmitter                    = false;
    public bool                             forceBurningUpEmitter               = false;

    void Awake()
    {
        myTransform                         = transform;

        // Kinematic, so physics never moves the hoop; only code sets its transform.
        _rigidBody                          = rigidbody;
        _rigidBody.isKinematic              = true;

        // Make sure we are using the correct net
        GameObject hoopNetObj               = myTransform.Find("pro_goal_hoop_breakaway_rim/rim_root/rim_breakaway_hinge/rim_scale_root/ScalableObjects/basketball_goal_hoop_net_default").gameObject;
        hoopNetObj.SetActive(true);

        // Cloth net
        clothNet                            = GetComponentInChildren<InteractiveCloth>();
        _netClothRenderer                   = clothNet.gameObject.GetComponent<ClothRenderer>();
        _netMeshRenderer                    = clothNet.gameObject.GetComponent<MeshRenderer>();

        _gameStateManager                   = GameStateManager.instance;

        // set electric zone's scale to move with it
        _electricZoneTransform              = myTransform.FindChild("ElectricZone");
        // The zone moves under the scale root when one is assigned, so it grows and shrinks with
        // the hoop; otherwise it keeps its current parent.
        _electricZoneTransform.parent       = _scaleRoot ?? _electricZoneTransform.parent;

        // set trigger to affect electric zone
        _hoopTrigger                        = GetComponentInChildren<HoopTrigger>();
        _hoopTrigger.hoop                   = this;

        // Reads the entry for whatever hoopIndex holds at this point; SetHoopIndex re-reads
        // moveSpeed for a new index.
        moveSpeed                           = GameTuning.instance.hoops[hoopIndex].moveSpeed;

        // Cloth simulation needs at least 4 cores on Amazon devices and 2 elsewhere. Without it
        // the static mesh net is shown instead of the cloth renderer.
        useClothSim                         = Amazon.IsAmazon() ? SystemInfo.processorCount >= 4 : SystemInfo.processorCount >= 2;

        // The cloth is enabled only while the hoop is placed and is left off afterwards;
        // GameRestarted, called from Start, turns it back on when useClothSim is set.
        clothNet.enabled                    = true;
        _rigidBody.transform.position       = GameTuning.instance.hoops[hoopIndex].startPosition;
        clothNet.enabled                    = false;

        dir                                 = 1f;
        _netClothRenderer.enabled           = useClothSim;
        _netMeshRenderer.enabled            = !useClothSim;

        GameObject fireObj      = (GameObject)Instantiate(Resources.Load("VFX/HoopFX/HoopFireFX"), Vector3.zero, Quaternion.identity);
        fireObj.transform.parent = myTransform;
        fireObj.transform.localPosition = emitterPosition;
        fireEmitter = fireObj.particleSystem;
        // Both effects are stopped and cleared so that nothing shows until they are started.
        fireEmitter.Stop();
        fireEmitter.Clear();

        GameObject burningObj   = (GameObject)Instantiate(Resources.Load("VFX/HoopFX/HoopBurningUpFX"), Vector3.zero, Quaternion.identity);
        burningObj.transform.parent = myTransform;
        burningObj.transform.localPosition = emitterPosition;
        burningUpEmitter = burningObj.particleSystem;
        burningUpEmitter.Stop();
        burningUpEmitter.Clear();
    }

    void Start()
    {
        GameRestarted();
    }

    void                                Update()
    {
        // While the game is paused, the hoop neither moves nor scales.
        if (_gameStateManager.gameState == GameStateManager.GAME_STATE.PAUSE)
        {
            return;
        }

        // move horizontal
        if (GameTuning.instance != null)
        {
            // Only in the editor is the speed re-read every frame; on devices, moveSpeed changes
            // only through SetHoopIndex.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                float mSpeed = GameTuning.instance.hoops[hoopIndex].moveSpeed;
                if (mSpeed != moveSpeed)
                    moveSpeed = mSpeed;
            }

            if (moveSpeed != 0)
            {// Don't check positions unless there's movement
                // The direction flips once x has passed a bound, so the hoop bounces between minX
                // and maxX. Translate moves the hoop along its own right axis.
                if (myTransform.position.x > GameTuning.instance.hoops[hoopIndex].maxX)
                {
                    dir = -1;
                }
                else if (myTransform.position.x < GameTuning.instance.hoops[hoopIndex].minX)
                {
                    dir = 1;
                }
                myTransform.Translate(Vector3.right * moveSpeed * dir * Time.smoothDeltaTime);
            }
        }

        // scale hoop
        if(_scaleRoot != null && scaleDir != 0f)
        {
            // The cloth stays off while the scale changes and is turned back on only when the
            // target is reached.
            clothNet.enabled                = false;

            Vector3 newScale                = _scaleRoot.localScale;
            // Only x and z change, at 3 units per second. Growing from 1 to 1.5 at 60 fps adds
            // 0.05 a frame and takes about 10 frames.
            newScale.x                      += (scaleDir * 3f * Time.deltaTime);
            newScale.z                      += (scaleDir * 3f * Time.deltaTime);

            // Once x passes the target, the scale snaps to the exact target (including y) and
            // scaling stops.
            if( (scaleDir < 0f && newScale.x < _targetScale.x) ||
                (scaleDir > 0f && newScale.x > _targetScale.x) )
            {
                newScale                    = _targetScale;
                scaleDir                    = 0f;
                clothNet.enabled            = useClothSim;
            }

            _scaleRoot.localScale           = newScale;

            // reset cloth
            clothNet.tearFactor             = 1f;
            clothNet.tearFactor             = 0f;
        }
    }

    public void                         SetPointValue(int val)
    {
        pointValue                          = val;
    }

    public void                         SetCurrencyValueSwish(int val)
    {
        currencyValueSwish                  = val;
    }

    public void                         SetCurrencyValue(int val)
    {
        currencyValue                       = val;
    }

    public void                         SetHoopIndex(int index)
    {
        hoopIndex                           = index;
        moveSpeed                           = GameTuning.instance.hoops[hoopIndex].moveSpeed;
    }

    public int                          GetPointValue()
    {
        return pointValue;
    }

    public int                          GetCurrencyValueSwish()
    {
        return currencyValueSwish;
    }

    public int                          GetCurrencyValue()
    {
        return currencyValue;
    }

    public int                          GetHoopIndex()
    {
        return hoopIndex;
    }


    public Transform                    GetElectricZoneTransform()
    {
        return _electricZoneTransform;
    }

    public void                         SetScale(Vector3 scale)
    {
        if(_scaleRoot != null)
        {
            _targetScale                    = scale;

            Vector3  currentScale           = _scaleRoot.localScale;
            // The direction follows x alone: a smaller target gives -1, a larger one gives 1, and
            // an equal one gives 0, so nothing changes.
            scaleDir                        = _targetScale.x < currentScale.x ? -1 : 0;
            scaleDir                        = _targetScale.x > currentScale.x ? 1f : scaleDir;
        }
    }

    public Vector3                      GetScale()
    {
        return _scaleRoot != null ? _scaleRoot.localScale : Vector3.one;
    }

    public void                         SfxGrow()
    {
        SFXManager.instance.ActivateHoopSize();
    }

    public void                         SfxShrink()
    {
        SFXManager.instance.ExpireHoopSize();
    }

    /// <summary>
    /// Restores the start position, the rightward direction and a scale of one, pulses tearFactor
    /// to reset the net, and stops both fire effects.
    /// </summary>
    void                                GameRestarted()
    {
        myTransform.position            = GameTuning.instance.hoops[hoopIndex].startPosition;
        dir                             = 1f;

        if(_scaleRoot != null)
        {
            _scaleRoot.localScale           = _targetScale = new Vector3(1f, 1f, 1f);
        }

        clothNet.tearFactor                 = 1f;
        clothNet.tearFactor                 = 0f;
        clothNet.enabled                    = useClothSim;

        fireEmitter.Stop();
        fireEmitter.Clear();
        burningUpEmitter.Stop();
        burningUpEmitter.Clear();
    }

    void                                GamePaused()
    {
        clothNet.enabled                    = false;
    }

    void                                GameResumed()
    {
        clothNet.enabled                    = useClothSim;
    }
}
