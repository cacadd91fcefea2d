using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The level's road network, intersections, traffic and minimap (L12-L16, L18, E1, E2) as the host assembles them.</summary>
public class TrafficTests : EngineTest
{
	/// <summary>Enters the level, presses Start and puts the car in the middle street's northbound lane at the origin.</summary>
	Transform Enter()
	{
		StartGame("http://127.0.0.1:9/");
		Engine.LoadScene("05_Level_Uitwerking");
		for (int i = 0; i < 100 && !PauseMenu.paused; i++) Engine.Frame();
		Program.Command("click STARTBUTTON");
		Transform car = GameObject.FindWithTag("Player").transform;
		car.position = new Vector3(2f, 0.7f, 0f);
		car.rotation = Quaternion.identity;
		Engine.Frame();
		return car;
	}

	static T[] All<T>() where T : UnityEngine.Object { return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)); }
	static T One<T>() where T : UnityEngine.Object { return All<T>()[0]; }
	static NavigationPoint Point(string name) { return All<NavigationPoint>().Single(p => p.name == name); }
	/// <summary>Puts a running car at the start of the lane from one point to another, with a route planned from there.</summary>
	static AIControl Drive(string from, string to, PlanType plan, AIControl car = null)
	{
		car = car ?? All<AIControl>().First(c => c.running);
		Route route = One<RoutePlanner>().FindRoute(Point(from).neighbours.First(c => c.destination.name == to), 15, plan);
		car.SetRoute(route);
		car.transform.position = route.first.curve.Evaluate(0f);
		Engine.Frame();
		return car;
	}
	static bool Until(Func<bool> condition, float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end; Engine.Frame())
			if (condition()) return true;
		return condition();
	}
	static void RunTo(float time) { while (Time.time < time) Engine.Frame(); }
	static bool Honking(AIControl car)
	{
		return All<AudioSource>().Any(s => s.isPlaying && s.clip.name == "sfx_horn" && s.transform.parent == car.transform);
	}
	static Texture Shown(TrafficLightVisual v) { return v.renderer.material.GetTexture("_MainTex"); }

	[Fact]
	public void E1_IntersectionsAreGeneratedFromTheNetwork()
	{
		Enter();
		TrafficLightControl lights = One<TrafficLightControl>();
		NavigationPoint[] entries = lights.affectedNavigationPoints.Where(p => p.isMainEntry).ToArray();
		Assert.Equal(4, entries.Length);
		// A light for each turn from each entry, phases in which no two lights lead into one lane.
		Assert.Equal(12, lights.allLights.Length);
		Assert.All(lights.allLights, l => Assert.True(l.visible && l.directions.Length == 1));
		Assert.All(lights.allLights, l => Assert.Contains(lights.allConfigs, c => c.on.Contains(l)));
		Assert.All(lights.allConfigs, c => Assert.Equal(c.on.Length, c.on.Select(l => l.directions[0].connection.destination).Distinct().Count()));
		// A post per entry whose heads show the entry's lights, stop lines and arrows, and a player trigger.
		Assert.Equal(12, lights.GetComponentsInChildren<TrafficLightVisual>().Select(v => v.number).Distinct().Count());
		Assert.True(lights.transform.Cast<Transform>().Count(t => t.name == TrafficLightControl.lineName) >= 4 * 4);
		PlayerTrigger[] triggers = lights.GetComponentsInChildren<PlayerTrigger>();
		Assert.Equal(entries, triggers.Select(t => t.matchingNode).OrderBy(p => Array.IndexOf(entries, p)));
		Assert.All(triggers, t => Assert.Equal(3, t.matchingLights.Length));

		PriorityIntersectionControl priority = One<PriorityIntersectionControl>();
		Assert.Equal(new[] { "W > SW", "W > NW" }, new[] { priority.priorityA.name, priority.priorityB.name });
		Assert.Equal(3, priority.trafficTriggers.Length);
		Assert.Equal(6, priority.allLights.Length);
		Assert.Single(priority.transform.Cast<Transform>(), t => t.name == "Traffic Light (Stop Markings)");

		ZebraCrossing zebra = One<ZebraCrossing>();
		Assert.Equal(2, zebra.allLights.Length);
		Assert.Equal(zebra.allLights, zebra.GetComponentsInChildren<ZebraTrigger>().Select(t => t.trafficLight));
		Assert.Equal(zebra.transform, zebra.myPedestrian.parent);
		Assert.NotNull(zebra.transform.Find(ZebraCrossing.zebraName));
	}

	[Fact]
	public void E2_LanesJoinUpAndGiveThePositionsTheTrafficDrivesOn()
	{
		Enter();
		// Every lane leads on into another that starts where it ends.
		NavigationConnection[] lanes = All<NavigationPoint>().SelectMany(p => p.neighbours).ToArray();
		Assert.All(lanes, c => Assert.Contains(c.destination.neighbours, n => Utils.ApproximatelyEqual(n.startLocation, c.endLocation)));
		// A straight road is a line in the right-hand lane, a bend a Bezier between its mouths.
		Curve road = Point("S-Z 30 > Z").neighbours.Single(c => c.destination.name == "Z > S-Z 30").curve;
		Assert.IsType<Line>(road);
		Assert.Equal(64f, road.length, 3);
		Assert.Equal(new Vector3(2f, 0f, -42f), road.Evaluate(0f));
		Curve bend = Point("SW > W").neighbours.Single(c => c.destination.name == "SW > S").curve;
		Assert.IsType<Bezier>(bend);
		Assert.Equal(new Vector3(-122f, 0f, -72f), bend.Evaluate(0f));
		Assert.Equal(new Vector3(-112f, 0f, -82f), bend.Evaluate(1f));
		Assert.InRange(bend.length, 15.0f, 15.3f);
		// The cars stand on their lanes.
		Engine.Run(2f);
		Assert.All(All<AIControl>().Where(c => c.running), c =>
		{
			float t;
			Assert.True((c.CurrentConnection().curve.ClosestPointOnCurve(c.transform.position, 10, out t) - c.transform.position).magnitude < 0.05f);
		});

		// The older tools: a closed curve through handles rounds each corner, waypoints number and turn along their chain.
		CurveObject loop = new GameObject("Curve").AddComponent<CurveObject>();
		loop.privatePoints = new[] { new PointHandle(Vector3.zero), new PointHandle(new Vector3(10, 0, 0)), new PointHandle(new Vector3(10, 0, 10)), new PointHandle(new Vector3(0, 0, 10)) };
		loop.Validate();
		Assert.Equal(loop.curve.Evaluate(0f), loop.curve.Evaluate(1f));
		Assert.InRange(loop.curve.length, 4 * (4 + 6 / Mathf.Sqrt(2)), 40f);
		Waypoint[] way = Enumerable.Range(0, 3).Select(i => new GameObject("w").AddComponent<Waypoint>()).ToArray();
		way[1].transform.position = new Vector3(0, 0, 10);
		way[2].transform.position = new Vector3(10, 0, 10);
		way[0].next = way[1];
		way[0].alternative = way[2];
		way[1].next = way[2];
		way[0].Renumber();
		way[0].Orient();
		Assert.Equal(new[] { "Waypoint 0", "Waypoint 1", "Waypoint 2" }, way[0].ObtainAllNodes().Select(w => w.name));
		Assert.True(Vector3.Angle(Vector3.right, way[1].transform.forward) < 0.01f);
	}

	[Fact]
	public void L12_LightsCycleGreenOrangeRedTheirHeadsFollowAndFarPostsAreCulled()
	{
		Transform player = Enter();
		TrafficLightControl control = One<TrafficLightControl>();
		TrafficLightVisual[] heads = control.GetComponentsInChildren<TrafficLightVisual>();
		GraphicDisabler[] posts = control.GetComponentsInChildren<GraphicDisabler>();
		Func<GraphicDisabler, bool> near = g => (g.transform.position - player.position).magnitude < g.range;
		Assert.Contains(posts, g => near(g));
		Assert.Contains(posts, g => !near(g));
		Assert.All(posts.Where(g => !near(g)), g => Assert.All(g.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled)));
		Assert.All(posts.Where(near), g => Assert.All(g.GetComponentsInChildren<TrafficLightVisual>(), h => Assert.True(h.renderer.enabled)));

		// A light of the first phase that the second phase turns off, with its head on a post in view.
		TrafficLight light = control.allConfigs[0].on.First(l => control.allConfigs[1].off.Contains(l) && heads.Any(h => h.number.ToString() == l.name.Split(' ').Last() && near(h.transform.parent.parent.GetComponent<GraphicDisabler>())));
		TrafficLightVisual head = heads.Single(h => h.number.ToString() == light.name.Split(' ').Last());
		RunTo(3f);
		Assert.All(control.allConfigs[0].on, l => Assert.Equal(LightColor.green, l.color));
		Assert.All(control.allConfigs[0].off, l => Assert.Equal(LightColor.red, l.color));
		Assert.Same(head.lightTextures[2], Shown(head));
		RunTo(7.5f);
		Assert.Equal(LightColor.orange, light.color);
		Assert.Same(head.lightTextures[1], Shown(head));
		Assert.True(head.glows[1].enabled && !head.glows[2].enabled);
		RunTo(8.5f);
		Assert.Equal(LightColor.red, light.color);
		Assert.Same(head.lightTextures[0], Shown(head));
		Assert.All(control.allConfigs[1].on.Except(control.allConfigs[0].on), l => Assert.Equal(LightColor.red, l.color));
		RunTo(9.5f);
		Assert.All(control.allConfigs[1].on, l => Assert.Equal(LightColor.green, l.color));
	}

	[Fact]
	public void L13_ASideRoadCarWaitsWhileACarOnThePriorityRoadPasses()
	{
		Transform player = Enter();
		PriorityIntersectionControl crossing = One<PriorityIntersectionControl>();
		NavigationPoint side = crossing.affectedNavigationPoints.Single(p => p != crossing.priorityA && p != crossing.priorityB);
		// A lane added to the side road's trigger while the level runs is tracked as well.
		TrafficTrigger trigger = crossing.trafficTriggers.First(t => t.matchingConnections[0].connection.source == side);
		trigger.Add(trigger.matchingConnections[0]);
		Assert.Empty(trigger.OccupiedConnections());
		// The player's car stands on the priority road, in the lane into the crossing from the south.
		player.position = new Vector3(-118f, 0.7f, 68f);
		AIControl car = Drive("W-C 30 > W", side.name, PlanType.random);
		TrafficLight light = crossing.allLights.Single(l => car.IsOnConnection(l.directions[0].connection) && l.directions[0].connection.source == side);
		Assert.True(Until(() => car.currentSpeed < 2f && (car.transform.position - car.CurrentConnection().endLocation).magnitude < 4f, 7f));
		Assert.Equal(LightColor.red, light.color);
		Assert.InRange((car.transform.position - car.CurrentConnection().endLocation).magnitude, 2.2f, 4f);
		Assert.True(car.leftDirectionOn || car.rightDirectionOn);
		Engine.Run(1f);
		Assert.True(car.currentSpeed < 2f && car.CurrentConnection().destination == side);
		// The way clear, it drives on through the crossing.
		player.position += new Vector3(0f, 0f, -30f);
		Assert.True(Until(() => light.color == LightColor.green, 0.5f));
		Assert.True(Until(() => car.CurrentConnection().source == side, 4f));
	}

	[Fact]
	public void L14_CarsDriveTheirZoneSpeedStopAtRedQueueAndSwitchOffFarAway()
	{
		Transform player = Enter();
		AIControl[] cars = All<AIControl>();
		Assert.Equal(One<AISpawner>().number, cars.Length);
		Assert.Contains(cars, c => !c.running);
		Assert.All(cars.Where(c => (c.transform.position - player.position).magnitude > c.shutDownDistance), c => Assert.False(c.running || c.enabled || c.bodyRenderers[0].enabled));
		Assert.All(cars.Where(c => (c.transform.position - player.position).magnitude <= 100f), c => Assert.True(c.running && c.bodyRenderers[0].enabled));

		// Routes: the straightest plan takes the lane for straight on at the crossing.
		Route plan = One<RoutePlanner>().FindRoute(Point("W-C 30 > C").neighbours.Single(c => c.destination.name == "C > W-C 30 (outer)"), 2, PlanType.straightest);
		Assert.Equal("C > E-C 30", plan[2].destination.name);

		// Two cars drive up to the crossing's red light from the south, the second behind the first.
		NavigationConnection straight = Point("C > Z").neighbours.Single(c => c.destination.name == "C > N-C 30" && c.sourceLane == 0);
		TrafficLight red = TrafficControl.FindLight(straight);
		AIControl first = Drive("C > Z (outer)", "C > Z", PlanType.straightest);
		Assert.True(first.IsOnConnection(straight));
		AIControl second = Drive("Z > C", "C > Z (outer)", PlanType.straightest, cars.First(c => c.running && c != first));
		Assert.True(Until(() => first.currentSpeed < 2.5f && (straight.startLocation - first.transform.position).magnitude < 4.5f, 8f));
		Assert.Equal(LightColor.red, red.color);
		Assert.InRange(first.targetSpeed, 28f, 32f);
		Assert.True(second.currentSpeed < 10f);
		Assert.InRange((first.transform.position - second.transform.position).magnitude, 7.2f, 16f);

		// A start point with a single way out gets its car, also when it is the last one left.
		AISpawner spawner = One<AISpawner>();
		NavigationPoint start = All<NavigationPoint>().First(p => p.neighbours.Length > 0 && !p.blocked && !p.neighbours[0].destination.blocked);
		start.neighbours = start.neighbours.Take(1).ToArray();
		FieldInfo points = typeof(AISpawner).GetField("points", BindingFlags.NonPublic | BindingFlags.Instance);
		points.SetValue(spawner, new List<NavigationPoint> { start, start });
		spawner.SpawnCar(cars.Length, spawner.aiPrefabs[0].prefab);
		points.SetValue(spawner, new List<NavigationPoint> { start });
		spawner.SpawnCar(cars.Length + 1, spawner.aiPrefabs[0].prefab);
		Assert.Equal(cars.Length + 2, All<AIControl>().Length);
	}

	[Fact]
	public void L15_PedestrianCrossesOnRedCarsStopAndThePlayerPassingIsFined()
	{
		Enter();
		ZebraCrossing zebra = One<ZebraCrossing>();
		Transform walker = zebra.myPedestrian;
		Vector3 start = walker.position;
		TrafficLight southbound = zebra.allLights.Single(l => l.directions[0].connection.source.name == "Z > C");
		TrafficLight northbound = zebra.allLights.Single(l => l != southbound);
		// A car comes down to the crossing as the pedestrian sets foot on it: the light turns red, the car stops.
		RunTo(3f);
		Assert.Equal(LightColor.green, southbound.color);
		AIControl car = Drive("C > Z", "Z > C", PlanType.straightest);
		Assert.True(Until(() => southbound.color == LightColor.red, 3f));
		Assert.True(Mathf.Abs(walker.position.x) < 6f && (walker.position - start).magnitude > 5f);
		// Halfway over, the other lane's light turns red too; the car waits at the crossing.
		Assert.True(Until(() => northbound.color == LightColor.red, 5f));
		Assert.True(southbound.color == LightColor.red && car.currentSpeed < 5f && car.transform.position.z > 40f);
		// The player drives through and is fined.
		Input.HostAxis("Vertical", 1f);
		Assert.True(Until(() => TrafficViolations.violations.Any(v => v.type == ViolationType.zebra), 5f));
		Assert.Contains(Engine.screen, i => i.text == "JE REED GEVAARLIJK OVER HET ZEBRAPAD!");
		// The pedestrian across, both lights are green again and the car drives on.
		Input.HostAxis("Vertical", 0f);
		Assert.True(Until(() => northbound.color == LightColor.green && southbound.color == LightColor.green, 3f));
		Assert.True(Until(() => car.transform.position.z < 22f, 4f));
	}

	[Fact]
	public void L14_ABlockedCarHonksEachTimeItIsHeldUp()
	{
		Transform player = Enter();
		AIControl car = Drive("S-Z 30 > Z", "Z > S-Z 30", PlanType.straightest);
		Engine.Run(1f);
		for (int i = 0; i < 2; i++)
		{
			player.rotation = car.transform.rotation;
			player.position = car.transform.position + car.transform.forward * 6.4f + Vector3.up * 0.6f;
			Assert.True(Until(() => car.waiting, 0.5f));
			Assert.True(Until(() => Honking(car), 3f));
			player.position += new Vector3(40f, 0f, 0f);
			Assert.True(Until(() => !car.waiting && !Honking(car), 1f));
		}
	}

	[Fact]
	public void L16_TheCyclistRidesItsLaneAndTurnsOffAtTheCrossing()
	{
		Enter();
		Transform cyclist = One<CyclistControl>().transform;
		// A second one, 1.5 m left of the same lane, keeps to its side.
		Transform left = ((GameObject)UnityEngine.Object.Instantiate(cyclist.gameObject, new Vector3(1.5f, 0f, 56f), Quaternion.identity)).transform;
		Vector3 from = cyclist.position;
		Engine.Run(1f);
		Assert.InRange((cyclist.position - from).magnitude, 4.0f, 4.3f);
		Assert.InRange(cyclist.position.x, 4.4f, 5.6f);
		Assert.InRange(left.position.x, 1.0f, 2.0f);
		// At the crossing it takes the right turn, of right and straight on.
		Assert.True(Until(() => cyclist.position.x > 12f, 6f));
		Assert.InRange(cyclist.position.z, 74f, 76f);
		Assert.True(Vector3.Angle(cyclist.forward, Vector3.right) < 10f);
	}

	[Fact]
	public void L18_TheMinimapIsPaintedFromTheNetworkFollowsTheCarAndPointsToFarMarks()
	{
		Transform player = Enter();
		MinimapControl minimap = One<MinimapControl>();
		Bounds world = new Bounds(minimap.gameBounds.center, minimap.gameBounds.size);
		Func<float, float, float> paint = (x, z) =>
		{
			Vector3 b = Utils.TransformToBoundsSpace(new Vector3(x, 0f, z), world);
			return minimap.map.GetPixel((int)(b.x * minimap.size.x), (int)(b.z * minimap.size.y)).a;
		};
		Assert.Same(minimap.map, One<LoadMap>().renderer.material.mainTexture);
		Assert.True(world.size.x == 322f && world.size.z == 322f);
		// The roads are painted and the land between them is not; each corner of the crossing is drawn.
		Assert.True(paint(0f, -25f) > 0.9f && paint(120f, 140f) > 0.9f && paint(-60f, 200f) > 0.9f && paint(60f, 80f) > 0.9f);
		Assert.Equal(0f, paint(-60f, 0f));
		Assert.Equal(0f, paint(0f, 80f));
		foreach (Vector2 corner in new[] { new Vector2(3.75f, 76.25f), new Vector2(-3.75f, 76.25f), new Vector2(3.75f, 83.75f), new Vector2(-3.75f, 83.75f) })
			Assert.True(paint(corner.x, corner.y) > 0.9f);

		// The camera zooms out with the car's speed and keeps the car in the middle of the map: the
		// network's 280 m square around (0, 60) and 15 % more, 322 m, across the map's unit quad.
		Camera cam = One<MiniMapCameraPositioning>().camera;
		Assert.Equal(0.1f, cam.orthographicSize, 4);
		Input.HostAxis("Vertical", 1f);
		Engine.Run(2f);
		Assert.True(cam.orthographicSize > 0.15f);
		player.position = new Vector3(32.2f, 0.55f, 92.2f);
		Engine.Frame();
		Assert.Equal(-0.1f, cam.transform.localPosition.x, 2);
		Assert.Equal(-0.1f, cam.transform.localPosition.y, 2);

		// A mark in view shows its icon there, a far one a pointer at the border.
		MiniMapMarker marks = One<MiniMapMarker>();
		Transform near = new GameObject("near").transform, far = new GameObject("far").transform;
		far.position = new Vector3(120f, 0f, 200f);
		marks.AddMarker(near, Color.red);
		marks.AddMarker(far, Color.blue);
		Func<int, Transform> icon = i => marks.transform.GetChild(marks.transform.childCount - 2 + i);
		Func<int, Texture> shows = i => icon(i).renderer.material.mainTexture;
		for (int i = 0; i < 2; i++)
		{
			near.position = player.position + player.forward * 5f;
			Engine.Frame();
			Assert.Same(marks.indicator, shows(0));
			Assert.Same(marks.pointer, shows(1));
			float w = cam.orthographicSize * cam.aspect * (1f - (16f + 8f) / 2f / cam.pixelRect.width), h = cam.orthographicSize * (1f - (16f + 8f) / 2f / cam.pixelRect.height);
			Vector3 at = icon(1).localPosition;
			Assert.True(Mathf.Abs(Mathf.Abs(at.x) - w) < 1e-4f || Mathf.Abs(Mathf.Abs(at.y) - h) < 1e-4f);
		}
		// The far mark comes into view: it turns into an icon on the map.
		far.position = player.position - player.forward * 5f;
		Engine.Frame();
		Engine.Frame();
		Assert.Same(marks.indicator, shows(1));
	}
}
