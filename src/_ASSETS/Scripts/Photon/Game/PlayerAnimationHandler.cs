// PlayerAnimationHandler

using UnityEngine;

// Class Definition
public class PlayerAnimationHandler : MonoBehaviour 
{
    // Message passing
    void LaunchBall()
	{
		// Relays the call by SendMessage to every component on this GameObject;
		// DontRequireReceiver lets none handle it.
		SendMessage("LaunchBallEvent", SendMessageOptions.DontRequireReceiver);
	}

	void ShowPhysicsBall()
	{
		SendMessage("ShowPhysicsBallEvent", SendMessageOptions.DontRequireReceiver);
	}
}
