// Stand-in for the studio's AdMob bridge (native code): no ad is ever loaded or shown; calls are logged.
using UnityEngine;

public static class Admob
{
	public static void HideAds(bool hide) { Debug.Log("Admob.HideAds(" + hide + "): no ad"); }
}
