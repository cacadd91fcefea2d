// The menu scenes (00-04, 06, 07 and the older start screen) as shared/SCENES.md §3 lists them: the
// main component with its inspector values, Master2D with the elements the code draws (plain rects on
// the 1024×576 screen), the styles it looks up, and a ButtonManager where ButtonManager.Button is used.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The missions of 03_MissionSelect, with the storyIDs the site's dictionaries hold.</summary>
	static MissionDescription Describe(string rectName, string buttonText, string description, string missionID, string storyID, int numID)
	{
		return new MissionDescription
		{
			rectName = rectName, buttonText = buttonText, description = description, missionID = missionID,
			storyID = storyID, numID = numID, missionBackground = Art("BG_" + rectName), missionForeground = Art("MUG_" + rectName)
		};
	}

	static void Dummy()
	{
		Add<Dummy>(Obj("Dummy"));
		Add<Stats>(Obj("Stats"));
	}

	static void StartScreen()
	{
		// Each Element call makes its own root object tagged Element2D with content built from the
		// given text (or "") and image, and when no image is passed it gets blank 8×8 art named
		// after its id, here "BACKGROUND"; the style defaults to image.
		Element("BACKGROUND", 0, 0, 1024, 576);
		Element("VIDEOBG", 40, 60, 560, 330);
		Element("VIDEOAREA", 60, 80, 520, 290);
		Element("HIGHSCOREBG", 640, 60, 344, 400);
		Element("HIGHTITLE", 660, 70, 304, 36, StyleType.label);
		// The four column widths are edges for the three columns, as fractions of the table's 304
		// px width, so the columns run 0–45.6, 45.6–212.8 and 212.8–304 px; edges matching the
		// column count are the ones Element2D.Awake keeps.
		Table("HIGHSCORETABLE", 660, 112, 304, 330, 3, 10).tableSettings.columnWidths = new List<float> { 0f, 0.15f, 0.7f, 1f };
		Element("BUTTON", 190, 420, 260, 70, StyleType.button, "Start");
		// The progress bar's rect (y 440–470) lies inside the start button's rect (y 420–490).
		Element("PROGRESSBAR", 190, 440, 260, 30);
		Element("DISCLAIMER", 20, 530, 140, 30, StyleType.box, "Disclaimer");
		Element("TEXTCLICK", 640, 470, 250, 40);
		// Opaque fills the balloon's art with white so every pixel is solid for pixel-exact
		// mouse-over tests, unlike the blank art the other elements get.
		Element("BALLON", 900, 466, 100, 90, image: Opaque(Art("BALLON")));
		// The page's full-screen popup (Stats), kept for the scenes that follow.
		foreach (Element2D e in new[] { Element("TOGGLEFULLSCREEN", 312, 296, 400, 200), Element("FULLSCREENTITLE", 332, 316, 360, 40),
			Element("BUTTON_ACCEPT", 352, 440, 140, 44), Element("BUTTON_DECLINE", 532, 440, 140, 44) })
			e.persistent = true;
		// The skin carries one custom style, "statictext_yellow"; the screen's other styles are
		// set on the component below.
		Master("statictext_yellow");
		Buttons();
		// Add runs the configure action right after adding the component, so these inspector
		// values are in place before the method returns.
		Add<StartScreenNew>(Obj("StartScreen"), s =>
		{
			s.progressIn = Art("progressIn");
			s.progressOut = new GUIStyle { name = "progressOut" };
			s.disclaimers = new GUIStyle { name = "disclaimers", wordWrap = true };
			s.offlineMode = false;
		});
	}

	static void StartScreenOld()
	{
		Add<StartScreen>(Obj("StartScreen"), s =>
		{
			// The 16×9 art has the 16:9 shape of the 1024×576 screen.
			s.screen = Art("startscreen", 16, 9);
			s.text = new GUIStyle { name = "text" };
			s.button = new GUIStyle { name = "startbutton" };
			s.highscoreStyle = new GUIStyle { name = "highscore" };
			s.timeStyle = new GUIStyle { name = "time" };
			s.progressOut = Art("progressOut");
			s.progressIn = Art("progressIn");
		});
		// Three plain widths for the high-score columns, unlike the fractional edges used by the
		// tables Table builds.
		Add<Highscores>(Obj("Highscores"), h => h.columnWidth = new[] { 40, 160, 80 });
	}

	static void LoadingScreen()
	{
		Element("BACKGROUND", 0, 0, 1024, 576);
		Element("LOGO", 824, 20, 180, 60);
		Element("PAUSE_CONTROLS", 40, 100, 420, 360);
		Element("PAUSE_CAR_VIEW", 520, 100, 460, 360);
		// No column edges are set here, so the single column keeps whatever TableSettings holds
		// after Awake.
		Table("PAUSE_CONTROLTABLE", 200, 110, 250, 340, 1, 8);
		Element("LOADINGBAR", 312, 500, 400, 24);
		Master("white_topLeft", "statictext_yellow");
		Add<LoadingScreen>(Obj("LoadingScreen"), s =>
		{
			// Obj creates a fresh empty object named Voiture, and its transform is what the
			// loading screen receives.
			s.voiture = Obj("Voiture").transform;
			s.barFG = Art("barFG");
		});
		// The menu music is a 30 s clip.
		Add<MenuMusic>(Obj("MenuMusic"), m => m.menuMusicClip = Clip("music_menu", 30f));
	}

	static void MissionSelect()
	{
		// numID counts 1 to 4 in grid order; storyID is the key the site's dictionaries hold,
		// while rectName names both the mission's elements and its BG_/MUG_ art.
		List<MissionDescription> missions = new List<MissionDescription>
		{
			Describe("SUPPORTER", "Voetbalsupporter", "Breng de supporter naar het stadion.", "Voetbal Supporter", "supporter", 1),
			Describe("BRUID", "Bruid", "Breng de bruid op tijd naar de kerk.", "Bruid", "bruid", 2),
			Describe("FEEST", "Feest", "Breng je vrienden na het feest veilig thuis.", "Feest", "feest", 3),
			Describe("MIST", "Mist", "Bezorg het pakketje door de mist.", "Mist", "mist", 4),
		};
		Element("BACKGROUND", 0, 0, 1024, 576);
		Element("LOGO", 824, 506, 180, 60);
		Element("TITLE", 40, 30, 600, 36);
		Element("TITLE_CAR", 680, 30, 300, 36);
		for (int i = 0; i < missions.Count; i++)
		{
			string n = missions[i].rectName;
			// Integer division puts the missions in a 2×2 grid; for i = 3, x = 40 + 1·310 = 350
			// and y = 80 + 1·185 = 265, so that tile ends at x 640 and y 435, short of the car
			// panel at 680 and the description at 450. A fifth mission would start at y 450.
			float x = 40 + i % 2 * 310, y = 80 + i / 2 * 185;
			// Each mission's elements are named prefix + rectName, such as GREY_SUPPORTER and
			// TICK_SUPPORTER, and their art follows the same ids.
			Element("GREY_" + n, x, y, 290, 170);
			Element("THUMB_" + n, x + 10, y + 10, 130, 100);
			Element("TITLE_" + n, x + 150, y + 10, 130, 30);
			Table("TABLE_" + n, x + 150, y + 45, 130, 80, 2, 4);
			Element("TICK_" + n, x + 10, y + 120, 40, 40);
		}
		Element("CARSELECT_BG", 680, 80, 300, 360);
		Element("ICON_PUNTO", 700, 100, 260, 110);
		Element("NAME_PUNTO", 700, 215, 260, 30);
		Element("ICON_MCLAREN", 700, 260, 260, 110);
		Element("NAME_MCLAREN", 700, 375, 260, 30);
		// The locked overlay has exactly the McLaren icon's rect, so it is drawn over that icon.
		Element("MCLAREN_LOCKED", 700, 260, 260, 110);
		Element("UNLOCKED_MCLAREN", 680, 410, 300, 30);
		Element("MISSIONDESCRIPTION", 40, 450, 600, 50);
		Element("CLICKTOSTART", 40, 505, 600, 30);
		// Five text styles are registered for this screen.
		Master("statictext_white", "statictext_yellow", "statictext_white_leftAlign", "statictext_white_rightAlign", "statictext_white_left_18");
		Buttons();
		Add<MissionSelect>(Obj("MissionSelect"), s =>
		{
			// This is the same list whose rectNames named the grid's elements above.
			s.missionDescriptions = missions;
			s.cars = new List<PlayerCar>
			{
				new PlayerCar { ID = "PUNTO", screenName = "Punto", icon_ACTIVE = Art("PUNTO_ACTIVE"), icon_ROLLOVER = Art("PUNTO_ROLLOVER"), icon_INACTIVE = Art("PUNTO_INACTIVE"), prefab = CarPrefab("PUNTO") },
				new PlayerCar { ID = "MCLAREN", screenName = "McLaren", icon_ACTIVE = Art("MCLAREN_ACTIVE"), icon_ROLLOVER = Art("MCLAREN_ROLLOVER"), icon_INACTIVE = Art("MCLAREN_INACTIVE"), locked = true, prefab = CarPrefab("MCLAREN") },
			};
			s.tableSeparator = Art("tableSeparator");
			s.tick_pass = Art("tick_pass");
			s.tick_fail = Art("tick_fail");
			s.selectionSquare = Art("selectionSquare");
		});
	}

	static void LoadingLevel()
	{
		Element("BACKGROUND", 0, 0, 1024, 576);
		Element("MUG", 600, 40, 380, 420);
		Element("STORYBG", 40, 40, 500, 360);
		Element("STORYTEXT", 60, 60, 460, 320);
		Element("TITLE", 40, 420, 500, 40);
		Element("LOGO", 824, 506, 180, 60);
		Element("CONTROLS", 600, 470, 200, 90);
		Element("STARTBUTTON", 190, 480, 220, 60);
		Element("LOADINGBAR", 40, 500, 500, 24);
		Master("statictext_yellow", "statictext_white_leftAlign", "statictext_white_left_18");
		Buttons();
		Add<LevelLoadingScreen>(Obj("LevelLoadingScreen"), s =>
		{
			s.barFG = Art("barFG");
			// The default mission repeats the SUPPORTER entry but with numID 0 instead of 1.
			s.defaultMission = Describe("SUPPORTER", "Voetbalsupporter", "Breng de supporter naar het stadion.", "Voetbal Supporter", "supporter", 0);
		});
	}

	static void GameOver()
	{
		Element("BACKGROUND", 0, 0, 1024, 576);
		Element("LOGO", 824, 506, 180, 60);
		Element("TOWTRUCK", 312, 100, 400, 250);
		Element("MENUBUTTON", 292, 400, 200, 60);
		Element("REPLAYBUTTON", 532, 400, 200, 60);
		Element("CONTROLS", 40, 40, 944, 420);
		Element("TITLE", 60, 50, 904, 36);
		Element("SUBTITLE", 60, 90, 904, 30);
		Element("ENDTIMETEXT", 560, 400, 200, 40);
		Element("ENDTIME", 760, 400, 200, 40);
		// Five edges for four columns; on the 904 px table they fall at 0, 54.24, 596.64, 750.32
		// and 904 px.
		Table("TABLE", 60, 130, 904, 260, 4, 8).tableSettings.columnWidths = new List<float> { 0f, 0.06f, 0.66f, 0.83f, 1f };
		Element("SUBMITBUTTON", 60, 480, 220, 60);
		// Eight text styles, split over two lines, are registered for this screen.
		Master("statictext_white", "statictext_yellow", "statictext_white_leftAlign", "white_right_24", "statictext_green_15_left",
			"statictext_green_15", "statictext_red_15", "statictext_yellow_right");
		Buttons();
		Add<GameOver>(Obj("GameOver"), s =>
		{
			s.tableSeparator = Art("tableSeparator");
			// The exclamation and bonus icons are 24×24, unlike the 8×8 default art.
			s.exclamation = Art("exclamation", 24, 24);
			s.bonus = Art("bonus", 24, 24);
		});
	}

	static void SubmitScore()
	{
		Element("BACKGROUND", 0, 0, 1024, 576);
		Element("FORM", 262, 100, 500, 300);
		Element("LOGO", 824, 506, 180, 60);
		Element("TITLE", 262, 110, 500, 40);
		Element("TAG_NAME", 282, 180, 120, 30);
		Element("FIELD_NAME", 412, 180, 330, 30);
		Element("TAG_MAIL", 282, 230, 120, 30);
		Element("FIELD_MAIL", 412, 230, 330, 30);
		Element("ERROR", 262, 290, 500, 30);
		Element("MENUBUTTON", 292, 420, 200, 60);
		Element("SUBMITBUTTON", 532, 420, 200, 60);
		// Five text styles, including the red centred one, are registered for this form.
		Master("yellow_pauseTitle", "statictext_yellow", "statictext_white_rightAlign", "statictext_white_leftAlign", "red_15_centered");
		Buttons();
		// The error style is a named GUIStyle on the component, separate from the skin's custom
		// styles.
		Add<SubmitScore>(Obj("SubmitScore"), s => s.errorStyle = new GUIStyle { name = "error" });
	}
}
