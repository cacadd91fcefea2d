using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The road-surface mesh of the RoadNode on the same GameObject. The cross-section is profile:
/// points from the left edge to the right edge, x across in units of meshWidth (-1..1), y the
/// height in metres, z the U texture coordinate. Two neighbouring points at the same x and y mark
/// where one material ends and the next begins: no quad joins them (HasQuad), and each stretch
/// between such marks is a sub-mesh with its entry of defaultMaterials and defaultTags.
/// </summary>
public class RoadMesh : MonoBehaviour
{
	const string meshObjectName = "Road Mesh";

	public float meshWidth = 4f;
	public float texturePerMeter = 0.1f;
	public Vector3[] profile = new Vector3[] { new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, 0.5f), new Vector3(1f, 0f, 1f) };
	public Material[] defaultMaterials = new Material[1];
	public string[] defaultTags = new string[] { "Untagged" };

	// Filled by the Add methods while the node mesh is generated.
	List<Vector3> nodeVertices = new List<Vector3>();
	List<Vector2> nodeUvs = new List<Vector2>();
	List<TriangleSet> subMeshes = new List<TriangleSet>();
	// A road lays its profile rightwards going from its Connection's low node to the high one, a bend
	// or dead end going in from its first neighbour; where the two ways differ, the node's strips are
	// laid right to left. (A bend that is the low end, or the high end, of both its roads still meets
	// the second one mirrored.)
	bool mirrored;

	public static RoadMesh GetRoadMeshForNode(RoadNode node)
	{
		return (RoadMesh)node.GetComponent(typeof(RoadMesh));
	}

	/// <summary>
	/// Profile point i placed at pos: dir is the across vector, already scaled to meshWidth, and
	/// normal the up vector of the road.
	/// </summary>
	public Vector3 GetProfileCoordinate(int i, Vector3 pos, Vector3 dir, Vector3 normal)
	{
		return pos + dir * profile[i].x + normal * profile[i].y;
	}

	public bool HasQuad(int i)
	{
		return profile[i].x != profile[i + 1].x || profile[i].y != profile[i + 1].y;
	}

	/// <summary>
	/// The sub-mesh of profile point i, and of the quad from it to point i + 1: the number of
	/// material marks before it.
	/// </summary>
	int SubMeshOf(int i)
	{
		int region = 0;
		for(int k = 0; k < i; k++)
		{
			if(!HasQuad(k))
				region++;
		}
		return region;
	}

	TriangleSet TrianglesOf(int region)
	{
		while(subMeshes.Count <= region)
			subMeshes.Add(new TriangleSet());
		return subMeshes[region];
	}

	/// <summary>
	/// The profile point nearest the middle of the road. The half strips of a junction run from the
	/// left edge up to it, and its position is where the junction's inner hull starts.
	/// </summary>
	int CentreIndex()
	{
		int centre = 0;
		for(int i = 1; i < profile.Length; i++)
		{
			if(Mathf.Abs(profile[i].x) < Mathf.Abs(profile[centre].x))
				centre = i;
		}
		return centre;
	}

	/// <summary>
	/// Adds one vertex per profile point across the road at pos. normal is the unit vector to the
	/// right of the road direction; tilt banks the road by that many degrees about its direction.
	/// Returns the index of the first vertex.
	/// </summary>
	public int AddVertexStrip(Vector3 pos, Vector3 normal, float texCoord, float tilt)
	{
		int index = nodeVertices.Count;
		Vector3 forward = Vector3.Cross(normal, Vector3.up);
		Quaternion bank = Quaternion.AngleAxis(tilt, forward);
		Vector3 across = bank * normal * (mirrored ? -meshWidth : meshWidth);
		Vector3 up = bank * Vector3.up;
		for(int i = 0; i < profile.Length; i++)
		{
			nodeVertices.Add(GetProfileCoordinate(i, pos, across, up));
			nodeUvs.Add(new Vector2(profile[i].z, texCoord));
		}
		return index;
	}

	/// <summary>
	/// Joins the strips starting at from and to (to lying further along the road) with two
	/// triangles per profile quad, wound as MeshConnector winds them so they face up.
	/// </summary>
	void AddQuads(int from, int to, int count)
	{
		for(int i = 0; i < count - 1; i++)
		{
			if(HasQuad(i))
			{
				TriangleSet tris = TrianglesOf(SubMeshOf(i));
				tris.AddTriangle(from + i + 1, from + i, to + i);
				tris.AddTriangle(to + i + 1, from + i + 1, to + i);
			}
		}
	}

	/// <summary>
	/// Adds a strip at pos and joins it to the strip at prevIndex, the other way round when mirrored
	/// so the triangles still face up. Returns the new strip's index.
	/// </summary>
	public int AddQuadStrip(int prevIndex, Vector3 pos, Vector3 normal, float texCoord, float tilt)
	{
		int index = AddVertexStrip(pos, normal, texCoord, tilt);
		AddQuads(mirrored ? index : prevIndex, mirrored ? prevIndex : index, profile.Length);
		return index;
	}

	/// <summary>
	/// Adds the left half of a strip, from the left edge to the middle point, for the corner between
	/// two roads of a junction; pos lies on the curve through the middle of the roads. inner is the
	/// middle point, where the junction's hull begins. Returns the index of the first vertex.
	/// </summary>
	public int AddSemiStrip(Vector3 pos, Vector3 normal, out Vector3 inner, float texDist)
	{
		int index = nodeVertices.Count;
		int centre = CentreIndex();
		Vector3 across = normal * meshWidth;
		for(int i = 0; i <= centre; i++)
		{
			nodeVertices.Add(GetProfileCoordinate(i, pos, across, Vector3.up));
			nodeUvs.Add(new Vector2(profile[i].z, texDist));
		}
		inner = GetProfileCoordinate(centre, pos, across, Vector3.up);
		return index;
	}

	public void ConnectSemi(int a, int b)
	{
		AddQuads(a, b, CentreIndex() + 1);
	}

	/// <summary>
	/// Fills the polygon hull (the middle of a junction) by ear clipping on the ground plane, with
	/// the triangles facing up whichever way the hull runs. It takes the material and the U
	/// coordinate of the middle of the profile.
	/// </summary>
	public void AddTriangulatedHull(List<Vector3> hull)
	{
		int first = nodeVertices.Count;
		int centre = CentreIndex();
		foreach(Vector3 p in hull)
		{
			nodeVertices.Add(p);
			nodeUvs.Add(new Vector2(profile[centre].z, 0f));
		}

		List<int> open = new List<int>();
		for(int i = 0; i < hull.Count; i++)
			open.Add(i);
		// Seen from above (x right, z up), a face is front-facing when it runs clockwise, so a
		// counter-clockwise hull is walked backwards.
		if(SignedArea(hull) > 0f)
			open.Reverse();

		TriangleSet tris = TrianglesOf(SubMeshOf(centre));
		while(open.Count > 2)
		{
			int ear = -1;
			for(int i = 0; i < open.Count && ear < 0; i++)
			{
				if(IsEar(hull, open, i))
					ear = i;
			}
			// A hull that folds over itself has no clean ear left; the first corner is cut then.
			if(ear < 0)
				ear = 0;
			int prev = open[(ear + open.Count - 1) % open.Count];
			int next = open[(ear + 1) % open.Count];
			tris.AddTriangle(first + prev, first + open[ear], first + next);
			open.RemoveAt(ear);
		}
	}

	/// <summary>
	/// Twice the area on the ground plane, positive when the points run counter-clockwise seen from
	/// above.
	/// </summary>
	static float SignedArea(List<Vector3> hull)
	{
		float area = 0f;
		for(int i = 0; i < hull.Count; i++)
		{
			Vector3 a = hull[i];
			Vector3 b = hull[(i + 1) % hull.Count];
			area += a.x * b.z - b.x * a.z;
		}
		return area;
	}

	static float Turn(Vector3 a, Vector3 b, Vector3 c)
	{
		return (b.x - a.x) * (c.z - b.z) - (b.z - a.z) * (c.x - b.x);
	}

	/// <summary>
	/// True when corner i of the clockwise polygon open turns right (is convex) and no other corner
	/// lies inside the triangle it cuts off.
	/// </summary>
	static bool IsEar(List<Vector3> hull, List<int> open, int i)
	{
		Vector3 a = hull[open[(i + open.Count - 1) % open.Count]];
		Vector3 b = hull[open[i]];
		Vector3 c = hull[open[(i + 1) % open.Count]];
		if(Turn(a, b, c) >= 0f)
			return false;
		for(int k = 0; k < open.Count; k++)
		{
			Vector3 p = hull[open[k]];
			if(p == a || p == b || p == c)
				continue;
			if(Turn(a, b, p) <= 0f && Turn(b, c, p) <= 0f && Turn(c, a, p) <= 0f)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Makes a child of parent named name holding one sub-mesh: all the given vertices and uvs
	/// (world space, turned into the child's space) and the triangles of tris.
	/// </summary>
	public GameObject CreateMeshObject(List<Vector3> vertices, List<Vector2> uvs, TriangleSet tris, Material material, string tag, string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		Vector3[] local = new Vector3[vertices.Count];
		for(int i = 0; i < local.Length; i++)
			local[i] = obj.transform.InverseTransformPoint(vertices[i]);

		Mesh mesh = new Mesh();
		mesh.vertices = local;
		mesh.uv = uvs.ToArray();
		mesh.triangles = tris.indices.ToArray();
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		MeshFilter mf = (MeshFilter)obj.AddComponent(typeof(MeshFilter));
		mf.sharedMesh = mesh;
		MeshRenderer mr = (MeshRenderer)obj.AddComponent(typeof(MeshRenderer));
		mr.sharedMaterial = material;
		if(tag != null && tag != "")
			obj.tag = tag;
		return obj;
	}

	/// <summary>
	/// Every road between this node and a neighbour.
	/// </summary>
	public List<Connection> AllOutsideConnections()
	{
		RoadNode node = (RoadNode)GetComponent(typeof(RoadNode));
		List<Connection> connections = new List<Connection>();
		foreach(RoadNode neighbour in node.GetDataList<RoadNode>("Node"))
			connections.Add(new Connection(node, neighbour));
		return connections;
	}

	/// <summary>
	/// Rebuilds the node's own mesh: removes the old mesh objects, builds fresh neighbour tables,
	/// lets CurvedMeshGenerator fill the lists and makes one object per sub-mesh.
	/// </summary>
	public void GenerateMesh()
	{
		List<Transform> old = new List<Transform>();
		foreach(Transform child in transform)
		{
			if(child.name == meshObjectName)
				old.Add(child);
		}
		foreach(Transform child in old)
		{
			MeshFilter mf = (MeshFilter)child.GetComponent(typeof(MeshFilter));
			if(mf != null)
				DestroyImmediate(mf.sharedMesh);
			DestroyImmediate(child.gameObject);
		}

		nodeVertices = new List<Vector3>();
		nodeUvs = new List<Vector2>();
		subMeshes = new List<TriangleSet>();
		RoadNode node = (RoadNode)GetComponent(typeof(RoadNode));
		node.UpdateNeighbourData();
		mirrored = node.neighbours.Count > 0 && node.neighbours.Count < 3 && new Connection(node, node.neighbours[0]).low == node;
		new CurvedMeshGenerator(this).GenerateNodeMesh(node);
		for(int i = 0; i < subMeshes.Count; i++)
			CreateMeshObject(nodeVertices, nodeUvs, subMeshes[i], defaultMaterials[i], defaultTags[i], meshObjectName, transform);
	}
}
