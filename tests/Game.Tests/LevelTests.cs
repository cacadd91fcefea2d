/*
 * Drives the level scene frame by frame and checks driving, sounds, lamps, HUD, camera views,
 * audio layers, screen effects and page calls against what the engine draws and plays. The
 * constructor starts the game against a SiteServer that belongs to the test instance. Enter loads
 * the level, waits for the controls screen to pause the game, and then clicks Start, so a test's
 * timing counts from that click. The other helpers read the current frame's screen list, find
 * objects and audio sources, or step frames until a condition holds. Input goes in through
 * Input.HostAxis, Input.HostButton and Program.Command lines.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The driving level (jobs L1-L5, L19-L21) as the host assembles it, with the server stand-in.</summary>
public class LevelTests : EngineTest, IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own server.
	/// </summary>
	readonly SiteServer site = new SiteServer();

	public LevelTests()
	{
		StartGame(site.Url);
	}

	/// <summary>
	/// The class lists IDisposable itself, so the interface maps to this method and xUnit's
	/// disposal reaches it. It closes the engine first and then the server.
	/// </summary>
	public new void Dispose()
	{
		base.Dispose();
		site.Dispose();
	}

	/// <summary>Enters the level, waits for the controls screen and, unless told not to, presses Start.</summary>
	static GameObject Enter(string mission = null, string story = null, bool start = true)
	{
		if (mission != null) MissionSelect.currentMissionDescription = new MissionDescription { missionID = mission, storyID = story };
		Engine.LoadScene("05_Level_Uitwerking");
		// The controls screen pauses the game, so PauseMenu.paused turning true shows that the
		// screen is up. The loop gives up after 500 frames.
		for (int i = 0; i < 500 && !PauseMenu.paused; i++) Engine.Frame();
		Engine.Run(0.1f);
		// With start false the caller clicks later. L1 does this to check that the timer stands
		// still until the click.
		if (start) Program.Command("click STARTBUTTON");
		return GameObject.FindWithTag("Player");
	}

	static string Text(string id)
	{
		// Takes the layout rect of the element, then the last label drawn exactly at that rect in
		// the current frame. It returns null when no label was drawn there.
		Rect r = Scenes.FindElement(id).rect;
		ScreenItem item = Engine.screen.LastOrDefault(i => i.kind == "label" && i.rect == r);
		return item == null ? null : item.text;
	}
	static bool Shows(string text) { return Engine.screen.Any(i => i.text == text); }
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	static T Named<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	static AudioSource Source(string clip)
	{
		// Returns the last AudioSource whose clip name contains the given part, skipping sources
		// with no clip, or null if none matches.
		return ((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource))).LastOrDefault(s => s.clip != null && s.clip.name.Contains(clip));
	}
	static bool Until(Func<bool> condition, float seconds)
	{
		// Steps at most seconds / Engine.FrameStep frames and tests the condition only after each
		// frame. A condition that is already true still costs one frame.
		for (int i = 0; i < seconds / Engine.FrameStep; i++)
		{
			Engine.Frame();
			if (condition()) return true;
		}
		return false;
	}

	[Fact]
	public void L1_ChosenCarStartsAtTheMissionWithItsExplanationAndTimer()
	{
		// The car is chosen before entering so that the level spawns it; Instantiate names the
		// copy "MCLAREN(Clone)".
		MissionSelect.selectedCar = new PlayerCar { ID = "MCLAREN", prefab = Scenes.CarPrefab("MCLAREN") };
		GameObject car = Enter("Feest", "feest", false);
		Assert.Equal("MCLAREN(Clone)", car.name);
		Vector3 start = GameObject.Find("StartMission Feest").transform.position;
		Assert.True(Mathf.Abs(start.x - car.transform.position.x) < 0.01f && Mathf.Abs(start.z - car.transform.position.z) < 0.01f);
		Assert.Contains(Engine.screen, i => i.text.StartsWith("Breng je vrienden een voor een naar huis."));
		// While the controls screen is up, a second of frames must leave the timer where it was.
		float before = MissionControl.missionTime;
		Engine.Run(1);
		Assert.Equal(before, MissionControl.missionTime);
		Program.Command("click STARTBUTTON");
		Engine.Run(2);
		Assert.False(Shows("Start"));
		Assert.InRange(MissionControl.missionTime - before, 2f, 2.2f);
	}

	[Fact]
	public void L2_ThrottleBrakeReverseSteeringAndIndicators()
	{
		MotorEngineControl engine = Enter().GetComponent<MotorEngineControl>();
		Assert.Equal(50, engine.allowedSpeed);
		Input.HostAxis("Vertical", 1);
		Engine.Run(3);
		Assert.InRange(engine.currentSpeed, 30, 45);
		Assert.True(engine.currentBrakeDistance > 5);
		Input.HostAxis("Vertical", -1);
		// Holding the axis back first brakes the car below 0.5 within 4 s. It then sits at exactly
		// 0 for 0.6 s, and after 1.5 s more it is reversing faster than 3.
		Assert.True(Until(() => engine.currentSpeed < 0.5f, 4));
		Engine.Run(0.6f);
		Assert.Equal(0, engine.currentSpeed);
		Engine.Run(1.5f);
		Assert.True(engine.reversing && engine.currentSpeed > 3);

		Input.HostAxis("Vertical", 0.5f);
		Until(() => !engine.reversing && engine.currentSpeed > 10, 8);
		Vector3 heading = engine.transform.forward;
		Program.Command("press DirectionLeft");
		Input.HostAxis("Horizontal", -1);
		Engine.Run(3);
		Assert.True(engine.leftDirectionOn);
		Input.HostAxis("Horizontal", 0);
		Engine.Run(0.2f);
		Assert.True(Vector3.Angle(heading, engine.transform.forward) > 26);
		// On Unity's left-handed axes, a heading of (0,0,1) turned toward (-1,0,0) gives a cross
		// product with y = -1. A negative y therefore means a left turn of over 26 degrees.
		Assert.True(Vector3.Cross(heading, engine.transform.forward).y < 0);
		// Straightening the wheel for 0.2 s switches the left indicator off by itself.
		Assert.False(engine.leftDirectionOn);
	}

	[Fact]
	public void L3_SoundsAndLampsFollowTheCar()
	{
		GameObject car = Enter();
		Engine.Run(1);
		// The two engine sounds cross-fade with throttle. At rest idle is 0.5 and the loop 0;
		// after 4 s at full throttle the values are the other way round.
		AudioSource idle = Source("sfx_engine_idle"), engine = Source("sfx_engine_loop");
		Assert.True(idle.isPlaying && engine.isPlaying);
		Assert.Equal(0.5f, idle.volume, 3);
		Assert.Equal(0f, engine.volume, 3);
		Input.HostAxis("Vertical", 1);
		Engine.Run(4);
		Assert.Equal(0f, idle.volume, 3);
		Assert.Equal(0.5f, engine.volume, 3);
		Assert.True(Source("sfx_engine_pitch").pitch > 0.75f);

		Renderer brake = car.transform.Find("Lamp brake").renderer;
		Assert.Equal(0f, brake.material.color.a);
		Input.HostAxis("Vertical", -1);
		Engine.Run(0.1f);
		Assert.Equal(1f, brake.material.color.a);
		Assert.True(Source("sfx_brake").isPlaying);

		Program.Command("press DirectionRight");
		Assert.Equal(1f, Source("sfx_indicator").volume);
		Renderer right = car.transform.Find("Lamp directionRight").renderer;
		// The lamp must reach alpha 1 and then alpha 0, each within 0.7 s, so it blinks rather
		// than staying lit.
		Assert.True(Until(() => right.material.color.a == 1f, 0.7f) && Until(() => right.material.color.a == 0f, 0.7f));

		Input.HostButton("Honk");
		Engine.Frame();
		AudioSource horn = Source("sfx_horn");
		Assert.True(horn.isPlaying);
		Engine.Frame();
		Assert.False(horn.isPlaying);
	}

	[Fact]
	public void L4_HudAndDashboardShowTheValues()
	{
		MotorEngineControl engine = Enter("Mist", "mist").GetComponent<MotorEngineControl>();
		Input.HostAxis("Vertical", 1);
		Engine.Run(2);
		Assert.Equal(engine.currentSpeed.ToString("F0"), Text("HUD_SPEED"));
		Assert.Equal(engine.currentBrakeDistance.ToString("F0"), Text("HUD_BRAKE"));
		Assert.Equal("80", Text("HUD_LIMIT"));
		Assert.Equal(MissionControl.missionTime.ToString("F0"), Text("HUD_TIME"));
		// A red-light violation added directly shows its message on the next frame. 3.1 s later
		// the HUD time reads the running timer plus 25.
		Find<TrafficViolations>().Add(new Violation(ViolationType.redLight));
		Engine.Frame();
		Assert.True(Shows("JE REED DOOR ROOD!"));
		Engine.Run(3.1f);
		Assert.Equal((MissionControl.missionTime + 25).ToString("F0"), Text("HUD_TIME"));
		Program.Command("press DirectionLeft");
		Assert.True(Until(() => Text("HUD_INDI_0") == "indicator_on", 0.5f));

		// Two presses from the starting chase view reach the dashboard view (see L5's cycle),
		// where the HUD speed backdrop is gone.
		Program.Command("press CameraSwitch");
		Program.Command("press CameraSwitch");
		Assert.True(Shows("DASH_BG") && !Shows("HUD_SPEED_BG"));
		Assert.Equal(engine.currentSpeed.ToString("F0"), Text("SpeedMeterText"));
		Assert.True(Until(() => Shows("indicatorLeft"), 0.5f));
		Camera mirror = Named<Camera>("MirrorCamera");
		Program.Command("key Space");
		Assert.False(mirror.enabled);
		Program.Command("key Space");
		Assert.True(mirror.enabled);
	}

	[Fact]
	public void L5_CameraSwitchCyclesTheViewsAndTheChaseCameraFollows()
	{
		GameObject car = Enter();
		Camera view = Named<Camera>("FirstPersonCamera"), chase = Named<Camera>("MainCamera");
		SoundEffectsPlayer sound = car.GetComponent<SoundEffectsPlayer>();
		Assert.Equal(car.transform, Find<CameraSwitch>().transform.parent);
		Assert.Equal(0.056f, view.rect.y, 3);
		Assert.Equal(0.889f, view.rect.height, 3);
		Input.HostAxis("Vertical", 1);
		Engine.Run(3);
		// At speed the chase camera must sit 2.5–3.5 m from the car on the ground plane. A dot
		// product with the car's forward below -2 places it behind the car.
		Vector3 back = chase.transform.position - car.transform.position;
		Assert.True(chase.enabled && !view.enabled && sound.noiseFactor == 0.5f);
		Assert.InRange(new Vector2(back.x, back.z).magnitude, 2.5f, 3.5f);
		Assert.True(Vector3.Dot(back, car.transform.forward) < -2);

		// The switch cycles through three views. The first press keeps the chase camera at
		// distance 10 with noise 0.2 and music at 0. The second turns on the first-person view and
		// dashboard with noise 1 and music 1. The third returns to the chase camera with the
		// minimap.
		Program.Command("press CameraSwitch");
		Assert.Equal(10f, chase.GetComponent<SmoothFollowMixed>().distance);
		Assert.True(sound.noiseFactor == 0.2f && AudioManager.GetMasterVolume(AudioLayer.music) == 0f);
		Program.Command("press CameraSwitch");
		Assert.True(view.enabled && !chase.enabled && Find<Dashboard>().enabled && !Find<Minimap3rdPerson>().enabled);
		Assert.True(sound.noiseFactor == 1f && AudioManager.GetMasterVolume(AudioLayer.music) == 1f);
		Program.Command("press CameraSwitch");
		Assert.True(chase.enabled && !view.enabled && Find<Minimap3rdPerson>().enabled);
	}

	[Fact]
	public void L19_MusicFadesAndStreamsEffectsStopOnSceneChange()
	{
		Enter();
		AudioSource music = Source("music_ingame");
		Assert.True(music.isPlaying);
		Assert.Equal(0f, AudioManager.GetMasterVolume(AudioLayer.music));
		Engine.Run(1);
		Assert.Contains((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)),
			s => s.isPlaying && s.name.StartsWith("__AudioChannel__ environment") && s.clip.name.StartsWith("environment_"));
		// An ambient source with a clip list of its own, silent after Awake, plays the clip it must have at least once.
		RandomAudioSource ambient = GameObject.Find("Ambient 0").GetComponent<RandomAudioSource>();
		// The pick list is set on the scene object before Instantiate, so the copy's Awake sees
		// only this clip with odds 0.
		ambient.picks = new[] { new AudioPick { clip = new AudioClip("environment_wind", 4f), odds = 0f } };
		UnityEngine.Object.Instantiate(ambient.gameObject);
		Engine.Run(1.1f);
		Assert.True(Source("environment_wind").isPlaying);
		// A scene source on the music layer keeps its own volume under the layer's, also through a fade.
		AudioSource radio = new GameObject("Radio").AddComponent<AudioSource>();
		radio.clip = new AudioClip("music_radio", 5f);
		radio.volume = 0.8f;
		// Two presses reach the first-person view, where the music layer is at 1. Volumes then
		// read unscaled: music 1, radio 0.8.
		Program.Command("press CameraSwitch");
		Program.Command("press CameraSwitch");
		Assert.Equal(1f, music.volume);
		Assert.Equal(0.8f, radio.volume);
		// The layer fades from 1 to 0.5 over 1 s. Halfway it is near 0.75, giving the radio 0.8 ×
		// 0.75 = 0.6. At the end the radio is 0.8 × 0.5 = 0.4 and the music 0.5.
		AudioManager.FadeVolumeTo(AudioLayer.music, 0.5f, 1f);
		Engine.Run(0.5f);
		Assert.InRange(radio.volume, 0.55f, 0.65f);
		Engine.Run(0.6f);
		Assert.True(radio.volume == 0.4f && music.volume == 0.5f);
		AudioSource idle = Source("sfx_engine_idle");
		Assert.True(idle.isPlaying);
		// The church bell rings for four lengths of its 3 s clip.
		AudioSource bell = Source("environment_churchbell");
		// Four lengths of 3 s make 12 s. After 11.5 s the bell must still play, and it must stop
		// within the next second.
		Assert.True(Until(() => bell.isPlaying, 10));
		Engine.Run(11.5f);
		Assert.True(bell.isPlaying);
		Assert.True(Until(() => !bell.isPlaying, 1));
		Program.Command("key P");
		Program.Command("key Q");
		Assert.True(Until(() => Application.loadedLevelName == "06_GameOver", 2));
		Assert.False(idle.isPlaying);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void L20_FogSepiaWhilePausedFlashAndFades()
	{
		Enter();
		Assert.True(RenderSettings.fog);
		SepiaToneEffect sepia = Named<SepiaToneEffect>("MainCamera");
		Program.Command("key P");
		Assert.True(sepia.enabled && sepia.showEffect);
		Program.Command("key P");
		Engine.Run(0.6f);
		Assert.False(sepia.enabled || sepia.showEffect);

		Input.HostAxis("Vertical", 1);
		// Full throttle reaches the speed camera within 8 s. Its flash is a FaderScreen with blue
		// at 1, and the message names the 9 km/h excess.
		Assert.True(Until(() => Find<FaderScreen>() != null, 8));
		Assert.Equal(1f, Find<FaderScreen>().fadeColor.b);
		Assert.True(Shows("JE BENT GEFLITST EN REED 9 KM/U TE SNEL!"));
		Input.HostAxis("Vertical", 0);
		Engine.Run(0.5f);
		Program.Command("key P");
		Program.Command("key Q");
		FaderScreen fade = Find<FaderScreen>();
		Assert.True(fade.fadeColor.a > 0 && fade.fadeColor.r == 0);
		Assert.Contains(Engine.screen, i => i.kind == "texture" && i.rect == new Rect(0, 0, 1024, 576) && i.depth == Fader.fadeDepth);
		// The fade runs while the game is paused; the next screen fades in and drops the fader.
		Assert.True(Until(() => Application.loadedLevelName != "05_Level_Uitwerking" && Find<FaderScreen>() == null, 3));
	}

	[Fact]
	public void L21_PageCallsAndScreenSettings()
	{
		Engine.LoadScene("00_Dummy");
		Engine.Run(1);
		Program.Command("send Stats ToggleFullScreen");
		Assert.True(Application.loadedLevelName == "01_StartScreen" && Shows("Volledig scherm gebruiken?"));
		Program.Command("click BUTTON_ACCEPT");
		Assert.True(Screen.fullScreen && Screen.width == 1920);
		Engine.LoadScene("03_MissionSelect");
		Enter();
		// Each page call answers the page through Engine.externalCalls. They are joined with
		// spaces here so that their order can be checked.
		Program.Command("send Stats ToggleQuality");
		Program.Command("send Stats TogglePause");
		Assert.True(PauseMenu.paused);
		string calls = string.Join(" ", Engine.externalCalls);
		Assert.Contains("AlertResponse(ShowTogglePopup!) OnFullScreenToggled(True)", calls);
		Assert.Contains("OnQualityToggled(Fastest) OnPauseToggled(True)", calls);
		Program.Command("send Stats SetPause False");
		Assert.False(PauseMenu.paused);
		// Toggling back gives a 1024×576 window. Asking SetResolution for fullscreen at that size
		// still ends at width 1920.
		Program.Command("send Stats ToggleFullScreen");
		Assert.True(!Screen.fullScreen && Screen.width == 1024 && Screen.height == 576);
		Screen.SetResolution(1024, 576, true);
		Engine.Run(0.1f);
		Assert.Equal(1920, Screen.width);
	}
}
