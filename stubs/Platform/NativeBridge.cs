// Stand-in for the native side of the platform plugins and of the network services (what their native code
// or server answers): the answer reaches the game on a later frame, by message, as UnitySendMessage and
// PUN's SendMonoMessage deliver it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class NativeBridge : MonoBehaviour
{
	static NativeBridge runner;

	// Runs the answer on a later frame (a coroutine of a hidden object that survives scene loads).
	internal static void Later(Action answer)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("NativeBridge");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			runner = go.AddComponent<NativeBridge>();
		}
		runner.StartCoroutine(NextFrame(answer));
	}

	static IEnumerator NextFrame(Action answer)
	{
		yield return null;
		answer();
	}

	// UnitySendMessage from native code to the game's bridge object: the GameObject holding src's NativeHandler.
	internal static void SendToNativeHandler(string method, string value)
	{
		foreach (MonoBehaviour script in FindObjectsOfType(typeof(MonoBehaviour)))
			if (script.GetType().Name == "NativeHandler") Send(script.gameObject, method, value);
	}

	// A message to every GameObject that holds a script, as Unity's network messages and PUN's callbacks go.
	internal static void SendToAll(string method, object value)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (MonoBehaviour script in FindObjectsOfType(typeof(MonoBehaviour)))
			if (!targets.Contains(script.gameObject)) targets.Add(script.gameObject);
		foreach (GameObject go in targets) Send(go, method, value);
	}

	static void Send(GameObject go, string method, object value)
	{
		if (value == null) go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
