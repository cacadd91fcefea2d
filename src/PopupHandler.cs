/*
 * Shows timed text banners, optionally with an icon line, stacked from the top of the screen with
 * a drop shadow. PopUp starts DoPopup, which waits out any pause, plays the type's sound, adds a
 * record to a list and removes it after the duration. OnGUI walks that list each GUI pass, sizing
 * and centring every banner from its style and drawing shadow then text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class PopUp {
	public Color color;
	public string text;
	public PopupType type;
	public string iconMessage;

	public PopUp(string txt, Color c, PopupType t, string imsg) {
		text = txt;
		color = c;
		type = t;
		iconMessage = imsg;
	}
}

public class PopupHandler : MonoBehaviour {
	private List<PopUp> pops;

	public AudioClip messageSound;
	public AudioClip violationSound;
	public AudioClip gameoverSound;
	public Texture2D icon;

	public GUIStyle messageStyle;
	public GUIStyle violationStyle;
	public GUIStyle gameoverStyle;
	public GUIStyle iconStyle;

	private GUIStyle messageDrop;
	private GUIStyle violationDrop;
	private GUIStyle gameoverDrop;
	private GUIStyle iconDrop;

	private PauseMenu pauseMenu;

	void Awake() {
		// Shadow copies are taken before the front styles lose their background, so only the
		// shadow draws the box and the text sits over it offset by (1, 2).
		messageDrop = new GUIStyle(messageStyle);
		messageDrop.contentOffset += new Vector2(1, 2);
		messageStyle.normal.background = null;

		violationDrop = new GUIStyle(violationStyle);
		violationDrop.contentOffset += new Vector2(1, 2);
		violationStyle.normal.background = null;

		gameoverDrop = new GUIStyle(gameoverStyle);
		gameoverDrop.contentOffset += new Vector2(1, 2);
		gameoverStyle.normal.background = null;

		iconDrop = new GUIStyle(iconStyle);
		iconDrop.contentOffset += new Vector2(1, 2);

		pops = new List<PopUp>();
	}

	public Coroutine PopUp(string text, float duration, Color c, PopupType t) {
		return PopUp(text, duration, c, t, null);
	}

	public Coroutine PopUp(string text, float duration, Color c, PopupType t, string iconMessage) {
		return StartCoroutine(DoPopup(text, duration, c, t, iconMessage));
	}

	/// <summary>
	/// Removal is by reference, so identical texts stay separate entries. WaitForSeconds uses
	/// scaled time, so a pause during display lengthens the banner's life.
	/// </summary>
	private IEnumerator DoPopup(string text, float duration, Color c, PopupType t, string iconMessage) {
		while (PauseMenu.paused) yield return 1;

		AudioClip popupSound = GetSoundFor(t);
		if(popupSound != null) AudioManager.PlayClip(popupSound, 1);

		var pop = new PopUp(text, c, t, iconMessage);
		pops.Add(pop);

		yield return new WaitForSeconds(duration);

		pops.Remove(pop);
	}

	private AudioClip GetSoundFor(PopupType t) {
		AudioClip snd = null;

		switch (t) {
		case PopupType.message:
			snd = messageSound;
			break;
		case PopupType.violation:
			snd = violationSound;
			break;
		case PopupType.gameover:
			snd = gameoverSound;
			break;
		}

		return snd;
	}

	private GUIStyle GetStyleFor(PopUp p) {
		GUIStyle s = null;
		switch (p.type) {
		case PopupType.message:
			s = messageStyle;
			break;
		case PopupType.violation:
			s = violationStyle;
			break;
		case PopupType.gameover:
			s = gameoverStyle;
			break;
		}

		return s;
	}

	private GUIStyle GetDropFor(PopUp p) {
		GUIStyle s = null;
		switch (p.type) {
		case PopupType.message:
			s = messageDrop;
			break;
		case PopupType.violation:
			s = violationDrop;
			break;
		case PopupType.gameover:
			s = gameoverDrop;
			break;
		}

		return s;
	}

	void OnGUI() {
		GUI.depth = -150;

		// Only y carries over: each banner starts where the previous ended minus 30, so neighbours
		// overlap by 30 pixels.
		var area = new Rect(0, 0, 0, 0);

		foreach (var p in pops) {
			GUIStyle style = GetStyleFor(p);
			GUIStyle drop = GetDropFor(p);

			Vector2 s = style.CalcSize(new GUIContent(p.text));
			Vector2 smsg = new Vector2(0, 0), sicon = new Vector2(0, 0);

			if (p.iconMessage != null) {
				sicon = iconStyle.CalcSize(new GUIContent(p.iconMessage));
				smsg = sicon + new Vector2(icon.width, icon.height - 40);
			}

			// Without icon, text 200x20 and borders of 10 per side give w = 250 and h = 45; on an
			// 800-wide screen x = 275 and the next banner starts 15 lower.
			float w = Mathf.Max(s.x, smsg.x) + style.border.left + style.border.right + 30;
			float h = smsg.y + s.y + style.border.top + style.border.bottom + 5;

			area.x = (Screen.width - w) / 2;
			// Game-over banners end at the screen's vertical centre; later banners stack from
			// there.
			if (p.type == PopupType.gameover) area.y = Screen.height / 2 - h;
			area.width = w;
			area.height = h;

			style.normal.textColor = p.color;

			if (p.iconMessage != null) {
				// Lifts the text by 90% of the icon line height to make room for the icon, and is
				// undone after drawing so the shared styles aren't left shifted.
				style.contentOffset -= new Vector2(0, smsg.y * 0.9f);
				drop.contentOffset -= new Vector2(0, smsg.y * 0.9f);
			}

			GUI.Box(area, p.text, drop);
			GUI.Label(area, p.text, style);

			if (p.iconMessage != null) {
				style.contentOffset += new Vector2(0, smsg.y * 0.9f);
				drop.contentOffset += new Vector2(0, smsg.y * 0.9f);
				var iconpos = new Rect(area.x + (area.width - smsg.x) / 2, area.y + area.height * 0.4f + 5, icon.width, icon.height);

				GUI.DrawTexture(iconpos, icon);

				var textpos = iconpos;
				textpos.x += textpos.width;
				textpos.y -= 5;
				textpos.width = sicon.x;

				iconStyle.normal.textColor = p.color;
				GUI.Label(textpos, p.iconMessage, iconDrop);
				GUI.Label(textpos, p.iconMessage, iconStyle);
			}
			area.y += h - 30;
		}
	}
}
