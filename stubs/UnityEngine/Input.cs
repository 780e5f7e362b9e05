// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: input state set by the host (EngineHost.SetMouse/PressKey); no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3 }

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool s_mouse, s_mouseWas, s_mouseDown, s_mouseUp;

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(string name) { return up.Contains(Parse(name)); }
		/// <summary>
		/// An unknown key name becomes KeyCode.None here, so the Get calls return false, where
		/// Unity throws an ArgumentException.
		/// </summary>
		static KeyCode Parse(string name) { return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None; }

		/// <summary>
		/// Only button 0 is tracked here; buttons 1 and 2, which Unity reports, always read false.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }

		internal static void SetMouse(Vector3 position, bool isPressed) { mousePosition = position; s_mouse = isPressed; }
		internal static void PressKey(KeyCode key) { pressed.Add(key); }

		// A pressed key is down for one frame and up the next.
		internal static void BeginFrame()
		{
			up.Clear(); up.UnionWith(down);
			down.Clear(); down.UnionWith(pressed);
			pressed.Clear();
			s_mouseDown = s_mouse && !s_mouseWas;
			s_mouseUp = !s_mouse && s_mouseWas;
			s_mouseWas = s_mouse;
		}

		internal static void Reset()
		{
			pressed.Clear(); down.Clear(); up.Clear();
			s_mouse = s_mouseWas = s_mouseDown = s_mouseUp = false;
			mousePosition = Vector3.zero;
		}
	}
}
