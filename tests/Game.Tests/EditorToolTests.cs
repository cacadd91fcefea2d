using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The editor's tools, run on the few objects they work on as the editor ran them.</summary>
public class EditorToolTests : EngineTest
{
	static RoadNode Node(float x, float z, params RoadNode[] neighbours)
	{
		GameObject go = new GameObject("Node", typeof(RoadNode), typeof(RoadMesh));
		go.transform.position = new Vector3(x, 0, z);
		RoadNode node = go.GetComponent<RoadNode>();
		foreach (RoadNode n in neighbours)
		{
			node.neighbours.Add(n);
			n.neighbours.Add(node);
		}
		return node;
	}

	[Fact]
	public void RoadMeshesCoverNodesAndTheRoadsBetweenThem()
	{
		// A T-junction J with dead ends west and east, and a right-angled bend C north of it leading east to D.
		RoadNode j = Node(0, 0), c = Node(0, 40, j);
		// Kerbed roads (a 0.2 m kerb at the profile's right edge) between dead ends: at x = 100 the north one made first, at x = 200 the south one.
		RoadNode a = Node(100, 40), b = Node(100, 0, a), e = Node(200, 0);
		RoadNode[] nodes = { j, Node(-40, 0, j), Node(40, 0, j), c, Node(40, 40, c), a, b, Node(200, 40, e), e };
		foreach (RoadNode n in nodes.Skip(5))
			RoadMesh.GetRoadMeshForNode(n).profile = new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0.9f), new Vector3(1, 0.2f, 1) };
		foreach (RoadNode n in nodes)
			RoadMesh.GetRoadMeshForNode(n).GenerateMesh();
		Mesh[] own = nodes.Select(n => n.GetComponentInChildren<MeshFilter>().sharedMesh).ToArray();
		MeshConnector connector = new GameObject("Roads", typeof(MeshConnector)).GetComponent<MeshConnector>();
		connector.GenerateMeshes();
		connector.Clean();
		connector.GenerateMeshes();
		MeshFilter[] roads = ((MeshFilter[])Object.FindObjectsOfType(typeof(MeshFilter))).Where(f => !own.Contains(f.sharedMesh)).ToArray();

		// Junction: strips across 3 mouths, 3 corners of 8 half-strip quads, a middle hull of 24 points.
		Assert.Equal(9 + 3 * 9 * 2 + 24, own[0].vertices.Length);
		Assert.Equal(3 * 8 * 2 + 22, own[0].triangles.Length / 3);
		// Bend: 8 quad strips from the mouth 8 m towards J to the one towards D; a dead end ends in a point.
		Assert.Equal(32, own[3].triangles.Length / 3);
		Assert.Equal(new Vector3(0, 0, -8), own[3].vertices[1]);
		Assert.Equal(new Vector3(8, 0, 0), own[3].vertices[25]);
		Assert.Equal(Vector3.zero, own[4].vertices[25]);
		// A road lays the profile rightwards from its first-made end, so the dead ends' mouths must too: kerb tops at x = -4, then +4.
		Assert.Equal(new Vector3(-4, 0.2f, -8), own[5].vertices[2]);
		Assert.Equal(new Vector3(-4, 0.2f, 8), own[6].vertices[2]);
		Assert.Equal(new Vector3(4, 0.2f, -8), own[7].vertices[2]);
		Assert.Equal(new Vector3(4, 0.2f, 8), own[8].vertices[2]);
		foreach (Mesh m in own.Concat(roads.Select(f => f.sharedMesh)))
		{
			Vector3[] v = m.vertices;
			int[] t = m.triangles;
			for (int i = 0; i < t.Length; i += 3)
				Assert.True(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).y >= -0.001f, "a triangle faces down");
		}

		// After Clean, one straight 24 m road per pair, texture repeated 2.4 times; at each seam the uvs go on (v up to whole repeats).
		var joints = nodes.SelectMany((n, k) => own[k].vertices.Select((q, i) => (p: n.transform.TransformPoint(q), uv: own[k].uv[i]))).ToList();
		Assert.Equal(6, roads.Length);
		foreach (MeshFilter road in roads)
		{
			Vector3[] v = road.sharedMesh.vertices;
			Vector2[] uv = road.sharedMesh.uv;
			Assert.Equal(4, road.sharedMesh.triangles.Length / 3);
			Assert.Equal(2.4f, uv[5].y - uv[0].y, 4);
			for (int i = 0; i < 6; i++)
				Assert.Contains(joints, n => (n.p - road.transform.TransformPoint(v[i])).magnitude < 0.001f && n.uv.x == uv[i].x
					&& Mathf.Abs(Mathf.Repeat(n.uv.y - uv[i].y + 0.5f, 1f) - 0.5f) < 0.001f);
		}
	}

	[Fact]
	public void VegetationTurnsRoundTheWholeCircleAndSailsTurnEachFrame()
	{
		GameObject group = new GameObject("Trees", typeof(VegetationRandomizeGroup));
		for (int i = 0; i < 200; i++)
		{
			GameObject tree = new GameObject("Tree", typeof(VegetationRandomizer));
			tree.transform.parent = group.transform;
			tree.transform.rotation = Quaternion.Euler(10, 0, 0);
			tree.isStatic = true;
		}
		group.GetComponent<VegetationRandomizeGroup>().randomizeAll = true;
		GameObject sails = new GameObject("Molen", typeof(wieken));
		Engine.Frame();
		VegetationRandomizer[] trees = group.GetComponentsInChildren<VegetationRandomizer>();
		float[] turns = trees.Select(t => t.transform.eulerAngles.y).ToArray();
		Assert.True(turns.Max() > 340f && turns.Min() < 20f, "turned between " + turns.Min() + " and " + turns.Max());
		Assert.All(trees, t => Assert.True(Mathf.Abs(t.transform.eulerAngles.x - 10f) < 0.01f && t.gameObject.isStatic && t.showGizmos));
		Assert.False(group.GetComponent<VegetationRandomizeGroup>().randomizeAll);
		Engine.Frame();
		Assert.Equal(8f, sails.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void TextureToolsSetTilingAndAtlasFrames()
	{
		// A kerb 12.8 m long and 0.32 m high with a 1.28 x 0.16 m texture: twice the height, so 5 repeats along.
		GameObject kerb = new GameObject("Kerb", typeof(MeshRenderer));
		kerb.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		kerb.transform.localScale = new Vector3(12.8f, 0.32f, 1f);
		kerb.AddComponent<MatchTextureSize>();
		Engine.Frame();
		Assert.Equal(new Vector2(5f, 1f), kerb.renderer.material.mainTextureScale);

		// A 4 x 2 atlas, frames numbered row by row from the top left.
		Material m = kerb.renderer.material;
		TextureAnimator animator = new TextureAnimator(4, 2, kerb.renderer);
		Assert.Equal(new Vector2(0.25f, 0.5f), m.mainTextureScale);
		animator.SetFrame(6);
		animator.NextFrame();
		Assert.Equal(new Vector2(0.75f, 0f), m.mainTextureOffset);
		animator.NextFrame();
		Assert.Equal(new Vector2(0f, 0.5f), m.mainTextureOffset);

		// Five frames in a row blended: 0.3 of the way lies a fifth past frame 1 towards frame 2.
		m.SetTexture("_Foreground", null);
		m.SetTexture("_Background", null);
		TextureBlender blender = new TextureBlender(5, 1, kerb.renderer);
		blender.SetFrame(0.3f);
		Assert.Equal(new Vector2(0.2f, 0f), m.GetTextureOffset("_Background"));
		Assert.Equal(new Vector2(0.4f, 0f), m.GetTextureOffset("_Foreground"));
		Assert.Equal(0.2f, m.GetColor("_BlendFactor").a, 4);
		blender.NextFrameClamped(5f);
		Assert.Equal(new Vector2(0.8f, 0f), m.GetTextureOffset("_Background"));
		Assert.Equal(0f, m.GetColor("_BlendFactor").a, 4);
	}

	[Fact]
	public void OffAxisCameraShowsItsPartOfTheWholeScreensFrustum()
	{
		Screen.HostSetSize(1600, 900);
		Camera cam = new GameObject("Right", typeof(Camera)).GetComponent<Camera>();
		cam.rect = new Rect(0.5f, 0f, 0.5f, 1f);
		cam.fieldOfView = 90f;
		cam.nearClipPlane = 1f;
		cam.farClipPlane = 101f;
		cam.gameObject.AddComponent<CameraAutoOffAxis>();
		Engine.Frame();

		// The debug box shows the projection, then the off-axis one: x from 0 to the whole screen's half width.
		string[] lines = Engine.screen.Single(i => i.kind == "box").text.Split('\n');
		Assert.Equal("1.12500\t0.00000\t1.00000\t0.00000", lines[5]);
		Assert.Equal("0.00000\t0.00000\t-1.02000\t-2.02000", lines[7]);
	}
}
