// Stand-in for UnityEngine.Application (Unity engine): scene loading through the host's build list,
// the platform and addresses the host sets (a web player at the site's address), and ExternalCall, which
// prints the call since no web page hosts the game.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsWebPlayer;
		public static string dataPath = "";
		public static string absoluteURL = "";
		/// <summary>
		/// Always false here, whereas Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string unityVersion { get { return "4.x stand-in"; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		internal static void Reset() { platform = RuntimePlatform.WindowsWebPlayer; dataPath = ""; absoluteURL = ""; }

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else Engine.RequestLoad(index);
		}
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Engine.sceneCount; }
		public static bool CanStreamedLevelBeLoaded(string name) { return Engine.SceneIndex(name) >= 0; }
		/// <summary>
		/// Gives 1 at once for any level in the build list, whereas a Unity web player reports
		/// partial progress while a level still streams in.
		/// </summary>
		public static float GetStreamProgressForLevel(int index) { return CanStreamedLevelBeLoaded(index) ? 1f : 0f; }
		public static float GetStreamProgressForLevel(string name) { return CanStreamedLevelBeLoaded(name) ? 1f : 0f; }

		public static void ExternalCall(string functionName, params object[] args)
		{
			List<string> parts = new List<string>();
			foreach (object a in args) parts.Add(System.Convert.ToString(a, CultureInfo.InvariantCulture));
			string call = functionName + "(" + string.Join(", ", parts) + ")";
			Engine.externalCalls.Add(call);
			Engine.output("[ExternalCall] " + call);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7
	}
}
