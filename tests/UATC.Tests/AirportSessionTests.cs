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

	[Fact]
	public void TheSessionStartsWithParkedAircraftTheTimetableTheBoardTheRadarAndTheTitleBar()
	{
		Start();
		AirportScene scene = AirportScene.Build();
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
	}
}
