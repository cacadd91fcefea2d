// 05_Level_Uitwerking: the missions' phases, marks and pickups, the road blocks of RoadCutoff, the canal
// at the level road's west edge and the obstacles on its east side. The level road (LevelScene.cs) runs
// south from the network's south junction S (0, -80), x = -30..30; every mission starts on it heading
// north, so its goals lie further north.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void LevelMissions()
	{
		Add<MissionCheck>(Obj("MissionCheck"), c => c.defaultMissionDescription = new MissionDescription
		{
			buttonText = "Voetbalsupporter", description = "Breng de supporter naar het stadion.", missionID = "Voetbal Supporter", storyID = "supporter"
		});
		EndMission end = Phase<EndMission>("EndMission");

		// Voetbal Supporter: north through the town's crossings to the stadium on the street north of
		// the crossing C (0, 80), a quiz question there, then the end.
		Unlock("Voetbal Supporter", Popup("Breng de supporter naar het stadion."),
			Goal("Stadion", new Vector3(0, 1, 150), 12, Phase<MissionQuestion>("Kennisvraag", end)));

		// Feest: drunk, two friends brought home one after the other.
		MissionSetDrunkMode drunk = Phase<MissionSetDrunkMode>("Dronken");
		drunk.camSwitch = (CameraSwitch)Object.FindObjectOfType(typeof(CameraSwitch));
		Unlock("Feest", drunk, Popup("Je hebt gedronken! Breng Sanne naar huis."),
			Goal("Huis Sanne", new Vector3(0, 1, -330), 60, Popup("Breng nu Tom naar huis."), Goal("Huis Tom", new Vector3(0, 1, -215), 60, end)));

		// Mist: fog, sun shadows and lens flare off, car lights on; the parcel's address.
		GameObject sun = Obj("Zon");
		sun.transform.rotation = Quaternion.Euler(50, 30, 0);
		MissionActivateFog fog = Phase<MissionActivateFog>("Mist");
		fog.lights = new[] { Add<Light>(sun, l => l.shadows = LightShadows.Soft) };
		fog.lensFlare = Add<LensFlare>(sun);
		fog.fogSettings = new FogSettings { fogColor = new Color(0.7f, 0.7f, 0.72f), fogDensity = 0.04f, ambientLight = new Color(0.5f, 0.5f, 0.5f) };
		Unlock("Mist", fog, Popup("Breng het pakketje door de mist naar het adres."), Goal("Adres", new Vector3(0, 1, -530), 60, end));

		// Bruid: the bride waits at her house (PickupTarget); checkpoints pick her up (with a quiz
		// question) and drop her at the church at the road's north end; the last mark is Victory.
		Transform bruid = Obj("Bruid").transform;
		GameObject bride = Part("Bruid in witte jurk", bruid.gameObject, 24, 1, -125).gameObject;
		PickupTarget waiting = Phase<PickupTarget>("Bruid wacht");
		waiting.pickupTarget = bride;
		Unlock("Bruid", Popup("Haal de bruid op en breng haar naar de kerk."), waiting);
		MiniMapMark house = Mark(bruid, "Huis bruid", "Bruid", new Vector3(0, 0, -125), 60);
		Add<PickupBase>(house.gameObject, p => { p.destroyOnReached = bride.transform; p.popQuestionOnReach = true; p.popupReached = "De bruid stapt in. Op naar de kerk!"; p.playPrePickup = Clip("sfx_door"); });
		MiniMapMark church = house.next = Mark(bruid, "Kerk", "Kerk", new Vector3(0, 0, -97), 60);
		Add<PickupBase>(church.gameObject, p => { p.popupActivate = "Rijd naar de kerk."; p.popupReached = "De bruid is op tijd bij de kerk!"; p.playPrePickup = Clip("sfx_door"); });
		church.next = Mark(bruid, "Einde", "Einde", new Vector3(0, 0, -97), 60);
		Add<Victory>(church.next.gameObject);

		// Road blocks: the streets west of S (to W) or east of it (to E) are closed for traffic.
		Cutoff("Wegafsluiting west", new Vector3(-60, 1, -80), new[] { "Voetbal Supporter", "Bruid" }, "SW");
		Cutoff("Wegafsluiting oost", new Vector3(60, 1, -80), new[] { "Feest", "Mist" }, "SE", "SE-S 50");

		// A canal along the west edge ends the game at once; the grass east of the road does so after
		// the off-road grace time. On the east side of the road: a tree, a pedestrian and a cyclist.
		Add<DeathTrigger>(Trigger("Sloot", null, new Vector3(-35, 0, -386), new Vector3(10, 4, 600)));
		string[] tags = { null, "Pedestrian", "Cyclist" };
		for (int i = 0; i < tags.Length; i++)
		{
			GameObject o = Obj(new[] { "Boom", "Voetganger", "Fietser" }[i], null, tags[i]);
			o.transform.position = new Vector3(22, 1, -160 - 70 * i);
			Add<BoxCollider>(o, c => c.size = new Vector3(1, 2, i == 2 ? 1.8f : 1));
			Part("Model", o, 0, 0, 0);
		}
	}

	static T Phase<T>(string name, params LevelPhase[] unlocks) where T : LevelPhase
	{
		return Add<T>(Obj(name), p => p.unlocks.AddRange(unlocks));
	}
	static MissionPopup Popup(string text)
	{
		return Add<MissionPopup>(Obj("Popup"), p => p.popupText = text);
	}
	static void Unlock(string mission, params LevelPhase[] phases)
	{
		GameObject.Find("StartMission " + mission).GetComponent<StartMission>().unlocks.AddRange(phases);
	}
	static GameObject Trigger(string name, Transform parent, Vector3 at, Vector3 size)
	{
		GameObject go = Obj(name, parent);
		go.transform.position = at;
		Add<BoxCollider>(go, c => { c.size = size; c.isTrigger = true; });
		return go;
	}
	/// <summary>A goal across a road running north, with its cone; reaching it stops the car.</summary>
	static MissionGoal Goal(string name, Vector3 at, float width, params LevelPhase[] unlocks)
	{
		GameObject go = Trigger(name, null, at, new Vector3(width, 4, 10));
		return Add<MissionGoal>(go, g => { g.cone = Part("Pion", go, 3, -0.7f, 0).gameObject; g.unlocks.AddRange(unlocks); });
	}
	/// <summary>A checkpoint across the road; only the first of a chain carries the mission's ID.</summary>
	static MiniMapMark Mark(Transform parent, string name, string missionName, Vector3 at, float width)
	{
		GameObject go = Trigger(name, parent, at + new Vector3(0, 1, 0), new Vector3(width, 4, 10));
		return Add<MiniMapMark>(go, m => m.missionName = missionName);
	}
	/// <summary>
	/// A barrier that stands only in the given missions and closes the network's lanes into and out of
	/// the given nodes (named as LevelTraffic.cs names its nodes and their mouths, "A > B").
	/// </summary>
	static void Cutoff(string name, Vector3 at, string[] missions, params string[] nodes)
	{
		List<NavigationPoint> points = new List<NavigationPoint>();
		foreach (NavigationPoint p in (NavigationPoint[])Object.FindObjectsOfType(typeof(NavigationPoint)))
			foreach (string n in nodes)
				if (p.name.StartsWith(n + " > ") || p.name.EndsWith(" > " + n)) points.Add(p);
		GameObject go = Obj(name);
		go.transform.position = at;
		Add<BoxCollider>(go, c => c.size = new Vector3(1, 2, 12));
		Part("Hek", go, 0, 0, 0);
		Add<RoadCutoff>(go, c => { c.enableInMissions.AddRange(missions); c.points = points.ToArray(); });
	}
}
