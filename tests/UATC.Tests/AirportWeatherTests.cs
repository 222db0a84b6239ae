using System.Linq;
using UnityEngine;
using Xunit;

public class AirportWeatherTests : GameTest
{
	// Seeds whose first draw is RainCheck's roll (0..299999) for light rain and for a storm.
	// AirportControl's Update runs first in the frame, so in a frame without a terminal call the
	// roll is the frame's first draw.
	const int LightRain = 265742, Storm = 88337;

	static void Roll(int seed)
	{
		Random.InitState(seed);
		Host.Frame();
	}

	/// <summary>Builds the airport with the tower's weather monitor and runs the warm-up.</summary>
	static AirportScene Session(out Monitor2Engine monitor)
	{
		AirportScene scene = AirportScene.Build();
		monitor = WorldScene.TowerMonitor();
		scene.Airport.towerMonitor2 = monitor;
		return scene;
	}

	[Fact]
	public void TheWindBlowsAlongTheRunwayInUseAndTheMonitorTurnsToIt()
	{
		Start();
		AirportScene scene = Session(out Monitor2Engine monitor);
		scene.Airport.haveTurbulence = true;
		Host.Run(3.2f);

		// The landing direction in use: runway 0 lands eastbound, into a wind from 70-119°,
		// runway 1 westbound, into a wind from 250-289°. The sky gets the wind at once.
		int runway = monitor.runwayObjects[1].activeSelf ? 1 : 0;
		Assert.NotEqual(monitor.runwayObjects[0].activeSelf, monitor.runwayObjects[1].activeSelf);
		TOD_Animation sky = scene.Day.dayAnim;
		Assert.InRange(sky.WindDegrees, runway == 1 ? 250f : 70f, runway == 1 ? 289f : 119f);
		Assert.InRange(sky.WindSpeed, 5f, 15f);
		Assert.All(scene.Aircraft(), a => Assert.Equal(sky.WindSpeed / 16f, a.windFactor));

		// The monitor's heading turns from north at 5° a second and settles on the wind.
		string knots = "° " + sky.WindSpeed.ToString("0") + "KT";
		Assert.EndsWith(knots, monitor.windText.text);
		int heading = int.Parse(monitor.windText.text.Substring(0, 3));
		Assert.InRange(heading, 0, 2);
		Host.Run(10f);
		Assert.Equal((heading + 50).ToString("000") + knots, monitor.windText.text);
		string wind = sky.WindDegrees.ToString("000") + knots;
		Assert.True(AirportScene.RunUntil(() => monitor.windText.text == wind, 50f, 0.05f), monitor.windText.text);
		AirportScene.Run(5f, 0.05f);
		Assert.Equal(wind, monitor.windText.text);
	}

	[Fact]
	public void RainOrSnowByTheRollTheAirportAndTheLevelAndItClearsAtTheEndOfTheClip()
	{
		Start();
		MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel = 5;
		AirportScene scene = Session(out Monitor2Engine monitor);
		scene.Airport.snowAirport = true;
		Host.Run(3.2f);

		// No storms at a snow airport: the roll passes without weather.
		Roll(Storm);
		Assert.Empty(scene.RainAnimator.triggers);
		Assert.False(MainVars.isRaining);

		// Light rain falls as snow at a snow airport: the monitor shows precipitation, the snow
		// clip clouds the sky and snows, and the ground stays dry.
		Roll(LightRain);
		Assert.Equal(new[] { "Snow" }, scene.RainAnimator.triggers);
		Assert.True(MainVars.isRaining);
		Assert.True(monitor.precipitationObjects[1].activeSelf);
		Assert.True(scene.Rain.snowShape.isPlaying);
		Assert.False(scene.Rain.rainShape.isPlaying);
		AirportScene.Run(Host.RainWetTime + 1f, 0.5f);
		Assert.False(MainVars.rainWater);
		Assert.True(MainVars.isRaining);

		// When the clip ends RainCheck clears the rain and the monitor.
		Assert.True(AirportScene.RunUntil(() => !scene.Rain.isRaining, Host.RainTime, 0.5f));
		Host.Frame();
		Assert.False(scene.Rain.snowShape.isPlaying);
		Assert.False(MainVars.isRaining);
		Assert.True(monitor.precipitationObjects[0].activeSelf);
		Assert.False(monitor.precipitationObjects[1].activeSelf);
	}

	[Fact]
	public void AStormRefusesPushbackLineUpAndTakeOffUntilItPasses()
	{
		Start();
		MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel = 4;
		AirportScene scene = Session(out Monitor2Engine monitor);
		GameObject[] overlay = Enumerable.Range(0, 7).Select(i => Host.Obj("Storm" + i, scene.Menu.transform)).ToArray();
		scene.Menu.btnStorm = overlay;
		Host.Run(3.2f);
		AircraftControl acf = scene.Aircraft().Single(a => a.listShow);
		AirportScene.RunTo(acf, 6, 120f);

		// Storms come from level 5: below it the roll passes without weather.
		Roll(Storm);
		Assert.Empty(scene.RainAnimator.triggers);
		MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel = 5;

		// The storm: the monitor's storm icon, the clip's danger, and the storm overlay on the
		// pushback button; pushback is refused and the aircraft waits at its gate.
		Roll(Storm);
		Assert.Equal(new[] { "Storm" }, scene.RainAnimator.triggers);
		Assert.True(monitor.precipitationObjects[2].activeSelf);
		Assert.True(scene.Rain.isDanger);
		scene.Command(acf, 2);
		Assert.True(overlay[2].activeSelf);
		Assert.False(acf.canPushback);
		AirportScene.Run(Host.RainWetTime + 1f, 0.5f);
		Assert.Equal(6, acf.aircraftStatus);
		Assert.True(MainVars.rainWater);

		// It passes: the overlay goes and pushback is cleared.
		Assert.True(AirportScene.RunUntil(() => !scene.Rain.isDanger, Host.RainTime, 0.5f));
		Host.Frame();
		Assert.False(overlay[2].activeSelf);
		Assert.True(monitor.precipitationObjects[0].activeSelf);
		scene.Command(acf, 2);
		AirportScene.RunTo(acf, 7, 1f);
		AirportScene.RunTo(acf, 8, 120f);
		scene.Command(acf, 3);
		scene.TrackButtons().Single().ButtonPressed();
		AirportScene.RunTo(acf, 10, 300f);

		// At the holding point a storm refuses line-up and take-off.
		Roll(Storm);
		Assert.True(scene.Rain.isDanger);
		scene.Command(acf, 4);
		scene.Menu.SetClick(5);
		Assert.False(acf.canAlign);
		Assert.False(acf.canTakeoff);
		AirportScene.Run(10f, 0.5f);
		Assert.Equal(10, acf.aircraftStatus);

		// After it, the aircraft lines up; lined up, it may take off in the next storm.
		Assert.True(AirportScene.RunUntil(() => !scene.Rain.isDanger, Host.RainTime, 0.5f));
		Host.Frame();
		scene.Command(acf, 4);
		AirportScene.RunTo(acf, 12, 60f);
		Roll(Storm);
		Assert.True(scene.Rain.isDanger);
		scene.Command(acf, 5);
		Assert.False(overlay[5].activeSelf);
		Assert.True(acf.canTakeoff);
		AirportScene.RunTo(acf, 14, 60f);
	}
}
