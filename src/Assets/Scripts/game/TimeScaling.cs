using System.Collections;
using UnityEngine;

// Time.timeScale control: pause/resume, and ramps (the clutch slow motion) run by a hidden object in real time.
public static class TimeScaling
{
	private static bool _paused = false;
	private static float _timeScaleBeforePause = 1f;
	private static Ramp _ramp = null;

	public static void PauseTime(bool pause)
	{
		if (pause == _paused)
		{
			return;
		}
		_paused = pause;
		if (pause)
		{
			_timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = _timeScaleBeforePause;
		}
	}

	public static void ResetScaling()
	{
		if (_ramp != null)
		{
			_ramp.StopAllCoroutines();
		}
		_paused = false;
		_timeScaleBeforePause = 1f;
		Time.timeScale = 1f;
	}

	// After delay (real seconds) moves Time.timeScale towards timeScale by rampSpeed per real second;
	// with a holdTime above zero it then ramps back to 1 after holding that long.
	public static void SetTimeScale(float timeScale, float delay, float holdTime, float rampSpeed)
	{
		if (_ramp == null)
		{
			GameObject go = new GameObject("TimeScaling");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			_ramp = go.AddComponent<Ramp>();
		}
		_ramp.StopAllCoroutines();
		_ramp.StartCoroutine(_ramp.Run(timeScale, delay, holdTime, rampSpeed));
	}

	private class Ramp : MonoBehaviour
	{
		public IEnumerator Run(float timeScale, float delay, float holdTime, float rampSpeed)
		{
			yield return StartCoroutine(Wait(delay));
			yield return StartCoroutine(MoveTo(timeScale, rampSpeed));
			if (holdTime > 0f)
			{
				yield return StartCoroutine(Wait(holdTime));
				yield return StartCoroutine(MoveTo(1f, rampSpeed));
			}
		}

		IEnumerator Wait(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (Time.realtimeSinceStartup < end)
			{
				yield return null;
			}
		}

		IEnumerator MoveTo(float target, float speed)
		{
			float last = Time.realtimeSinceStartup;
			while (true)
			{
				float now = Time.realtimeSinceStartup;
				if (!_paused)
				{
					Time.timeScale = speed > 0f ? Mathf.MoveTowards(Time.timeScale, target, speed * (now - last)) : target;
					if (Time.timeScale == target)
					{
						yield break;
					}
				}
				last = now;
				yield return null;
			}
		}
	}
}
