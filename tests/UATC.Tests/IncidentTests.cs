using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IncidentTests : GameTest
{
	/// <summary>Whether the try-again window shows.</summary>
	static bool Shown(TryAgainWindow wnd)
	{
		return wnd.transform.Find("Window").gameObject.activeSelf;
	}

	/// <summary>The name of the message image shown.</summary>
	static string Message(AirportScene scene)
	{
		return scene.Message.transform.Find("Window").GetComponent<Image>().sprite.name;
	}

	[Fact]
	public void AnArrivalGoesAroundWithoutClearanceOrOntoAnOccupiedRunwayCountsAMissAndComesBackLater()
	{
		Start();
		// Level 2 allows five misses; level 1 counts none.
		LevelData level = MainVars.AirportData[MainVars.CurrentAirport];
		level.CurrentLevel = 2;
		level.TotalNoMissed = 7;
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);

		// The parked aircraft taxis out and waits short of the runway.
		AircraftControl departure = scene.Aircraft().Single(a => a.listShow);
		scene.Depart(departure, 10);

		// Not cleared to land, the arrival goes around at the missed approach point and flies off;
		// the miss is counted and the no-miss streak ends.
		AircraftControl arrival = scene.NextArrival();
		string flight = arrival.flightCode;
		AirportScene.RunTo(arrival, 1, 120f);
		float wentAround = scene.Sky.Cycle.Hour * 900f;
		Host.Frame();
		Assert.True(arrival.onFlight);
		Assert.Equal("Going around", scene.Voice.labelBoxes[1].textObject[0].text);
		Assert.Equal(1, level.CurrentMissed);
		Assert.Equal(0, level.TotalNoMissed);
		Assert.Equal("1/5", scene.Title.missedText.text);
		AirportScene.RunTo(arrival, 15, 120f);
		Host.Frame();
		Assert.DoesNotContain(arrival, scene.Aircraft());

		// The departure lines up. The same flight comes back on approach half an arrival time
		// (90 s) later; cleared to land, it goes around again, the runway being occupied.
		scene.Command(departure, 4);
		AircraftControl again = scene.NextArrival();
		Assert.Equal(flight, again.flightCode);
		Assert.InRange(scene.Sky.Cycle.Hour * 900f - wentAround, 90f, 120f);
		scene.Command(again, 0);
		Assert.True(again.canLand);
		AirportScene.RunTo(again, 1, 120f);
		Host.Frame();
		Assert.Equal(2, level.CurrentMissed);
		Assert.Equal("2/5", scene.Title.missedText.text);
		Assert.Equal(12, departure.aircraftStatus);
	}

	[Fact]
	public void ACrashOrAFailedLevelOffersToResumeForCoinsAtADoublingPriceOrToReloadTheAirport()
	{
		Start();
		// Level 6 allows one miss, and it is used up.
		LevelData level = MainVars.AirportData[MainVars.CurrentAirport];
		level.CurrentLevel = 6;
		level.CurrentMissed = 1;
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);

		// The parked aircraft pushes back and waits for taxi clearance; an arrival lands and waits
		// for a gate. The two collide.
		AircraftControl departure = scene.Aircraft().Single(a => a.listShow);
		scene.Depart(departure, 8);
		AircraftControl arrival = scene.NextArrival();
		scene.Command(arrival, 0);
		AirportScene.RunTo(arrival, 4, 300f);
		Assert.True(scene.Gates[0].GateFull());
		Engine.Collide(departure.gameObject, arrival.gameObject);
		Host.Frame();
		Assert.Equal(16, departure.aircraftStatus);
		Assert.Equal(16, arrival.aircraftStatus);
		Assert.True(arrival.GetComponent<Rigidbody>().useGravity);
		Assert.Equal("crash0", Message(scene));
		Assert.True(MainVars.PauseAll);

		// Three seconds later the try-again window offers to resume for 600 coins.
		Host.Run(2.9f);
		Assert.False(Shown(scene.TryAgain));
		Host.Run(0.2f);
		Assert.True(Shown(scene.TryAgain));
		Assert.Equal("$600", scene.TryAgain.priceText.text);

		// Without the coins, resuming opens the coin window; once coins are bought the try-again
		// window is back.
		scene.TryAgain.WindowResume();
		Assert.False(Shown(scene.TryAgain));
		Assert.True(scene.Purchase.IsOpen());
		Assert.Equal("Needed: $600", scene.Purchase.neededText.text);
		scene.Purchase.CoinPurchase(0);
		Host.Run(1f);
		Assert.False(scene.Purchase.IsOpen());
		Assert.True(Shown(scene.TryAgain));
		Assert.Equal(1000f, StoreManager.GetCash());

		// Resuming clears both wrecks and frees the gate, takes the 600 coins and the game goes on.
		scene.TryAgain.WindowResume();
		Host.Frame();
		Assert.False(Shown(scene.TryAgain));
		Assert.DoesNotContain(departure, scene.Aircraft());
		Assert.DoesNotContain(arrival, scene.Aircraft());
		Assert.False(scene.Gates[0].GateFull());
		Assert.Equal(400f, StoreManager.GetCash());
		Assert.Equal("400", scene.Title.cashText.text);
		Assert.False(MainVars.PauseAll);
		Assert.Equal("FadeOut", scene.Message.GetComponent<Animator>().triggers.Last());

		// The next arrival, not cleared, goes around: one miss too many fails the level. The
		// try-again window now asks twice the price.
		AircraftControl next = scene.NextArrival();
		AirportScene.RunTo(next, 1, 120f);
		Host.Frame();
		Assert.True(level.LevelFail);
		Assert.Equal("missed0", Message(scene));
		Host.Run(3.2f);
		Assert.True(Shown(scene.TryAgain));
		Assert.Equal("$1200", scene.TryAgain.priceText.text);

		// Reload fades out, saves the session and loads the airport again.
		scene.TryAgain.WindowReload();
		Assert.Equal("Airport00", Host.RunUntilSceneLoad(5f));
		Assert.False(level.LevelFail);
		Assert.Equal(400f, StoreManager.GetCash());
	}

	[Fact]
	public void TheResumePriceDoublesEachTimeUpTo100000()
	{
		Start();
		// Level 6 allows one miss, and it is used up: every go-around fails the level.
		LevelData level = MainVars.AirportData[MainVars.CurrentAirport];
		level.CurrentLevel = 6;
		level.CurrentMissed = 1;
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);

		var prices = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 9; i++)
		{
			Assert.True(AirportScene.RunUntil(() => Shown(scene.TryAgain), 900f, 0.5f));
			prices.Add(scene.TryAgain.priceText.text);
			if (i == 8) break;
			scene.TryAgain.WindowResume();
			if (scene.Purchase.IsOpen())
			{
				scene.Purchase.CoinPurchase(7);
				Host.Run(1f);
				scene.TryAgain.WindowResume();
			}
		}
		Assert.Equal(new[] { "$600", "$1200", "$2400", "$4800", "$9600", "$19200", "$38400", "$76800", "$100000" }, prices);
		// Two packs of 100000 coins paid the eight resumes (153000).
		Assert.Equal(47000f, StoreManager.GetCash());
	}

	[Fact]
	public void ARejectedTakeoffTaxisBackToAGateAndStaysTwiceItsGateTime()
	{
		Start();
		AirportScene scene = AirportScene.Build();
		// The take-off roll points are ABORT points (the airport has no emergencies).
		foreach (AirportWaypoint roll in scene.TakeoffRoll) roll.pointFunction = "ABORT";
		Host.Run(3.2f);

		AircraftControl departure = scene.Aircraft().Single(a => a.listShow);
		scene.Depart(departure, 12);
		float gateTime = departure.gateTime;
		string flight = departure.flightCode;
		scene.Command(departure, 5);

		// The point rejects the take-off on a roll of Random.Range(0, 1000) above 990. Seed 166275
		// draws 995, 997 and 996 first; each frame of the roll starts from it (the rain check draws
		// once before the aircraft moves), so the roll at the point comes up above 990.
		Assert.True(AirportScene.RunUntil(() =>
		{
			UnityEngine.Random.InitState(166275);
			return departure.GetComponentInChildren<EngineData>().blowAudio.isPlaying || departure.aircraftStatus == 14;
		}, 60f, 0.25f));
		Host.Frame();
		Assert.Equal("Rejecting takeoff", scene.Voice.labelBoxes[1].textObject[0].text);
		Assert.Equal(13, departure.aircraftStatus);

		// It brakes on the runway, leaves it and asks for a gate; the player gives it gate 1.
		AirportScene.RunTo(departure, 2, 120f);
		Assert.False(departure.onFlight);
		AirportScene.RunTo(departure, 4, 120f);
		scene.Command(departure, 1);
		scene.TrackButtons()[0].ButtonPressed();
		scene.GateButtons()[0].ButtonPressed();
		AirportScene.RunTo(departure, 5, 300f);
		Assert.True(Vector3.Distance(new Vector3(-150f, 0.15f, 360f), departure.transform.position) < 1f);

		// Back at the gate under the same flight it waits twice its gate time, shown delayed, and
		// then asks for pushback again.
		Assert.Equal(flight, departure.flightCode);
		Assert.Equal(2f * gateTime, departure.gateTime, 0.01f);
		scene.Airport.PressedClock();
		Host.Frame();
		TimeWindow.TimeRow row = scene.Timetable.departureRows.Single(r => r.flight.text == flight);
		Assert.Equal("DELAYED", row.status.text);
		Assert.Equal("Gate 1", row.gate.text);
		scene.Airport.PressedClock();
		AirportScene.RunTo(departure, 6, 900f);
	}
}
