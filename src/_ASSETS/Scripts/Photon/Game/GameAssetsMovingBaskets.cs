// GameAssetsMovingBaskets

using UnityEngine;

/// <summary>
/// Init runs in Awake, so it happens before any Start on the scene.
/// </summary>
public class GameAssetsMovingBaskets : GameAssets 
{
	// Private Methods --------------------------------------------
	
	private void Awake()
	{
		// Init
		Init();
	}	
}
