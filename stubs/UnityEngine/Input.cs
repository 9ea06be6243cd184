// Stand-in for UnityEngine.Input: mouse, keys and touches, fed by the host or a test through the setters below.
// Presses (GetKeyDown, GetMouseButtonDown/Up) and touches last for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		static Touch[] currentTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked in this stub, so buttons 1 and 2 always read false, unlike
		/// Unity, which reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

		// host/test side
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void SetMouse(Vector3 position, bool down)
		{
			mousePosition = position;
			if (down && !mouseHeld) mouseDown = true;
			if (!down && mouseHeld) mouseUp = true;
			mouseHeld = down;
		}
		public static void SetTouches(params Touch[] touches) { currentTouches = touches ?? new Touch[0]; }

		internal static void EndFrame()
		{
			keysDown.Clear();
			mouseDown = mouseUp = false;
			currentTouches = new Touch[0];
		}
		internal static void Reset()
		{
			EndFrame();
			mouseHeld = false;
			mousePosition = Vector3.zero;
		}
	}
}
