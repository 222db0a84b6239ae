using System.Linq;
using UnityEngine;
using Xunit;

public class GateServiceTests : GameTest
{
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
		AircraftControl arrival = scene.NextArrival();
		scene.Command(arrival, 0);
		AirportScene.RunTo(arrival, 2, 120f);
		scene.Command(arrival, 1);
		scene.TrackButtons()[0].ButtonPressed();
		scene.GateButtons()[0].ButtonPressed();
		Assert.True(AirportScene.RunUntil(() => arrival.aircraftStatus == 5, 300f, 0.2f));
		Host.Frame();

		// Baggage, supervisor and vans come; catering and cargo are off.
		Assert.Empty(WorldScene.Live("CateringTruck"));
		Assert.Empty(WorldScene.Live("CargoTruck"));
		Assert.Single(WorldScene.Live("Baggage1"));
		Assert.Single(WorldScene.Live("Baggage2"));
		Assert.Single(WorldScene.Live("Supervisor"));
		Assert.Single(WorldScene.Live("Van1"));
		Assert.Single(WorldScene.Live("Van2"));
	}
}
