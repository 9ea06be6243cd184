// Stand-in for the studio's Facebook bridge (native Facebook SDK). No session is ever open and no friend has
// the game: GetNumFriendsInstalled answers "0" through NativeHandler.FacebookSetNumFriendsInstalled on a later
// frame. Every other call is logged and goes nowhere.
using UnityEngine;

public static class Facebook
{
	public static bool IsSessionOpen() { return false; }

	public static void ShowWindow() { Debug.Log("Facebook.ShowWindow(): no session"); }

	public static void PostToWall(string title, string message, string link, string pictureUrl)
	{
		Debug.Log("Facebook.PostToWall(" + title + ", " + message + ", " + link + ", " + pictureUrl + "): not posted, no session");
	}

	public static void AppInvite(string appLinkUrl) { Debug.Log("Facebook.AppInvite(" + appLinkUrl + "): no session"); }

	public static void SubmitScore(int score) { Debug.Log("Facebook.SubmitScore(" + score + "): no session"); }

	public static void ReportAchievement(string achievementId) { Debug.Log("Facebook.ReportAchievement(" + achievementId + "): no session"); }

	public static void VisitFanpage(string appUrl, string webUrl) { Debug.Log("Facebook.VisitFanpage(" + appUrl + ", " + webUrl + ")"); }

	public static void GetNumFriendsInstalled()
	{
		Debug.Log("Facebook.GetNumFriendsInstalled(): 0 friends");
		NativeBridge.Later(() => NativeBridge.SendToNativeHandler("FacebookSetNumFriendsInstalled", "0"));
	}
}
