using System.Linq;
using UnityEngine;
using Xunit;

public class EmergencyTests : GameTest
{
	static float FlatDistance(Transform a, Transform b)
	{
		return new Vector2(a.position.x - b.position.x, a.position.z - b.position.z).magnitude;
	}

	/// <summary>
	/// An airport where aircraft can have emergencies, the player's setting for frequent ones and
	/// the cooldown since the last one run out; the seed decides the rolls. Returns the first
	/// arrival, which the seed makes declare an emergency, one frame after it appears.
	/// </summary>
	static AircraftControl EmergencyArrival(int seed, out AirportScene scene)
	{
		Random.InitState(seed);
		Start();
		MainVars.emergencyRate = 1;
		MainVars.collapseTime = 0f;
		AirportScene s = AirportScene.Build();
		s.Airport.canCollapse = true;
		s.AircraftPrefab.GetComponent<AircraftControl>().canCollapse = true;
		Host.Run(3.2f);
		AircraftControl arrival = s.NextArrival();
		Host.Frame();
		Assert.True(arrival.collapsed > 0, "the seed no longer gives the first arrival an emergency");
		scene = s;
		return arrival;
	}

	[Fact]
	public void AnEmergencyLocksTheAirportTheRescueMeetsItTheCabinIsEvacuatedAndSurvivingPays()
	{
		// The seed makes it an engine failure on runway 09.
		AircraftControl arrival = EmergencyArrival(30, out AirportScene scene);
		Assert.Equal(1, arrival.collapsed);
		Assert.Equal(0, arrival.currentRWY);
		AircraftControl parked = scene.Aircraft().Single(a => a.currentGate == 0);
		Assert.Equal("Mayday, request immediate landing", scene.Voice.labelBoxes[1].textObject[0].text);
		Assert.True(arrival.transform.Find("EngineControl/Engine1/Smoke/EngineSmoke").GetComponent<ParticleSystem>().isPlaying);

		// The fire alarm is up and the rescue overlay blinks; the airport is locked, so the
		// aircraft waiting at its gate gets no pushback.
		Assert.True(scene.Fire.started);
		Assert.True(scene.RescueBlink.activeSelf);
		scene.Command(parked, 2);
		Assert.False(parked.canPushback);

		// The rescue call sends the fire truck, which holds short of the runway until the aircraft
		// has come down and stopped on it, then drives out to it.
		scene.Keys[7].ButtonClick();
		Host.Frame();
		Assert.True(scene.Fire.fireCalled);
		Assert.False(scene.RescueBlink.activeSelf);
		Assert.True(scene.Keys[7].buttonSelected);
		CarControl truck = scene.Fire.GetComponentsInChildren<CarControl>().Single();
		AirportScene.RunTo(arrival, 17, 120f);
		Assert.True(FlatDistance(truck.transform, scene.FireHold[0].transform) < 2f);
		AirportScene.RunTo(arrival, 18, 60f);
		Assert.True(arrival.transform.Find("EngineControl/Engine1/Smoke/EngineFire").GetComponent<ParticleSystem>().isPlaying);
		Vector3 stopped = arrival.transform.position;

		// The slide inflates at the main door and the passengers come down it and run off.
		AirportScene.Run(30f, 0.5f);
		Assert.Equal(stopped, arrival.transform.position);
		Assert.True(FlatDistance(truck.transform, scene.FireScene[0].transform) < 2f);
		Transform slide = arrival.transform.Find("DoorControl/Sliders/SlideL1");
		Assert.NotNull(slide.Find("Slider1"));
		EvacuateControl[] evacuees = slide.GetComponentsInChildren<EvacuateControl>();
		Assert.NotEmpty(evacuees);
		Assert.Contains(evacuees, p => FlatDistance(p.transform, slide) > 6f);

		// Ninety seconds after it stopped the evacuation is over: the rescue pays 500, the bonus
		// banner shows, the aircraft and the truck are cleared away and the airport opens again.
		Assert.Equal(0f, StoreManager.GetCash());
		AirportScene.RunTo(arrival, 15, 61f);
		Host.Frame();
		Assert.Equal(500f, StoreManager.GetCash());
		Assert.Equal("bonus500", scene.Bonus.transform.Find("Window").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Contains("Bonus", scene.Bonus.GetComponent<Animator>().triggers);
		Assert.DoesNotContain(arrival, scene.Aircraft());
		Assert.Empty(scene.Fire.GetComponentsInChildren<CarControl>());
		scene.Command(parked, 2);
		Assert.True(parked.canPushback);
	}

	[Fact]
	public void AnEmergencyWithoutARescueCallEndsInACrash()
	{
		// The seed makes it a nose gear collapse.
		AircraftControl arrival = EmergencyArrival(35, out AirportScene scene);
		Assert.Equal(2, arrival.collapsed);
		AirportScene.RunTo(arrival, 18, 120f);
		AirportScene.RunTo(arrival, 16, 1f);
		Host.Frame();
		Assert.True(MainVars.PauseAll);
		Assert.Equal("rescue0", scene.Message.transform.Find("Window").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Contains("FadeIn", scene.Message.GetComponent<Animator>().triggers);
		Host.Run(3.1f);
		Assert.True(scene.TryAgain.transform.Find("Window").gameObject.activeSelf);
	}

	/// <summary>Calls the rescue with no emergency and counts the real seconds the airport stays locked.</summary>
	static float FalseAlarm(AirportScene scene)
	{
		scene.Keys[7].ButtonClick();
		Assert.True(scene.FalseCall.activeSelf);
		float seconds = 0f;
		while (scene.FalseCall.activeSelf && seconds < 300f)
		{
			Host.Frame(1f);
			seconds += 1f;
		}
		return seconds;
	}

	[Fact]
	public void ARescueCallWithoutAnEmergencyLocksTheAirportForOneMinuteAndHalfAMinuteMoreEachTimeUpToTwo()
	{
		Start();
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);
		AircraftControl parked = scene.Aircraft().Single(a => a.listShow);
		AirportScene.RunTo(parked, 6, 60f);

		// The false alarm: the fail sound, the notice with its countdown, and no pushback.
		scene.Keys[7].ButtonClick();
		Assert.Single(scene.Airport.failSnd.played);
		Host.Frame(1f);
		Assert.Equal("59", scene.Airport.falseText.textObject[0].text);
		Host.Frame(1f);
		Assert.Equal("58", scene.Airport.falseText.textObject[0].text);
		scene.Command(parked, 2);
		Assert.False(parked.canPushback);
		AirportScene.Run(57.5f, 0.5f);
		Assert.True(scene.FalseCall.activeSelf);
		Host.Frame(0.5f);
		Assert.False(scene.FalseCall.activeSelf);

		// Each later false alarm locks half a minute longer, up to two minutes. The lock counts
		// real time: speeding the game up does not shorten it.
		scene.Airport.PressedSpeed();
		Assert.Equal(4f, Time.timeScale);
		Assert.Equal(90f, FalseAlarm(scene));
		scene.Airport.PressedSpeed();
		Assert.Equal(120f, FalseAlarm(scene));
		Assert.Equal(120f, FalseAlarm(scene));

		scene.Command(parked, 2);
		Assert.True(parked.canPushback);
	}

	[Fact]
	public void AnAircraftWithoutSlidesOpensItsDoorsInAnEmergency()
	{
		Start();
		DoorControl doors = Host.Add<DoorControl>("DoorControl");
		Host.Obj("Sliders", doors.transform);
		Host.Obj("MainDoor", doors.transform).AddComponent<Animator>();
		Host.Frame();
		doors.EmergencyDoors(0f, false);
		Host.Run(2f);
		Assert.Contains("Open", doors.transform.Find("MainDoor").GetComponent<Animator>().triggers);
	}
}
