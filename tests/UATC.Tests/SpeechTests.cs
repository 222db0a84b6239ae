using System.Linq;
using System.Text.RegularExpressions;
using KKSpeech;
using UnityEngine;
using Xunit;

public class SpeechTests : GameTest
{
	AirportScene scene;
	TalkButton talk;

	public SpeechTests()
	{
		Start();
	}

	/// <summary>
	/// The airport with the speech recognizer on its talk button and the Inspector values that
	/// inspector sets, run until the session has started and faded in; returns the aircraft parked
	/// at the open gate.
	/// </summary>
	AircraftControl Session(System.Action<AirportScene> inspector = null)
	{
		scene = AirportScene.Build();
		talk = scene.Airport.speechControl;
		VoiceScene.Speech(talk, scene.Airport);
		inspector?.Invoke(scene);
		Host.Run(4.5f);
		return scene.Aircraft().Single(a => a.listShow);
	}

	/// <summary>The aircraft's call sign (the four digits of its flight), in the given spoken forms.</summary>
	static string CallSign(AircraftControl acf, bool otherForms = false)
	{
		return string.Join(" ", acf.speechCall.Select(c =>
		{
			var forms = LangData.GetListSpeech("atc_digit" + c);
			return otherForms ? forms.Last() : forms[0];
		}));
	}

	/// <summary>
	/// Once the radio is free, holds the talk button, says the phrase and lets go; returns the
	/// subtitles of the reply, or null if none comes.
	/// </summary>
	string Say(string phrase)
	{
		// A call that a status change asks for is queued on the next frames.
		Host.Run(0.2f);
		Assert.True(AirportScene.RunUntil(() => !scene.Voice.isTalking && !talk.buttonClose && talk.buttonActive, 30f));
		int said = TextToSpeech.spoken.Count;
		talk.ButtonDown();
		Assert.True(SpeechRecognizer.Hear(phrase));
		talk.ButtonUp();
		if (!AirportScene.RunUntil(() => TextToSpeech.spoken.Count > said, 2f)) return null;
		return (scene.Voice.labelBoxes[0].textObject[0].text + " " + scene.Voice.labelBoxes[1].textObject[0].text).Trim();
	}

	static string LastSaid()
	{
		return Regex.Replace(TextToSpeech.spoken.Last().Key, " +", " ");
	}

	[Fact]
	public void WithVoiceOnTheTalkButtonShowsAndRecordsWhileHeldInTheGameLanguage()
	{
		// The talk button has no name, so no sprites of its own: its image stays as the scene set it.
		Sprite art = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero, 100f);
		Session(s => s.Airport.speechControl.transform.Find("Button").GetComponent<UnityEngine.UI.Image>().sprite = art);
		Assert.True(talk.gameObject.activeSelf);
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
		Assert.Same(art, talk.transform.Find("Button").GetComponent<UnityEngine.UI.Image>().sprite);
		Host.Run(0.3f);
		Assert.False(SpeechRecognizer.IsRecording());
		talk.ButtonUp();

		MainVars.useVoice = false;
		MainVars.lngCode = 1;
		MainVars.RefreshLenguage();
		Session();
		Assert.False(talk.gameObject.activeSelf);
		Assert.Equal("pt-BR", SpeechRecognizer.detectionLanguage);
	}

	[Fact]
	public void ASpokenCommandClearsTheAircraftWhoseCallSignItHears()
	{
		AircraftControl parked = Session();
		// Being served at its gate, it has nothing to be cleared for.
		Assert.Equal(5, parked.aircraftStatus);
		Assert.Equal("Say again " + parked.flightCode, Say(CallSign(parked) + " PUSHBACK APPROVED"));

		AirportScene.RunTo(parked, 6, 120f);
		// Another call sign: nobody answers.
		string other = string.Join(" ", parked.speechCall.Select(c => LangData.GetStringSpeech("atc_digit" + (char)('0' + (c - '0' + 1) % 10))));
		Assert.Null(Say(other + " PUSHBACK APPROVED"));
		Assert.Equal(6, parked.aircraftStatus);
		// Its call sign, said in the other forms of the digits (e.g. TREE, NINER).
		Assert.Equal("Pushback approved " + parked.flightCode, Say(CallSign(parked, true) + " PUSHBACK APPROVED"));
		AirportScene.RunTo(parked, 7, 1f);
	}

	static RadarControlWindow.RadarTracks Track(string id, int track, int via)
	{
		return new RadarControlWindow.RadarTracks { trackID = id, buttonLine1 = id, trackValue1 = track, trackValue2 = via };
	}

	[Fact]
	public void ByVoiceADepartureTaxisToTheSpokenRunwayAndViaAndAnArrivalLandsAndTaxisToTheNamedGate()
	{
		// Two parallel runways, 09L/27R and 09R/27L. The radar lists, for the direction in use,
		// the taxiways to both (track, via); each direction has its own. The first taxiway's letter
		// starts a word said before the second's (RUNWAY, TAXI), which must not pick it.
		AircraftControl departure = Session(s =>
		{
			s.Airport.rwyList = new[] { "09L", "27R", "09R", "27L" };
			s.Radar.runways[0].RWYData = new[] { Track("R", 0, 0), Track("S", 1, 1) };
			s.Radar.runways[1].RWYData = new[] { Track("T", 1, 0), Track("U", 0, 1) };
			s.Gates[0].gateName = "A1";
			s.Gates[1].gateName = "B2";
		});
		string call = CallSign(departure);
		AirportScene.RunTo(departure, 6, 120f);
		Say(call + " PUSHBACK APPROVED");
		AirportScene.RunTo(departure, 8, 120f);

		// Taxi without a runway: the pilot asks which.
		Assert.Equal("Confirm runway " + departure.flightCode, Say(call + " TAXI"));
		Assert.Equal(8, departure.aircraftStatus);
		// The runway on the right and the second taxiway that the direction in use lists.
		int side = departure.currentRWY;
		int track = 1 - side;
		string runway = scene.Airport.rwyList[side + track * 2];
		string spokenRunway = string.Join(" ", runway.Substring(0, 2).Select(c => LangData.GetStringSpeech("atc_digit" + c))) + " RIGHT";
		string via = LangData.GetStringSpeech("atc_digit" + scene.Radar.runways[side].RWYData[1].trackID);
		Assert.Equal("Taxi to runway " + runway + " " + departure.flightCode, Say(call + " TAXI RUNWAY " + spokenRunway + " VIA " + via));
		Assert.Equal("TAXI TO HOLDING POINT RUNWAY " + spokenRunway + " VIA " + via + " AMERICAN " + call + ".", LastSaid());
		Assert.Equal(track, departure.currentTrack);
		Assert.Equal(1, departure.currentVia);
		Assert.Equal(runway, departure.runwayDest);
		AirportScene.RunTo(departure, 9, 1f);

		AirportScene.Run(5f, 0.25f);
		Assert.Equal("Holding position " + departure.flightCode, Say(call + " HOLD POSITION"));
		Assert.True(departure.isWaiting);
		Assert.Equal("Continuing " + departure.flightCode, Say(call + " CONTINUE"));
		Assert.False(departure.isWaiting);
		AirportScene.RunTo(departure, 10, 300f);
		Assert.Equal("Line up and wait runway " + runway + " " + departure.flightCode, Say(call + " LINE UP AND WAIT"));
		AirportScene.RunTo(departure, 12, 60f);
		Assert.Equal("Cleared for takeoff runway " + runway + " " + departure.flightCode, Say(call + " CLEARED FOR TAKEOFF"));
		AirportScene.RunTo(departure, 14, 60f);
		AirportScene.RunTo(departure, 15, 120f);

		AircraftControl arrival = scene.NextArrival();
		call = CallSign(arrival);
		Assert.Equal("Cleared to land RWY " + arrival.runwayDest + " for " + arrival.flightCode, Say(call + " CLEARED TO LAND"));
		Assert.True(arrival.canLand);
		AirportScene.RunTo(arrival, 2, 120f);
		// The gate for sale is refused; the free one is given by its name.
		Assert.Equal(arrival.flightCode + " unable gate B2", Say(call + " GATE BRAVO TWO"));
		Assert.Equal(-1, arrival.currentGate);
		Assert.Equal("Taxi to gate A1 " + arrival.flightCode, Say(call + " GATE ALPHA ONE"));
		Assert.Equal(0, arrival.currentGate);
	}
}
