// Stand-in for NGUI's value controls: UIProgressBar / UISlider (a value in 0..1) and UIToggle (a checkbox flipped
// by the "OnClick" message). Each runs its onChange delegates when its value changes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>
/// Takes no drag input, unlike NGUI's slider: its value changes only when set in code.
/// </summary>
public class UISlider : UIProgressBar
{
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			EventDelegate.Execute(onChange);
		}
	}

	// its starting state goes to onChange once it starts (CheckboxWidget takes its first call as its set-up)
	void Start()
	{
		EventDelegate.Execute(onChange);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}
