/*
 * Chooses rendering quality from the CPU core count and applies it to Unity's global quality
 * settings. It also switches shadows on lights and enables or disables skinned cloth under a given
 * root. DetermineQualitySettings reads the core count once and passes it to the setters for
 * texture limit, pixel lights and blend weights. The cloth flag is static state that records the
 * last value SetClothSettings applied.
 */
using UnityEngine;

public class GraphicsSettings : ScriptableObject
{
    /// <summary>
    /// Shared by all callers and written only by SetClothSettings.
    /// </summary>
    public static bool _isClothEnabled = true;

    public static void DetermineQualitySettings()
    {
        //Determine the performance
        int processorCount = SystemInfo.processorCount;

        //Set texture size
        SetTextureSizeFromProcessorCount(processorCount);

        //Set pixel lights count
        SetPixelLightCountFromProcessorCount(processorCount);

        //Set blend weights
        SetBlendWeightsFromProcessorCount(processorCount);
    }

    public static void SetLightShadowSettings(Transform rootObj, LightShadows shadowMode)
    {
        Light[] lights = rootObj.GetComponentsInChildren<Light>(true);

        for (int i = 0; i < lights.Length; ++i)
        {
            lights[i].shadows = shadowMode;
        }
    }

    public static void SetBlendWeightsFromProcessorCount(int processorCount)
    {
        BlendWeights blendWeights = BlendWeights.FourBones;

        // Single-core devices drop to two bones per vertex.
        if (processorCount < 2)
        {
            blendWeights = BlendWeights.TwoBones;
        }

        QualitySettings.blendWeights = blendWeights;
    }

    public static void SetPixelLightCountFromProcessorCount(int processorCount)
    {
        // Maps cores to lights: 1 gives 0, 2 gives 1, 3 gives 2, and 4 or more gives 3.
        int maxCount = 3;

        if (processorCount < 2)
        {
            maxCount = 0;
        }
        else if (processorCount < 3)
        {
            maxCount = 1;
        }
        else if (processorCount < 4)
        {
            maxCount = 2;
        }

        QualitySettings.pixelLightCount = maxCount;
    }

    public static void SetTextureSizeFromProcessorCount(int processorCount)
    {
        // Each step of masterTextureLimit halves texture resolution: 1 core gives 2 (quarter
        // size), 2 cores give 1 (half size), and more give 0 (full size).
        int maxTextureSize = 0;

        if (processorCount < 2)
        {
            maxTextureSize = 2;
        }
        else if (processorCount < 3)
        {
            maxTextureSize = 1;
        }

        QualitySettings.masterTextureLimit = maxTextureSize;
    }

    public static void SetClothSettings(Transform rootObj, bool val)
    {
        SkinnedCloth[] allCloths = rootObj.GetComponentsInChildren<SkinnedCloth>(true);

        for (int i = 0; i < allCloths.Length; ++i)
        {
            allCloths[i].enabled = val;
        }

        _isClothEnabled = val;
    }

    public static void SetResolution(int processorCount)
    {
        Resolution newResolution = Screen.currentResolution;
        if (Application.platform == RuntimePlatform.Android)
            GetAndroidResolution(out newResolution);

        // On Android the resolution comes from a freshly built Resolution, so its refresh rate is
        // 0. The screen is always set to full screen.
        Screen.SetResolution(newResolution.width, newResolution.height, true, newResolution.refreshRate);
    }

    public static BlendWeights GetBlendWeights(int maxBones, int processorCount)
    {
        // Four bones need both at least two cores and maxBones of 4 or more.
        if (processorCount >= 2 && maxBones >= 4)
            return BlendWeights.FourBones;
        else
            return BlendWeights.TwoBones;
    }

    public static RenderTextureFormat GetRenderTextureFormat()
    {
        // Formats are tried in this order and the first supported one wins; Default is returned if
        // none is supported.
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB1555))
            return RenderTextureFormat.ARGB1555;
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
            return RenderTextureFormat.ARGB4444;
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBFloat))
            return RenderTextureFormat.ARGBFloat;
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
            return RenderTextureFormat.ARGBHalf;
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
            return RenderTextureFormat.ARGB32;

        return RenderTextureFormat.Default;
    }

    static private void GetAndroidResolution(out Resolution res)
    {
        res = new Resolution();

        // The out parameter is already assigned, so on other platforms a zero-sized resolution
        // comes back.
        if (Application.platform != RuntimePlatform.Android)
            return;

        res.height = NativeUtilities.GetHeightPixels();
        res.width = NativeUtilities.GetWidthPixels();
    }
}
