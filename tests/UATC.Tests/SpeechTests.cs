using KKSpeech;
using UnityEngine;
using Xunit;

public class SpeechTests : GameTest
{
	public SpeechTests()
	{
		Start();
	}

	[Fact]
	public void WithVoiceOnTheTalkButtonShowsAndRecordsWhileHeldInTheGameLanguage()
	{
		AirportControl airport = Host.Add<AirportControl>("Airport");
		airport.gameObject.SetActive(false);
		SpeechControl speech = VoiceScene.Speech(airport);
		Host.Frame();
		TalkButton talk = speech.voiceButton.GetComponent<TalkButton>();
		Assert.True(speech.voiceButton.activeSelf);
		Assert.Equal("en-US", SpeechRecognizer.detectionLanguage);

		Time.timeScale = 4f;
		talk.ButtonDown();
		Assert.True(SpeechRecognizer.IsRecording());
		Assert.Equal(1f, Time.timeScale);
		talk.ButtonUp();
		Assert.False(SpeechRecognizer.IsRecording());
		// Held past 15 s, the recording stops.
		talk.ButtonDown();
		Host.Run(14.8f);
		Assert.True(SpeechRecognizer.IsRecording());
		Host.Run(0.3f);
		Assert.False(SpeechRecognizer.IsRecording());
		talk.ButtonUp();

		MainVars.useVoice = false;
		MainVars.lngCode = 1;
		MainVars.RefreshLenguage();
		Host.NewScene();
		speech = VoiceScene.Speech(airport);
		Host.Frame();
		Assert.False(speech.voiceButton.activeSelf);
		Assert.Equal("pt-BR", SpeechRecognizer.detectionLanguage);
	}
}
