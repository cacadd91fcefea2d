// Stand-in for UnityEngine.Input and UnityEngine.Event (Unity engine): keys, named buttons, axes and the
// mouse as the host program sets them; "down" and "up" states hold for exactly one frame, and clicks and
// typed keys reach OnGUI as MouseDown/MouseUp/KeyDown events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] mouse = new bool[3], mouseDown = new bool[3];
		static readonly List<Event> events = new List<Event>();
		static readonly List<KeyCode> releaseNext = new List<KeyCode>();
		static readonly List<string> releaseButtonsNext = new List<string>();
		static int releaseMouseNext = -1;
		static Vector3 _mousePosition;

		internal static void Reset()
		{
			keys.Clear(); keysDown.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); axes.Clear();
			events.Clear(); releaseNext.Clear(); releaseButtonsNext.Clear(); releaseMouseNext = -1;
			for (int i = 0; i < 3; i++) mouse[i] = mouseDown[i] = false;
			_mousePosition = Vector3.zero;
		}
		internal static List<Event> TakeEvents()
		{
			List<Event> list = new List<Event>(events);
			events.Clear();
			return list;
		}
		internal static void EndFrame()
		{
			keysDown.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
			for (int i = 0; i < 3; i++) mouseDown[i] = false;
			foreach (KeyCode k in releaseNext) { keys.Remove(k); events.Add(new Event(EventType.KeyUp) { keyCode = k }); }
			releaseNext.Clear();
			foreach (string b in releaseButtonsNext) buttonsUp.Add(b);
			releaseButtonsNext.Clear();
			if (releaseMouseNext >= 0)
			{
				int b = releaseMouseNext;
				releaseMouseNext = -1;
				mouse[b] = false;
				events.Add(new Event(EventType.MouseUp) { button = b, mousePosition = GUIMouse() });
			}
		}
		static Vector2 GUIMouse() { return new Vector2(_mousePosition.x, Screen.height - _mousePosition.y); }

		// ------------------------------------------------ what the host sets
		/// <summary>The host moves the mouse, in GUI coordinates (origin top-left).</summary>
		public static void HostMoveMouse(float x, float y) { _mousePosition = new Vector3(x, Screen.height - y, 0f); }
		/// <summary>The host clicks: the button goes down this frame and comes up the next.</summary>
		public static void HostClick(float x, float y, int button = 0)
		{
			HostMoveMouse(x, y);
			mouse[button] = true; mouseDown[button] = true;
			events.Add(new Event(EventType.MouseDown) { button = button, mousePosition = GUIMouse() });
			releaseMouseNext = button;
		}
		/// <summary>The host presses and releases a key (down this frame, up the next).</summary>
		public static void HostKey(KeyCode key, char character = '\0')
		{
			keys.Add(key); keysDown.Add(key);
			events.Add(new Event(EventType.KeyDown) { keyCode = key, character = character });
			releaseNext.Add(key);
		}
		/// <summary>The host types text: one KeyDown event per character.</summary>
		public static void HostType(string text)
		{
			foreach (char ch in text)
				events.Add(new Event(EventType.KeyDown) { keyCode = KeyCode.None, character = ch });
		}
		/// <summary>The host presses a named button for one frame.</summary>
		public static void HostButton(string name) { buttonsDown.Add(name); releaseButtonsNext.Add(name); }
		/// <summary>The host holds an axis at a value until it sets another.</summary>
		public static void HostAxis(string name, float value) { axes[name] = Mathf.Clamp(value, -1f, 1f); }

		// ------------------------------------------------ what the game reads
		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
		public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || buttonsDown.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2]; } }
		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name)
		{
			float v;
			axes.TryGetValue(name, out v);
			// The input manager's default keys for the two movement axes.
			if (name == "Horizontal") v += (keys.Contains(KeyCode.RightArrow) ? 1f : 0f) - (keys.Contains(KeyCode.LeftArrow) ? 1f : 0f);
			if (name == "Vertical") v += (keys.Contains(KeyCode.UpArrow) ? 1f : 0f) - (keys.Contains(KeyCode.DownArrow) ? 1f : 0f);
			return Mathf.Clamp(v, -1f, 1f);
		}
	}

	public sealed class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
		public KeyCode keyCode;
		public char character;
		public int button;
		public Event() { }
		public Event(EventType type) { this.type = type; mousePosition = current != null ? current.mousePosition : new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }
		public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
	}

	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
		mouseDown = 0, mouseUp = 1, mouseMove = 2, mouseDrag = 3, keyDown = 4, keyUp = 5, scrollWheel = 6, repaint = 7, layout = 8, ignore = 11, used = 12
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324
	}
}
