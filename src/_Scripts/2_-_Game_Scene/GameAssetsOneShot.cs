/*
 * Runs the shared GameAssets initialisation when Unity wakes this component.
 */
using UnityEngine;

public class GameAssetsOneShot : GameAssets
{
    public void Awake()
    {
        Init();
    }
}
