// Stand-in for the device's text-to-speech engine (the platform voices that the game reaches
// through a native plug-in): a few named voices per language; speaking records the text and the
// voice, and lasts as long as the text takes to say (the frame runner advances it) or until a
// test calls FinishSpeaking.
using System;
using System.Collections.Generic;

public static class TextToSpeech
{
	static readonly string[][] voices =
	{
		new[] { "en", "Alex" }, new[] { "en", "Samantha" }, new[] { "en", "Daniel" }, new[] { "en", "Karen" },
		new[] { "pt", "Luciana" }, new[] { "pt", "Felipe" }, new[] { "pt", "Joana" },
		new[] { "es", "Jorge" }, new[] { "es", "Mónica" }, new[] { "es", "Paulina" },
	};

	/// <summary>What was said, in order: the text and the device index of the voice.</summary>
	public static readonly List<KeyValuePair<string, int>> spoken = new List<KeyValuePair<string, int>>();
	static Action onDone;
	static float left;
	/// <summary>How fast the device speaks, in characters a second.</summary>
	const float CharactersPerSecond = 15f;

	/// <summary>The device indexes of the voices that speak the language (e.g. "en").</summary>
	public static List<int> GetVoices(string language)
	{
		var r = new List<int>();
		for (int i = 0; i < voices.Length; i++) if (voices[i][0] == language) r.Add(i);
		return r;
	}

	public static string GetVoiceName(int index) { return voices[index][1]; }

	public static void Speak(string text, int voiceIndex, Action done)
	{
		spoken.Add(new KeyValuePair<string, int>(text, voiceIndex));
		onDone = done;
		left = text.Length / CharactersPerSecond;
	}

	/// <summary>The frame runner: dt seconds of real time pass; a phrase said to its end finishes.</summary>
	public static void Advance(float dt)
	{
		left -= dt;
		if (onDone != null && left <= 0f) FinishSpeaking();
	}

	public static bool isSpeaking { get { return onDone != null; } }

	/// <summary>The device has finished the current phrase.</summary>
	public static void FinishSpeaking()
	{
		Action done = onDone;
		onDone = null;
		if (done != null) done();
	}
}
