// Stand-in for UnityEngine.Font (Unity engine): a font asset, known by name only (text is measured from
// the style's font size).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
