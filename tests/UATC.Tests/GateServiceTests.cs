using System.Linq;
using UnityEngine;
using Xunit;

public class GateServiceTests : GameTest
{
	static int Live(string name)
	{
		return Engine.RootObjects.Count(o => o.name == name);
	}

	[Fact]
	public void AnArrivalIsServedOnlyByTheVehiclesTheDensitySettingsLetIn()
	{
		Start();
		MainVars.densityCatering = false;
		MainVars.densityCargo = false;
		AirportScene scene = AirportScene.Build();
		scene.AddServiceVehicles();
		Host.Run(3.2f);

		// The aircraft parked at the open gate leaves and frees it.
		AircraftControl parked = scene.Aircraft().Single(a => a.listShow);
		scene.Depart(parked, 12);
		scene.Command(parked, 5);
		AirportScene.RunTo(parked, 15, 180f);

		// An arrival lands and taxis to it.
		AircraftControl arrival = null;
		Assert.True(AirportScene.RunUntil(() => (arrival = scene.Aircraft().FirstOrDefault(a => a.listShow && a.aircraftStatus == 0)) != null, 900f, 0.5f));
		scene.Command(arrival, 0);
		AirportScene.RunTo(arrival, 2, 120f);
		scene.Command(arrival, 1);
		scene.TrackButtons()[0].ButtonPressed();
		scene.GateButtons()[0].ButtonPressed();
		Assert.True(AirportScene.RunUntil(() => arrival.aircraftStatus == 5, 300f, 0.2f));
		Host.Frame();

		// Baggage, supervisor and vans come; catering and cargo are off.
		Assert.Equal(0, Live("CateringTruck"));
		Assert.Equal(0, Live("CargoTruck"));
		Assert.Equal(1, Live("Baggage1"));
		Assert.Equal(1, Live("Baggage2"));
		Assert.Equal(1, Live("Supervisor"));
		Assert.Equal(1, Live("Van1"));
		Assert.Equal(1, Live("Van2"));
	}
}
