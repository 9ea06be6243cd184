// Stand-in for Amplify Color: the AmplifyColorEffect camera effect (switched on and off, its colour-grading
// lookup texture swapped; nothing is graded here) and the Amplify namespace, which the game imports but takes nothing from.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
	public Texture LutTexture;
}

namespace Amplify
{
	// Gives the namespace a type so that it exists.
	internal static class AmplifyNamespace { }
}
