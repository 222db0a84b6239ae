/*
 * Runs one airport control session in Unity. Start wires the UI buttons, windows and board
 * callbacks to handlers in this class. The first working Update then loads the liveries, builds a
 * full-day timetable and spawns the aircraft already parked at gates. After that, each frame walks
 * the live aircraft list to push radar positions, board timers and alerts, reacts to aircraft
 * status changes (voice messages, scoring, crash handling) and spawns the next due arrival. Player
 * commands come from touch drags and raycasts in ControlCheck, menu buttons in MenuClick, radar
 * callbacks and recognised speech in SpeechCheck, and all of them act on the aircraft at
 * flightIndex. acfData, showList and timeTable are linked by index, so any removal from acfData
 * must be matched on the radar, in flightIndex and by rebuilding showList.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;

public class AirportControl : MonoBehaviour {

	/// <summary>
	/// Pairs an index into Liveries.aircraftData with an index into that aircraft's liveries list.
	/// Timetable rows refer to one of these pairs through their ListItem value, which is a position
	/// in liveryList.
	/// </summary>
	public class LiveryList {
		public int aircraft;
		public int livery;
		
		public LiveryList(int acf, int lvr) {
			aircraft = acf;
			livery = lvr;
		}
	}
	
	/// <summary>
	/// One row of the level-to-gates table read by CheckGates. Rows must be in ascending Level
	/// order, because CheckGates stops at the first row whose Level is above the current level.
	/// </summary>
	[Serializable]
	public class GateTable {
		public int Level;
		public int Gates;
	}

	public WindowView camInterior;
	public GameObject binocularMask;
	public TitleBar titleBar;
	public FlightBoard listVars;
	public MenuLabel camLabel;
	public ControlButton pauseButton;
	public TalkButton speechControl;

	public GameObject blinkCollapse;
	public ControlButton[] controlKeysScript;
	public ControlMenu menuVars;

	public ControlButton timeButton;

	public GameObject wndFalseCall;
	public MenuLabel falseText;

	public VoiceControl wndVoice;
	public MoreGatesWindow wndNeeded;
	public FadeText wndMessage;
	public BonusText wndBonus;
	public LevelPass wndLevel;
	public PurchaseWindow wndPurchase;

	public RadarControlWindow wndRadarControl;

	public TimeWindow wndTime;
	public PauseWindow wndPause;
	public PromoWindow wndPromo;
	public TryAgainWindow wndTry;
	public GateBuyWindow gateBuy;
	public FadeControl fadeControl;
	public LoadingBar loadingBar;

	public FireControl fireControl;
	public RoadControl roadControl;
	public TrainControl trainControl;
	public GateList gates;
	public AirportWaypoint[] StartPoint;

	public DayControl weather;
	public RainVars rainVars;
	public Animator rainAnimator;

	public MapPositionCalc towerMonitor1;
	public Monitor2Engine towerMonitor2;
	public Monitor3Engine towerMonitor3;

	public Sounds2D sounds2D;

	public AudioSource failSnd;
	public AudioSource cashSnd;
	public AudioSource dangerSnd;
	public AudioSource crashSnd;
	public AudioSource terminalSnd;
	public AudioSource terminalCall;

	/// <summary>
	/// Passed unchanged into every TimetableField built by CreateTimetable.
	/// </summary>
	public float arrivalTime = 500f;
	/// <summary>
	/// Lower bound for the stay-time spacing between scheduled flights in CreateTimetable; staytime
	/// shrinks toward it and is clamped there.
	/// </summary>
	public float maxAircraftTime = 85f;
	/// <summary>
	/// Caps the live aircraft count: Update only spawns while acfData.Count is below it. It also
	/// caps how many gate-seeded rows the first CreateTimetable pass creates.
	/// </summary>
	public int maxAircraftCount = 32;
	/// <summary>
	/// Enables emergency selection in CalcStart and the MainVars.collapseTime countdown in Update.
	/// </summary>
	public bool canCollapse;
	public bool snowAirport;
	/// <summary>
	/// When set, the departure-end check in Update (status 14) skips its runway-occupancy search
	/// and always scores the flight.
	/// </summary>
	public bool noDanger;

	public AchievementData[] achievementData;
	public string[] rwyList;

	public PaxControl[] walkPax;

	public GateTable[] gateTable;

	public AirportCameras camObjects;

	public GameObject ALS0;
	public GameObject ALS1;

	/// <summary>
	/// When false, Update forces every aircraft's windFactor to 0. When true, aircraft get
	/// turbFactor during rain and windFactor otherwise.
	/// </summary>
	public bool haveTurbulence = false;
	public float turbulenceSpeedFactor=4f;

	private InputData inputData = new InputData(true, true);

	/// <summary>
	/// Live aircraft. The list position is the aircraft's identity throughout: flightIndex,
	/// showList entries and radar slots all use it, so each RemoveAt is paired with
	/// wndRadarControl.RemoveAircraft and a flightIndex adjustment.
	/// </summary>
	private List<AircraftControl> acfData = new List<AircraftControl>();
	/// <summary>
	/// Filled by CreateTimetable with the owned, selected liveries plus any backfilled ones;
	/// timetable ListItem values index into it.
	/// </summary>
	private List<LiveryList> liveryList = new List<LiveryList>();
	/// <summary>
	/// One row per scheduled flight. Aircraft keep their row position in timeTableIndex, and Status
	/// values on the rows drive which boards show them and whether FindNextFlight can pick them.
	/// </summary>
	private List<TimetableField> timeTable = new List<TimetableField>();
	/// <summary>
	/// Board rows in display order, each holding an index into acfData; rebuilt by CalcList and
	/// searched by GetIndex.
	/// </summary>
	private List<int> showList = new List<int>();

	private float windSpeed;
	private float windHeading;
	private float windDir;
	private float windTime;

	/// <summary>
	/// A value of -1 means no drag is in progress. ControlCheck sets it to 0 when a press inside
	/// the touch area hits neither a gate pad nor an aircraft, and later frames then rotate the
	/// camera.
	/// </summary>
	private float touchFinger = -1f;
	private float touchX;
	private float touchY;

	/// <summary>
	/// Touch rectangle in top-down screen coordinates: from the top-left corner, 75% of the screen
	/// width and 85% of its height. Presses outside it are ignored, and drag sensitivity is scaled
	/// by its width and height.
	/// </summary>
	private float tchX;
	private float tchY;
	private float tchW;
	private float tchH;

	/// <summary>
	/// Gate pad index hit by the last press, or -1. On release ControlCheck opens the gate-buy
	/// window for it.
	/// </summary>
	private int padSelected = -1;

	private float minTime = 1f;

	/// <summary>
	/// Multiplier on each aircraft's landing income, set by ReadAircraftSelected and clamped to the
	/// range 1 to 5.
	/// </summary>
	private float incomeFactor = 1f;

	private bool isInit;

	private SmoothLookAt camLook;
	private SmoothFollow camFollow;

	/// <summary>
	/// Either 0 or 1, picked once at init. Runway labels are read as rwyList[runway + track * 2],
	/// so with runway 1 and track 1 the label is rwyList[3].
	/// </summary>
	private int runway = 0;
	/// <summary>
	/// True while the camera is aimed at or attached to an aircraft. SetCamNull clears it and
	/// ControlCheck uses it to allow re-selecting the current aircraft.
	/// </summary>
	private bool flightFocus;
	private int cameraIndex = 0;
	/// <summary>
	/// Camera mode as set by the SetCam methods: 0 fixed camera with no target, 1 fixed camera
	/// looking at an aircraft, 2 following, 3 interior window, 4 path-driven camera looking at an
	/// aircraft.
	/// </summary>
	private int cameraType = 0;
	private bool cameraZoom;

	/// <summary>
	/// Snapshot of flightIndex taken at the start of each unpaused frame. MenuClick acts only when
	/// the two still match, so a command ignores a selection change made after the snapshot.
	/// SpeechCheck refreshes it itself after selecting.
	/// </summary>
	private int clickIndex = -1;
	private int flightIndex = -1;
	private bool refreshList;

	/// <summary>
	/// Per-track flags copied from the previous frame's trkrefresh and handed to every aircraft, so
	/// they apply one frame late.
	/// </summary>
	private bool[] forceMissed = new bool[2];
	/// <summary>
	/// Copied from the previous frame's delaycalc: true when any listed aircraft is exitLocked,
	/// which turns off canShortLand for all aircraft.
	/// </summary>
	private bool noShort;

	private int gateBuyIndex;

	/// <summary>
	/// gateCount is the number of usable gates counted at timetable build and raised by GateUnlock.
	/// gateNeeded is 0 or the total gate count the current level requires, set by CheckGates.
	/// </summary>
	private int gateCount;
	private int gateNeeded;

	/// <summary>
	/// crashAction starts the crash countdown, crashTimer counts crashTime seconds down, and
	/// crashWindow marks that the try-again window is open. While crashWindow is set, the
	/// simulation block in Update is skipped.
	/// </summary>
	private bool crashAction;
	private float crashTime = 3f;
	private float crashTimer;
	private bool crashWindow;
	/// <summary>
	/// Seconds until the scene load starts, or -1 when idle. ExitGame sets it to 2.
	/// </summary>
	private float exitCount = -1f;
	/// <summary>
	/// Scaled seconds of sped-up play left before SetSpeedUp is recorded; PressedSpeed resets it to
	/// 10.
	/// </summary>
	private float timeAccel = 10f;

	/// <summary>
	/// Cached timetable row of the next arrival to spawn, or -1 to make CalcStart search again with
	/// FindNextFlight.
	/// </summary>
	private int nextFlight = -1;

	/// <summary>
	/// Chooses the scene loaded when exitCount runs out: 0 returns to MainVars.menuReturn, 1
	/// reloads this airport's scene.
	/// </summary>
	private int exitMode;
	/// <summary>
	/// Tracks the rain state seen by RainCheck, so the start and end of rain are each acted on
	/// once.
	/// </summary>
	private bool rainControl;
	private bool crashed;
	private bool noseCrash;

	private float terminalCallTime = 100f;
	private bool noRescue;

	/// <summary>
	/// Cycles through 0 to 20. Work gated on 0 (environment updates, spawning) therefore runs once
	/// every 21 frames.
	/// </summary>
	private int controlCount;
	private bool RefreshTimetable;

	private float flightTime;

	private AsyncOperation async;

	private bool airportLocked;
	private bool collapsedAircraft;
	/// <summary>
	/// Remaining real seconds of the false-alarm penalty started by PressedRescue; while it is
	/// above 0, airportLocked holds.
	/// </summary>
	private float falseCollapse;
	/// <summary>
	/// Coin cost of resuming after a crash. It doubles on every resume and is capped at 100000.
	/// </summary>
	private float resumePrice = 600f;
	/// <summary>
	/// Seconds Update waits after the game has started before doing any work.
	/// </summary>
	private float startingCount = 3f;
	/// <summary>
	/// Re-entrancy guard: it stays true for the whole body of Update, so a nested call returns at
	/// once.
	/// </summary>
	private bool listRefreshing;

	/// <summary>
	/// Length of the next false-alarm penalty: 60 seconds at first, growing by 30 per false call up
	/// to 120.
	/// </summary>
	private float falseCollapseTime = 60f;

	/// <summary>
	/// True only while CalcList rebuilds showList; AircraftClick and SpeechCheck ignore input while
	/// it is set.
	/// </summary>
	private bool tableRefresh;
	/// <summary>
	/// Agent index of the last board title written by AircraftItemTitle during a list fill.
	/// </summary>
	private int boardTitleIndex;

	private string airportName = string.Empty;
	/// <summary>
	/// Radar positions are pushed every 0.75 seconds, or sooner when radarForceRefresh is set or a
	/// radar click arrives.
	/// </summary>
	private float radarRefreshRate = 0.75f;
	private float radarRefreshTime;
	private bool radarForceRefresh;

	private float windFactor;
	private float turbFactor;

	private float cameraFOV = 50f;

	private SceneData Liveries;
	private GameObject LiveriesObject;

	private float promoPrice;
	/// <summary>
	/// Set after a drag turns a look-at camera back into a free view, so AircraftClick may
	/// re-select the aircraft that is already at flightIndex.
	/// </summary>
	private bool aircraftSelectEnabled;

	/// <summary>
	/// Configures quality, audio and frame rate, and registers each UI control's callbacks into
	/// this class. Without MainVars.started it loads the intro scene instead, and Update then stays
	/// idle.
	/// </summary>
	void Start() {
		Time.timeScale = 1f;
		MainVars.GamePaused = false;
		if (MainVars.started) {
			QualitySettings.SetQualityLevel(MainVars.graphicsQuality, true);
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			Application.targetFrameRate = 30;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Resources.UnloadUnusedAssets();

			// The normal field of view; MenuCheck switches it to 10 while the binocular mask is
			// shown and back again afterwards.
			Camera.main.fieldOfView = cameraFOV;

			AudioListener.volume = 1f;
			AudioListener.pause = MainVars.masterVolume <= 0f;

			MainVars.isRaining = false;
			MainVars.isLoud = false;
			MainVars.aircraftSpray = false;

			pauseButton.SetControl(PressedPause);

			// Gives the radar window four callbacks into this class: window refresh, gate choice,
			// runway/track choice, and the gate list.
			wndRadarControl.RadarSet(WindowCheck, GateAssign, gates, TrackAssign);

			controlKeysScript[0].SetControl(PressedView);
			controlKeysScript[1].SetControl(PressedBinoculars);
			controlKeysScript[2].SetControl(PressedSpeed);
			controlKeysScript[3].SetControl(PressedFollow);
			controlKeysScript[4].SetControl(PressedTower);
			controlKeysScript[5].SetControl(PressedInternal);
			controlKeysScript[6].SetControl(PressedRadar);

			// The eighth control key is wired only when a fire control exists. MenuCheck touches
			// controlKeysScript[7] under the same condition.
			if (fireControl) {
				controlKeysScript[7].SetControl(PressedRescue);
			}

			timeButton.SetControl(PressedClock);

			menuVars.SetControl(MenuClick);

			wndPause.SetControl(WindowCheck);
			wndTime.SetControl(WindowCheck);
			wndTry.SetControl(WindowCheck, ResumeFromCrash, ReloadGame);

			if(wndPromo != null) {
				wndPromo.SetControl(WindowCheck, PromoUnlock);
			}

			gateBuy.SetControl(WindowCheck, GateBuyStore);
			wndPurchase.SetControl(WindowCheck, PurchaseOK, PurchaseExit);

			listVars.SetProcess(AircraftClick, AircraftItem, AircraftItemTitle);
			loadingBar.SetControl(DataLoad);

			fadeControl.SetControl(WindowCheck, ExitGame);

			// Defines the touch rectangle used by ControlCheck, measured from the top-left because
			// ControlCheck flips the Y coordinate.
			tchX = 0f;
			tchY = 0f;
			tchW = Screen.width * 0.75f;
			tchH = Screen.height * 0.85f;

		} else {
			SceneManager.LoadScene("intro_message");
		}
	}

	/// <summary>
	/// Per-frame driver. It waits out the start delay, runs one-time setup, handles the delayed
	/// exit and the crash countdown, then, unless paused or crashed, updates every aircraft and
	/// applies the collected flags once the loop is done.
	/// </summary>
	void Update() {
		// The start countdown only advances while no Update body is running. Until it reaches 0,
		// nothing else in the frame runs.
		if(!MainVars.started || startingCount > 0f) {
			if(MainVars.started && !listRefreshing) {
				startingCount -= Time.deltaTime;
				if(startingCount < 0f) {
					startingCount = 0f;
				}
			}
			return;
		}

		if(listRefreshing) {
			return;
		}

		// Set here and cleared only at the last line, so the early returns above never leave it
		// stuck.
		listRefreshing = true;

		int i;
		int j;
		int listIndex;

		bool actionLock = false;

		Vector3 pos;
		Vector3 rot;

		bool checkTime;
		bool tTable = false;
		bool forcerefresh = false;
		bool listForce = false;
		bool check;

		bool[] trkflight = new bool[2];
		bool[] trkrefresh = new bool[2];
		bool delay = false;
		bool delaycalc = false;
		float daytime;
		bool trafficStop = false;
		bool collapsedFlying = false;

		bool showRadar = false;
		// Snapshot of the crash flags. Status 16 handling sets it true mid-loop, so later aircraft
		// in the same frame skip crash-sensitive work.
		bool crashedLocked = crashed || noseCrash || noRescue;

		// One-time setup on the first active frame: pick the livery set by aircraft type, start
		// the liveries and gates, choose the runway, clear level data, then build the timetable.
		if(!isInit) {
			isInit = true;

			// Only aircraftType 0 and 1 have a livery list assigned here.
			switch(MainVars.AirportData[MainVars.CurrentAirport].aircraftType) {
				case 0:
					LiveriesObject = ResourceData.GetLiveryList("Normal", MainVars.AirportData[MainVars.CurrentAirport].aircraftList);
					break;
				case 1:
					LiveriesObject = ResourceData.GetLiveryList("Detailed", MainVars.AirportData[MainVars.CurrentAirport].aircraftList);
					break;
			}
			Liveries = LiveriesObject.transform.Find("Liveries").GetComponent<SceneData>();
			
			airportName = "apt_" + MainVars.CurrentAirport.ToString("0");
			Liveries.StartUp();
			gates.StartUp();
			falseCollapseTime = 60f;
			// Range(0, 100) returns 0 to 99, and only 51 to 99 pass, so runway 1 is chosen in 49
			// of 100 cases.
			if(UnityEngine.Random.Range(0, 100) > 50) {
				runway = 1;
			}

			minTime = 200 - (MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel * 5);
			if(minTime < 80f) {
				minTime = 80f;
			}

			camLook = Camera.main.transform.GetComponent<SmoothLookAt>();
			camFollow = Camera.main.transform.GetComponent<SmoothFollow>();

			// Shows only the approach light set that matches the chosen runway.
			if(ALS0!=null) {
				ALS0.SetActive(runway==0);
			}

			if(ALS1 != null) {
				ALS1.SetActive(runway==1);
			}

			wndRadarControl.SetRunway(runway);

			exitCount = -1f;
			MainVars.AirportData[MainVars.CurrentAirport].Clear(achievementData);
			weather.StartWeather();
			titleBar.SetValues(false);
			// flightTime counts 900 units per day hour, so a dayTime of 6 starts the clock at
			// 5400. It must be set before CreateTimetable, which times every row from it.
			flightTime = MainVars.AirportData[MainVars.CurrentAirport].dayTime * 900f;
			CreateTimetable();
			// First terminal announcement after 10 to 39 seconds, since the integer Range excludes
			// its upper bound.
			terminalCallTime = UnityEngine.Random.Range(10, 40);
			MainVars.PauseAll = false;
			fadeControl.FadeIn();
			WindowCheck();

			if(MainVars.HavePromoGates() && wndPromo!=null) {
				GetPromoGates();
			}
		}

		controlCount++;
		if(controlCount > 20) {
			controlCount = 0;
		}

		// Counts down the delay set by ExitGame, then starts the async load that DataLoad reports
		// through the loading bar. exitMode picks the target scene.
		if(exitCount >= 0f) {
			exitCount -= Time.deltaTime;
			if(exitCount <= 0f) {
				exitCount = -1f;
				if(exitMode == 0) {
					async = SceneManager.LoadSceneAsync(MainVars.menuReturn);
				} else {
					async = SceneManager.LoadSceneAsync("Airport" + MainVars.CurrentAirport.ToString("00"));
				}
				loadingBar.Open();
			}
		}

		// Touch and camera input are handled only while no crash sequence or crash window is
		// active.
		if(!crashAction && !crashedLocked && !crashWindow) {
			ControlCheck();
		}

		// After crashTime seconds, the crash or level-fail sequence opens the try-again window at
		// the current resumePrice. exitMode is 0, so an exit from there returns to the menu.
		if(crashAction && !crashWindow) {
			crashTimer -= Time.deltaTime;
			if(crashTimer < 0f) {
				crashWindow = true;
				exitMode = 0;
				CloseWindows();
				wndTry.WindowOpen(resumePrice);
				crashTimer = 0f;
			}
		}

		if(!MainVars.GamePaused && !crashWindow) {

			trkrefresh[0] = false;
			trkrefresh[1] = false;

			// Marks whether a new arrival may use each track this frame. Track 1 only qualifies
			// when the radar reports that takeoff calls are needed, and any aircraft without
			// permitNewAircraft clears its track below.
			trkflight[0] = true;
			trkflight[1] = true;
			if(!wndRadarControl.NeedCallTakeoff()) {
				trkflight[1] = false;
			}

			// Converts the day-cycle hour to flightTime units and adds whole days of 21600 (24 ×
			// 900) until it is not behind flightTime, so the clock never runs backwards when the
			// hour wraps. Example: flightTime 21500 and hour 0.1 give 90, then 21690.
			daytime = weather.dayManager.Cycle.Hour * 900f;
			while(daytime < flightTime) {
				daytime += 21600f;
			}
			flightTime = daytime;

			terminalCallTime -= Time.deltaTime;
			if(terminalCallTime <= 0f) {
				// The next terminal announcement is scheduled 50 to 199 seconds later. It is
				// skipped if the source is missing or still playing.
				terminalCallTime = UnityEngine.Random.Range(50, 200);
				if(terminalCall != null && !terminalCall.isPlaying) {
					terminalCall.Play();
				}
			}

			// Keeps the 'more gates needed' window open exactly while CheckGates reports a
			// shortfall.
			if(gateNeeded > 0) {
				if(!wndNeeded.IsOpened()) {
					wndNeeded.WindowOpen(gateNeeded);
				}
			} else {
				if(wndNeeded.IsOpened()) {
					wndNeeded.WindowClose();
				}
			}

			clickIndex = flightIndex;

			RainCheck();
			WindCheck();

			radarRefreshTime -= Time.deltaTime;
			// The refresh timer restarts each time it fires, so positions go out roughly every
			// radarRefreshRate seconds unless forced.
			if(radarRefreshTime <= 0f || radarForceRefresh) {
				radarRefreshTime = radarRefreshRate;
				showRadar = true;
			}

			// A radar click is consumed once: it is handled through RadarClick and the slot is
			// reset to -1.
			if(wndRadarControl.radarClick >= 0) {
				RadarClick(wndRadarControl.radarClick);
				wndRadarControl.radarClick = -1;
				showRadar = true;
			}

			for(i = 0; i < acfData.Count; i++) {
				if(!haveTurbulence) {
					acfData[i].windFactor = 0f;
				} else {
					if(rainControl) {
						acfData[i].windFactor = turbFactor;
					} else {
						acfData[i].windFactor = windFactor;
					}
				}

				// Radar marker mode: 0 for aircraft that are not listed or whose agent is
				// disabled, 1 for listed ones, 2 for the selected one, and 3 for status 0 or above
				// 10, which overrides the selection. A selected aircraft in status 12 therefore
				// shows as 3.
				if(showRadar) {
					pos = acfData[i].gameObject.transform.position;
					rot = acfData[i].gameObject.transform.eulerAngles;

					j = 0;

					if(acfData[i].listShow && MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentEnabled) {
						j = 1;
						if(i == flightIndex) {
							j = 2;
						}
						if(acfData[i].aircraftStatus == 0 || acfData[i].aircraftStatus > 10) {
							j = 3;
						}
					}

					wndRadarControl.SetPosition(i, acfData[i].landingType == 4, acfData[i].flightCode, j, pos.x, pos.z, rot.y);
				}

				if(acfData[i].listShow) {
					listIndex = GetIndex(i);
					// The board timer is updated only when the service time has moved more than
					// one second since it was last shown, not every frame.
					if(listIndex >= 0 && Mathf.Abs(acfData[i].serviceTime - acfData[i].serviceTimeShow) > 1f) {
						listVars.SetTimer(listIndex, acfData[i].aircraftStatus, acfData[i].serviceTime, acfData[i].serviceMaxTime);
						acfData[i].serviceTimeShow = acfData[i].serviceTime;
					}

					// Closes the radar runway-tag window when the selected aircraft may no longer
					// change runway.
					if(wndRadarControl.NeedCallTakeoff() && flightIndex == i && !acfData[i].canRwyChange && wndRadarControl.tagIndex==2) {
						wndRadarControl.WindowClose(true);
						Debug.Log(acfData[i].canRwyChange);
					}

					// Any collapsed listed aircraft sets actionLock for this frame.
					// collapsedFlying reflects the last such aircraft found, and the fire crew is
					// pointed at its track and runway unless already called.
					if(acfData[i].collapsed > 0) {
						actionLock = true;
						collapsedFlying = acfData[i].aircraftStatus > 0;
						if(fireControl != null) {
							if(!fireControl.fireCalled) {
								fireControl.SetRunway(acfData[i].currentTrack, acfData[i].currentRWY);
							}
						}
					}

					if(acfData[i].trafficStop) {
						trafficStop = true;
					}

					// Lighting and smoke colour are pushed once every 21 frames, when controlCount
					// is 0.
					if(controlCount == 0) {
						acfData[i].SetEnvironment(weather.AircraftLights(), weather.SmokeColor());
						if(fireControl != null) {
							fireControl.SetEnvironment(weather.SmokeColor());
						}
					}

					// If the aircraft followed in mode 2 or 3 can no longer be viewed that way,
					// the camera falls back to the fixed look-at view.
					if(flightIndex == i) {
						if(cameraType == 2 || cameraType == 3) {
							if(!acfData[i].canView) {
								SetCamLook(flightIndex);
							}
						}
					}

					if(flightIndex == i && !acfData[i].canGate && wndRadarControl.tagIndex == 1) {
						wndRadarControl.WindowClose(true);
					}

					// Any exitLocked aircraft turns on noShort for the next frame, which disables
					// short landings for every aircraft.
					delaycalc = delaycalc || acfData[i].exitLocked;

					if(!acfData[i].permitNewAircraft) {
						trkflight[acfData[i].currentTrack] = false;
					}

					// An aircraft on the runway, or in status 10 with canAlign, flags its track.
					// Crossing aircraft flag track 0 or 1. The flags become forceMissed after the
					// loop and reach aircraft on the next frame.
					if(acfData[i].onRunway || (acfData[i].aircraftStatus == 10 && acfData[i].canAlign)) {
						trkrefresh[acfData[i].currentTrack] = true;
					}

					if(acfData[i].cross0) {
						trkrefresh[0] = true;
					}

					if(acfData[i].cross1) {
						trkrefresh[1] = true;
					}

					acfData[i].canShortLand = !noShort;

					acfData[i].forceMissedApp[0] = forceMissed[0];
					acfData[i].forceMissedApp[1] = forceMissed[1];

					acfData[i].airportCollapseTime = MainVars.collapseTime;

					if(i==flightIndex && cameraType == 3 && sounds2D != null) {
						sounds2D.SetParams(acfData[flightIndex].EngineType, acfData[flightIndex].aircraftStatus, acfData[flightIndex].flapsPosition, camInterior.wndIndex, acfData[i].currentSpeed, acfData[i].engines.engines[0].runPitch, acfData[i].onFlight, acfData[i].collapsed, acfData[i].engines.engines[0].runFactor, false);
					}

					// An aircraft that asks to be shown takes over the camera, resets the speed
					// and closes windows. If it is already selected, this only happens in interior
					// mode.
					if(acfData[i].forcedToView && !listVars.refreshing && !crashedLocked) {
						if(i != flightIndex || (cameraType == 3 && (!crashedLocked || !crashWindow))) {
							Time.timeScale = 1f;
							cameraZoom = false;
							SetCamLook(i);
							CloseWindows();
							FullWindowOff(true, false);
							acfData[i].forcedToView = false;
							SetIndexPosition();
						}
					}

					// CheckTimes may change the row's timing state. Its result marks the timetable
					// for redraw and refreshes the delay flag on the board row.
					checkTime = timeTable[acfData[i].timeTableIndex].CheckTimes(flightTime);
					RefreshTimetable |= checkTime;
					if(listIndex >= 0 && !listVars.refreshing) {
						check = acfData[i].GetAlert();
						// An alert change marks the list for rebuilding, because CalcList places
						// alerting aircraft first within each agent group.
						if(check != acfData[i].isAlert) {
							listVars.SetAlert(listIndex, check);
							forcerefresh = true;
						}
						acfData[i].isAlert = check;
						if(checkTime) {
							listVars.SetFlightStatus(listIndex, timeTable[acfData[i].timeTableIndex].IsDelayed);
						}
					}

					delay |= timeTable[acfData[i].timeTableIndex].IsDelayed;
					// TrafficDetection decides whether this aircraft must brake for another. It
					// can also trigger nose crashes.
					acfData[i].SetBrakes(TrafficDetection(i));

					// A cancelled approach doubles the row's gate time and sets its status to 97.
					// That is 90 or more, so the row leaves the departure board, and at least 3,
					// so it also leaves the arrival board.
					if(acfData[i].abortMsg) {
						wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_cancel_speech"), string.Empty, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_cancel_text"), false, true, false);
						acfData[i].abortMsg = false;
						tTable = true;
						timeTable[acfData[i].timeTableIndex].GateTime *= 2f;
						timeTable[acfData[i].timeTableIndex].Status = 97;
						tTable = true;
						acfData[i].gateTime = timeTable[acfData[i].timeTableIndex].GateTime;
					}

					// The flag is cleared before the switch, so a handler that sets it again
					// (status 18 becoming 16) is processed on the next frame.
					if(acfData[i].newStatus) {
						acfData[i].newStatus = false;
						if(listIndex >= 0 && !listVars.refreshing) {
							listVars.SetFlightFlag(listIndex, acfData[i].aircraftStatus, acfData[i].canLand || acfData[i].collapsed > 0, acfData[i].gateName, acfData[i].runwayDest, acfData[i].runwayCross);
						}
						switch(acfData[i].aircraftStatus) {
							case 0: // Landing initial
								break;
							case 1: // Goaround
								// A go-around reschedules the row and clears nextFlight so the
								// next spawn searches again. It counts as a missed approach unless
								// a crash is under way.
								tTable = true;
								timeTable[acfData[i].timeTableIndex].SetGoaround(flightTime);
								nextFlight = -1;
								wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType == 3, LangData.GetStringSpeech("atc_goaround_speech"), string.Empty, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_goaround_text"), false, true, false);
								if(!crashedLocked) {
									MainVars.AirportData[MainVars.CurrentAirport].AddMissed();
									titleBar.SetValues();
								}
								break;
							case 2: // Taxi
								// Records taxi status on the row and hands the aircraft to agent
								// 1. The 'no gate yet' call is made only when no gate is assigned;
								// check captures whether the previous agent was disabled.
								tTable = true;
								timeTable[acfData[i].timeTableIndex].Status = 2;
								check = !MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentEnabled;
								acfData[i].agentIndex = 1;
								if(acfData[i].currentGate < 0) {
									wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_taxigates_speech"), string.Empty, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_taxigates_text"), false, false, check);
								}
								break;
							case 3: // Request crossing
								acfData[i].agentIndex = 0;
								wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_req_cross_speech"), acfData[i].runwayCross, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_req_cross_text"), false, false, false);
								break;
							case 4: // Request gate
								acfData[i].agentIndex = 1;
								wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_req_taxigates_speech"), string.Empty, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_req_taxigates_text"), false, false, false);
								break;
							case 5: // PushBack
								// Writes the gate into the row and syncs gateTime, then switches
								// the aircraft to the row's departure code and starts service.
								// From here the gate's own agent handles the aircraft.
								tTable = true;
								timeTable[acfData[i].timeTableIndex].SetGate(flightTime, acfData[i].currentGate, acfData[i].gateName, false);
								acfData[i].gateTime = timeTable[acfData[i].timeTableIndex].GateTime;

								acfData[i].SetFlightCode(timeTable[acfData[i].timeTableIndex].DepartureID);
								if(listIndex >= 0) {
									listVars.SetName(listIndex, acfData[i].flightCode);
								}
								acfData[i].StartService();
								acfData[i].agentIndex = gates.gateList[acfData[i].currentGate].agentIndex;
								break;
							case 6: // Pushback wait
								if(listIndex >= 0) {
									listVars.SetTimer(listIndex, acfData[i].aircraftStatus, acfData[i].serviceTime, acfData[i].serviceMaxTime); 
								}
								// The pushback request names the current gate, so this status
								// relies on currentGate being a valid gate index.
								wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_req_pb_speech"), string.Empty, gates.gateList[acfData[i].currentGate].gateName, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_req_pb_text") + " " + gates.gateList[acfData[i].currentGate].gateName, false, false, true);
								break;
							case 7: // Pushback ongoing
								break;
							case 8: // Taxi request
								check = !MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentEnabled;
								acfData[i].agentIndex = 1;
								acfData[i].currentVia = 0;
								wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_req_taxi_speech"), string.Empty, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_req_taxi_text"), false, false, check);
								break;
							case 9: // Taxi on going
								break;
							case 10: // Takeoff request
								check = !MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentEnabled;
								acfData[i].agentIndex = 0;
								// The takeoff request names the runway rwyList[runway +
								// currentTrack * 2], the same label used when the flight was
								// spawned.
								wndVoice.PlayMessage(acfData[i].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[i].flightCode, acfData[i].landingType==3, LangData.GetStringSpeech("atc_req_takeoff_speech"), rwyList[runway + (acfData[i].currentTrack * 2)], string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[i].agentIndex].agentName + " " + acfData[i].flightCode, LangData.GetStringText("atc_req_takeoff_text") + " RWY " + rwyList[runway + (acfData[i].currentTrack * 2)], false, false, check);
								break;
							case 11: // Aligning
								break;
							case 12: // Aligned
								break;
							case 13: // Departure
								break;
							case 14: // Departure end
								// At departure end it searches for a listed aircraft still in
								// status 0 on the ground on the same track, or another aircraft in
								// crossDanger while this one is too. A hit raises the danger alert
								// and resets the no-missed streak; otherwise the flight is scored
								// and the gate requirement rechecked.
								if(!crashedLocked) {
									check = false;
									if(!noDanger) {
										for(j = 0; j < acfData.Count; j++) {
											if(acfData[j].aircraftStatus == 0 && !acfData[j].onFlight && acfData[j].listShow && acfData[j].currentTrack == acfData[i].currentTrack) {
												check = true;
												break;
											} else {
												if(j != i && acfData[j].crossDanger && acfData[i].crossDanger) {
													check = true;
													break;
												}
											}
										}
									}
									if(check) {
										Time.timeScale = 1f;
										cameraZoom = false;
										if(dangerSnd != null) {
											dangerSnd.Play();
										}
										wndMessage.MsgStart("danger", 4f);
										MainVars.AirportData[MainVars.CurrentAirport].ResetNoMissed();
										SetCamLook(i);
									} else {
										MainVars.AirportData[MainVars.CurrentAirport].AddAircraft(acfData[i].cycleValue, gateNeeded == 0);
										CheckGates();
										titleBar.SetValues();
									}
								}
								break;
							case 15: // Flight over
								// An aircraft that finishes while collapsed earns a 500 bonus.
								if(acfData[i].collapsed > 0) {
									MainVars.AirportData[MainVars.CurrentAirport].GiveBonus(500f);
									if(wndBonus != null) {
										wndBonus.MsgStart("bonus500");
									}
									titleBar.SetValues();
									CloseWindows();
								}
								tTable = true;
								// A row still below status 3 whose aircraft never collapsed is
								// reset to 0, which makes it a candidate for FindNextFlight again.
								// Every other row gets 99, which keeps it off both boards.
								// forcerefresh lets CalcList remove the status-15 aircraft.
								if(timeTable[acfData[i].timeTableIndex].Status < 3 && acfData[i].collapsed == 0) {
									timeTable[acfData[i].timeTableIndex].Status = 0;
								} else {
									timeTable[acfData[i].timeTableIndex].Status = 99;
								}
								forcerefresh = true;
								break;
							case 16: // Collision
								// The first collision freezes the game through PauseAll, keeps the
								// camera on the aircraft, and starts the crashTime countdown that
								// opens the try-again window. The message names the first matching
								// cause: crash, then nose, then rescue.
								if(!crashAction) {
									Time.timeScale = 1f;
									MainVars.PauseAll = true;
									if(acfData[i].crashed) {
										crashed = true;
									}
									if(acfData[i].noseCrash) {
										noseCrash = true;
									}
									cameraZoom = false;
									if(crashSnd != null) {
										crashSnd.Play();
									}
									if(crashed) {
										wndMessage.MsgStart("crash", 0f);
									} else {
										if(noseCrash) {
											wndMessage.MsgStart("nose", 0f);
										} else {
											if(noRescue) {
												wndMessage.MsgStart("rescue", 0f);
											}
										}
									}
									SetCamLook(i);
									FullWindowOff(true, false);
									SetIndexPosition();
									crashAction = true;
									crashedLocked = true;
									crashTimer = crashTime;
									MenuCheck();
								}
								break;
							case 17: // Collapse end
								if(fireControl != null) {
									fireControl.ClearRunway();
								}
								break;
							case 18: // Collapse over
								// If a collapse ends without the fire crew having been called, it
								// is turned into a collision: noRescue is set and status 16 is
								// raised for the next frame.
								if(fireControl != null) {
									if(!fireControl.fireCalled) {
										noRescue = true;
										acfData[i].aircraftStatus = 16;
										acfData[i].newStatus = true;
									}
								}
								break;
						}
					}

					// An agent change moves the aircraft to another board group, so both the list
					// and a full refill are forced.
					if(acfData[i].agentIndex != acfData[i].lastAgentIndex) {
						acfData[i].lastAgentIndex = acfData[i].agentIndex;
						listForce = true;
						forcerefresh = true;
					}
				}
			}

			radarForceRefresh = false;
			MainVars.trafficStop = trafficStop;
			noShort = delaycalc;
			forceMissed[0] = trkrefresh[0];
			forceMissed[1] = trkrefresh[1];

			if(delay) {
				MainVars.AirportData[MainVars.CurrentAirport].SetDelay();
			}

			// Uses scaled time, so at timeScale 4 the 10-second counter empties after 2.5 real
			// seconds. SetSpeedUp is then recorded once, until PressedSpeed resets the counter.
			if(timeAccel > 0f && Time.timeScale > 1f) {
				timeAccel -= Time.deltaTime;
				if(timeAccel < 0f) {
					timeAccel = 0f;
					MainVars.AirportData[MainVars.CurrentAirport].SetSpeedUp();
				}
			}

			if(falseCollapse > 0f) {
				// Counts real time, so the false-alarm penalty lasts the same number of seconds at
				// any game speed.
				falseCollapse -= Time.unscaledDeltaTime;
				if(falseText != null) {
					falseText.SetText(falseCollapse.ToString("0"));
				}
				if(falseCollapse <= 0f) {
					falseCollapse = 0f;
					if(wndFalseCall != null) {
						wndFalseCall.SetActive(false);
					}
				}
			}

			if(MainVars.collapseTime > 0f && canCollapse) {
				MainVars.collapseTime -= Time.deltaTime;
				if(MainVars.collapseTime <= 0f) {
					MainVars.collapseTime = 0f;
				}
			}

			// Acts only on the frame a collapse first appears: starts the fire, cancels any
			// false-alarm penalty and blocks new emergencies for 900 to 1349 seconds through
			// collapseTime.
			if(actionLock && !collapsedAircraft) {
				Time.timeScale = 1f;
				if(fireControl != null) {
					fireControl.StartFire(collapsedFlying);
				}
				falseCollapse = 0f;
				if(wndFalseCall != null) {
					wndFalseCall.SetActive(false);
				}
				CloseWindows();
				MainVars.collapseTime = UnityEngine.Random.Range(900, 1350);
			}
			collapsedAircraft = actionLock;

			// airportLocked only changes when a fire control exists. While it is true, CalcStart
			// spawns nothing and some clearances are refused.
			if(fireControl != null) {
				airportLocked = collapsedAircraft || falseCollapse > 0f;
			}

			RefreshTimetable |= tTable;
			refreshList |= forcerefresh;

			// Spawns at most one arrival every 21 frames, and only below the aircraft cap with at
			// least one track open.
			if(acfData.Count < maxAircraftCount) {
				if(trkflight[0] || trkflight[1]) {
					if(!crashedLocked && controlCount == 0) {
						CalcStart(trkflight[0]);
					}
				}
			}

			if(refreshList && !listVars.refreshing && !crashedLocked) {
				CalcList(listForce);
			}

			if(RefreshTimetable) {
				SetTimetable();
			}
			RefreshTimetable = false;

			// A pending level-up animation waits until no crash state is active.
			if(MainVars.AirportData[MainVars.CurrentAirport].LevelAdd) {
				if(!crashed && !noRescue && !noseCrash) {
					MainVars.AirportData[MainVars.CurrentAirport].LevelAdd = false;
					CloseWindows();
					wndLevel.StartAnimation(MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel);
				}
			}

			// A failed level runs the same countdown as a crash, ending in the try-again window.
			if(MainVars.AirportData[MainVars.CurrentAirport].LevelFail) {
				if(!crashedLocked && !crashAction) {
					MainVars.PauseAll = true;
					CloseWindows();
					if(crashSnd != null) {
						crashSnd.Play();
					}
					cameraZoom = false;
					crashAction = true;
					crashTimer = crashTime;
					wndMessage.MsgStart("missed", 0f);
					MenuCheck();
				}
			}

			if(!(crashed || crashedLocked || noseCrash || noRescue)) {
				MenuCheck();
			}
		}
		listRefreshing = false;
	}

	/// <summary>
	/// Rebuilds the timetable window with the nine earliest arrivals (rows below status 3, ordered
	/// by ArriveTime) and the nine earliest departures (rows below status 90, ordered by
	/// DepartureTime).
	/// </summary>
	private void SetTimetable() {
		int showCount = 9;

		int i = 0;
		int j = 0;
		int l = 0;

		bool check = false;

		List<TimetableField> acfArr = new List<TimetableField>();
		List<TimetableField> acfDep = new List<TimetableField>();

		i = 0;
		// Insertion sort capped at showCount. A row goes before the first later entry and the
		// tenth entry is dropped; a row later than all others is only appended while fewer than
		// nine are held. With times 50, 10, 30 the list becomes 10, 30, 50.
		while(i < timeTable.Count) {
			if(timeTable[i].Status < 3) {
				check = false;
				j = 0;
				while(j < acfArr.Count) {
					if(timeTable[i].ArriveTime < acfArr[j].ArriveTime) {
						acfArr.Insert(j, timeTable[i]);
						if(acfArr.Count > showCount) {
							acfArr.RemoveAt(showCount);
						}
						check = true;
						break;
					}
					j += 1;
				}
				if(!check && acfArr.Count < showCount) {
					acfArr.Add(timeTable[i]);
				}
			}
			if(timeTable[i].Status < 90) {
				check = false;
				j = 0;
				while(j < acfDep.Count) {
					if(timeTable[i].DepartureTime < acfDep[j].DepartureTime) {
						acfDep.Insert(j, timeTable[i]);
						if(acfDep.Count > showCount) {
							acfDep.RemoveAt(showCount);
						}
						check = true;
						break;
					}
					j += 1;
				}
				if(!check && acfDep.Count < showCount) {
					acfDep.Add(timeTable[i]);
				}
			}
			i += 1;
		}


		i = 0;
		// Rows past the end of a list are blanked with status -1. Arrivals show the row's
		// StartTime, and departures its DepartureTime.
		while (i < showCount) {
			if (acfArr.Count < (i + 1)) {
				wndTime.SetArrival(i, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1, false);
			} else {
				l = acfArr[i].ListItem;
				wndTime.SetArrival(i, Liveries.aircraftData[liveryList[l].aircraft].liveries[liveryList[l].livery].IconPath(), Liveries.aircraftData[liveryList[l].aircraft].singleModel, acfArr[i].ArriveID, TimetableHour(acfArr[i].StartTime), acfArr[i].OriginID, acfArr[i].GateName, acfArr[i].Status, acfArr[i].IsDelayed);
			}
			if (acfDep.Count < (i + 1)) {
				wndTime.SetDeparture(i, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1, false);
			} else {
				l = acfDep[i].ListItem;
				wndTime.SetDeparture(i, Liveries.aircraftData[liveryList[l].aircraft].liveries[liveryList[l].livery].IconPath(), Liveries.aircraftData[liveryList[l].aircraft].singleModel, acfDep[i].DepartureID, TimetableHour(acfDep[i].DepartureTime), acfDep[i].DestinationID, acfDep[i].GateName, acfDep[i].Status, acfDep[i].IsDelayed);
			}
			i += 1;
		}
	}

	/// <summary>
	/// Shows the scenery objects of the active camera only in camera modes 0 and 1, and hides those
	/// of every other camera.
	/// </summary>
	private void SetCameraObjects() {
		bool sensorStatus = cameraType == 0 || cameraType == 1;
		int i = 0;
		while (i < camObjects.camData.Count) {
			if (camObjects.camData[i].cameraObjects != null) {
				if (cameraIndex == i && camObjects.camData[i].cameraObjects.activeSelf != sensorStatus) {
					camObjects.camData[i].cameraObjects.SetActive(sensorStatus);
				}
				if (cameraIndex != i && camObjects.camData[i].cameraObjects.activeSelf) {
					camObjects.camData[i].cameraObjects.SetActive(false);
				}
			}
			i += 1;
		}
	}

	/// <summary>
	/// Picks one of three sound setups. Inside the terminal (modes 0 or 1), only terminal sound
	/// plays. For external cameras or follow mode, ambient sound plays. Otherwise tower sound plays
	/// for camera 0 in modes 0 or 1, or everything is muted. MainVars.isLoud reflects the choice.
	/// </summary>
	private void SetInterior() {
		SetCameraObjects();
		if (camObjects.camData[cameraIndex].isTerminalView && (cameraType == 0 || cameraType == 1)) {
			if (terminalSnd != null && !terminalSnd.isPlaying) {
				terminalSnd.Play();
			}
			
			if(terminalCall != null) {
				terminalCall.volume = 1f;
			}

			if(weather != null) {
				weather.AmbientStop();
				weather.TowerStop();
			}

			MainVars.isLoud = true;
		} else {
			if((camObjects.camData[cameraIndex].isExternal && (cameraType < 2 || cameraType == 4)) || cameraType == 2) {
				if(terminalSnd != null && terminalSnd.isPlaying) {
					terminalSnd.Stop();
				}

				if(terminalCall != null) {
					terminalCall.volume = 0f;
				}

				if(weather!=null) {
					weather.AmbientPlay();
					weather.TowerStop();
				}
		
				MainVars.isLoud = false;
			} else {
				if(terminalSnd != null && terminalSnd.isPlaying) {
					terminalSnd.Stop();
				}

				if(terminalCall != null) {
					terminalCall.volume = 0f;
				}

				if(weather != null) {
					weather.AmbientStop();
					if(cameraIndex == 0 && cameraType < 2) {
						weather.TowerPlay();
					} else {
						weather.TowerStop();
					}
				}

				MainVars.isLoud = true;
			}
		}
	}

	/// <summary>
	/// Returns to the fixed view of the current camera with no target. It does nothing if already
	/// in mode 0 without focus, unless forceSet is true. forceSet also skips the label update.
	/// </summary>
	private void SetCamNull(bool forceSet) {
		if(cameraType > 0 || flightFocus || forceSet) {
			if(cameraType == 4 && camObjects.camData[cameraIndex].camPathControl != null) {
				camObjects.camData[cameraIndex].camPathControl.Deactivate();
			}

			if(rainVars != null) {
				if(cameraType > 1) {
					rainVars.ClearAll();
				}
			}

			if(!forceSet) {
				camLabel.SetText(camObjects.camData[cameraIndex].GetTitle());
			}

			CloseWindows();
			cameraType = 0;
			camFollow.target = null;
			camLook.target = null;
			camInterior.Clear();

			if(sounds2D != null) {
				sounds2D.SetMute();
			}
			SetInterior();
			Camera.main.transform.position = camObjects.camData[cameraIndex].camPosition;
			flightFocus = false;
		}
	}

	/// <summary>
	/// Look-at with automatic camera choice allowed; see the two-argument overload.
	/// </summary>
	private void SetCamLook(int tIndex) {
		SetCamLook(tIndex, true);
	}

	/// <summary>
	/// Aims a fixed camera at the aircraft and selects it. With controlNear and camSelect, aircraft
	/// in status 2 to 12 switch to the nearest auto-selectable camera. In mode 4 the path camera
	/// keeps running and only the target changes. Out-of-range indices are ignored.
	/// </summary>
	private void SetCamLook(int tIndex, bool camSelect) {
		if(tIndex >= 0 && tIndex < acfData.Count) {
			if(cameraType != 4) {
				if(rainVars != null) {
					if(cameraType > 1) {
						rainVars.ClearAll();
					}
				}

				if(MainVars.control3x) {
					Time.timeScale = 1f;
				}

				cameraZoom &= !MainVars.controlZoom;

				if(MainVars.controlNear && camSelect) {
					if(acfData[tIndex].aircraftStatus > 1 && acfData[tIndex].aircraftStatus < 13) {
						cameraIndex = GetCamera(acfData[tIndex].mainObject.transform.position);
					}
				}

				camLabel.SetText(camObjects.camData[cameraIndex].GetTitle());
				cameraType = 1;
				Camera.main.transform.position = camObjects.camData[cameraIndex].camPosition;
				aircraftSelectEnabled = false;
			}

			FullWindowOff(true, true);
			flightIndex = tIndex;
			CloseWindows();
			camFollow.target = null;
			camInterior.Clear();

			if(sounds2D != null) {
				sounds2D.SetMute();
			}
			SetInterior();
			camLook.target = acfData[tIndex].mainObject.transform;
			flightFocus = true;
		}
	}

	/// <summary>
	/// Follows the aircraft with its own distance and height. The camera is first placed 10 units
	/// above the aircraft, so the follow script starts from there.
	/// </summary>
	private void SetCamFollow(int tIndex) {
		Vector3 tPosition;

		if(tIndex >= 0 && tIndex < acfData.Count) {
			if(cameraType == 4 && camObjects.camData[cameraIndex].camPathControl != null) {
				camObjects.camData[cameraIndex].camPathControl.Deactivate();
			}

			if(rainVars != null) {
				rainVars.ClearAll();
			}

			Time.timeScale = 1f;
			cameraZoom = false;
			camLabel.SetText(acfData[tIndex].flightCode);
			tPosition = acfData[tIndex].mainObject.transform.position;
			tPosition.y += 10f;
			CloseWindows();
			cameraType = 2;
			flightIndex = tIndex;
			FullWindowOff(true, true);
			if(camLook != null) {
				camLook.target = null;
			}
			camInterior.Clear();

			if(sounds2D != null) {
				sounds2D.SetMute();
			}
			SetInterior();
			Camera.main.transform.position = tPosition;
			camFollow.distance = acfData[tIndex].camDistance;
			camFollow.height = acfData[tIndex].camHeight;
			camFollow.target = acfData[tIndex].mainObject.transform;
			flightFocus = true;
		}
	}

	/// <summary>
	/// Switches to the aircraft's interior window. The engine sound parameters are pushed with the
	/// final flag set to true, unlike the per-frame updates in Update.
	/// </summary>
	private void SetCamInterior(int tIndex) {
		if(tIndex >= 0 && tIndex < acfData.Count) {
			if(cameraType == 4 && camObjects.camData[cameraIndex].camPathControl != null) {
				camObjects.camData[cameraIndex].camPathControl.Deactivate();
			}

			if(rainVars != null) {
				rainVars.ClearAll();
			}

			Time.timeScale = 1f;
			cameraZoom = false;
			camLabel.SetText(acfData[tIndex].flightCode);
			CloseWindows();
			cameraType = 3;
			flightIndex = tIndex;
			FullWindowOff(true, true);
			camLook.target = null;
			camFollow.target = null;
			SetInterior();
			camInterior.SetWindow(acfData[tIndex].PanelType, acfData[tIndex].WindowType, acfData[tIndex].interiorView);

			if(sounds2D != null) {
				sounds2D.SetParams(acfData[tIndex].EngineType, acfData[tIndex].aircraftStatus, acfData[tIndex].flapsPosition, camInterior.wndIndex, acfData[tIndex].currentSpeed, acfData[tIndex].engines.engines[0].runPitch, acfData[tIndex].onFlight, acfData[tIndex].collapsed, acfData[tIndex].engines.engines[0].runFactor, true);
			}

			flightFocus = true;
		}
	}

	/// <summary>
	/// Starts the current camera's path control and aims it at the aircraft. The only caller,
	/// PressedView, uses it only when camPathControl is set.
	/// </summary>
	private void SetCamDrone(int tIndex) {
		if(rainVars != null) {
			if(cameraType > 1) {
				rainVars.ClearAll();
			}
		}

		if(MainVars.control3x) {
			Time.timeScale = 1f;
		}

		cameraZoom = false;
		camLabel.SetText(camObjects.camData[cameraIndex].GetTitle());
		CloseWindows();
		cameraType = 4;
		flightIndex = tIndex;
		FullWindowOff(true, true);
		camObjects.camData[cameraIndex].camPathControl.Activate();
		camFollow.target = null;
		camInterior.Clear();

		if(sounds2D != null) {
			sounds2D.SetMute();
		}
		SetInterior();
		camLook.target = acfData[tIndex].mainObject.transform;
		flightFocus = true;
	}

	private void CloseWindows() {
		wndPause.WindowClose();
		wndTry.WindowClose();
		gateBuy.WindowClose();
		wndPurchase.WindowClose();
		if(wndPromo != null) {
			wndPromo.WindowClose();
		}
	}

	/// <summary>
	/// The timetable window is closed on every call; closeRadar decides whether the radar window
	/// closes too, and radarMode is passed to that close.
	/// </summary>
	private void FullWindowOff(bool closeRadar, bool radarMode) {
		if(closeRadar) {
			wndRadarControl.WindowClose(radarMode);
		}

		wndTime.WindowClose();
	}

	/// <summary>
	/// If the gate costs more than the coins held, it opens the purchase window for the shortfall:
	/// price 1200 with 800 held asks for 400. Otherwise a successful purchase unlocks the gate.
	/// </summary>
	private void GateBuyStore() {
		float price = StoreManager.GetItemPrice(gates.gateList[gateBuyIndex].storeName);
		float cash = StoreManager.GetCash();

		if(price > cash) {
			wndPurchase.WindowOpen((price - cash));
		} else {
			if(StoreManager.BuyProduct(gates.gateList[gateBuyIndex].storeName)) {
				if(cashSnd != null) {
					cashSnd.Play();
				}
				GateUnlock(gateBuyIndex);
				titleBar.SetValues(false);
			}
		}
	}

	/// <summary>
	/// Refreshes the command menu and control keys for the selected aircraft. Entry k of a
	/// corresponds to MenuClick case k (0 land, 1 gate, 2 pushback, 3 taxi or runway change, 4 line
	/// up, 5 takeoff, 6 wait or continue). b carries a second per-command flag.
	/// </summary>
	private void MenuCheck() {
		bool[] a = new bool[7];
		bool[] b = new bool[7];
		bool visCheck = false;
		int visCount = 0;

		if(showList.Count > 0 && flightIndex >= 0 && flightIndex < acfData.Count) {
			a[0] = !acfData[flightIndex].canLand && acfData[flightIndex].aircraftStatus == 0 && acfData[flightIndex].collapsed == 0;
			a[1] = acfData[flightIndex].canGate;
			a[2] = !acfData[flightIndex].canPushback && acfData[flightIndex].aircraftStatus == 6;
			// Taxi is offered in status 8 before clearance, or whenever a runway change is still
			// allowed past status 8.
			a[3] = (!acfData[flightIndex].canTaxi && acfData[flightIndex].aircraftStatus == 8) || (acfData[flightIndex].canRwyChange && acfData[flightIndex].aircraftStatus > 8);
			a[4] = !acfData[flightIndex].canAlign && acfData[flightIndex].aircraftStatus == 10;
			a[5] = !acfData[flightIndex].canTakeoff && acfData[flightIndex].aircraftStatus >= 10 && acfData[flightIndex].aircraftStatus <= 12;
			a[6] = acfData[flightIndex].canWait && acfData[flightIndex].aircraftStatus != 5 && acfData[flightIndex].aircraftStatus != 6 && acfData[flightIndex].aircraftStatus != 7 && acfData[flightIndex].aircraftStatus != 8;
			b[0] = true;
			b[1] = acfData[flightIndex].currentGate < 0;
			b[2] = true;
			b[3] = !acfData[flightIndex].canTaxi && acfData[flightIndex].aircraftStatus == 8;
			b[4] = true;
			b[5] = true;
			b[6] = acfData[flightIndex].isWaiting;
			menuVars.SetMenu(acfData[flightIndex].aircraftStatus, a, b, airportLocked, rainVars.isDanger, (!(MainVars.WindowLocked || MainVars.InputLocked)));
		} else {
			a[0] = false;
			a[1] = false;
			a[2] = false;
			a[3] = false;
			a[4] = false;
			a[5] = false;
			a[6] = false;
			b[0] = false;
			b[1] = false;
			b[2] = false;
			b[3] = false;
			b[4] = false;
			b[5] = false;
			b[6] = false;
			menuVars.SetMenu(0, a, b, airportLocked, rainVars.isDanger, (!(MainVars.WindowLocked || MainVars.InputLocked)));
		}

		if(flightIndex >= 0) {
			visCheck |= acfData[flightIndex].canView;
			visCount = acfData[flightIndex].interiorView.Count;
		}

		// Binoculars are enabled only on fixed cameras outside terminal views. Speed-up is enabled
		// only on fixed cameras. Follow needs a viewable aircraft. Interior needs at least one
		// window, or two when already inside so AddIndex can cycle.
		controlKeysScript[1].buttonEnabled = cameraType < 2 && !camObjects.camData[cameraIndex].isTerminalView;
		controlKeysScript[2].buttonEnabled = cameraType < 2;
		controlKeysScript[3].buttonEnabled = (cameraType < 2 || cameraType == 3 || cameraType == 4) && visCheck;
		controlKeysScript[4].buttonEnabled = cameraIndex > 0 || cameraType == 2 || cameraType == 3 || cameraType == 4 || wndRadarControl.IsActive();
		controlKeysScript[5].buttonEnabled = (cameraType == 2 && visCount > 0) || (cameraType == 3 && visCount > 1);
		controlKeysScript[6].buttonEnabled = true;

		controlKeysScript[0].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		controlKeysScript[1].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		controlKeysScript[2].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		controlKeysScript[3].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		controlKeysScript[4].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		controlKeysScript[5].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		controlKeysScript[6].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		if(fireControl != null) {
			controlKeysScript[7].buttonEnabled = true;
			controlKeysScript[7].buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
			controlKeysScript[7].ButtonSet();
			controlKeysScript[7].buttonSelected = fireControl.fireCalled;
			if(blinkCollapse != null) {
				if(blinkCollapse.activeSelf != (collapsedAircraft && !fireControl.fireCalled)) {
					blinkCollapse.SetActive(collapsedAircraft && !fireControl.fireCalled);
				}
			}
		}
		controlKeysScript[1].buttonSelected = cameraZoom;
		controlKeysScript[2].buttonSelected = Time.timeScale > 1f;

		controlKeysScript[0].ButtonSet();
		controlKeysScript[1].ButtonSet();
		controlKeysScript[2].ButtonSet();
		controlKeysScript[3].ButtonSet();
		controlKeysScript[4].ButtonSet();
		controlKeysScript[5].ButtonSet();
		controlKeysScript[6].ButtonSet();

		if(speechControl != null) {
			speechControl.buttonActive = !(MainVars.WindowLocked || MainVars.InputLocked);
		}

		// Toggling the mask only when it disagrees with cameraZoom sets the field of view once per
		// change: 10 when zoomed, cameraFOV otherwise.
		if(binocularMask.activeSelf && !cameraZoom) {
			binocularMask.SetActive(false);
			Camera.main.fieldOfView = cameraFOV;
		} else if(!binocularMask.activeSelf && cameraZoom) {
			binocularMask.SetActive(true);
			Camera.main.fieldOfView = 10f;
		}
	}

	/// <summary>
	/// Finds the board row showing an acfData index by linear search. It returns -1 when the
	/// aircraft is not listed.
	/// </summary>
	private int GetIndex(int acfID) {
		int i;
		int j = -1;
		for(i = 0; i < showList.Count; i++) {
			if(showList[i] == acfID) {
				j = i;
				break;
			}
		}
		return j;
	}

	/// <summary>
	/// Tears down the session: saves level data, destroys fires, aircraft, gates, traffic and
	/// passengers, and frees the livery object. It then sets exitCount to 2 so Update starts the
	/// scene load two seconds later, using exitMode to pick the scene.
	/// </summary>
	public void ExitGame() {
		if(crashSnd != null) {
			crashSnd.Stop();
		}

		MainVars.AirportData[MainVars.CurrentAirport].LevelFail = false;
		weather.ClearLights();
		SetCamNull(true);
		MainVars.AirportData[MainVars.CurrentAirport].SaveLevel();
		
		if(fireControl != null) {
			fireControl.DestroyFire();
		}
		FullWindowOff(true, true);
		for(int i = 0; i < acfData.Count; i++) {
			acfData[i].KillAll();
		}

		listVars.Clear();
		
		if(towerMonitor3 != null) {
			towerMonitor3.DataClear();
		}
		
		if(gates != null) {
			gates.KillAll();
		}

		if(roadControl != null) {
			roadControl.killAll = true;
		}

		if(trainControl != null) {
			trainControl.killAll = true;
		}

		if(wndRadarControl != null) {
			wndRadarControl.RadarClear();
		}

		if(walkPax!=null) {
			for(int i = 0; i < walkPax.Length; i++) {
				walkPax[i].PaxKill();
			}
		}

		exitCount = 2f;
		if(LiveriesObject != null) {
			Destroy(LiveriesObject);
		}

		Liveries = null;
		CloseWindows();
	}

	/// <summary>
	/// Only marks the reload target; the scene change itself happens once ExitGame has run and
	/// exitCount expires.
	/// </summary>
	public void ReloadGame() {
		exitMode = 1;
	}

	/// <summary>
	/// Spends coins to undo a crash, or opens the purchase window for the shortfall. Each status-16
	/// aircraft frees its row (status 99), its gate and its radar slot, and i is stepped back after
	/// RemoveAt so the next aircraft is not skipped.
	/// </summary>
	private void ResumeFromCrash() {
		float cash = StoreManager.GetCash();
		if(resumePrice > cash) {
			wndPurchase.WindowOpen((resumePrice - cash));
		} else {
			touchFinger = -1f;
			padSelected = -1;
			for(int i = 0; i < acfData.Count; i++) {
				if(acfData[i].aircraftStatus == 16) {
					timeTable[acfData[i].timeTableIndex].Status = 99;
					if(acfData[i].currentGate >= 0) {
						gates.gateList[acfData[i].currentGate].GateUnselect();
					}
					if(fireControl != null) {
						if(acfData[i].collapsed > 0) {
							fireControl.DestroyFire();
						}
					}
					wndRadarControl.RemoveAircraft(i);
					acfData[i].KillAll();
					acfData.RemoveAt(i);
					i--;
				}
			}
			// The list must be rebuilt right after the removals, because showList still holds the
			// old acfData indices.
			CalcList(false);
			flightIndex = -1;
			FullWindowOff(true, true);
			SetCamLook(0, false);
			MainVars.AirportData[MainVars.CurrentAirport].LevelFail = false;
			RefreshTimetable = true;
			refreshList = true;
			crashed = false;
			noseCrash = false;
			noRescue = false;
			crashAction = false;
			crashWindow = false;
			MainVars.PauseAll = false;
			SetIndexPosition();
			CloseWindows();

			if(crashSnd != null) {
				crashSnd.Stop();
			}
			if(cashSnd != null) {
				cashSnd.Play();
			}
			wndMessage.MsgEnd();
			StoreManager.TakeItem("currency_coins", resumePrice);
			// The price doubles after each resume: 600, 1200, 2400 and so on, held at 100000.
			resumePrice *= 2f;
			if(resumePrice > 100000f) {
				resumePrice = 100000f;
			}
			titleBar.SetValues(false);
			MainVars.SaveVars(true);
		}
	}

	/// <summary>
	/// If the purchase window was opened from the crash screen, closing it reopens the try-again
	/// window with the current price.
	/// </summary>
	public void PurchaseExit() {
		if(crashWindow) {
			CloseWindows();
			wndTry.WindowOpen(resumePrice);
		}
		titleBar.SetValues();
	}

	public void PurchaseOK() {
		MainVars.SaveVars(true);
		PurchaseExit();
	}

	public void DataLoad() {
		loadingBar.SetValue(async.progress);
	}

	/// <summary>
	/// Removes finished aircraft (status 15) and rebuilds showList. It refills the board only if
	/// the row order changed or forceRefresh is set.
	/// </summary>
	private void CalcList(bool forceRefresh) {
		int i;
		bool refresh = false;
		List<int> bShowList = new List<int>();

		for(i = 0; i < showList.Count; i++) {
			bShowList.Add(showList[i]);
		}
		showList.Clear();

		tableRefresh = true;

		// Walks backward so removals do not shift entries not yet visited. A removed aircraft
		// below the selection moves flightIndex down by one: with flightIndex 5 and aircraft 2
		// removed, it becomes 4. Removing the selected aircraft resets the camera.
		for(i = acfData.Count - 1; i >= 0; i--) {
			if(acfData[i].aircraftStatus == 15) {
				if(flightIndex == i) {
					flightIndex = -1;
					FullWindowOff(true, true);
					SetCamNull(true);
				} else {
					if(flightIndex > i) {
						flightIndex--;
					}
				}

				if(fireControl != null) {
					if(acfData[i].collapsed > 0) {
						fireControl.DestroyFire();
					}
				}

				wndRadarControl.RemoveAircraft(i);
				acfData[i].KillAll();
				acfData.RemoveAt(i);
			}
		}

		// Groups rows by agent in agentList order and lists only enabled agents. Within each
		// group, alerting aircraft come first, and both passes take acfData in reverse order.
		for(i = 0; i < MainVars.AirportData[MainVars.CurrentAirport].agentList.Count; i++) {
			if(MainVars.AirportData[MainVars.CurrentAirport].agentList[i].agentEnabled) {
				for(int j = acfData.Count - 1; j >= 0; j--) {
					if(acfData[j].agentIndex == i && (acfData[j].listShow && acfData[j].aircraftStatus != 15 && acfData[j].GetAlert())) {
						showList.Add(j);
					}
				}

				for(int j = acfData.Count - 1; j >= 0; j--) {
					if(acfData[j].agentIndex == i && (acfData[j].listShow && acfData[j].aircraftStatus != 15 && !acfData[j].GetAlert())) {
						showList.Add(j);
					}
				}
			}
		}

		// Compares the new order with the previous one, so a fill happens only when the count or
		// any position differs.
		refresh = (bShowList.Count != showList.Count) || forceRefresh;
		if(!refresh) {
			for(i = 0; i < showList.Count; i++) {
				if(showList[i] != bShowList[i]) {
					refresh = true;
					break;
				}
			}
		}

		if(refresh) {
			if(towerMonitor3 != null) {
				towerMonitor3.DataClear();
			}
			listVars.ListFill(showList.Count);
		}

		refreshList = false;
		tableRefresh = false;
	}

	private void SetIndexPosition() {
		int j = GetIndex(flightIndex);
		if(j >= 0) {
			listVars.SetPosition(j);
		}
	}

	/// <summary>
	/// Spawns the cached next arrival once its StartTime has passed and the airport is not locked.
	/// A cached row whose status is no longer 0 is dropped so the next call searches again.
	/// </summary>
	private void CalcStart(bool trk0) {
		int track;
		int listItem = 0;
		float income;
		if(!airportLocked) {
			if(nextFlight < 0) {
				FindNextFlight();
			}
			if(nextFlight >= 0) {
				if(timeTable[nextFlight].Status == 0) {
					if(timeTable[nextFlight].StartTime < flightTime) {
						Resources.UnloadUnusedAssets();
						track = 0;
						listItem = timeTable[nextFlight].ListItem;
						income = Liveries.aircraftData[liveryList[listItem].aircraft].incomeLand * incomeFactor;
						AircraftControl newAircraft;
						GameObject acfObject = ResourceData.ObjectLoad(Liveries.aircraftData[liveryList[listItem].aircraft].meshPath + Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery].objectPrefix);
						// Track 1 is used only when takeoff calls are needed and the caller
						// reports track 0 as unavailable.
						if(wndRadarControl.NeedCallTakeoff() && !trk0) {
							track = 1;
						}
						acfObject.SetActive(true);
						newAircraft = acfObject.GetComponent<AircraftControl>();
						newAircraft.groundAlt = transform.position.y;
						newAircraft.gates = gates;
						if(towerMonitor1 != null) {
							newAircraft.mapPosition = towerMonitor1;
						}
						newAircraft.StartPoint = StartPoint;

						newAircraft.Create(Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery], Liveries.aircraftData[liveryList[listItem].aircraft].landingType, income, timeTable[nextFlight].ArriveID, Liveries.aircraftData[liveryList[listItem].aircraft].camDistance, Liveries.aircraftData[liveryList[listItem].aircraft].camHeight, Liveries.aircraftData[liveryList[listItem].aircraft].lightMapPath, Liveries.aircraftData[liveryList[listItem].aircraft].landingMapPath, Liveries.aircraftData[liveryList[listItem].aircraft].lightMapPath2, Liveries.aircraftData[liveryList[listItem].aircraft].landingMapPath2, turbulenceSpeedFactor);
						newAircraft.pilotVoice = TTSVoice.GetRandomVoice();
						// Emergencies need both the aircraft and the airport to allow collapse.
						// Outside test forcing, they also need collapseTime to have run out. Then
						// a roll of 980 to 999 (2%) triggers one, or 850 to 999 (15%) when
						// emergencyRate is non-zero.
						bool emergSet = false;
						emergSet |= newAircraft.canCollapse && canCollapse && TestVersion.isActive && TestVersion.forceCollapse;
						if(newAircraft.canCollapse && canCollapse && MainVars.collapseTime <= 0f) {
							if(MainVars.emergencyRate == 0) {
								emergSet |= UnityEngine.Random.Range(0, 1000) >= 980;
							} else {
								emergSet |= UnityEngine.Random.Range(0, 1000) >= 850;
							}
						}
						newAircraft.FlightStart(track, runway, canCollapse, emergSet, 0);
						newAircraft.timeTableIndex = nextFlight;
						newAircraft.gateTime = timeTable[nextFlight].GateTime;
						acfData.Add(newAircraft);
						newAircraft.runwayDest = rwyList[runway + (newAircraft.currentTrack * 2)];
						if(emergSet) {
							wndVoice.PlayMessage(newAircraft.pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[newAircraft.agentIndex].agentName, weather.dayManager.Cycle.Hour, newAircraft.flightCode, (newAircraft.landingType==3), LangData.GetStringSpeech("atc_mayday_speech"), string.Empty, string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[newAircraft.agentIndex].agentName + " " + newAircraft.flightCode, LangData.GetStringText("atc_mayday_text"), false, true, false);
						} else {
							wndVoice.PlayMessage(newAircraft.pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[newAircraft.agentIndex].agentName, weather.dayManager.Cycle.Hour, newAircraft.flightCode, (newAircraft.landingType==3), LangData.GetStringSpeech("atc_req_final_speech"), rwyList[runway + (newAircraft.currentTrack * 2)], string.Empty, string.Empty, MainVars.AirportData[MainVars.CurrentAirport].agentList[newAircraft.agentIndex].agentName + " " + newAircraft.flightCode, LangData.GetStringText("atc_req_final_text") + " RWY " + rwyList[runway + (newAircraft.currentTrack * 2)], false, true, true);
						}

						refreshList = true;
						RefreshTimetable = true;

						// Status 1 removes the row from FindNextFlight's candidates, so the same
						// row is not spawned twice.
						timeTable[nextFlight].Status = 1;

						Vector3 pos = newAircraft.gameObject.transform.position;
						Vector3 rot = newAircraft.gameObject.transform.eulerAngles;
						if(wndRadarControl) {
							wndRadarControl.AddAircraft(pos.x, pos.z, rot.y);
						}
					}
				} else {
					nextFlight = -1;
				}
			}
		}
	}

	/// <summary>
	/// Picks the status-0 row with the earliest StartTime, or -1 if none. The search limit of
	/// flightTime plus 999999 means any realistic start time qualifies.
	/// </summary>
	private void FindNextFlight() {
		int i;
		float totaltime = flightTime + 999999f;
		int j = -1;
		for(i = 0; i < timeTable.Count; i++) {
			if(timeTable[i].StartTime < totaltime && timeTable[i].Status == 0) {
				totaltime = timeTable[i].StartTime;
				j = i;
			}
		}
		nextFlight = j;
	}

	/// <summary>
	/// Builds the day's schedule in three passes: one row per gate in random gate order, then rows
	/// until the clock reaches 86400, always using the gate that has waited longest, then spawning
	/// the aircraft whose rows start parked. It ends by refreshing the timetable, gates, list and
	/// camera.
	/// </summary>
	private void CreateTimetable() {

		int i;

		List<int> GAir = new List<int>();
		List<int> GHel = new List<int>();
		List<int> GSeaplane = new List<int>();
		List<int> GAmphibian = new List<int>();
		List<int> GRoller = new List<int>();
		List<int> GAll = new List<int>();

		List<int> BAir = new List<int>();
		List<int> BHel = new List<int>();
		List<int> BSeaplane = new List<int>();
		List<int> BAmphibian = new List<int>();
		List<int> BRoller = new List<int>();
		List<int> BAll = new List<int>();

		List<LiveryList> PromoList = new List<LiveryList>();

		// Must run first, because it sets the Selected flags tested below.
		ReadAircraftSelected();

		BAir.Clear();
		BHel.Clear();
		BSeaplane.Clear();
		BAmphibian.Clear();
		BRoller.Clear();
		GAir.Clear();
		GHel.Clear();
		GSeaplane.Clear();
		GAmphibian.Clear();
		GRoller.Clear();
		liveryList.Clear();
		PromoList.Clear();
		timeTable.Clear();

		// Liveries whose productID ends in '_0' go into the B pools through PromoList. The others
		// count only if selected and owned, and go into the G pools through liveryList. By landing
		// type: 0 into Air, 1 into Air and Roller, 2 into Seaplane and All, 3 into Hel, 4 into
		// Amphibian, 5 into All.
		for(i = 0; i < Liveries.aircraftData.Count; i++) {
			for(int j = 0; j < Liveries.aircraftData[i].liveries.Count; j++) {
				if(Liveries.aircraftData[i].liveries[j].productID.Substring((Liveries.aircraftData[i].liveries[j].productID.Length - 2)) == "_0") {
					PromoList.Add(new LiveryList(i, j));
					switch(Liveries.aircraftData[i].landingType) {
						case 0:
							BAir.Add((PromoList.Count - 1));
							break;
						case 1:
							BAir.Add((PromoList.Count - 1));
							BRoller.Add((PromoList.Count - 1));
							break;
						case 2:
							BSeaplane.Add((PromoList.Count - 1));
							BAll.Add((PromoList.Count - 1));
							break;
						case 3:
							BHel.Add((PromoList.Count - 1));
							break;
						case 4:
							BAmphibian.Add((PromoList.Count - 1));
							break;
						case 5:
							BAll.Add((PromoList.Count - 1));
							break;
					}
				} else {
					if(Liveries.aircraftData[i].liveries[j].Selected) {
						if(StoreManager.IsOwn(Liveries.aircraftData[i].liveries[j].productID)) {
							liveryList.Add(new LiveryList(i, j));
							switch(Liveries.aircraftData[i].landingType) {
								case 0:
									GAir.Add((liveryList.Count - 1));
									break;
								case 1:
									GAir.Add((liveryList.Count - 1));
									GRoller.Add((liveryList.Count - 1));
									break;
								case 2:
									GSeaplane.Add((liveryList.Count - 1));
									GAll.Add((liveryList.Count - 1));
									break;
								case 3:
									GHel.Add((liveryList.Count - 1));
									break;
								case 4:
									GAmphibian.Add((liveryList.Count - 1));
									break;
								case 5:
									GAll.Add((liveryList.Count - 1));
									break;
							}
						}
					}
				}
			}
		}

		// When any of these pools has fewer than two liveries and '_0' liveries exist, only the
		// short pools get all their '_0' entries appended to liveryList, with G indices pointing
		// at the new positions.
		if(GAir.Count < 2 || GSeaplane.Count < 2 || GRoller.Count < 2 || GAll.Count < 2) {
			if(BAir.Count > 0 || BSeaplane.Count > 0 || BRoller.Count > 0 || BAll.Count > 0) {
				if(GAir.Count < 2) {
					for(i = 0; i < BAir.Count; i++) {
						liveryList.Add(PromoList[BAir[i]]);
						GAir.Add((liveryList.Count - 1));
					}
				}
				if(GSeaplane.Count < 2) {
					for(i = 0; i < BSeaplane.Count; i++) {
						liveryList.Add(PromoList[BSeaplane[i]]);
						GSeaplane.Add((liveryList.Count - 1));
					}
				}
				if(GRoller.Count < 2) {
					for(i = 0; i < BRoller.Count; i++) {
						liveryList.Add(PromoList[BRoller[i]]);
						GRoller.Add((liveryList.Count - 1));
					}
				}
				if(GAll.Count < 2) {
					for(i = 0; i < BAll.Count; i++) {
						liveryList.Add(PromoList[BAll[i]]);
						GAll.Add((liveryList.Count - 1));
					}
				}
			}
		}

		if(GHel.Count < 2 && BHel.Count > 0) {
			for(i = 0; i < BHel.Count; i++) {
				liveryList.Add(PromoList[BHel[i]]);
				GHel.Add((liveryList.Count - 1));
			}
		}

		// '_0' amphibian liveries are added regardless of how many owned ones exist.
		if(BAmphibian.Count > 0) {
			for(i = 0; i < BAmphibian.Count; i++) {
				liveryList.Add(PromoList[BAmphibian[i]]);
				GAmphibian.Add((liveryList.Count - 1));
			}
		}

		// Empty fallbacks: the seaplane pool borrows the roller pool, and the 'all' pool then
		// borrows the seaplane pool.
		if(GSeaplane.Count < 1) {
			for(i = 0; i < GRoller.Count; i++) {
				GSeaplane.Add(GRoller[i]);
			}
		}

		if(GAll.Count < 1) {
			for(i = 0; i < GSeaplane.Count; i++) {
				GAll.Add(GSeaplane[i]);
			}
		}

		// Digit tables for flight numbers. Each walk starts at a random position and advances by
		// 1, 3, 6 and 1 per created flight, wrapping at the table length.
		int[] tSide1 = { 7, 2, 9, 1, 5, 3, 8, 4, 6 };
		int[] tSide2 = { 2, 8, 4, 1, 0, 9, 5, 7, 6, 3 };
		int[] tSide3 = { 9, 3, 0, 6, 4, 1, 8, 5, 7, 2 };
		int[] tFlight = { 6, 2, 8, 4, 0} ;

		int tCoord1 = UnityEngine.Random.Range(0, tSide1.Length);
		int tCoord2 = UnityEngine.Random.Range(0, tSide2.Length);
		int tCoord3 = UnityEngine.Random.Range(0, tSide3.Length);
		int tCoord4 = UnityEngine.Random.Range(0, tFlight.Length);

		List<int> secList = new List<int>();
		List<int> gateList = new List<int>();
		
		float[] gateLock = new float[gates.gateList.Length];
		float totaltime = flightTime + UnityEngine.Random.Range(20, 30);
		float lasttotaltime = totaltime;

		string tFlightStr = string.Empty;
		int tFlightNum = 0;
		int tLandNum = 0;

		float staytime = 275f;
		float incfactor = 2f;
		float gatetimeadd = 0f;

		int listItem = -1;

		int limitCount = maxAircraftCount;

		int gatecount = 0;

		// Ages the spacing by the airport's total aircraft count: staytime loses 0.05 per aircraft
		// and incfactor is multiplied by 0.9995, clamped at maxAircraftTime and 0.9. With 100
		// aircraft, staytime is 270 and incfactor about 1.90.
		for(i = 0; i < MainVars.AirportData[MainVars.CurrentAirport].TotalAircraft; i++) {
			staytime -= 0.05f;
			incfactor *= 0.9995f;
			if(incfactor < 0.9f) {
				incfactor = 0.9f;
			}
			if(staytime < maxAircraftTime) {
				staytime = maxAircraftTime;
			}
		}

		for(i = 0; i < gates.gateList.Length; i++) {
			secList.Add(i);
		}

		// Builds a random gate order by repeatedly drawing a random remaining index.
		for(i = 0; i < gates.gateList.Length; i++) {
			int j = 0;
			if(secList.Count > 1) {
				j = UnityEngine.Random.Range(0, secList.Count);
			}
			gateList.Add(secList[j]);
			secList.RemoveAt(j);
		}

		// Gate type selects the pool: 0 Air, 1 Seaplane, 2 Hel, 3 Amphibian, 4 Roller, 5 All. An
		// empty pool leaves listItem at -1 and no row is made.
		for(i = 0; i < gateList.Count; i++) {
			listItem = -1;
			if(gates.gateList[gateList[i]] != null) {
				switch(gates.gateList[gateList[i]].gateType) {
					case 0:
						if(GAir.Count > 0) {
							listItem = GAir[UnityEngine.Random.Range(0, GAir.Count)];
						}
						break;
					case 1:
						if(GSeaplane.Count > 0) {
							listItem = GSeaplane[UnityEngine.Random.Range(0, GSeaplane.Count)];
						}
						break;
					case 2:
						if(GHel.Count > 0) {
							listItem = GHel[UnityEngine.Random.Range(0, GHel.Count)];
						}
						break;
					case 3:
						if(GAmphibian.Count > 0) {
							listItem = GAmphibian[UnityEngine.Random.Range(0, GAmphibian.Count)];
						}
						break;
					case 4:
						if(GRoller.Count > 0) {
							listItem = GRoller[UnityEngine.Random.Range(0, GRoller.Count)];
						}
						break;
					case 5:
						if(GAll.Count > 0) {
							listItem = GAll[UnityEngine.Random.Range(0, GAll.Count)];
						}
						break;
				}
			}

			if(listItem >= 0 && liveryList.Count > 0 && limitCount > 0) {
				if(listItem >= liveryList.Count) {
					listItem = liveryList.Count - 1;
				}
				tFlightStr = GetFlight(Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery], tSide1[tCoord1], tSide2[tCoord2], tSide3[tCoord3]);
				tFlightNum = tFlight[tCoord4];
				// The departure number is the arrival number plus one, except at gate type 3,
				// where both are the same.
				if(gates.gateList[gateList[i]].gateType == 3) {
					tLandNum = tFlightNum;
				} else {
					tLandNum = tFlightNum + 1;
				}

				tCoord1 += 1;
				tCoord2 += 3;
				tCoord3 += 6;
				tCoord4 += 1;
				if(tCoord1 >= tSide1.Length) {
					tCoord1 -= tSide1.Length;
				}
				if(tCoord2 >= tSide2.Length) {
					tCoord2 -= tSide2.Length;
				}
				if(tCoord3 >= tSide3.Length) {
					tCoord3 -= tSide3.Length;
				}
				if(tCoord4 >= tFlight.Length) {
					tCoord4 -= tFlight.Length;
				}

				// The true flag marks these first-pass rows, which are built from the current
				// flightTime.
				timeTable.Add(new TimetableField(listItem, flightTime, totaltime, tFlightStr + tFlightNum.ToString("0"), Destinations.GetAirport(Liveries.aircraftData[liveryList[listItem].aircraft].landingType, Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery].ICAO), tFlightStr + tLandNum.ToString("0"), Destinations.GetAirport(Liveries.aircraftData[liveryList[listItem].aircraft].landingType, Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery].ICAO), true, arrivalTime));
				gatetimeadd = timeTable[timeTable.Count - 1].GateTime;

				// Open gates get a gate slot at the running time, which then advances by 80% to
				// 100% of staytime. Locked gates get a closed-gate row at the same time without
				// advancing.
				if(!gates.gateList[gateList[i]].GateLocked()) {
					gatecount++;
					timeTable[timeTable.Count - 1].SetGate(totaltime, gateList[i], LangData.GetStringText("menu_gate") + " " + gates.gateList[gateList[i]].gateName, true);
					totaltime += UnityEngine.Random.Range(staytime * 0.8f, staytime);
				} else {
					timeTable[timeTable.Count - 1].SetGateClosed(totaltime, gateList[i], LangData.GetStringText("menu_gate") + " " + gates.gateList[gateList[i]].gateName);
				}

				// GateTime is rewritten as the time from now until departure. gateLock keeps the
				// earliest time the gate can be reused: departure time with the original gate time
				// stretched by incfactor.
				timeTable[timeTable.Count - 1].GateTime = timeTable[timeTable.Count - 1].DepartureTime - flightTime;
				gateLock[gateList[i]] = timeTable[timeTable.Count - 1].DepartureTime - gatetimeadd + (gatetimeadd * incfactor);
				limitCount -= 1;
			} else {
				// The loop stops early only on a gate without a usable livery once limitCount has
				// reached 0.
				if(limitCount == 0) {
					break;
				}
			}
			// Each gate visited shortens the spacing by 2 and multiplies incfactor by 0.97, with
			// the same floors.
			staytime -= 2f;
			incfactor *= 0.97f;
			if(staytime < maxAircraftTime) {
				staytime = maxAircraftTime;
			}
			if(incfactor < 0.9f) {
				incfactor = 0.9f;
			}
		}

		// Fills the rest of the day, up to 86400 flightTime units. Each step takes the unlocked
		// gate whose lock time is furthest behind lasttotaltime. Since tlocking starts at 0, gates
		// still locked in the future are skipped, and on ties the later gate in gateList wins.
		while(lasttotaltime < 86400) {
			float tlocking = 0f;
			int tgateindex = -1;

			for(i = 0; i < gateList.Count; i++) {
				if(gates.gateList[gateList[i]] != null) {
					if(!gates.gateList[gateList[i]].GateLocked()) {
						float tdelay = lasttotaltime - gateLock[gateList[i]];
						if(tdelay >= tlocking) {
							tlocking = tdelay;
							tgateindex = gateList[i];
						}
					}
				}
			}

			if(tgateindex >= 0) {
				listItem = -1;
				switch(gates.gateList[tgateindex].gateType) {
					case 0:
						if(GAir.Count > 0) {
							listItem = GAir[UnityEngine.Random.Range(0, GAir.Count)];
						}
						break;
					case 1:
						if(GSeaplane.Count > 0) {
							listItem = GSeaplane[UnityEngine.Random.Range(0, GSeaplane.Count)];
						}
						break;
					case 2:
						if(GHel.Count > 0) {
							listItem = GHel[UnityEngine.Random.Range(0, GHel.Count)];
						}
						break;
					case 3:
						if(GAmphibian.Count > 0) {
							listItem = GAmphibian[UnityEngine.Random.Range(0, GAmphibian.Count)];
						}
						break;
					case 4:
						if(GRoller.Count > 0) {
							listItem = GRoller[UnityEngine.Random.Range(0, GRoller.Count)];
						}
						break;
					case 5:
						if(GAll.Count > 0) {
							listItem = GAll[UnityEngine.Random.Range(0, GAll.Count)];
						}
						break;
				}
				if(listItem >= 0) {
					tFlightStr = GetFlight(Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery], tSide1[tCoord1], tSide2[tCoord2], tSide3[tCoord3]);
					tFlightNum = tFlight[tCoord4];
					if(gates.gateList[tgateindex].gateType == 3) {
						tLandNum = tFlightNum;
					} else {
						tLandNum = tFlightNum + 1;
					}

					tCoord1 += 1;
					tCoord2 += 3;
					tCoord3 += 6;
					tCoord4 += 1;
					if(tCoord1 >= tSide1.Length) {
						tCoord1 -= tSide1.Length;
					}
					if(tCoord2 >= tSide2.Length) {
						tCoord2 -= tSide2.Length;
					}
					if(tCoord3 >= tSide3.Length) {
						tCoord3 -= tSide3.Length;
					}
					if(tCoord4 >= tFlight.Length) {
						tCoord4 -= tFlight.Length;
					}

					// Rows from this pass use the first three characters of the generated code to
					// choose the origin and destination, and pass false where the first pass
					// passed true.
					timeTable.Add(new TimetableField(listItem, flightTime, lasttotaltime, tFlightStr + tFlightNum.ToString("0"), Destinations.GetAirport(Liveries.aircraftData[liveryList[listItem].aircraft].landingType, tFlightStr.Substring(0, 3)), tFlightStr + tLandNum.ToString("0"), Destinations.GetAirport(Liveries.aircraftData[liveryList[listItem].aircraft].landingType, tFlightStr.Substring(0, 3)), false, arrivalTime));
					gateLock[tgateindex] = timeTable[timeTable.Count - 1].DepartureTime - timeTable[timeTable.Count - 1].GateTime + (timeTable[timeTable.Count - 1].GateTime * incfactor);
				}
			}

			// With takeoff calls needed, flights are spaced at half the stay time.
			if(wndRadarControl.NeedCallTakeoff()) {
				lasttotaltime += staytime * 0.5f;
			} else {
				lasttotaltime += staytime;
			}
			staytime -= 2;
			incfactor *= 0.97f;
			if(staytime < maxAircraftTime) {
				staytime = maxAircraftTime;
			}
			if(incfactor < 0.9f) {
				incfactor = 0.9f;
			}
		}

		int acfIndex = 0;
		// Rows left in status 3 or 98 get aircraft placed straight at their gates through
		// DarkStart. Status 3 passes its GateTime and true, 98 passes 0 and false. Walking
		// backward, acfIndex ends on the status-3 row with the lowest timetable index, and the
		// camera starts there.
		for(i = (timeTable.Count - 1); i >= 0; i--) {
			if(timeTable[i].Status == 3 || timeTable[i].Status == 98) {
				listItem = timeTable[i].ListItem;
				float income = Liveries.aircraftData[liveryList[listItem].aircraft].incomeLand * incomeFactor;
				GameObject acfObject = ResourceData.ObjectLoad(Liveries.aircraftData[liveryList[listItem].aircraft].meshPath + Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery].objectPrefix);
				if(acfObject == null) {
					Debug.Log(Liveries.aircraftData[liveryList[listItem].aircraft].meshPath + Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery].objectPrefix);
				}
				acfObject.SetActive(true);
				AircraftControl newAircraft = acfObject.GetComponent<AircraftControl>();
				newAircraft.groundAlt = transform.position.y;
				newAircraft.gates = gates;
				if(towerMonitor1 != null) {
					newAircraft.mapPosition = towerMonitor1;
				}
				newAircraft.StartPoint = StartPoint;

				newAircraft.Create(Liveries.aircraftData[liveryList[listItem].aircraft].liveries[liveryList[listItem].livery], Liveries.aircraftData[liveryList[listItem].aircraft].landingType, income, timeTable[i].DepartureID, Liveries.aircraftData[liveryList[listItem].aircraft].camDistance, Liveries.aircraftData[liveryList[listItem].aircraft].camHeight, Liveries.aircraftData[liveryList[listItem].aircraft].lightMapPath, Liveries.aircraftData[liveryList[listItem].aircraft].landingMapPath, Liveries.aircraftData[liveryList[listItem].aircraft].lightMapPath2, Liveries.aircraftData[liveryList[listItem].aircraft].landingMapPath2, turbulenceSpeedFactor);
				newAircraft.pilotVoice = TTSVoice.GetRandomVoice();
				newAircraft.timeTableIndex = i;
				newAircraft.gateTime = timeTable[i].GateTime;

				if(timeTable[i].Status == 3) {
					newAircraft.DarkStart(runway, timeTable[i].GateNum, timeTable[i].GateTime, true, canCollapse, gates.gateList[timeTable[i].GateNum].agentIndex);
				} else {
					newAircraft.DarkStart(runway, timeTable[i].GateNum, 0f, false, canCollapse, gates.gateList[timeTable[i].GateNum].agentIndex);
				}
				if(timeTable[i].Status == 3) {
					acfIndex = acfData.Count;
				}
				acfData.Add(newAircraft);

				Vector3 pos = newAircraft.gameObject.transform.position;
				Vector3 rot = newAircraft.gameObject.transform.eulerAngles;
				if(wndRadarControl) {
					wndRadarControl.AddAircraft(pos.x, pos.z, rot.y);
				}
			}
		}
		gateCount = gatecount;
		SetTimetable();
		CheckGates();
		CalcList(false);
		SetCamLook(acfIndex, false);
		SetIndexPosition();
		// Everything was just refreshed directly, so the pending refresh flags are cleared to
		// avoid a second rebuild in the next Update.
		RefreshTimetable = false;
		refreshList = false;
	}

	/// <summary>
	/// Picks a prefix from the list built from the livery's ICAO field with ';' as separator and
	/// appends three digits. Two prefixes give 50/50 odds. Three give about 34/33/33 for indices
	/// 0/1/2, since rolls below 330 give 2 and 330 to 659 give 1. Four give 25% each. Any other
	/// count uses the first prefix.
	/// </summary>
	private string GetFlight(AircraftLiveries livery, int digit1, int digit2, int digit3) {
		List<string> prefs = MainVars.GetParams(livery.ICAO, ";");
		int prefixIndex = 0;
		int roll = UnityEngine.Random.Range(0, 1000);
		switch(prefs.Count) {
			case 2:
				if(roll >= 500) {
					prefixIndex = 1;
				}
				break;
			case 3:
				if(roll < 660) {
					prefixIndex = 1;
				}
				if(roll < 330) {
					prefixIndex = 2;
				}
				break;
			case 4:
				if(roll < 750) {
					prefixIndex = 1;
				}
				if(roll < 500) {
					prefixIndex = 2;
				}
				if(roll < 250) {
					prefixIndex = 3;
				}
				break;
		}
		return prefs[prefixIndex] + digit1.ToString("0") + digit2.ToString("0") + digit3.ToString("0");
	}

	/// <summary>
	/// Formats flightTime units as HH:MM, with 900 units per hour. Values above 86400 are wrapped
	/// first, and the hour is taken modulo 24. Example: 13950 is 15.5 hours, shown as "15:30".
	/// </summary>
	private string TimetableHour(float tClock) {
		while(tClock > 86400f) {
			tClock -= 86400f;
		}

		float tClockHours = tClock / 900f;
		float tHours = Mathf.Floor(tClockHours);
		float tMinutes = Mathf.Floor((tClockHours - tHours) * 60f);
		while(tHours >= 24f) {
			tHours -= 24f;
		}
		return tHours.ToString("00") + ":" + tMinutes.ToString("00");
	}

	/// <summary>
	/// Adds the gate to the usable count and rechecks the level requirement. If the gate reports
	/// full, the first aircraft assigned to it has its row reopened and is restarted there with
	/// half the row's gate time.
	/// </summary>
	private void GateUnlock(int gateIndex) {
		int i;
		gates.gateList[gateIndex].GateUnlock();
		gateCount += 1;
		CheckGates();

		if(gates.gateList[gateIndex].GateFull()) {
			for(i = 0; i < acfData.Count; i++) {
				if(acfData[i].currentGate == gateIndex) {
					timeTable[acfData[i].timeTableIndex].OpenGate(flightTime);
					acfData[i].DarkStart(runway, gateIndex, timeTable[acfData[i].timeTableIndex].GateTime * 0.5f, true, false, gates.gateList[gateIndex].agentIndex);
					RefreshTimetable = true;
					break;
				}
			}
			CalcList(false);
		}

		MainVars.SaveVars(true);
	}

	/// <summary>
	/// Takes the Gates value of the last row whose Level is at or below the current level. Example:
	/// rows (0,2), (3,4), (6,6) at level 4 give 4. gateNeeded holds that required total while
	/// gateCount is lower, and 0 otherwise.
	/// </summary>
	private void CheckGates() {
		int i;
		int j = 0;

		if(gateTable != null) {
			for(i = 0; i < gateTable.Length; i++) {
				if(gateTable[i].Level <= MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel) {
					j = gateTable[i].Gates;
					continue;				
				}
				break;
			}
		}

		if(j <= gateCount) {
			gateNeeded = 0;
		} else {
			gateNeeded = j;
		}
	}

	/// <summary>
	/// Reads, for each store aircraft, a per-airport string of '1'/'0' characters from player
	/// prefs. It pads the string with '1' up to this airport's position and uses the character at
	/// that position. It then marks liveries Selected and derives incomeFactor from the number
	/// selected.
	/// </summary>
	private void ReadAircraftSelected() {
		int i = MainVars.CurrentAirport + 1;
		List<string> storeCodes = StoreManager.GetAircraftList();
		List<string> tCodes = new List<string>();

		tCodes.Clear();
		float selAircraft = 0f;
		for(int j = 0; j < storeCodes.Count; j++) {
			string aircraftCode = string.Empty;
			if(ZPlayerPrefs.HasKey("UATC.aircraftlist." + storeCodes[j])) {
				aircraftCode = ZPlayerPrefs.GetString("UATC.aircraftlist." + storeCodes[j]);
			}

			if(aircraftCode.Length < i) {
				for(int z = 0, zlen = (i - aircraftCode.Length); z < zlen; z++) {
					aircraftCode += "1";
				}
				ZPlayerPrefs.SetString("UATC.aircraftlist." + storeCodes[j], aircraftCode);
			}
			if(StoreManager.IsOwn(storeCodes[j])) {
				if(aircraftCode.Substring((i - 1), 1) == "1") {
					tCodes.Add(storeCodes[j]);
				}
			}
		}

		for(int j = 0; j < Liveries.aircraftData.Count; j++) {
			for(int k = 0; k < Liveries.aircraftData[j].liveries.Count; k++) {
				// With at least one selected owned aircraft, only those liveries are selected,
				// plus the '_0' ones while fewer than two are chosen. With none, only the '_0'
				// liveries are selected.
				if(tCodes.Count > 0) {
					Liveries.aircraftData[j].liveries[k].Selected = false;
					if(Liveries.aircraftData[j].liveries[k].productID.Substring((Liveries.aircraftData[j].liveries[k].productID.Length - 2)) == "_0") {
						Liveries.aircraftData[j].liveries[k].Selected = Liveries.aircraftData[j].liveries[k].Selected || tCodes.Count < 2;
					} else {
						for(int z = 0; z < tCodes.Count; z++) {
							if(tCodes[z] == Liveries.aircraftData[j].liveries[k].productID) {
								Liveries.aircraftData[j].liveries[k].Selected = true;
								selAircraft += 1;
								break;
							}
						}
					}
				} else {
					if(Liveries.aircraftData[j].liveries[k].productID.Substring((Liveries.aircraftData[j].liveries[k].productID.Length - 2)) == "_0") {
						Liveries.aircraftData[j].liveries[k].Selected = true;
					} else {
						Liveries.aircraftData[j].liveries[k].Selected = false;
					}
				}
			}
		}

		// incomeFactor is (selected + 2) / 5, clamped to the range 1 to 5. Eight selected liveries
		// give 2, three give 1, and thirty give 6.4, which is cut to 5.
		incomeFactor = (selAircraft + 2f) / 5f;
		if(incomeFactor < 1f) {
			incomeFactor = 1f;
		}

		if(incomeFactor > 5f) {
			incomeFactor = 5f;
		}
	}

	/// <summary>
	/// Returns true when this aircraft should brake. That requires: it is not waiting, it moves
	/// slower than 4, its status is 0 on the ground or 2, 9, 11 or 13, and some other aircraft
	/// slower than 3 has a stop sensor within the larger of the two sensor radii inside this
	/// aircraft's sensor cone.
	/// </summary>
	private bool TrafficDetection(int colIndex) {
		int i;
		int otherStatus;
		int otherGate;
		bool mustBrake = false;
		float reach;
		float n;
		Vector3 fpos;
		Vector3 pos;
		float ang;

		int status = acfData[colIndex].aircraftStatus;

		if (status < 15) {
			if(!acfData[colIndex].isWaiting) {
				int gate = acfData[colIndex].currentGate;
				bool onFlight = acfData[colIndex].onFlight;
				if ((status == 0 && !onFlight) || status == 2 || status == 9 || status == 11 || status == 13) {
					if (acfData[colIndex].currentSpeed < 4f) {
						fpos = acfData[colIndex].stopSensors[0].transform.forward;
						pos = acfData[colIndex].stopSensors[0].transform.position;
						ang = acfData[colIndex].sensorAngle;
						pos.y = 0f;

						for (i = 0; i < acfData.Count; i++) {
							otherStatus = acfData[i].aircraftStatus;
							if (otherStatus < 15) {
								if (i != colIndex && acfData[i].currentSpeed < 3f) {
									reach = acfData[colIndex].sensorRadius;
									otherGate = acfData[i].currentGate;
									n = acfData[i].sensorRadius;
									if (n > reach) {
										reach = n;
									}
									// && binds tighter than ||, so this reads: (this is taxiing
									// and the other is in 2, 3 or 4) OR ((this is taxiing with a
									// gate, or this is not in 2, 3 or 4) AND (the other is taxiing
									// with a gate, or in 3, 7 to 13, 17 or 18)).
									if ((status == 2 && (otherStatus == 2 || otherStatus == 3 || otherStatus == 4)) || ((status == 2 && gate >= 0) || (status != 2 && status != 3 && status != 4)) && ((otherStatus == 2 && otherGate >= 0) || (otherStatus == 3 || otherStatus == 7 || otherStatus == 8 || otherStatus == 9 || otherStatus == 10 || otherStatus == 11 || otherStatus == 12 || otherStatus == 13 || otherStatus == 17 || otherStatus == 18))) {
										for (int g = (acfData[i].stopSensors.Length - 1); g >= 0; g--) {
											Vector3 spos = acfData[i].stopSensors[g].position;
											spos.y = 0f;
											if (Vector3.Distance(pos, spos) < reach) {
												n = Mathf.Abs(Vector3.Angle(fpos, spos - pos));
												if (n < ang) {
													mustBrake = true;
													// When the hit is on the other aircraft's front
													// sensor and this aircraft is also inside that
													// sensor's cone and range, the two face each other.
													// Both are set to nose crash unless either has
													// collapsed.
													if (g == 0) {
														Vector3 sfpos = acfData[i].stopSensors[0].forward;
														float nang = Mathf.Abs(Vector3.Angle(sfpos, pos - spos));
														float tdist = Vector3.Distance(spos, pos);
														if (tdist < reach && nang < acfData[i].sensorAngle) {
															if (acfData[colIndex].collapsed == 0 && acfData[i].collapsed == 0) {
																acfData[colIndex].SetNoseCrash();
																acfData[i].SetNoseCrash();
															}
														}
													}
												}
											}
											if (mustBrake) {
												break;
											}
										}
									}
								}
							}
							if (mustBrake) {
								break;
							}
						}
					}
				}
			}
		}
		return mustBrake;
	}

	/// <summary>
	/// Every 300 to 899 seconds it rolls a wind speed of 5 to 15, giving windFactor = speed / 16
	/// (12 gives 0.75), and a direction band that depends on the runway. The shown heading then
	/// eases toward that direction at 5 degrees per second.
	/// </summary>
	private void WindCheck() {
		windTime -= Time.deltaTime;
		if(windTime < 0f) {
			windTime = UnityEngine.Random.Range(300, 900);
			windSpeed = UnityEngine.Random.Range(5, 16);
			windFactor = windSpeed / 16f;
			if(runway == 1) {
				windDir = UnityEngine.Random.Range(250, 290);
			} else {
				windDir = UnityEngine.Random.Range(70, 120);
			}
			weather.SetWind(windDir, windSpeed);
		}

		if(windHeading < windDir) {
			windHeading += 5f * Time.deltaTime;
		}
		if(windHeading > windDir) {
			windHeading -= 5f * Time.deltaTime;
		}
		if(windHeading < 0f) {
			windHeading += 360f;
		}
		if(windHeading >= 360f) {
			windHeading -= 360f;
		}

		if(towerMonitor2 != null) {
			towerMonitor2.SetWind(windHeading, windSpeed, runway);
		}
	}

	/// <summary>
	/// When no rain is active, each frame draws one value in 0 to 299999, so each of the four rain
	/// cases has a 1 in 300000 chance per frame. Heavy rain only starts a storm from level 5 on at
	/// non-snow airports, but turbFactor is set in that case either way.
	/// </summary>
	private void RainCheck() {
		if(MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel >= 0) {
			if(!rainVars.isRaining && !rainControl) {
				int typ = UnityEngine.Random.Range(0, 300000);

				if(TestVersion.isActive && TestVersion.forceRain) {
					TestVersion.forceRain = false;
					typ = 22225;
				}
				switch(typ) {
					case 22225: // rain light 
						if(towerMonitor2 != null) {
							towerMonitor2.Precipitation(1);
						}
						MainVars.isRaining = true;
						if(snowAirport) {
							rainAnimator.SetTrigger("Snow");
						} else {
							rainAnimator.SetTrigger("Light");
						}
						turbFactor = UnityEngine.Random.Range(0.3f, 0.7f);
						break;
					case 45780: // rain medium
						if(towerMonitor2 != null) {
							towerMonitor2.Precipitation(1);
						}
						MainVars.isRaining = true;
						if(snowAirport) {
							rainAnimator.SetTrigger("Snow");
						} else {
							rainAnimator.SetTrigger("Medium");
						}
						turbFactor = UnityEngine.Random.Range(0.4f, 0.8f);
						break;
					case 63366: // rain heavy
						if(MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel >= 5 && !snowAirport) {
							if(towerMonitor2 != null) {
								towerMonitor2.Precipitation(2);
							}
							MainVars.isRaining = true;
							rainAnimator.SetTrigger("Storm");
						}
						turbFactor = UnityEngine.Random.Range(0.7f, 1f);
						break;
					case 81774: // rain sustained
						if(towerMonitor2 != null) {
							towerMonitor2.Precipitation(1);
						}
						MainVars.isRaining = true;
						rainAnimator.SetTrigger("Continuous");
						turbFactor = UnityEngine.Random.Range(0.4f, 0.8f);
						break;
				}
			} else { 
				// rainControl marks the first frame rainVars reports rain, and clears along with
				// the shared rain flag and the tower display when it stops.
				if(rainVars.isRaining && !rainControl) {
					rainControl = true;
				} else {
					if(!rainVars.isRaining && rainControl) { 
						rainControl = false;
						MainVars.isRaining = false;
						if(towerMonitor2 != null) {
							towerMonitor2.Precipitation(0);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the auto-selectable camera closest to the position. The current camera's distance is
	/// the starting bar, so the camera changes only when another one is strictly closer.
	/// </summary>
	private int GetCamera(Vector3 acfPos) {
		int ncam = cameraIndex;

		float distcalc = Vector3.Distance(acfPos, camObjects.camData[cameraIndex].camPosition);
		for(int i = 0; i < camObjects.camData.Count; i++) {
			if(camObjects.camData[i].isAutoSelectable) {
				float distance = Vector3.Distance(acfPos, camObjects.camData[i].camPosition);
				if(distance < distcalc) {
					ncam = i;
					distcalc = distance;
				}
			}
		}

		return ncam;
	}

	/// <summary>
	/// Returns true when any UI element is under the screen point; ControlCheck then ignores the
	/// press.
	/// </summary>
	private bool IsPointerOverUIObject(float pointerX, float pointerY) {
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		List<RaycastResult> results = new List<RaycastResult>();
		eventDataCurrentPosition.position = new Vector2(pointerX, pointerY);
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	/// <summary>
	/// Handles the pointer when no window, pause or radar is active. A press raycasts for a gate
	/// pad or a listed aircraft, and otherwise starts a drag. A release opens the gate-buy window
	/// for a pressed pad. Each dragged frame rotates the camera.
	/// </summary>
	private void ControlCheck() {
		int i;
		float dragY;
		float ptouchX;
		float ptouchY;
		float dragX;
		bool ptouchclick = false;
		Ray firstray;
		RaycastHit acfhit;

		if(MainVars.WindowLocked || MainVars.GamePaused || wndRadarControl.IsActive()) {
			touchFinger = -1f;
			padSelected = -1;
		} else {

			Vector3 ctrlPos = inputData.GetPosition();

			ptouchX = ctrlPos.x;
			// Flips Y so that touch coordinates match the top-down touch rectangle.
			ptouchY = Screen.height - ctrlPos.y;

			dragX = ptouchX - touchX;
			dragY = ptouchY - touchY;
			if(inputData.GetButtonDown()) {
				if(!IsPointerOverUIObject(ctrlPos.x, ctrlPos.y)) {
					if(ptouchX >= tchX && ptouchX < (tchX + tchW) && ptouchY >= tchY && ptouchY < (tchY + tchH)) {
						firstray = Camera.main.ScreenPointToRay(ctrlPos);

						if(Physics.Raycast(firstray.origin, firstray.direction, out acfhit, 1000f)) {
							for(i = 0; i < gates.gateList.Length; i++) {
								// Gate pads are found by object name "Pad" plus the gate index,
								// and aircraft by an object name equal to their flight code. A pad
								// match takes priority over an aircraft.
								if(acfhit.transform.name == ("Pad" + i.ToString("0"))) {
									padSelected = i;
									touchFinger = -1f;
									break;
								}
							}
							if(padSelected < 0) {
								for(i = 0; i < showList.Count; i++) {
									if(acfhit.transform.name == acfData[showList[i]].flightCode) {
										if(showList[i] < acfData.Count) {
											// Clicking the current aircraft again does nothing
											// while it is in focus. In follow or interior modes a
											// viewable aircraft is followed, and otherwise looked
											// at.
											if(showList[i] != flightIndex || !flightFocus) {
												if(cameraType == 2 || cameraType == 3) {
													if(acfData[showList[i]].canView) {
														SetCamFollow(showList[i]);
													} else {
														SetCamLook(showList[i]);
													}
												} else {
													SetCamLook(showList[i]);
												}
												SetIndexPosition();
												ptouchclick = true;
											}
										}
									}
								}
							}
						}

						if(padSelected < 0 && !ptouchclick) {
							touchX = ptouchX;
							touchY = ptouchY;
							dragX = 0f;
							dragY = 0f;
							touchFinger = 0f;
						}
					}
				}
			} else { 
				if(inputData.GetButtonUp()) {
					touchFinger = -1f;
					if(padSelected >= 0) {
						gateBuyIndex = padSelected;
						gateBuy.WindowOpen(gates.gateList[gateBuyIndex].storeName, gates.gateList[gateBuyIndex].gateName);
					}
					padSelected = -1;
				} else {
					if(touchFinger >= 0f) {
						touchX = ptouchX;
						touchY = ptouchY;

						if(cameraType != 3 && cameraType != 4) {
							Vector3 viewAngles = Camera.main.transform.localEulerAngles;
							// Dragging a look-at camera first returns to the free view.
							// aircraftSelectEnabled then allows the same aircraft to be selected
							// again from the board.
							if(cameraType == 1) {
								SetCamNull(false);
								aircraftSelectEnabled = true;
							}

							if(cameraType < 2) {
								if(MainVars.reverseCommand) {
									if(cameraZoom) {
										// A full touch-rectangle drag turns the view 80 degrees,
										// or 15 when zoomed: a drag of a tenth of tchW turns it 8
										// degrees. reverseCommand flips the direction, and follow
										// mode always uses the reversed sign.
										viewAngles.x += ((dragY * 15) / tchH);
										viewAngles.y += ((dragX * 15) / tchW);
									} else {
										viewAngles.x += ((dragY * 80) / tchH);
										viewAngles.y += ((dragX * 80) / tchW);
									}
								} else {
									if(cameraZoom) {
										viewAngles.x -= ((dragY * 15) / tchH);
										viewAngles.y -= ((dragX * 15) / tchW);
									} else {
										viewAngles.x -= ((dragY * 80) / tchH);
										viewAngles.y -= ((dragX * 80) / tchW);
									}
								}
							} else {
								viewAngles.x += ((dragY * 80) / tchH);
								viewAngles.y += ((dragX * 80) / tchW);
							}

							if(viewAngles.x < 0f) {
								viewAngles.x += 360f;
							}
							if(viewAngles.y < 0f) {
								viewAngles.y += 360f;
							}
							if(viewAngles.x >= 360f) {
								viewAngles.x -= 360f;
							}
							if(viewAngles.y >= 360f) {
								viewAngles.y -= 360f;
							}
							// Euler angles are normalised to 0 to 360, then pitch is held between
							// 345 (15 degrees up) and 70 degrees down.
							if(viewAngles.x <= 180f && viewAngles.x > 70f) {
								viewAngles.x = 70f;
							}
							if(viewAngles.x > 180f && viewAngles.x < 345f) {
								viewAngles.x = 345f;
							}
							Camera.main.transform.localEulerAngles = (viewAngles);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Offers all unowned gates at 80% of their summed price: three gates at 1000 cost 2400. The
	/// offer only appears if the player can pay it and the price is above zero.
	/// </summary>
	private void GetPromoGates() {
		float tcash = StoreManager.GetCash();
		float gcash = 0f;
		bool show = false;
		for(int i = 0; i < gates.gateList.Length; i++) {
			if(!StoreManager.IsOwn(gates.gateList[i].storeName)) {
				show = true;
				gcash += StoreManager.GetItemPrice(gates.gateList[i].storeName);
			}
		}
		promoPrice = gcash * 0.8f;
			
		if(show && promoPrice <= tcash && promoPrice > 0f) {
			wndPromo.WindowOpen(null, LangData.GetStringText("promo_gate"), ("$" + (gcash.ToString("0"))), ("$" + (promoPrice.ToString("0"))));
		}
	}

	/// <summary>
	/// Charges the promo price, enables every gate's store item, then fades out with exitMode 1 so
	/// that leaving through ExitGame reloads this airport with the new gates.
	/// </summary>
	public void PromoUnlock() {
		if(promoPrice > 0f) {
			StoreManager.TakeItem("currency_coins", promoPrice);
			for(int i = 0; i < gates.gateList.Length; i++) {
				StoreManager.GiveItemEnabled(gates.gateList[i].storeName);
			}
			exitMode = 1;
			titleBar.SetValues(false);
			MainVars.SaveVars(true);
			fadeControl.FadeOut();
		}
	}

	/// <summary>
	/// Enables or disables the main controls according to the window and input locks, then
	/// refreshes the menu. Many windows receive it as their change callback.
	/// </summary>
	public void WindowCheck() {
		pauseButton.buttonInteractable = !(MainVars.WindowLocked || MainVars.InputLocked);
		timeButton.buttonInteractable = !(MainVars.WindowLocked || MainVars.InputLocked);
		listVars.SetActive(!(MainVars.WindowLocked || MainVars.InputLocked));
		wndRadarControl.SetActive(!(MainVars.WindowLocked || MainVars.InputLocked));
		pauseButton.ButtonSet();
		timeButton.ButtonSet();
		MenuCheck();
	}

	public void PressedPause() {
		if(!crashed && !noseCrash && !noRescue) {
			exitMode = 0;
			CloseWindows();
			wndPause.WindowOpen();
		}
	}

	/// <summary>
	/// In fixed modes it steps to the next camera, skipping terminal views unless densityStatic is
	/// set and skipping path cameras when nothing is selected. Mode 4 first drops back to mode 1 so
	/// the step applies.
	/// </summary>
	public void PressedView() {
		if(cameraType == 4) {
			camObjects.camData[cameraIndex].camPathControl.Deactivate();
			cameraType = 1;
		}
		if(cameraType < 2 && !wndRadarControl.IsActive()) {
			cameraIndex++;
			if(cameraIndex >= camObjects.camData.Count) {
				cameraIndex = 0;
			}

			if(!MainVars.densityStatic) {
				while(camObjects.camData[cameraIndex].isTerminalView) {
					cameraIndex += 1;
					if(cameraIndex >= camObjects.camData.Count) {
						cameraIndex = 0;
					}
				}
			}

			if(flightIndex < 0) {
				while(camObjects.camData[cameraIndex].camPathControl != null) {
					cameraIndex += 1;
					if(cameraIndex >= camObjects.camData.Count) {
						cameraIndex = 0;
					}
				}
			}

			if(rainVars != null) {
				rainVars.ClearAll();
			}
		}

		FullWindowOff(true, false);

		if(flightIndex >= 0) {
			if(camObjects.camData[cameraIndex].camPathControl != null) {
				SetCamDrone(flightIndex);
			} else {
				SetCamLook(flightIndex, false);
			}
		} else {
			SetCamNull(true);
		}
	}

	public void PressedBinoculars() {
		FullWindowOff(true, false);
		Time.timeScale = 1f;
		cameraZoom = !cameraZoom;
	}

	/// <summary>
	/// Toggles between normal speed and 4×. Speeding up is refused while a voice message plays if
	/// control3xCalls is set. The SetSpeedUp counter restarts at 10 on each press.
	/// </summary>
	public void PressedSpeed() {
		cameraZoom = false;
		timeAccel = 10f;
		if(Time.timeScale > 1f) {
			Time.timeScale = 1f;
		} else {
			if(!MainVars.control3xCalls || !wndVoice.isTalking) {
				Time.timeScale = 4f;
			}
		}
	}

	public void PressedFollow() {
		FullWindowOff(true, false);
		if(flightIndex >= 0) {
			SetCamFollow(flightIndex);
		}
	}

	public void PressedTower() {
		FullWindowOff(true, false);
		if(cameraType == 4) {
			camObjects.camData[cameraIndex].camPathControl.Deactivate();
			cameraType = 1;
		}
		cameraIndex = 0;

		if(flightIndex >= 0) {
			SetCamLook(flightIndex, false);
		} else {
			SetCamNull(true);
		}

		if(rainVars != null) {
			rainVars.ClearAll();
		}
	}

	/// <summary>
	/// The first press enters the interior view. Further presses cycle windows through AddIndex and
	/// resend the engine sound parameters.
	/// </summary>
	public void PressedInternal() {
		FullWindowOff(true, false);
		if(flightIndex >= 0) {
			cameraZoom = false;
			if(cameraType != 3) {
				SetCamInterior(flightIndex);
			} else {
				camInterior.AddIndex();

				if(sounds2D != null) {
					sounds2D.SetParams(acfData[flightIndex].EngineType, acfData[flightIndex].aircraftStatus, acfData[flightIndex].flapsPosition, camInterior.wndIndex, acfData[flightIndex].currentSpeed, acfData[flightIndex].engines.engines[0].runPitch, acfData[flightIndex].onFlight, acfData[flightIndex].collapsed, acfData[flightIndex].engines.engines[0].runFactor, false);
				}
			}
		}
	}

	/// <summary>
	/// During a real collapse it registers the crew's reaction. Otherwise it starts a false-alarm
	/// penalty of 60, 90, 120, 120 … seconds, during which airportLocked blocks spawns and
	/// clearances.
	/// </summary>
	public void PressedRescue() {
		if(fireControl != null) {
			if(collapsedAircraft) {
				fireControl.RegisterReaction();
			} else {
				falseCollapse = falseCollapseTime;
				falseCollapseTime += 30f;
				if(falseCollapseTime > 120f) {
					falseCollapseTime = 120f;
				}

				if(failSnd != null) {
					failSnd.Play();
				}

				if(wndFalseCall != null) {
					wndFalseCall.SetActive(true);
				}
			}
		}
	}

	public void PressedRadar() {
		if(!wndRadarControl.IsActive()) {
			FullWindowOff(true, false);
			cameraZoom = false;
			wndRadarControl.WindowOpen(false);
		} else {
			FullWindowOff(true, false);
		}
	}

	public void PressedClock() {
		if(!wndTime.IsActive()) {
			FullWindowOff(true, false);
			wndTime.WindowOpen();
			RefreshTimetable = true;
		} else {
			FullWindowOff(true, false);
		}
	}

	public void MenuClick(int index) {
		MenuClick(index, false, 0, 0);
	}
	
	/// <summary>
	/// Applies one menu command to the selected aircraft; indices match the flags built in
	/// MenuCheck. It does nothing if the selection changed since this frame's clickIndex snapshot.
	/// </summary>
	public void MenuClick(int index, bool gateSet, int setGateNum, int setGateVia) {
		if(flightIndex == clickIndex && flightIndex < acfData.Count) {
			switch(index) {
				case 0:
					wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_final_speech"), rwyList[runway + (acfData[flightIndex].currentTrack * 2)], string.Empty, string.Empty, LangData.GetStringText("atc_cld_final_text") + " RWY " + rwyList[runway + (acfData[flightIndex].currentTrack * 2)], LangData.GetStringText("atc_for") + " " + acfData[flightIndex].flightCode, true, true, false);
					acfData[flightIndex].canLand = true;
					int listIndex = GetIndex(flightIndex);
					if(listIndex >= 0) {
						listVars.SetFlightFlag(listIndex, acfData[flightIndex].aircraftStatus, acfData[flightIndex].canLand || acfData[flightIndex].collapsed > 0, acfData[flightIndex].gateName, acfData[flightIndex].runwayDest, acfData[flightIndex].runwayCross);
					}
					break;
				case 1:
					if(gateSet) {
						GateAssign(setGateNum, setGateVia);
					} else {
						// Gate tags: 1 means usable, 0 means the gate type does not fit the
						// landing type, the gate is full or missing, and 2 means locked. Locked
						// overrides full.
						List<int> gateFlags = new List<int>();
						for(int i = 0; i < gates.gateList.Length; i++) {
							gateFlags.Add(1);
							if(gates.gateList[i] != null) {
								switch(gates.gateList[i].gateType) {
									case 0:
										if((acfData[flightIndex].landingType != 0 && acfData[flightIndex].landingType != 1)) {
											gateFlags[i] = 0;
										}
										break;
									case 1:
										if((acfData[flightIndex].landingType != 1 && acfData[flightIndex].landingType != 2)) {
											gateFlags[i] = 0;
										}
										break;
									case 2:
										if(acfData[flightIndex].landingType != 3) {
											gateFlags[i] = 0;
										}
										break;
									case 3:
										if(acfData[flightIndex].landingType != 4) {
											gateFlags[i] = 0;
										}
										break;
									case 4:
										if(acfData[flightIndex].landingType != 1) {
											gateFlags[i] = 0;
										}
										break;
									case 5:
										if(acfData[flightIndex].landingType != 1 && acfData[flightIndex].landingType != 2 && acfData[flightIndex].landingType != 5) {
											gateFlags[i] = 0;
										}
										break;
								}
								if(gates.gateList[i].GateFull()) {
									gateFlags[i] = 0;
								}
								if(gates.gateList[i].GateLocked()) {
									gateFlags[i] = 2;
								}
							} else {
								gateFlags[i] = 0;
							}
						}
						FullWindowOff(false, false);
						wndRadarControl.SetGateTag(gateFlags, acfData[flightIndex].flightCode);
						wndRadarControl.WindowOpen(!wndRadarControl.IsActive());
					}
					break;
				case 2:
					// Pushback and line-up are refused while rain danger or an airport lock is
					// active. Takeoff is still allowed past status 10.
					if(!rainVars.isDanger && !airportLocked) {
						RefreshTimetable = true;
						timeTable[acfData[flightIndex].timeTableIndex].SetPushback();
						acfData[flightIndex].gateTime = timeTable[acfData[flightIndex].timeTableIndex].GateTime;
						wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_pb_speech"), string.Empty, string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_cld_pb_text") + " " + acfData[flightIndex].flightCode, true, false, false);
						acfData[flightIndex].canPushback = true;
					}
					break;
				case 3:
					// With takeoff calls needed, the player picks runway and route in the radar
					// tag window using the gate's options for the current runway. Otherwise,
					// airports listing four or more runway labels send the aircraft to track 1.
					if(wndRadarControl.NeedCallTakeoff()) {
						FullWindowOff(false, false);
						if(acfData[flightIndex].currentGate >= 0) {
							if(gates.gateList[acfData[flightIndex].currentGate].rwyOptions.Length > runway) {
								wndRadarControl.SetRunwayTag(flightIndex, acfData[flightIndex].flightCode, gates.gateList[acfData[flightIndex].currentGate].rwyOptions[runway].optionButtons);
							} else {
								wndRadarControl.SetRunwayTag(flightIndex, acfData[flightIndex].flightCode, null);
							}
						} else {
							wndRadarControl.SetRunwayTag(flightIndex, acfData[flightIndex].flightCode, null);
						}
						wndRadarControl.WindowOpen(!wndRadarControl.IsActive());
					} else {
						if(rwyList.Length >= 4) {
							acfData[flightIndex].currentTrack = 1;
						}
						acfData[flightIndex].runwayDest = rwyList[runway + (acfData[flightIndex].currentTrack * 2)];
						wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_taxi_speech"), rwyList[runway + (acfData[flightIndex].currentTrack * 2)], string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_cld_taxi_text") + " " + rwyList[runway + (acfData[flightIndex].currentTrack * 2)] + " " + acfData[flightIndex].flightCode, true, false, false);
						// For landing type 4, a taxi clearance also records a pushback on the row.
						if(acfData[flightIndex].landingType == 4) {
							RefreshTimetable = true;
							timeTable[acfData[flightIndex].timeTableIndex].SetPushback();
							acfData[flightIndex].gateTime = timeTable[acfData[flightIndex].timeTableIndex].GateTime;
						}
						if(acfData[flightIndex].currentGate >= 0) {
							acfData[flightIndex].canTaxi = true;
						}
					}
					break;
				case 4:
					if(!rainVars.isDanger && !airportLocked) {
						wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_lineup_speech"), rwyList[runway + (acfData[flightIndex].currentTrack * 2)], string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_cld_lineup_text") + " " + rwyList[runway + (acfData[flightIndex].currentTrack * 2)] + " " + acfData[flightIndex].flightCode, true, false, false);
						acfData[flightIndex].canTakeoff = false;
						acfData[flightIndex].canAlign = true;
					}
					break;
				case 5:
					if((!rainVars.isDanger && !airportLocked) || acfData[flightIndex].aircraftStatus > 10) {
						wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_takeoff_speech"), rwyList[runway + (acfData[flightIndex].currentTrack * 2)], string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_cld_takeoff_text") + " " + rwyList[runway + (acfData[flightIndex].currentTrack * 2)] + " " + acfData[flightIndex].flightCode, true, false, false);
						acfData[flightIndex].canTakeoff = true;
						acfData[flightIndex].canAlign = true;
					}
					break;
				case 6:
					if(acfData[flightIndex].isWaiting) {
						wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_continue_speech"), string.Empty, string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_cld_continue_text") + " " + acfData[flightIndex].flightCode, true, false, false);
						if(acfData[flightIndex].aircraftStatus == 3) {
							if(!acfData[flightIndex].canCross) {
								acfData[flightIndex].canCross = true;
							}
						}
						acfData[flightIndex].isWaiting = false;
					} else {
						wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_wait_speech"), string.Empty, string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_cld_wait_text") + " " + acfData[flightIndex].flightCode, true, false, false);
						acfData[flightIndex].isWaiting = true;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Radar callback for a runway choice: sets track and destination label, sets the route when
	/// via is 0 or more, updates the board row, and clears taxi when a gate is assigned.
	/// </summary>
	public void TrackAssign(int track, int via, string viaName) {
		if(flightIndex >= 0) {
			int listIndex = GetIndex(flightIndex);

			FullWindowOff(true, true);
			acfData[flightIndex].currentTrack = track;
			acfData[flightIndex].runwayDest = rwyList[runway + (track * 2)];
			if(via >= 0) {
				acfData[flightIndex].currentVia = via;
			}

			if(listIndex >= 0) {
				listVars.SetFlightFlag(listIndex, acfData[flightIndex].aircraftStatus, acfData[flightIndex].canLand || acfData[flightIndex].collapsed > 0, acfData[flightIndex].gateName, acfData[flightIndex].runwayDest, acfData[flightIndex].runwayCross);
			}

			wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_taxi_speech"), rwyList[runway + (acfData[flightIndex].currentTrack * 2)], string.Empty, viaName, string.Empty, LangData.GetStringText("atc_cld_taxi_text") + " " + rwyList[runway + (acfData[flightIndex].currentTrack * 2)] + " " + acfData[flightIndex].flightCode, true, false, false);
			if(acfData[flightIndex].landingType == 4) {
				RefreshTimetable = true;
				timeTable[acfData[flightIndex].timeTableIndex].SetPushback();
				acfData[flightIndex].gateTime = timeTable[acfData[flightIndex].timeTableIndex].GateTime;
			}

			if(acfData[flightIndex].currentGate >= 0) {
				acfData[flightIndex].canTaxi = true;
			}
		}
	}

	/// <summary>
	/// Radar callback for a gate choice. The clearance is read out only if the aircraft accepted
	/// the gate, which shows as currentGate being 0 or more.
	/// </summary>
	public void GateAssign(int gateNum, int via) {
		if(flightIndex >= 0) {
			int listIndex = GetIndex(flightIndex);

			FullWindowOff(true, true);
			acfData[flightIndex].SetGate(gateNum, true);
			if(via >= 0) {
				acfData[flightIndex].currentVia = via;
			}

			if(listIndex >= 0) {
				listVars.SetFlightFlag(listIndex, acfData[flightIndex].aircraftStatus, acfData[flightIndex].canLand || acfData[flightIndex].collapsed > 0, acfData[flightIndex].gateName, acfData[flightIndex].runwayDest, acfData[flightIndex].runwayCross);
			}

			if(acfData[flightIndex].currentGate >= 0) {
				wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, string.Empty, string.Empty, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cld_taxigates_speech"), string.Empty, gates.gateList[acfData[flightIndex].currentGate].gateName, string.Empty, string.Empty, LangData.GetStringText("atc_cld_taxigates_text") + " " + gates.gateList[acfData[flightIndex].currentGate].gateName + " " + acfData[flightIndex].flightCode, true, false, false);
			}
		}
	}

	/// <summary>
	/// Called per board row during a list fill, starting at row 0, which resets the tracker. When a
	/// row's agent is above the last one titled, every enabled agent in between gets a header,
	/// including agents with no rows.
	/// </summary>
	public void AircraftItemTitle(int index) {
		if(index == 0) {
			boardTitleIndex = -1;
		}
		if(acfData[showList[index]].agentIndex > boardTitleIndex) {
			boardTitleIndex += 1;
			for(int j = boardTitleIndex; j <= acfData[showList[index]].agentIndex; j++) {
				if(MainVars.AirportData[MainVars.CurrentAirport].agentList[j].agentEnabled) {
					listVars.SetTitle(MainVars.AirportData[MainVars.CurrentAirport].agentList[j].agentName + " - " + MainVars.AirportData[MainVars.CurrentAirport].agentList[j].agentFrequency);
				}
			}
			boardTitleIndex = acfData[showList[index]].agentIndex;
		}
	}

	/// <summary>
	/// Fills one board row from the aircraft behind it and mirrors it to the third tower monitor if
	/// present.
	/// </summary>
	public void AircraftItem(int index) {
		listVars.SetName(index, acfData[showList[index]].flightCode);
		listVars.SetModel(index, acfData[showList[index]].AircraftName);
		listVars.SetCompany(index, acfData[showList[index]].livery.IconPath());
		listVars.SetFlightFlag(index, acfData[showList[index]].aircraftStatus, acfData[showList[index]].canLand || acfData[showList[index]].collapsed > 0, acfData[showList[index]].gateName, acfData[showList[index]].runwayDest, acfData[showList[index]].runwayCross);
		listVars.SetFlightStatus(index, timeTable[acfData[showList[index]].timeTableIndex].IsDelayed);
		listVars.SetAlert(index, acfData[showList[index]].GetAlert());
		listVars.SetIndex(index, (flightIndex == showList[index]));
		listVars.SetTimer(index, acfData[showList[index]].aircraftStatus, acfData[showList[index]].serviceTime, acfData[showList[index]].serviceMaxTime);

		if(towerMonitor3 != null) {
			towerMonitor3.DataAdd(acfData[showList[index]].flightCode, acfData[showList[index]].flightCode, acfData[showList[index]].livery.IconPath(), acfData[showList[index]].aircraftStatus, acfData[showList[index]].canLand, acfData[showList[index]].gateName, timeTable[acfData[showList[index]].timeTableIndex].IsDelayed);
		}
	}

	public void AircraftClick(int index) {
		AircraftClick(index, true);
	}

	/// <summary>
	/// Selects the aircraft behind a board row and scrolls to it. It is ignored during a list
	/// rebuild or crash. The same aircraft is re-selected only after a free-look drag. radarSet
	/// also centres the radar map on it.
	/// </summary>
	public void AircraftClick(int index, bool radarSet) {
		if(index < showList.Count && !(crashed || noseCrash || noRescue || tableRefresh) && showList[index] < acfData.Count) {
			if(showList[index] != flightIndex || aircraftSelectEnabled) {
				SetCamLook(showList[index]);
				listVars.SetPosition(index);
				radarForceRefresh = true;
				if(radarSet) {
					wndRadarControl.SetMapCenter(showList[index]);
				}
			}
		}
	}

	public void RadarClick(int acfIndex) {
		int listIndex = GetIndex(acfIndex);
		if(listIndex >= 0) {
			AircraftClick(listIndex, false);
		}
	}

	/// <summary>
	/// Finds the first listed aircraft whose callsign digits appear in the transcripts and selects
	/// it. It then tries commands in order: line up, takeoff, wait or continue, gate name, runway
	/// or taxi, landing, pushback. If none matches, the pilot asks to say again.
	/// </summary>
	public void SpeechCheck(List<string> tList) {
		int i;
		int j = -1;
		bool[] menuLoc = new bool[7];
		bool forceFound = false;

		if(!(crashed || noseCrash || noRescue || tableRefresh)) {

			for(i = 0; i < showList.Count; i++) {
				if(DigitCheck(string.Empty, acfData[showList[i]].speechCall, string.Empty, tList)) {
					j = i;
					break;
				}
			}

			if(j >= 0 && j < showList.Count && !(crashed || noseCrash || noRescue || tableRefresh)) {
				if(showList[j] < acfData.Count) {
					AircraftClick(j);

					menuLoc[0] = !acfData[flightIndex].canLand && acfData[flightIndex].aircraftStatus == 0 && acfData[flightIndex].collapsed == 0;
					menuLoc[1] = acfData[flightIndex].canGate;
					menuLoc[2] = !acfData[flightIndex].canPushback && acfData[flightIndex].aircraftStatus == 6;
					menuLoc[3] = (!acfData[flightIndex].canTaxi && acfData[flightIndex].aircraftStatus == 8) || (acfData[flightIndex].canRwyChange && acfData[flightIndex].aircraftStatus > 8);
					menuLoc[4] = !acfData[flightIndex].canAlign && acfData[flightIndex].aircraftStatus == 10;
					menuLoc[5] = !acfData[flightIndex].canTakeoff && acfData[flightIndex].aircraftStatus >= 10 && acfData[flightIndex].aircraftStatus <= 12;
					menuLoc[6] = acfData[flightIndex].canWait && acfData[flightIndex].aircraftStatus != 5 && acfData[flightIndex].aircraftStatus != 6 && acfData[flightIndex].aircraftStatus != 7 && acfData[flightIndex].aircraftStatus != 8;

					clickIndex = flightIndex;
					if(!forceFound && menuLoc[4]) {
						forceFound |= PhraseListCheck(LangData.GetListSpeech("atc_talk_lineup"), tList);
						if(forceFound) {
							MenuClick(4);
						}
					}

					if(!forceFound && menuLoc[5]) {
						forceFound |= PhraseListCheck(LangData.GetListSpeech("atc_talk_takeoff"), tList);
						if(forceFound) {
							MenuClick(5);
						}
					}

					if(!forceFound && menuLoc[6]) {
						if(acfData[flightIndex].isWaiting) {
							forceFound |= PhraseListCheck(LangData.GetListSpeech("atc_talk_continue"), tList);
							if(forceFound) {
								MenuClick(6);
							}
						} else {
							forceFound |= PhraseListCheck(LangData.GetListSpeech("atc_talk_stop"), tList);
							if(forceFound) {
								MenuClick(6);
							}
						}
					}
				}

				if(!forceFound && menuLoc[1]) { 
					for(i = 0; i < gates.gateList.Length; i++) {
						bool tcheck = false;
						switch(gates.gateList[i].gateType) {
							case 0:
								tcheck |= acfData[flightIndex].landingType == 0 || acfData[flightIndex].landingType == 1;
								break;
							case 1:
								tcheck |= acfData[flightIndex].landingType == 1 || acfData[flightIndex].landingType == 2;
								break;
							case 2:
								tcheck |= acfData[flightIndex].landingType == 3;
								break;
							case 3:
								tcheck |= acfData[flightIndex].landingType == 4;
								break;
							case 4:
								tcheck |= acfData[flightIndex].landingType == 1;
								break;
							case 5:
								tcheck |= acfData[flightIndex].landingType == 1 || acfData[flightIndex].landingType == 2 || acfData[flightIndex].landingType == 5;
								break;
						}

						if(tcheck) {
							if(gates.gateList[i].GateFull() || gates.gateList[i].GateLocked()) {
								tcheck = false;
							}
						}

						// A spoken gate name counts as handled even when the gate does not fit or
						// is full or locked; in that case the pilot replies that the gate cannot
						// be used.
						if(DigitCheck(string.Empty, gates.gateList[i].gateName, string.Empty, tList)) {
							forceFound = true;
							if(tcheck) {
								MenuClick(1, true, i, -1);
							} else {
								wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[flightIndex].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_cantgate_speech"), string.Empty, gates.gateList[i].gateName, string.Empty, string.Empty, acfData[flightIndex].flightCode + " " + LangData.GetStringText("atc_cantgate_text") + " " + gates.gateList[i].gateName, false, false, false);
							}
							break;
						}
					}
				}

				if(!forceFound && menuLoc[3]) {
					if(wndRadarControl.NeedCallTakeoff()) {
						int rwyIndex = -1;
						string[] rwyR = { string.Empty, string.Empty };
						string[] rwyD = { string.Empty, string.Empty };
						// Runway numbers are matched from the first two characters of each label.
						// The third character turns into spoken side words, mirrored for the
						// opposite runway (R gives right and left). A match on the second label
						// overrides one on the first.
						rwyR[0] = rwyList[runway].Substring(0, 1) + rwyList[runway].Substring(1, 1);
						rwyR[1] = rwyList[runway + 2].Substring(0, 1) + rwyList[runway + 2].Substring(1, 1);
						if(rwyList[runway].Length > 2 && rwyList[runway + 2].Length > 2) {
							switch(rwyList[runway].Substring(2, 1)) {
								case "R":
									rwyD[0] = LangData.GetStringSpeech("atc_right");
									rwyD[1] = LangData.GetStringSpeech("atc_left");
									break;
								case "C":
									rwyD[0] = LangData.GetStringSpeech("atc_center");
									rwyD[1] = LangData.GetStringSpeech("atc_center");
									break;
								case "L":
									rwyD[0] = LangData.GetStringSpeech("atc_left");
									rwyD[1] = LangData.GetStringSpeech("atc_right");
									break;
							}
						}

						if(DigitCheck(string.Empty, rwyR[0], rwyD[0], tList)) {
							rwyIndex = 0;
						}

						if(DigitCheck(string.Empty, rwyR[1], rwyD[1], tList)) {
							rwyIndex = 1;
						}

						if(rwyIndex >= 0) {
							int tIndex = -1;
							string tName = string.Empty;

							// Looks for a spoken taxiway name among the runway's tracks. If none
							// matches, TrackAssign receives -1 and leaves the route unchanged.
							for(int k = 0; k < wndRadarControl.runways[runway].RWYData.Length; k++) {
								RadarControlWindow.RadarTracks tTrack = wndRadarControl.runways[runway].RWYData[k];
								if(tTrack.trackValue2 >= 0 && tTrack.trackID != string.Empty) {
									if(DigitCheck(string.Empty, tTrack.trackID, string.Empty, tList)) {
										tIndex = tTrack.trackValue2;
										tName = tTrack.trackID;
										break;
									}
								}
							}

							forceFound = true;
							TrackAssign(rwyIndex, tIndex, tName);
						} else {
							forceFound = true;
							wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[flightIndex].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_wherewego_speech"), string.Empty, string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_wherewego_text") + " " + acfData[flightIndex].flightCode, true, false, false);
						}
					} else {
						forceFound = true;
						MenuClick(3);
					}
				}

				if(!forceFound && menuLoc[0]) {
					forceFound = true;
					MenuClick(0);
				}

				if(!forceFound && menuLoc[2]) {
					forceFound = true;
					MenuClick(2);
				}

				if(!forceFound) {
					wndVoice.PlayMessage(acfData[flightIndex].pilotVoice, airportName, MainVars.AirportData[MainVars.CurrentAirport].agentList[acfData[flightIndex].agentIndex].agentName, weather.dayManager.Cycle.Hour, acfData[flightIndex].flightCode, acfData[flightIndex].landingType==3, LangData.GetStringSpeech("atc_sayagain_speech"), string.Empty, string.Empty, string.Empty, string.Empty, LangData.GetStringText("atc_sayagain_text") + " " + acfData[flightIndex].flightCode, true, false, false);
				}

			}
		}
	}

	/// <summary>
	/// True when any phrase, with accents removed, is found by PhraseCheck in the transcripts.
	/// </summary>
	private bool PhraseListCheck(List<string> phrase, List<string> tList) {
		bool forceFound = false;
		for(int j = 0; j < phrase.Count; j++) {
			if(PhraseCheck(MainVars.NoAccent(phrase[j]), tList)) {
				forceFound = true;
				break;
			}
		}
		return forceFound;
	}

	/// <summary>
	/// An empty command matches at once. Otherwise a transcript must be longer than the command
	/// plus one character and either contain a space followed by the command, ignoring case, or
	/// start with the command followed by a space (case-sensitive).
	/// </summary>
	private bool PhraseCheck(string tCommand, List<string> tList) {
		int i;
		bool tOk = false;
		if(tCommand == string.Empty) {
			tOk = true;
		} else {
			for(i = 0; i < tList.Count; i++) {
				if(tList[i].Length > tCommand.Length + 1) {
					if(tList[i].IndexOf(" " + MainVars.NoAccent(tCommand), StringComparison.OrdinalIgnoreCase) >= 0 || tList[i].Substring(0, tCommand.Length + 1) == MainVars.NoAccent(tCommand) + " ") {
						tOk = true;
						break;
					}
				}
			}
		}

		return tOk;
	}

	/// <summary>
	/// Spells the command one character at a time using the spoken-word lists for each character,
	/// and tries every combination like an odometer with the first position changing fastest.
	/// Example: "12" with words {a, b} for 1 and {c} for 2 tries "a c", then "b c". The number of
	/// tries is the product of the list sizes.
	/// </summary>
	private bool DigitCheck(string fixedLeftPart, string tCommand, string fixedRightPart, List<string> tList) {
		int i;
		int j;

		List<List<string>> tArray = new List<List<string>>();
		List<int> arrStatus = new List<int>();

		bool tOk = false;
		if(tCommand.Trim() != string.Empty) {
			for(i = 0; i < tCommand.Length; i++) {
				arrStatus.Add(0);
				tArray.Add(LangData.GetListSpeech("atc_digit" + tCommand.Substring(i, 1)));
			}

			// Ends after the last position has run through its list, or on the first match.
			while(arrStatus[tArray.Count - 1] < tArray[tArray.Count - 1].Count && !tOk) {
				string sCommand = fixedLeftPart;
				for(j = 0; j < tArray.Count; j++) {
					sCommand = sCommand + " " + tArray[j][arrStatus[j]];
				}
				sCommand = sCommand + " " + fixedRightPart;
				if(sCommand.Trim() != string.Empty) {
					if(PhraseCheck(sCommand.Trim(), tList)) {
						tOk = true;
						break;
					}
				}
				for(j = 0; j < tArray.Count; j++) {
					arrStatus[j] += 1;
					if(arrStatus[j] >= tArray[j].Count) {
						if(j < tArray.Count - 1) {
							arrStatus[j] = 0;
						} else {
							break;
						}
					} else {
						break;
					}
				}
			}
		}
		return tOk;
	}
}
