// A minimal airport scene (Airport<NN>), built as the engine would load it: the AirportControl
// with its windows and buttons, one runway with both landing directions, the taxiways and the
// departure routes as AirportWaypoints, two gates with marshaller and jet bridge, the cameras,
// the sky and weather, the fire service, and the prefabs the game loads (livery list, aircraft
// model with its engine and evacuation slide, tug, marshaller, fire truck, slide, evacuees,
// reflection list). Only the objects and fields that the game's code reaches.
//
// Use: call GameTest.Start() (MainVars.ReadVars) first, then AirportScene.Build(). Inspector
// values may be changed on the returned objects (or on AircraftPrefab) before the first frame,
// when AirportControl.Start runs. The session starts after the three-second warm-up. Run and
// RunUntil run frames of a given length (larger frames keep long sessions fast); RunTo runs
// until an aircraft reaches a status. Aircraft are found with Aircraft(), selected like a tap on
// their flight board row with Select(), and commanded through the menu buttons with
// Command(aircraft, index) (AirportControl.MenuClick); the radar's gate and route buttons are
// GateButtons() and TrackButtons(). Depart() gives a parked aircraft the departure's commands
// from pushback on. TurnTo() and Tap() are the player's finger on the 3D view. Emergencies need
// canCollapse on both the Airport and AircraftPrefab's AircraftControl. AddServiceVehicles(),
// before the first frame, gives the aircraft model the service vehicles the density settings gate.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AirportScene
{
	/// <summary>Landing directions: runway 0 lands eastbound ("09"), runway 1 westbound ("27").</summary>
	public static readonly string[] RunwayNames = { "09", "27" };

	public AirportControl Airport;
	/// <summary>Gate 0 is "gate_1" (free, so owned); gate 1 is "gate_3" (for sale).</summary>
	public GateControl[] Gates;
	/// <summary>The seven aircraft commands; SetClick(i) is what button i calls (MenuClick(i)).</summary>
	public ControlMenu Menu;
	/// <summary>View, binoculars, speed, follow, tower, internal, radar, rescue.</summary>
	public ControlButton[] Keys;
	public ControlButton ClockButton;
	public ControlButton PauseButton;
	public FlightBoard Board;
	public RadarControlWindow Radar;
	public TimeWindow Timetable;
	public TitleBar Title;
	public VoiceControl Voice;
	public MoreGatesWindow MoreGates;
	public LevelPass LevelPass;
	public FadeText Message;
	public PurchaseWindow Purchase;
	public PauseWindow Pause;
	public PromoWindow Promo;
	public TryAgainWindow TryAgain;
	public GateBuyWindow GateBuy;
	public BonusText Bonus;
	/// <summary>The fire service the rescue button calls; its truck is "Aircraft/Staff/FireTruck".</summary>
	public FireControl Fire;
	/// <summary>The false-alarm notice (with its countdown) and the overlay that blinks for a rescue call.</summary>
	public GameObject FalseCall;
	public GameObject RescueBlink;
	/// <summary>Where each landing direction's fire truck holds short of the runway, and the scene it then drives to.</summary>
	public CarWaypoint[] FireHold;
	public CarWaypoint[] FireScene;
	public DayControl Day;
	public TOD_Sky Sky;
	public RainVars Rain;
	public Animator RainAnimator;
	public Camera Camera;
	/// <summary>The approach start points, StartPoint[runway].</summary>
	public AirportWaypoint[] Approach;
	/// <summary>The two branches of the taxi-in VIASELECT, picked by the gate picker's route buttons.</summary>
	public AirportWaypoint[] ViaPoints;
	/// <summary>The take-off roll points, by runway; as an ABORT point a rejected take-off takes Next[1] back to the taxiways.</summary>
	public AirportWaypoint[] TakeoffRoll = new AirportWaypoint[2];
	/// <summary>The aircraft model every livery of the list uses.</summary>
	public GameObject AircraftPrefab;

	Transform root;

	public static AirportScene Build()
	{
		Host.NewScene();
		AirportScene s = new AirportScene();
		s.BuildScene();
		return s;
	}

	// ------------------------------------------------------------------------------------------
	// Driving the session, as the player would

	/// <summary>Runs frames of dt until cond holds; false if seconds of game time pass first.</summary>
	public static bool RunUntil(Func<bool> cond, float seconds, float dt = Host.FrameTime)
	{
		for (float t = 0; t < seconds; t += dt)
		{
			if (cond()) return true;
			Host.Frame(dt);
		}
		return cond();
	}

	/// <summary>Runs frames of dt for seconds of game time.</summary>
	public static void Run(float seconds, float dt)
	{
		for (float t = 0; t < seconds; t += dt) Host.Frame(dt);
	}

	/// <summary>Runs frames of 0.5 s until the aircraft reaches status; the test fails if seconds of game time pass first.</summary>
	public static void RunTo(AircraftControl acf, int status, float seconds)
	{
		Assert.True(RunUntil(() => acf.aircraftStatus == status, seconds, 0.5f), acf.flightCode + " stays at status " + acf.aircraftStatus + ", not " + status);
	}

	/// <summary>Runs frames of 0.5 s until an arrival calls on the approach; the test fails if none does within 900 s.</summary>
	public AircraftControl NextArrival()
	{
		AircraftControl arrival = null;
		Assert.True(RunUntil(() => (arrival = Aircraft().FirstOrDefault(a => a.listShow && a.aircraftStatus == 0)) != null, 900f, 0.5f));
		return arrival;
	}

	/// <summary>
	/// From the pushback request on, as far as status until: pushback (8, waiting for taxi
	/// clearance), taxi by the runway's one track to the holding point (10), line-up (12) and
	/// take-off (14, airborne), each run to with RunTo.
	/// </summary>
	public void Depart(AircraftControl acf, int until = 14)
	{
		RunTo(acf, 6, 900f);
		Command(acf, 2);
		RunTo(acf, 8, 120f);
		if (until == 8) return;
		Command(acf, 3);
		TrackButtons().Single().ButtonPressed();
		RunTo(acf, 10, 300f);
		if (until == 10) return;
		Command(acf, 4);
		RunTo(acf, 12, 60f);
		if (until == 12) return;
		Command(acf, 5);
		RunTo(acf, 14, 60f);
	}

	/// <summary>The aircraft in the scene (parked, flying and taxiing), in creation order.</summary>
	public List<AircraftControl> Aircraft()
	{
		var list = new List<AircraftControl>();
		foreach (GameObject go in Engine.RootObjects)
		{
			AircraftControl a = go.GetComponent<AircraftControl>();
			if (a != null) list.Add(a);
		}
		return list;
	}

	/// <summary>The flight board rows, in the order shown.</summary>
	public List<FlightBoardItem> Rows()
	{
		var list = new List<FlightBoardItem>();
		foreach (Transform t in Board.dataPos)
		{
			FlightBoardItem item = t.GetComponent<FlightBoardItem>();
			if (item != null) list.Add(item);
		}
		return list;
	}

	/// <summary>The board row of an aircraft (the board shows "HHH" flights as "N").</summary>
	public FlightBoardItem Row(AircraftControl acf)
	{
		string shown = acf.flightCode.StartsWith("HHH") ? "N" + acf.flightCode.Substring(3) : acf.flightCode;
		return Rows().FirstOrDefault(r => r.transform.Find("Flight").GetComponent<Text>().text == shown);
	}

	/// <summary>Taps the aircraft's board row, then runs the frame after which menu commands act on it.</summary>
	public void Select(AircraftControl acf)
	{
		Row(acf).Clicked();
		Host.Frame();
	}

	/// <summary>Selects the aircraft and presses menu button index (AirportControl.MenuClick).</summary>
	public void Command(AircraftControl acf, int index)
	{
		Select(acf);
		Menu.SetClick(index);
	}

	/// <summary>The radar's gate buttons, one per gate, in gate order.</summary>
	public RadarGate[] GateButtons()
	{
		return Radar.gatesFolder.GetComponentsInChildren<RadarGate>();
	}

	/// <summary>The radar's route buttons (gate picker) or runway track buttons, in order.</summary>
	public RadarButton[] TrackButtons()
	{
		return Radar.gatesFolder.GetComponentsInChildren<RadarButton>();
	}

	/// <summary>
	/// Turns the fixed view to face a world point by dragging a finger across the free part of the
	/// screen, as the player does: a drag across the touch area's width (three quarters of the
	/// screen) turns the view 80 degrees, one across its height (85%) tilts it 80 degrees.
	/// </summary>
	public void TurnTo(Vector3 world)
	{
		float width = Screen.width * 0.75f, height = Screen.height * 0.85f;
		for (int i = 0; i < 4; i++)
		{
			Vector3 d = world - Camera.transform.position;
			Vector3 now = Camera.transform.eulerAngles;
			float yaw = Mathf.DeltaAngle(now.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
			float pitch = Mathf.DeltaAngle(now.x, -Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
			if (Mathf.Abs(yaw) < 2f && Mathf.Abs(pitch) < 2f) return;
			Vector2 move = new Vector2(-Mathf.Clamp(yaw, -60f, 60f) * width / 80f, Mathf.Clamp(pitch, -60f, 60f) * height / 80f);
			Vector2 from = new Vector2(width / 2f, Screen.height - height / 2f) - move / 2f;
			Engine.SetPointer(from, true);
			Host.Frame();
			Engine.SetPointer(from + move, true);
			Host.Frame();
			Engine.SetPointer(from + move, false);
			Host.Frame();
		}
	}

	/// <summary>Taps the screen where the main camera shows a world point: press, a frame, release, a frame.</summary>
	public void Tap(Vector3 world)
	{
		Transform cam = Camera.transform;
		Vector3 local = Quaternion.Inverse(cam.rotation) * (world - cam.position);
		float tanHalf = (float)Math.Tan(Camera.fieldOfView * Mathf.Deg2Rad / 2f);
		float aspect = (float)Screen.width / Screen.height;
		Vector2 point = new Vector2(
			(local.x / local.z / (tanHalf * aspect) + 1f) * Screen.width / 2f,
			(local.y / local.z / tanHalf + 1f) * Screen.height / 2f);
		Engine.SetPointer(point, true);
		Host.Frame();
		Engine.SetPointer(point, false);
		Host.Frame();
	}

	/// <summary>Which icon a radar gate button shows: 0 not allowed, 1 allowed, 2 for sale, -1 none.</summary>
	public static int GateFlag(RadarGate gate)
	{
		for (int i = 0; i < gate.stateIcons.Length; i++)
			if (gate.stateIcons[i].activeSelf) return i;
		return -1;
	}

	// ------------------------------------------------------------------------------------------
	// The scene

	void BuildScene()
	{
		root = Host.Obj("Airport").transform;
		Airport = root.gameObject.AddComponent<AirportControl>();
		AirportControl apt = Airport;

		BuildCamera();
		BuildWeather();
		Approach = BuildRoutes(out AirportWaypoint gateSelect, out AirportWaypoint taxiOut);
		BuildGates(gateSelect, taxiOut);
		BuildWindows();
		BuildPrefabs();

		apt.StartPoint = Approach;
		apt.rwyList = RunwayNames;
		apt.weather = Day;
		apt.rainVars = Rain;
		apt.rainAnimator = RainAnimator;
		// A small airport: the two parked aircraft and one arrival at a time, which reaches its
		// gate about three minutes after it appears on the approach.
		apt.maxAircraftCount = 3;
		apt.arrivalTime = 180f;
		// The gates each level needs, by level (the last row not above the level counts).
		apt.gateTable = new[]
		{
			new AirportControl.GateTable { Level = 1, Gates = 1 },
			new AirportControl.GateTable { Level = 3, Gates = 2 },
		};
	}

	void BuildCamera()
	{
		GameObject cam = Host.Obj("Main Camera");
		cam.tag = "MainCamera";
		Camera = cam.AddComponent<Camera>();
		cam.AddComponent<SmoothLookAt>();
		cam.AddComponent<SmoothFollow>();

		// The tower view; a plot named "null" has no title.
		AirportCameras cams = Host.Add<AirportCameras>("Cameras", root);
		GameObject tower = Host.Obj("null", cams.transform);
		tower.transform.position = new Vector3(0f, 40f, 500f);
		tower.AddComponent<CameraPlot>();
		// An apron view outside, a terminal view, and a drone camera (its path is one point, left
		// unlinked as the editor leaves it).
		Plot(cams, "Apron", new Vector3(-100f, 10f, 300f)).isExternal = true;
		Plot(cams, "Terminal", new Vector3(-200f, 8f, 420f)).isTerminalView = true;
		DroneCamControl drone = Host.Add<DroneCamControl>("DronePath", root);
		drone.firstPoint = Host.Add<DroneCamWaypoint>("DronePoint", drone.transform);
		drone.firstPoint.Next = new DroneCamWaypoint[0];
		Plot(cams, "Drone", new Vector3(0f, 80f, 200f)).camPathControl = drone;
		Airport.camObjects = cams;

		Airport.camLabel = Label("CameraLabel", root);
		Airport.camInterior = Host.Add<WindowView>("WindowView", root);
		// The cockpit overlay of panel type 0 and the window frame of window type 0.
		Airport.camInterior.panelList = new[] { Host.Obj("Panel", Airport.camInterior.transform) };
		Airport.camInterior.windowList = new[] { Host.Obj("WindowFrame", Airport.camInterior.transform) };
		Airport.camInterior.panelList[0].SetActive(false);
		Airport.camInterior.windowList[0].SetActive(false);
		Airport.binocularMask = Host.Obj("BinocularMask", root);
		Airport.binocularMask.SetActive(false);
	}

	static CameraPlot Plot(AirportCameras cams, string name, Vector3 position)
	{
		CameraPlot plot = Host.Add<CameraPlot>(name, cams.transform);
		plot.transform.position = position;
		return plot;
	}

	void BuildWeather()
	{
		// Time of Day: the day lasts six hours of play, so the timetable's 900 clock units per
		// hour are seconds, as the gate service times that come from it are.
		GameObject sky = Host.Obj("Sky", root);
		Sky = sky.AddComponent<TOD_Sky>();
		TOD_Time time = sky.AddComponent<TOD_Time>();
		time.DayLengthInMinutes = 360f;
		TOD_Animation anim = sky.AddComponent<TOD_Animation>();

		Day = Host.Add<DayControl>("Weather", root);
		Day.dayManager = Sky;
		Day.dayTime = time;
		Day.dayAnim = anim;
		Day.hourText = Host.Add<Text>("Hour", root);
		Day.lightList = new GameObject[0];
		Day.invertLightList = new GameObject[0];

		Rain = Host.Add<RainVars>("Rain", root);
		Rain.weatherData = Day;
		Rain.rainParticles = Host.Obj("RainParticles", Rain.transform);
		Rain.rainShape = Host.Add<ParticleSystem>("RainShape", Rain.rainParticles.transform);
		Rain.snowShape = Host.Add<ParticleSystem>("SnowShape", Rain.rainParticles.transform);
		RainAnimator = Rain.gameObject.AddComponent<Animator>();

		// The ambience: outdoors by day and by night, the tower cab full or empty (its clip
		// starts at a random point), and the terminal's sound and calls.
		Day.dayAmbient = Host.Add<AudioSource>("DayAmbient", Day.transform);
		Day.nightAmbient = Host.Add<AudioSource>("NightAmbient", Day.transform);
		Day.towerEmpty = Host.Add<AudioSource>("TowerEmpty", Day.transform);
		Day.towerFull = Host.Add<AudioSource>("TowerFull", Day.transform);
		Day.towerFull.clip = new AudioClip { length = 60f };
		Airport.terminalSnd = Host.Add<AudioSource>("TerminalSound", root);
		foreach (AudioSource ambience in new[] { Day.dayAmbient, Day.nightAmbient, Day.towerEmpty, Day.towerFull, Airport.terminalSnd })
			ambience.loop = true;
		Airport.terminalCall = Host.Add<AudioSource>("TerminalCall", root);
		Airport.terminalCall.clip = new AudioClip { name = "terminal call", length = 6f };

		GameObject reflections = new GameObject("MaterialReflectionList");
		reflections.AddComponent<MaterialList>();
		Resources.Register("Airports/Lights/MaterialReflection" + Day.materialListID, reflections);
	}

	// ------------------------------------------------------------------------------------------
	// Routes. The runway runs along x at z = 0 from -600 to 600; taxiways and gates lie north of
	// it (+z). Heights are above the airport's ground (y = 0).

	AirportWaypoint Point(string name, float x, float y, float z, float speed, string function = "")
	{
		AirportWaypoint p = Host.Add<AirportWaypoint>(name, routes);
		p.transform.position = new Vector3(x, y, z);
		p.Speed = speed;
		p.pointFunction = function;
		p.Next = new AirportWaypoint[0];
		return p;
	}

	static void Link(AirportWaypoint from, params AirportWaypoint[] next)
	{
		from.Next = next;
	}

	Transform routes;

	/// <summary>
	/// Approach (with go-around), landing and exit for both directions, the taxi-in to the gate
	/// select point and the taxi-out from the gates; returns the approach start points.
	/// </summary>
	AirportWaypoint[] BuildRoutes(out AirportWaypoint gateSelect, out AirportWaypoint taxiOut)
	{
		routes = Host.Obj("Waypoints", root).transform;
		var start = new AirportWaypoint[2];
		// Both landing directions meet at the runway's middle exit.
		AirportWaypoint exit = Point("Exit", 0f, 0f, 0f, 10f, "EXIT");
		exit.onRunway = true;
		for (int rwy = 0; rwy < 2; rwy++)
		{
			float side = rwy == 0 ? -1f : 1f;   // where the aircraft come from
			AirportWaypoint app = Point("Approach" + rwy, side * 2000f, 100f, 0f, 70f);
			AirportWaypoint missed = Point("Missed" + rwy, side * 1200f, 50f, 0f, 65f, "MISSED");
			AirportWaypoint goAround = Point("GoAround" + rwy, -side * 600f, 250f, 0f, 80f);
			AirportWaypoint goAroundEnd = Point("GoAroundEnd" + rwy, -side * 3000f, 600f, 0f, 90f, "END");
			AirportWaypoint touchdown = Point("Touchdown" + rwy, side * 550f, 0f, 0f, 55f, "COLLAPSE");
			touchdown.onRunway = true;
			// An aircraft in an emergency stops on the runway and is evacuated there.
			AirportWaypoint emergency = Point("Emergency" + rwy, side * 250f, 0f, 0f, 5f, "EMERGENCY");
			emergency.onRunway = true;
			Link(app, missed);
			Link(missed, goAround, touchdown);
			Link(goAround, goAroundEnd);
			Link(touchdown, exit, emergency);
			start[rwy] = app;
		}

		AirportWaypoint onTaxi = Point("RunwayExit", 0f, 0f, 60f, 8f, "ONTAXI");
		onTaxi.canGate = true;
		onTaxi.canWait = true;
		AirportWaypoint gateWait = Point("GateWait", 0f, 0f, 120f, 6f, "GATEWAIT");
		gateWait.canGate = true;
		gateWait.canWait = true;
		AirportWaypoint viaSelect = Point("ViaSelect", 0f, 0f, 160f, 6f, "VIASELECT");
		viaSelect.canWait = true;
		ViaPoints = new[] { Point("ViaWest", -60f, 0f, 200f, 6f), Point("ViaEast", 60f, 0f, 200f, 6f) };
		gateSelect = Point("GateSelect", 0f, 0f, 240f, 5f, "GATESELECT");
		gateSelect.canWait = true;
		Link(exit, onTaxi);
		Link(onTaxi, gateWait);
		Link(gateWait, viaSelect);
		Link(viaSelect, ViaPoints);
		foreach (AirportWaypoint via in ViaPoints) { via.canWait = true; Link(via, gateSelect); }

		// Taxi-out: from the gates west along z = 300, south to the runway select point, then to
		// the holding point of the active direction, line-up, take-off roll and climb.
		AirportWaypoint west = Point("TaxiWest", -450f, 0f, 300f, 12f);
		AirportWaypoint south = Point("TaxiSouth", -450f, 0f, 60f, 10f, "RWYSELECT");
		west.canWait = true;
		south.canWait = true;
		Link(west, south);
		var holdFor = new AirportWaypoint[2];
		for (int rwy = 0; rwy < 2; rwy++)
		{
			float side = rwy == 0 ? -1f : 1f;   // the runway end the take-off starts from
			AirportWaypoint hold = Point("Hold" + rwy, side * 600f, 0f, 60f, 4f, "WTAKEOFF");
			hold.canWait = true;
			AirportWaypoint lineUp = Point("LineUp" + rwy, side * 600f, 0f, 0f, 3f, "TAKEOFF");
			lineUp.onRunway = true;
			AirportWaypoint roll = Point("TakeoffRoll" + rwy, 0f, 0f, 0f, 60f);
			roll.onRunway = true;
			AirportWaypoint airborne = Point("Airborne" + rwy, -side * 400f, 30f, 0f, 70f, "ONAIR");
			AirportWaypoint departure = Point("Departure" + rwy, -side * 3000f, 500f, 0f, 90f, "END");
			Link(hold, lineUp);
			Link(lineUp, roll);
			// A rejected take-off brakes on along the runway and leaves it for the gates.
			AirportWaypoint rejected = Point("Rejected" + rwy, -side * 300f, 0f, 0f, 10f);
			rejected.onRunway = true;
			AirportWaypoint rejectedExit = Point("RejectedExit" + rwy, -side * 300f, 0f, 60f, 8f, "ONTAXI");
			Link(roll, airborne, rejected);
			Link(rejected, rejectedExit);
			Link(rejectedExit, gateWait);
			Link(airborne, departure);
			TakeoffRoll[rwy] = roll;
			holdFor[rwy] = hold;
		}
		// Runway 1's holding point is reached along the parallel taxiway.
		AirportWaypoint parallel = Point("TaxiParallel", 450f, 0f, 60f, 12f);
		parallel.canWait = true;
		Link(parallel, holdFor[1]);
		Link(south, holdFor[0], parallel);
		taxiOut = west;
		return start;
	}

	// ------------------------------------------------------------------------------------------
	// Gates: the stand (start point, GATE point, pushback to the TAXI point), the pad shown while
	// the gate is for sale, the jet bridge, and the service road the tug comes and goes by.

	void BuildGates(AirportWaypoint gateSelect, AirportWaypoint taxiOut)
	{
		GateList list = Host.Add<GateList>("Gates", root);
		string[] stores = { "gate_1", "gate_3" };
		float[] xs = { -150f, 150f };
		Gates = new GateControl[2];
		var leadIns = new AirportWaypoint[2];
		for (int g = 0; g < 2; g++)
		{
			float x = xs[g];
			GateControl gate = Host.Add<GateControl>("Gate" + (g + 1), list.transform);
			gate.transform.position = new Vector3(x, 0f, 360f);
			gate.gateName = (g + 1).ToString();
			gate.storeName = stores[g];
			gate.gateType = 0;
			gate.haveGate = true;
			gate.rwyOptions = new GateControl.RunwayOptions[0];
			Host.Obj("Pad", gate.transform);
			BuildBridge(gate);

			AirportWaypoint leadIn = Point("Gate" + g + "LeadIn", x, 0f, 280f, 4f);
			AirportWaypoint stand = Point("Gate" + g + "Stand", x, 0f, 320f, 3f);
			AirportWaypoint stop = Point("Gate" + g + "Stop", x, 0f, 360f, 1f, "GATE");
			AirportWaypoint push = Point("Gate" + g + "Pushback", x, 0f, 330f, 2f);
			push.isInverted = true;
			AirportWaypoint taxi = Point("Gate" + g + "Taxi", x, 0f, 300f, 2f, "TAXI");
			taxi.isInverted = true;
			taxi.canWait = true;
			Link(leadIn, stand);
			Link(stand, stop);
			Link(stop, push);
			Link(push, taxi);
			Link(taxi, taxiOut);
			gate.startPoint = stand;
			leadIns[g] = leadIn;

			// The service road: vehicles enter at trackIn, drive the aircraft's own track (its
			// "Tracks" child) and leave by trackOut.
			CarWaypoint roadEnd = Car("Gate" + g + "RoadEnd", gate.transform, x + 60f, 340f, 5f, "END");
			roadEnd.Next = new CarWaypoint[1];
			gate.trackOut = Car("Gate" + g + "TrackOut", gate.transform, x + 30f, 400f, 5f);
			gate.trackOut.Next = new[] { roadEnd };
			gate.trackIn = Car("Gate" + g + "TrackIn", gate.transform, x + 30f, 420f, 5f, "TRACKIN");
			gate.trackIn.Next = new CarWaypoint[1];
			Gates[g] = gate;
		}
		Link(gateSelect, leadIns);
		list.gateList = Gates;
		Airport.gates = list;
	}

	static CarWaypoint Car(string name, Transform parent, float x, float z, float speed, string function = "")
	{
		CarWaypoint p = Host.Add<CarWaypoint>(name, parent);
		p.transform.position = new Vector3(x, 0f, z);
		p.Speed = speed;
		p.pointFunction = function;
		return p;
	}

	/// <summary>A jet bridge west of the stand: its tunnel extends along the bridge's local -Z, here east.</summary>
	static void BuildBridge(GateControl gate)
	{
		GameObject bridge = Host.Obj("Gate", gate.transform);
		bridge.transform.localPosition = new Vector3(-30f, 0f, 5f);
		bridge.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
		GateFinger finger = bridge.AddComponent<GateFinger>();
		finger.anglePoint = Host.Obj("AnglePoint", bridge.transform).transform;
		finger.anglePoint.localPosition = new Vector3(0f, 4f, 0f);
		finger.fixedPoint = Host.Obj("FixedPoint", finger.anglePoint).transform;
		finger.movePoint = Host.Obj("MovePoint", finger.fixedPoint).transform;
		finger.movePoint.localPosition = new Vector3(0f, 0f, -10f);
		finger.headPoint = Host.Obj("HeadPoint", finger.movePoint).transform;
		finger.headPoint.localPosition = new Vector3(1f, 0f, -5f);
		finger.endPoint = Host.Obj("EndPoint", finger.headPoint).transform;
		finger.endPoint.localPosition = new Vector3(0f, 0f, -2f);
		finger.fixedShadow = Host.Obj("FixedShadow", bridge.transform).transform;
		finger.moveShadow = Host.Obj("MoveShadow", bridge.transform).transform;
		finger.headShadow = Host.Obj("HeadShadow", bridge.transform).transform;
	}

	// ------------------------------------------------------------------------------------------
	// The controller's windows, buttons, flight board and radar

	public static MenuLabel Label(string name, Transform parent)
	{
		MenuLabel label = Host.Add<MenuLabel>(name, parent);
		label.textObject = new[] { label.gameObject.AddComponent<Text>() };
		return label;
	}

	/// <summary>A ControlButton with its "Button" child (Button and Image).</summary>
	static ControlButton Key(string name, Transform parent)
	{
		ControlButton key = Host.Add<ControlButton>(name, parent);
		GameObject button = Host.Obj("Button", key.transform);
		button.AddComponent<Button>();
		button.AddComponent<Image>();
		return key;
	}

	static T Window<T>(string name, Transform parent) where T : Component
	{
		T wnd = Host.Window<T>(name);
		wnd.transform.SetParent(parent, false);
		return wnd;
	}

	void BuildWindows()
	{
		Transform ui = Host.Obj("Canvas", root).transform;
		AirportControl apt = Airport;

		PauseButton = Key("PauseButton", ui);
		ClockButton = Key("ClockButton", ui);
		apt.pauseButton = PauseButton;
		apt.timeButton = ClockButton;
		string[] keys = { "View", "Binoculars", "Speed", "Follow", "Tower", "Internal", "Radar", "Rescue" };
		Keys = keys.Select(k => Key(k, ui)).ToArray();
		apt.controlKeysScript = Keys;

		Menu = Host.Add<ControlMenu>("Menu", ui);
		Menu.buttons = Enumerable.Range(0, 7).Select(i => Key("Command" + i, Menu.transform)).ToArray();
		Menu.btnStorm = new GameObject[7];
		apt.menuVars = Menu;

		Voice = VoiceScene.Radio();
		Voice.transform.SetParent(ui, false);
		Voice.buttonTalk.transform.SetParent(ui, false);
		apt.speechControl = Voice.buttonTalk;
		apt.wndVoice = Voice;

		Title = Host.Add<TitleBar>("TitleBar", ui);
		Title.levelText = Host.Add<Text>("Level", Title.transform);
		Title.aircraftText = Host.Add<Text>("Aircraft", Title.transform);
		Title.missedText = Host.Add<Text>("Missed", Title.transform);
		Title.cashText = Host.Add<Text>("Cash", Title.transform);
		Title.levelBar = Host.Add<PercentBar>("LevelBar", Title.transform);
		apt.titleBar = Title;

		BuildBoard(ui);
		BuildRadar(ui);
		BuildTimetable(ui);

		MoreGates = Window<MoreGatesWindow>("MoreGates", ui);
		MoreGates.numberText = Label("Number", MoreGates.transform);
		apt.wndNeeded = MoreGates;

		Message = Window<FadeText>("Message", ui);
		Message.gameObject.AddComponent<Animator>();
		Message.transform.Find("Window").gameObject.AddComponent<Image>();
		apt.wndMessage = Message;

		LevelPass = Host.Add<LevelPass>("LevelPass", ui);
		LevelPass.gameObject.AddComponent<Animator>();
		LevelPass.levelImage = Host.Add<Image>("Shield", LevelPass.transform);
		apt.wndLevel = LevelPass;

		FadeControl fade = Host.Fade();
		apt.fadeControl = fade;
		apt.loadingBar = Host.Loading();

		Purchase = Window<PurchaseWindow>("Purchase", ui);
		Purchase.neededText = Host.Add<Text>("Needed", Purchase.transform);
		apt.wndPurchase = Purchase;

		Pause = Window<PauseWindow>("Pause", ui);
		Pause.fadeControl = fade;
		apt.wndPause = Pause;

		Promo = Window<PromoWindow>("Promo", ui);
		Promo.exitButton = Host.Obj("Exit", Promo.transform);
		Promo.bannerImageData = Host.Obj("Banner", Promo.transform);
		Promo.gateImageData = Host.Obj("GateImage", Promo.transform);
		Promo.bannerImage = Promo.bannerImageData.AddComponent<Image>();
		Promo.bannerText = Host.Add<Text>("Offer", Promo.transform);
		Promo.oldPriceText = Host.Add<Text>("OldPrice", Promo.transform);
		Promo.newPriceText = Host.Add<Text>("NewPrice", Promo.transform);
		apt.wndPromo = Promo;

		TryAgain = Window<TryAgainWindow>("TryAgain", ui);
		TryAgain.fadeControl = fade;
		TryAgain.priceText = Host.Add<Text>("Price", TryAgain.transform);
		apt.wndTry = TryAgain;

		GateBuy = Window<GateBuyWindow>("GateBuy", ui);
		GateBuy.titleText = Host.Add<Text>("Title", GateBuy.transform);
		GateBuy.priceText = Host.Add<Text>("Price", GateBuy.transform);
		apt.gateBuy = GateBuy;

		Bonus = Window<BonusText>("Bonus", ui);
		Bonus.gameObject.AddComponent<Animator>();
		Bonus.transform.Find("Window").gameObject.AddComponent<Image>();
		apt.wndBonus = Bonus;

		BuildRescue(ui);
	}

	/// <summary>
	/// The fire service: one truck per call, which leaves the station south of the runway, holds
	/// short of it until the stricken aircraft has stopped, then drives to where that landing
	/// direction's emergency stop is. Also the false-alarm notice and the rescue overlay.
	/// </summary>
	void BuildRescue(Transform ui)
	{
		Fire = Host.Add<FireControl>("FireControl", root);
		var stations = new CarWaypoint[2];
		FireHold = new CarWaypoint[2];
		FireScene = new CarWaypoint[2];
		for (int rwy = 0; rwy < 2; rwy++)
		{
			float side = rwy == 0 ? -1f : 1f;
			stations[rwy] = Car("FireStation" + rwy, Fire.transform, 0f, -200f, 20f);
			FireHold[rwy] = Car("FireHold" + rwy, Fire.transform, side * 250f, -60f, 8f, "WAITCOLLAPSE");
			FireScene[rwy] = Car("FireScene" + rwy, Fire.transform, side * 250f, -20f, 5f);
			stations[rwy].Next = new[] { FireHold[rwy] };
			FireHold[rwy].Next = new[] { FireScene[rwy] };
			FireScene[rwy].Next = new CarWaypoint[1];
		}
		Fire.carData = new[] { new EmergencyCar { carObject = "FireTruck", startWaypoint = stations } };
		GameObject truck = new GameObject("FireTruck");
		truck.AddComponent<CarControl>();
		Resources.Register("Aircraft/Staff/FireTruck", truck);
		Airport.fireControl = Fire;

		FalseCall = Host.Obj("FalseCall", ui);
		Airport.falseText = Label("Countdown", FalseCall.transform);
		FalseCall.SetActive(false);
		Airport.wndFalseCall = FalseCall;
		Airport.failSnd = Host.Add<AudioSource>("FailSound", ui);
		RescueBlink = Host.Obj("RescueBlink", ui);
		RescueBlink.SetActive(false);
		Airport.blinkCollapse = RescueBlink;
	}

	/// <summary>The flight board with its row and title templates (inactive, as prefabs in the scene).</summary>
	void BuildBoard(Transform ui)
	{
		Board = Host.Add<FlightBoard>("FlightBoard", ui);
		Board.gameObject.AddComponent<ScrollRect>();
		Board.dataPos = Host.Obj("Content", Board.transform).transform;

		GameObject row = Host.Obj("Row", Board.transform);
		row.AddComponent<FlightBoardItem>();
		Host.Add<Text>("Flight", row.transform);
		Host.Add<Text>("Model", row.transform);
		Host.Add<Image>("Airline", row.transform);
		Transform status = Host.Obj("FlightStatus", row.transform).transform;
		Host.Add<Text>("Text", status);
		Host.Obj("GreenBkg", status);
		Host.Obj("YellowBkg", status);
		Transform flag = Host.Obj("FlightFlag", row.transform).transform;
		Host.Obj("WhiteBkg", flag);
		Host.Obj("YellowBkg", flag);
		Host.Obj("RedBkg", flag);
		Host.Add<Text>("Text", flag);
		Host.Obj("Lamps", row.transform);
		Host.Obj("Select", row.transform);
		Host.Obj("levelbar_min", Host.Obj("Timer", row.transform).transform);
		row.SetActive(false);
		Board.dataField = row;

		FlightBoardTitle title = Host.Add<FlightBoardTitle>("Title", Board.transform);
		title.titleText = title.gameObject.AddComponent<Text>();
		title.gameObject.SetActive(false);
		Board.dataTitle = title.gameObject;
		Airport.listVars = Board;
	}

	/// <summary>
	/// The radar: the map window (a pinchable scroll view), templates for aircraft plots, gate
	/// buttons and route buttons, the gate picker's two taxi-in routes and one runway track per
	/// landing direction.
	/// </summary>
	void BuildRadar(Transform ui)
	{
		Radar = Window<RadarControlWindow>("Radar", ui);
		GameObject window = Radar.transform.Find("Window").gameObject;
		window.AddComponent<PinchableScrollRect>();
		Radar.contentRect = (RectTransform)Host.Obj("Content", window.transform).transform;
		Radar.mapRect = (RectTransform)Host.Obj("Map", Radar.contentRect).transform;
		Radar.radarSize = new Vector2(2000f, 1200f);
		Radar.mapLocation = Radar.mapRect.gameObject.AddComponent<Image>();
		Radar.trackLocation = Host.Add<Image>("Track", Radar.contentRect);
		Radar.runwayLocation = Host.Add<Image>("Runway", Radar.contentRect);
		Radar.transparentSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
		Radar.aircraftFolder = Host.Obj("Aircraft", Radar.contentRect);
		Radar.gatesFolder = Host.Obj("Gates", Radar.contentRect);
		Radar.runwaysFolder = Host.Obj("Runways", Radar.contentRect);
		Radar.titleObject = Host.Obj("Title", window.transform);
		Radar.titleText = Radar.titleObject.AddComponent<Text>();
		Radar.runwayMaps = new[] { string.Empty, string.Empty };
		Radar.airportTitles = new RadarControlWindow.AirportTitles[0];

		RadarPlot plot = Host.Add<RadarPlot>("Plot", Radar.transform);
		plot.plotRect = (RectTransform)plot.transform;
		plot.plotText = Label("Flight", plot.transform);
		plot.plotObject = Host.Obj("Icon", plot.transform).transform;
		plot.plotColors = new[] { Color.white, Color.green, Color.yellow, Color.red };
		plot.plotShapes = Enumerable.Range(0, 8).Select(i => Host.Obj("Shape" + i, plot.transform)).ToArray();
		plot.gameObject.SetActive(false);
		Radar.aircraftObject = plot.gameObject;

		RadarGate gate = Host.Add<RadarGate>("Gate", Radar.transform);
		gate.stateIcons = new[] { Host.Obj("No", gate.transform), Host.Obj("Ok", gate.transform), Host.Obj("ForSale", gate.transform) };
		gate.gateTitle = Label("Name", gate.transform);
		gate.gameObject.SetActive(false);
		Radar.gateObject = gate.gameObject;

		RadarButton button = Host.Add<RadarButton>("Button", Radar.transform);
		button.buttonTitle = new[] { Label("Line1", button.transform) };
		button.gameObject.SetActive(false);
		Radar.button1Object = button.gameObject;

		// The gate picker's taxi-in routes: the VIASELECT branch each one takes.
		Radar.gateTracks = new[]
		{
			new RadarControlWindow.RadarTracks { buttonLine1 = "W", trackValue1 = 0 },
			new RadarControlWindow.RadarTracks { buttonLine1 = "E", trackValue1 = 1 },
		};
		// One runway, one track per landing direction, reached by taxiway A.
		Radar.runways = new RadarControlWindow.AirportRWY[2];
		for (int rwy = 0; rwy < 2; rwy++)
		{
			Radar.runways[rwy] = new RadarControlWindow.AirportRWY
			{
				RWYData = new[] { new RadarControlWindow.RadarTracks { trackID = "A", trackValue1 = 0, trackValue2 = 0, buttonLine1 = "A" } },
			};
		}
		Airport.wndRadarControl = Radar;
	}

	void BuildTimetable(Transform ui)
	{
		Timetable = Window<TimeWindow>("Timetable", ui);
		Timetable.arrivalRows = Enumerable.Range(0, 9).Select(i => Row(Timetable.transform, "Arrival" + i)).ToArray();
		Timetable.departureRows = Enumerable.Range(0, 9).Select(i => Row(Timetable.transform, "Departure" + i)).ToArray();
		Airport.wndTime = Timetable;
	}

	static TimeWindow.TimeRow Row(Transform parent, string name)
	{
		Transform row = Host.Obj(name, parent).transform;
		return new TimeWindow.TimeRow
		{
			icon = Host.Add<Image>("Icon", row),
			model = Host.Add<Text>("Model", row),
			flight = Host.Add<Text>("Flight", row),
			time = Host.Add<Text>("Time", row),
			airport = Host.Add<Text>("Airport", row),
			gate = Host.Add<Text>("Gate", row),
			status = Host.Add<Text>("Status", row),
		};
	}

	// ------------------------------------------------------------------------------------------
	// Prefabs the game loads

	void BuildPrefabs()
	{
		// The livery list of the airport's aircraft set: "Liveries" (SceneData) holds one model
		// with its liveries, "_0" being the free default.
		LevelData data = MainVars.AirportData[MainVars.CurrentAirport];
		GameObject list = new GameObject("LiveryList");
		Transform liveries = Host.Obj("Liveries", list.transform).transform;
		liveries.gameObject.AddComponent<SceneData>();
		ModelListData model = Host.Add<ModelListData>("B737", liveries);
		model.singleModel = "B737";
		model.landingType = 0;
		model.incomeLand = 100f;
		model.meshPath = "Aircraft/Meshes/";
		string[][] defs = { new[] { "b737_0", "AAL" }, new[] { "b737_1", "DAL" }, new[] { "b737_2", "UAL" } };
		foreach (string[] def in defs)
		{
			AircraftLiveries livery = Host.Add<AircraftLiveries>(def[0], model.transform);
			livery.productID = def[0];
			livery.ICAO = def[1];
			livery.objectPrefix = "B737";
			livery.Textures = new AircraftLiveries.Livery[0];
		}
		string kind = data.aircraftType == 0 ? "Normal" : "Detailed";
		Resources.Register("Aircraft/AircraftList/" + kind + "/" + data.aircraftList, list);

		AircraftPrefab = BuildAircraft();
		Resources.Register(model.meshPath + "B737", AircraftPrefab);

		// The tug: its joint hooks onto the aircraft's tractor joint.
		GameObject tug = new GameObject("StaffCar");
		tug.AddComponent<CarControl>();
		Host.Obj("TractorJoint1", tug.transform).transform.localPosition = new Vector3(0f, 0.5f, 2f);
		Resources.Register("Aircraft/Staff/Tug", tug);

		// The marshaller who walks out to guide the aircraft in.
		GameObject finger = new GameObject("Finger");
		Host.Obj("Object", finger.transform).AddComponent<Animator>();
		Resources.Register("Characters/Finger", finger);
	}

	/// <summary>
	/// Gives the aircraft model the service vehicles that the density settings gate, in
	/// AircraftControl's staff slots under "Tracks": catering truck, two baggage trains, cargo
	/// truck, supervisor and two vans. Each drives in by the gate's road to a stop (WAIT) beside
	/// the aircraft and out again (TRACKOUT); each vehicle's prefab is named after its slot.
	/// </summary>
	public void AddServiceVehicles()
	{
		Transform tracks = AircraftPrefab.transform.Find("Tracks");
		CarWaypoint approach = Car("ServiceApproach", tracks, 25f, 40f, 4f);
		CarWaypoint stop = Car("ServiceStop", tracks, 20f, 25f, 2f, "WAIT");
		CarWaypoint leave = Car("ServiceLeave", tracks, 25f, 30f, 4f, "TRACKOUT");
		approach.Next = new[] { stop };
		stop.Next = new[] { leave };
		leave.Next = new CarWaypoint[1];
		foreach (string slot in new[] { "CateringTruck", "Baggage1", "Baggage2", "CargoTruck", "Supervisor", "Van1", "Van2" })
		{
			AircraftStaff staff = Host.Add<AircraftStaff>(slot, tracks);
			staff.mainPath = "Aircraft/Staff/" + slot;
			staff.randomPath = new string[0];
			staff.baggagePath = "Aircraft/Staff/Wagon";
			staff.startWaypoint = new[] { approach };
			GameObject car = new GameObject(slot);
			car.AddComponent<CarControl>();
			Host.Obj("TractorJoint1", car.transform);
			Resources.Register(staff.mainPath, car);
		}
		GameObject wagon = new GameObject("Wagon");
		wagon.AddComponent<CarControl>();
		Host.Obj("TractorJoint1", wagon.transform).transform.localPosition = new Vector3(0f, 0f, 1f);
		Host.Obj("TractorJoint2", wagon.transform).transform.localPosition = new Vector3(0f, 0f, -1f);
		Resources.Register("Aircraft/Staff/Wagon", wagon);
	}

	/// <summary>
	/// The aircraft model, nose along +z: the landing and taxi light illuminations, the stop
	/// sensors, the main door, the tractor joint, the engine and the tug with its track under "Tracks".
	/// </summary>
	static GameObject BuildAircraft()
	{
		GameObject acf = new GameObject("B737");
		AircraftControl control = acf.AddComponent<AircraftControl>();
		control.AircraftName = "B737-800";
		control.canLand = false;
		BoxCollider body = acf.AddComponent<BoxCollider>();
		body.size = new Vector3(36f, 12f, 40f);
		// Held by the routes until a crash lets it fall.
		Rigidbody rigid = acf.AddComponent<Rigidbody>();
		rigid.useGravity = false;
		rigid.freezeRotation = true;

		Transform lights = Host.Obj("Lights", acf.transform).transform;
		Host.Obj("Illumination", Host.Obj("Landing Lights", lights).transform);
		Host.Obj("Illumination", Host.Obj("Taxi Lights", lights).transform);

		Transform sensors = Host.Obj("StopSensors", acf.transform).transform;
		string[] names = { "SensorFront", "SensorRear", "SensorLeft", "SensorRight", "SensorFrontRight", "SensorRearRight", "SensorFrontLeft", "SensorRearLeft" };
		Vector3[] at = { new Vector3(0, 0, 20), new Vector3(0, 0, -20), new Vector3(-17, 0, 0), new Vector3(17, 0, 0), new Vector3(17, 0, 15), new Vector3(17, 0, -15), new Vector3(-17, 0, 15), new Vector3(-17, 0, -15) };
		for (int i = 0; i < names.Length; i++) Host.Obj(names[i], sensors).transform.localPosition = at[i];

		Host.Obj("MainDoor", Host.Obj("DoorPoints", acf.transform).transform).transform.localPosition = new Vector3(-2f, 3f, 12f);
		BuildEmergencyParts(control);
		Host.Obj("TractorJoint1", acf.transform).transform.localPosition = new Vector3(0f, 0.5f, 18f);
		// The interior views: the cockpit panel and a cabin window.
		Transform cabin = Host.Obj("Cabin", acf.transform).transform;
		Host.Obj("PanelPoint", cabin).transform.localPosition = new Vector3(0f, 4f, 17f);
		Host.Obj("WindowLeftPoint", cabin).transform.localPosition = new Vector3(-2f, 3.5f, 0f);

		// The tug drives in to the nose (TUG) and, let go after pushback, out by the gate's road.
		Transform tracks = Host.Obj("Tracks", acf.transform).transform;
		AircraftStaff tug = Host.Add<AircraftStaff>("Tug", tracks);
		tug.mainPath = "Aircraft/Staff/Tug";
		tug.randomPath = new string[0];
		CarWaypoint approach = Car("TugApproach", tracks, 0f, 40f, 4f);
		CarWaypoint hook = Car("TugHook", tracks, 0f, 21f, 2f, "TUG");
		CarWaypoint leave = Car("TugLeave", tracks, 20f, 30f, 4f, "TRACKOUT");
		approach.Next = new[] { hook };
		hook.Next = new[] { leave };
		leave.Next = new CarWaypoint[1];
		tug.startWaypoint = new[] { approach };
		return acf;
	}

	/// <summary>
	/// What an aircraft carries for emergencies and aborts: an engine (with its smoke, fire and the
	/// sound of it blowing), the nose sparks of a gear collapse, and the door control with one
	/// evacuation slide by the main door. Registers the slide and the two evacuee prefabs.
	/// </summary>
	static void BuildEmergencyParts(AircraftControl control)
	{
		Transform acf = control.transform;
		EngineControl engines = Host.Add<EngineControl>("EngineControl", acf);
		EngineData engine = Host.Add<EngineData>("Engine1", engines.transform);
		engine.lowTexture = Host.Obj("Low", engine.transform);
		engine.hiTexture = Host.Obj("High", engine.transform);
		Transform smoke = Host.Obj("Smoke", engine.transform).transform;
		Host.Add<ParticleSystem>("EngineSmoke", smoke);
		Host.Add<ParticleSystem>("EngineFire", smoke);
		engine.blowAudio = engine.gameObject.AddComponent<AudioSource>();
		engine.blowAudio.loop = true;
		engines.engines = new[] { engine };
		control.engines = engines;

		Transform sparks = Host.Obj("Sparks", acf).transform;
		Host.Add<ParticleSystem>("Nose", Host.Obj("Sparks", sparks).transform);
		Host.Add<ParticleSystem>("Nose", Host.Obj("Smoke", sparks).transform);

		Transform doors = Host.Add<DoorControl>("DoorControl", acf).transform;
		SliderType slide = Host.Add<SliderType>("SlideL1", Host.Obj("Sliders", doors).transform);
		slide.transform.localPosition = new Vector3(-2f, 3f, 12f);

		// The slide swings down from the door (Part1 turns about z) until its end is on the ground.
		GameObject slider = new GameObject("Slider1");
		slider.AddComponent<Animator>();
		Transform part3 = Host.Obj("Part3", Host.Obj("Part2", Host.Obj("Part1", slider.transform).transform).transform).transform;
		Host.Obj("EndPoint", part3).transform.localPosition = new Vector3(-4f, 0f, 0f);
		Host.Obj("Shadow", slider.transform);
		Resources.Register("Aircraft/Sliders/Slider1", slider);

		foreach (string name in new[] { "EvacuateMale", "EvacuateFemale" })
		{
			GameObject pax = new GameObject(name);
			pax.AddComponent<EvacuateControl>();
			Host.Add<Renderer>("H_DDS_CrowdRes", Host.Obj("Object", pax.transform).transform).materials = new[] { new Material() };
			Resources.Register("Characters/" + name, pax);
		}
	}
}
