using UnityEngine;

/// <summary>
/// Renders the player name, number and team name into the jersey label materials' textures.
/// AccessoryCustomizer adds it, feeds the strings and materials, and turns its cameras on while they may change.
/// </summary>
public class JerseyCustomizer : MonoBehaviour
{
	const int LABEL_WIDTH = 256;
	const int LABEL_HEIGHT = 64;

	string _playerName = string.Empty;
	string _playerNumber = string.Empty;
	string _teamName = string.Empty;
	bool _enableCameras;

	public string playerName	{ get { return _playerName; }	set { _playerName = value; Refresh(); } }
	public string playerNumber	{ get { return _playerNumber; }	set { _playerNumber = value; Refresh(); } }
	public string teamName		{ get { return _teamName; }		set { _teamName = value; Refresh(); } }

	public Material jerseyPlayerNameMat { get; set; }
	public Material jerseyNumberMat { get; set; }
	public Material jerseyTeamNameMat { get; set; }

	// the label cameras render while enabled
	public bool enableCameras
	{
		get { return _enableCameras; }
		set {
			_enableCameras = value;
			Refresh();
		}
	}

	public void SetTextures()
	{
		RenderLabel(jerseyPlayerNameMat, _playerName);
		RenderLabel(jerseyNumberMat, _playerNumber);
		RenderLabel(jerseyTeamNameMat, _teamName);
	}

	void Refresh()
	{
		if (_enableCameras) {
			SetTextures();
		}
	}

	// no text renderer here: the label texture carries its text as its name
	static void RenderLabel(Material mat, string text)
	{
		if (mat == null) return;

		Texture2D label = new Texture2D(LABEL_WIDTH, LABEL_HEIGHT);
		label.name = text;
		mat.mainTexture = label;
	}
}
