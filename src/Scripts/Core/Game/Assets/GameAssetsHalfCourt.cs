/*
 * Runs the shared GameAssets setup in Awake, when the object loads.
 */
using UnityEngine;

public class GameAssetsHalfCourt : GameAssets
{
    public void                          Awake()
    {
        Init();
    }
}
