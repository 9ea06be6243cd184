// Stand-in for LeanTween (Dented Pixel): tweens of a GameObject's local position and scale, of a value, and delayed
// calls, run each frame by a LeanTween component on a hidden object made on first use (and again after the scene
// it lived in was reset). Easing uses LeanTween's formulas; "estimated time" is unscaled real time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three ease types here; LeanTween's own enum has many more, such as easeInQuad and
/// easeInOutSine.
/// </summary>
public enum LeanTweenType { linear, easeOutQuad, easeOutBack }

public class LTDescr
{
	internal enum Kind { MoveLocal, MoveLocalX, MoveLocalY, Scale, ScaleY, Value, Callback }

	internal GameObject target;
	internal Kind kind;
	internal float time;
	internal float delay;
	internal float passed;
	internal bool started;
	internal bool useEstimatedTime;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Vector3 from, to;
	internal Action<float> onUpdate;
	internal Action onComplete;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }

	// Advances by dt seconds; true once the tween has reached its end.
	internal bool Step(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return false;
			dt = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			Transform t = target.transform;
			if (kind == Kind.MoveLocal || kind == Kind.MoveLocalX || kind == Kind.MoveLocalY) from = t.localPosition;
			else if (kind == Kind.Scale || kind == Kind.ScaleY) from = t.localScale;
		}
		passed += dt;
		float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		Apply(Ease(ratio));
		return ratio >= 1f;
	}

	float Ease(float r)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad: return -r * (r - 2f);
			case LeanTweenType.easeOutBack:
				const float s = 1.70158f;
				r -= 1f;
				return r * r * ((s + 1f) * r + s) + 1f;
			default: return r;
		}
	}

	void Apply(float e)
	{
		Vector3 v = from + (to - from) * e;
		Transform t = target.transform;
		switch (kind)
		{
			case Kind.MoveLocal: t.localPosition = v; break;
			case Kind.MoveLocalX: t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z); break;
			case Kind.MoveLocalY: t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z); break;
			case Kind.Scale: t.localScale = v; break;
			case Kind.ScaleY: t.localScale = new Vector3(t.localScale.x, v.y, t.localScale.z); break;
			case Kind.Value: onUpdate(v.x); break;
		}
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween driver;
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	float lastRealtime;

	// The running driver, made again when its object was destroyed (a reset of the scene): its tweens went with it.
	static LeanTween Driver()
	{
		if (driver == null)
		{
			tweens.Clear();
			var holder = new GameObject("~LeanTween");
			holder.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(holder);
			driver = holder.AddComponent<LeanTween>();
			driver.lastRealtime = Time.realtimeSinceStartup;
		}
		return driver;
	}

	static LTDescr Push(GameObject go, LTDescr.Kind kind, Vector3 to, float time)
	{
		Driver();
		var d = new LTDescr { target = go, kind = kind, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float real = now > lastRealtime ? now - lastRealtime : 0f;
		lastRealtime = now;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.target == null) { tweens.Remove(d); continue; }
			if (!d.Step(d.useEstimatedTime ? real : Time.deltaTime)) continue;
			tweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocal, to, time); }
	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(0f, to, 0f), time); }
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Push(gameObject, LTDescr.Kind.Scale, to, time); }
	public static LTDescr scaleY(GameObject gameObject, float to, float time) { return Push(gameObject, LTDescr.Kind.ScaleY, new Vector3(0f, to, 0f), time); }

	// Calls callOnUpdate with the value going from `from` to `to` over time.
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Push(gameObject, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time);
		d.from = new Vector3(from, 0f, 0f);
		d.onUpdate = callOnUpdate;
		return d;
	}

	public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(Driver().gameObject, delayTime, callback); }
	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Push(gameObject, LTDescr.Kind.Callback, Vector3.zero, delayTime).setOnComplete(callback);
	}

	// Stops every tween and delayed call of gameObject (their onComplete is not called).
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => ReferenceEquals(d.target, gameObject));
	}
}
