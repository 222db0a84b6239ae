using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using Xunit;

// The game keeps its state in statics, as Unity does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new install, as if in a new process: a clean PlayerPrefs in a temporary
/// folder, the game's statics as at launch, signed out of an empty cloud, and an empty scene.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "uatc-tests", Guid.NewGuid().ToString("N"));
		Application.systemLanguage = SystemLanguage.English;
		Debug.logger = s => { };
		Time.timeScale = 1f;
		NewProcess();
		// The Play Games account, the service's records and the cloud saves outlive PlayerPrefs:
		// each test starts signed out, with nothing recorded.
		PlayGamesPlatform.Instance.SignOut();
		SavedGameStore.snapshots.Clear();
		Social.achievements.Clear();
		Social.reportedScores.Clear();
		Social.shownUI.Clear();
		TextToSpeech.spoken.Clear();
		Host.NewScene();
	}

	// The static fields of MainVars and TTSVoice as the process starts, taken before any test.
	static readonly Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();

	static GameTest()
	{
		foreach (Type type in new[] { typeof(MainVars), typeof(TTSVoice) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly) firstValues[field] = field.GetValue(null);
	}

	/// <summary>The game's settings and progress in memory start over, as in a new process.</summary>
	protected static void NewProcess()
	{
		foreach (var first in firstValues)
			first.Key.SetValue(null, first.Value is Array array ? array.Clone() : first.Value);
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
