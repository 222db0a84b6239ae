using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CameraTests : GameTest
{
	static readonly Vector3 TowerView = new Vector3(0f, 40f, 500f), ApronView = new Vector3(-100f, 10f, 300f), TerminalView = new Vector3(-200f, 8f, 420f);

	static Transform Cam { get { return Camera.main.transform; } }
	static Transform LookTarget { get { return Camera.main.GetComponent<SmoothLookAt>().target; } }

	/// <summary>The session after its warm-up; the camera looks from the tower at the aircraft parked at the open gate.</summary>
	static AirportScene Session(out AircraftControl parked)
	{
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);
		parked = scene.Aircraft().Single(a => a.listShow);
		return scene;
	}

	/// <summary>Where a world point shows on the screen, in pixels from the bottom left.</summary>
	static Vector2 ScreenPoint(Vector3 world)
	{
		Vector3 local = Quaternion.Inverse(Cam.rotation) * (world - Cam.position);
		float tanHalf = (float)Math.Tan(Camera.main.fieldOfView * Math.PI / 360.0);
		float aspect = (float)Screen.width / Screen.height;
		return new Vector2((local.x / local.z / (tanHalf * aspect) + 1f) * Screen.width / 2f, (local.y / local.z / tanHalf + 1f) * Screen.height / 2f);
	}

	/// <summary>A press at from, a move by (dx, dy) pixels, and the release, a frame each.</summary>
	static void Drag(Vector2 from, float dx, float dy)
	{
		Engine.SetPointer(from, true);
		Host.Frame();
		Engine.SetPointer(from + new Vector2(dx, dy), true);
		Host.Frame();
		Engine.SetPointer(from + new Vector2(dx, dy), false);
		Host.Frame();
	}

	static void AssertAngles(float pitch, float yaw)
	{
		Assert.Equal(Mathf.Repeat(pitch, 360f), Cam.localEulerAngles.x, 2);
		Assert.Equal(Mathf.Repeat(yaw, 360f), Cam.localEulerAngles.y, 2);
	}

	[Fact]
	public void ViewCyclesTheFixedCamerasSkippingTerminalsWithoutStaticAndDronesWithoutASelection()
	{
		Start();
		AirportScene scene = Session(out AircraftControl parked);
		ControlButton view = scene.Keys[0];
		Assert.Equal(TowerView, Cam.position);
		Assert.Same(parked.transform, LookTarget);

		// With an aircraft selected every camera takes its turn, still looking at it; the drone
		// camera is shut outside test builds, so the view stays where it was.
		view.ButtonClick();
		Assert.Equal(ApronView, Cam.position);
		Assert.Same(parked.transform, LookTarget);
		view.ButtonClick();
		Assert.Equal(TerminalView, Cam.position);
		view.ButtonClick();
		Assert.False(scene.Airport.camObjects.camData[3].camPathControl.gameObject.activeSelf);
		Assert.Equal(TerminalView, Cam.position);
		Assert.Same(parked.transform, LookTarget);
		view.ButtonClick();
		Assert.Equal(TowerView, Cam.position);

		// Without static scenery the terminal view is skipped.
		MainVars.densityStatic = false;
		view.ButtonClick();
		Assert.Equal(ApronView, Cam.position);
		view.ButtonClick();
		Assert.Equal(ApronView, Cam.position);
		view.ButtonClick();
		Assert.Equal(TowerView, Cam.position);

		// The tower button goes back to the tower from any view.
		view.ButtonClick();
		scene.Keys[4].ButtonClick();
		Assert.Equal(TowerView, Cam.position);
		Assert.Same(parked.transform, LookTarget);

		// Once the selected aircraft is gone (an arrival sent round, which leaves), nothing is
		// selected and the drone camera is skipped.
		MainVars.densityStatic = true;
		AircraftControl arrival = scene.NextArrival();
		scene.Select(arrival);
		Assert.Same(arrival.transform, LookTarget);
		AirportScene.RunTo(arrival, 15, 300f);
		Assert.True(AirportScene.RunUntil(() => LookTarget == null, 2f));
		view.ButtonClick();
		Assert.Equal(ApronView, Cam.position);
		view.ButtonClick();
		Assert.Equal(TerminalView, Cam.position);
		view.ButtonClick();
		Assert.Equal(TowerView, Cam.position);
		Assert.Null(LookTarget);
	}

	[Fact]
	public void FollowRidesBehindTheAircraftAndInternalCyclesItsCockpitAndWindowViews()
	{
		Start();
		AirportScene scene = Session(out AircraftControl parked);
		WindowView inside = scene.Airport.camInterior;
		GameObject panel = inside.panelList[0], frame = inside.windowList[0];
		Transform cabin = parked.transform.Find("Cabin");

		scene.Keys[3].ButtonClick();
		Assert.Equal(parked.flightCode, scene.Airport.camLabel.textObject[0].text);
		Assert.Same(parked.transform, Camera.main.GetComponent<SmoothFollow>().target);
		Assert.Null(LookTarget);
		Host.Run(1f);
		// SmoothFollow keeps 1.2 times its distance (the model's 7) behind the aircraft.
		Vector3 behind = parked.transform.position - Cam.position;
		Assert.Equal(8.4f, new Vector2(behind.x, behind.z).magnitude, 3);
		Assert.True(scene.Keys[5].buttonEnabled);

		// The interior view starts on the cockpit panel, then goes round the cabin's views.
		scene.Keys[5].ButtonClick();
		Assert.Equal(cabin.Find("PanelPoint").position, Cam.position);
		Assert.Null(Camera.main.GetComponent<SmoothFollow>().target);
		Assert.True(panel.activeSelf);
		Assert.False(frame.activeSelf);
		Host.Frame();
		Assert.Equal(cabin.Find("PanelPoint").position, Cam.position);
		Assert.True(scene.Keys[5].buttonEnabled);
		scene.Keys[5].ButtonClick();
		Assert.Equal(cabin.Find("WindowLeftPoint").position, Cam.position);
		Assert.Equal(cabin.Find("WindowLeftPoint").rotation, Cam.rotation);
		Assert.False(panel.activeSelf);
		Assert.True(frame.activeSelf);
		scene.Keys[5].ButtonClick();
		Assert.Equal(cabin.Find("PanelPoint").position, Cam.position);

		// Back to the tower, the cockpit is put away.
		scene.Keys[4].ButtonClick();
		Host.Frame();
		Assert.Equal(TowerView, Cam.position);
		Assert.Same(parked.transform, LookTarget);
		Assert.False(panel.activeSelf);
		Assert.False(frame.activeSelf);
	}

	[Fact]
	public void DraggingTurnsTheViewTheBinocularsZoomAndTappingAnAircraftSelectsIt()
	{
		Start();
		AirportScene scene = Session(out AircraftControl parked);
		Host.Run(3f);
		Vector2 sky = new Vector2(100f, 700f);
		try
		{
			// Binoculars: the mask and a 10° field of view; a drag across the whole touch area
			// (960 x 612 pixels) turns the view 15° instead of 80°, and lets the aircraft go.
			scene.Keys[1].ButtonClick();
			Host.Frame();
			Assert.True(scene.Airport.binocularMask.activeSelf);
			Assert.Equal(10f, Camera.main.fieldOfView);
			Assert.True(scene.Keys[1].buttonSelected);
			Vector3 start = Cam.localEulerAngles;
			Drag(sky, 96f, -38.25f);
			AssertAngles(start.x - 0.9375f, start.y - 1.5f);
			Assert.Null(LookTarget);
			scene.Keys[1].ButtonClick();
			Host.Frame();
			Assert.False(scene.Airport.binocularMask.activeSelf);
			Assert.Equal(50f, Camera.main.fieldOfView);

			// Dragging right and down turns the view left and up; reversed, the other way.
			start = Cam.localEulerAngles;
			Drag(sky, 96f, -38.25f);
			AssertAngles(start.x - 5f, start.y - 8f);
			MainVars.reverseCommand = true;
			Drag(sky, 96f, -38.25f);
			AssertAngles(start.x, start.y);

			// A press on the aircraft through a window of the interface does nothing.
			EventSystem.uiAreas.Add(new Rect(0f, 0f, Screen.width, Screen.height));
			Drag(ScreenPoint(parked.transform.position), 96f, 0f);
			AssertAngles(start.x, start.y);
			Assert.Null(LookTarget);
			EventSystem.uiAreas.Clear();

			// Tapped, the aircraft is selected: the tower camera looks at it, and with controlZoom
			// the binoculars are put down.
			MainVars.controlZoom = true;
			scene.Keys[1].ButtonClick();
			Host.Frame();
			Drag(ScreenPoint(parked.transform.position), 0f, 0f);
			Assert.Same(parked.transform, LookTarget);
			Assert.Equal(TowerView, Cam.position);
			Assert.False(scene.Airport.binocularMask.activeSelf);
			Assert.Equal(50f, Camera.main.fieldOfView);
		}
		finally
		{
			EventSystem.uiAreas.Clear();
			Engine.SetPointer(Vector2.zero, false);
			Host.Frame();
		}
	}

	[Fact]
	public void SpeedQuadruplesTimeAndACallBringsItBackWhenSet()
	{
		Start();
		MainVars.control3xCalls = true;
		AirportScene scene = Session(out AircraftControl parked);
		ControlButton speed = scene.Keys[2];

		speed.ButtonClick();
		Assert.Equal(4f, Time.timeScale);
		speed.ButtonClick();
		Assert.Equal(1f, Time.timeScale);
		speed.ButtonClick();
		Host.Frame();
		Assert.True(speed.buttonSelected);

		// The pilot's pushback request slows the game down, and speed-up is refused while he talks.
		Assert.True(AirportScene.RunUntil(() => scene.Voice.isTalking, 120f));
		Assert.Equal(1f, Time.timeScale);
		speed.ButtonClick();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(AirportScene.RunUntil(() => !scene.Voice.isTalking, 12f));
		speed.ButtonClick();
		Assert.Equal(4f, Time.timeScale);

		// The binoculars set normal speed.
		scene.Keys[1].ButtonClick();
		Assert.Equal(1f, Time.timeScale);

		// Without control3xCalls a call changes nothing: the pushback clearance is read back at
		// speed 4, and the game may be sped up while it plays.
		MainVars.control3xCalls = false;
		speed.ButtonClick();
		scene.Command(parked, 2);
		Host.Frame();
		Assert.True(scene.Voice.isTalking);
		Assert.Equal(4f, Time.timeScale);
		speed.ButtonClick();
		speed.ButtonClick();
		Assert.Equal(4f, Time.timeScale);
	}

	[Fact]
	public void EachViewHasItsAmbienceAndTheTerminalCallsAreHeardInTheTerminal()
	{
		Start();
		MainVars.AirportData[MainVars.CurrentAirport].dayTime = 18.4f;
		AirportScene scene = Session(out AircraftControl parked);
		DayControl day = scene.Day;
		AudioSource terminal = scene.Airport.terminalSnd, call = scene.Airport.terminalCall;

		// The tower cab, full of people with passengers on.
		Assert.True(day.towerFull.isPlaying);
		Assert.InRange(day.towerFull.time, 10f, 50f);
		Assert.False(day.dayAmbient.isPlaying);
		Assert.Equal(0f, call.volume);
		Assert.True(MainVars.isLoud);

		// Outside, the day's ambience.
		scene.Keys[0].ButtonClick();
		Assert.True(day.dayAmbient.isPlaying);
		Assert.False(day.towerFull.isPlaying);
		Assert.False(MainVars.isLoud);

		// The terminal, with its calls.
		scene.Keys[0].ButtonClick();
		Assert.True(terminal.isPlaying);
		Assert.Equal(1f, call.volume);
		Assert.False(day.dayAmbient.isPlaying);
		Assert.True(MainVars.isLoud);

		// Following the aircraft is outside; inside it, all is quiet.
		scene.Keys[3].ButtonClick();
		Assert.True(day.dayAmbient.isPlaying);
		Assert.False(terminal.isPlaying);
		Assert.Equal(0f, call.volume);
		Assert.False(MainVars.isLoud);
		scene.Keys[5].ButtonClick();
		Assert.False(day.dayAmbient.isPlaying);
		Assert.False(day.towerFull.isPlaying);
		Assert.True(MainVars.isLoud);

		// An empty tower without passengers.
		MainVars.densityPAX = false;
		scene.Keys[4].ButtonClick();
		Assert.True(day.towerEmpty.isPlaying);
		Assert.False(day.towerFull.isPlaying);

		// A terminal call within the first 40 s; once its clip has ended, the next 50-200 s later.
		Assert.True(AirportScene.RunUntil(() => call.played.Count == 1, 40f, 0.5f));
		Assert.True(AirportScene.RunUntil(() => !call.isPlaying, 6.5f, 0.5f));
		Assert.True(AirportScene.RunUntil(() => call.played.Count == 2, 200f, 0.5f));
		// After 18:30 outside is the night's ambience.
		Assert.True(AirportScene.RunUntil(() => scene.Sky.Cycle.Hour > 18.5f, 120f, 0.5f));
		scene.Keys[0].ButtonClick();
		Assert.True(day.nightAmbient.isPlaying);
		Assert.False(day.dayAmbient.isPlaying);
		Assert.False(day.towerEmpty.isPlaying);
	}
}
