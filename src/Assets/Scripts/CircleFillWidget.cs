/*
 * Drives a circular meter by sliding the _FillTex texture offset on its own material instance.
 * FillMeterOverTime records a start and a target, cancels any running fill and starts a coroutine
 * that interpolates _fillCurrent each frame and then calls the callback. Reset and ResetFill
 * return the offset to zero.
 */
using System;
using System.Collections;
using UnityEngine;

public class CircleFillWidget : MonoBehaviour
{
	protected const string MAT_COLOR = "_Color";

	protected const string MAT_GRADIENT = "_GradColor";

	protected const string MAT_LIT = "_FillColor";

	protected const string MAT_TEX = "_FillTex";

	[SerializeField]
	private Color _fillColor;

	[SerializeField]
	private int _depth;

	protected Transform _transform;

	protected GameObject _gameObject;

	protected Renderer _markerCircle;

	protected Material _markerCircle_Mat;

	private UISprite _ring;

	private float _fillStart;

	protected float _fillCurrent;

	private float _fillTarget;

	private float _fillTime = 0.5f;

	protected virtual void Awake()
	{
		_transform = base.transform;
		_gameObject = base.gameObject;
		_markerCircle = _transform.Find("Circle_Fill/HUD_circle").GetComponent<Renderer>();
		// Reading .material gives this renderer its own material copy, so the color and queue set
		// here do not reach other meters; a _depth of 5 gives render queue 3005.
		_markerCircle_Mat = _markerCircle.material;
		_markerCircle_Mat.SetColor("_FillColor", _fillColor);
		_markerCircle_Mat.renderQueue = 3000 + _depth;
	}

	protected virtual void Start()
	{
		Reset();
	}

	public virtual void Reset()
	{
		ResetFill();
		_fillStart = 0f;
		_fillTarget = 0f;
		_fillTime = 0f;
	}

	public virtual void OnDestroy()
	{
		_markerCircle_Mat = null;
		_markerCircle = null;
		_gameObject = null;
	}

	public void ResetFill()
	{
		_fillCurrent = 0f;
		if (_markerCircle_Mat.HasProperty("_FillTex"))
		{
			_markerCircle_Mat.SetTextureOffset("_FillTex", new Vector2(0f, -_fillCurrent));
		}
	}

	public virtual void Show(bool show)
	{
		_gameObject.SetActive(show);
	}

	public void FillMeterOverTime(float normalizedEndFill, float fillTime, Action fillCompleteCallback)
	{
		// _fillCurrent is stored halved, so doubling it turns the current offset back into a
		// normalized start, e.g. 0.25 becomes 0.5.
		FillMeterOverTime(_fillCurrent * 2f, normalizedEndFill, fillTime, fillCompleteCallback);
	}

	public void FillMeterOverTime(float normalizedStartFill, float normalizedEndFill, float fillTime, Action fillCompleteCallback)
	{
		// Normalized fills are halved into offsets: an end fill of 1 gives a target of 0.5 and a
		// final texture offset of (0, -0.5).
		_fillStart = normalizedStartFill * 0.5f;
		_fillTarget = normalizedEndFill * 0.5f;
		_fillTime = fillTime;
		// Stopping all coroutines cancels an earlier fill, and that fill's callback then never
		// runs.
		base.StopAllCoroutines();
		base.StartCoroutine(FillMeterOverTimeHelper(fillCompleteCallback));
	}

	protected IEnumerator FillMeterOverTimeHelper(Action callback)
	{
		Action onFillComplete = callback;
		float startTime = Time.time;
		float endTime = startTime + _fillTime;
		float t = 0f;
		while (t < 1f)
		{
			t = MathS.InverseLerp(startTime, endTime, Time.time);
			_fillCurrent = MathS.Lerp(_fillStart, _fillTarget, t);
			if (_markerCircle_Mat.HasProperty("_FillTex"))
			{
				_markerCircle_Mat.SetTextureOffset("_FillTex", new Vector2(0f, -_fillCurrent));
			}
			yield return null;
		}
		if (onFillComplete != null)
		{
			onFillComplete();
		}
	}
}
