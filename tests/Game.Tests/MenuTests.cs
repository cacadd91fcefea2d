/*
 * Runs menu scenes from a fresh start and checks what each one draws and plays, what it saves and
 * sends to the SiteServer, and which scene follows. Start begins the game against a site URL,
 * either a SiteServer the test creates or NoServer, and loads one scene. The helpers read the
 * frame's screen list, step frames, move the mouse or send Program.Command lines. Several tests
 * call Start again to begin a new session while the same server keeps scores and events. A new
 * Mission with the same name reads back fields set on an earlier one, which is how saved results
 * are checked.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The menu jobs (M1-M13), each run from its scene as the host assembles it, with the server stand-in.</summary>
public class MenuTests : EngineTest
{
	/// <summary>
	/// A loopback address at port 1, where no server answers, so the game's requests fail.
	/// </summary>
	const string NoServer = "http://127.0.0.1:1/";

	/// <summary>Starts the game as the host does, at a scene, with the game's statics as in a fresh session.</summary>
	void Start(string site, string scene)
	{
		StartGame(site);
		Engine.LoadScene(scene);
	}

	static void Command(string line) { Program.Command(line); }
	static string Scene { get { return Application.loadedLevelName; } }
	static ScreenItem Item(string text) { return Engine.screen.Find(i => i.text == text); }
	/// <summary>
	/// A substring match, so part of a long sentence is enough.
	/// </summary>
	static bool Shows(string text) { return Engine.screen.Exists(i => i.text.Contains(text)); }
	static bool ShowsWithin(float seconds, string text)
	{
		for (float t = 0; t < seconds; t += Engine.FrameStep)
		{
			Engine.Frame();
			if (Shows(text)) return true;
		}
		return false;
	}
	static void Hover(string element)
	{
		Rect r = Scenes.FindElement(element).rect;
		Input.HostMoveMouse(r.center.x, r.center.y);
	}
	static bool Playing(string clip)
	{
		foreach (AudioSource s in (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)))
			if (s.isPlaying && s.clip.name == clip) return true;
		return false;
	}
	/// <summary>
	/// GUI y grows downward, so a smaller y means higher on the screen.
	/// </summary>
	static void Above(string upper, string lower) { Assert.True(Item(upper).rect.y < Item(lower).rect.y, upper + " above " + lower); }
	static string HighscoreList(SiteServer site)
	{
		// POSTs amount=10 to the highscore action and returns the response text, which tests
		// search as JSON.
		WWWForm form = new WWWForm();
		form.AddField("amount", 10);
		return new WWW(site.Url + "com.php?action=gethighscorelist", form).text;
	}
	static void Submit(string name, string mail)
	{
		Command("click FIELD_NAME");
		Command("type " + name);
		Command("click FIELD_MAIL");
		Command("type " + mail);
		Command("click SUBMITBUTTON");
	}

	[Fact]
	public void M1_TheFirstSceneLoadsTheStartScreen()
	{
		Start(NoServer, "00_Dummy");
		Engine.Run(0.1f);
		Assert.Equal("01_StartScreen", Scene);
		// The screen's Master2D, switched off and on again, still places what the screen draws.
		Master2D master = (Master2D)Object.FindObjectOfType(typeof(Master2D));
		master.enabled = false;
		master.enabled = true;
		Engine.Run(0.1f);
		Assert.NotNull(Item("Start"));
		Assert.Contains("pageTracker._trackEvent(application, start, , 0)", Engine.externalCalls);
		Assert.NotNull(GameObject.Find("Stats"));
	}

	[Fact]
	public void M2_StartScreenPlaysShowsTextsAndTopTenAndGoesToMissionSelect()
	{
		using SiteServer site = new SiteServer(null, ("Els", 83.05), ("Piet", 65.5));
		Start(site.Url, "01_StartScreen");
		Engine.Run(0.5f);
		Assert.True(Playing("music_inbetweenracemusic") && Playing("sfx_mov"));
		Assert.Equal("texture", Item("video").kind);
		Engine.Run(0.5f);
		Assert.NotNull(Item("Top 10"));
		// The shorter time ranks higher, so Piet's 65.5 s is listed above Els's 83.05 s. It is
		// drawn as 1:05.50: minutes, then seconds with two decimals.
		Above("Piet", "Els");
		Assert.NotNull(Item("1:05.50"));
		Hover("DISCLAIMER");
		Engine.Frame();
		Assert.True(Shows("Onverantwoord rijgedrag wordt afgekeurd"));
		Hover("TEXTCLICK");
		Engine.Frame();
		Assert.NotNull(Item("Win jij de prijs?"));
		((StartScreenNew)Object.FindObjectOfType(typeof(StartScreenNew))).offlineMode = true;
		Engine.Frame();
		Assert.NotNull(Item("Lokale versie"));
		Command("click BUTTON");
		Engine.Run(1.5f);
		Assert.Equal("03_MissionSelect", Scene);
	}

	[Fact]
	public void M3_M9_OlderStartScreenShowsTheTopThreeAndTheHighscoreGridAndStartsTheLevel()
	{
		using SiteServer site = new SiteServer(null, ("Els", 83.05), ("Piet", 65.5), ("Kees", 120), ("Anna", 200));
		Start(site.Url, "StartScreenOld");
		Engine.Run(0.5f);
		Above("Piet", "Els");
		Above("Els", "Kees");
		Assert.NotNull(Item("2:00.00"));
		// Only the Highscores grid has the fourth: 20 px rows of rank, name and time.
		Assert.Equal(new Rect(40, 60, 160, 20), Assert.Single(Engine.screen, i => i.text == "Anna").rect);
		// The fourth score, Anna's 200 s, shows as 3:20.00 in the grid row at y 60. The name cell
		// is 160 px wide at x 40 and the time cell 80 px wide at x 200.
		Assert.Equal(new Rect(200, 60, 80, 20), Item("3:20.00").rect);
		Rect button = Engine.screen.Find(i => i.kind == "button").rect;
		Command("click " + button.center.x + " " + button.center.y);
		Engine.Run(1f);
		Assert.Equal("05_Level_Uitwerking", Scene);
	}

	[Fact]
	public void M4_BootLoadingScreenShowsBarAndControlsThenMissionSelect()
	{
		Start(NoServer, "02_LoadingScreen");
		Engine.Run(0.3f);
		Assert.Contains((AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)), s => s.isPlaying && s.clip.name == "music_menu" && s.name.StartsWith("__AudioChannel__ music"));
		Assert.NotNull(Item("Knipperlicht links"));
		Assert.NotNull(Item("barFG"));
		Engine.Run(1.5f);
		Assert.Equal("03_MissionSelect", Scene);
	}

	[Fact]
	public void M5_MissionSelectShowsResultsKeepsTheCarAndUnlocksOnce()
	{
		using SiteServer site = new SiteServer();
		Start(site.Url, "03_MissionSelect");
		Engine.Run(1.5f);
		// The McLaren is still locked, so clicking it leaves PUNTO selected.
		Command("click ICON_MCLAREN");
		Assert.Equal("PUNTO", MissionSelect.selectedCarID);
		Hover("THUMB_MIST");
		Assert.True(ShowsWithin(0.5f, "Bezorg het pakketje door de mist."));
		Command("click THUMB_FEEST");
		Engine.Run(1f);
		Assert.Equal("04_LoadingLevel", Scene);
		Assert.Equal("Feest", MissionSelect.currentMissionDescription.missionID);

		// The level passed Feest (saved as the results screen saves it): now all missions but one are passed.
		// The player quits there and comes back: no mission is chosen in this session.
		Mission feest = new Mission { missionName = "Feest" };
		feest.result = 65.04f;
		feest.money = 90;
		feest.completed = feest.success = true;
		Start(site.Url, "03_MissionSelect");
		Engine.Run(1.5f);
		Assert.NotNull(Item("1:05.04"));
		Assert.NotNull(Item("€90"));
		Assert.True(ShowsWithin(1.5f, "Je hebt de McLaren vrijgespeeld!"));
		// The unlock event carries mission number 0 because no mission was chosen in this session.
		Assert.Contains("0|misc|unlockedcar", site.server.Events);
		Command("click ICON_MCLAREN");
		Assert.Equal("MCLAREN", MissionSelect.selectedCarID);

		// A third session shows no unlock message again, but the McLaren stays selected and drawn
		// as active.
		Start(site.Url, "03_MissionSelect");
		Assert.False(ShowsWithin(1.5f, "vrijgespeeld"));
		Assert.Equal("MCLAREN", MissionSelect.selectedCar.ID);
		Assert.NotNull(Item("MCLAREN_ACTIVE"));
	}

	[Fact]
	public void M6_LevelLoadingScreenTellsTheChosenStoryAndStartsTheLevel()
	{
		using SiteServer site = new SiteServer();
		Start(site.Url, "03_MissionSelect");
		Engine.Run(1f);
		Command("click THUMB_MIST");
		Engine.Run(1f);
		Assert.Equal("04_LoadingLevel", Scene);
		Assert.True(ShowsWithin(1f, "Er hangt een dichte mist boven de stad"));
		Assert.NotNull(Item("   De Mist wordt geladen..."));
		Assert.NotNull(Item("LOADINGBAR"));
		// The bar draws with a copy of the skin that has no scrollbars; the built-in skin keeps its own.
		GUI.skin = null;
		Assert.NotSame(GUIStyle.none, GUI.skin.verticalScrollbar);
		Assert.True(ShowsWithin(2f, "Start Missie"));
		Command("key Space");
		Engine.Run(1f);
		Assert.Equal("05_Level_Uitwerking", Scene);
	}

	[Fact]
	public void M7_ResultsScreenCountsTheRunSavesItAndItsButtonsGoOn()
	{
		using SiteServer site = new SiteServer();
		Start(site.Url, "00_Dummy");
		Languages.language = "dutch";
		TrafficViolations.translator = Languages.GetTranslator("fines2012");
		Engine.Run(0.1f);
		// The list holds one red light, two missing indicators, one damage and a quiz bonus worth
		// 10.
		TrafficViolations.violations = new List<Violation> { new Violation(ViolationType.redLight), new Violation(ViolationType.directions),
			new Violation(ViolationType.directions), new Violation(ViolationType.damage), new Violation(ViolationType.bonus, 10) };
		MissionControl.currentMission = new Mission { missionName = "Bruid" };
		MissionControl.currentMissionSuccess = true;
		MissionControl.StartMissionTimer();
		Engine.LoadScene("06_GameOver");
		Engine.Run(1.5f);
		// 25 s for red, 2 × 3 s for directions, 10 s off for the quiz; € 220 + 2 × € 90
		Assert.Equal(GameOver.missionTimeGross + 21f, GameOver.missionTime, 3);
		Assert.NotNull(Item("Deze missie heeft je in totaal € 400 gekost"));
		foreach (string text in new[] { "Je reed 1 x door rood", "€ 220", "25.0", "Je gaf 2 x geen richting aan", "€ 180", "6.0", "Je had de kennisvraag goed!", "-10.0", "0:21.86" })
			Assert.NotNull(Item(text));
		Mission saved = new Mission { missionName = "Bruid" };
		// A new Mission named Bruid must hold the net time and the €400 total.
		Assert.Equal(GameOver.missionTime, saved.result, 3);
		Assert.Equal(400f, saved.money);
		Assert.Equal(Item("Je had de kennisvraag goed!").rect.center.y, Item("bonus").rect.center.y, 1);
		Command("click SUBMITBUTTON");
		Engine.Run(1f);
		Assert.Equal("07_SubmitScore", Scene);

		// A failed run shows the tow truck. The menu button leads back to mission select, which
		// still shows the time saved by the successful run.
		MissionControl.currentMissionSuccess = false;
		Engine.LoadScene("06_GameOver");
		Engine.Run(1.5f);
		Assert.NotNull(Item("TOWTRUCK"));
		Command("click MENUBUTTON");
		Engine.Run(1.5f);
		Assert.Equal("03_MissionSelect", Scene);
		Assert.NotNull(Item("0:21.86"));
	}

	[Fact]
	public void M8_ScoreFormKeepsTheFieldsReportsErrorsAndSends()
	{
		using SiteServer site = new SiteServer();
		GameOver.total = 95.5f;
		Start(site.Url, "07_SubmitScore");
		Engine.Run(0.5f);
		// With the keys off for typing, the list of buttons on screen is still made anew each frame.
		Assert.Equal(2, ((IList)typeof(ButtonManager).GetField("currentButtons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count);
		Submit("Jan", "jan.example.nl");
		Assert.NotNull(Item("Het emailadres is onjuist"));
		Assert.Equal("Jan", SubmitScore.playerName);
		Command("click FIELD_MAIL");
		// The typed text is added after what is already in the field, giving jan.example.nl@x,
		// which is accepted.
		Command("type @x");
		Command("click SUBMITBUTTON");
		Engine.Run(1f);
		Assert.Equal("03_MissionSelect", Scene);
		Assert.Contains("\"name\":\"Jan\",\"score\":95.5", HighscoreList(site));

		// A new session with no server still fills the mail field from the last one. Sending then
		// fails with a message instead of moving on.
		Start(NoServer, "07_SubmitScore");
		Engine.Run(0.5f);
		Assert.NotNull(Item("jan.example.nl@x"));
		Command("click SUBMITBUTTON");
		Assert.NotNull(Item("Er ging iets fout bij het versturen"));
	}

	[Fact]
	public void M10_GameEventsReachTheServerAtMostEightFiveSecondsApart()
	{
		using SiteServer site = new SiteServer();
		// Each loop queues two events for mission number 2 and then plays 5.1 s, so twenty sends
		// go out over 51 s.
		Start(site.Url, "StartScreenOld"); // a light scene: the limits take 40 s of game time
		MissionSelect.currentMissionDescription = new MissionDescription { numID = 2 };
		for (int i = 0; i < 10; i++)
		{
			GameEventSender.SendEvent(GameEvent.violation, "redLight", "none");
			GameEventSender.SendEvent(GameEvent.violation, "redLight", "none");
			Engine.Run(5.1f);
		}
		// Only eight reach the server, and all of them are identical.
		Assert.Equal(8, site.server.Events.Count);
		Assert.All(site.server.Events, e => Assert.Equal("2|violation|redLight|none", e));
	}

	[Fact]
	public void M12_ABadOrMissingDictionaryFallsBackWithItsError()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(folder, "lang", "dutch"));
		File.WriteAllText(Path.Combine(folder, "lang", "dutch", "missions2012.json.txt"), "{\"language\": \"dutch\", \"dictionary\": ");
		using SiteServer site = new SiteServer(folder);
		Start(site.Url, "04_LoadingLevel");
		Assert.True(ShowsWithin(3f, "Start Missie"));
		Assert.NotNull(Item("supporter"));
		Assert.Contains(Engine.errors, e => e.Contains("missions2012.json.txt' is invalid"));
		// A translator named missions has no file in the folder. After a frame its download error
		// is logged, and Translate returns the key unchanged.
		Translator missions = Languages.GetTranslator("missions");
		Engine.Frame();
		Assert.Equal("uitleg_supporter", missions.Translate("uitleg_supporter"));
		Assert.Contains(Engine.errors, e => e.StartsWith("Error downloading translator from: lang/dutch/missions.json.txt"));
		Directory.Delete(folder, true);
	}

	[Fact]
	public void M13_ArrowsAndSpaceWorkTheButtonsWithSoundsAndElementsFollowTheScreen()
	{
		Start(NoServer, "06_GameOver");
		Engine.Run(1.5f);
		// With no button active, RightArrow picks MENUBUTTON and plays the hover sound; a second
		// press moves to REPLAYBUTTON.
		Command("key RightArrow");
		Assert.Equal("MENUBUTTON", ButtonManager.activeButton);
		Assert.True(Playing("sfx_btn_over"));
		Command("key RightArrow");
		Assert.Equal("REPLAYBUTTON", ButtonManager.activeButton);
		Assert.True(Item("Speel opnieuw").rect.width > 200);

		// After resizing to 2048×1152, the menu button's layout rect matches the new size on the
		// next frame.
		Screen.HostSetSize(2048, 1152);
		Engine.Frame();
		Assert.Equal(new Rect(584, 800, 400, 120), Scenes.FindElement("MENUBUTTON").rect);
		Command("key Space");
		Assert.True(Playing("sfx_btn_next"));
		Engine.Run(1f);
		Assert.Equal("04_LoadingLevel", Scene);
	}

	// ------------------------------------------------ faults mended in the game's code
	[Fact]
	public void StartScreenWithoutTheServerRunsWithoutErrors()
	{
		Start(NoServer, "01_StartScreen");
		Engine.Run(0.5f);
		Assert.Empty(Engine.errors);
		Assert.NotNull(Item("Start"));
	}

	[Fact]
	public void AScoreWithoutANameIsKeptByTheServer()
	{
		using SiteServer site = new SiteServer();
		Start(site.Url, "07_SubmitScore");
		Engine.Run(0.5f);
		// Only the mail field is filled, so the name reaches the server as an empty string.
		Command("click FIELD_MAIL");
		Command("type anon@x.nl");
		Command("click SUBMITBUTTON");
		Assert.Contains("\"name\":\"\"", HighscoreList(site));
	}

	[Fact]
	public void ArrowKeysStartFromTheButtonUnderTheMouse()
	{
		Start(NoServer, "03_MissionSelect");
		Engine.Run(1.5f);
		// After the mouse rests on a thumbnail, the first arrow press leaves that thumbnail active
		// rather than moving on.
		Hover("THUMB_FEEST");
		Engine.Frame();
		Command("key DownArrow");
		Assert.Equal("THUMB_FEEST", ButtonManager.activeButton);
	}
}
