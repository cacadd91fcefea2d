// Stand-in for UnityEngine.GUI and ScaleMode (Unity engine): immediate-mode controls. Buttons react to
// the mouse events of the OnGUI pass (under GUI.matrix, scroll views offsetting), a text field takes typed
// characters while it has keyboard focus, and during Repaint every control records what it draws on the
// screen list (Engine.Draw) in screen pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI
	{
		static GUISkin s_Skin;

		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;

		public static Matrix4x4 matrix
		{
			get { return GUIState.matrix; }
			set { GUIState.matrix = value; GUIState.UpdateMouse(); }
		}

		/// <summary>The skin controls use by default; set to null it is the built-in skin again.</summary>
		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = GUIState.DefaultSkin()); }
			set { s_Skin = value ?? GUIState.DefaultSkin(); }
		}

		internal static void ResetStatics()
		{
			s_Skin = null; color = Color.white; enabled = true; depth = 0;
		}

		// ------------------------------------------------ drawing only
		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			GUIState.Record("label", position, content, style);
		}

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			GUIState.ControlID();
			GUIState.Record("box", position, content, style);
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint) return;
			if (image == null)
			{
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			if (scaleMode == ScaleMode.ScaleToFit && image.width > 0 && image.height > 0 && position.height > 0f)
			{
				// The whole image inside the rect, centred, keeping its aspect.
				float imageAspect = (float)image.width / image.height;
				if (imageAspect > position.width / position.height)
				{
					float h = position.width / imageAspect;
					position = new Rect(position.x, position.y + (position.height - h) / 2f, position.width, h);
				}
				else
				{
					float w = position.height * imageAspect;
					position = new Rect(position.x + (position.width - w) / 2f, position.y, w, position.height);
				}
			}
			GUIState.Record("texture", position, new GUIContent(image.name), null);
		}

		// ------------------------------------------------ controls
		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		/// <summary>True on the mouse-up inside the rect that follows a mouse-down inside it.</summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Press(position, content, style, false); }

		public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, new GUIContent(text), skin.button); }
		public static bool RepeatButton(Rect position, GUIContent content) { return RepeatButton(position, content, skin.button); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, new GUIContent(text), style); }
		/// <summary>Also true on each Repaint while the mouse button that went down inside the rect is held there.</summary>
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return Press(position, content, style, true); }

		static bool Press(Rect position, GUIContent content, GUIStyle style, bool repeat)
		{
			int id = GUIState.ControlID();
			Event e = Event.current;
			if (e == null) return false;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && position.Contains(e.mousePosition)) { GUIState.hotControl = id; e.Use(); }
					break;
				case EventType.MouseUp:
					if (GUIState.hotControl == id)
					{
						GUIState.hotControl = 0;
						e.Use();
						return enabled && position.Contains(e.mousePosition);
					}
					break;
				case EventType.Repaint:
					GUIState.Record("button", position, content, style);
					return repeat && enabled && GUIState.hotControl == id && position.Contains(e.mousePosition);
			}
			return false;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, skin.textField); }
		/// <summary>A click inside gives the field keyboard focus; while focused, typed characters are added
		/// at the end and Backspace takes the last one away. Returns the (new) text.</summary>
		public static string TextField(Rect position, string text, GUIStyle style)
		{
			int id = GUIState.ControlID();
			if (text == null) text = "";
			Event e = Event.current;
			if (e == null) return text;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && position.Contains(e.mousePosition))
					{
						GUIState.keyboardControl = id;
						GUIState.hotControl = id;
						e.Use();
					}
					break;
				case EventType.MouseUp:
					if (GUIState.hotControl == id) { GUIState.hotControl = 0; e.Use(); }
					break;
				case EventType.KeyDown:
					if (!enabled || GUIState.keyboardControl != id) break;
					if (e.keyCode == KeyCode.Backspace || e.character == '\b')
					{
						if (text.Length > 0) text = text.Substring(0, text.Length - 1);
						e.Use();
					}
					else if (e.character != '\0' && !char.IsControl(e.character))
					{
						text += e.character;
						e.Use();
					}
					break;
				case EventType.Repaint:
					GUIState.Record("textfield", position, new GUIContent(text), style);
					break;
			}
			return text;
		}

		// ------------------------------------------------ focus
		/// <summary>Names the next control that is made.</summary>
		public static void SetNextControlName(string name) { GUIState.nextName = name; }
		/// <summary>The name of the control with keyboard focus, or "" when it has none.</summary>
		public static string GetNameOfFocusedControl() { return GUIState.NameOf(GUIState.keyboardControl); }
		/// <summary>Gives keyboard focus to the named control (no control: nothing has focus).</summary>

		// ------------------------------------------------ scroll views
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, skin.horizontalScrollbar, skin.verticalScrollbar);
		}
		/// <summary>Clips what follows to position and shows viewRect scrolled by scrollPosition (kept within
		/// the content). No scroll bars are drawn.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height));
			GUIState.PushClip(position, new Vector2(Mathf.Round(-scrollPosition.x - viewRect.x), Mathf.Round(-scrollPosition.y - viewRect.y)));
			return scrollPosition;
		}
		public static void EndScrollView() { GUIState.PopClip(); }
	}

	/// <summary>The GUI's state between and within OnGUI calls; the engine calls Reset and BeginOnGUI.</summary>
	internal static class GUIState
	{
		internal static Matrix4x4 matrix = Matrix4x4.identity;
		internal static int hotControl, keyboardControl;
		internal static string nextName;
		static GUISkin defaultSkin;

		// The event of the current pass over all OnGUI scripts, its type before any control used it,
		// and its mouse position in screen space (GUI y down).
		static Event passEvent;
		static EventType passType;
		static Vector2 rawMouse;
		static int script, nextId;
		static Dictionary<int, string> names = new Dictionary<int, string>(), lastNames = new Dictionary<int, string>();

		struct Clip { public Rect rect; public Vector2 offset; }
		static readonly List<Clip> clips = new List<Clip>();

		internal static void Reset()
		{
			matrix = Matrix4x4.identity;
			hotControl = keyboardControl = 0;
			nextName = null;
			defaultSkin = null;
			passEvent = null;
			script = nextId = 0;
			names = new Dictionary<int, string>();
			lastNames = new Dictionary<int, string>();
			clips.Clear();
			GUI.ResetStatics();
			GUIStyle.Reset();
			GUISkin.Reset();
			GUILayout.Begin();
		}

		/// <summary>Called before each OnGUI call, with Event.current set.</summary>
		internal static void BeginOnGUI()
		{
			Event e = Event.current;
			if (!ReferenceEquals(e, passEvent))
			{
				// A button released over no control leaves nothing hot.
				if (passEvent != null && passType == EventType.MouseUp) hotControl = 0;
				passEvent = e;
				passType = e != null ? e.type : EventType.Ignore;
				rawMouse = e != null ? e.mousePosition : Vector2.zero;
				script = 0;
				lastNames = names;
				names = new Dictionary<int, string>();
			}
			else
			{
				script++;
				if (e != null) e.mousePosition = rawMouse;
			}
			nextId = 0;
			nextName = null;
			matrix = Matrix4x4.identity;
			clips.Clear();
			GUI.color = Color.white;
			GUI.enabled = true;
			GUI.depth = 0;
			GUI.skin = null;
			GUILayout.Begin();
		}

		internal static GUISkin DefaultSkin()
		{
			if (defaultSkin == null) defaultSkin = new GUISkin { name = "GameSkin" };
			return defaultSkin;
		}

		/// <summary>The next control's id: numbered per script in the order the script makes its controls.</summary>
		internal static int ControlID()
		{
			int id = (script + 1) * 100000 + ++nextId;
			if (nextName != null) { names[id] = nextName; nextName = null; }
			return id;
		}
		internal static string NameOf(int id)
		{
			string name;
			if (id != 0 && (names.TryGetValue(id, out name) || lastNames.TryGetValue(id, out name))) return name;
			return "";
		}
		internal static int IdOf(string name)
		{
			foreach (KeyValuePair<int, string> p in names) if (p.Value == name) return p.Key;
			foreach (KeyValuePair<int, string> p in lastNames) if (p.Value == name) return p.Key;
			return 0;
		}

		static Vector2 offset { get { return clips.Count > 0 ? clips[clips.Count - 1].offset : Vector2.zero; } }

		/// <summary>Keeps Event.current.mousePosition in the space controls are placed in: through the inverse
		/// of GUI.matrix and relative to the innermost scroll view.</summary>
		internal static void UpdateMouse()
		{
			Event e = Event.current;
			if (e == null || !ReferenceEquals(e, passEvent)) return;
			Vector2 local = matrix.inverse.MultiplyPoint3x4(rawMouse);
			e.mousePosition = local - offset;
		}

		internal static void PushClip(Rect position, Vector2 contentOffset)
		{
			Vector2 o = offset;
			Rect r = new Rect(position.x + o.x, position.y + o.y, position.width, position.height);
			if (clips.Count > 0)
			{
				Rect c = clips[clips.Count - 1].rect;
				r = Rect.MinMaxRect(Mathf.Max(r.xMin, c.xMin), Mathf.Max(r.yMin, c.yMin), Mathf.Min(r.xMax, c.xMax), Mathf.Min(r.yMax, c.yMax));
			}
			clips.Add(new Clip { rect = r, offset = new Vector2(position.x + o.x + contentOffset.x, position.y + o.y + contentOffset.y) });
			UpdateMouse();
		}
		internal static void PopClip()
		{
			if (clips.Count == 0) return;
			clips.RemoveAt(clips.Count - 1);
			UpdateMouse();
		}

		/// <summary>Where a point given in control space is on the screen (GUI.matrix applied).</summary>
		internal static Vector2 Unclip(Vector2 point)
		{
			return matrix.MultiplyPoint3x4(point + offset);
		}

		/// <summary>A control rect in screen pixels: offset by the scroll views, clipped by them, then through
		/// GUI.matrix (the bounds of the four corners). False when clipped away.</summary>
		static bool ToScreen(Rect r, out Rect screen)
		{
			screen = r;
			Vector2 o = offset;
			r.x += o.x; r.y += o.y;
			if (clips.Count > 0)
			{
				Rect c = clips[clips.Count - 1].rect;
				float x0 = Mathf.Max(r.xMin, c.xMin), y0 = Mathf.Max(r.yMin, c.yMin), x1 = Mathf.Min(r.xMax, c.xMax), y1 = Mathf.Min(r.yMax, c.yMax);
				if (x1 <= x0 || y1 <= y0) return false;
				r = Rect.MinMaxRect(x0, y0, x1, y1);
			}
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin, 0f));
			Vector3 c2 = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax, 0f));
			Vector3 d = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0f));
			screen = Rect.MinMaxRect(Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c2.x, d.x)), Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c2.y, d.y)),
				Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c2.x, d.x)), Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c2.y, d.y)));
			return true;
		}

		/// <summary>During Repaint, puts what a control draws on the screen list: nothing when GUI.color is fully
		/// transparent or when an unnamed style without a background has no content to show.</summary>
		internal static void Record(string kind, Rect position, GUIContent content, GUIStyle style)
		{
			Event e = Event.current;
			if (e == null || e.type != EventType.Repaint) return;
			if (GUI.color.a <= 0f) return;
			string text = content != null ? content.Shown() : "";
			if (text == "" && style != null)
			{
				if (style.normal.background != null) text = style.normal.background.name;
				else if (string.IsNullOrEmpty(style.name)) return;
			}
			Rect screen;
			if (!ToScreen(position, out screen)) return;
			Engine.Draw(kind, screen, text);
		}
	}
}
