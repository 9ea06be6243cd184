/*
 * Holds one freezable object's settings and cached components, and moves it between a start and an
 * end scale factor and alpha. Callers set the start and end values, then feed a normalized time to
 * SetTransitionFromNormalizedTime. The transitionType flags decide which of scale, alpha and
 * animation each call touches.
 */
using UnityEngine;

[System.Serializable]
public class FreezeMaterialVO
{
    public GameObject gameObject;
    public TRANSITION_TYPE transitionType;
    public ParticleEffectsManager.PARTICLE_TYPE particleType = ParticleEffectsManager.PARTICLE_TYPE.NONE;
    public bool hideOnDeactivate;

    private Renderer _renderer;      
    private Animation _animation;
    private Transform _scaleTransform;
    private Material _freezeMaterial;

    private Vector3 _initialScale;
    private float _startAlpha,
        _endAlpha,
        _startScale,
        _endScale;
    private Color _startColor,
        _endColor,
        _initialColor;
                  

    /// <summary>
    /// Shows or hides only the renderer found by SetInitialValues; the GameObject stays active.
    /// </summary>
    public bool enabled
    {
        get { return _renderer.enabled; }
        set { _renderer.enabled = value; }
    }
    /// <summary>
    /// The alpha setters rebuild the colors from the initial RGB, so a fade changes only
    /// transparency.
    /// </summary>
    public float startAlpha
    {
        set
        {
            _startAlpha = value;
            _startColor = new Color(_initialColor.r, _initialColor.g, _initialColor.b, _startAlpha);
        }
    }
    public float endAlpha
    {
        set
        {
            _endAlpha = value;
            _endColor = new Color(_initialColor.r, _initialColor.g, _initialColor.b, _endAlpha);
        }
    }
    public float StartScale
    {
        set { _startScale = value; }
    }
    public float endScale
    {
        set { _endScale = value; }
    }

    public void SetInitialValues()
    {
        // Must run before any other method, since they all rely on these cached references and
        // initial values.
        _renderer = gameObject.GetComponentInChildren<Renderer>();
        _scaleTransform = gameObject.transform;
        _freezeMaterial = _renderer.material;

        _initialScale = _scaleTransform.localScale;
        _initialColor = _freezeMaterial.color;
        _animation = gameObject.GetComponentInChildren<Animation>();
    }
    public void Reset()
    {
        // Puts the object at its hidden starting point: end at initial values, start scale and
        // alpha at zero, animation stopped and rewound.
        SetEndFromInitialValues();

        if ((transitionType & TRANSITION_TYPE.ANIMATION) == TRANSITION_TYPE.ANIMATION &&
            _animation != null)
        {
            _animation.Stop();
            _animation.Rewind();
        }

        if ((transitionType & TRANSITION_TYPE.SCALE) == TRANSITION_TYPE.SCALE)
            _startScale = 0;

        if ((transitionType & TRANSITION_TYPE.ALPHA) == TRANSITION_TYPE.ALPHA)
            _startAlpha = 0;
    }

    public void SetStartFromCurrent()
    {
        if ((transitionType & TRANSITION_TYPE.SCALE) == TRANSITION_TYPE.SCALE)            
            _startScale = _scaleTransform.localScale.x / _initialScale.x;

        if ((transitionType & TRANSITION_TYPE.ALPHA) == TRANSITION_TYPE.ALPHA)
            startAlpha = _freezeMaterial.color.a;
    }
    public void SetEndFromInitialValues()
    {
        if ((transitionType & TRANSITION_TYPE.SCALE) == TRANSITION_TYPE.SCALE)
            _endScale = 1f;

        if ((transitionType & TRANSITION_TYPE.ALPHA) == TRANSITION_TYPE.ALPHA)
            endAlpha = _initialColor.a;            
    }
    public void SetTransitionFromNormalizedTime(float t)
    {
        if ((transitionType & TRANSITION_TYPE.SCALE) == TRANSITION_TYPE.SCALE)
            _scaleTransform.localScale = _initialScale * MathS.Lerp(_startScale, _endScale, t);

        if ((transitionType & TRANSITION_TYPE.ALPHA) == TRANSITION_TYPE.ALPHA)
            _freezeMaterial.color = MathS.ColorLerp(_startColor, _endColor, t);
    }
    public void SetEnvironmentMap(Cubemap map)
    {
        _freezeMaterial.SetTexture("_Cube", map);
    }
    public void PlayAnimation()
    {
        if ((transitionType & TRANSITION_TYPE.ANIMATION) == TRANSITION_TYPE.ANIMATION &&
            _animation != null)
        {
            // Rewinding first restarts the clip from its beginning even if it was mid-play.
            _animation.Rewind();
            _animation.Play();
        }

    }
    public void PlayParticles()
    {
        ParticleEffectsManager.instance.PlayParticleType(_scaleTransform.position, particleType, _scaleTransform, true);
    }

    [System.Flags]
    public enum TRANSITION_TYPE
    {
        /// <summary>
        /// Bit flags meant to be combined: SCALE|ALPHA is 3, and each method tests a single bit
        /// with a mask.
        /// </summary>
        NONE = 0x0 << 0,
        SCALE = 0x1 << 0,
        ALPHA = 0x1 << 1,
        ANIMATION = 0x1 << 2
    }
}
