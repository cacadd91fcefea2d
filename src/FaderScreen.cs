/*
 * Each GUI pass draws fadeTexture over the whole screen, tinted by fadeColor, at fadeDepth.
 */
using UnityEngine;

public class FaderScreen : MonoBehaviour {


	public Texture2D fadeTexture;
	public Color fadeColor = Color.black;
	public int fadeDepth = Fader.fadeDepth;

	void OnGUI() {
		GUI.depth = fadeDepth;
		GUI.color = fadeColor;
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), fadeTexture);
	}
}
