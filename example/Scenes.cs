// The scenes of the build list, assembled in code as the editor held them (art is blank placeholders,
// element rects are plain numbers). Only objects and inspector values: the game's own scripts do the rest.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The build list, in build order.</summary>
	public static readonly string[] Names =
	{
		"00_Dummy", "01_StartScreen", "02_LoadingScreen", "03_MissionSelect", "04_LoadingLevel",
		"05_Level_Uitwerking", "06_GameOver", "07_SubmitScore", "StartScreenOld"
	};

	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
	{
		{ "00_Dummy", Dummy }, { "01_StartScreen", StartScreen }, { "02_LoadingScreen", LoadingScreen },
		{ "03_MissionSelect", MissionSelect }, { "04_LoadingLevel", LoadingLevel }, { "05_Level_Uitwerking", Level },
		{ "06_GameOver", GameOver }, { "07_SubmitScore", SubmitScore }, { "StartScreenOld", StartScreenOld },
	};

	/// <summary>Registers the scenes and the project's layers, as the editor's build and tag settings did.</summary>
	public static void Register()
	{
		string[] layers = { "Player", "Vehicle", "VehicleRigidBody", "Road", "Surface", "surface", "cameraCollider", "PlayerTrigger", "ZebraTrigger" };
		for (int i = 0; i < layers.Length; i++) LayerMask.Define(8 + i, layers[i]);
		foreach (string name in Names) Engine.RegisterScene(name, builders[name]);
	}

	public static Element2D FindElement(string id)
	{
		foreach (Element2D e in (Element2D[])UnityEngine.Object.FindObjectsOfType(typeof(Element2D)))
			if (e.identifier == id) return e;
		return null;
	}

	// ------------------------------------------------------------ building blocks
	/// <summary>A scene object with components; the configure action sets their inspector fields.</summary>
	static GameObject Obj(string name, Transform parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (tag != null) go.tag = tag;
		return go;
	}
	static T Add<T>(GameObject go, Action<T> configure = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (configure != null) configure(c);
		return c;
	}

	/// <summary>A Master2D element with a plain rect (in pixels of the 1024×576 screen).</summary>
	static Element2D Element(string id, float x, float y, float w, float h, StyleType style = StyleType.image, string text = null, Texture image = null)
	{
		Element2D e = Add<Element2D>(Obj(id, null, "Element2D"));
		e.identifier = id;
		e.rect = new Rect(x, y, w, h);
		e.style = style;
		e.content = new GUIContent(text ?? "", image ?? Art(id));
		return e;
	}
	static Element2D Table(string id, float x, float y, float w, float h, int columns, int rows)
	{
		Element2D e = Element(id, x, y, w, h, StyleType.label);
		e.content = new GUIContent("");
		e.tableSettings.columns = columns;
		e.tableSettings.rows = rows;
		return e;
	}

	/// <summary>Blank placeholder art.</summary>
	static Texture2D Art(string name, int width = 8, int height = 8)
	{
		return new Texture2D(width, height) { name = name };
	}
	/// <summary>Blank art that is solid everywhere (for pixel-exact mouse-over tests).</summary>
	static Texture2D Opaque(Texture2D art)
	{
		Color[] solid = new Color[art.width * art.height];
		for (int i = 0; i < solid.Length; i++) solid[i] = Color.white;
		art.SetPixels(solid);
		return art;
	}
	static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }

	/// <summary>The game skin with the named text styles the screens look up.</summary>
	static GUISkin Skin(params string[] styles)
	{
		GUISkin skin = new GUISkin { name = "GameSkin" };
		List<GUIStyle> custom = new List<GUIStyle>();
		foreach (string s in styles) custom.Add(new GUIStyle { name = s });
		skin.customStyles = custom.ToArray();
		return skin;
	}

	static Master2D Master(params string[] styles)
	{
		return Add<Master2D>(Obj("Master2D", null, "Master2D"), m => m.gameSkin = Skin(styles));
	}
	static ButtonManager Buttons()
	{
		return Add<ButtonManager>(Obj("ButtonManager"), b =>
		{
			b.buttonStyle = new GUIStyle { name = "button" };
			b.rollOverClip = Clip("sfx_btn_over", 0.2f);
			b.clickClip = Clip("sfx_btn_next", 0.2f);
			b.backClickClip = Clip("sfx_btn_back", 0.2f);
		});
	}
}
