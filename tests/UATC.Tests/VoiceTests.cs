/*
 * Builds the radio (VoiceControl with its talk button) after a fresh start and feeds it pilot
 * calls through PlayMessage, then checks the phrases in TextToSpeech.spoken and the two subtitle
 * lines. Time moves only through Host.Run and Host.Frame, so each test can see how the radio
 * orders queued calls, drops a flight's older calls, holds the subtitles and the hash sound, and
 * closes the talk button while a call plays. The last test covers FlightAttendant's crew clips and
 * the crewVoices switch.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class VoiceTests : GameTest
{
	readonly VoiceControl radio;

	public VoiceTests()
	{
		Start();
		radio = VoiceScene.Radio();
		Host.Frame();
	}

	/// <summary>The words said, in order (the spaces around spoken digits collapsed).</summary>
	static List<string> Said()
	{
		// Each entry's Key is the spoken phrase and its Value the voice index, as the first test
		// asserts.
		return TextToSpeech.spoken.Select(s => Regex.Replace(s.Key, " +", " ")).ToList();
	}

	static string Subtitles(VoiceControl radio)
	{
		// The two lines are joined with "|", so "|" alone means both lines are empty.
		return radio.labelBoxes[0].textObject[0].text + "|" + radio.labelBoxes[1].textObject[0].text;
	}

	/// <summary>A pilot's call to the tower of the first airport, as the session makes it.</summary>
	void Call(string flight, string speech, bool priority)
	{
		// The same text goes to the speech and to the second subtitle line; priority marks the
		// call as urgent.
		radio.PlayMessage(0, "apt_0", "TOWER", 10f, flight, false, speech, string.Empty, string.Empty, string.Empty,
			"TOWER " + flight, speech, false, priority, false);
	}

	[Fact]
	public void ACallIsSpokenWithThePilotVoiceAndTheRadioHashAndShownAsSubtitlesUntilAfterTheVoice()
	{
		int voice = TTSVoice.voiceTable[1].voiceIndex;
		radio.PlayMessage(voice, "apt_0", "TOWER", 10f, "AAL123", false, LangData.GetStringSpeech("atc_req_final_speech"), "27R",
			string.Empty, string.Empty, "TOWER AAL123", LangData.GetStringText("atc_req_final_text") + " RWY 27R", false, true, true);
		Host.Frame();

		// The call is spoken as a single phrase, with the airport name, the greeting, the airline,
		// the digits and the runway side in words.
		Assert.Equal(new[] { "ROCKY MOUNTAINS TOWER GOOD MORNING, AMERICAN ONE TWO THREE REQUEST LANDING RUNWAY TWO SEVEN RIGHT." }, Said());
		Assert.Equal(voice, TextToSpeech.spoken[0].Value);
		Assert.Equal("TOWER AAL123|Request landing RWY 27R", Subtitles(radio));
		Assert.True(radio.hashSource.isPlaying);
		Assert.True(radio.buttonTalk.buttonClose);

		Host.Run(2f);
		Assert.True(radio.hashSource.isPlaying);
		// The hash stops within a further 7 s, and the subtitles are still shown when it does.
		Assert.True(AirportScene.RunUntil(() => !radio.hashSource.isPlaying, 7f));
		Assert.Equal("TOWER AAL123|Request landing RWY 27R", Subtitles(radio));

		Host.Run(1.1f);
		// 1.1 s later the lines are cleared, the radio is idle and the talk button opens again,
		// with still only one phrase spoken.
		Assert.Equal("|", Subtitles(radio));
		Assert.False(radio.isTalking);
		Assert.False(radio.buttonTalk.buttonClose);
		Assert.Single(TextToSpeech.spoken);
	}

	[Fact]
	public void UrgentCallsGoFirstAndOnlyTheNewestCallOfAFlightIsSpoken()
	{
		Call("AAL123", "READY FOR TAXI", false);
		Call("DAL45", "REQUEST PUSHBACK", false);
		Call("DAL45", "READY FOR TAXI", false);
		Call("UAL7", "REQUEST LANDING", true);
		Call("UAL7", "MAYDAY", true);
		// The urgent call drops the flight's normal call that has not played yet.
		Call("AAL123", "GOING AROUND", true);
		// Frames alone: each phrase ends when it has been said, well before the radio's 10 s limit.
		Host.Run(20f);

		// The urgent calls come first in the order they were queued; of UAL7's two urgent calls
		// only MAYDAY is spoken, and of DAL45's two normal calls only READY FOR TAXI.
		Assert.Equal(new[]
		{
			"ROCKY MOUNTAINS TOWER, UNITED SEVEN MAYDAY.",
			"ROCKY MOUNTAINS TOWER, AMERICAN ONE TWO THREE GOING AROUND.",
			"ROCKY MOUNTAINS TOWER, DELTA FOUR FIVE READY FOR TAXI.",
		}, Said());
	}

	[Fact]
	public void TheCallSaysTheAirlineRunwaySideGateViaAndGreetingInTheLanguage()
	{
		// The English file with a second spoken form of "via": a call says only the first.
		string xml = File.ReadAllText(Path.Combine(Resources.folder, "Language", "language.xml"))
			.Replace("<string name=\"atc_via\">VIA</string>", "<string name=\"atc_via\">VIA;BY WAY OF</string>");
		// The registered name is what SetLanguage's second argument loads.
		Resources.Register("Language/via", new TextAsset(xml));
		LangData.SetLanguage("en", "via");

		// A taxi clearance as TrackAssign reads it back; "HHH" flights have no airline name.
		radio.PlayMessage(0, string.Empty, string.Empty, 10f, "HHH12", false, LangData.GetStringSpeech("atc_cld_taxi_speech"), "09L",
			string.Empty, "B2", string.Empty, "Taxi to 09L HHH12", true, false, false);
		Host.Frame();
		// An "HHH" flight is shown as "N" in the subtitles and is spoken without an airline name.
		Assert.Equal("|Taxi to 09L N12", Subtitles(radio));
		// A pushback request from a gate, with the greeting of the hour: (0,12] morning, (12,19]
		// afternoon, else evening.
		foreach (var (flight, hour) in new[] { ("AAL1", 12f), ("AAL2", 19f), ("AAL3", 19.5f) })
			radio.PlayMessage(0, "apt_0", "TOWER", hour, flight, false, LangData.GetStringSpeech("atc_req_pb_speech"), string.Empty,
				"A12", string.Empty, "TOWER " + flight, "Request pushback A12", false, false, true);
		// With airline names off, DAL45 is said as "FOUR FIVE", and TAM3 later as "TRES".
		MainVars.sayAirlines = false;
		Call("DAL45", "READY FOR TAXI", false);
		// Portuguese puts the agent before the airport.
		MainVars.lngCode = 1;
		MainVars.RefreshLenguage();
		radio.PlayMessage(0, "apt_0", MainVars.AirportData[0].agentList[0].agentName, 10f, "TAM3", false,
			LangData.GetStringSpeech("atc_req_taxi_speech"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, false);
		// 60 s lets all six queued calls play out.
		Host.Run(60f);

		Assert.Equal(new[]
		{
			"TAXI TO HOLDING POINT RUNWAY ZERO NINE LEFT VIA BRAVO TWO ONE TWO.",
			"ROCKY MOUNTAINS TOWER GOOD MORNING, AMERICAN ONE REQUEST PUSHBACK, GATE ALPHA ONE TWO.",
			"ROCKY MOUNTAINS TOWER GOOD AFTERNOON, AMERICAN TWO REQUEST PUSHBACK, GATE ALPHA ONE TWO.",
			"ROCKY MOUNTAINS TOWER GOOD EVENING, AMERICAN THREE REQUEST PUSHBACK, GATE ALPHA ONE TWO.",
			"ROCKY MOUNTAINS TOWER, FOUR FIVE READY FOR TAXI.",
			"TORRE ROCKY MOUNTAINS, TRES PRONTO PARA TAXIAR.",
		}, Said());
	}

	[Fact]
	public void WithoutVoicesTheSubtitlesHoldThreeSecondsWithoutSubtitlesOnlyTheVoiceAndTheTalkButtonHoldsTheQueue()
	{
		MainVars.pilotVoices = false;
		MainVars.control3xCalls = true;
		// A time scale of 4 shows that a call with control3xCalls on sets it back to 1.
		Time.timeScale = 4f;
		Call("AAL1", "READY FOR TAXI", false);
		Host.Frame();
		Assert.Empty(TextToSpeech.spoken);
		Assert.False(radio.hashSource.isPlaying);
		Assert.Equal("TOWER AAL1|READY FOR TAXI", Subtitles(radio));
		Assert.Equal(1f, Time.timeScale);
		// The subtitles are still shown at 2.8 s and gone by 3.1 s.
		Host.Run(2.8f);
		Assert.Equal("TOWER AAL1|READY FOR TAXI", Subtitles(radio));
		Host.Run(0.3f);
		Assert.Equal("|", Subtitles(radio));

		MainVars.pilotVoices = true;
		MainVars.pilotSubtitles = false;
		// While the talk button is held, the call waits in the queue and nothing is spoken for 1
		// s.
		radio.buttonTalk.ButtonDown();
		Call("AAL2", "READY FOR TAXI", false);
		Host.Run(1f);
		Assert.Empty(TextToSpeech.spoken);
		radio.buttonTalk.ButtonUp();
		Host.Frame();
		Assert.Equal(new[] { "ROCKY MOUNTAINS TOWER, AMERICAN TWO READY FOR TAXI." }, Said());
		// With subtitles off, the lines stay empty while the call is spoken.
		Assert.Equal("|", Subtitles(radio));
	}

	[Fact]
	public void CrewAnnouncementsPlayTheirClipsWhenCrewVoicesAreOn()
	{
		foreach (string name in new[] { "doors", "abort", "internal spark" })
			Resources.Register("Voices/Crew/" + name, new AudioClip { name = name });
		FlightAttendant crew = Host.Add<FlightAttendant>("Crew");
		AudioSource voice = crew.gameObject.AddComponent<AudioSource>();
		AudioSource ambient = Host.Add<AudioSource>("Ambient", crew.transform);

		crew.PlayDoors();
		crew.PlayArrive(true);
		MainVars.crewVoices = false;
		crew.PlayDepart();
		crew.PlaySparks();

		// The crew's voice source plays only the clips from before crewVoices was turned off;
		// PlayDepart adds nothing after that.
		Assert.Equal(new[] { "doors", "abort" }, voice.played.Select(c => c.name));
		Assert.True(voice.isPlaying);
		// The sparks clip still plays on the ambient child source while crew voices are off.
		Assert.Equal(new[] { "internal spark" }, ambient.played.Select(c => c.name));
	}
}
