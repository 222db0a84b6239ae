using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pilot voices: the device's text-to-speech voices for the current language, each of which
/// the player can switch off. The choice is kept as one '1'/'0' character per voice.
/// </summary>
public static class TTSVoice
{
	public class VoiceData
	{
		public string voiceName;
		public bool voiceUsed = true;
		public int voiceIndex;
	}

	public static VoiceData[] voiceTable = new VoiceData[0];
	public static bool isTalking = false;

	static string savedTable = string.Empty;

	/// <summary>Fills the table with the device voices of the language code (e.g. "en").</summary>
	public static void SetVoices(string code)
	{
		List<int> voices = TextToSpeech.GetVoices(code);
		voiceTable = new VoiceData[voices.Count];
		for (int i = 0; i < voices.Count; i++) {
			voiceTable[i] = new VoiceData();
			voiceTable[i].voiceIndex = voices[i];
			voiceTable[i].voiceName = TextToSpeech.GetVoiceName(voices[i]);
		}
		SetVoiceTable(savedTable);
	}

	public static string GetVoiceTable()
	{
		string retVal = string.Empty;
		for (int i = 0; i < voiceTable.Length; i++) {
			if (voiceTable[i].voiceUsed) {
				retVal += "1";
			} else {
				retVal += "0";
			}
		}
		return retVal;
	}

	public static void SetVoiceTable(string table)
	{
		savedTable = table;
		for (int i = 0; i < voiceTable.Length && i < table.Length; i++) {
			voiceTable[i].voiceUsed = (table[i] == '1');
		}
	}

	public static bool HaveVoices()
	{
		return GetRandomVoice() >= 0;
	}

	/// <summary>The device index of a random used voice, or -1 when none is used.</summary>
	public static int GetRandomVoice()
	{
		List<int> used = new List<int>();
		for (int i = 0; i < voiceTable.Length; i++) {
			if (voiceTable[i].voiceUsed) used.Add(voiceTable[i].voiceIndex);
		}
		if (used.Count == 0) return -1;
		return used[Random.Range(0, used.Count)];
	}

	/// <summary>Speaks the text with the voice; isTalking stays set until the device is done.</summary>
	public static void PlayVoice(string text, int voice, AudioSource source)
	{
		isTalking = true;
		TextToSpeech.Speak(text, voice, EndTalking);
	}

	/// <summary>The device has finished the phrase.</summary>
	static void EndTalking()
	{
		isTalking = false;
	}

	/// <summary>A sample of the voice: it says its own name.</summary>
	public static void PlayTest(int voiceIndex, AudioSource source)
	{
		PlayVoice(TextToSpeech.GetVoiceName(voiceIndex), voiceIndex, source);
	}
}
