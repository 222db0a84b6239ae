/*
 * Ground life is exercised in a bare world scene: road and internal car traffic, the train, the
 * bus, baggage and cargo service vehicles, the tower crowd, parked aircraft liveries, random
 * scenery and the beacon. Each test builds its objects through WorldScene helpers and sets the
 * MainVars density flag that controls the feature. It then advances simulated time with
 * Host.Frame, Host.Run or AirportScene.RunUntil and checks live objects by name. Some tests seed
 * Random.InitState so the random draws repeat. Host.NewScene separates a run with the feature on
 * from one with it off, where the object is expected to deactivate itself and spawn nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GroundLifeTests : WorldTest
{
	[Fact]
	public void RoadCarsWaitAtTheCrossingWhileTrafficIsStoppedAndGoAwayAtTheEnd()
	{
		MainVars.densityRoad = true;
		WorldScene.Vehicle("Road/Car");
		// The waypoints are named by point function: the empty start at x 0, CROSS at x 10, where
		// cars hold while trafficStop is set, and END at x 20.
		CarWaypoint track = WorldScene.Route("Road", 5f, ("", Vector3.zero), ("CROSS", new Vector3(10f, 0f, 0f)), ("END", new Vector3(20f, 0f, 0f)));
		WorldScene.RoadTraffic(new[] { "Road/Car" }, track);
		MainVars.trafficStop = true;

		// A single frame is enough for the first car to appear.
		Host.Frame();
		GameObject first = Assert.Single(WorldScene.Live("Car"));
		Host.Run(4f);
		// After 4 s the first car stands at the crossing point, at most 0.2 m short of x 10.
		Assert.InRange(first.transform.position.x, 9.8f, 10f);
		Host.Run(10f);
		// Cars keep spawning while traffic is stopped, so a queue forms behind the crossing and
		// none of them passes x 10.
		Assert.True(WorldScene.Live("Car").Count > 1);
		Assert.All(WorldScene.Live("Car"), car => Assert.True(car.transform.position.x <= 10f));

		MainVars.trafficStop = false;
		Host.Run(3f);
		// Once trafficStop clears, 3 s takes the first car over the last 10 m to END, where it is
		// removed.
		Assert.DoesNotContain(first, WorldScene.Live("Car"));

		// The scene is cleared so that the run with the feature off starts empty.
		Host.NewScene();
		MainVars.densityRoad = false;
		RoadControl off = WorldScene.RoadTraffic(new[] { "Road/Car" }, track);
		Host.Run(2f);
		Assert.False(off.gameObject.activeSelf);
		Assert.Empty(WorldScene.Live("Car"));
	}

	[Fact]
	public void InternalTrafficRunsOneCarAtMostOnEachOfItsTwoTracks()
	{
		Random.InitState(7);
		MainVars.densityRoad = true;
		MainVars.trafficStop = true;
		WorldScene.Vehicle("Road/Car");
		RoadControl road = WorldScene.RoadTraffic(new[] { "Road/Car" },
			WorldScene.Route("Track0", 5f, ("", Vector3.zero), ("CROSS", new Vector3(0f, 0f, 10f)), ("END", new Vector3(0f, 0f, 20f))),
			WorldScene.Route("Track1", 5f, ("", new Vector3(50f, 0f, 0f)), ("CROSS", new Vector3(50f, 0f, 10f)), ("END", new Vector3(50f, 0f, 20f))));
		// internalTraffic is set after the road is built. With it on, the test expects no more
		// than one car on each track.
		road.internalTraffic = true;

		// 1200 frames of 0.5 s make 600 s. trafficStop holds every car at its CROSS point, so cars
		// never leave and the count could only grow past two without the one-per-track rule.
		for (int i = 0; i < 1200; i++)
		{
			Host.Frame(0.5f);
			Assert.True(WorldScene.Live("Car").Count <= 2);
		}
		List<GameObject> cars = WorldScene.Live("Car");
		Assert.Equal(2, cars.Count);
		// The tracks lie at x 0 and x 50, so x < 25 tells which track a car is on. Unequal results
		// mean there is one car on each track.
		Assert.NotEqual(cars[0].transform.position.x < 25f, cars[1].transform.position.x < 25f);
	}

	[Fact]
	public void RoadCarsAndTracksAreDrawnEvenly()
	{
		Random.InitState(3);
		MainVars.densityRoad = true;
		WorldScene.Vehicle("Road/CarA");
		WorldScene.Vehicle("Road/CarB");
		RoadControl road = WorldScene.RoadTraffic(new[] { "Road/CarA", "Road/CarB" },
			WorldScene.Road("Track0", Vector3.zero, new Vector3(0f, 0f, 100f)),
			WorldScene.Road("Track1", new Vector3(100f, 0f, 0f), new Vector3(100f, 0f, 100f)));
		// An inactive object gets no Update calls, so the only cars are those made by the direct
		// CarStart(-1) calls below.
		road.gameObject.SetActive(false);

		// What Update does every few seconds, a thousand times.
		for (int i = 0; i < 1000; i++) road.CarStart(-1);
		Host.Run(0.1f);
		// With two car types drawn evenly, about 500 of the 1000 cars should be CarB; the range
		// allows 70 either way.
		Assert.InRange(WorldScene.Live("CarB").Count, 430, 570);
		// Track1 runs along x 100 and Track0 along x 0, so x > 50 counts the cars on Track1.
		int onTrack1 = WorldScene.Live("CarA").Concat(WorldScene.Live("CarB")).Count(car => car.transform.position.x > 50f);
		Assert.InRange(onTrack1, 430, 570);
	}

	[Fact]
	public void TrainRunsBothWaysAndTheNextOneComesFortyToSeventySecondsLater()
	{
		MainVars.densityRoad = true;
		WorldScene.Train();
		Host.Frame();
		List<GameObject> train = WorldScene.Live("Train");
		// Two objects are named Train. The first moves toward +x and the second toward −x.
		Assert.Equal(2, train.Count);
		Host.Run(1f);
		Vector3 east = train[0].transform.position, west = train[1].transform.position;
		Host.Run(1f);
		Assert.True(train[0].transform.position.x > east.x);
		Assert.True(train[1].transform.position.x < west.x);

		// The train appears at about 0 s and both objects are gone by 5 s. None appears by 39 s,
		// and a pair must appear by 70 s, which gives the 40 to 70 s gap in the test's name.
		Host.Run(3f);
		Assert.Empty(WorldScene.Live("Train"));
		Host.Run(34f);
		Assert.Empty(WorldScene.Live("Train"));
		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Train").Count == 2, 31f));

		Host.NewScene();
		MainVars.densityRoad = false;
		TrainControl off = WorldScene.Train();
		Host.Run(1f);
		Assert.False(off.gameObject.activeSelf);
		Assert.Empty(WorldScene.Live("Train"));
	}

	[Fact]
	public void BusOpensItsDoorsLetsPassengersWalkToTheAircraftAndLeaves()
	{
		// paxControl's children are the walking passengers, so its childCount is the number of
		// walkers.
		AircraftStaff staff = WorldScene.Bus();
		Transform pax = staff.paxControl.transform;

		// FullService: staff[5].CarStart(gate, trackIn, trackOut, startTime, waitingTime, exitType).
		staff.CarStart(0, null, null, 1f, 40f, 0);
		// The bus exists after one frame but its MasterObject stays hidden. Only when the doors
		// get the Open trigger is it shown, standing at x 0.
		Host.Frame();
		GameObject bus = Assert.Single(WorldScene.Live("Bus"));
		Assert.False(bus.transform.Find("MasterObject").gameObject.activeSelf);
		Animator doors = bus.transform.Find("MasterObject/Doors").GetComponent<Animator>();
		Assert.True(AirportScene.RunUntil(() => doors.triggers.Contains("Open"), 5f));
		Assert.True(bus.transform.Find("MasterObject").gameObject.activeSelf);
		Assert.InRange(bus.transform.position.x, -0.2f, 0.2f);

		// Passengers walk from 5 s into the wait until 30 s are left, one every 2 s or so.
		Host.Run(4.5f);
		// Before 5 s of the wait no passenger has left the bus.
		Assert.Equal(0, pax.childCount);
		Host.Run(5f);
		Assert.InRange(pax.childCount, 2, 5);
		Transform walker = pax.GetChild(0);
		// The first walker is 1 to 2 m along z from the bus and stays on the line x 0.
		Assert.InRange(walker.position.z, 1f, 2f);
		Assert.InRange(walker.position.x, -0.1f, 0.1f);
		Host.Run(11f);
		// By now less than 30 s of the wait is left, so no new walker starts and the earlier ones
		// have arrived and been removed.
		Assert.Equal(0, pax.childCount);

		// The staff stays alive while the doors close and the bus drives off. It is dead only once
		// the bus is gone.
		Assert.True(AirportScene.RunUntil(() => doors.triggers.Contains("Close"), 20f));
		Assert.True(staff.IsAlive());
		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Bus").Count == 0, 10f));
		Assert.False(staff.IsAlive());

		// An aircraft that goes away takes its bus and passengers at once.
		staff.CarStart(0, null, null, 0f, 40f, 0);
		// With startTime 0, walkers appear early. ForceKill removes the bus and every walker
		// within the same call, with no frame in between.
		Assert.True(AirportScene.RunUntil(() => pax.childCount > 0, 15f));
		staff.ForceKill();
		Assert.Empty(WorldScene.Live("Bus"));
		Assert.Equal(0, pax.childCount);
	}

	[Fact]
	public void BaggageTractorPullsItsWagonsInLineAndTakesThemAway()
	{
		AircraftStaff staff = WorldScene.BaggageTrain();

		// FullService: staff[2].WagonStart(gate, trackIn, trackOut, 3, 5, 5 s, ...).
		staff.WagonStart(0, null, null, 3, 5, 1f, 60f);
		Host.Frame();
		GameObject tractor = Assert.Single(WorldScene.Live("Baggage Tractor"));
		List<GameObject> wagons = WorldScene.Live("Baggage Wagon");
		// Given the arguments 3 and 5, the test expects 3 or 4 wagons.
		Assert.InRange(wagons.Count, 3, 4);

		Host.Run(5f);
		Assert.True(tractor.transform.position.z > 15f);
		for (int i = 0; i < wagons.Count; i++)
		{
			// Wagon i trails the tractor by 2 m per place along z: the first 2 m behind, the third
			// 6 m. Each is checked to one decimal and kept on x 0.
			Assert.Equal(tractor.transform.position.z - 2f * (i + 1), wagons[i].transform.position.z, 1);
			Assert.Equal(0f, wagons[i].transform.position.x, 1);
		}
		Assert.True(staff.IsAlive());

		// The tractor leaves within 10 s, its wagons go with it, and only then does the staff stop
		// being alive.
		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Baggage Tractor").Count == 0, 10f));
		Assert.Empty(WorldScene.Live("Baggage Wagon"));
		Assert.False(staff.IsAlive());
	}

	[Fact]
	public void CargoCratesRideFromTheCartUpTheLiftToTheDoorUntilTheTimeIsUp()
	{
		AircraftStaff staff = WorldScene.CargoService();
		CargoControl cargo = staff.cargoControl;

		// The departure service: staff[9].CarStart(gate, trackIn, trackOut, 3 s, waitingTime, exitType);
		// a 60 s wait leaves 30 s of loading.
		staff.CarStart(0, null, null, 3f, 60f, 0);
		Host.Frame();
		// The crate and the loader exist at once. The crate stays hidden until a tractor brings
		// its cart.
		GameObject crate = Assert.Single(WorldScene.Live("Cargo Crate"));
		GameObject truck = Assert.Single(WorldScene.Live("Cargo Loader"));
		ElevatorVars lift = truck.GetComponentInChildren<ElevatorVars>(true);
		Transform liftPoint = lift.transform.Find("CargoLift/CratePos");
		Assert.False(crate.activeSelf);
		Assert.Empty(WorldScene.Live("Tractor"));

		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Tractor").Count == 1, 10f));
		GameObject tractor = WorldScene.Live("Tractor")[0];
		GameObject cart = Assert.Single(WorldScene.Live("Cargo Cart"));
		Host.Frame();
		Assert.True(crate.activeSelf);
		Assert.Equal(cart.transform.Find("CratePos").position, crate.transform.position);

		// elevatorPos 2 is the raised lift, more than 2.5 m up, and the crate rides at the lift
		// point's height.
		Assert.True(AirportScene.RunUntil(() => lift.elevatorPos == 2, 20f));
		Assert.Equal(liftPoint.position.y, crate.transform.position.y, 2);
		Assert.True(liftPoint.position.y > 2.5f);
		Vector3 door = cargo.loadingWaypoint.transform.position;
		// The crate then moves to the loading waypoint and must reach it exactly.
		Assert.True(AirportScene.RunUntil(() => crate.transform.position == door, 5f));
		Host.Frame();
		// One frame later the lift is back at position 1 and the tractor has stopped waiting,
		// ready to leave.
		Assert.Equal(1, lift.elevatorPos);
		Assert.False(tractor.GetComponent<CarControl>().isWaiting);

		// The tractor leaves; another brings the next crate while time is left.
		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Tractor").Count == 1 && WorldScene.Live("Tractor")[0] != tractor, 10f));
		Host.Frame();
		Assert.Equal(WorldScene.Live("Cargo Cart")[0].transform.Find("CratePos").position, crate.transform.position);

		// Crates stop coming once the 30 s of loading is used up. The loader leaves within a
		// further 40 s, and only then is the staff dead.
		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Cargo Crate").Count == 0, 25f));
		Assert.Empty(WorldScene.Live("Tractor"));
		Assert.Empty(WorldScene.Live("Cargo Cart"));
		Assert.True(AirportScene.RunUntil(() => WorldScene.Live("Cargo Loader").Count == 0, 40f));
		Assert.False(staff.IsAlive());
	}

	[Fact]
	public void TowerCrowdIsDressedAndShownOnlyWithPassengersOn()
	{
		MainVars.densityPAX = true;
		ATCControl crowd = WorldScene.TowerCrowd();
		Host.Frame();
		Assert.True(crowd.gameObject.activeSelf);
		Vector2 cloth = (Vector2)crowd.mainMaterial.properties["_MainTex_ST"];
		// The offset picks one outfit cell: x takes one of four quarter values and y one of three.
		Assert.Contains(cloth.x, new[] { 0f, 0.25f, 0.5f, 0.75f });
		Assert.Contains(cloth.y, new[] { 0.25f, 0.5f, 0.75f });

		MainVars.densityPAX = false;
		ATCControl hidden = WorldScene.TowerCrowd();
		Host.Frame();
		Assert.False(hidden.gameObject.activeSelf);
	}

	[Fact]
	public void EveryOutfitIsWornInTheCrowd()
	{
		Random.InitState(11);
		MainVars.densityPAX = true;
		var crowds = new List<ATCControl>();
		for (int i = 0; i < 100; i++) crowds.Add(WorldScene.TowerCrowd());
		Host.Frame();
		var outfits = new HashSet<Vector2>(crowds.Select(c => (Vector2)c.mainMaterial.properties["_MainTex_ST"]));
		// With seed 11, the 100 crowds show exactly ten distinct values, including the one
		// GetPeopleCloth gives for 9.
		Assert.Equal(10, outfits.Count);
		Assert.Contains(ResourceData.GetPeopleCloth(9), outfits);
	}

	[Fact]
	public void ParkedAircraftWearRandomLiveriesOnlyWithAircraftOn()
	{
		MainVars.densityAircraft = true;
		string[] options = { "tap", "gol", "azul" };
		StaticAircraft parked = WorldScene.ParkedAircraft(3, 2, options);
		Host.Frame();
		Assert.True(parked.gameObject.activeSelf);
		foreach (StaticAircraftData aircraft in parked.aircraftList)
			foreach (Material mat in aircraft.matList)
				Assert.Contains(((Texture)mat.properties["_MainTex"]).name, options);

		MainVars.densityAircraft = false;
		StaticAircraft hidden = WorldScene.ParkedAircraft(1, 1, options);
		Host.Frame();
		Assert.False(hidden.gameObject.activeSelf);
		// With aircraft off, no livery texture is assigned to any material.
		Assert.False(hidden.aircraftList[0].matList[0].properties.ContainsKey("_MainTex"));
	}

	[Fact]
	public void ParkedAircraftWearEveryLiveryBeforeOneRepeats()
	{
		Random.InitState(5);
		MainVars.densityAircraft = true;
		StaticAircraft parked = WorldScene.ParkedAircraft(20, 4, "tap", "gol");
		Host.Frame();
		foreach (StaticAircraftData aircraft in parked.aircraftList)
		{
			string[] worn = aircraft.matList.Select(m => ((Texture)m.properties["_MainTex"]).name).ToArray();
			// With two liveries and four materials, each pair 0–1 and 2–3 must differ, so both
			// liveries are worn before one repeats.
			Assert.NotEqual(worn[0], worn[1]);
			Assert.NotEqual(worn[2], worn[3]);
		}
	}

	[Fact]
	public void RandomSceneryIsSpreadOnceOverItsGridOnlyWithStaticOn()
	{
		MainVars.densityStatic = true;
		GameObject scenery = WorldScene.Scenery();
		Transform town = scenery.GetComponentInChildren<CreateBuildings>().highParent;
		Host.Frame();
		Host.Frame();

		// Houses at 10 and 10 +- 35 on two rows, hangars in the limited area at 60 and 80,
		// none in the excluded area at -10.
		Assert.Equal(10, town.childCount);
		foreach (Transform building in town)
		{
			Assert.StartsWith("Building (", building.name);
			Assert.Contains(building.position.x, new[] { 10f, 25f, 45f, 60f, 80f });
			// Hangars at x 60 and 80 carry a Door child; houses carry a Roof.
			Assert.NotNull(building.Find(building.position.x >= 60f ? "Door" : "Roof"));
		}

		// 5 x 5 trees less the 4 in the empty square, on the ground.
		Transform trees = scenery.transform.Find("Trees");
		Assert.Equal(21, trees.childCount);
		foreach (Transform tree in trees)
		{
			Assert.Equal(5f, tree.position.y, 3);
			// The empty square spans 3 to 7 on both x and z, and no tree may stand inside it.
			Assert.False(tree.position.x >= 3f && tree.position.x <= 7f && tree.position.z >= 3f && tree.position.z <= 7f);
		}

		Host.NewScene();
		MainVars.densityStatic = false;
		scenery = WorldScene.Scenery();
		Host.Run(1f);
		Assert.False(scenery.activeSelf);
		// With static scenery off, nothing is spawned and the object is inactive.
		Assert.Equal(0, scenery.transform.Find("Trees").childCount);
		Assert.Equal(0, scenery.GetComponentInChildren<CreateBuildings>(true).highParent.childCount);
	}

	[Fact]
	public void BeaconBlinksEveryBlinkTimeExceptWhilePaused()
	{
		BlinkObject beacon = WorldScene.Beacon();
		beacon.blinkTime = 0.3f;
		GameObject light = beacon.blinkObject;
		Host.Frame();
		Assert.False(light.activeSelf);
		// 0.35 s rather than 0.3 s leaves a margin for frame steps. The light then turns off one
		// blink time later.
		Host.Run(0.35f);
		Assert.True(light.activeSelf);
		Host.Run(0.3f);
		Assert.False(light.activeSelf);

		MainVars.GamePaused = true;
		Host.Run(1f);
		// The light stays off through 1 s of pause. After resuming, it lights again within about
		// one blink time.
		Assert.False(light.activeSelf);
		MainVars.GamePaused = false;
		Host.Run(0.35f);
		Assert.True(light.activeSelf);
	}

	[Fact]
	public void ACarThatPassesAWholeCornerInOneFrameGoesOnFromTheCornerExit()
	{
		MainVars.densityRoad = true;
		WorldScene.Vehicle("Road/Car");
		// A metre a frame: the corner's curve, from 0.5 before it to 0.5 after, is shorter, and no
		// frame ends on it.
		CarWaypoint track = WorldScene.Route("Road", 30f, ("", Vector3.zero), ("", new Vector3(10.6f, 0f, 0f)), ("", new Vector3(10.6f, 0f, 10f)), ("END", new Vector3(10.6f, 0f, 20f)));
		// The corner at x 10.6 gets a curve of 0.5 m on each side.
		track.Next[0].CurveDist = 0.5f;
		WorldScene.RoadTraffic(new[] { "Road/Car" }, track);
		Host.Frame();
		GameObject car = WorldScene.Live("Car")[0];
		Assert.True(AirportScene.RunUntil(() => car.transform.position.z > 0.05f, 1f));
		// After the corner the car runs along z at x 10.6, the corner's exit line, instead of
		// cutting across.
		Assert.InRange(car.transform.position.x, 10.55f, 10.65f);
	}
}
