/*
 * Shows text lines gathered during a frame on a UILabel in debug builds. Static AddText calls
 * append to a buffer on the last instance that ran Awake. Update and LateUpdate copy the buffer to
 * the label, and LateUpdate then clears it, so lines must be added again each frame to stay
 * visible.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DebugPrint : MonoBehaviour
{
	private static DebugPrint _instance = null;

	private static DebugPrint instance
	{
		get
		{
			return _instance;
		}
	}

	private UILabel _label = null;

	private string _text = string.Empty;


	public static void AddText(string text)
	{
		// The instance is null until some DebugPrint has run Awake.
		instance.AddTextLine(text);
	}

	public static void AddText(string text, bool writeToConsole)
	{
		instance.AddTextLine(text);

		if (writeToConsole)
		{
			Debug.Log(text);
		}
	}


	public void Awake()
	{
		_instance = this;

		_label = GetComponent<UILabel>();

		if (!Debug.isDebugBuild)
		{
			gameObject.SetActive(false);
		}
	}

	public void LateUpdate()
	{
		if (_label != null)
		{
			_label.text = _text;
		}

		_text = string.Empty;
	}

	public void Update()
	{
		if (_label != null)
		{
			_label.text = _text;
		}
	}

	private void AddTextLine(string text)
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}

		if(_text.Length > 0)
		{
			_text += "\n" + text;
		}
		else
		{
			_text += text;
		}
	}
}
