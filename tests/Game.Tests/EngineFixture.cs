using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine stand-in afresh, with its saved prefs in a temporary file.</summary>
public abstract class EngineTest : System.IDisposable
{
	protected readonly string prefsFile = Path.GetTempFileName();

	protected EngineTest()
	{
		Engine.Reset();
		Engine.output = s => { };
		File.Delete(prefsFile);
		PlayerPrefs.path = prefsFile;
	}

	/// <summary>Sets the game up as the host does, with the game's statics as in a fresh session.</summary>
	protected void StartGame(string site)
	{
		Program.Setup(site, prefsFile);
		Random.seed = 1;
		Highscores.location = Location.site + "com.php";
		Highscores.results = null;
		StartScreenNew.first = true;
		StartScreenNew.musicCache.Clear();
		MissionSelect.currentMissionDescription = null;
		MissionSelect.selectedCar = null;
		GameEventSender.Reset();
		ButtonManager.activeButton = null;
		Master2D.disableMouse = false;
		MissionControl.inProgress = true;
		PauseMenu.paused = false;
		GameOver.skipToMain = false;
		Fader.color = Color.black;
		typeof(Languages).GetField("runCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		((IDictionary)typeof(Languages).GetField("translators", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
		GameOver.skipToMain = false;
	}
}
