// 05_Level_Uitwerking, the driving level: the ground, the player car, cameras, HUD, pause menu and
// effects (LevelScene.cs), the missions (LevelMissions.cs) and the road network with its traffic and
// the minimap (LevelTraffic.cs).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The mission IDs of 03_MissionSelect, each with its start (z, heading north) on the wide road that
	/// runs south from the road network's south junction: its 50, 30 and 80 zones 200 m each.
	/// </summary>
	static readonly string[] levelMissions = { "Voetbal Supporter", "Bruid", "Feest", "Mist" };
	/// <summary>
	/// Read in step with levelMissions by index, so both arrays must keep the same length and
	/// order. The road boxes below span z -86..-286 (zone 50), -286..-486 (zone 30) and -486..-686
	/// (zone 80). That puts -250 and -150 in the 50 zone, -400 in the 30 zone and -600 in the 80
	/// zone.
	/// </summary>
	static readonly float[] levelStarts = { -250, -150, -400, -600 };

	static void Level()
	{
		GameObject ground = Obj("Ground");
		// The ground's top lies at -0.05, while each road box (centre y -0.5, height 1) tops out
		// at 0. This keeps the roads 5 cm above the surface for anything that tests which layer
		// lies below.
		Box(ground, new Vector3(0, -0.55f, 0), new Vector3(1000, 1, 1000), "Surface");
		string[] zones = { "50", "30", "80" };
		// Three 60 m by 200 m road boxes, each on the Road layer and labelled with its zone. The
		// centres are z = -186 - 200·i: -186, -386 and -586.
		for (int i = 0; i < zones.Length; i++)
			Box(Obj("Road " + zones[i], null, zones[i]), new Vector3(0, -0.5f, -186 - 200 * i), new Vector3(60, 1, 200), "Road");

		Add<SpawnPlayerCar>(Obj("SpawnPlayerCar"), s => s.defaultCar = CarPrefab("PUNTO"));
		List<StartMission> starts = new List<StartMission>();
		for (int i = 0; i < levelMissions.Length; i++)
		{
			// The object name "StartMission " + ID is what LevelMissions' Unlock finds with
			// GameObject.Find, so this prefix and the mission IDs must match exactly.
			StartMission m = Add<StartMission>(Obj("StartMission " + levelMissions[i]), s => s.missionName = levelMissions[i]);
			m.transform.position = new Vector3(0, 0.7f, levelStarts[i]);
			starts.Add(m);
		}
		// MissionControl receives the starts in levelMissions order.
		Add<MissionControl>(Obj("MissionControl"), c => c.missions = starts);

		// The switch toggles between a (the first-person rig with its mirror) and b (the chase
		// camera). PauseMenu and the drunk phase in LevelMissions both hold a reference to it.
		CameraSwitch sw = Add<CameraSwitch>(Obj("CameraSwitch"));
		sw.a = Obj("FirstPerson", sw.transform);
		Camera view = Cam("FirstPersonCamera", sw.a.transform, "FirstPersonCamera");
		Add<SetViewportAspect>(view.gameObject);
		// Motion blur is added but starts disabled.
		Add<MotionBlur>(view.gameObject, b => { b.shader = Shader.Find("Hidden/MotionBlur"); b.enabled = false; });
		Camera mirror = Cam("MirrorCamera", sw.a.transform);
		// Turned 180° about y, so the mirror camera looks backwards from the driver's view.
		mirror.transform.localRotation = Quaternion.Euler(0, 180, 0);
		// The rect name must match the DASH_MIRROR element laid out further down.
		Add<RearViewMirror>(mirror.gameObject, r => r.mirrorRect = "DASH_MIRROR");
		Add<ToggleRearViewMirror>(mirror.gameObject);
		Camera chase = Cam("MainCamera", sw.transform, "MainCamera");
		sw.b = chase.gameObject;
		Add<SmoothFollowMixed>(sw.b);
		Add<AudioListener>(sw.b);
		Add<PopupHandler>(sw.b, p =>
		{
			p.messageSound = Clip("sfx_popup_message");
			p.violationSound = Clip("sfx_popup_violation");
			p.gameoverSound = Clip("sfx_popup_gameover");
			p.icon = Art("icon_fine", 32, 32);
			p.messageStyle = PopupStyle("popup_message", 20);
			p.violationStyle = PopupStyle("popup_violation", 20);
			p.gameoverStyle = PopupStyle("popup_gameover", 24);
			p.iconStyle = new GUIStyle { name = "popup_icon", fontSize = 16 };
		});
		// Only the two main views get the sepia effect; the mirror and minimap cameras do not.
		foreach (Camera c in new[] { view, chase }) Add<SepiaToneEffect>(c.gameObject, e => e.shader = Shader.Find("Hidden/Sepiatone Effect"));

		// An orthographic camera 100 m up, pitched 90° to look straight down. LevelTraffic later
		// reaches it through the Dashboard, reparents it under the minimap frame and resets its
		// size.
		Camera map = Cam("MinimapCamera", null);
		map.orthographic = true;
		map.transform.position = new Vector3(0, 100, 0);
		map.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject dash = Obj("Dashboard", null, "Dashboard");
		Add<Dashboard>(dash, d =>
		{
			d.indicatorLeft = Art("indicatorLeft");
			d.indicatorRight = Art("indicatorRight");
			d.stop = Art("stop");
			d.politie = Art("politie");
			// A 256 by 64 target with a 16-bit depth buffer for the mirror image.
			d.mirrorTexture = new RenderTexture(256, 64, 16) { name = "mirror" };
			d.mirrorCam = mirror;
			d.minimapCam = map;
		});
		// Deferred rendering applies only to the two main views, from QualityLevel.Good upward.
		// The mirror and minimap cameras stay in forward rendering.
		Add<Quality>(Obj("Quality"), q =>
		{
			q.startUsingDeferredAt = QualityLevel.Good;
			q.deferredCameras = new List<Camera> { view, chase };
			q.alwaysForwardCameras = new List<Camera> { mirror, map };
		});
		Add<ResolutionManager>(Obj("ResolutionManager"));
		Add<ForceNativeResolution>(Obj("ForceNativeResolution"));

		// Positions use a 1024 by 576 layout (PAUSE_GRADIENT covers all of it). DASH_BG fills the
		// bottom 160 px, ending exactly at 576.
		Element("DASH_BG", 0, 416, 1024, 160);
		Element("DASH_MIRROR", 362, 10, 300, 70);
		Element("DASH_NAV", 800, 426, 200, 140);
		Element("DASH_INDI_LEFT", 300, 440, 40, 30);
		Element("DASH_INDI_RIGHT", 684, 440, 40, 30);
		Element("SpeedMeter", 360, 430, 140, 80);
		Element("SpeedMeterText", 380, 450, 100, 40);
		Element("BrakeMeter", 524, 430, 140, 80);
		Element("BrakeMeterText", 544, 450, 100, 40);
		Table("DASH_TIMER", 20, 430, 260, 120, 2, 2);
		Element("MINIMAP_HULL", 804, 356, 210, 210);
		// The viewport is inset 10 px on every side of the hull: 804 + 10 = 814 and 210 - 20 =
		// 190.
		Element("MINIMAP_VIEWPORT", 814, 366, 190, 190);
		// Each Hud call lays out a 120 by 60 background and a label inset by 10 px. For example,
		// HUD_SPEED gets a background at (20, 486) and its text at (30, 496), 100 by 40.
		Hud<KMPHDisplay>(sw.b, "HUD_SPEED", 20, 486);
		Hud<BrakeDisplay>(sw.b, "HUD_BRAKE", 150, 486);
		Hud<MissionTimer>(sw.b, "HUD_TIME", 20, 20);
		Hud<HUDArt>(sw.b, "HUD_LOGO", 884, 20);
		Hud<SpeedNotification>(sw.b, "HUD_LIMIT", 170, 20);
		Hud<MissionBriefing>(sw.b, "HUD_BRIEF", 312, 90);
		// The first-person rig gets its own speed-limit and briefing displays, since the chase
		// rig's displays sit on sw.b.
		Hud<SpeedNotification>(sw.a, "FP_LIMIT", 20, 340);
		Hud<MissionBriefing>(sw.a, "FP_BRIEF", 312, 90);
		ControlType[] sides = { ControlType.directionLeft, ControlType.directionRight };
		for (int i = 0; i < 2; i++)
			Add<DirectionLightIndicator>(Obj("Indicator " + sides[i], sw.b.transform), d =>
			{
				// i = 0 gives the left indicator, HUD_INDI_0 at x 290; i = 1 gives the right one
				// at x 340.
				d.image = Element("HUD_INDI_" + i, 290 + 50 * i, 500, 40, 40).identifier;
				d.textureOn = Art("indicator_on");
				d.textureOff = Art("indicator_off");
				d.type = sides[i];
			});

		Element("PAUSE_CONTROLS", 112, 60, 800, 440);
		Element("STARTBUTTON", 412, 440, 200, 50, StyleType.button, "Start");
		Element("PAUSE_TITLE", 140, 80, 400, 40);
		Element("PAUSE_EXPLANATION", 140, 130, 400, 280);
		Table("PAUSE_CONTROLTABLE", 580, 80, 300, 340, 1, 8);
		Element("PAUSE_GRADIENT", 0, 0, 1024, 576);
		Element("PAUSE_GRAD_PAUSE", 312, 200, 400, 60);
		Element("PAUSE_GRAD_CLICK", 312, 270, 400, 30);
		Element("PAUSE_GRAD_QUIT", 312, 310, 400, 30);
		Element("kennisBG", 112, 60, 800, 440);
		Element("kennisText", 140, 80, 740, 100);
		Element("kennisTitel", 140, 190, 740, 40);
		for (int i = 0; i < 3; i++)
		{
			// The rows sit at y 240, 310 and 380, each 60 px high with a 10 px gap. The box and
			// the button share a rect, and the tag to their left reads A, B or C. There are three
			// rows to match the three correctLetter textures.
			Element("kennisRow" + (i + 1), 200, 240 + 70 * i, 680, 60, StyleType.box);
			Element("kennisButton" + (i + 1), 200, 240 + 70 * i, 680, 60, StyleType.button);
			Element("kennisTag" + (char)('A' + i), 140, 240 + 70 * i, 50, 60, StyleType.label);
		}
		GameObject pause = Obj("PauseMenu", null, "PauseMenu");
		PauseMenu menu = Add<PauseMenu>(pause, p =>
		{
			p.camSwitch = sw;
			p.questionSound = Clip("sfx_question");
			p.correctSound = Clip("sfx_correct");
			p.wrongSound = Clip("sfx_wrong");
			p.correctLetter = new[] { Art("letterA"), Art("letterB"), Art("letterC") };
			p.cross = Art("cross");
		});
		// Questions sits on the same object as the menu and is handed the menu directly.
		Add<Questions>(pause, q => q.pauseMenu = menu);

		// The speed camera stands 8 m east of the centre line, inside the 50 zone road.
		Add<Flash>(Obj("Flitspaal"), f => f.flashSound = Clip("sfx_flash")).transform.position = new Vector3(8, 0, -190);
		Add<ActivateFogOnAwake>(Obj("Fog"));
		Add<wieken>(Obj("Molen wieken")).transform.position = new Vector3(-60, 12, 240);
		GameObject bell = Obj("Kerk");
		// The church is a 10 by 10 by 16 box on the cameraCollider layer, carrying the looping
		// bell audio.
		Box(bell, new Vector3(45, 5, 60), new Vector3(10, 10, 16), "cameraCollider");
		Add<AudioSource>(bell, s => { s.clip = Clip("environment_churchbell", 3f); s.loop = true; });
		Add<ChurchBell>(bell);
		// Both ambient sources share one picks array, with birds and dog at odds 0.5 each. They
		// are placed at x 20 and x -20, z 60.
		AudioPick[] picks = { new AudioPick { clip = Clip("environment_birds", 4f), odds = 0.5f }, new AudioPick { clip = Clip("environment_dog", 2f), odds = 0.5f } };
		for (int i = 0; i < 2; i++)
			Add<RandomAudioSource>(Obj("Ambient " + i), r => r.picks = picks).transform.position = new Vector3(20 - 40 * i, 0, 60);

		Master("digital_KM", "digital_Brake", "digital_TimeLabel", "digital_Time", "digital_Mission", "yellow_pauseTitle", "statictext_white", "white_topLeft", "statictext_yellow");
		Buttons();
		// LevelTraffic looks up the Dashboard created above. LevelMissions then needs
		// LevelTraffic's NavigationPoints for its road blocks, plus the StartMission objects and
		// the CameraSwitch from this method, so this order must hold.
		LevelTraffic();
		LevelMissions();
	}

	/// <summary>The player car of 03_MissionSelect's car list (PUNTO, or the faster MCLAREN).</summary>
	public static GameObject CarPrefab(string id)
	{
		return Engine.Prefab(() =>
		{
			GameObject car = Obj(id);
			car.layer = LayerMask.NameToLayer("Player");
			Add<Rigidbody>(car, r => r.mass = 10);
			Add<BoxCollider>(car, c => { c.center = new Vector3(0, 0.2f, 0); c.size = new Vector3(1.8f, 0.9f, 4); });
			// Only MCLAREN overrides the engine limits; any other id keeps MotorEngineControl's
			// defaults.
			Add<MotorEngineControl>(car, m => { if (id == "MCLAREN") { m.maxMotorSpeed = 70; m.maxAcceleration = 55; } });
			Add<AlcoholicInfluence>(car);
			Add<TrafficViolations>(car);
			// The crash graphic sits at the car's front (z 1.9) and starts hidden.
			Add<CollisionHandling>(car, c => { c.crashGraphic = Part("Crash", car, 0, 0.5f, 1.9f); c.crashGraphic.enabled = false; });
			Add<RedLightDetector>(car);
			Add<SoundEffectsPlayer>(car, s =>
			{
				s.startSound = Clip("sfx_car_start", 1.5f);
				s.pitchSound = Clip("sfx_engine_pitch");
				s.stationairLoop = Clip("sfx_engine_idle");
				s.engineLoop = Clip("sfx_engine_loop");
				s.indicatorSound = Clip("sfx_indicator", 0.5f);
				s.horn = Clip("sfx_horn");
				s.brakeSound = Clip("sfx_brake", 2f);
				s.suspensionSound = Clip("sfx_suspension");
				s.mildCrash = Clip("sfx_crash_mild");
				s.heavyCrashes = new[] { Clip("sfx_crash_heavy1"), Clip("sfx_crash_heavy2") };
			});
			Add<CarLights>(car, l => l.lights = new[] { Part("Headlight L", car, -0.6f, 0.3f, 2), Part("Headlight R", car, 0.6f, 0.3f, 2) });
			for (int i = 0; i < 4; i++)
			{
				GameObject wheel = Obj("Wheel " + i, car.transform);
				// Even i is left (x -0.75), odd i is right, and i < 2 is front (z 1.3). This gives
				// wheels 0 front left, 1 front right, 2 rear left and 3 rear right.
				wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.75f : 0.75f, -0.35f, i < 2 ? 1.3f : -1.3f);
				Add<WheelControl>(wheel, w => { w.wheelType = i < 2 ? WheelLocation.front : WheelLocation.rear; w.suspensionFactor = 4; });
				// The wheel mesh carries only bounds, 0.2 m wide and 0.54 m across, with no
				// vertices.
				Add<MeshFilter>(Part("Graphic", wheel, 0, 0, 0).gameObject, f => f.sharedMesh = new Mesh { name = "wheel", bounds = new Bounds(Vector3.zero, new Vector3(0.2f, 0.54f, 0.54f)) });
			}
			ControlType[] lamps = { ControlType.directionLeft, ControlType.directionRight, ControlType.brake };
			foreach (ControlType t in lamps)
				Add<VehicleLightControl>(Part("Lamp " + t, car, t == ControlType.directionRight ? 0.8f : -0.8f, 0.3f, -2).gameObject, v => v.type = t);
			Add<ShadowProjectorDown>(Obj("Shadow", car.transform)).transform.localPosition = new Vector3(0, 2, 0);
			// The first-person eye point sits left of centre and above the car's origin.
			Obj("CameraPosition", car.transform, "CameraPosition").transform.localPosition = new Vector3(-0.35f, 0.55f, 0.1f);
			return car;
		});
	}

	static void Box(GameObject go, Vector3 center, Vector3 size, string layer)
	{
		// The layer is looked up by name, so a layer missing from the project settings resolves to
		// -1.
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = center;
		Add<BoxCollider>(go, c => c.size = size);
	}
	/// <summary>A lamp or other visible part: a renderer with its own coloured material.</summary>
	static Renderer Part(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = Obj(name, parent.transform);
		go.transform.localPosition = new Vector3(x, y, z);
		// Each part gets its own white Diffuse material named after the part, so tinting one part
		// leaves the others unchanged.
		return Add<MeshRenderer>(go, r => r.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = name, color = Color.white });
	}
	/// <summary>A popup box: its text at the top, and below it the 30 px that the next popup covers.</summary>
	static GUIStyle PopupStyle(string name, int fontSize)
	{
		return new GUIStyle { name = name, fontSize = fontSize, alignment = TextAnchor.UpperCenter, padding = new RectOffset(20, 20, 10, 35) };
	}
	static Camera Cam(string name, Transform parent, string tag = null)
	{
		return Add<Camera>(Obj(name, parent, tag));
	}
	/// <summary>A HUD display on a camera rig with its background and text elements.</summary>
	static T Hud<T>(GameObject rig, string id, float x, float y) where T : HUDDisplay
	{
		Element(id + "_BG", x, y, 120, 60);
		Element(id, x + 10, y + 10, 100, 40, StyleType.label);
		// h.text and h.bgImage hold the element IDs laid out just above, which is how the display
		// finds its two rects.
		return Add<T>(Obj(typeof(T).Name, rig.transform), h => { h.bgImage = id + "_BG"; h.text = id; h.numberStyle = new GUIStyle { name = id }; });
	}
}
