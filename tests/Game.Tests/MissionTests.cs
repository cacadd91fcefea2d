/*
 * Plays the level's missions through the engine. It checks pausing, the quiz, pickups and goals,
 * per-mission settings, violations with their popups, fines and penalties, game-ending crashes,
 * popup timing and drunk driving. A SiteServer for each test instance records the events the game
 * sends. Enter gives every level mission number 3, so those events start with "3|". Place moves
 * the car to a known spot and runs one frame, so a test can set up a situation without driving
 * there. Answer waits for the quiz, reads the private question from PauseMenu and clicks a right
 * or wrong answer.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The level's missions (jobs L6-L11, L17) as the host assembles them, with the server stand-in.</summary>
public class MissionTests : EngineTest, IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test has its own server and event list.
	/// </summary>
	readonly SiteServer site = new SiteServer();

	public MissionTests()
	{
		StartGame(site.Url);
	}

	/// <summary>
	/// Listing IDisposable on this class maps the interface to this method, so both the engine and
	/// the server are disposed.
	/// </summary>
	public new void Dispose()
	{
		base.Dispose();
		site.Dispose();
	}

	/// <summary>Enters the level for a mission of 03_MissionSelect and presses Start on the controls screen.</summary>
	static MotorEngineControl Enter(string mission, string story)
	{
		// Releases the throttle first, because a test may still hold it from the previous level
		// when it enters the next one.
		Input.HostAxis("Vertical", 0);
		// numID 3 is the mission number that the server events carry, which L10 checks.
		MissionSelect.currentMissionDescription = new MissionDescription { missionID = mission, storyID = story, numID = 3 };
		Engine.LoadScene("05_Level_Uitwerking");
		Until(() => PauseMenu.paused, 3);
		Engine.Run(0.1f);
		Program.Command("click STARTBUTTON");
		return GameObject.FindWithTag("Player").GetComponent<MotorEngineControl>();
	}
	/// <summary>Puts the car at (x, z) heading the given way (degrees from north) at the given speed (km/h).</summary>
	static void Place(MotorEngineControl car, float x, float z, float heading = 0, float kmh = 0)
	{
		// Height is fixed at 0.55. A heading of 0 faces +z and 90 faces +x.
		car.transform.position = new Vector3(x, 0.55f, z);
		car.transform.rotation = Quaternion.Euler(0, heading, 0);
		// Converts km/h to m/s: 70 km/h gives 70 / 3.6 ≈ 19.4 m/s along the new forward direction.
		car.rigidbody.velocity = car.transform.forward * kmh / 3.6f;
		// One frame lets physics and triggers see the new position before the caller goes on.
		Engine.Frame();
	}
	static bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds / Engine.FrameStep; i++)
		{
			Engine.Frame();
			if (condition()) return true;
		}
		return false;
	}
	static bool Shows(string text) { return Engine.screen.Any(i => i.text == text); }
	/// <summary>The popup (a box under its text) showing the text, if any.</summary>
	static ScreenItem Popup(string text) { return Engine.screen.LastOrDefault(i => i.kind == "box" && i.text == text); }
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	static Question Asked() { return (Question)typeof(PauseMenu).GetField("currentQuestion", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<PauseMenu>()); }
	/// <summary>Waits for the quiz question, sees its three answers and clicks the right or a wrong one; returns the right one's index.</summary>
	static int Answer(bool right)
	{
		Assert.True(Until(() => Shows("Kennisvraag"), 8));
		Assert.All(Asked().answers, a => Assert.True(Shows(a.text)));
		int correct = Array.FindIndex(Asked().answers, a => a.correct);
		Engine.Run(0.2f);
		// Buttons are numbered from 1. A wrong click takes the next answer, wrapping round three:
		// with correct 2, (2 + 1) % 3 + 1 = 1.
		Program.Command("click kennisButton" + ((right ? correct : (correct + 1) % 3) + 1));
		return correct;
	}

	[Fact]
	public void L6_PauseStopsTimeWithSepiaAndResumesOrQuits()
	{
		Enter("Voetbal Supporter", "supporter");
		SepiaToneEffect sepia = GameObject.Find("MainCamera").GetComponent<SepiaToneEffect>();
		foreach (string[] keys in new[] { new[] { "P", "Space" }, new[] { "Escape", "P" }, new[] { "P", "Escape" } })
		{
			Program.Command("key " + keys[0]);
			// Game time is frozen while paused: Time.time after a second of frames equals its
			// value at pausing, and it moves again once the game resumes.
			float t = Time.time;
			Engine.Run(1);
			Assert.True(PauseMenu.paused && sepia.showEffect && Shows("Druk op Q om het spel te stoppen"));
			Assert.Equal(t, Time.time);
			Program.Command("key " + keys[1]);
			Assert.True(!PauseMenu.paused && !sepia.showEffect && Time.time > t);
		}
		Program.Command("key P");
		Program.Command("key Q");
		Assert.True(Until(() => Application.loadedLevelName == "06_GameOver", 2));
		Assert.True(Until(() => Application.loadedLevelName == "03_MissionSelect", 3));
	}

	[Fact]
	public void L7_QuizRightAnswerGivesTheBonusWrongShowsTheRightLetter()
	{
		MotorEngineControl car = Enter("Voetbal Supporter", "supporter");
		// The car starts just short of the quiz point at 20 km/h with light throttle, so the
		// question comes up while it drives north.
		Place(car, 4.5f, 130, 0, 20);
		Input.HostAxis("Vertical", 0.3f);
		Answer(true);
		Assert.True(Shows("Juist geantwoord!"));
		Program.Command("key Space");
		float t = Time.time;
		Engine.Frame();
		Assert.True(!PauseMenu.paused && Time.time > t);
		Assert.True(Until(() => Shows("Je had de kennisvraag goed!"), 5));
		Assert.True(Shows("-2.5"));

		Enter("Bruid", "bruid");
		Input.HostAxis("Vertical", 1);
		// A wrong answer marks the right one with its letter image at that answer's tag rect and a
		// cross, and adds no bonus.
		int right = Answer(false);
		Assert.True(Shows("Onjuist geantwoord"));
		Rect tag = Scenes.FindElement("kennisTag" + (char)('A' + right)).rect;
		Assert.Contains(Engine.screen, i => i.text == "letter" + (char)('A' + right) && i.rect == tag);
		Assert.Contains(Engine.screen, i => i.text == "cross");
		Assert.DoesNotContain(TrafficViolations.violations, v => v.type == ViolationType.bonus);
		Engine.Run(4.1f);
		Assert.False(PauseMenu.paused);
		// Once answered, the question no longer takes over the pause screen.
		Program.Command("key P");
		Assert.True(Shows("Pauze"));
		Program.Command("key P");
		Assert.False(PauseMenu.paused);
	}

	[Fact]
	public void L8_MarksAndPickupsLeadToVictoryWithTheTimeStoppedThere()
	{
		MotorEngineControl car = Enter("Bruid", "bruid");
		GameObject bride = GameObject.Find("Bruid in witte jurk");
		Assert.True(bride.activeInHierarchy && bride.renderer.enabled);
		Assert.True(Until(() => Popup("Haal de bruid op en breng haar naar de kerk.") != null, 1));
		Input.HostAxis("Vertical", 1);
		Assert.True(Until(() => car.disableControls, 4));
		Answer(true);
		Program.Command("key Space");
		Assert.True(Until(() => Popup("De bruid stapt in. Op naar de kerk!") != null && Popup("Rijd naar de kerk.") != null, 1));
		// The bride object is destroyed at pickup, so Unity's equality operator reports it as
		// null.
		Assert.True(bride == null);
		float time = 0;
		// time keeps the last timer value seen before the results scene, and
		// GameOver.missionTimeGross must equal it.
		Assert.True(Until(() => (time = MissionControl.missionTime) > 0 && Application.loadedLevelName == "06_GameOver", 8));
		Assert.True(Until(() => Shows("Missie geslaagd in 0:10.42 seconden."), 3));
		Assert.Equal(time, GameOver.missionTimeGross);
		Assert.True(Shows("Je hebt foutloos gereden!") && Shows("Je had de kennisvraag goed!"));

		// The next level of the session starts with an empty briefing and its popup after Start.
		Enter("Voetbal Supporter", "supporter");
		Assert.False(Shows("De bruid is op tijd bij de kerk!"));
		Assert.Null(Popup("Breng de supporter naar het stadion."));
		Assert.True(Until(() => Popup("Breng de supporter naar het stadion.") != null, 1));
	}

	[Fact]
	public void L8_GoalsFollowOneAnotherAndEachMissionHasItsFogAndRoadBlocks()
	{
		MotorEngineControl car = Enter("Mist", "mist");
		Assert.True(RenderSettings.fogDensity == 0.04f && Find<Light>().shadows == LightShadows.None && !Find<LensFlare>().enabled);
		Assert.All(Find<AIControl>().GetComponent<CarLights>().lights, l => Assert.True(l.enabled));
		// Only the east road block exists in this mission. Six navigation links are blocked,
		// sorted ordinally so the comparison has a fixed order.
		Assert.True(GameObject.Find("Wegafsluiting oost") != null && GameObject.Find("Wegafsluiting west") == null);
		NavigationPoint[] points = (NavigationPoint[])UnityEngine.Object.FindObjectsOfType(typeof(NavigationPoint));
		Assert.Equal(new[] { "E > SE", "S > SE-S 50", "SE > E", "SE > SE-S 50", "SE-S 50 > S", "SE-S 50 > SE" }, points.Where(p => p.blocked).Select(p => p.name).OrderBy(n => n, StringComparer.Ordinal));

		car = Enter("Feest", "feest");
		Renderer[] cones = { GameObject.Find("Huis Sanne/Pion").renderer, GameObject.Find("Huis Tom/Pion").renderer };
		Assert.True(cones[0].enabled && !cones[1].enabled);
		// Driving into the first house turns the controls off. They come back once the car is
		// nearly still (≤ 1 km/h), and then the cones swap.
		Place(car, 0, -345, 0, 20);
		Input.HostAxis("Vertical", 0.3f);
		Assert.True(Until(() => car.disableControls, 3));
		Assert.True(Until(() => !car.disableControls, 3));
		Assert.True(car.currentSpeed <= 1 && !cones[0].enabled && cones[1].enabled);
		Assert.True(Until(() => Popup("Breng nu Tom naar huis.") != null, 1));
		Place(car, 0, -230, 0, 20);
		Assert.True(Until(() => Application.loadedLevelName == "06_GameOver", 5));
		Assert.True(Until(() => Shows("Je hebt foutloos gereden!"), 3));
	}

	[Fact]
	public void L9_ViolationsAddPenaltiesPopupsWithFinesAndResultRows()
	{
		// The car waits at the start until just before the hidden speed check (every 15 s from 5 s on;
		// the first falls in the start's grace time), then passes the speed camera too fast.
		MotorEngineControl car = Enter("Voetbal Supporter", "supporter");
		// Runs until game time 19.8 s, just before the check at 5 + 15 = 20 s.
		Engine.Run(19.8f - Time.time);
		Place(car, 4, -200, 0, 70);
		Input.HostAxis("Vertical", 1);
		Assert.True(Until(() => TrafficViolations.violations.Count == 2, 1));
		Violation hidden = TrafficViolations.violations.Single(v => v.type == ViolationType.speedingHidden);
		Violation flash = TrafficViolations.violations.Single(v => v.type == ViolationType.speeding);
		Assert.True(flash.fine > 0 && hidden.fine > 0 && hidden.penalty > 0);
		Assert.True(Until(() => Popup(flash.description) != null && Shows("€ " + flash.fine + " BOETE"), 1));
		// The hidden check adds a fine and penalty without a popup, while the camera flash shows a
		// popup with its fine.
		Assert.Null(Popup(hidden.description));

		// Through the crossing C (0, 80) from the south at red, turning right without the indicator.
		PlayerTrigger south = ((PlayerTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(PlayerTrigger))).First(p => p.matchingNode.name == "C > Z");
		Input.HostAxis("Vertical", 0);
		Assert.True(Until(() => south.matchingLights.All(l => l.color == LightColor.red), 20));
		// Three jumps take the car up to the line, into the crossing and out to the east at 90°.
		// It therefore runs the red light and turns right, and each Place runs a frame so the
		// triggers fire in order.
		Place(car, 0, 68);
		Place(car, 0, 73);
		Place(car, 12, 80, 90);
		Engine.Run(0.5f);
		Assert.True(Shows("JE REED DOOR ROOD!") && Shows("€ 220 BOETE") && Shows("GEEF TIJDIG EN CORRECT RICHTING AAN!") && Shows("€ 90 BOETE"));

		// Past an AI car on its right, then into its back.
		AIControl ai = null;
		// Looks for an AI car above 15 on a link between two different nodes, not splitting lanes
		// and more than 25 m from the link's end, so there is room to pass it.
		Assert.True(Until(() => (ai = ((AIControl[])UnityEngine.Object.FindObjectsOfType(typeof(AIControl))).FirstOrDefault(a => a.enabled && a.currentSpeed > 15 && a.CurrentConnection() != null && !a.onLaneSplit
			&& a.CurrentConnection().source.sourceNode != a.CurrentConnection().destination.sourceNode && Vector3.Distance(a.position, a.CurrentConnection().endLocation) > 25)) != null, 10));
		// Placing the car 3.2 m to the right and 1 m back at 20 faster makes a pass on the right.
		// Placing it later 5 m behind at 10 faster makes a rear-end hit.
		Vector3 at = ai.position + ai.transform.right * 3.2f - ai.transform.forward;
		Place(car, at.x, at.z, ai.transform.eulerAngles.y, ai.currentSpeed + 20);
		Input.HostAxis("Vertical", 1);
		Assert.True(Until(() => Shows("JE HEBT RECHTS INGEHAALD!"), 1.5f));
		at = ai.position - ai.transform.forward * 5;
		Place(car, at.x, at.z, ai.transform.eulerAngles.y, ai.currentSpeed + 10);
		Assert.True(Until(() => Shows("JE HEBT BLIKSCHADE VEROORZAAKT!"), 1));

		float penalty = TrafficViolations.violations.Sum(v => v.penalty);
		// The red light adds 25 and the missing indicator 3, as in M7; the last 25 comes from the
		// other two violations.
		Assert.Equal(hidden.penalty + flash.penalty + 25 + 3 + 25, penalty);
		Assert.True(Until(() => Shows((MissionControl.missionTime + penalty).ToString("F0")), 0.3f)); // the timer blinks after a change

		Place(car, 4.5f, 138, 0, 15);
		Answer(false);
		Assert.True(Until(() => Shows("Eindtijd:"), 8));
		Assert.True(Shows("Deze missie heeft je in totaal € " + TrafficViolations.violations.Sum(v => v.fine) + " gekost"));
		// Four of the five kinds fit the results table.
		foreach (string row in new[] { "geflitst", "geflitst met te hoge snelheid", "door rood", "geen richting aan" })
			Assert.Contains(Engine.screen, i => i.text != null && i.text.EndsWith(" 1 x " + row));
	}

	[Fact]
	public void L10_CrashesLeavingTheRoadAndGrossSpeedingEndTheGame()
	{
		// Each case holds "x z heading km/h" for Place, the expected message, and the event prefix
		// the server must get, or null where none is checked.
		string[][] cases =
		{
			new[] { "22 -168 0 40", "JE HEBT EEN OBSTAKEL AANGEREDEN!", "3|gameover|damage|Solid" },
			new[] { "22 -238 0 40", "JE HEBT EEN VOETGANGER AANGEREDEN!", "3|gameover|roadkill|Pedestrian" },
			new[] { "22 -308 0 40", "JE HEBT EEN FIETSER AANGEREDEN!", "3|gameover|roadkill|Cyclist" },
			new[] { "-28 -300 270 30", "JE BENT VAN DE WEG GERAAKT!", null },
			new[] { "0 -480 0 75", "JE REED VEEL TE SNEL!", "3|gameover|speedingHidden|" },
			new[] { null, "JE HEBT EEN ZWARE BOTSING VEROORZAAKT!", "3|gameover|damage|Car" },
		};
		foreach (string[] c in cases)
		{
			MotorEngineControl car = Enter("Voetbal Supporter", "supporter");
			// The head-on case finds a moving AI car and places the player 7 m ahead of it, turned
			// 180°, at 30 km/h.
			if (c[0] == null)
			{
				Place(car, 0, -100);
				AIControl ai = null;
				Assert.True(Until(() => (ai = ((AIControl[])UnityEngine.Object.FindObjectsOfType(typeof(AIControl))).FirstOrDefault(a => a.enabled && a.currentSpeed > 15)) != null, 10));
				Vector3 at = ai.position + ai.transform.forward * 7;
				Place(car, at.x, at.z, ai.transform.eulerAngles.y + 180, 30);
			}
			else
			{
				float[] p = c[0].Split(' ').Select(float.Parse).ToArray();
				Place(car, p[0], p[1], p[2], p[3]);
			}
			Input.HostAxis("Vertical", 1);
			Assert.True(Until(() => Shows(c[1]), 5), c[1]);
			// SpinWait counts up to 3000 ms of real time without stepping any frames.
			if (c[2] != null) Assert.True(SpinWait.SpinUntil(() => site.server.Events.Any(e => e.StartsWith(c[2])), 3000), c[2]);
		}
		Assert.True(Until(() => Find<FaderScreen>() != null && Find<FaderScreen>().fadeColor.a > 0.5f, 3));
		Assert.True(Until(() => Shows("Speel opnieuw"), 3));
		Assert.False(MissionControl.currentMission.success);
	}

	[Fact]
	public void L11_PopupsStackWithTheFineLineAndGoInTime()
	{
		Enter("Voetbal Supporter", "supporter");
		Assert.True(Until(() => Popup("Breng de supporter naar het stadion.") != null, 1));
		float first = Time.time;
		Engine.Run(1);
		Find<TrafficViolations>().Add(new Violation(ViolationType.redLight));
		Engine.Frame();
		ScreenItem mission = Popup("Breng de supporter naar het stadion."), violation = Popup("JE REED DOOR ROOD!");
		// Each box holds its text 10 px from the top; the next box covers the last 30 px of the one before.
		Assert.Equal(74, mission.rect.height);
		Assert.True(violation.rect.y == mission.rect.y + 44 && Shows("€ 220 BOETE") && Shows("icon_fine"));
		// The mission popup goes about 3 s after it appeared. The violation popup, added 1 s
		// later, goes within 1.1 s after that.
		Assert.True(Until(() => Popup("Breng de supporter naar het stadion.") == null, 2.1f));
		Assert.InRange(Time.time - first, 2.9f, 3.1f);
		Assert.NotNull(Popup("JE REED DOOR ROOD!"));
		Assert.True(Until(() => Popup("JE REED DOOR ROOD!") == null, 1.1f));
	}

	[Fact]
	public void L17_DrunkModeDriftsVariesThrottleBlocksBrakesAndForcesTheView()
	{
		MotorEngineControl car = Enter("Feest", "feest");
		AlcoholicInfluence alcohol = car.GetComponent<AlcoholicInfluence>();
		Camera view = GameObject.Find("FirstPersonCamera").camera;
		Engine.Run(1.2f);
		Assert.True(alcohol.drunken && view.enabled && !GameObject.Find("MainCamera").camera.enabled && view.GetComponent<MotionBlur>().enabled);
		Assert.Equal(1f, AudioManager.GetMasterVolume(AudioLayer.music));
		Input.HostAxis("Vertical", 1);
		Engine.Run(3);
		Assert.True(alcohol.straightness != 0 && alcohol.acceleratorInfluence != 1 && alcohol.steeringSpeed != 1 && view.fieldOfView != 60);
		Input.HostAxis("Vertical", -1);
		Engine.Frame();
		// Braking takes effect late: not on the first frame, but within 0.6 s.
		Assert.False(car.braking);
		Assert.True(Until(() => car.braking, 0.6f));
		// Sober again, the view stops changing and the blur is off.
		alcohol.drunken = false;
		float fov = view.fieldOfView;
		Engine.Run(1);
		Assert.True(view.fieldOfView == fov && !view.GetComponent<MotionBlur>().enabled);
	}
}
