using System.Linq;
using Xunit;

public class GateChoiceTests : GameTest
{
	[Fact]
	public void AircraftParkAndArePickedOnlyAtFreeGatesOfTheirType()
	{
		Start();
		AirportScene scene = AirportScene.Build();
		// Here the second gate is a free one, so owned, but for seaplanes, of which the airport's
		// aircraft list has none.
		scene.Gates[1].storeName = "gate_2";
		scene.Gates[1].gateType = 1;
		Host.Run(3.2f);

		// Only the airliner gate gets a parked aircraft.
		Assert.False(scene.Gates[1].GateLocked());
		AircraftControl parked = scene.Aircraft().Single();
		Assert.Equal(0, parked.currentGate);
		Assert.False(scene.Gates[1].GateFull());

		// The picker refuses both: the airliner gate is taken, the free one is of another type.
		scene.Command(parked, 1);
		Assert.True(scene.Radar.IsActive());
		Assert.Equal(new[] { 0, 0 }, scene.GateButtons().Select(AirportScene.GateFlag));
	}

	[Fact]
	public void ALevelThatNeedsMoreGatesThanTheOwnedOnesAsksForThem()
	{
		Start();
		// The airport's table asks for two gates from level 3; the player owns one.
		MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel = 3;
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);
		Assert.True(scene.MoreGates.IsOpened());
		Assert.Equal("2", scene.MoreGates.numberText.textObject[0].text);
	}
}
