// The host's command loop: starts the game (Boot), runs the frame loop and reads one command a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string Help = "commands: frames N | seconds S | click PATH | send PATH METHOD [ARG] | swipe X1 Y1 X2 Y2 | key KEYCODE | screen | objects [PATH] | quit";

	public static int Main(string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("HOOPS_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hoops");
		Directory.CreateDirectory(Application.persistentDataPath);
		Engine.Reset();
		Boot.Start();
		Engine.RunSeconds(3f);
		Console.WriteLine(Help);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
			{
				continue;
			}
			try
			{
				if (!Run(w))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		PlayerPrefs.Save();
		return 0;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(string[] w)
	{
		switch (w[0])
		{
			case "frames": Engine.RunFrames(int.Parse(w[1])); break;
			case "seconds": Engine.RunSeconds(F(w[1])); break;
			case "click": Find(w[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); Engine.RunFrames(2); break;
			case "send":
				Find(w[1]).SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null, SendMessageOptions.DontRequireReceiver);
				Engine.RunFrames(2);
				break;
			case "swipe":
				Vector3 from = new Vector3(F(w[1]), F(w[2]), 0f), to = new Vector3(F(w[3]), F(w[4]), 0f);
				Input.SetMouse(from, true);
				Engine.Frame();
				for (int i = 1; i <= 4; i++)
				{
					Input.SetMouse(Vector3.Lerp(from, to, i / 4f), true);
					Engine.Frame();
				}
				Input.SetMouse(to, false);
				Engine.RunFrames(2);
				break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.RunFrames(2); break;
			case "screen": Screen(); break;
			case "objects": Objects(w.Length > 1 ? Find(w[1]).transform : null); break;
			case "quit": return false;
			default: Console.WriteLine(Help); break;
		}
		return true;
	}

	static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			throw new ArgumentException("no object " + path);
		}
		return go;
	}

	// The visible labels: what the screen would show.
	static void Screen()
	{
		foreach (UILabel label in Engine.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UILabel>()))
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
			{
				Console.WriteLine("[" + PathOf(label.transform) + "] " + label.text);
			}
		}
	}

	static void Objects(Transform parent)
	{
		foreach (GameObject go in Engine.AllObjects.Where(o => o.transform.parent == parent))
		{
			Console.WriteLine((go.activeInHierarchy ? "  " : "- ") + PathOf(go.transform) + "  " + string.Join(",", go.GetComponents<Component>().Select(c => c.GetType().Name)));
		}
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
