// Stand-in for UnityEngine's plain values and small services: enums, attributes, Touch, Resolution, LayerMask,
// Screen, SystemInfo, QualitySettings, Debug, GUILayout, TouchScreenKeyboard, StaticBatchingUtility.
// Screen size is set by the host; Debug prints to standard output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
		MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11 }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum LightShadows { None, Hard, Soft }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		public int value;

		// The project's own layers (UI3D, UIPlayer...) live in its settings, which are not here: each new name
		// gets the next free user layer (8..31) and keeps it for the run.
		public static int NameToLayer(string layerName)
		{
			lock (layers)
			{
				if (layers.TryGetValue(layerName, out int l)) return l;
				// With the five built-in names, the first new name gets 8 + 5 - 5 = 8, the 24th
				// gets 31 and the 25th gets -1, the value Unity returns for any undefined name.
				int next = 8 + layers.Count - 5;
				if (next > 31) return -1;
				layers[layerName] = next;
				return next;
			}
		}

		public static string LayerToName(int layer)
		{
			lock (layers) foreach (var kv in layers) if (kv.Value == layer) return kv.Key;
			return "";
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Screen
	{
		static int _width = 1024, _height = 768;

		public static int width { get { return _width; } set { _width = value; } }
		public static int height { get { return _height; } set { _height = value; } }
		public static float dpi { get; set; } = 96f;
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution { get { return new Resolution { width = _width, height = _height, refreshRate = 60 }; } }

		/// <summary>
		/// preferredRefreshRate is ignored, and currentResolution then reports the size set here at
		/// 60 Hz, while Unity reports the desktop's display mode in a window.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			_width = width;
			_height = height;
			fullScreen = fullscreen;
		}
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
	}

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// <summary>
		/// Every feature check answers true whatever is asked, while Unity asks the graphics
		/// device.
		/// </summary>
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public static class QualitySettings
	{
		public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; } = 4;
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here, while in Unity it is false in a non-development player.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		/// <summary>
		/// Warnings and errors print exactly like plain logs, with no level mark, and any context
		/// object is ignored.
		/// </summary>
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
		public static void LogError(object message, Object context) { Console.WriteLine(message); }
		public static void LogException(Exception exception) { Console.WriteLine(exception); }
	}

	public sealed class GUILayoutOption { }

	// Immediate-mode GUI draws nothing here; the labels of the last frame's OnGUI calls are kept (Engine.GuiLabels).
	public sealed class GUILayout
	{
		internal static readonly List<string> labels = new List<string>();
		public static void Label(string text, params GUILayoutOption[] options) { labels.Add(text); }
	}

	// The on-screen keyboard: the host types into `current` and sets done or wasCanceled.
	public sealed class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current { get; private set; }

		public string text { get; set; }
		public TouchScreenKeyboardType type { get; private set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			current = new TouchScreenKeyboard { text = text ?? "", type = keyboardType, active = true };
			return current;
		}
	}

	// Static batching only merges meshes for drawing: nothing to do without rendering.
	public sealed class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
