// Stand-in for UnityEngine.Renderer, MeshRenderer, Material and Shader (Unity engine): renderers hold
// materials (renderer.material makes a per-renderer copy on first access, as in the engine) and world
// bounds from their mesh; materials hold named properties. Nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		readonly List<Material> instances = new List<Material>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}
		/// <summary>The first material; a shared one is replaced by a copy of it that belongs to this renderer.</summary>
		public Material material
		{
			get { return Own(0); }
			set { sharedMaterial = value; instances.Add(value); }
		}
		/// <summary>All materials, each replaced by a copy of its own first, as material does.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) Own(i);
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = (Material[])value.Clone();
				instances.AddRange(value);
			}
		}
		Material Own(int index)
		{
			if (index >= m_Materials.Length) return null;
			Material m = m_Materials[index];
			if (m == null || instances.Contains(m)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			m_Materials[index] = copy;
			instances.Add(copy);
			return copy;
		}

		/// <summary>The world-space box around the mesh of the MeshFilter beside it (a point at the position without one).</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter == null ? null : filter.sharedMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = mesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 min = local.min, max = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	/// <summary>Named float, colour/vector and texture properties, and texture scale and offset per texture property.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null) name = shader.name;
		}
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			scales = new Dictionary<string, Vector2>(source.scales);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		/// <summary>A material from shader source text; the shader is named as the source names it.</summary>
		public Material(string contents)
		{
			Match m = Regex.Match(contents ?? "", "^\\s*Shader\\s*\"([^\"]*)\"");
			shader = new Shader { name = m.Success ? m.Groups[1].Value : "" };
			name = shader.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>True for every property that has been given a value.</summary>
		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		/// <summary>Vectors share their storage with colours, as in the engine.</summary>
		public void SetVector(string propertyName, Vector4 vector) { colors[propertyName] = new Color(vector.x, vector.y, vector.z, vector.w); }
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.clear;
		}
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			if (!textures.ContainsKey(propertyName)) textures[propertyName] = null;
			scales[propertyName] = scale;
		}
		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return scales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
		}
		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			if (!textures.ContainsKey(propertyName)) textures[propertyName] = null;
			offsets[propertyName] = offset;
		}
		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}
		/// <summary>Activates a pass for GL drawing; nothing is drawn here.</summary>
		public bool SetPass(int pass) { return shader != null; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		internal Shader() { }

		/// <summary>The shader of that name (the same object for the same name).</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
			return s;
		}
	}
}
