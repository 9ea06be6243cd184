/*
 * Animates a pair of side icons under the Icons child. Each transition method spins the group with
 * RotateIcons and swaps which alpha tween plays forward, while SetSide jumps straight to a side
 * with no spin. The isFlipping flag makes the transitions refuse to start, returning false, while
 * a spin is still running.
 */
using System.Collections;
using UnityEngine;

public class CustomizationFlipWidget : MonoBehaviour
{
	private Transform _tIcons;

	private TweenAlpha alphaLeftRight;

	private TweenAlpha alphaMirror;

	private Quaternion rotationLeftRight;

	private Quaternion rotationMirror;

	private bool isFlipping;

	private float tweenDuration = 0.2f;

	private void Start()
	{
		_tIcons = base.transform.Find("Icons");
		alphaLeftRight = _tIcons.Find("IconLeftRight").GetComponent<TweenAlpha>();
		alphaMirror = _tIcons.Find("IconMirror").GetComponent<TweenAlpha>();
		alphaLeftRight.PlayForward();
		alphaMirror.PlayReverse();
		isFlipping = false;
	}

	public bool LeftToRight()
	{
		if (isFlipping)
		{
			return false;
		}
		// StartCoroutine runs RotateIcons up to its first yield before returning, so isFlipping is
		// already true when this method returns.
		StartCoroutine(RotateIcons(Quaternion.identity, Quaternion.Euler(0f, 180f, 0f), tweenDuration));
		return true;
	}

	public bool RightToMirror()
	{
		if (isFlipping)
		{
			return false;
		}
		StartCoroutine(RotateIcons(Quaternion.Euler(0f, 180f, 0f), Quaternion.Euler(0f, 360f, 0f), tweenDuration));
		alphaLeftRight.PlayReverse();
		alphaMirror.PlayForward();
		return true;
	}

	public bool MirrorToLeft()
	{
		if (isFlipping)
		{
			return false;
		}
		StartCoroutine(RotateIcons(Quaternion.Euler(0f, 180f, 0f), Quaternion.Euler(0f, 360f, 0f), tweenDuration));
		alphaMirror.PlayReverse();
		alphaLeftRight.PlayForward();
		return true;
	}

	private IEnumerator RotateIcons(Quaternion from, Quaternion to, float duration)
	{
		isFlipping = true;
		float t = 0f;
		// With the 0.2 s default, factor is 5, so at t of 0.1 s the lerp is halfway.
		// Quaternion.Lerp clamps values past 1, and the assignment after the loop snaps exactly to
		// the target.
		float factor = 1f / duration;
		while (t < duration)
		{
			t += Time.smoothDeltaTime;
			_tIcons.rotation = Quaternion.Lerp(from, to, t * factor);
			yield return 0;
		}
		_tIcons.rotation = to;
		isFlipping = false;
	}

	public void SetSide(AccessoryCustomizer.SIDE side)
	{
		switch (side)
		{
		case AccessoryCustomizer.SIDE.SIDE_LEFT:
			// 360° about y is the same orientation as identity, the start of LeftToRight.
			_tIcons.rotation = Quaternion.Euler(0f, 360f, 0f);
			alphaLeftRight.PlayForward();
			alphaMirror.PlayReverse();
			break;
		case AccessoryCustomizer.SIDE.SIDE_NONE:
			_tIcons.rotation = Quaternion.Euler(0f, 360f, 0f);
			alphaLeftRight.PlayReverse();
			alphaMirror.PlayForward();
			break;
		case AccessoryCustomizer.SIDE.SIDE_RIGHT:
			_tIcons.rotation = Quaternion.Euler(0f, 180f, 0f);
			alphaMirror.PlayReverse();
			alphaLeftRight.PlayForward();
			break;
		}
	}
}
