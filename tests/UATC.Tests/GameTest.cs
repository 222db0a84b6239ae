using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as Unity does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean PlayerPrefs in a temporary folder and an empty scene.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "uatc-tests", Guid.NewGuid().ToString("N"));
		Application.systemLanguage = SystemLanguage.English;
		Debug.logger = s => { };
		Time.timeScale = 1f;
		MainVars.started = false;
		MainVars.isCorrupted = false;
		MainVars.AchievementList = null;
		MainVars.lngCode = 0;
		Host.NewScene();
	}

	/// <summary>What MainVars.ReadVars reads at the start, as the intro does.</summary>
	protected static void Start()
	{
		MainVars.ReadVars();
	}

	public virtual void Dispose()
	{
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}
}
