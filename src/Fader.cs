/*
 * Drives a full-screen fade through one lazily created persistent Fader: the static methods run
 * coroutines that move the shared alpha, and Update adds a FaderScreen to draw it while alpha is
 * above zero and destroys it once alpha reaches zero.
 */
using UnityEngine;
using System.Collections;

public class Fader : MonoBehaviour {
	/// <summary>
	/// Passed to GUI.depth, where lower values are drawn over higher ones.
	/// </summary>
	public const int fadeDepth = -1000;

	private static Fader _instance = null;
	private static Texture2D _black;

	private GUIStyle _fadeStyle;
	private static bool fading = false;
	private static Color fadeColor = Color.black;
	private static FaderScreen faderScreen;

	public static Fader instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject faderObj = new GameObject("Fader");
				_instance = (Fader)faderObj.AddComponent(typeof(Fader));
				DontDestroyOnLoad(faderObj);
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}

	public static Texture black {
		get {
			if (_black == null) {
				_black = new Texture2D(2,2);
				// The pixels are white so that GUI.color alone sets the overlay's colour.
				Color[] c = new Color[] {Color.white, Color.white, Color.white, Color.white};
				_black.SetPixels(c);
				_black.Apply(false);
				DontDestroyOnLoad(_black);
			}
			return _black;
		}
	}

	private GUIStyle fadeStyle {
		get {
			if (_fadeStyle == null) {
				_fadeStyle = new GUIStyle();
				Utils.SetAllTextures(_fadeStyle, black);
			}
			return _fadeStyle;
		}
	}

	public static Color color {
		get { return fadeColor; }
		// Alpha is left alone, since it belongs to the running fade.
		set { fadeColor.r = value.r; fadeColor.g = value.g; fadeColor.b = value.b;}
	}

	void Update() {
		if (fadeColor.a > 0) {
			if (faderScreen == null) {
				faderScreen = (FaderScreen) instance.gameObject.AddComponent(typeof(FaderScreen));
				faderScreen.fadeTexture = (Texture2D) Fader.black;
				faderScreen.fadeDepth = fadeDepth;
				faderScreen.fadeColor = fadeColor;
			}

			faderScreen.fadeColor = fadeColor;
		} else {
			Destroy(faderScreen);
		}
	}

	public static Coroutine FadeIn(float time) {
		if (fading) {
			// Stopping also ends a running Flash; the new fade starts from the current alpha, so
			// an interrupted fade carries on without a jump.
			instance.StopAllCoroutines();
		}
		return instance.StartCoroutine(instance.Fade(fadeColor.a, 0, time));
	}

	public static Coroutine FadeOut(float time) {
		if (fading) {
			instance.StopAllCoroutines();
		}
		return instance.StartCoroutine(instance.Fade(fadeColor.a, 1, time));
	}

	public static Coroutine FadeTo(float to, float time) {
		if (fading) {
			instance.StopAllCoroutines();
		}
		return instance.StartCoroutine(instance.Fade(fadeColor.a, to, time));
	}

	public static Coroutine FlashTo(float to, float time) {
		if (fading) {
			instance.StopAllCoroutines();
		}
		return instance.StartCoroutine(instance.Flash(fadeColor.a, to, time));
	}

	public static void Clear() {
		instance.StopAllCoroutines();
		fading = false;
		fadeColor.a = 0f;
	}

	public static void Maxxed() {
		instance.StopAllCoroutines();
		fading = false;
		fadeColor.a = 1f;
	}

	private IEnumerator Flash(float sourceAlpha, float targetAlpha, float time) {
		// Each half takes half the time and the second returns to the starting alpha: FlashTo(1,
		// 0.5) from 0 rises for 0.25 s, then falls for 0.25 s.
		yield return instance.StartCoroutine(Fade(sourceAlpha, targetAlpha, time/2));
		yield return instance.StartCoroutine(Fade(targetAlpha, sourceAlpha, time/2));
	}

	private IEnumerator Fade(float sourceAlpha, float targetAlpha, float time) {

		fading = true;
		fadeColor.a = sourceAlpha;

        yield return 1;

		// Real time is used, so fades still run when Time.timeScale is zero.
		float startTime = Time.realtimeSinceStartup;

		while (Time.realtimeSinceStartup - startTime < time) {
			yield return 1;
			// Lerp clamps its fraction and the target is set exactly after the loop, so alpha
			// never overshoots.
			fadeColor.a = Mathf.Lerp(sourceAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime) / time);
		}

		yield return 1;
		fadeColor.a = targetAlpha;

		fading = false;
	}
}
