// Stand-in for UnityEngine.GUISkin (Unity engine): the standard control styles (plain, named like the
// built-in ones) and the skin's custom styles, looked up by name.
using System;

namespace UnityEngine
{
	public class GUISkin : Object
	{
		public GUIStyle box = Named("box", TextAnchor.UpperCenter, true);
		public GUIStyle button = Named("button", TextAnchor.MiddleCenter, false);
		public GUIStyle toggle = Named("toggle", TextAnchor.UpperLeft, false);
		public GUIStyle label = Named("label", TextAnchor.UpperLeft, true);
		public GUIStyle textField = Named("textfield", TextAnchor.UpperLeft, false);
		public GUIStyle textArea = Named("textarea", TextAnchor.UpperLeft, true);
		public GUIStyle window = Named("window", TextAnchor.UpperCenter, false);
		public GUIStyle horizontalSlider = Named("horizontalslider", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalSliderThumb = Named("horizontalsliderthumb", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalScrollbar = Named("horizontalscrollbar", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalScrollbarThumb = Named("horizontalscrollbarthumb", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalScrollbarLeftButton = Named("horizontalscrollbarleftbutton", TextAnchor.UpperLeft, false);
		public GUIStyle horizontalScrollbarRightButton = Named("horizontalscrollbarrightbutton", TextAnchor.UpperLeft, false);
		public GUIStyle verticalScrollbar = Named("verticalscrollbar", TextAnchor.UpperLeft, false);
		public GUIStyle verticalScrollbarThumb = Named("verticalscrollbarthumb", TextAnchor.UpperLeft, false);
		public GUIStyle verticalScrollbarUpButton = Named("verticalscrollbarupbutton", TextAnchor.UpperLeft, false);
		public GUIStyle verticalScrollbarDownButton = Named("verticalscrollbardownbutton", TextAnchor.UpperLeft, false);
		public GUIStyle scrollView = Named("scrollview", TextAnchor.UpperLeft, false);
		public GUIStyle[] customStyles = new GUIStyle[0];

		static GUIStyle s_Error;
		/// <summary>The blank style GetStyle hands out for a name the skin lacks.</summary>
		static GUIStyle error { get { return s_Error ?? (s_Error = new GUIStyle { name = "StyleNotFoundError" }); } }
		internal static void Reset() { s_Error = null; }

		static GUIStyle Named(string name, TextAnchor alignment, bool wordWrap)
		{
			return new GUIStyle { name = name, alignment = alignment, wordWrap = wordWrap };
		}

		GUIStyle[] Standard()
		{
			return new[] { box, button, toggle, label, textField, textArea, window, horizontalSlider, horizontalSliderThumb,
				horizontalScrollbar, horizontalScrollbarThumb, horizontalScrollbarLeftButton, horizontalScrollbarRightButton,
				verticalScrollbar, verticalScrollbarThumb, verticalScrollbarUpButton, verticalScrollbarDownButton, scrollView };
		}

		/// <summary>The style of that name (case ignored), standard or custom; null when the skin has none.</summary>
		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in Standard())
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		/// <summary>As FindStyle, but a missing style logs a warning and gives a blank placeholder style.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s != null) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' " + (Event.current != null ? Event.current.type.ToString() : ""));
			return error;
		}
	}
}
