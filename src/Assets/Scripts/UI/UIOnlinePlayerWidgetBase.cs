using UnityEngine;

/// <summary>
/// Base of the online player cards: the player's name, record and picture on the "Name", "Record"
/// and "WinStreak" labels and the "Picture" quad under the widget.
/// </summary>
public class UIOnlinePlayerWidgetBase : MonoBehaviour
{
	public const string UNKOWN_PLAYER_STRING = "UNKNOWN PLAYER";

	// looked up when used: the card may be set up before its panel is ever active
	protected UILabel Label(string path)
	{
		return transform.Find(path).GetComponent<UILabel>();
	}

	protected Texture picture
	{
		get { return transform.Find("Picture").renderer.material.mainTexture; }
		set { transform.Find("Picture").renderer.material.mainTexture = value; }
	}

	public void SetPlayerData(OnlinePlayerData data)
	{
		Label("Name").text = data.playerName;
		Label("Record").text = string.Format("{0}-{1}-{2}", data.wins, data.losses, data.ties);
		Label("WinStreak").text = data.winStreak.ToString();
		picture = data.playerCapture;
	}
}
