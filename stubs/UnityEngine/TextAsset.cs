// Stand-in for UnityEngine.TextAsset (Unity engine): a named text file that ships with the game.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;
		/// <summary>The host makes the assets the scenes refer to.</summary>
		public TextAsset(string name, string text) { this.name = name; m_Text = text ?? ""; }
		public string text { get { return m_Text; } }
	}
}
