using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AirportSessionTests : GameTest
{
	static string Shown(Transform row, string path)
	{
		return row.Find(path).GetComponent<Text>().text;
	}

	/// <summary>
	/// From the pushback request to airborne: pushback, taxi by the runway's track, optionally a
	/// hold and continue on the way, line-up and take-off clearance.
	/// </summary>
	static void Depart(AirportScene scene, AircraftControl acf, bool holdOnTheWay)
	{
		AirportScene.RunTo(acf, 6, 900f);
		scene.Command(acf, 2);
		AirportScene.RunTo(acf, 7, 1f);
		AirportScene.RunTo(acf, 8, 120f);
		scene.Command(acf, 3);
		Assert.True(scene.Radar.IsActive());
		scene.TrackButtons().Single().ButtonPressed();
		AirportScene.RunTo(acf, 9, 1f);
		Assert.Equal(-1, acf.currentGate);
		if (holdOnTheWay)
		{
			AirportScene.Run(5f, 0.25f);
			scene.Command(acf, 6);
			Assert.True(acf.isWaiting);
			AirportScene.Run(5f, 0.25f);
			Vector3 held = acf.transform.position;
			AirportScene.Run(5f, 0.25f);
			Assert.Equal(held, acf.transform.position);
			scene.Command(acf, 6);
			Assert.False(acf.isWaiting);
			AirportScene.Run(15f, 0.25f);
			Assert.NotEqual(held, acf.transform.position);
		}
		AirportScene.RunTo(acf, 10, 300f);
		scene.Command(acf, 4);
		AirportScene.RunTo(acf, 12, 60f);
		scene.Command(acf, 5);
		AirportScene.RunTo(acf, 14, 60f);
		Host.Frame();
	}

	[Fact]
	public void TheSessionStartsWithParkedAircraftTheTimetableTheBoardTheRadarAndTheTitleBar()
	{
		Start();
		AirportScene scene = AirportScene.Build();
		// This model's light groups have no illumination under them.
		scene.AircraftPrefab.transform.Find("Lights/Landing Lights/Illumination").name = "Lamp";
		scene.AircraftPrefab.transform.Find("Lights/Taxi Lights/Illumination").name = "Lamp";
		Host.Run(2.9f);
		Assert.Empty(scene.Aircraft());
		Host.Run(0.2f);

		// The gate the player owns is open; the one for sale shows its pad.
		Assert.False(scene.Gates[0].GateLocked());
		Assert.False(scene.Gates[0].transform.Find("Pad").gameObject.activeSelf);
		Assert.True(scene.Gates[1].GateLocked());
		Assert.True(scene.Gates[1].transform.Find("Pad").gameObject.activeSelf);

		// One aircraft parked at each gate: at the open gate it is on the board and being served,
		// at the one for sale it waits closed, named after the pad, off the board.
		AircraftControl parked = scene.Aircraft().Single(a => a.currentGate == 0);
		AircraftControl closed = scene.Aircraft().Single(a => a.currentGate == 1);
		Assert.Equal(5, parked.aircraftStatus);
		// Only the free default livery is owned, so it flies, under its airline's code.
		Assert.Equal("b737_0", parked.livery.productID);
		Assert.StartsWith("AAL", parked.flightCode);
		Assert.Equal("Pad1", closed.name);
		Assert.False(closed.listShow);
		Assert.Equal(new Vector3(-150f, 0.15f, 360f), parked.transform.position);
		Transform row = scene.Row(parked).transform;
		Assert.Single(scene.Rows());
		Assert.Equal("B737-800", Shown(row, "Model"));
		Assert.Equal("Gate 1", Shown(row, "FlightFlag/Text"));
		Assert.Equal("ON TIME", Shown(row, "FlightStatus/Text"));

		// The timetable (900 clock units an hour): the parked aircraft leaves a minute after the
		// session's 06:00, then arrivals follow through the day.
		scene.Airport.PressedClock();
		Assert.True(scene.Timetable.IsActive());
		Host.Frame();
		TimeWindow.TimeRow departure = scene.Timetable.departureRows[0];
		Assert.Equal(parked.flightCode, departure.flight.text);
		Assert.Equal("06:01", departure.time.text);
		Assert.Equal("Gate 1", departure.gate.text);
		Assert.Equal("ON TIME", departure.status.text);
		string[] arrivals = scene.Timetable.arrivalRows.Select(r => r.time.text).ToArray();
		Assert.All(arrivals, t => Assert.True(string.CompareOrdinal(t, "06:01") > 0, t));
		Assert.Equal(arrivals.OrderBy(t => t, System.StringComparer.Ordinal), arrivals);
		Assert.All(scene.Timetable.arrivalRows, r => Assert.Equal("B737", r.model.text));

		// The radar plots the listed aircraft where it stands (world x and z, negated, times two).
		scene.Airport.PressedRadar();
		Assert.True(scene.Radar.IsActive());
		Assert.False(scene.Timetable.IsActive());
		Host.Run(1f);
		RadarPlot plot = scene.Radar.aircraftFolder.GetComponentsInChildren<RadarPlot>().Single(p => p.plotText.textObject[0].text == parked.flightCode);
		Assert.Equal(new Vector2(300f, -720f), plot.GetPosition());

		Assert.Equal("1", scene.Title.levelText.text);
		Assert.Equal("0/3", scene.Title.aircraftText.text);
		Assert.Equal("--/--", scene.Title.missedText.text);
		Assert.Equal("0", scene.Title.cashText.text);
		Assert.False(scene.MoreGates.IsOpened());
	}

	[Fact]
	public void APushbackRequestOffTheBoardKeepsTheSessionGoing()
	{
		Start();
		// The player is not listening to the ramp frequency, which the gates belong to, so the
		// aircraft parked there is not on the board.
		MainVars.AirportData[MainVars.CurrentAirport].agentList[2].agentEnabled = false;
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);
		AircraftControl parked = scene.Aircraft().Single(a => a.listShow);
		Assert.Empty(scene.Rows());

		AirportScene.RunTo(parked, 6, 60f);
		Host.Frame();
		Assert.Equal("Request pushback, gate 1", scene.Voice.labelBoxes[1].textObject[0].text);

		// The session goes on: left at its gate, the flight shows delayed a quarter of an hour
		// (225 clock units) after its 06:01 departure.
		scene.Airport.PressedClock();
		Host.Frame();
		TimeWindow.TimeRow departure = scene.Timetable.departureRows[0];
		Assert.Equal(parked.flightCode, departure.flight.text);
		Assert.Equal("ON TIME", departure.status.text);
		Assert.True(AirportScene.RunUntil(() => departure.status.text == "DELAYED", 300f, 0.5f));
		Assert.InRange(scene.Sky.Cycle.Hour, 6f + 225f / 900f, 6f + 260f / 900f);
	}

	[Fact]
	public void AnArrivalLandsParksAndTakesOffAndTheAirportPaysAndLevelsUp()
	{
		Start();
		// Saved progress: one departure counted toward level 1's three.
		MainVars.AirportData[MainVars.CurrentAirport].LevelAircraft = 1;
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);

		// The aircraft parked at the open gate leaves first and frees it. It counts (two of
		// three), but coins come in batches of five.
		AircraftControl parked = scene.Aircraft().Single(a => a.listShow);
		Depart(scene, parked, false);
		Assert.Equal("2/3", scene.Title.aircraftText.text);
		Assert.Equal(0f, StoreManager.GetCash());
		AirportScene.RunTo(parked, 15, 120f);

		// An arrival appears at its runway's approach start and calls for landing.
		AircraftControl arrival = scene.NextArrival();
		int rwy = arrival.currentRWY;
		string runway = "RWY " + AirportScene.RunwayNames[rwy];
		Assert.Equal(scene.Approach[rwy].transform.position.x, arrival.transform.position.x);
		Host.Frame();
		Assert.Equal("Request landing " + runway, scene.Voice.labelBoxes[1].textObject[0].text);
		Transform row = scene.Row(arrival).transform;
		Assert.Equal("APPROACH\n" + runway, Shown(row, "FlightFlag/Text"));
		Assert.True(row.Find("Lamps").gameObject.activeSelf);

		string arrived = arrival.flightCode;

		// Cleared to land, it lands and leaves the runway.
		scene.Command(arrival, 0);
		Assert.Equal("LANDING\n" + runway, Shown(row, "FlightFlag/Text"));
		AirportScene.RunTo(arrival, 2, 120f);
		Assert.False(arrival.onFlight);

		// The gate picker offers the free gate and shows the other for sale; the player picks the
		// eastern taxi route and gate 1. The marshaller walks out.
		scene.Command(arrival, 1);
		Assert.True(scene.Radar.IsActive());
		Assert.Equal(new[] { 1, 2 }, scene.GateButtons().Select(AirportScene.GateFlag));
		scene.TrackButtons()[1].ButtonPressed();
		scene.GateButtons()[0].ButtonPressed();
		Assert.Equal(0, arrival.currentGate);
		Assert.Contains(Engine.RootObjects, o => o.name == "Finger");
		bool viaEast = false;
		Assert.True(AirportScene.RunUntil(() =>
		{
			viaEast |= Vector3.Distance(arrival.transform.position, scene.ViaPoints[1].transform.position) < 2f;
			return arrival.aircraftStatus == 5;
		}, 300f, 0.2f));
		Assert.True(viaEast, "the aircraft did not taxi by the route the player picked");
		Assert.True(Vector3.Distance(new Vector3(-150f, 0.15f, 360f), arrival.transform.position) < 1f);

		// At the gate it takes its departure flight number and the jet bridge comes out to it;
		// once served it asks for pushback.
		AirportScene.Run(5f, 0.25f);
		Assert.True(scene.Gates[0].transform.Find("Gate/AnglePoint/FixedPoint").localPosition.z < -1f);
		AirportScene.RunTo(arrival, 6, 900f);
		Host.Frame();
		Assert.NotEqual(arrived, arrival.flightCode);
		row = scene.Row(arrival).transform;
		Assert.Equal("Gate 1", Shown(row, "FlightFlag/Text"));
		Assert.True(row.Find("Lamps").gameObject.activeSelf);
		Assert.True(scene.Menu.buttons[2].buttonSelected);

		// The departure: at airborne the third aircraft of the level pays the batch and the level
		// bonus (two departures of 100 and 300) and passes the level.
		Depart(scene, arrival, true);
		Assert.Equal(500f, StoreManager.GetCash());
		Assert.Equal(2, MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel);
		Assert.Equal("2", scene.Title.levelText.text);
		Assert.Equal("0/6", scene.Title.aircraftText.text);
		Assert.Contains("Start", scene.LevelPass.GetComponent<Animator>().triggers);
		Assert.Equal("Level0", scene.LevelPass.levelImage.sprite.name);
		Host.Run(2f);
		Assert.Equal("500", scene.Title.cashText.text);
	}
}
