// Stand-in for UnityEngine.Mesh and MeshFilter (Unity engine): vertex, uv and triangle arrays, real
// normals and bounds; a MeshFilter's mesh is an instance copy made on first access, as in the engine.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		public Mesh() { }
		internal Mesh(Mesh original)
		{
			name = original.name + " Instance";
			m_Vertices = original.vertices;
			m_Normals = original.normals;
			m_Uv = original.uv;
			m_Triangles = original.triangles;
			m_Bounds = original.m_Bounds;
		}

		/// <summary>The arrays are copied in and out, as the engine does.</summary>
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		/// <summary>Setting the triangles recalculates the bounds, as the engine does.</summary>
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				foreach (int i in value)
					if (i < 0 || i >= m_Vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				m_Triangles = (int[])value.Clone();
				RecalculateBounds();
			}
		}
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		/// <summary>The box around the vertices (in the mesh's own space).</summary>
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
			m_Bounds.SetMinMax(min, max);
		}

		/// <summary>Each vertex gets the normalized sum of the (area-weighted) normals of the triangles that use it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; instanced = false; } }
		/// <summary>On first access the shared mesh is copied, and the copy belongs to this filter from then on.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) return null;
				if (!instanced) { m_Mesh = new Mesh(m_Mesh); instanced = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; instanced = true; }
		}
	}
}
