// The host's command loop: starts the game (Boot), runs the frame loop and reads one command a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Printed once at start and again for any unknown command word; each entry is one command line
	/// that Run understands.
	/// </summary>
	const string Help = "commands: frames N | seconds S | click PATH | send PATH METHOD [ARG] | slide PATH VALUE | swipe X1 Y1 X2 Y2 | key KEYCODE | type TEXT | screen | objects [PATH] | quit";

	public static int Main(string[] args)
	{
		// Save data goes to HOOPS_DATA when set, otherwise to a ".hoops" folder in the user's
		// profile; the folder is created before the game starts.
		Application.persistentDataPath = Environment.GetEnvironmentVariable("HOOPS_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hoops");
		Directory.CreateDirectory(Application.persistentDataPath);
		// the addresses the game names are served by this machine: HOOPS_WWW_PORT picks the local port
		int port;
		if (int.TryParse(Environment.GetEnvironmentVariable("HOOPS_WWW_PORT"), out port))
		{
			WWW.localPort = port;
		}
		// The engine is reset before Boot builds the boot scene, and three seconds of frames then
		// run before the first command is read.
		Engine.Reset();
		Boot.Start();
		Engine.RunSeconds(3f);
		Console.WriteLine(Help);
		string line;
		// The loop ends when the game asks to quit, when standard input closes (ReadLine returns
		// null) or when Run returns false.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so "frames   10" gives ["frames", "10"]; blank lines and
			// lines starting with # are skipped.
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			// A failing command (bad number, missing object, too few words) prints its message and
			// the loop goes on; only "quit" makes Run return false.
			try
			{
				if (!Run(words))
				{
					break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		// Prefs are saved however the loop ended.
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same in every locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(string[] words)
	{
		switch (words[0])
		{
			// The commands that send input run two frames afterwards so the game has reacted
			// before the next line is read.
			case "frames": Engine.RunFrames(int.Parse(words[1])); break;
			case "seconds": Engine.RunSeconds(F(words[1])); break;
			// The rest of the line is joined back, so a path with spaces works: "click A B/C"
			// finds "A B/C".
			case "click": Find(string.Join(" ", words.Skip(1))).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); Engine.RunFrames(2); break;
			case "send":
				// The argument, when given, is the rest of the line as one string; otherwise null
				// is sent.
				Find(words[1]).SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null, SendMessageOptions.DontRequireReceiver);
				Engine.RunFrames(2);
				break;
			case "slide": Find(words[1]).GetComponent<UISlider>().value = F(words[2]); Engine.RunFrames(2); break;
			case "swipe":
				// Six frames: i=0 Began at from, i=1..4 Moved to 25%, 50%, 75% and 100% of the way
				// (Math.Min holds 4), i=5 Ended at to; the mouse button is down for i<5.
				Vector3 from = new Vector3(F(words[1]), F(words[2]), 0f), to = new Vector3(F(words[3]), F(words[4]), 0f);
				// a finger on the screen (the touches that the game reads on the phone) and the mouse that Unity makes of it
				for (int i = 0; i <= 5; i++)
				{
					Vector3 at = Vector3.Lerp(from, to, Math.Min(i, 4) / 4f);
					Input.SetTouches(new Touch { fingerId = 0, position = at, phase = i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved });
					Input.SetMouse(at, i < 5);
					if (i == 0 || i == 5)
					{
						UICamera.Notify(UICamera.fallThrough, "OnPress", i == 0);	// NGUI: a touch on no widget presses the fall-through object
					}
					Engine.Frame();
				}
				Engine.RunFrames(2);
				break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Engine.RunFrames(2); break;
			case "type":	// the open on-screen keyboard: the text typed, then Done
				// One frame lets the game read the text before Done is set.
				TouchScreenKeyboard.current.text = string.Join(" ", words.Skip(1));
				Engine.Frame();
				TouchScreenKeyboard.current.done = true;
				Engine.RunFrames(2);
				break;
			case "screen": Screen(); break;
			// Without a path the root objects are listed.
			case "objects": Objects(words.Length > 1 ? Find(string.Join(" ", words.Skip(1))).transform : null); break;
			case "quit": return false;
			default: Console.WriteLine(Help); break;
		}
		return true;
	}

	static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		// GameObject.Find gives null when nothing matches; the exception reaches the loop's catch,
		// which prints it.
		if (go == null)
		{
			throw new ArgumentException("no object " + path);
		}
		return go;
	}

	// The front end's screen and open panels, the game state and loading screen, the sounds playing, then the visible labels.
	static void Screen()
	{
		if (UIFE.instance != null)
		{
			Transform anchor = UIFE.instance.transform.Find("2D Foreground/Anchor");
			// The active children of the four panels, leaving out the shared Common,
			// ConfirmPremium and Anchor_ containers.
			var open = new[] { "MasterPanel", "OverlayPanel", "OverlayPanel/ConfirmPremium", "OverlayPanel/Anchor_RemoveAds" }
				.SelectMany(p => anchor.Find(p).Cast<Transform>()).Select(t => t.gameObject)
				.Where(g => g.activeInHierarchy && g.name != "Common" && g.name != "ConfirmPremium" && !g.name.StartsWith("Anchor_"));
			Console.WriteLine("UIFE screen: " + UIFE.currentScreen + "  type: " + LoadManager.instance.myGameTypeDetail + "  destination: " + LoadManager.instance.myEnvironment + "  open: " + string.Join(", ", open.Select(g => g.name)));
		}
		// the options (front end) or pause settings (round) when open: toggles on/off, slider values
		foreach (Transform grid in Engine.AllObjects.Where(o => o.name == "Grid" && o.activeInHierarchy && o.transform.parent.name == "ScrollPanel_Settings").Select(o => o.transform))
		{
			// A child with an OptionsWidget_Toggle prints on or off; any other child prints its
			// Slider's value with two decimals.
			Console.WriteLine("settings: " + string.Join(", ", grid.Cast<Transform>().Select(t => t.name + " " + (t.GetComponents<OptionsWidget_Toggle>().Select(o => o.toggleValue ? "on" : "off").FirstOrDefault()
				?? t.Find("Slider").GetComponent<UISlider>().value.ToString("0.00", CultureInfo.InvariantCulture)))));
		}
		// The loading screen counts as shown while UILoad's panel is enabled.
		bool loading = UILoad.instance.transform.Find("Anchor/Panel").GetComponent<UIPanel>().enabled;
		var sounds = SFXManager.instance.GetComponents<AudioSource>().Where(a => a.isPlaying)
			.Select(a => a.clip.name + (a.loop ? " (loop)" : "") + " vol " + a.volume.ToString("0.00", CultureInfo.InvariantCulture));
		Console.WriteLine("state: " + GameStateManager.instance.gameState + (loading ? " (loading screen)" : "") + "  sound: " + string.Join(", ", sounds));
		foreach (UILabel label in Engine.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<UILabel>()))
		{
			// Disabled labels and empty texts are skipped.
			if (label.enabled && !string.IsNullOrEmpty(label.text))
			{
				Console.WriteLine("[" + PathOf(label.transform) + "] " + label.text);
			}
		}
	}

	static void Objects(Transform parent)
	{
		// Direct children of parent only; an inactive object is marked with "- " and followed by
		// its component type names.
		foreach (GameObject go in Engine.AllObjects.Where(o => o.transform.parent == parent))
		{
			Console.WriteLine((go.activeInHierarchy ? "  " : "- ") + PathOf(go.transform) + "  " + string.Join(",", go.GetComponents<Component>().Select(c => c.GetType().Name)));
		}
	}

	/// <summary>
	/// Recursive, root first: a label under UIFE's anchor gives "UIFE/2D Foreground/Anchor/...".
	/// </summary>
	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
