// The voice parts of an airport scene, built as the engine would load them: the radio that
// speaks the calls, the talk button and the speech recognizer, with the public fields that the
// Inspector fills.
using UnityEngine;
using UnityEngine.UI;
using KKSpeech;

public static class VoiceScene
{
	/// <summary>
	/// The radio: VoiceControl with its voice source, the radio-hash source, the two subtitle lines
	/// and the talk button it closes while a call plays.
	/// </summary>
	public static VoiceControl Radio()
	{
		VoiceControl radio = Host.Add<VoiceControl>("Voice");
		radio.mainSource = radio.gameObject.AddComponent<AudioSource>();
		radio.hashSource = Host.Add<AudioSource>("Hash", radio.transform);
		radio.hashSource.clip = new AudioClip { name = "radio hash" };
		radio.labelBoxes = new[] { AirportScene.Label("Line1", radio.transform), AirportScene.Label("Line2", radio.transform) };
		radio.buttonTalk = TalkButton();
		return radio;
	}

	/// <summary>The talk button: TalkButton with its "Button" child (Button and Image).</summary>
	public static TalkButton TalkButton()
	{
		TalkButton talk = Host.Add<TalkButton>("TalkButton");
		GameObject button = Host.Obj("Button", talk.transform);
		button.AddComponent<Button>();
		button.AddComponent<Image>();
		return talk;
	}

	/// <summary>
	/// The speech recognizer: SpeechControl with its listener, on the talk button (voiceButton)
	/// whose aptModule is the airport that hears the commands.
	/// </summary>
	public static SpeechControl Speech(TalkButton talk, AirportControl airport)
	{
		SpeechControl speech = Host.Add<SpeechControl>("Speech");
		speech.listener = speech.gameObject.AddComponent<SpeechRecognizerListener>();
		talk.aptModule = airport;
		speech.voiceButton = talk.gameObject;
		return speech;
	}
}
