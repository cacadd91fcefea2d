using System.IO;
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

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
	}
}
