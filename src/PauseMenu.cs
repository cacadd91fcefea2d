/*
 * Runs the in-game pause layer while the static paused flag is set: a controls and explanation
 * screen at mission start, a plain pause overlay, and a three-answer question screen. Start
 * disables the component until the translator and player violations are ready, then pauses a
 * second later so the controls screen appears first. SetPause freezes or restores Time.timeScale,
 * restarts the GUI fade-in and toggles sepia on the cameras. OnGUI picks the screen and stores it
 * in pauseMode, which Update reads to decide which keys act.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu : MonoBehaviour {
	public Texture2D background;
	public Texture2D button;
	/// <summary>
	/// Captured in Start, before any pause sets the scale to 0, and restored on every unpause.
	/// </summary>
	private float defaultTS;

	public AudioClip playOnStart;
	public AudioClip questionSound;
	public AudioClip correctSound;
	public AudioClip wrongSound;
	public Texture2D[] correctLetter;
	public Texture2D cross;

	public GUIStyle answerStyle;
	public GUIStyle questionStyle;

	private AudioSource music;
	private TrafficViolations viols;

	public CameraSwitch camSwitch;
	private string[] controlTableContent = new[] {
		"Gas geven", "Sturen", "Remmen",
		string.Empty,
		"Camerastandpunt", "Knipperlicht links", "Knipperlicht rechts",
		"Pause"
	};
	private string explanationText;
	private Translator translator;

	[HideInInspector]
	public PauseMode pauseMode;

	/// <summary>
	/// While true, OnGUI shows the controls screen instead of the pause overlay, and pausing
	/// applies no sepia.
	/// </summary>
	bool justStarted = true;
	/// <summary>
	/// Set as soon as DropPitch starts so OnGUI launches it only once; it stays set even when there
	/// is no music.
	/// </summary>
	bool dropping = false;

	IEnumerator Start () {
		// Update and OnGUI read viols and the explanation text, so they stay off until both are
		// set.
		enabled = false;
		AudioManager.FadeVolumeTo(AudioLayer.music, 0, 1);

		Languages.language = "dutch";
		translator = Languages.GetTranslator("missions");
		yield return Languages.WaitForTranslator();

		explanationText = translator.Translate("uitleg_" + MissionSelect.currentMissionDescription.storyID);

		defaultTS = Time.timeScale;
		StartCoroutine(ManageMusic());
		viols = GameObject.FindGameObjectWithTag("Player").GetComponent<TrafficViolations>();
		enabled = true;

		StartCoroutine("FuckYouAndPause");
	}

	private IEnumerator FuckYouAndPause() {
		yield return new WaitForSeconds(1);
		SetPause(true);
	}

	/// <summary>
	/// Static and shared: PopupHandler holds new popups back while it is true.
	/// </summary>
	public static bool paused = false;
	public void TogglePause() {
		SetPause(!paused);
	}

	IEnumerator ManageMusic() {
		yield return AudioManager.WaitForFade(AudioLayer.music);
		AudioManager.StopAll(AudioLayer.music);

		if (playOnStart != null) {
			music = AudioManager.PlayClip(playOnStart, 1);
		}
		else {
			yield return StartCoroutine(StartScreen.StreamMusic("stream/music_ingame.ogg"));
			music = StartScreen.GetSource("stream/music_ingame.ogg");
		}
	}

	private IEnumerator DropPitch(float duration) {
		dropping = true;
		if(music == null) yield break;
		var startTime = Time.time;
		while(Time.time - startTime < duration) {
			// Pitch falls linearly from 1 toward 0.6; with duration 2, after 1 second it is 1 -
			// 0.5 * 0.4 = 0.8. Scaled time, so it only moves while unpaused.
			music.pitch = 1 - ((Time.time - startTime) / duration) * 0.4f;
			yield return 1;
		}
	}

	/// <summary>
	/// choice -1 marks the question unanswered. If already paused, SetPause returns early but the
	/// question still takes over the screen. The returned coroutine ends when EndQuestion unpauses.
	/// </summary>
	public Coroutine Ask(Question q) {
		if (questionSound != null) AudioManager.PlayClip(questionSound, 1);

		SetPause(true);
		alpha = 1;
		choice = -1;
		currentQuestion = q;

		Debug.Log("Waiting for answer...");
		return StartCoroutine(WaitForAnswer());
	}

	float alpha;
	int choice;
	Question currentQuestion;

	/// <summary>
	/// Needs at least three answers and three correctLetter textures. The answer is handled in the
	/// same GUI pass that sees the click; later passes take the result branch.
	/// </summary>
	void ShowQuestion() {
		GUI.color = new Color(1, 1, 1, alpha);
		Master2D.Image("kennisBG");
		Master2D.TextWithDropShadow("kennisText", currentQuestion.text, questionStyle, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));

		for (int i = 0; i < 3; i++) {
			Master2D.TextWithDropShadow("kennisRow" + (i + 1), currentQuestion.answers[i].text, answerStyle, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
		}

		if(choice < 0) {
			Master2D.TextWithDropShadow("kennisTitel", "Kennisvraag", answerStyle, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));

			var old = GUI.color;
			// A zero colour hides the buttons, leaving only click areas; the hover rows drawn
			// below give the visible feedback.
			GUI.color = Color.white * 0;
			for (int i = 0; i < 3; i++) {
				if (ButtonManager.Button("kennisButton" + (i + 1))) {
					choice = i;
				}
			}
			GUI.color = old;

			for (int i = 0; i < 3; i++) {
				bool hover = false;

				string name = "kennisButton" + (i + 1);
				Rect r = Master2D.Rectangle(name);

				if (ButtonManager.ButtonOver(name)) {
					hover = true;
				}
				else if (r.Contains(Event.current.mousePosition) && ButtonManager.activeButton == null) {
					hover = true;
				}

				if (hover) {
					Master2D.Image("kennisRow" + (i + 1));
				}
			}

			Master2D.Image("kennisTagA");
			Master2D.Image("kennisTagB");
			Master2D.Image("kennisTagC");

			// Runs once per question, since choice is now set; a correct answer adds a 2.5 bonus
			// violation.
			if (choice >= 0) {
				if(currentQuestion.answers[choice].correct) {
					AudioManager.PlayClip(correctSound, 1);
					viols.Add(new Violation(ViolationType.bonus, 2.5f));
				}
				else {
					AudioManager.PlayClip(wrongSound, 1);
				}

				StartCoroutine(EndQuestion(4, 0.3f));
			}
		}
		else {
			if (currentQuestion.answers[choice].correct) {
				Master2D.TextWithDropShadow("kennisTitel", "Juist geantwoord!", answerStyle, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			}
			else {
				Master2D.TextWithDropShadow("kennisTitel", "Onjuist geantwoord", answerStyle, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			}
			char A = 'A';
			for(int i = 0; i < 3; i++) {
				string nameA = "kennisTag" + (char)(A + i);

				if(currentQuestion.answers[i].correct) {
					Master2D.Box("kennisRow" + (i + 1));
					GUI.Label(Master2D.Rectangle(nameA), correctLetter[i], Master2D.Style(nameA));
				}
				else {
					// Wrong answers are dimmed to 22% of alpha; the chosen wrong one also gets the
					// cross.
					GUI.color = new Color(1, 1, 1, 0.22f * alpha);
					Master2D.Image(nameA);
					GUI.color = new Color(1, 1, 1, alpha);
					if (choice == i) {
						GUI.DrawTexture(Master2D.Rectangle(nameA), cross);
					}
				}
			}
		}
	}

	IEnumerator EndQuestion(float duration, float fadeTime) {
		// Real time is used because Time.timeScale is 0 while the question shows.
		var startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < duration) {
			yield return 1;
			// Checked only after the first yield, so the result stays up for the full duration
			// unless a key is pressed later.
			if(Input.anyKeyDown) break;
		}
		// Unpausing and clearing the question ends WaitForAnswer and so the wait on Ask.
		SetPause(false);
		currentQuestion = null;

		startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < duration) {
			alpha = (Time.realtimeSinceStartup - startTime) / duration;
			yield return 1;
		}
		alpha = 0;
	}

	IEnumerator WaitForAnswer() {
		Debug.Log("Waiting... paused = true");
		while(paused) {
			yield return 1;
		}
	}

	void ShowPaused() {
		Master2D.Image("PAUSE_GRADIENT");

		Master2D.TextWithOutline(Master2D.Rectangle("PAUSE_GRAD_PAUSE"), "Pauze", GUIStyles.GetStyle("yellow_pauseTitle"), Color.black * 0.5f, new Vector2(1, 1));
		Master2D.TextWithOutline(Master2D.Rectangle("PAUSE_GRAD_CLICK"), "Druk op P om het spel te hervatten", GUIStyles.GetStyle("statictext_white"), Color.black * 0.5f, new Vector2(1, 1));
		Master2D.TextWithOutline(Master2D.Rectangle("PAUSE_GRAD_QUIT"), "Druk op Q om het spel te stoppen", GUIStyles.GetStyle("statictext_white"), Color.black * 0.5f, new Vector2(1, 1));
	}

	IEnumerator FadeOutAndGo(string levelToLoad) {
		Fader.Clear();
		yield return Fader.FadeOut(.5f);
		Application.ExternalCall("SetGameActive", "false");
		SetPause(false);
		StartCoroutine(ManageMusic());
		Utils.LoadScene(levelToLoad);
	}

	void ShowControls() {
		Master2D.Image("PAUSE_CONTROLS");

		// The button also marks the mission in progress; the key path in ToggleOnInput does not.
		if(ButtonManager.Button("STARTBUTTON", new GUIContent("Start"))) {
			SetPause(false);
			MissionControl.inProgress = true;
			justStarted = false;
		}

		Master2D.TextWithOutline(Master2D.Rectangle("PAUSE_TITLE"), "Uitleg", GUIStyles.GetStyle("white_topLeft"), Color.black, new Vector2(1, 1));
		Master2D.TextWithOutline(Master2D.Rectangle("PAUSE_EXPLANATION"), explanationText, GUIStyles.GetStyle("white_topLeft"), Color.black, new Vector2(1, 1));

		for(int i = 0; i < controlTableContent.Length; i++) {
			var rect = Master2D.Rectangle("PAUSE_CONTROLTABLE", 0, i);
			Master2D.TextWithOutline(rect, controlTableContent[i], GUIStyles.GetStyle("white_topLeft"), Color.black, new Vector2(1, 1));
		}
	}

	void ToggleOnInput() {
		if (Input.GetKeyDown (KeyCode.P) || Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Escape)) {
			SetPause (false);

			if (justStarted) {
				justStarted = false;
			}
		}
	}

	void SetSepia(bool to) {
		if(camSwitch.cameras != null) {
			foreach(var cam in camSwitch.cameras) {
				var effect = cam.GetComponent<SepiaToneEffect>();
				if(effect != null) {
					effect.showEffect = to;
				}
			}
		}
	}

	/// <summary>
	/// Pausing twice is ignored so the fade-in isn't restarted; unpausing has no guard and always
	/// restores the time scale and sets gameStarted when leaving the controls screen.
	/// </summary>
	public void SetPause(bool to) {
		if(to) {
			if(paused) return;
			paused = true;
			// OnGUI then fades the panel in by 0.1 per call, full after ten calls.
			guiAlpha = 0;
			Time.timeScale = 0;

			if(!justStarted) SetSepia(true);
		}
		else {
			paused = false;
			guiAlpha = 0;
			justStarted = false;
			Time.timeScale = defaultTS;
			if(pauseMode == PauseMode.controls) MissionControl.gameStarted = true;

			SetSepia(false);
		}
	}

	/// <summary>
	/// pauseMode comes from the last OnGUI pass; in question mode no key resumes, only EndQuestion.
	/// </summary>
	void Update() {
		if (paused) {
			if(pauseMode == PauseMode.controls || pauseMode == PauseMode.pause) {
				ToggleOnInput();

				if(pauseMode == PauseMode.pause && Input.GetKeyDown (KeyCode.Q)) {
					GameOver.skipToMain = true;
					StartCoroutine("FadeOutAndGo", "06_GameOver");
				}
			}
		}
		else {
			// Q pauses while running and quits from the pause screen, so two presses lead to the
			// game-over scene.
			if (Input.GetKeyDown (KeyCode.P) || Input.GetKeyDown (KeyCode.Q) || Input.GetKeyDown (KeyCode.Escape)) {
				SetPause (true);
			}
		}
	}

	private float guiAlpha;
	void OnGUI() {
		if (paused) {
			guiAlpha += 0.1f;
			guiAlpha = Mathf.Clamp(guiAlpha, 0, 1);

			// Lower than PopupHandler's -150, so pause screens draw over popups.
			GUI.depth = -700;
			GUI.color = Color.white * guiAlpha;

			// Priority: pending question, then the controls screen while justStarted, else the
			// pause overlay.
			if(currentQuestion != null) {
				pauseMode = PauseMode.question;
				ShowQuestion();
			} else if(justStarted) {
				pauseMode = PauseMode.controls;
				ShowControls();
			}
			else {
				pauseMode = PauseMode.pause;
				ShowPaused();
			}
		}
		else if (viols.gameOver) {
			// Only these two game-over types bend the music pitch.
			if(TrafficViolations.gameOverType == "Solid" || TrafficViolations.gameOverType == "Car") {
				if(!dropping) StartCoroutine(DropPitch(2));
			}
		}
	}
}
