// Test helpers: start the program as the host does, on a fresh scene, fresh statics and a fresh save folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Everything here changes process-wide statics, which is why test parallelisation is switched off
/// for the assembly.
/// </summary>
public static class Play
{
	static Dictionary<FieldInfo, object> _pristine;

	/// <summary>
	/// Arrays and collections are copied shallowly, and their elements stay shared. A test that
	/// fills a static list then changes neither the snapshot nor the next test's copy.
	/// </summary>
	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		return value is ICollection ? Activator.CreateInstance(value.GetType(), value) : value;
	}

	// A fresh start: engine scene, the game's static singletons and events, an empty save folder.
	public static void Reset()
	{
		// A new folder on every Reset, so no save reaches the next test unless the caller puts the
		// old path back.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hoops-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		PhotonNetwork.Disconnect();
		PhotonNetwork.sentRPCs.Clear();
		Network.Disconnect();
		Engine.Reset();
		// every static of the game back to the value it had before any test ran
		if (_pristine == null)
		{
			_pristine = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameEngine).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
			{
				// Runs the static constructor so the snapshot holds initialised values, not the
				// defaults a first access would replace.
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Constants and readonly fields are left out of the snapshot and never
					// restored.
					if (!f.IsLiteral && !f.IsInitOnly)
					{
						_pristine[f] = Copy(f.GetValue(null));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in _pristine)
		{
			field.Key.SetValue(null, Copy(field.Value));
		}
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

	// what the game logs while the action runs (the stand-ins log each platform call)
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			// Restored in finally, so a throwing action still leaves the console as it was.
			Console.SetOut(console);
		}
		return log.ToString();
	}
}
