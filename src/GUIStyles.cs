using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named text styles of the skin in use: the gameSkin of the scene's Master2D, or GUI.skin when the
/// master has none. Never returns null.
/// </summary>
public static class GUIStyles
{
	static Master2D master = null;

	// placeholder styles for names the skin lacks, one per name so changes made in place are kept
	static Dictionary<string, GUIStyle> missing = new Dictionary<string, GUIStyle>();

	public static GUIStyle GetStyle(string name)
	{
		// The master of the previous scene is gone after a scene load, so it is looked up again.
		if (master == null)
		{
			master = Object.FindObjectOfType(typeof(Master2D)) as Master2D;
		}
		GUISkin skin = (master != null && master.gameSkin != null) ? master.gameSkin : GUI.skin;

		GUIStyle style = skin.FindStyle(name);
		if (style == null)
		{
			if (!missing.TryGetValue(name, out style))
			{
				Debug.LogWarning("GUI style '" + name + "' not found in skin '" + skin.name + "'");
				style = new GUIStyle(skin.label);
				style.name = name;
				missing.Add(name, style);
			}
		}
		return style;
	}
}
