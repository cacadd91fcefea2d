// 05_Level_Uitwerking: the road network, its intersections, the traffic on it and the minimap. The host
// lays the roads out and joins their lanes as the editor's road tools did; the game's own generators then
// make the lights, markings, triggers and the zebra crossing's pedestrian from the network.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The network lies on the ground at y = 0 (x east, z north, metres): a loop from (-120, -80) to
	/// (120, 200) with bends at the corners, a middle street along x = 0 and a cross street along z = 80.
	/// C (0, 80) is a crossing with traffic lights and turn lanes, W (-120, 80) a T where the west side has
	/// priority, N (0, 200) an unsignalled T, S (0, -80) and E (120, 80) plain T's, Z (0, 30) a zebra
	/// crossing. Zones: the east side 80, the middle and cross streets 30, the rest of the loop 50. Roads are
	/// 12 m wide; lanes run 2 m right of the centre line.
	/// </summary>
	static readonly string[] trafficJunctions =
	{
		"SW -120 -80 50", "S 0 -80 50", "SE 120 -80 80", "E 120 80 80", "NE 120 200 80", "N 0 200 50",
		"NW -120 200 50", "W -120 80 50", "C 0 80 30", "Z 0 30 30",
	};
	static readonly string[] trafficStreets =
	{
		"SW S 50", "S SE 50", "SE E 80", "E NE 80", "NE N 50", "N NW 50", "NW W 50", "W SW 50",
		"S Z 30", "Z C 30", "C N 30", "W C 30", "C E 30",
	};
	const float roadWidth = 12f;

	static void LevelTraffic()
	{
		// ---------------------------------------------------------------- roads
		Transform network = Obj("Road Network").transform;
		Transform surfaces = Obj("Road Surfaces").transform;
		Dictionary<string, RoadNode> junctions = new Dictionary<string, RoadNode>();
		foreach (string line in trafficJunctions)
		{
			string[] w = line.Split(' ');
			junctions[w[0]] = TrafficNode(network, w[0], new Vector3(int.Parse(w[1]), 0f, int.Parse(w[2])), w[3], RoadCurveType.curved);
		}
		RoadNode crossing = junctions["C"];
		crossing.internalLaneCount = 3;
		crossing.internalLaneLength = 5f;
		crossing.externalLaneLength = 15f;
		crossing.GetComponent<RoadMesh>().meshWidth = 6f;

		List<List<RoadNode>> streets = new List<List<RoadNode>>();
		foreach (string line in trafficStreets)
		{
			string[] w = line.Split(' ');
			streets.Add(TrafficStreet(network, junctions[w[0]], junctions[w[1]], w[2]));
		}

		// The road surfaces the wheels stand on: a box per street between the junctions' mouths and a
		// square per junction, tagged with the zone.
		for (int i = 0; i < streets.Count; i++)
		{
			List<RoadNode> street = streets[i];
			RoadNode a = street[0], b = street[street.Count - 1];
			TrafficSurface(surfaces, (Vector3)a.DataOf(street[1])["ConnectionPoint"], (Vector3)b.DataOf(street[street.Count - 2])["ConnectionPoint"], roadWidth, trafficStreets[i].Split(' ')[2]);
		}
		foreach (RoadNode node in junctions.Values)
		{
			float reach = (((Vector3)node.neighbourData[0]["ConnectionPoint"]) - node.transform.position).magnitude;
			Vector3 half = new Vector3(Mathf.Max(reach, roadWidth / 2f), 0f, 0f);
			TrafficSurface(surfaces, node.transform.position - half, node.transform.position + half, 2f * Mathf.Max(reach, roadWidth / 2f), node.tag);
		}

		// ---------------------------------------------------------------- lanes
		// A navigation point at every mouth of a node; a node with more lanes inside than on its roads
		// (the crossing's turn lanes) has its main entry at the mouth and an outer point where the road
		// widens, which Initialize pushes out by externalLaneLength.
		GameObject navigation = Obj("Navigation");
		Dictionary<NavigationPoint, List<NavigationConnection>> lanes = new Dictionary<NavigationPoint, List<NavigationConnection>>();
		Dictionary<RoadNode, Dictionary<RoadNode, NavigationPoint>> exits = new Dictionary<RoadNode, Dictionary<RoadNode, NavigationPoint>>();
		Dictionary<RoadNode, Dictionary<RoadNode, NavigationPoint>> entries = new Dictionary<RoadNode, Dictionary<RoadNode, NavigationPoint>>();
		foreach (RoadNode node in (RoadNode[])Object.FindObjectsOfType(typeof(RoadNode)))
		{
			exits[node] = new Dictionary<RoadNode, NavigationPoint>();
			entries[node] = new Dictionary<RoadNode, NavigationPoint>();
			foreach (RoadNode other in node.neighbours)
			{
				Vector3 mouth = (Vector3)node.DataOf(other)["ConnectionPoint"];
				NavigationPoint main = TrafficPoint(navigation.transform, node.name + " > " + other.name, mouth, lanes);
				exits[node][other] = entries[node][other] = main;
				if (node.laneCount == node.internalLaneCount)
				{
					main.Initialize(node);
					continue;
				}
				main.InitializeInternal(node);
				NavigationPoint outer = TrafficPoint(navigation.transform, node.name + " > " + other.name + " (outer)", mouth, lanes);
				outer.Initialize(node);
				entries[node][other] = outer;
				// From the outer point into the right lane and into the left-turn lane.
				Vector3 d = (main.transform.position - outer.transform.position) / 3f;
				TrafficLane(outer, main, d, -d, Rightmost(outer), Rightmost(main), lanes);
				TrafficLane(outer, main, d, -d, Rightmost(outer), 0f, lanes);
			}
			// Through the node, from every mouth to every other one; at turn lanes a left turn starts in
			// the left lane.
			foreach (NavigationPoint a in exits[node].Values)
				foreach (NavigationPoint b in exits[node].Values)
					if (a != b)
					{
						Vector3 c = node.transform.position;
						bool left = Vector3.Dot(Vector3.Cross((c - a.transform.position).normalized, Vector3.up), (c - b.transform.position).normalized) < -0.3f;
						float from = left && node.laneCount != node.internalLaneCount ? 0f : Rightmost(a);
						TrafficLane(a, b, a.controlVector, b.controlVector, from, Rightmost(b), lanes);
					}
		}
		// Along the roads, both ways.
		foreach (List<RoadNode> street in streets)
			for (int i = 0; i + 1 < street.Count; i++)
			{
				RoadNode x = street[i], y = street[i + 1];
				TrafficRoad(exits[x][y], entries[y][x], lanes);
				TrafficRoad(exits[y][x], entries[x][y], lanes);
			}
		foreach (KeyValuePair<NavigationPoint, List<NavigationConnection>> p in lanes) p.Key.neighbours = p.Value.ToArray();

		// ---------------------------------------------------------------- intersections
		// Made by the game's generators, as the editor ran them (TrafficControl.Init).
		GameObject trigger = Engine.Prefab(() => TrafficBox("PlayerTrigger", new Vector3(16f, 4f, 2f), true, typeof(PlayerTrigger)));
		GameObject marking = Engine.Prefab(() => Obj("Line"));
		Add<TrafficLightControl>(TrafficControlObject("Traffic Lights", crossing), c =>
		{
			c.intersection = crossing;
			c.triggerPrefab = trigger;
			c.visualPrefab = Engine.Prefab(TrafficSignalPost);
			c.stopLinePrefab = c.dottedLinePrefab = marking;
			c.arrowLeftPrefab = Engine.Prefab(() => TrafficArrow("Arrow Left"));
			c.arrowRightPrefab = Engine.Prefab(() => TrafficArrow("Arrow Right"));
			c.arrowStraightPrefab = Engine.Prefab(() => TrafficArrow("Arrow Straight"));
			c.lightsLeftTextures = TrafficLightArt("left");
			c.lightsRightTextures = TrafficLightArt("right");
			c.lightsStraightTextures = TrafficLightArt("straight");
		}).Init();
		Add<PriorityIntersectionControl>(TrafficControlObject("Priority Crossing", junctions["W"]), c =>
		{
			c.intersection = junctions["W"];
			c.triggerPrefab = trigger;
			c.stopMarkingPrefab = marking;
		}).Init();
		Add<EqualIntersection>(TrafficControlObject("Crossing", junctions["N"]), c =>
		{
			c.intersection = junctions["N"];
			c.triggerPrefab = trigger;
		}).Init();
		Add<ZebraCrossing>(TrafficControlObject("Zebra Crossing", junctions["Z"]), c =>
		{
			c.intersection = junctions["Z"];
			c.triggerPrefab = trigger;
			c.defaultViolationType = ViolationType.zebra;
			c.zebraSripesPrefab = marking;
			c.zebraTriggerPrefab = Engine.Prefab(() => TrafficBox("Zebra Trigger", new Vector3(1f, 3f, 24f), true, typeof(ZebraTrigger)));
			c.pedestrianPrefab = Engine.Prefab(() => TrafficWalker("Pedestrian", "Pedestrian", "Walk", "Stand"));
		}).Init();

		// ---------------------------------------------------------------- traffic
		Obj("RoutePlanner", null, "RoutePlanner").AddComponent<RoutePlanner>();
		Add<AISpawner>(Obj("AISpawner"), s =>
		{
			s.number = 16;
			s.navigationRoot = navigation;
			s.aiPrefabs = new[]
			{
				new AIPrefab { prefab = Engine.Prefab(() => TrafficCar("AI Car", PlanType.random)), ratio = 0.7f, atLeast = 1 },
				new AIPrefab { prefab = Engine.Prefab(() => TrafficCar("AI Car Straight", PlanType.straightest)), ratio = 0.3f, atLeast = 1 },
			};
		});
		// A cyclist 1.5 m right of the northbound lane of the middle street, before the crossing.
		GameObject cyclist = TrafficWalker("Cyclist", "Cyclist", "Cycle");
		cyclist.transform.position = new Vector3(4.5f, 0f, 56f);
		Add<CyclistControl>(cyclist, c => c.speed = 15f);

		// ---------------------------------------------------------------- minimap
		// Painted from the network as the editor's SetMap did; the map mesh shows it, the dashboard's
		// minimap camera follows the car over it.
		MinimapControl minimap = MinimapControl.Create(null);
		minimap.innerBrush = TrafficBrush(3, 1f);
		minimap.outerBrush = TrafficBrush(5, 0.5f);
		minimap.indicator = Art("minimap_indicator", 16, 16);
		minimap.size = new Vector2(256f, 256f);
		minimap.SetMap(crossing);
		GameObject map = Obj("Minimap Map");
		map.transform.position = new Vector3(0f, -500f, 0f);
		map.AddComponent<MeshFilter>().sharedMesh = TrafficQuad();
		TrafficPaint(map, "minimap");
		map.AddComponent<LoadMap>();
		Dashboard dashboard = (Dashboard)Object.FindObjectOfType(typeof(Dashboard));
		Camera cam = dashboard.minimapCam;
		// The camera moves and turns in the frame, which lies on the map facing it.
		GameObject frame = Obj("Minimap Frame", map.transform);
		frame.transform.localPosition = new Vector3(0f, 0f, -10f);
		frame.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
		cam.transform.parent = frame.transform;
		cam.orthographic = true;
		cam.orthographicSize = MiniMapCameraPositioning.baseOrtho;
		Add<MiniMapCameraPositioning>(cam.gameObject, p => p.map = map.transform);
		Add<MiniMapMarker>(Obj("MiniMapMarker", cam.transform, "MiniMapMarker"), m =>
		{
			m.transform.localPosition = new Vector3(0f, 0f, 1f);
			m.indicator = Art("minimap_mark", 16, 16);
			m.pointer = Art("minimap_pointer", 16, 16);
			m.prefab = Engine.Prefab(() => { GameObject g = Obj("Marker"); TrafficPaint(g, "marker"); return g; });
		});
		GameObject icon = Obj("Player Icon", cam.transform);
		icon.transform.localPosition = new Vector3(0f, 0f, 1f);
		TrafficPaint(icon, "player_icon");
		icon.AddComponent<PlayerIconScaler>();
		Add<Minimap3rdPerson>(dashboard.gameObject, m => m.mapCam = cam);
	}

	// ------------------------------------------------------------ building blocks of the network
	static RoadNode TrafficNode(Transform parent, string name, Vector3 position, string zone, RoadCurveType type)
	{
		GameObject go = Obj(name, parent, zone);
		go.transform.position = position;
		go.AddComponent<RoadMesh>();
		return Add<RoadNode>(go, n => n.type = type);
	}

	/// <summary>
	/// The nodes from a to b joined in a row. Where the street's zone differs from a junction's, a straight
	/// node of the street's zone stands 30 m from that junction: the AI takes the speed of the node it
	/// drives to.
	/// </summary>
	static List<RoadNode> TrafficStreet(Transform parent, RoadNode a, RoadNode b, string zone)
	{
		List<RoadNode> street = new List<RoadNode> { a };
		Vector3 way = (b.transform.position - a.transform.position).normalized * 30f;
		if (a.tag != zone)
			street.Add(TrafficNode(parent, a.name + "-" + b.name + " " + zone, a.transform.position + way, zone, RoadCurveType.straight));
		if (b.tag != zone)
			street.Add(TrafficNode(parent, b.name + "-" + a.name + " " + zone, b.transform.position - way, zone, RoadCurveType.straight));
		street.Add(b);
		for (int i = 0; i + 1 < street.Count; i++)
		{
			street[i].neighbours.Add(street[i + 1]);
			street[i + 1].neighbours.Add(street[i]);
		}
		return street;
	}

	/// <summary>A thin box on the Road layer from a to b, its top a little above the ground.</summary>
	static void TrafficSurface(Transform parent, Vector3 a, Vector3 b, float width, string zone)
	{
		GameObject go = Obj("Road " + zone, parent, zone);
		go.layer = LayerMask.NameToLayer("Road");
		go.transform.position = (a + b) / 2f + new Vector3(0f, -0.09f, 0f);
		go.transform.rotation = Quaternion.LookRotation(b - a);
		Add<BoxCollider>(go, c => c.size = new Vector3(width, 0.2f, (b - a).magnitude));
	}

	static NavigationPoint TrafficPoint(Transform parent, string name, Vector3 position, Dictionary<NavigationPoint, List<NavigationConnection>> lanes)
	{
		GameObject go = Obj(name, parent);
		go.transform.position = position;
		NavigationPoint p = go.AddComponent<NavigationPoint>();
		lanes[p] = new List<NavigationConnection>();
		return p;
	}

	/// <summary>How far right of the middle a point's outer lane lies.</summary>
	static float Rightmost(NavigationPoint p) { return p.spread * (p.laneCount - 1) / 2f; }

	/// <summary>
	/// A lane from a to b that starts fromRight metres right of its way at a and ends toRight metres right
	/// of its way at b (NavigationConnection counts lanes from the left of its control vectors).
	/// </summary>
	static void TrafficLane(NavigationPoint a, NavigationPoint b, Vector3 control1, Vector3 control2, float fromRight, float toRight, Dictionary<NavigationPoint, List<NavigationConnection>> lanes)
	{
		int laneFrom = Mathf.RoundToInt((a.laneCount - 1) / 2f - fromRight / a.spread);
		int laneTo = Mathf.RoundToInt((b.laneCount - 1) / 2f + toRight / b.spread);
		lanes[a].Add(new NavigationConnection(a, b, control1, control2, laneFrom, laneTo));
	}

	/// <summary>The right-hand lane of the road from a mouth to the facing mouth of the next node.</summary>
	static void TrafficRoad(NavigationPoint a, NavigationPoint b, Dictionary<NavigationPoint, List<NavigationConnection>> lanes)
	{
		Vector3 d = (b.transform.position - a.transform.position) / 3f;
		TrafficLane(a, b, d, -d, Rightmost(a), Rightmost(b), lanes);
	}

	// ------------------------------------------------------------ prefabs and parts
	static GameObject TrafficControlObject(string name, RoadNode node)
	{
		GameObject go = Obj(name + " " + node.name);
		go.transform.position = node.transform.position;
		return go;
	}

	static MeshRenderer TrafficPaint(GameObject go, string material)
	{
		return Add<MeshRenderer>(go, r => r.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = material });
	}

	static GameObject TrafficBox(string name, Vector3 size, bool trigger, System.Type component)
	{
		GameObject go = Obj(name);
		Add<BoxCollider>(go, c => { c.size = size; c.isTrigger = trigger; });
		go.AddComponent(component);
		return go;
	}

	static GameObject TrafficArrow(string name)
	{
		GameObject go = Obj(name);
		go.transform.localScale = new Vector3(3f, 1f, 1f);
		return go;
	}

	/// <summary>Red, orange and green art of one kind of light head.</summary>
	static Texture2D[] TrafficLightArt(string kind)
	{
		return new[] { Art("light_" + kind + "_red"), Art("light_" + kind + "_orange"), Art("light_" + kind + "_green") };
	}

	/// <summary>
	/// A signal post with a head for right turns, straight on and left turns (positioning 0, 1, 2), each on
	/// its own arm, with three glows; it culls its graphics beyond 80 m from the player.
	/// </summary>
	static GameObject TrafficSignalPost()
	{
		GameObject post = Obj("Signal Post");
		List<MonoBehaviour> heads = new List<MonoBehaviour>();
		for (int i = 0; i < 3; i++)
		{
			GameObject arm = Obj("Arm " + i, post.transform);
			GameObject head = Obj("Head " + i, arm.transform);
			head.transform.localPosition = new Vector3(0f, 3f, 0f);
			TrafficPaint(head, "light_head");
			List<Renderer> glows = new List<Renderer>();
			foreach (string colour in new[] { "red", "orange", "green" })
				glows.Add(TrafficPaint(Obj("Glow " + colour, head.transform), "glow_" + colour));
			int positioning = i;
			heads.Add(Add<TrafficLightVisual>(head, v => { v.positioning = positioning; v.glows = glows.ToArray(); }));
		}
		Add<GraphicDisabler>(post, g => { g.scripts = heads.ToArray(); g.range = 80f; });
		return post;
	}

	/// <summary>A pedestrian or a cyclist: a kinematic body with a box tagged as such and a model with its clips.</summary>
	static GameObject TrafficWalker(string name, string tag, params string[] clips)
	{
		GameObject go = Obj(name, null, tag);
		Add<BoxCollider>(go, c => { c.size = new Vector3(0.6f, 1.8f, tag == "Cyclist" ? 1.8f : 0.6f); c.center = new Vector3(0f, 0.9f, 0f); });
		Add<Rigidbody>(go, r => { r.isKinematic = true; r.useGravity = false; });
		GameObject model = Obj("Model", go.transform);
		TrafficPaint(model, name.ToLower());
		Animation anim = model.AddComponent<Animation>();
		foreach (string clip in clips) anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		return go;
	}

	/// <summary>An AI car: a kinematic body on the Vehicle layer, wheels, body, lamps and its sounds.</summary>
	static GameObject TrafficCar(string name, PlanType plan)
	{
		GameObject car = Obj(name, null, "Car");
		car.layer = LayerMask.NameToLayer("Vehicle");
		Add<BoxCollider>(car, c => { c.size = new Vector3(1.8f, 1.5f, 4.4f); c.center = new Vector3(0f, 0.75f, 0f); });
		Add<Rigidbody>(car, r => { r.isKinematic = true; r.useGravity = false; });
		MeshRenderer body = TrafficPaint(Obj("Body", car.transform), "car_body");
		List<Renderer> wheels = new List<Renderer>();
		foreach (string w in new[] { "FL", "FR", "RL", "RR" })
			wheels.Add(TrafficPaint(Obj("Wheel " + w, car.transform), "wheel"));
		List<Renderer> headlights = new List<Renderer>();
		foreach (string side in new[] { "Left", "Right" })
			headlights.Add(TrafficPaint(Obj("Headlight " + side, car.transform), "headlight"));
		Add<CarLights>(car, l => l.lights = headlights.ToArray());
		TrafficLamp(car, "Indicator Left", ControlType.directionLeft);
		TrafficLamp(car, "Indicator Right", ControlType.directionRight);
		TrafficLamp(car, "Brake Lights", ControlType.brake);
		Add<AIControl>(car, a =>
		{
			a.wheelRenderers = wheels.ToArray();
			a.bodyRenderers = new Renderer[] { body };
			a.routePlan = plan;
		});
		Add<AIAudioEffects>(car, a =>
		{
			a.horn = Clip("sfx_horn", 0.6f);
			a.fastBrake = Clip("sfx_brake_fast", 1f);
			a.endBrake = Clip("sfx_brake_end", 0.5f);
		});
		return car;
	}

	static void TrafficLamp(GameObject car, string name, ControlType type)
	{
		GameObject lamp = Obj(name, car.transform);
		TrafficPaint(lamp, "lamp");
		Add<VehicleLightControl>(lamp, l => l.type = type);
	}

	/// <summary>A round brush of the given width, white with the given alpha at its middle.</summary>
	static Texture2D TrafficBrush(int width, float alpha)
	{
		Texture2D brush = new Texture2D(width, width);
		float r = width / 2f;
		for (int x = 0; x < width; x++)
			for (int y = 0; y < width; y++)
				brush.SetPixel(x, y, new Color(1f, 1f, 1f, new Vector2(x + 0.5f - r, y + 0.5f - r).magnitude <= r ? alpha : 0f));
		brush.Apply();
		return brush;
	}

	/// <summary>A unit quad in the xy plane.</summary>
	static Mesh TrafficQuad()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) };
		mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
		mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
		mesh.RecalculateBounds();
		return mesh;
	}
}
