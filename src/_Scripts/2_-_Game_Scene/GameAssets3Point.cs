/*
 * Runs the shared GameAssets initialisation when Unity wakes this component.
 */
using UnityEngine;

public class GameAssets3Point : GameAssets
{
    void Awake()
    {
        Init();
    }
}
