// The parts of an airport scene that run on their own, without AirportControl: the sky and its
// DayControl, the rain, the tower's weather monitor, the cockpit sounds, the ground traffic and
// the scenery. Only the objects and Inspector fields that their scripts reach are built; the
// prefabs they load are registered under their Resources path.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class WorldScene
{
	public const string ReflectionPath = "Airports/Lights/MaterialReflectionList";
	public const string LightMapPath = "Airports/Lights/ApronNight";

	/// <summary>
	/// The sky (TOD_Sky, TOD_Time, TOD_Animation) and the DayControl over it, with one lamp (off),
	/// one daylight-only object, a light-mapped and an emissive material, and the wet-surface
	/// material list that StartWeather loads.
	/// </summary>
	public static DayControl Weather()
	{
		GameObject sky = Host.Obj("Sky");
		DayControl day = Host.Add<DayControl>("Weather");
		day.dayManager = sky.AddComponent<TOD_Sky>();
		day.dayTime = sky.AddComponent<TOD_Time>();
		day.dayAnim = sky.AddComponent<TOD_Animation>();
		day.hourText = Host.Add<Text>("HourText");
		GameObject lamp = Host.Obj("ApronLamp");
		lamp.SetActive(false);
		day.lightList = new[] { lamp };
		day.invertLightList = new[] { Host.Obj("DayOnly") };
		day.materials = new[]
		{
			new DayControl.LightMaterial { matObject = new Material { name = "Apron" }, lightMapPath = LightMapPath },
			new DayControl.LightMaterial { matObject = new Material { name = "TowerWindows" } }
		};
		Resources.Register(LightMapPath, new Texture2D(4, 4) { name = "ApronNight" });
		GameObject reflection = Host.Obj("MaterialReflectionList");
		reflection.AddComponent<MaterialList>().materialList = new[] { new Material { name = "Runway" } };
		Resources.Register(ReflectionPath, reflection);
		return day;
	}

	/// <summary>The main camera, which the rain particles follow.</summary>
	public static Camera MainCamera()
	{
		Camera cam = Host.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		return cam;
	}

	/// <summary>The rain animator's object: RainVars with its particles and sounds, and the main camera they follow.</summary>
	public static RainVars Rain(DayControl day)
	{
		MainCamera();
		RainVars rain = Host.Add<RainVars>("Rain");
		rain.weatherData = day;
		rain.rainParticles = Host.Obj("RainParticles");
		rain.rainShape = Host.Add<ParticleSystem>("RainShape", rain.rainParticles.transform);
		rain.snowShape = Host.Add<ParticleSystem>("SnowShape", rain.rainParticles.transform);
		rain.audioRain = Host.Add<AudioSource>("RainSound", rain.transform);
		rain.audioRain.loop = true;
		rain.audioThunder = Host.Add<AudioSource>("ThunderSound", rain.transform);
		return rain;
	}

	/// <summary>The tower's weather monitor: wind text and arrow, two runway markers, three precipitation icons.</summary>
	public static Monitor2Engine TowerMonitor()
	{
		Monitor2Engine monitor = Host.Add<Monitor2Engine>("TowerMonitor2");
		monitor.windText = Host.Add<Text>("Wind", monitor.transform);
		monitor.windArrow = Host.Obj("Arrow", monitor.transform).transform;
		monitor.runwayObjects = new[] { Host.Obj("Runway09", monitor.transform), Host.Obj("Runway27", monitor.transform) };
		monitor.precipitationObjects = new[] { Host.Obj("Clear", monitor.transform), Host.Obj("Rain", monitor.transform), Host.Obj("Storm", monitor.transform) };
		return monitor;
	}

	/// <summary>
	/// The cockpit's 2D sounds: an engine (louder from the panel view than from the windows), a
	/// take-off roar, a touchdown and a flap sound.
	/// </summary>
	public static Sounds2D CockpitSounds()
	{
		Sounds2D sounds = Host.Add<Sounds2D>("Sounds2D");
		sounds.soundList = new[]
		{
			new Engine2DList { audioSource = Host.Add<AudioSource>("Engine", sounds.transform), isEngine = true,
				soundData = new[] { Curve(0f, 0.2f, 100f, 1f), Curve(0f, 0.1f, 100f, 0.5f) } },
			new Engine2DList { audioSource = Host.Add<AudioSource>("Takeoff", sounds.transform), isEngine = true, inTakeoff = true,
				soundData = new[] { Curve(0f, 1f, 100f, 1f) } },
			new Engine2DList { audioSource = Host.Add<AudioSource>("Touchdown", sounds.transform), isOnTouch = true,
				soundData = new[] { Curve(0f, 1f, 100f, 1f) } },
			new Engine2DList { audioSource = Host.Add<AudioSource>("Flaps", sounds.transform), isFlap = true,
				soundData = new[] { Curve(0f, 0.5f, 100f, 0.5f) } }
		};
		sounds.soundList[0].audioSource.loop = sounds.soundList[1].audioSource.loop = true;
		return sounds;
	}

	static Engine2DData Curve(float minSpeed, float minVolume, float maxSpeed, float maxVolume)
	{
		return new Engine2DData
		{
			volumeData = new Engine2DVars { minSpeed = minSpeed, minValue = minVolume, maxSpeed = maxSpeed, maxValue = maxVolume },
			pitchData = new Engine2DVars { minSpeed = 0f, minValue = 1f, maxSpeed = 100f, maxValue = 1f }
		};
	}

	/// <summary>
	/// A route of CarWaypoints, each leading to the next (Next[0]); the last leads nowhere. Returns
	/// the first point.
	/// </summary>
	public static CarWaypoint Route(string name, float speed, params (string function, Vector3 position)[] points)
	{
		Transform parent = Host.Obj(name).transform;
		CarWaypoint next = null;
		for (int i = points.Length - 1; i >= 0; i--)
		{
			CarWaypoint point = Host.Add<CarWaypoint>(name + i, parent);
			point.transform.position = points[i].position;
			point.Speed = speed;
			point.pointFunction = points[i].function;
			point.Next = new[] { next };
			next = point;
		}
		return next;
	}

	/// <summary>A straight road of three points that ends the vehicle (END).</summary>
	public static CarWaypoint Road(string name, Vector3 from, Vector3 to, float speed = 5f)
	{
		return Route(name, speed, ("", from), ("", (from + to) * 0.5f), ("END", to));
	}

	/// <summary>A vehicle prefab: CarControl with the named (empty) parts, registered under path.</summary>
	public static GameObject Vehicle(string path, params string[] parts)
	{
		GameObject car = Host.Obj(path.Substring(path.LastIndexOf('/') + 1));
		car.AddComponent<CarControl>();
		foreach (string part in parts) Host.Obj(part, car.transform);
		Resources.Register(path, car);
		return car;
	}

	/// <summary>The live copies of a prefab in the scene (by name).</summary>
	public static List<GameObject> Live(string name)
	{
		var found = new List<GameObject>();
		foreach (GameObject go in Engine.RootObjects) if (go.name == name) found.Add(go);
		return found;
	}

	public static RoadControl RoadTraffic(string[] carObjects, params CarWaypoint[] tracks)
	{
		RoadControl road = Host.Add<RoadControl>("RoadControl");
		road.carObjects = carObjects;
		road.trackPoints = tracks;
		return road;
	}

	/// <summary>The train line: two tracks, one each way; the train prefab is Aircraft/Staff/Train.</summary>
	public static TrainControl Train()
	{
		Vehicle("Aircraft/Staff/Train");
		TrainControl train = Host.Add<TrainControl>("TrainControl");
		train.trackPoints = new[]
		{
			Road("TrainEast", new Vector3(0f, 0f, 50f), new Vector3(20f, 0f, 50f)),
			Road("TrainWest", new Vector3(20f, 0f, 60f), new Vector3(0f, 0f, 60f))
		};
		return train;
	}

	/// <summary>
	/// A gate's bus (AircraftStaff with its PaxControl): the bus prefab has a door animator under
	/// its MasterObject; it drives to a WAIT point beside the aircraft and on to the end of its
	/// route; the passengers walk from the bus to the aircraft door.
	/// </summary>
	public static AircraftStaff Bus()
	{
		GameObject bus = Vehicle("Aircraft/Staff/Bus");
		GameObject body = Host.Obj("MasterObject", bus.transform);
		Host.Obj("Doors", body.transform).AddComponent<Animator>();
		Resources.Register("Characters/EvacuateMale", Host.Obj("PaxMale"));
		Resources.Register("Characters/EvacuateFemale", Host.Obj("PaxFemale"));

		AircraftStaff staff = Host.Add<AircraftStaff>("BusStaff");
		staff.mainPath = "Aircraft/Staff/Bus";
		staff.randomPath = new string[0];
		staff.startWaypoint = new[] { Route("BusRoute", 5f, ("", new Vector3(-10f, 0f, 0f)), ("WAIT", Vector3.zero), ("END", new Vector3(10f, 0f, 0f))) };
		staff.paxControl = Host.Add<PaxControl>("BusPax", staff.transform);
		staff.paxControl.startPoint = Route("PaxWalk", 0f, ("", new Vector3(0f, 0f, 1f)), ("", new Vector3(0f, 0f, 2f)));
		return staff;
	}

	/// <summary>
	/// A baggage tractor that hitches a train of wagons (each with a front and a rear joint); its
	/// road leaves the origin, where the prefab stands, straight ahead (+z).
	/// </summary>
	public static AircraftStaff BaggageTrain()
	{
		GameObject tractor = Vehicle("Aircraft/Staff/Baggage Tractor", "TractorJoint1");
		tractor.transform.Find("TractorJoint1").localPosition = new Vector3(0f, 0f, -1f);
		GameObject wagon = Vehicle("Aircraft/Staff/Baggage Wagon", "TractorJoint1", "TractorJoint2");
		wagon.transform.Find("TractorJoint1").localPosition = new Vector3(0f, 0f, 1f);
		wagon.transform.Find("TractorJoint2").localPosition = new Vector3(0f, 0f, -1f);

		AircraftStaff staff = Host.Add<AircraftStaff>("BaggageStaff");
		staff.mainPath = "Aircraft/Staff/Baggage Tractor";
		staff.randomPath = new string[0];
		staff.baggagePath = "Aircraft/Staff/Baggage Wagon";
		staff.startWaypoint = new[] { Road("BaggageRoute", Vector3.zero, new Vector3(0f, 0f, 40f)) };
		return staff;
	}

	/// <summary>
	/// A gate's cargo service: the lift truck (AircraftStaff staff[9], its prefab carrying the
	/// lift MasterObject/Elevator/CargoLift/CratePos) and the gate's CargoControl, whose tractor,
	/// cart and crate prefabs are the fixed Aircraft/Staff paths. The truck stops beside the
	/// aircraft at the origin; the door is 3 up; the tractor brings the cart to a WAIT point
	/// beside the lift and leaves along the road.
	/// </summary>
	public static AircraftStaff CargoService()
	{
		GameObject truck = Vehicle("Aircraft/Staff/Cargo Loader");
		GameObject body = Host.Obj("MasterObject", truck.transform);
		ElevatorVars elevator = Host.Add<ElevatorVars>("Elevator", body.transform);
		GameObject lift = Host.Obj("CargoLift", elevator.transform);
		elevator.barPlatform = lift.transform;
		CarWaypoint liftPoint = Host.Add<CarWaypoint>("CratePos", lift.transform);
		liftPoint.pointFunction = "1";
		liftPoint.Speed = 1f;
		liftPoint.Next = new CarWaypoint[2];

		GameObject tractor = Vehicle("Aircraft/Staff/Tractor", "TractorJoint1");
		tractor.transform.Find("TractorJoint1").localPosition = new Vector3(0f, 0f, -1f);
		GameObject cart = Vehicle("Aircraft/Staff/Cargo Cart", "TractorJoint1");
		cart.transform.Find("TractorJoint1").localPosition = new Vector3(0f, 0f, 1f);
		CarWaypoint cartPoint = Host.Add<CarWaypoint>("CratePos", cart.transform);
		cartPoint.pointFunction = "0";
		cartPoint.Speed = 1f;
		cartPoint.Next = new CarWaypoint[1];
		Resources.Register("Aircraft/Staff/Cargo Crate", Host.Obj("Cargo Crate"));

		CargoControl cargo = Host.Add<CargoControl>("Cargo");
		cargo.aircraftDoor = Host.Obj("CargoDoor").transform;
		cargo.aircraftDoor.position = new Vector3(0f, 3f, 2f);
		cargo.tractorWaypoint = Route("TractorRoute", 5f, ("", new Vector3(-3f, 0f, -10f)), ("WAIT", new Vector3(-3f, 0f, -2f)), ("END", new Vector3(-3f, 0f, 10f)));
		cargo.loadingWaypoint = Host.Add<CarWaypoint>("Loading");
		cargo.loadingWaypoint.transform.position = cargo.aircraftDoor.position;
		cargo.loadingWaypoint.pointFunction = "2";
		cargo.loadingWaypoint.Next = new CarWaypoint[2];
		cargo.unloadingWaypoint = cargo.loadingWaypoint;

		AircraftStaff staff = Host.Add<AircraftStaff>("CargoStaff");
		staff.mainPath = "Aircraft/Staff/Cargo Loader";
		staff.randomPath = new string[0];
		staff.cargoControl = cargo;
		staff.startWaypoint = new[] { Route("LoaderRoute", 5f, ("", new Vector3(-10f, 0f, 0f)), ("WAIT", Vector3.zero), ("END", new Vector3(10f, 0f, 0f))) };
		return staff;
	}

	/// <summary>The tower crowd with its own clothing material.</summary>
	public static ATCControl TowerCrowd()
	{
		ATCControl crowd = Host.Add<ATCControl>("TowerCrowd");
		crowd.mainMaterial = new Material { name = "Crowd" };
		return crowd;
	}

	/// <summary>
	/// Parked aircraft, each with the given number of livery materials and the livery options
	/// under Aircraft/Static/A320 (registered as textures).
	/// </summary>
	public static StaticAircraft ParkedAircraft(int aircraft, int materials, params string[] options)
	{
		foreach (string option in options)
			Resources.Register("Aircraft/Static/A320/" + option, new Texture2D(4, 4) { name = option });
		StaticAircraft parked = Host.Add<StaticAircraft>("StaticAircraft");
		parked.aircraftList = new StaticAircraftData[aircraft];
		for (int i = 0; i < aircraft; i++)
		{
			parked.aircraftList[i] = new StaticAircraftData { texturePath = "Aircraft/Static/A320", textureOptions = options, matList = new Material[materials] };
			for (int m = 0; m < materials; m++) parked.aircraftList[i].matList[m] = new Material { name = "Livery" + m };
		}
		return parked;
	}

	/// <summary>
	/// Random scenery under a StaticLock object: a town of houses (hangars in the limited area,
	/// none in the excluded one) and trees on a terrain 5 high, with an empty square in the middle.
	/// </summary>
	public static GameObject Scenery()
	{
		GameObject scenery = Host.Obj("Scenery");
		scenery.AddComponent<StaticLock>();
		Terrain terrain = Host.Add<Terrain>("Terrain");
		terrain.terrainData = new TerrainData { size = new Vector3(100f, 100f, 100f) };
		float[,] heights = new float[33, 33];
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) heights[y, x] = 0.05f;
		terrain.terrainData.SetHeights(0, 0, heights);

		CreateBuildings town = Host.Add<CreateBuildings>("Town", scenery.transform);
		town.highParent = Host.Obj("Buildings").transform;
		town.objectList = new[] { Prefab("Scenery/House", "Roof") };
		town.limitedObjects = new[] { Prefab("Scenery/Hangar", "Door") };
		town.excludeArea = new[] { new Vector2(-20f, -20f), new Vector2(5f, 50f) };
		town.limitedArea = new[] { new Vector2(60f, -20f), new Vector2(90f, 50f) };
		town.startPoint = new Vector2(0f, 0f);
		town.endPoint = new Vector2(70f, 35f);
		town.randomicZ = 2f;
		town.objectName = "Building";

		CreateObjects trees = Host.Add<CreateObjects>("Trees", scenery.transform);
		trees.objectList = new[] { Prefab("Scenery/Tree", "Leaves") };
		trees.maxX = 10f;
		trees.maxZ = 10f;
		trees.minEmptyX = 3f;
		trees.maxEmptyX = 7f;
		trees.minEmptyZ = 3f;
		trees.maxEmptyZ = 7f;
		trees.objectName = "Tree";
		trees.objectDistance = 2f;
		trees.objectRandomDistance = 0.5f;
		return scenery;
	}

	/// <summary>A scenery prefab (kept out of the scene) with one named part.</summary>
	static GameObject Prefab(string path, string part)
	{
		GameObject prefab = Host.Obj(path.Substring(path.LastIndexOf('/') + 1));
		Host.Obj(part, prefab.transform);
		Resources.Register(path, prefab);
		return prefab;
	}

	/// <summary>A beacon: BlinkObject with the light it blinks.</summary>
	public static BlinkObject Beacon()
	{
		BlinkObject beacon = Host.Add<BlinkObject>("Beacon");
		beacon.blinkObject = Host.Obj("Light", beacon.transform);
		return beacon;
	}
}

/// <summary>The world's tests start with the saved settings read, as the intro reads them.</summary>
public abstract class WorldTest : GameTest
{
	protected WorldTest()
	{
		Start();
	}
}
