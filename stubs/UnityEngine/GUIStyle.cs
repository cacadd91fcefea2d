// Stand-in for UnityEngine.GUIStyle, GUIStyleState, RectOffset and TextAnchor (Unity engine): how a GUI
// control looks. Text is measured plainly (a character is half the font size wide, a line 1.2 font sizes
// high); drawing records the control on the screen list.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Styles carry eight state slots, a border, padding and font settings; the copy constructor
	/// gives the copy its own states and offsets, CalcSize turns font size and padding into an
	/// approximate size, and Draw only records the control.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[Serializable]
	public class GUIStyleState
	{
		[SerializeField] Texture2D m_Background;
		[SerializeField] Color m_TextColor = Color.black;

		public Texture2D background { get { return m_Background; } set { m_Background = value; } }
		public Color textColor { get { return m_TextColor; } set { m_TextColor = value; } }

		internal GUIStyleState Copy() { return new GUIStyleState { m_Background = m_Background, m_TextColor = m_TextColor }; }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	[Serializable]
	public class GUIStyle
	{
		/// <summary>The size text is measured at when the style sets none (the built-in font's size).</summary>
		internal const int DefaultFontSize = 13;

		[SerializeField] string m_Name = "";
		[SerializeField] GUIStyleState m_Normal = new GUIStyleState(), m_Hover = new GUIStyleState(), m_Active = new GUIStyleState(), m_Focused = new GUIStyleState();
		[SerializeField] GUIStyleState m_OnNormal = new GUIStyleState(), m_OnHover = new GUIStyleState(), m_OnActive = new GUIStyleState(), m_OnFocused = new GUIStyleState();
		[SerializeField] RectOffset m_Border = new RectOffset(), m_Padding = new RectOffset();
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] bool m_WordWrap;
		[SerializeField] Vector2 m_ContentOffset;

		static GUIStyle s_None;
		/// <summary>The shared style that draws nothing of its own.</summary>
		public static GUIStyle none { get { return s_None ?? (s_None = new GUIStyle()); } }
		internal static void Reset() { s_None = null; }

		public GUIStyle() { }
		/// <summary>A copy with states and border of its own.</summary>
		public GUIStyle(GUIStyle other)
		{
			m_Name = other.m_Name;
			m_Normal = other.m_Normal.Copy(); m_Hover = other.m_Hover.Copy(); m_Active = other.m_Active.Copy(); m_Focused = other.m_Focused.Copy();
			m_OnNormal = other.m_OnNormal.Copy(); m_OnHover = other.m_OnHover.Copy(); m_OnActive = other.m_OnActive.Copy(); m_OnFocused = other.m_OnFocused.Copy();
			m_Border = new RectOffset(other.m_Border.left, other.m_Border.right, other.m_Border.top, other.m_Border.bottom);
			m_Padding = new RectOffset(other.m_Padding.left, other.m_Padding.right, other.m_Padding.top, other.m_Padding.bottom);
			m_Font = other.m_Font; m_FontSize = other.m_FontSize; m_Alignment = other.m_Alignment; m_WordWrap = other.m_WordWrap; m_ContentOffset = other.m_ContentOffset;
		}

		public string name { get { return m_Name; } set { m_Name = value; } }
		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
		public GUIStyleState hover { get { return m_Hover; } set { m_Hover = value; } }
		public GUIStyleState active { get { return m_Active; } set { m_Active = value; } }
		public GUIStyleState focused { get { return m_Focused; } set { m_Focused = value; } }
		public GUIStyleState onNormal { get { return m_OnNormal; } set { m_OnNormal = value; } }
		public GUIStyleState onHover { get { return m_OnHover; } set { m_OnHover = value; } }
		public GUIStyleState onActive { get { return m_OnActive; } set { m_OnActive = value; } }
		public GUIStyleState onFocused { get { return m_OnFocused; } set { m_OnFocused = value; } }
		public RectOffset border { get { return m_Border; } set { m_Border = value; } }
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public bool wordWrap { get { return m_WordWrap; } set { m_WordWrap = value; } }
		public Vector2 contentOffset { get { return m_ContentOffset; } set { m_ContentOffset = value; } }

		/// <summary>The size the content takes in this style with its padding, without wrapping.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float size = m_FontSize > 0 ? m_FontSize : DefaultFontSize;
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			// For example, "ab\ncde" at the default size 13 gives a width of ceil(3 × 13 × 0.5) =
			// 20 and a height of 2 × ceil(15.6) = 32, before padding is added.
			float width = (float)Math.Ceiling(longest * size * 0.5f);
			float height = lines.Length * (float)Math.Ceiling(size * 1.2f);
			if (content.image != null)
			{
				width += content.image.width;
				height = Mathf.Max(height, content.image.height);
			}
			return new Vector2(width + m_Padding.horizontal, height + m_Padding.vertical);
		}

		/// <summary>Draws the content in this style (Repaint only); the screen list names it after the style.</summary>
		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			// The hover, active, on and focus flags are ignored here; Unity uses them to choose
			// which state's background and text color to draw with.
			GUIState.Record(string.IsNullOrEmpty(m_Name) ? "style" : m_Name, position, content, this);
		}

		public override string ToString() { return "GUIStyle '" + m_Name + "'"; }
	}
}
