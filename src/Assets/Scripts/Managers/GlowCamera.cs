/*
 * Adds a blurred glow to the camera image. Before culling, a hidden copy of the camera renders the
 * scene with the glowMap replacement shader into a full-screen temporary texture. OnRenderImage
 * then downsamples that to quarter size, blurs it over several passes and blends it onto the
 * frame. The texture in _glowMap is created in OnPreCull and released in OnRenderImage, so the two
 * must run in that order each frame.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Blur")]
public class GlowCamera : MonoBehaviour
{
    public Shader blurShader = null;
    public Shader glowMap = null;
    public Shader glowBlend = null;

    public int iterations = 3;

    public float glowSpread = 0.6f;

    Camera _glowCamera = null;
    protected Camera glowCamera
    {
        get
        {
            if (_glowCamera == null)
            {
                // Kept disabled so it renders only when RenderWithShader is called, and hidden
                // from the hierarchy and from scene saving.
                GameObject go = new GameObject("Glow Map Camera" + GetInstanceID() + " for " + camera.GetInstanceID(), typeof(Camera));
                _glowCamera = go.GetComponent<Camera>();
                _glowCamera.CopyFrom(camera);
                _glowCamera.enabled = false;
                _glowCamera.transform.parent = transform;
                _glowCamera.hideFlags = HideFlags.HideAndDontSave;
            }
            return _glowCamera;
        }
    }

    Material _blurMat = null;
    protected Material blurMat
    {
        get
        {
            if (_blurMat == null)
            {
                _blurMat = new Material(blurShader);
                _blurMat.hideFlags = HideFlags.DontSave;
            }

            return _blurMat;
        }
    }

    Material _glowBlendMat = null;
    protected Material glowBlendMat
    {
        get
        {
            if (_glowBlendMat == null)
            {
                _glowBlendMat = new Material(glowBlend);
                _glowBlendMat.hideFlags = HideFlags.DontSave;
            }
            return _glowBlendMat;
        }
    }

    /// <summary>
    /// Destroys the lazily made objects; the properties rebuild them on their next access.
    /// </summary>
    protected void OnDisable()
    {
        if (_blurMat)
            DestroyImmediate(_blurMat);

        if (_glowBlendMat)
            DestroyImmediate(_glowBlendMat);

        if (_glowCamera)
            Destroy(_glowCamera.gameObject);
    }

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        // Reading blurMat here also creates the material, so a missing or unsupported shader
        // disables the effect before any frame is drawn.
        if (!blurShader || !blurMat.shader.isSupported)
        {
            enabled = false;
            return;
        }

        if (!glowBlend || !glowBlendMat.shader.isSupported)
        {
            enabled = false;
            return;
        }

        if (!glowCamera)
        {
            enabled = false;
            return;
        }
    }

    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        dest.DiscardContents();
        // The spread widens with each pass: with glowSpread 0.6, passes 0, 1 and 2 sample at
        // offsets 0.5, 1.1 and 1.7.
        float off = 0.5f + iteration * glowSpread;
        Graphics.BlitMultiTap(source, dest, blurMat,
            new Vector2(-off, -off),
            new Vector2(-off, off),
            new Vector2(off, off),
            new Vector2(off, -off)
            );
    }

    void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        dest.DiscardContents();
        float off = 1.0f;
        Graphics.BlitMultiTap(source, dest, blurMat,
            new Vector2(-off, -off),
            new Vector2(-off, off),
            new Vector2(off, off),
            new Vector2(off, -off)
            );
    }

    RenderTexture _glowMap = null;
    public void OnPreCull()
    {
        Camera glowCamera = this.glowCamera;
        // Copied every frame so the glow view keeps the main camera's position and settings.
        glowCamera.CopyFrom(camera);
        glowCamera.cullingMask = camera.cullingMask;

        _glowMap = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);

        glowCamera.targetTexture = _glowMap;
        glowCamera.RenderWithShader(glowMap, string.Empty);
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Quarter size comes from integer division: 1920 by 1080 gives 480 by 270.
        RenderTexture rt1 = RenderTexture.GetTemporary(_glowMap.width / 4, _glowMap.height / 4, 0);
        RenderTexture rt2 = RenderTexture.GetTemporary(_glowMap.width / 4, _glowMap.height / 4, 0);
        DownSample4x(_glowMap, rt1);
        RenderTexture.ReleaseTemporary(_glowMap);

        bool blit = true;
        // Ping-pongs between the two textures; with 3 iterations the passes go rt1 to rt2, rt2 to
        // rt1, rt1 to rt2, which leaves blit false.
        for (int i = 0; i < iterations; ++i)
        {
            if (blit)
            {
                FourTapCone(rt1, rt2, i);
            }
            else
            {
                FourTapCone(rt2, rt1, i);
            }

            blit = !blit;
        }

        // blit tells which texture got the last pass; with zero iterations it stays true and the
        // unblurred rt1 is used.
        if (blit)
        {
            glowBlendMat.SetTexture("_GlowTex", rt1);
        }
        else
        {
            glowBlendMat.SetTexture("_GlowTex", rt2);
        }

        Graphics.Blit(source, destination, glowBlendMat);

        RenderTexture.ReleaseTemporary(rt1);
        RenderTexture.ReleaseTemporary(rt2);
    }
}
