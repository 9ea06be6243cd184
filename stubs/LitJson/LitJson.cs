// Stand-in for the LitJson namespace, which the game imports but takes nothing from.
namespace LitJson
{
	// Gives the namespace a type so that it exists.
	internal static class LitJsonNamespace { }
}
