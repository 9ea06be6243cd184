// Stand-in for the studio's Twitter bridge (native code): calls are logged; nothing is sent and no follow reward comes back.
using UnityEngine;

public static class Twitter
{
	public static void SendTwitter(string message, string link, string pictureUrl)
	{
		Debug.Log("Twitter.SendTwitter(" + message + ", " + link + ", " + pictureUrl + "): not sent");
	}

	public static void FollowTwitter() { Debug.Log("Twitter.FollowTwitter(): not followed"); }
}
