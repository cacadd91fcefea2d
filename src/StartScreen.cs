/*
 * Shows a start screen that, on the first visit in a session, starts music (a set clip, or one
 * downloaded and cached by path), fades in from black and requests three high scores. Each GUI
 * pass fits the background image to the screen at its own aspect ratio and places everything else
 * as fractions of that rectangle. While "05_Level_Uitwerking" is still streaming, a loading
 * caption and progress bar are drawn. Once it can load, the music fades out and a start button
 * fades the screen to black before loading it. The static music dictionaries survive scene loads,
 * so clips play again without a new download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartScreen : MonoBehaviour
{
	/// <summary>
	/// Static, so it stays false after returning to this scene.
	/// </summary>
	public static bool first = true;
	
	public GUIStyle button;
	public GUIStyle text;
	public GUIStyle highscoreStyle;
	public GUIStyle timeStyle;
	
	private GUIStyle shadow;
	
	public Texture2D screen;
	
	public Texture2D progressOut;
	public Texture2D progressIn;
	
	public AudioClip playOnStart;
	
	private bool fading = false;
	
	public static Dictionary<string, AudioClip> musicCache = new Dictionary<string, AudioClip>();
	public static Dictionary<string, AudioSource> musicLinks = new Dictionary<string, AudioSource>();
	
	void Start ()
	{
		if(first){
			first = false;
			if(playOnStart != null){
				AudioManager.PlayClip(playOnStart, 1f);
			}else{
				StartCoroutine(StreamMusic("stream/music_inbetweenracemusic.ogg"));
			}
		}
		
		Fader.color = Color.black;
		Fader.Maxxed();
		Fader.FadeIn(0.4f);
		
		// The caption is drawn twice, first with this 30% black copy offset by 2 pixels, to give
		// it a drop shadow.
		shadow = new GUIStyle(text);
		shadow.normal.textColor = Color.black * 0.3f;
		shadow.contentOffset = new Vector2(2f, 2f);
		
		StartCoroutine(Highscores.GetScores(3));
	}
	
	public static IEnumerator StreamMusic(string musicName){
		if(musicCache.ContainsKey(musicName)){
			musicLinks[musicName] = AudioManager.PlayClip(musicCache[musicName], 1f);
		}else{
			WWW www = new WWW(Location.site + musicName);
			yield return www;
			
			// On an error nothing is cached or played, so the next call downloads again.
			if(www.error == null){
				musicCache[musicName] = www.oggVorbis;
				musicLinks[musicName] = AudioManager.PlayClip(musicCache[musicName], 1f);
			}
		}
	}
	
	public static AudioSource GetSource(string name){
		// The dictionary indexer throws KeyNotFoundException for a name StreamMusic has not yet
		// played.
		return musicLinks[name];
	}
	
	IEnumerator FadeOutAndGo(){
		yield return Fader.FadeOut(0.4f);
		Application.LoadLevel("05_Level_Uitwerking");
	}
	
	private void OnGUI()
	{
		Rect screenRect = AspectOld.ChangePixelRect((float)screen.width/(float)screen.height, KeepSide.inside, AspectAlign.center, AspectAlign.center, new Rect(0f, 0f, Screen.width, Screen.height));
		Rect startRect = RectSplitter.RepositionRectangle(screenRect, 0.171f, 0.685f, 0.31f, 0.12f);
		Rect caption = startRect;
		caption = RectSplitter.RepositionRectangle(caption, 0.13f, -0.02f, 1f, 1f);
		// This tint stays on for everything drawn later in this pass.
		GUI.color = new Color(0.9f, 0.9f, 0.9f, 1f);
		GUI.DrawTexture(screenRect, screen);
				
		/// find uitwerking level and wait until finished
		
		if(Application.CanStreamedLevelBeLoaded("05_Level_Uitwerking")){
			startRect = RectSplitter.Scale(startRect, 0.74f, 0.5f);
			if(startRect.Contains(Event.current.mousePosition)){
				GUIUtility.ScaleAroundPivot(new Vector2(1.1f, 1.1f), new Vector2(startRect.x + startRect.width/2f, startRect.y + startRect.height/2f));
			}
			// The flag makes the 3.4 second music fade start only once, on the first pass in which
			// the level can load.
			if(!fading){
				fading = true;
				AudioManager.FadeVolumeTo(AudioLayer.music, 0f, 3.4f);
			}
			if(GUI.Button(startRect, string.Empty, button)){
				StartCoroutine(FadeOutAndGo());
			}
			// Undoes the 1.1 hover scale so the high scores below are drawn unscaled.
			GUI.matrix = Matrix4x4.identity;
		}else{
			startRect = RectSplitter.Scale(startRect, 0.74f, 0.25f);
			GUI.Box(caption, "Het spel wordt geladen...", shadow);
			GUI.Box(caption, "Het spel wordt geladen...", text);
			GUI.DrawTexture(startRect, progressOut);
			// Progress runs from 0 to 1, so at 0.4 the inner bar covers 40% of the outer one.
			startRect.width *= Application.GetStreamProgressForLevel("05_Level_Uitwerking");
			GUI.DrawTexture(startRect, progressIn);
		}
		
		Rect highscoreRect = RectSplitter.RepositionRectangle(screenRect, 0.239f, 0.409f, 0.195f, 0.201f);
		Rect[] scores = RectSplitter.SplitVerticalAt(highscoreRect, 0.6f);
		Rect[] nameRect = RectSplitter.SplitHorizontal(scores[0], 3);
		Rect[] scoreRect = RectSplitter.SplitHorizontal(scores[1], 3);
		
		if(Highscores.results != null){
			for (int i=0; i < 3; i++) {
				// With fewer than three results, the remaining rows stay empty.
				if(Highscores.results.GetLength(0) > i){
					GUI.Box(nameRect[i], Highscores.results[i,1], highscoreStyle);
					GUI.Box(scoreRect[i], Highscores.results[i,2], timeStyle);
				}
			}
		}
		
		GUI.Label(new Rect(20f, 0f, 200f, 40f), Application.platform + " - " + Application.unityVersion);
	}
}
