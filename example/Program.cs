// The start: does the engine's part for the game's scripts. It sets the engine stand-in up, registers
// the scenes in build order, runs the frame loop, takes typed commands and prints what the screen shows.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string site = "http://127.0.0.1:8080/", scene = null, prefs = "prefs.json";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--site") site = args[i + 1];
			else if (args[i] == "--scene") scene = args[i + 1];
			else if (args[i] == "--prefs") prefs = args[i + 1];
		}
		Setup(site, prefs);
		// Without a --scene argument the first scene of the build list is loaded.
		Engine.LoadScene(scene ?? Scenes.Names[0]);
		Engine.Frame();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without printing; "quit" or the
			// end of input ends the loop with exit code 0.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			// A failing command only prints its message after "! ", and the screen is still
			// printed after it.
			try { Command(line); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
			Print();
		}
		return 0;
	}

	/// <summary>The player as it ran in the web page at the site's address.</summary>
	public static void Setup(string site, string prefsFile)
	{
		Engine.Reset();
		if (!site.EndsWith("/")) site += "/";
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		Application.dataPath = site.TrimEnd('/');
		Application.absoluteURL = site + "rijschool.unity3d";
		Screen.HostSetSize(1024, 576);
		PlayerPrefs.path = prefsFile;
		Scenes.Register();
	}

	/// <summary>Carries out one typed command; input commands run 0.1 s of frames afterwards.</summary>
	public static void Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "wait": Engine.Run(Number(w[1])); return;
			// "wait" and "screen" return here, so they skip the extra 0.1 s of frames; "screen"
			// does nothing, and the caller's print shows the screen.
			case "screen": return;
			case "click":
				// Two numbers click at that screen point; one word clicks the centre of the
				// element with that identifier.
				if (w.Length == 3) Input.HostClick(Number(w[1]), Number(w[2]));
				else
				{
					Element2D e = Scenes.FindElement(w[1]);
					if (e == null) throw new Exception("no element " + w[1]);
					Input.HostClick(e.rect.center.x, e.rect.center.y);
				}
				break;
			// The typed character is the lowercased name for one-letter keys, a space for "Space",
			// and '\0' otherwise: "key A" sends KeyCode.A with 'a'.
			case "key": Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[1].Length == 1 ? char.ToLowerInvariant(w[1][0]) : w[1] == "Space" ? ' ' : '\0'); break;
			case "press": Input.HostButton(w[1]); break;
			case "hold": Input.HostAxis(w[1], Number(w[2])); break;
			// Everything after the first space is typed, inner spaces included.
			case "type": Input.HostType(line.Substring(line.IndexOf(' ') + 1)); break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) throw new Exception("no object " + w[1]);
				target.SendMessage(w[2], w.Length > 3 ? Argument(w[3]) : null, SendMessageOptions.DontRequireReceiver);
				break;
			default: throw new Exception("unknown command " + w[0]);
		}
		Engine.Run(0.1f);
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static object Argument(string s)
	{
		bool b;
		float f;
		// Bool is tried before float: "true" gives a bool, "1.5" a float, anything else stays a
		// string.
		if (bool.TryParse(s, out b)) return b;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}

	static void Print()
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "== {0}  t={1:0.00}s  real={2:0.00}s", Application.loadedLevelName, Time.time, Time.realtimeSinceStartup));
		foreach (ScreenItem item in Engine.screen) Console.WriteLine("   " + item);
	}
}
