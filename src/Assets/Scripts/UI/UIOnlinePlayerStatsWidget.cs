using UnityEngine;

/// <summary>
/// Player card on the matchmaking and online loading screens (local player and opponent).
/// </summary>
public class UIOnlinePlayerStatsWidget : UIOnlinePlayerWidgetBase
{
	// the opponent's photo arrives apart from its details
	public Texture playerImage
	{
		get { return picture; }
		set { picture = value; }
	}
}
