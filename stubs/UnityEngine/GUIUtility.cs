// Stand-in for UnityEngine.GUIUtility (Unity engine): the GUI matrix helper the game's scripts call.
namespace UnityEngine
{
	public static class GUIUtility
	{
		/// <summary>Scales what is drawn next around the pivot (given where controls are placed).</summary>
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 pivot = GUIState.Unclip(pivotPoint);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
