// Stand-in for UnityEngine.GUIContent (Unity engine): the text and image a GUI control shows.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIContent
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Texture m_Image;

		public GUIContent() { }
		public GUIContent(string text) { m_Text = text; }
		public GUIContent(Texture image) { m_Image = image; }
		public GUIContent(string text, Texture image) { m_Text = text; m_Image = image; }

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Texture image { get { return m_Image; } set { m_Image = value; } }

		/// <summary>What the screen list shows for this content: its text, else its image's name.</summary>
		internal string Shown()
		{
			if (!string.IsNullOrEmpty(m_Text)) return m_Text;
			return m_Image != null ? m_Image.name : "";
		}
	}
}
