/*
 * Runs the shared GameAssets initialisation when Unity wakes this component.
 */
using UnityEngine;

public class GameAssets3Baskets : GameAssets
{
	void Awake()
    {
        Init();
	}
}
