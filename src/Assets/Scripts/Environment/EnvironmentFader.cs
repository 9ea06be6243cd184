/*
 * Collects the materials, colours and lens flares of loaded venue objects and fades them when the
 * game enters clutch. Update starts FadeOut once per entry into CLUTCH, guarded by _faded, after
 * taking the ambient colour and light intensity that ResetFades later puts back. SetBrightness
 * always lerps from the colours AddFadables recorded, so ClearFadables resets before it clears,
 * while those originals are still known.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Darkens the loaded venue for the clutch shot: once the game enters clutch mode its props, light, lens flares
// and ambient light fade out (then the ambient comes back to the clutch level); ResetFades restores them.
public class EnvironmentFader : MonoBehaviour
{
	private static EnvironmentFader _instance = null;
	public static EnvironmentFader instance
	{
		get
		{
			if (_instance == null)
			{
				// A fader made here has no environmentLight, so only materials, flares and ambient
				// light fade.
				_instance = new GameObject("EnvironmentFader").AddComponent<EnvironmentFader>();
			}
			return _instance;
		}
	}

	public Light environmentLight;

	/// <summary>
	/// Parallel to _colors: _colors[i] is the colour _materials[i] had when it was added.
	/// </summary>
	private List<Material> _materials = new List<Material>();
	private List<Color> _colors = new List<Color>();
	private List<LensFlareFader> _lensFlares = new List<LensFlareFader>();

	private bool _faded;
	private float _lightIntensity;
	private Color _ambientLight;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void Update()
	{
		if (!_faded && GameStateManager.instance.gameState == GameStateManager.GAME_STATE.CLUTCH)
		{
			_faded = true;
			// The snapshot is taken before any fade writes, or ResetFades would restore darkened
			// values.
			_ambientLight = RenderSettings.ambientLight;
			_lightIntensity = environmentLight != null ? environmentLight.intensity : 0f;
			StartCoroutine(FadeOut(GameTuningCommon.instance.clutchTuning));
		}
	}

	IEnumerator FadeOut(GameTuningCommon.ClutchTuning tuning)
	{
		yield return new WaitForSeconds(tuning.clutchFadeOutBuffer);
		for (int i = 0; i < _lensFlares.Count; i++)
		{
			_lensFlares[i].FadeOut(tuning.clutchFadeOutDuration);
		}

		float startTime = Time.time;
		float t = 0f;
		while (t < 1f)
		{
			// With a 2 s duration, after 1 s t is 0.5: materials sit halfway between original
			// times dark colour and original, and the light is at half intensity.
			t = MathS.InverseLerp(startTime, startTime + tuning.clutchFadeOutDuration, Time.time);
			SetBrightness(1f - t, tuning.clutchFadeOutAmbientColor);
			RenderSettings.ambientLight = MathS.ColorLerp(_ambientLight, tuning.clutchFadeOutAmbientColor, t);
			yield return null;
		}

		yield return new WaitForSeconds(tuning.clutchFadeInBuffer);
		startTime = Time.time;
		t = 0f;
		while (t < 1f)
		{
			t = MathS.InverseLerp(startTime, startTime + tuning.clutchFadeInDuration, Time.time);
			RenderSettings.ambientLight = MathS.ColorLerp(tuning.clutchFadeOutAmbientColor, tuning.clutchFadeInAmbientColor, t);
			yield return null;
		}
	}

	// brightness 1: as loaded; 0: props tinted to darkColor and the light off.
	void SetBrightness(float brightness, Color darkColor)
	{
		for (int i = 0; i < _materials.Count; i++)
		{
			// Colour multiplication is per channel, so a white darkColor leaves the material as it
			// was.
			_materials[i].color = MathS.ColorLerp(_colors[i] * darkColor, _colors[i], brightness);
		}
		if (environmentLight != null)
		{
			environmentLight.intensity = _lightIntensity * brightness;
		}
	}

	public void AddFadables(Transform root)
	{
		Renderer[] renderers = root.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			Material[] materials = renderers[i].materials;
			for (int j = 0; j < materials.Length; j++)
			{
				if (materials[j] != null && materials[j].HasProperty("_Color"))
				{
					_materials.Add(materials[j]);
					_colors.Add(materials[j].color);
				}
			}
		}
		_lensFlares.AddRange(root.GetComponentsInChildren<LensFlareFader>(true));
	}

	public void ClearFadables()
	{
		ResetFades();
		_materials.Clear();
		_colors.Clear();
		_lensFlares.Clear();
	}

	public void ResetFades()
	{
		// Stopping FadeOut first keeps a running fade from writing darker values after the
		// restore.
		StopAllCoroutines();
		if (!_faded)
		{
			return;
		}
		_faded = false;
		SetBrightness(1f, Color.white);
		RenderSettings.ambientLight = _ambientLight;
		for (int i = 0; i < _lensFlares.Count; i++)
		{
			if (_lensFlares[i] != null)
			{
				_lensFlares[i].ResetBrightness();
			}
		}
	}

	public void Destroy()
	{
		ClearFadables();
		Object.Destroy(gameObject);
	}
}
