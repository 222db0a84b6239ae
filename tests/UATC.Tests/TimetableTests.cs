using Xunit;

/// <summary>
/// One timetable entry as AirportControl drives it. Clock units: 900 an hour, 5400 is 06:00.
/// </summary>
public class TimetableTests
{
	static TimetableField Arrival(float start)
	{
		return new TimetableField(0, 5400f, start, "AAL1230", "BOSTON", "AAL1231", "DALLAS", false, 180f);
	}

	[Fact]
	public void AFlightIsDelayedAQuarterOfAnHourAfterItsTime()
	{
		TimetableField flight = Arrival(5425f);
		Assert.Equal(5605f, flight.ArriveTime);
		Assert.Equal(5605f + flight.GateTime, flight.DepartureTime);

		Assert.False(flight.CheckTimes(5605f + 225f));
		Assert.False(flight.IsDelayed);
		Assert.True(flight.CheckTimes(5605f + 226f));
		Assert.True(flight.IsDelayed);
		Assert.False(flight.CheckTimes(5605f + 300f));

		// Blocking in that late, it stays a full turn, so it also leaves late.
		float turn = flight.GateTime;
		flight.SetGate(5905f, 0, "Gate 1", false);
		Assert.Equal(3, flight.Status);
		Assert.Equal(5905f + turn, flight.DepartureTime);
		Assert.Equal(turn, flight.GateTime);
		Assert.False(flight.CheckTimes(5906f));
		Assert.True(flight.IsDelayed);
	}

	[Fact]
	public void AnEarlyArrivalStaysUntilItsDepartureWhichPushbackSetsToTheActualTime()
	{
		TimetableField flight = Arrival(5425f);
		float turn = flight.GateTime;
		float departure = flight.DepartureTime;

		flight.SetGate(5500f, 0, "Gate 1", false);
		Assert.Equal(departure, flight.DepartureTime);
		Assert.Equal(departure - 5500f, flight.GateTime);

		// Pushed back 100 units late: still on time; the departure becomes the actual time and
		// the gate time a full turn again (for a return to a gate).
		Assert.False(flight.CheckTimes(departure + 100f));
		flight.SetPushback();
		Assert.Equal(4, flight.Status);
		Assert.Equal(departure + 100f, flight.DepartureTime);
		Assert.Equal(turn, flight.GateTime);
		Assert.False(flight.IsDelayed);
	}
}
