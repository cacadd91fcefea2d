/*
 * Runs the end-of-mission screen. Start fades out the current music, then either jumps straight to
 * mission select (once, when skipToMain is set) or totals the violations from TrafficViolations
 * into the static score fields and per-type summaries, storing the results on the current mission
 * if it succeeded. OnGUI stays blank until that work is done, then draws either the success table
 * with a submit button or the failure screen with menu and replay buttons. Every button leaves
 * through FadeOutAndGo.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameOver : MonoBehaviour
{
	public const float cleanSheetBonus = 25;

	public Texture2D tableSeparator;
	public Texture2D background;
	public Texture2D buttonMenu;
	public Texture2D buttonSubmit;
	public Texture2D exclamation;
	public Texture2D bonus;
	public List<Violation> violations;
	public List<ViolationSummary> summaries;
	
	public GUIStyle missionHeaderStyle;
	public GUIStyle summaryStyle;
	public GUIStyle penaltyStyle;
	public GUIStyle penaltyTotalStyle;
	public GUIStyle totalStyle;
	public GUIStyle moneyStyle;
	
	public static float   score;
	public static float   penalty;
	public static float   total;
	public static float   missionTimeGross;
	public static float   missionTime;
	public static float   money;
	public static string  playerName = "Piet Plorkus";

	public AudioClip playOnStart;
	Mission currentMission;
	
	public static bool skipToMain;
	
	public string location
	{
		get { return Location.site + "com.php"; }
	}
	
	IEnumerator Start()
	{
		Fader.Maxxed();
		
		// inited is set only after the music fade-out completes, so nothing is drawn during that
		// wait.
		yield return StartCoroutine(ManageMusic());
		
		inited = true;
		
		if (skipToMain)
		{
			// Cleared before loading so the skip happens for one visit only.
			skipToMain = false;
			Utils.LoadScene("03_MissionSelect");
		}
		else
		{
			Fader.FadeIn(0.5f);
			violations = new List<Violation>();
			summaries = new List<ViolationSummary>();
			
			try 
			{
				CalculateScores();
			}
			catch (Exception e)
			{
				// A failure is only logged, and the mission record below is still written with
				// whatever totals were reached.
				Debug.Log(e);
			}
			
			if (MissionControl.currentMissionSuccess)
			{
				currentMission = MissionControl.currentMission;
				// These setters persist per mission through EncryptedPrefs; success and completed
				// are written only while still false, so a mission once passed stays passed.
				currentMission.penalty = penalty;
				currentMission.result  = missionTime;
				currentMission.money   = money;
				currentMission.success = true;
				currentMission.completed = true;
				MissionControl.currentMission = currentMission;
			}
		}
	}
	
	IEnumerator ManageMusic()
	{
		// Waits for silence before stopping tracks, but the fade back up is not awaited, so the
		// new music starts rising at once.
		yield return AudioManager.FadeVolumeTo(AudioLayer.music, 0.0f, 0.8f);
		AudioManager.StopAll(AudioLayer.music);
		AudioManager.FadeVolumeTo(AudioLayer.music, 1.0f, 1.2f);
		if (playOnStart != null) AudioManager.PlayClip(playOnStart, 1);
		else StartCoroutine(StartScreen.StreamMusic("stream/music_inbetweenracemusic.ogg"));
	}
	
	void CalculateScores()
	{
		money   = 0;
		score   = 0;
		penalty = 0;
		
		try
		{
			violations = TrafficViolations.violations;
		}
		catch (Exception e)
		{
			Debug.Log(e);
			violations = new List<Violation>();
		}
		
		foreach (Violation v in violations)
		{
			// Damage and bonus entries add nothing to penalty or money here; bonuses are handled
			// after the clean-sheet check.
			if (v.type == ViolationType.damage) continue; // Ignore. penalty will be removed.
			if (v.type == ViolationType.bonus) continue; // Ignore
			
			penalty += v.penalty;
			money += v.fine;
			
			// Entries are grouped into one summary per violation type, in the order the types
			// first appear.
			bool match = false;
			foreach (ViolationSummary ds in summaries)
			{
				if (ds.type == v.type)
				{
					ds.Add(v);
					match = true;
					break;
				}
			}
			
			if (!match)
			{
				summaries.Add(new ViolationSummary(v));
			}
		}
		
		// Judged before any bonus is added, so only non-damage, non-bonus penalties decide whether
		// the clean-sheet bonus applies.
		if (penalty == 0)
		{
			Violation v = new Violation(ViolationType.bonus, cleanSheetBonus);
			summaries.Add(new ViolationSummary(v));
			score += v.penalty;
			penalty += v.penalty;
		}
		
		foreach (Violation v in violations)
		{
			if (v.type == ViolationType.bonus)
			{
				// Each bonus gets its own summary row instead of being grouped.
				summaries.Add(new ViolationSummary(v));
				score += v.penalty;
				penalty += v.penalty;
			}
		}

		missionTimeGross = MissionControl.missionTime;
		// Penalties are added to the raw time, so 90 s with penalties of 10 and 5 gives 105 s; a
		// result below zero is clamped to 0.
		missionTime = MissionControl.missionTime + penalty;
		if (missionTime < 0.0f)
		{
			missionTime = 0.0f;
		}

		total = missionTime;
	}

	bool inited;

	void OnGUI()
	{
		if (!inited) return;
		
		Master2D.Image("BACKGROUND");
		Master2D.Image("LOGO");
		
		if (MissionControl.currentMissionSuccess)
			ShowSuccess();
		else
			ShowFailure();
	}


	void ShowFailure()
	{
		Master2D.Image("TOWTRUCK");
		
		if (ButtonManager.Button("MENUBUTTON", new GUIContent("Hoofdmenu")))
		{
			StartCoroutine("FadeOutAndGo", "03_MissionSelect");
		}
		
		if (ButtonManager.Button("REPLAYBUTTON" , new GUIContent("Speel opnieuw")))
		{
			StartCoroutine("FadeOutAndGo", "04_LoadingLevel");
		}
	}

	void ShowSuccess()
	{
		Master2D.Image("CONTROLS");

		string grossTimeText = Utils.FormatTime(missionTimeGross);
		string timeText = Utils.FormatTime(missionTime);

		Master2D.TextWithOutline(Master2D.Rectangle("TITLE"),
			"Missie geslaagd in " + grossTimeText + " seconden.",
				GUIStyles.GetStyle("statictext_white"),
					Color.black, new Vector2(1.0f, 1.0f));
		
		Master2D.TextWithOutline(Master2D.Rectangle("SUBTITLE"),
			"Deze missie heeft je in totaal € " + money + " gekost",
				GUIStyles.GetStyle("statictext_yellow"),
					Color.black, new Vector2(1.0f, 1.0f));
		
		Master2D.TextWithOutline(Master2D.Rectangle("ENDTIMETEXT"),
			"Eindtijd:",
				GUIStyles.GetStyle("statictext_white_leftAlign"),
					Color.black, new Vector2(1.0f, 1.0f));
		
		Master2D.TextWithOutline(Master2D.Rectangle("ENDTIME"),
			timeText,
				GUIStyles.GetStyle("white_right_24"),
					Color.black, new Vector2(1.0f, 1.0f));
		
		int rows = Master2D.GetRowCount("TABLE");
		
		int summary = 0;

		// Each summary takes two table rows (text, then separator). One summary gives (8-2)/2 = 3,
		// raised to the even 4; two give 2; three give 1, raised to 2; four or more give 0.
		int emptyOffset = Mathf.Max(0, (8 - 2 * summaries.Count) / 2);
		if (emptyOffset % 2 == 1)
		{
			emptyOffset += 1;
		}

		for (int row = emptyOffset; row < rows; row += 2)
		{
			ViolationSummary ds = summaries[summary];
			
			string caption = ds.preNumberText;
			GUIStyle captionStyle = GUIStyles.GetStyle("statictext_green_15_left");
			
			bool isBonus = ds.type == ViolationType.bonus;
			
			// Bonus rows show only the pre-number text in green with no fine; other rows add the
			// count and text in white.
			if (!isBonus)
			{
				caption += " " + ds.count + " x " + ds.postNumberText;
				captionStyle = GUIStyles.GetStyle("statictext_white_leftAlign");
			}

			Master2D.TextWithDropShadow(Master2D.Rectangle("TABLE", 1, row), 
				caption,
				captionStyle,
				Color.black,
				new Vector2(1f, 1f));

			// Skip lines for the tablesep, since it'll be drawn in there.
			GUI.DrawTexture(Master2D.Rectangle("TABLE", 1, row + 1), tableSeparator);

			Rect iconRect = Master2D.Rectangle("TABLE", 0, row);
			Texture2D icon = isBonus ? this.bonus : exclamation;
			// Shrinks the cell to the icon's pixel size and centres it, so a 40 px cell with a 24
			// px icon moves right by 8.
			float iconDx = (iconRect.width - icon.width) / 2.0f;
			iconRect.width = icon.width;
			iconRect.x += iconDx;
			float iconDy = (iconRect.height - icon.height) / 2.0f;
			iconRect.height = icon.height;
			iconRect.y += iconDy;
			GUI.DrawTexture(iconRect, icon);

			GUIStyle valueStyle = isBonus ? GUIStyles.GetStyle("statictext_green_15") : GUIStyles.GetStyle("statictext_red_15");
			
			if (!isBonus)
			{
				Master2D.TextWithDropShadow(Master2D.Rectangle("TABLE", 2, row),
					"€ " + ds.fine.ToString("F0"),
						GUIStyles.GetStyle("statictext_yellow_right"),
							Color.black * 0.5f, new Vector2(1f, 1f));
			}
						
			Master2D.TextWithDropShadow(Master2D.Rectangle("TABLE", 3, row),
				ds.penalty.ToString("F1"),
					valueStyle,
						Color.black * 0.5f, new Vector2(1f, 1f));

			summary++;
			// Stops once every summary is drawn, even if table rows remain.
			if (summary >= summaries.Count) break;
		}
		
		if (ButtonManager.Button("SUBMITBUTTON", new GUIContent("Score Opslaan")))
		{
			StartCoroutine("FadeOutAndGo", "07_SubmitScore");
		}
	}


	IEnumerator FadeOutAndGo(string levelToLoad)
	{
		Fader.Clear();
		yield return Fader.FadeOut(0.5f);
		Utils.LoadScene(levelToLoad);
	}
}
