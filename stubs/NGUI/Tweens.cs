// Stand-in for NGUI's tweens: UITweener (a factor 0..1 that runs forward or back over `duration` seconds, in real
// time when ignoreTimeScale, one step per Update), TweenAlpha (alpha of the object's widget or panel) and
// TweenWidth (a widget's width).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;

	bool mStarted;
	float mStartTime;
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;
	float mLastRealtime = -1f;

	// How much the factor moves per second, its sign the direction.
	public float amountPerDelta
	{
		get
		{
			if (duration == 0f) return 1000f;
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	float RealDelta()
	{
		float now = Time.realtimeSinceStartup;
		float d = mLastRealtime >= 0f && now > mLastRealtime ? now - mLastRealtime : 0f;
		mLastRealtime = now;
		return d;
	}

	void OnEnable() { mLastRealtime = Time.realtimeSinceStartup; }

	void Start() { Update(); }

	void Update()
	{
		float delta = ignoreTimeScale ? RealDelta() : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;
		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// A tween of no duration is at its end at once.
	protected void EndIfInstant()
	{
		if (duration <= 0f)
		{
			Sample(1f, true);
			enabled = false;
		}
	}

	// The T tweener on go (added if missing), set to run once over duration from the start.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.AddMissingComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.mLastRealtime = Time.realtimeSinceStartup;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	float mAlpha = 1f;

	// The alpha of the widget or panel on this object (or below it); kept here when there is none.
	public float value
	{
		get { Cache(); return mRect != null ? mRect.alpha : mAlpha; }
		set { Cache(); if (mRect != null) mRect.alpha = value; else mAlpha = value; }
	}

	void Cache()
	{
		if (mRect == null) mRect = GetComponent<UIRect>();
		if (mRect == null) mRect = GetComponentInChildren<UIRect>();
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndIfInstant();
		return comp;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	public UIWidget cachedWidget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }
	public int value { get { return cachedWidget.width; } set { cachedWidget.width = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.mWidget = widget;
		comp.from = widget.width;
		comp.to = width;
		comp.EndIfInstant();
		return comp;
	}
}
