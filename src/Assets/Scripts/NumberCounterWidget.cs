/*
 * Counts a label up from a start number to an end number in a coroutine. The shorter StartCounter
 * overloads fill in the serialized times and fast flag, and all of them end in the full overload,
 * which does nothing without a target label. FastTally switches a running count to the fast rate.
 */
using System.Collections;
using UnityEngine;

public class NumberCounterWidget : HoopsUI
{
	public delegate void CounterFinishedDelegate();

	[SerializeField]
	private UILabel _targetLabel;

	[SerializeField]
	private bool _isFastTally;

	private bool _currentIsFastTally;

	[SerializeField]
	private float _timeToTargetFast = 1f;

	[SerializeField]
	private float _timeToTargetNormal = 2f;

	private GameObject _gameObject;

	public int counterNumber
	{
		set
		{
			if (_targetLabel != null)
			{
				// Alignment 0 adds no padding, and N0 gives a grouped integer such as 12,345.
				_targetLabel.text = $"{value,0:N0}";
			}
		}
	}

	private void Start()
	{
		_gameObject = base.gameObject;
	}

	public void StartCounter(int startNumber, int endNumber, CounterFinishedDelegate onFinishedCallback)
	{
		StartCounter(startNumber, endNumber, _timeToTargetFast, _timeToTargetNormal, onFinishedCallback);
	}

	public void StartCounter(int startNumber, int endNumber, bool isFastTally, CounterFinishedDelegate onFinishedCallback)
	{
		StartCounter(startNumber, endNumber, _timeToTargetFast, _timeToTargetNormal, isFastTally, onFinishedCallback);
	}

	public void StartCounter(int startNumber, int endNumber, float timeToTargetFast, float timeToTargetNormal, CounterFinishedDelegate onFinishedCallback)
	{
		StartCounter(startNumber, endNumber, timeToTargetFast, timeToTargetNormal, _isFastTally, onFinishedCallback);
	}

	public void StartCounter(int startNumber, int endNumber, float timeToTargetFast, float timeToTargetNormal, bool isFastTally, CounterFinishedDelegate onFinishedCallback)
	{
		if (!(_targetLabel == null))
		{
			StartCoroutine(StartCounterHelper(startNumber, endNumber, timeToTargetFast, timeToTargetNormal, isFastTally, onFinishedCallback));
		}
	}

	public void FastTally()
	{
		_currentIsFastTally = true;
	}

	private IEnumerator StartCounterHelper(int startCounter, int endCounter, float timeToTargetFast, float timeToTargetNormal, bool isFastTally, CounterFinishedDelegate onFinishedCallback)
	{
		_currentIsFastTally = isFastTally;
		float currentCounter = (float)startCounter;
		float previousTime = Time.realtimeSinceStartup;
		// If start is already at or above end, the loop is skipped, and the end value and the
		// callback run before StartCounter returns.
		while (currentCounter < (float)endCounter)
		{
			// Read each frame so that FastTally can shorten a count already under way.
			float timeToTarget = (!_currentIsFastTally) ? timeToTargetNormal : timeToTargetFast;
			float currentTime = Time.realtimeSinceStartup;
			// The step is scaled by endCounter, so counting from 0 takes timeToTarget seconds
			// whatever the end is: an end of 1000 over 2 s with a 0.016 s frame adds 8. Real time
			// is not affected by Time.timeScale.
			currentCounter += (currentTime - previousTime) * (float)endCounter / timeToTarget;
			_targetLabel.text = $"{Mathf.RoundToInt(currentCounter),0:N0}";
			yield return null;
			previousTime = currentTime;
		}
		_targetLabel.text = $"{endCounter,0:N0}";
		if (onFinishedCallback != null)
		{
			onFinishedCallback();
		}
	}

	public void Hide()
	{
		Hide(_gameObject);
	}

	public void Show()
	{
		Show(_gameObject);
	}
}
