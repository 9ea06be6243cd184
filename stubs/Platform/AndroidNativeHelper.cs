// Stand-in for the studio's Android JNI bridge: calls are logged, no Java code runs.
using UnityEngine;

public static class AndroidNativeHelper
{
	public static void AndroidCall(string method, string[] args)
	{
		Debug.Log("AndroidNativeHelper.AndroidCall(" + method + ", [" + string.Join(", ", args) + "])");
	}
}
