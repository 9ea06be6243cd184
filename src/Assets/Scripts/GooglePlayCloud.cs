using UnityEngine;

/// <summary>
/// Handles interfacing with Google Game Services (AKA google+ cloud).
/// </summary>
public class GooglePlayCloud
{
	/// <summary>
	/// Save state to Google+ API.
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	public static void SaveState(string data)
	{
        // Data is sent only on Android with a signed-in player. On other platforms, or when signed
        // out, it is dropped without notice.
        if (Application.platform == RuntimePlatform.Android && GooglePlay.IsSignedIn())
		{
			// send save request to plugin
			AndroidNativeHelper.AndroidCall("_GooglePlaySaveGame", new string[] { data });
		}
	}
}
