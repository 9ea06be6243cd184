// Stand-in for the studio's native utilities bridge (dialogs, rating, device size): dialogs and requests are
// logged (nobody answers them, so no reward comes back); the screen size comes from Screen.
using UnityEngine;

public static class NativeUtilities
{
	public static void ShowAlertDialog(string title, string message) { Debug.Log("NativeUtilities.ShowAlertDialog: " + title + ": " + message); }

	public static void ShowExitGameDialog(string title, string message, string callback)
	{
		Debug.Log("NativeUtilities.ShowExitGameDialog: " + title + ": " + message + " (confirm -> " + callback + ")");
	}

	public static void ShowActivityIndicator(string title, string message) { Debug.Log("NativeUtilities.ShowActivityIndicator: " + title + " " + message); }
	public static void HideActivityIndicator() { Debug.Log("NativeUtilities.HideActivityIndicator()"); }

	public static void RateGame(bool b) { Debug.Log("NativeUtilities.RateGame(" + b + "): no rating, no reward"); }
	public static void GooglePlusOne() { Debug.Log("NativeUtilities.GooglePlusOne(): no +1, no reward"); }

	public static int GetWidthPixels() { return Screen.width; }
	public static int GetHeightPixels() { return Screen.height; }
}
