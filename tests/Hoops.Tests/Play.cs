// Test helpers: start the program as the host does, on a fresh scene, fresh statics and a fresh save folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// A fresh start: engine scene, the game's static singletons and events, an empty save folder.
	public static void Reset()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hoops-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		PhotonNetwork.Disconnect();
		PhotonNetwork.sentRPCs.Clear();
		Network.Disconnect();
		Engine.Reset();
		foreach (Type type in typeof(GameEngine).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.IsLiteral && !f.IsInitOnly && (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
				{
					f.SetValue(null, null);
				}
			}
		}
		UIFE.currentScreen = UIFE.SCREEN.NONE;
		GameEngine.IsOnline = false;
		Time.timeScale = 1f;
	}

	// Starts the program from GameEngine as the host does and runs until the front end is up.
	public static void Start()
	{
		Reset();
		Boot.Start();
		Engine.RunSeconds(3f);
	}

	public static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	public static void Click(string path)
	{
		GameObject.Find(path).SendMessage("OnClick");
		Engine.RunFrames(2);
	}
}
