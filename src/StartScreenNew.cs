/*
 * Drives the title screen: starts music once per session, streams and loops an intro movie, fades
 * in from black and requests the top ten scores. OnGUI shows a progress bar until the
 * mission-select level has streamed, then a button leading there, plus a side panel chosen by
 * mouse position. StreamMusic downloads each track once, caches the clip and records the
 * AudioSource playing it. Leaving sets stopPlaying, which ends the movie coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartScreenNew : MonoBehaviour {
	public Texture2D progressIn;
	public AudioClip playOnStart;
	public bool offlineMode = true;
	private bool fading;
	public GUIStyle progressOut;
	public GUIStyle disclaimers;
	[HideInInspector]
	public bool stopPlaying;
	[HideInInspector]
	public MovieTexture movieTexture;

	public static bool offline = false;

	/// <summary>
	/// Static, so the title music starts only on the first Start in a session.
	/// </summary>
	public static bool first = true;
	public static Dictionary<string, AudioClip> musicCache = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Latest AudioSource per path; replaying a path overwrites its entry.
	/// </summary>
	public static Dictionary<string, AudioSource> musicLinks = new Dictionary<string, AudioSource>();

	void Start() {
		offline = offlineMode;

		if (first) {
			first = false;

			if (playOnStart != null) {
				AudioManager.PlayClip(playOnStart, 1);
			}
			else {
				StartCoroutine(StreamMusic("stream/music_inbetweenracemusic.ogg"));
			}
		}

		StartCoroutine(StartMovie());

		Fader.color = Color.black;
		Fader.Maxxed();
		Fader.FadeIn(.4f);

		StartCoroutine(Highscores.GetScores(10));
	}

	public static IEnumerator StreamMusic(string musicName) {
		// A cached clip replays without a new download.
		if (musicCache.ContainsKey(musicName)) {
			musicLinks[musicName] = AudioManager.PlayClip(musicCache[musicName], 1);
			yield break;
		}

		WWW www = new WWW(Location.site + musicName);
		yield return www;

		// On failure nothing is cached, so the next call for the path downloads again.
		if (www.error == null || www.oggVorbis != null) {
			musicCache[musicName] = www.oggVorbis;
			musicLinks[musicName] = AudioManager.PlayClip(musicCache[musicName], 1);
		}
	}

	IEnumerator FadeOutAndGo() {
		AudioManager.FadeVolumeTo(AudioLayer.music, 0f, .8f);
		yield return Fader.FadeOut(.8f);
		// Lets StartMovie stop the movie; the extra frame gives it time before the scene changes.
		stopPlaying = true;

		//give a frame to finish off the vid.
		yield return 1;

		Application.LoadLevel("03_MissionSelect");
	}

	IEnumerator StartMovie() {
		var www = new WWW(Location.site + "stream/video.ogg");

		while (!www.movie.isReadyToPlay) {
			if (www.error != null) {
				break;
			}
			yield return 1;
		}

		movieTexture = www.movie;
		if(www.error != null) {
			Debug.Log(www.error);

			// With the texture cleared, OnGUI keeps drawing the VIDEOAREA image.
			movieTexture = null;
			yield break;
		}

		movieTexture.loop = true;
		movieTexture.Play();

		movieTexture.audioClip.name = "sfx_mov";
		AudioManager.PlayClip(movieTexture.audioClip, 1);

		// Reaches every active MonoBehaviour, this one included; DontRequireReceiver skips those
		// without SetInterface.
		foreach(var mb in FindObjectsOfType(typeof(MonoBehaviour))) {
			(mb as MonoBehaviour).SendMessage("SetInterface", false, SendMessageOptions.DontRequireReceiver);
		}

		while(!stopPlaying) yield return 1;

		movieTexture.Stop();
		stopPlaying = false;
		movieTexture = null;
	}

	void OnGUI () {
		Master2D.Image("BACKGROUND");
		Master2D.Image("HIGHSCOREBG");
		Master2D.Image("VIDEOBG");
		// Unity's object test is false for null, so the placeholder shows until a playable movie
		// is set.
		if (!movieTexture) {
			Master2D.Image("VIDEOAREA");
		}
		else {
			GUI.DrawTexture(Master2D.Rectangle("VIDEOAREA"), movieTexture);
		}

		if(Application.CanStreamedLevelBeLoaded("03_MissionSelect")) {
			if(!fading) {
				fading = true;
			}
			if(Master2D.Button("BUTTON", 1.1f, .3f)) {
				StartCoroutine(FadeOutAndGo());
			}
		}
		else {
			var rect = Master2D.Rectangle("PROGRESSBAR");
			GUI.Box(rect, "", progressOut);
			// Fill follows progress 0..1: a 300-pixel bar at 0.5 fills 150.
			rect.width *= Application.GetStreamProgressForLevel("03_MissionSelect");
			GUI.DrawTexture(rect, progressIn);
		}

		var balloonColor = Color.white;
		var disclaimerColor = Color.white;
		// Panel priority: disclaimer hover, offline notice, balloon or text hover, else the top
		// ten.
		if (Master2D.Rectangle("DISCLAIMER").Contains(Event.current.mousePosition)) {
			Master2D.TextWithDropShadow("HIGHTITLE", "Disclaimer", new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			Master2D.TextWithDropShadow("HIGHSCORETABLE", "Het spel is een zo realistisch mogelijke weergave van de werkelijkheid. Onverantwoord rijgedrag wordt afgekeurd. Net als in de praktijk kan gevaarlijk rijgedrag, bijvoorbeeld te hard rijden of rijden door rood, leiden tot een boete of tot een GAME OVER.\nDe organisatie aanvaardt geen schade, van welke aard ook, die verband houdt met risico's die zijn verbonden aan het spelen van het spel.", disclaimers, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			disclaimerColor = new Color(1, 1, 0, 1f);
		}
		else if(offlineMode) {
			Master2D.TextWithDropShadow("HIGHTITLE", "Lokale versie", new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			Master2D.TextWithDropShadow("HIGHSCORETABLE", "Dit is een lokale versie van het spel. Wil je meedoen aan de competitie? Speel het spel dan op " + "www.rijspel.example" + ".", disclaimers, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
		}
		else if(Master2D.Rectangle("TEXTCLICK").Contains(Event.current.mousePosition) || Master2D.OnPixelPerfectMouseOver("BALLON", 1/2f)) {
			Master2D.TextWithDropShadow("HIGHTITLE", "Win jij de prijs?", new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			Master2D.TextWithDropShadow("HIGHSCORETABLE", "\nBreng zo snel en zo veilig mogelijk drie VIP's naar hun bestemming en maak de slagzin af. \n\nUit de top-100 van beste chauffeurs worden de vier origineelste slagzinnen beloond met een middag over onopvallende surveillance; rij mee met een videoauto.", disclaimers, new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			balloonColor = new Color(1, 1, 0.6f, 1);
		}
		else {
			Master2D.TextWithDropShadow("HIGHTITLE", "Top 10", new Color(0, 0, 0, 0.5f), new Vector2(1, 2));
			if(Highscores.results != null) {
				// At most ten rows, each showing a 1-based rank beside columns 1 and 2 of a
				// results row.
				for(int i = 0; i < Mathf.Min(10, Highscores.results.GetLength(0)); i++) {
					GUI.Box(Master2D.Rectangle("HIGHSCORETABLE", 0, i), (i+1).ToString(), Master2D.Style("HIGHSCORETABLE", 0, i));
					GUI.Box(Master2D.Rectangle("HIGHSCORETABLE", 1, i), Highscores.results[i,1], Master2D.Style("HIGHSCORETABLE", 1, i));
					GUI.Box(Master2D.Rectangle("HIGHSCORETABLE", 2, i), Highscores.results[i,2], Master2D.Style("HIGHSCORETABLE", 2, i));
				}
			}
		}

		// Hover tints chosen above apply here; GUI.color stays at the disclaimer tint afterwards.
		GUI.color = balloonColor;
		Master2D.Image("BALLON");

		GUI.color = disclaimerColor;
		Master2D.Box("DISCLAIMER");
	}
}
