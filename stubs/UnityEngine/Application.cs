// Stand-in for UnityEngine.Application: platform and paths (settable by the host or a test), additive scene loads
// through Engine.RegisterScene, and a licence check that never passes.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "Hoops");

		public static bool genuine { get { return false; } }
		public static bool genuineCheckAvailable { get { return true; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
			set { _persistentDataPath = value; }
		}
		// Set by Quit; the host ends its loop when it sees it.
		public static bool quitRequested { get; internal set; }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.LoadSceneAsync(levelName); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitRequested = true;
		}
	}
}
