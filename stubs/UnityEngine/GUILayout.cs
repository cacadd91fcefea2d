// Stand-in for UnityEngine.GUILayout and GUILayoutOption (Unity engine): automatic placement, plainly:
// controls go one below the other from the top-left of the screen, or side by side inside
// BeginHorizontal/EndHorizontal, each as large as its content (or the width asked for) with 4 pixels between.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly float width;
		internal GUILayoutOption(float width) { this.width = width; }
	}

	public static class GUILayout
	{
		const float Spacing = 4f;
		const float SliderWidth = 100f, SliderHeight = 12f;

		class Group { public bool horizontal; public Vector2 origin, cursor, size; }
		static readonly List<Group> groups = new List<Group>();

		/// <summary>Starts the layout of one OnGUI call afresh.</summary>
		internal static void Begin()
		{
			groups.Clear();
			groups.Add(new Group());
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(width); }

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			Group parent = groups[groups.Count - 1];
			groups.Add(new Group { horizontal = true, origin = parent.cursor, cursor = parent.cursor });
		}
		public static void EndHorizontal()
		{
			if (groups.Count < 2) return;
			Group g = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			Place(g.size);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUIContent content = new GUIContent(text);
			GUI.Label(GetRect(content, GUI.skin.label, options), content, GUI.skin.label);
		}
		public static void Box(string text, params GUILayoutOption[] options)
		{
			GUIContent content = new GUIContent(text);
			GUI.Box(GetRect(content, GUI.skin.box, options), content, GUI.skin.box);
		}
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUIContent content = new GUIContent(text);
			return GUI.Button(GetRect(content, GUI.skin.button, options), content, GUI.skin.button);
		}

		/// <summary>A slider from leftValue to rightValue: pressing or dragging the mouse on it sets the value
		/// under the mouse.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			Rect r = Place(new Vector2(OptionWidth(options, SliderWidth), SliderHeight));
			int id = GUIState.ControlID();
			Event e = Event.current;
			if (e == null) return value;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (GUI.enabled && r.Contains(e.mousePosition))
					{
						GUIState.hotControl = id;
						value = SliderValue(r, e.mousePosition.x, leftValue, rightValue);
						e.Use();
					}
					break;
				case EventType.MouseDrag:
					if (GUIState.hotControl == id) { value = SliderValue(r, e.mousePosition.x, leftValue, rightValue); e.Use(); }
					break;
				case EventType.MouseUp:
					if (GUIState.hotControl == id) { GUIState.hotControl = 0; e.Use(); }
					break;
				case EventType.Repaint:
					GUIState.Record("slider", r, new GUIContent(value.ToString("0.##", CultureInfo.InvariantCulture)), GUI.skin.horizontalSlider);
					break;
			}
			return value;
		}
		static float SliderValue(Rect r, float mouseX, float left, float right)
		{
			float t = r.width > 0f ? Mathf.Clamp01((mouseX - r.x) / r.width) : 0f;
			return left + (right - left) * t;
		}

		static float OptionWidth(GUILayoutOption[] options, float fallback)
		{
			float width = fallback;
			if (options != null) foreach (GUILayoutOption o in options) width = o.width;
			return width;
		}

		static Rect GetRect(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Vector2 size = style.CalcSize(content);
			size.x = OptionWidth(options, size.x);
			return Place(size);
		}

		/// <summary>The next rect of that size in the current group; the group's cursor moves past it.</summary>
		static Rect Place(Vector2 size)
		{
			Group g = groups[groups.Count - 1];
			Rect r = new Rect(g.cursor.x, g.cursor.y, size.x, size.y);
			if (g.horizontal) g.cursor.x += size.x + Spacing; else g.cursor.y += size.y + Spacing;
			g.size = new Vector2(Mathf.Max(g.size.x, r.xMax - g.origin.x), Mathf.Max(g.size.y, r.yMax - g.origin.y));
			return r;
		}
	}
}
