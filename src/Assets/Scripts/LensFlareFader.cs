/*
 * Fades the LensFlare on this object from its Awake brightness to zero over a given duration using
 * a coroutine; ResetBrightness restores the Awake value.
 */
using UnityEngine;
using System.Collections;

public class LensFlareFader : MonoBehaviour
{
	LensFlare _lensFlare;
	float _originalBrightness;
	
	void Awake()
	{
		_lensFlare = GetComponent<LensFlare>();
		_originalBrightness = _lensFlare.brightness;
	}
	
	public void FadeOut(float fadeDuration)
	{
		StartCoroutine(FadeOutHelper(fadeDuration));
	}
	
	IEnumerator FadeOutHelper(float fadeDuration)
	{
		float startTime = Time.time;
		float endTime = startTime + fadeDuration;
		float t = 0.0f;
		
		while (t < 1.0f)
		{
			// t reaches 1 once Time.time passes endTime, which ends the loop.
			t = MathS.InverseLerp(startTime, endTime, Time.time);
			_lensFlare.brightness = MathS.Lerp(_originalBrightness, 0.0f, t);
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void ResetBrightness()
	{
		_lensFlare.brightness = _originalBrightness;
	}
}
