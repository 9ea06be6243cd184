/*
 * Runs callbacks after a delay by starting coroutines on a single component that is created on
 * first use and survives scene loads. Static code that has no MonoBehaviour of its own can
 * schedule work through it.
 */
using System;
using System.Collections;
using UnityEngine;

public class BehaviourUtilities : MonoBehaviour
{
	static BehaviourUtilities _instance = null;
	public static BehaviourUtilities instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject obj = new GameObject("~BehaviourUtilities");
				_instance = obj.AddComponent<BehaviourUtilities>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void OnApplicationQuit()
	{
		Destroy(gameObject);
	}

	public static void BehaviourDelayedCall(float delay, Action callback)
	{
		instance.DelayedCall(delay, callback);
	}

	public void DelayedCall(float delay, Action callback)
	{
		StartCoroutine(DelayedCallHelper(delay, callback));
	}

	IEnumerator DelayedCallHelper(float delay, Action callback)
	{
		yield return new WaitForSeconds(delay);
		// A null callback only waits the delay and then does nothing.
		if(callback != null) callback();
	}

}
