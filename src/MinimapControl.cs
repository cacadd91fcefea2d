/*
 * Draws a minimap texture of the track, either by walking a waypoint graph or from all RoadNode
 * outlines and links, and keeps a list of transforms registered for display. Each SetMap finds the
 * world bounds, squares and pads them, and saves them in gameBounds. It then draws with the outer
 * brush before the inner one, so the inner stroke lies on top of the wider outline. World X maps
 * to texture x and world Z maps to texture y.
 */
using UnityEngine;
using System.Collections.Generic;
public class MinimapControl : MonoBehaviour
{
	public bool renderInGUI = false;
	public bool showBox = false;
	public Rect guiRect = new Rect(100f, 100f, 128f, 128f);
	public Texture2D map;
	public Texture2D indicator;
	public Texture2D innerBrush;
	public Texture2D outerBrush;
	public Vector2 size = new Vector2(128f, 128f);
	public Color minimapColor = new Color(1f, 1f, 1f, 0.75f);
	/// <summary>
	/// Serialized copy of the bounds written by SetMap; Start rebuilds the working bounds from it.
	/// </summary>
	public SerializedBounds gameBounds;
	private Bounds bounds;
	/// <summary>
	/// Created in Awake so that Register works from other components' Start calls.
	/// </summary>
	private List<Register> registered;

	private void Awake()
	{
		registered = new List<Register>();
	}

	private void Start()
	{
		bounds = new Bounds(gameBounds.center, gameBounds.size);
		foreach (MotorEngineControl c in FindObjectsOfType(typeof(MotorEngineControl)))
		{
			Register(c.transform, c is MotorEngineControl ? Color.green : Color.red, indicator);
		}
 	}

	public void Register(Transform t, Color c, Texture2D indi)
	{
		registered.Add(new Register(t, c, indi == null ? indicator : indi));
	}

	/// <summary>
	/// Depth-first walk over the next and alternative links; the visited list stops a looped track
	/// from recursing forever.
	/// </summary>
	private void GetBounds(Waypoint start, List<Waypoint> visited)
	{
		visited.Add(start);
		bounds.Encapsulate(start.transform.position);
		if (start.next != null && !visited.Contains(start.next))
		{
			GetBounds(start.next, visited);
		}
		if (start.alternative != null && !visited.Contains(start.alternative))
		{
			GetBounds(start.alternative, visited);
		}
	}

	private void DrawPoint(Vector2 pos, Texture2D brush)
	{
		int x = (int) pos.x;
		int y = (int) pos.y;
		if (brush != null)
		{
			x -= brush.width / 2;
			y -= brush.height / 2;
			for (int i = 0; i < brush.width; i++)
			{
				for (int j = 0; j < brush.height; j++)
				{
					// Brush pixels that fall outside the map are skipped.
					if (x + i < 0 || x + i >= size.x)
					{
						continue;
					}
					if (y + j < 0 || y + j >= size.y)
					{
						continue;
					}
					Color old = map.GetPixel(x + i, y + j);
					Color paint = brush.GetPixel(i, j);
					// Alpha blend: a brush alpha of 0.25 keeps 75% of the old pixel and adds 25%
					// of the brush colour.
					Color result = old * (1 - paint.a) + paint * paint.a;
					map.SetPixel(x + i, y + j, result);
				}
			}
		}
		else
		{
			map.SetPixel(x, y, Color.white);
		}
	}

	private void DrawLine(int fromX, int fromY, int toX, int toY, Texture2D brush)
	{
		Vector2 a = new Vector2(fromX, fromY);
		Vector2 b = new Vector2(toX, toY);
		// Samples once per whole pixel of length and stops before t = 1. A line from (0,0) to
		// (3,4) samples t = 0, 0.2, 0.4, 0.6 and 0.8, and a zero-length line draws nothing.
		for (int i = 0; i < (int) (b - a).magnitude; i++)
		{
			DrawPoint(Utils.Lerp(a, b, (float) i / (int) (b - a).magnitude), brush);
		}
	}
	
	private void DrawTexture(Waypoint start, List<Waypoint> visited, Texture2D brush)
	{
		visited.Add(start);
		bounds.Encapsulate(start.transform.position);
		if (start.next != null)
		{
			Vector3 p0 = Utils.TransformToBoundsSpace(start.transform.position, bounds);
			Vector3 p1 = Utils.TransformToBoundsSpace(start.next.transform.position, bounds);
			DrawLine((int) (p0.x * size.x), (int) (p0.z * size.y), (int) (p1.x * size.x), (int) (p1.z * size.y), brush);
			// Edges are drawn even to waypoints already visited, so a loop's closing segment
			// appears; only the recursion is skipped.
			if (!visited.Contains(start.next))
			{
				DrawTexture(start.next, visited, brush);
			}
		}
		if (start.alternative != null)
		{
			Vector3 p0 = Utils.TransformToBoundsSpace(start.transform.position, bounds);
			Vector3 p1 = Utils.TransformToBoundsSpace(start.alternative.transform.position, bounds);
			DrawLine((int) (p0.x * size.x), (int) (p0.z * size.y), (int) (p1.x * size.x), (int) (p1.z * size.y), brush);
			if (!visited.Contains(start.alternative))
			{
				DrawTexture(start.alternative, visited, brush);
			}
		}
	}
	public void SetMap(Waypoint start)
	{
		map = new Texture2D((int) size.x, (int) size.y, TextureFormat.Alpha8, false);
		map.wrapMode = TextureWrapMode.Clamp;
		bounds = Utils.GetEmptyBox();
		GetBounds(start, new List<Waypoint>());
		// Squares the box: with X 100 and Z 60, Z grows by 40 to 100, so the map keeps equal scale
		// on both axes.
		if(bounds.size.x > bounds.size.z)
		{
			bounds.Expand(new Vector3(0f, 0f, bounds.size.x - bounds.size.z));
		}
		else
		{
			bounds.Expand(new Vector3(bounds.size.z - bounds.size.x, 0f, 0f));
		}
		// Adds 15% of each side as margin, split across both edges, so a side of 100 becomes 115.
		bounds.Expand(new Vector3(bounds.size.x * 0.15f, 0f, bounds.size.z * 0.15f));
		gameBounds = new SerializedBounds();
		gameBounds.center = bounds.center;
		gameBounds.size = bounds.size;

		DrawTexture(start, new List<Waypoint>(), outerBrush);
		DrawTexture(start, new List<Waypoint>(), innerBrush);

		map.Compress(true);
		map.Apply();
	}

	private void DrawNodes(RoadNode[] allNodes, Texture2D brush)
	{
		foreach (RoadNode a in allNodes)
		{
			Vector3 p0 = Utils.TransformToBoundsSpace(a.transform.position, bounds);
			List<Vector3> myPoints = a.GetDataList<Vector3>("ConnectionPoint");
			myPoints.Sort(new ConnectionOrdering(a.transform.position));	// sort by angle around point
			for (int i = 0; i < myPoints.Count; i++)
			{
				// Wraps to index 0 so the last point joins the first, closing the node's outline.
				int j = (i + 1) % myPoints.Count;

				Vector3 point1 = Utils.TransformToBoundsSpace(myPoints[i], bounds);
				Vector3 point2 = Utils.TransformToBoundsSpace(myPoints[j], bounds);

				// The inner control points are pulled from each end toward the node centre by
				// sharpness, so the outline bends in around the junction.
				Bezier b = new Bezier(point1, point1 + (p0 - point1) * a.sharpness, point2 + (p0 - point2) * a.sharpness, point2);
				float last = 0;
				// The curve is cut into segments-1 straight pieces; with 5 segments, diff is 0.25
				// and t runs from 0 to 1 in four steps.
				float diff = 1.0f / (a.segments - 1);
				for(int k = 0; k < a.segments - 1; k++)
				{
					Vector3 next = b.Evaluate(last);
					Vector3 nnext = b.Evaluate(last + diff);
					DrawLine((int) (next.x * size.x), (int) (next.z * size.y), (int) (nnext.x * size.x), (int) (nnext.z * size.y), brush);
					last = last + diff;
				}
			}
		}
	}

	private void DrawConnections(RoadNode[] allNodes, Texture2D brush)
	{
		foreach (RoadNode a in allNodes)
		{
			List<RoadNode> myNodes = a.GetDataList<RoadNode>("Node");
			foreach (RoadNode b in myNodes)
			{
				// Draws a link only from the node with the lower instance ID, so a link listed on
				// both nodes is drawn once.
				if (a.GetInstanceID() < b.GetInstanceID())
				{
					Vector3 p0 = Utils.TransformToBoundsSpace((Vector3) a.DataOf(b)["ConnectionPoint"], bounds);
					Vector3 p1 = Utils.TransformToBoundsSpace((Vector3) b.DataOf(a)["ConnectionPoint"], bounds);
					DrawLine((int) (p0.x * size.x), (int) (p0.z * size.y), (int) (p1.x * size.x), (int) (p1.z * size.y), brush);
				}
			}
		}
	}

	public void SetMap(RoadNode start)
	{
		map = new Texture2D((int) size.x, (int) size.y, TextureFormat.Alpha8, false);
		map.wrapMode = TextureWrapMode.Clamp;
		bounds = Utils.GetEmptyBox();
		RoadNode[] allNodes = (RoadNode[]) FindObjectsOfType(typeof(RoadNode));
		foreach (RoadNode a in allNodes)
		{
			bounds.Encapsulate(a.transform.position);
		}
		if(bounds.size.x > bounds.size.z)
		{
			bounds.Expand(new Vector3(0f, 0f, bounds.size.x - bounds.size.z));
		}
		else
		{
			bounds.Expand(new Vector3(bounds.size.z - bounds.size.x, 0f, 0f));
		}
		bounds.Expand(new Vector3(bounds.size.x * 0.15f, 0f, bounds.size.z * 0.15f));
		gameBounds = new SerializedBounds();
		gameBounds.center = bounds.center;
		gameBounds.size = bounds.size;

		allNodes = (RoadNode[]) FindObjectsOfType(typeof(RoadNode));
		// All outer-brush passes finish before any inner pass, so no outline stroke covers an
		// inner stroke.
		DrawNodes(allNodes, outerBrush);
		DrawConnections(allNodes, outerBrush);
		DrawNodes(allNodes, innerBrush);
		DrawConnections(allNodes, innerBrush);
		map.Compress(true);
		map.Apply();
	}

	public static MinimapControl Create(Transform parent)
	{
		GameObject g = new GameObject("Minimap");
		g.transform.parent = parent;
		return (MinimapControl) g.AddComponent(typeof(MinimapControl));
	}
}
