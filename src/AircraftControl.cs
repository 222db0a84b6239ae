/*
 * Simulates one aircraft moving around an airport. Each frame, Update advances it along a chain of
 * AirportWaypoint nodes through an AircraftPosition helper, then turns that path position into
 * transform placement, a smoothed heading, turbulence, wheel spin, map plot and shadows. GetNext
 * picks the branch at each waypoint from its pointFunction string and the integer aircraftStatus,
 * and SetFunction applies a waypoint's effects when the aircraft arrives there. Create must run
 * first to find child objects and apply the livery. Then DarkStart/GroundStart place it at a gate,
 * or FlightStart places it on an approach; Update stays idle until one of these sets isStarted.
 * Ground service (BoardingService, FullService, CheckService) schedules staff vehicles and doors,
 * and externally set permission flags such as canTaxi or canTakeoff gate the status changes Update
 * makes.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Needs a Rigidbody and BoxColliders on the same object: StartObjects reads the body that
/// ForceCrash hands to physics, and GetSensors collects the colliders that DisableColliders and
/// EnableColliders switch.
/// </summary>
public class AircraftControl : MonoBehaviour
{
	public string AircraftName = string.Empty;
	public bool legacyLights = false;
	public FlightAttendant announcements;
	public int PanelType;
	public int WindowType;
	public int EngineType;
	/// <summary>
	/// Vertical offset added on top of every computed ground height in Update, DarkStart and
	/// FlightStart, and also used to derive shadowAlt.
	/// </summary>
	public float altTilt = 0.15f;
	public AudioSource explosionSnd;
	public EngineControl engines;
	public bool canLand = true;
	public bool canShortLand = true;
	/// <summary>
	/// Indexed by currentTrack at a MISSED waypoint; when the entry is true it forces a go-around
	/// even if canLand is set.
	/// </summary>
	public bool[] forceMissedApp = new bool[2];
	public bool stairsNeeded = false;
	public int tugPivotType = 0;
	/// <summary>
	/// Index into gates.gateList, with -1 meaning no gate. GetNext holds the aircraft at GATEWAIT
	/// and GATESELECT waypoints while it is negative.
	/// </summary>
	public int currentGate = -1;
	/// <summary>
	/// Overwritten by GetSensors with 0.75 times the largest BoxCollider x size, e.g. a widest
	/// collider of 40 gives 30.
	/// </summary>
	public float sensorRadius = 80.0f;
	/// <summary>
	/// Copied from the current waypoint's sensorAngle each time SetFunction runs.
	/// </summary>
	public float sensorAngle = 80.0f;
	public string gateName = string.Empty;
	public string flightCode = string.Empty;
	public string speechCall = string.Empty;
	public List<GameObject> interiorView = new List<GameObject>();
	public int timeTableIndex = -1;
	/// <summary>
	/// Scales both the amplitude of the random turbulence targets and how fast currentTurb eases
	/// toward them.
	/// </summary>
	public float windFactor = 1.0f;
	/// <summary>
	/// Floor for the path height: newPos.y is clamped to it, and onFlight means the path height is
	/// above groundAlt + 0.1.
	/// </summary>
	public float groundAlt = 0.0f;
	public string runwayDest = string.Empty;
	public string runwayCross = string.Empty;
	public bool canCollapse = false;
	public float collapseAngle = 0.0f;
	public float collapseAllAngle = 0.0f;
	public float collapseAllAlt = 0.0f;
	public bool sparksWhenNoseDown = false;
	public float sliderFloorTilt = 0.0f;
	public float doorSpace = 0.0f;

	private List<Renderer> mainMaterials = new List<Renderer>();
	public bool canCross = false;
	public bool canView = false;
	public bool canGate = false;
	public bool canPushback = false;
	public bool canTaxi = false;
	public bool canRwyChange = false;
	public bool canAlign = false;
	public bool canTakeoff = false;
	public bool canWait = false;
	public bool isWaiting = false;
	/// <summary>
	/// State number read by GetNext to choose branches, by SetPlot for the map colour, by GetAlert
	/// and by CanCollide (only 13 or below can collide). Update raises newStatus whenever it
	/// differs from oldStatus.
	/// </summary>
	public int aircraftStatus = 0;

	public Transform[] stopSensors;
	/// <summary>
	/// This class only ever sets it to true: on the first started frame, on each status change, and
	/// on a crash.
	/// </summary>
	public bool newStatus = false;
	public bool listShow = false;
	public bool forcedToView = false;
	/// <summary>
	/// Raw path speed from objPos, copied before brake pressure and speedFactor reduce it.
	/// </summary>
	public float currentSpeed = 0.0f;
	public bool noseCrash = false;
	public bool crashed = false;
	public bool onFlight = false;
	public bool onRunway = false;
	public bool exitLocked = false;
	public bool permitNewAircraft = false;
	public bool abortMsg = false;
	public int pilotVoice = 0;
	public bool isAlert = false;
	public float cycleValue = 0.0f;
	public GameObject mainObject;
	public AircraftLiveries livery;
	public float camDistance = 0.0f;
	public float camHeight = 0.0f;
	/// <summary>
	/// 4 selects the hover handling (taxiAlt, heliPitch, heliBank) and the HELI branch. 0 and 1
	/// lower speedFactor. Each value also picks its own exit probabilities in GetNext.
	/// </summary>
	public int landingType = 0;
	/// <summary>
	/// Counts down in CheckService stage 2. serviceMaxTime keeps its start value, and
	/// serviceTimeShow grows by 5 on every frame the countdown stays at zero while the fuel truck
	/// is still busy.
	/// </summary>
	public float serviceTime;
	public float serviceMaxTime;
	public float serviceTimeShow;
	/// <summary>
	/// Total gate time that FullService subtracts 30 from to get serviceTime.
	/// </summary>
	public float gateTime;
	/// <summary>
	/// currentTrack, currentVia and currentRWY are the Next indexes used at TRACKSELECT, VIASELECT
	/// and RWYSELECT waypoints; FlightStart also combines track and runway to pick a StartPoint.
	/// </summary>
	public int currentTrack = 0;
	public int currentVia = 0;
	public int currentRWY = 0;
	public bool trafficStop = false;
	public MapPositionCalc mapPosition;
	public GateList gates;
	/// <summary>
	/// Laid out in pairs per track: FlightStart reads entry rwy + track * 2. Having more than two
	/// entries makes GATE and DarkStart choose track 1 for departure.
	/// </summary>
	public AirportWaypoint[] StartPoint;

	public bool crossDanger = false;
	public bool cross0 = false;
	public bool cross1 = false;
	/// <summary>
	/// Collapse level from SetCollapse, 0 for none up to 3. It decides touchdown effects, COLLAPSE
	/// and ABORT branches, and how EMERGENCY stops sparks.
	/// </summary>
	public int collapsed = 0;
	public float airportCollapseTime = 0.0f;
	public int agentIndex = 0;
	public int lastAgentIndex = -1;
	public int flapsPosition = 0;

	private Transform mainTransform;
	private bool isStarted = false;
	private bool isInit = false;
	private Rigidbody body;
	private DoorControl doors;
	/// <summary>
	/// Twelve fixed slots filled by GetStaff from named children of Tracks; the slot index is tied
	/// to the child name, and slot 7, from the Tug child, drives pushback.
	/// </summary>
	private AircraftStaff[] staff = new AircraftStaff[12];
	/// <summary>
	/// Path follower. Update calls Advance each frame and reads position, speed and pitch from it;
	/// a false result from Advance makes AddPoint move on to the next waypoint.
	/// </summary>
	private AircraftPosition objPos = new AircraftPosition();
	/// <summary>
	/// Waypoint the aircraft has most recently reached; Update does nothing for movement while it
	/// is null.
	/// </summary>
	private AirportWaypoint currentWaypoint;
	/// <summary>
	/// Smoothed yaw in degrees, the mean of the last three heading samples from TrackBufferRead.
	/// </summary>
	private float trackAng = 0.0f;
	/// <summary>
	/// Random offset handed to CalcTrack. It is re-rolled in each start method and on reaching a
	/// GATE waypoint.
	/// </summary>
	private float distanceDrift = 0.0f;
	private GameObject ldgLightsObject;
	private GameObject taxiLightsObject;
	private GameObject strobeLightsObject;
	private GameObject navLightsObject;
	private GameObject bcnLightsObject;
	private GameObject gamePlot;
	private GameObject plotMark;
	private GameObject shadowPlot;
	private GameObject landingShadow;
	private GameObject taxiShadow;
	private GameObject[] plotColors = new GameObject[3];

	private Transform frontLegObject;
	private List<Transform> gearObject = new List<Transform>();
	private FlapControl flaps;
	private ParticleSystem fireComponents;
	/// <summary>
	/// Sample counts for the two moving averages: 15 for nose-gear steering and 3 for heading.
	/// </summary>
	private float maxGearBuffer = 15;
	private float maxTrackBuffer = 3;
	private List<float> gearBuffer = new List<float>();
	private List<float> trackBuffer = new List<float>();
	
	/// <summary>
	/// True when AddPoint failed to build the next segment or no next point exists. It blocks
	/// movement in Update and stops AddPoint from advancing currentWaypoint again.
	/// </summary>
	private bool noAddWaypoint = false;
	/// <summary>
	/// Wheel spin angle, wrapped to [0, 360) and applied to every gear wheel while on the ground.
	/// </summary>
	private float gyroGear = 0.0f;
	private GameObject attach1;
	/// <summary>
	/// Latched when pitch rises above collapsePitch, so the frame it falls back marks the moment
	/// the nose comes down after landing.
	/// </summary>
	private bool onPitch = false;
	/// <summary>
	/// Height for shadow objects, set just above groundAlt + altTilt by DarkStart (0.02) and
	/// FlightStart (0.01).
	/// </summary>
	private float shadowAlt = 0.0f;
	private Animator gearAnimation;
	private Animator spoilers;
	private int currentExit = -1;
	/// <summary>
	/// Ground service stage. 90 means idle; Update calls CheckService only for values strictly
	/// between 0 and 90, and StartService and the service methods move it through 1, 2, 3 and back
	/// to 90.
	/// </summary>
	private int serviceStatus = 90;
	private bool aborted = false;
	/// <summary>
	/// Between 0 and its target; a value of 1 multiplies the effective speed down to zero.
	/// </summary>
	private float brakePressure = 0.0f;
	/// <summary>
	/// Last status Update saw, compared every frame to detect changes for newStatus and SetPlot.
	/// </summary>
	private int oldStatus = 0;
	private bool gateNeeded = false;
	private bool applyBrakes = false;
	private string lightMapPath = string.Empty;
	private string landingMapPath = string.Empty;
	private string lightMapPath2 = string.Empty;
	private string landingMapPath2 = string.Empty;
	private bool landingLights = false;
	/// <summary>
	/// Starts at -1, so the first SetEnvironment call always applies lightmaps whatever brightness
	/// level it computes.
	/// </summary>
	private int lastLights = -1;
	/// <summary>
	/// Starts at -1, so the first SetEnvironment call always recolours smoke.
	/// </summary>
	private float lastSmoke = -1;
	/// <summary>
	/// isInverted flag of the previous next waypoint; when it flips, the heading buffer is cleared
	/// and that frame keeps the old heading.
	/// </summary>
	private bool direction = false;
	/// <summary>
	/// Waiting state the plot colours were last drawn with, so SetPlot also redraws when only
	/// isWaiting changes.
	/// </summary>
	private bool plotWaiting = false;
	/// <summary>
	/// Hover lift and attitude for landingType 4, clamped to 0..0.4, 0..10 and -30..30 degrees
	/// respectively.
	/// </summary>
	private float taxiAlt = 0.0f;
	private float heliPitch = 0.0f;
	private float heliBank = 0.0f;
	private Vector3 lastBank = Vector3.zero;
	/// <summary>
	/// Offsets set by SetCollapse: collapseAlt is added to every frame's height, and collapsePitch
	/// is the pitch the nose settles to.
	/// </summary>
	private float collapseAlt = 0.0f;
	private float collapsePitch = 0.0f;
	/// <summary>
	/// Slots 0 to 2 are the right, left and steering gear smoke (null-padded by Create); engine
	/// smoke is appended after them. SetParticleColor relies on this layout.
	/// </summary>
	private List<ParticleSystem> tSmoke = new List<ParticleSystem>();
	private List<ParticleSystem> tSpark = new List<ParticleSystem>();
	private List<ParticleSystem> tSparkSmoke = new List<ParticleSystem>();
	private List<ParticleSystem> sprayList = new List<ParticleSystem>();
	/// <summary>
	/// Seconds left after an EMERGENCY waypoint before Update sets status 15.
	/// </summary>
	private float collapseTime = 0.0f;
	private bool airportCollapsed = false;
	private bool isSpraying = false;
	private Transform aircraftMainDoor;
	/// <summary>
	/// Status saved at a CROSSWAIT waypoint and restored by Update once canCross is granted.
	/// </summary>
	private int crossStatus = 0;
	/// <summary>
	/// Turbulence state: tmpTurb is the current random target, currentTurb eases toward it,
	/// turbSpeed holds the per-axis easing rates, and turbCount is the time left before a new
	/// target is drawn.
	/// </summary>
	private Vector3 tmpTurb = Vector3.zero;
	private Vector3 currentTurb = Vector3.zero;
	private float turbCount = 0;
	private Vector3 turbSpeed = Vector3.zero;
	/// <summary>
	/// Above 4 units of speed, only this fraction of the extra speed is kept (0.7 or 0.9 for
	/// landing types 0 and 1, 1 otherwise).
	/// </summary>
	private float speedFactor = 1.0f;
	/// <summary>
	/// Speed below which flight turbulence has no effect; see the tilt calculation in Update.
	/// </summary>
	private float turbulenceFactor = 3.5f;
	
	//------------
	void Update ()
	{

		// Nothing runs until GroundStart or FlightStart sets isStarted, so an aircraft started
		// closed at its gate by DarkStart stays frozen.
		if (isStarted)
		{
			// The first started frame only flags newStatus; movement begins on the next frame.
			if (isInit == false)
			{
				isInit = true;
				newStatus = true;
			}
			else
			{
				if ((MainVars.GamePaused == false) && (MainVars.PauseAll == false))
				{
					// Movement needs a current waypoint and no crash; once crashed, the else
					// branch below pins the status to 16 each frame.
					if ((currentWaypoint != null) && (noseCrash == false) && (crashed == false))
					{
						float dT = Time.deltaTime;
						float gyroSpeed = 0.0f;
						float maxBrakePressure = 0.0f;
						float altBank = 0.0f;
						float altPitch = 0.0f;
						
						// The brakes aim for full pressure while waiting at a wait-allowed point,
						// or when asked to brake at 2.5 speed or less.
						if ((isWaiting && canWait) || (applyBrakes && (objPos.speed <= 2.5f)))
						{
							maxBrakePressure = 1.0f;
						}
						// Pressure rises at 0.5 per second and falls at 0.1 per second, so a full
						// stop builds in 2 s and a full release takes 10 s.
						if (brakePressure < maxBrakePressure)
						{
							brakePressure += dT * 0.5f;
							if (brakePressure > maxBrakePressure)
							{
								brakePressure = maxBrakePressure;
							}
						}
						if (brakePressure > maxBrakePressure)
						{
							brakePressure -= dT * 0.1f;
							if (brakePressure < maxBrakePressure)
							{
								brakePressure = maxBrakePressure;
							}
						}
						currentSpeed = objPos.speed;
						float speedMov = currentSpeed * (1.0f - brakePressure);

						// Compresses speed above 4: a raw 10 with speedFactor 0.7 becomes 4 + 6 *
						// 0.7 = 8.2.
						if ((speedMov > 4.0f) && (speedFactor < 1.0f))
						{
							speedMov = 4.0f + (speedMov - 4.0f) * speedFactor;
						}

						// Unbraked effective speed kept for the spray thresholds and the hover
						// lift target.
						float currentTaxi = speedMov;
						
						// Target nose-down pitch for hover movement; it saturates at the 10 degree
						// clamp from a speed of 2.
						altPitch = speedMov * 5.0f;
						if ((serviceStatus > 0) && (serviceStatus < 90))
						{
							CheckService();
						}
						
						// A null next point means GetNext is holding the aircraft at this waypoint
						// until some status or permission changes.
						AirportWaypoint nPoint = GetNext(currentWaypoint);
						if ((nPoint != null) && (speedMov >= 0.2f))
						{
							// When the current segment is used up, AddPoint moves to the next
							// waypoint; if none follows, noAddWaypoint freezes movement.
							if (objPos.Advance(dT, speedMov) == false)
							{
								AddPoint();
								nPoint = GetNext(currentWaypoint);
								noAddWaypoint = (nPoint == null);
							}
						}
						// The pose is only rebuilt when the path position actually changed this
						// frame.
						if ((objPos.lastPosition.Equals(objPos.position) == false) && (noAddWaypoint == false) && (speedMov >= 0.2f))
						{
							if (nPoint != null)
							{
								Vector3 fPosition = new Vector3(0.0f,0.0f,0.0f);
								Vector3 newPosition = new Vector3(0.0f,0.0f,0.0f);
								// The front leg's ground position before the move is kept so the
								// steering angle can be derived from its displacement after the
								// move.
								if (frontLegObject != null)
								{
									fPosition = new Vector3(frontLegObject.transform.position.x, 0.0f, frontLegObject.transform.position.z);
								}
								Vector3 oldPosition = transform.position;
								Vector3 newPos = objPos.position;

								// Engine target speed comes from the next point only when moving
								// forward, with no brake target and without an idle flag on the
								// current waypoint; otherwise it stays 0.
								if ((nPoint.isInverted == false) && (maxBrakePressure <= 0.0f) && (currentWaypoint.engineIdle == false))
								{
									gyroSpeed = nPoint.Speed;
								}
								if ((nPoint.pointFunction == "GATE") && (taxiLightsObject != null))
								{
									if (taxiLightsObject.activeSelf)
									{
										taxiLightsObject.SetActive(false);
									}
								}
								
								// Heading is recomputed only on the ground or for hover types;
								// fixed-wing aircraft in flight keep their last yaw.
								if ((onFlight == false) || (landingType == 4))
								{
									// On the frame direction flips, this is skipped, so the old
									// heading holds while the buffer is cleared below.
									if (direction == nPoint.isInverted)
									{
										float newTrackAng = 0.0f;
									
										// Swapping the arguments turns the angle by 180 degrees,
										// so when moving inverted (backwards) the nose stays
										// pointed opposite to the travel direction.
										if (nPoint.isInverted)
										{
											newTrackAng = CalcAbsoluteAng(new Vector3(oldPosition.x, 0.0f, oldPosition.z),new Vector3(newPos.x, 0.0f, newPos.z));
										}
										else
										{
											newTrackAng = CalcAbsoluteAng(new Vector3(newPos.x, 0.0f, newPos.z),new Vector3(oldPosition.x, 0.0f, oldPosition.z));
										}
										
										// Heading change this frame wrapped to [-180, 180]: going
										// from 170 to -170 gives 340, which becomes -20. It is
										// used as the hover bank target.
										altBank = trackAng - newTrackAng;
										if (altBank > 180.0f)
										{
											altBank -= 360.0f;
										}
										if (altBank < -180.0f)
										{
											altBank += 360.0f;
										}
										TrackBufferWrite(newTrackAng);
										trackAng = TrackBufferRead();
									}
								}
								
								if (direction != nPoint.isInverted)
								{
									trackBuffer.Clear();
								}
								direction = nPoint.isInverted;
								
								if (newPos.y < groundAlt)
								{
									newPos.y = groundAlt;
								}
								// onFlight latches on above groundAlt + 0.1, and the next frame at
								// or below that height counts as touchdown.
								onFlight |= (newPos.y > (groundAlt + 0.1f));
								if ((newPos.y <= (groundAlt + 0.1f)) && (onFlight))
								{
									onFlight = false;
									currentTurb = new Vector3(0.0f, 0.0f, 0.0f);
									
									// Touchdown effects depend on collapse level: up to 2 gives
									// main gear smoke, and 3 gives sparks from every spark emitter
									// except slot 0.
									if (collapsed <= 2)
									{
										if (tSmoke[0] != null)
										{
											tSmoke[0].Play();
										}
										if (tSmoke[1] != null)
										{
											tSmoke[1].Play();
										}
									}
									else if (collapsed == 3)
									{
										engines.SparkPlay();
										if (announcements != null)
										{
											announcements.PlaySparks();
										}
										// Slot 0 is left out here because it is the one played
										// when the nose comes down.
										for (int i = 1; i < tSpark.Count; i++)
										{
											if (tSpark[i] != null)
											{
												tSpark[i].Play();
											}
											if (tSparkSmoke[i] != null)
											{
												tSparkSmoke[i].Play();
											}
										}
									}
								}
								// Spray starts above 4.5 and stops at 3.0 or below, so speeds in
								// between keep the current state instead of flickering.
								if ((MainVars.aircraftSpray) && (onFlight == false) && (isSpraying == false) && (currentTaxi > 4.5f))
								{
									isSpraying = true;
									for (int i = 0; i < sprayList.Count; i++)
									{
										sprayList[i].Play();
									}
								}
								else if ((MainVars.aircraftSpray == false) || (onFlight) || (currentTaxi <= 3.0f))
								{
									if (isSpraying)
									{
										isSpraying = false;
										for (int i = 0; i < sprayList.Count; i++)
										{
											sprayList[i].Stop();
										}
									}
								}
								// Nose-down detection: the first frame pitch drops back to
								// collapsePitch after being above it.
								onPitch |= (objPos.pitch > collapsePitch);
								if ((objPos.pitch <= collapsePitch) && (onPitch))
								{
									onPitch = false;
									
									// A normal or engine-only collapse gives nose gear smoke, arms
									// the spoilers and, only without any collapse, engages reverse
									// thrust; hover types skip all of it.
									if (collapsed <= 1)
									{
										if (landingType != 4)
										{
											if (tSmoke[2] != null)
											{
												tSmoke[2].Play();
											}
											if ((engines != null) && (collapsed == 0))
											{
												engines.ReverseEngine();
											}
											if (spoilers != null)
											{
												spoilers.SetTrigger("ARM");
											}
										}
									}
									else
									{
										if (tSpark[0] != null)
										{
											tSpark[0].Play();
										}
										if (tSparkSmoke[0] != null)
										{
											tSparkSmoke[0].Play();
										}
										if (engines != null)
										{
											engines.ShutdownEngines();
										}
										if (spoilers != null)
										{
											spoilers.SetTrigger("ARM");
										}
										if (collapsed == 2)
										{
											engines.SparkPlay();

											if (announcements != null)
											{
												announcements.PlaySparks();
											}

											if (sparksWhenNoseDown)
											{
												for (int i = 1; i < tSpark.Count; i++)
												{
													if (tSpark[i] != null)
													{
														tSpark[i].Play();
													}
													if (tSparkSmoke[i] != null)
													{
														tSparkSmoke[i].Play();
													}
												}
											}
										}
									}
								}
								
								// Visual offsets are added after the ground clamp and flight test,
								// so onFlight is judged on the raw path height.
								newPos.y += altTilt + collapseAlt + taxiAlt;
								
								transform.position = newPos;

								// Hover handling applies only when there is no steering leg; types
								// with one fall through without any attitude change.
								if (landingType == 4)
								{
									if (frontLegObject == null)
									{
										// At a gate or in status 5 all targets drop to zero so the
										// craft settles level on the ground.
										if ((nPoint.pointFunction == "GATE") || (aircraftStatus == 5))
										{
											currentTaxi = 0;
											altPitch = 0;
											altBank = 0;
										}
										// Lift target follows speed but is capped at 0.4, the same
										// as the taxiAlt clamp below.
										if (currentTaxi > 0.4f)
										{
											currentTaxi = 0.4f;
										}
										// Each value closes a fraction of its gap per second (0.3
										// for lift, 1.0 for attitude), so it slows as it nears the
										// target.
										if (taxiAlt > currentTaxi)
										{
											taxiAlt -= (taxiAlt - currentTaxi) * 0.3f * dT;
										}
										if (taxiAlt < currentTaxi)
										{
											taxiAlt += (currentTaxi - taxiAlt) * 0.3f * dT;
										}
										
										if (heliPitch > altPitch)
										{
											heliPitch -= (heliPitch - altPitch) * dT;
										}
										if (heliPitch < altPitch)
										{
											heliPitch += (altPitch - heliPitch) * dT;
										}
										if (heliBank > altBank)
										{
											heliBank -= (heliBank - altBank) * dT;
										}
										if (heliBank < altBank)
										{
											heliBank += (altBank - heliBank) * dT;
										}

										if (heliPitch > 10)
										{
											heliPitch = 10;
										}
										if (heliPitch < 0)
										{
											heliPitch = 0;
										}
										if (heliBank > 30)
										{
											heliBank = 30;
										}
										if (heliBank < -30)
										{
											heliBank = -30;
										}
										if (taxiAlt > 0.4)
										{
											taxiAlt = 0.4f;
										}
										if (taxiAlt < 0)
										{
											taxiAlt = 0.0f;
										}
										// Below 0.02 lift the attitude snaps level so a landed
										// craft does not sit tilted.
										if (taxiAlt < 0.02f)
										{
											heliPitch = 0;
											heliBank = 0;
										}
									}
								}
								else
								{
									// Turbulence strength from speed: (speed - turbulenceFactor) *
									// 0.4 clamped to 0..1, so with 3.5, a speed of 4.75 gives 0.5
									// and 6 or more gives 1.
									float tilt = (speedMov - turbulenceFactor) * 0.4f;
									
									if (tilt < 0.0f)
									{
										tilt = 0.0f;
									}
                                    
                                    if (tilt > 1.0f)
                                    {
                                        tilt = 1.0f;
                                    }
                                    
                                    taxiAlt = 0.0f;
                                    heliPitch = 0;
                                    heliBank = 0;
                                    
                                    if (onFlight)
                                    {
                                        turbCount -= dT;
                                        if (turbCount <= 0)
                                        {
                                            // Every 0.1 to 0.5 s a new target is drawn. The
                                            // integer Range calls give -20..19 on pitch and yaw
                                            // and -40..39 on roll, scaled by windFactor * tilt.
                                            turbCount = UnityEngine.Random.Range(0.1f, 0.5f);
                                            tmpTurb = new Vector3(UnityEngine.Random.Range(-20, 20) * (windFactor * tilt), UnityEngine.Random.Range(-20, 20) * (windFactor * tilt), UnityEngine.Random.Range(-40, 40) * (windFactor * tilt));
                                            turbSpeed = new Vector3(UnityEngine.Random.Range(0.05f, 0.15f), UnityEngine.Random.Range(0.05f, 0.15f), UnityEngine.Random.Range(0.05f, 0.15f));
                                        }
                                        currentTurb.x += (tmpTurb.x - currentTurb.x) * (turbSpeed.x * windFactor) * dT;
                                        currentTurb.y += (tmpTurb.y - currentTurb.y) * (turbSpeed.y * windFactor) * dT;
                                        currentTurb.z += (tmpTurb.z - currentTurb.z) * (turbSpeed.z * windFactor) * dT;
                                    }
                                    else
                                    {
                                        turbCount = 0.0f;
                                        tmpTurb = new Vector3(0.0f, 0.0f, 0.0f);
                                        currentTurb = new Vector3(0.0f, 0.0f, 0.0f);
                                    }
								}
								
								if (landingType == 4)
								{
									transform.eulerAngles = new Vector3(heliPitch, trackAng, heliBank);
								}
								else
								{
                                    // Fixed-wing pose: path pitch negated, plus turbulence on all
                                    // three axes.
                                    transform.eulerAngles = new Vector3(0.0f - objPos.pitch + currentTurb.x, trackAng + currentTurb.y, + currentTurb.z);
								}
									
								if (gamePlot != null)
								{
									// Without a map calculator the plot uses a fixed mapping:
									// world x = 500 gives plot x = -3000 + 5 = -2995.
									if (mapPosition == null)
									{
										gamePlot.transform.position = new Vector3(-3000.0f + (newPos.x * 0.01f), -3000.0f + (newPos.z * 0.01f), 0.0f);
									}
									else
									{
										gamePlot.transform.position = mapPosition.CalcPos(newPos.x, newPos.z);
									}
									// The plot lies in the XY plane, so yaw becomes a negative Z
									// rotation.
									gamePlot.transform.eulerAngles = new Vector3(0.0f , 0.0f, 0.0f - trackAng);
								}
								
								if (nPoint.isInverted)
								{
									// Wheels spin 800 degrees per second per unit of speed,
									// backwards when moving inverted.
									gyroGear -= speedMov * 800 * dT;
								}
								else
								{
									gyroGear += speedMov * 800 * dT;
								}

								if (gyroGear >= 360.0f)
								{
									gyroGear -= 360.0f;
								}
								if (gyroGear < 0.0f)
								{
									gyroGear += 360.0f;
								}
								
								if ((gearObject.Count > 0) && (onFlight == false))
								{
									for (int i = 0; i < gearObject.Count; i++)
									{
										gearObject[i].localEulerAngles = new Vector3(gyroGear, 0.0f, 0.0f);
									}
								}
								// Steering is the angle between the front leg's ground
								// displacement and the aircraft's forward axis, averaged over up
								// to 15 frames. In flight fAng stays 0, so the leg straightens.
								if (frontLegObject != null)
								{
									newPosition = new Vector3(frontLegObject.transform.position.x, 0.0f, frontLegObject.transform.position.z);
									if (newPosition != fPosition)
									{
										float newAng = 0.0f;
										float fAng = 0.0f;
										
										if (onFlight == false)
										{
											if (nPoint.isInverted)
											{
												newAng = CalcGearAng(fPosition, newPosition);
											}
											else
											{
												newAng = CalcGearAng(newPosition, fPosition);
											}
											GearBufferWrite(newAng);
											fAng = GearBufferRead();
										}
										frontLegObject.transform.localEulerAngles = new Vector3(0.0f, fAng, 0.0f);
									}
								}
								
								// The tug's wagon follows the aircraft only during status 7, while
								// it is still alive.
								if ((staff[7] != null) && (aircraftStatus == 7) && (staff[7].IsAlive()))
								{
									staff[7].WagonRefresh(dT, speedMov);
								}
							}
							else if (landingType == 4)
							{
								if ((frontLegObject == null) || (onFlight))
								{
									if ((Mathf.Abs(heliPitch) > 0.01f) || (Mathf.Abs(heliBank) > 0.01f) || (taxiAlt > 0.01f))
									{
										altPitch = 0.0f;
										altBank = 0.0f;
										
										if (heliPitch > altPitch)
										{
											heliPitch -= (heliPitch - altPitch) * dT;
										}
										if (heliPitch < altPitch)
										{
											heliPitch += (altPitch - heliPitch) * dT;
										}
										if (heliBank > altBank)
										{
											heliBank -= (heliBank - altBank) * dT;
										}
										if (heliBank < altBank)
										{
											heliBank += (altBank - heliBank) * dT;
										}

										if (heliPitch > 10)
										{
											heliPitch = 10;
										}
										if (heliPitch < 0)
										{
											heliPitch = 0;
										}
										if (heliBank > 30)
										{
											heliBank = 30;
										}
										if (heliBank < -30)
										{
											heliBank = -30;
										}
										
										if (onFlight == false)
										{
											currentTaxi = 0.0f;
										
											if (taxiAlt > currentTaxi)
											{
												taxiAlt -= (taxiAlt - currentTaxi) * 0.3f * dT;
											}
											if (taxiAlt < currentTaxi)
											{
												taxiAlt += (currentTaxi - taxiAlt) * 0.3f * dT;
											}
										
											if (taxiAlt > 0.4)
											{
												taxiAlt = 0.4f;
											}
											if (taxiAlt < 0)
											{
												taxiAlt = 0.0f;
											}
											if (taxiAlt < 0.02f)
											{
												heliPitch = 0;
												heliBank = 0;
											}
											// Height is rebuilt from groundAlt because the
											// position is not coming from the path in this branch.
											transform.position = new Vector3(transform.position.x, groundAlt + altTilt + taxiAlt, transform.position.z);
										}
										
										transform.eulerAngles = new Vector3(heliPitch, transform.eulerAngles.y, heliBank);
									}
								}
							}
							
							if (engines != null)
							{
								engines.SetSpeed(speedMov, gyroSpeed, onFlight);
							}
							SetShadows();
						}
						else if (landingType == 4)
						{
							if ((frontLegObject == null) || (onFlight))
							{
								if ((Mathf.Abs(heliPitch) > 0.01f) || (Mathf.Abs(heliBank) > 0.01f) || (taxiAlt > 0.01f))
								{
									altPitch = 0.0f;
									altBank = 0.0f;
									
									if (heliPitch > altPitch)
									{
										heliPitch -= (heliPitch - altPitch) * dT;
									}
									if (heliPitch < altPitch)
									{
										heliPitch += (altPitch - heliPitch) * dT;
									}
									if (heliBank > altBank)
									{
										heliBank -= (heliBank - altBank) * dT;
									}
									if (heliBank < altBank)
									{
										heliBank += (altBank - heliBank) * dT;
									}

									if (heliPitch > 10)
									{
										heliPitch = 10;
									}
									if (heliPitch < 0)
									{
										heliPitch = 0;
									}
									if (heliBank > 30)
									{
										heliBank = 30;
									}
									if (heliBank < -30)
									{
										heliBank = -30;
									}
									
									if (onFlight == false)
									{
										currentTaxi = 0.0f;
										
										if (taxiAlt > currentTaxi)
										{
											taxiAlt -= (taxiAlt - currentTaxi) * 0.3f * dT;
										}
										if (taxiAlt < currentTaxi)
										{
											taxiAlt += (currentTaxi - taxiAlt) * 0.3f * dT;
										}
										
										if (taxiAlt > 0.4)
										{
											taxiAlt = 0.4f;
										}
										if (taxiAlt < 0)
										{
											taxiAlt = 0.0f;
										}
										if (taxiAlt < 0.02f)
										{
											heliPitch = 0;
											heliBank = 0;
										}
										transform.position = new Vector3(transform.position.x, groundAlt + altTilt + taxiAlt, transform.position.z);
									}
									
									transform.eulerAngles = new Vector3(heliPitch, transform.eulerAngles.y, heliBank);
									SetShadows();
								}
							}
						}
						// Waypoint flags are copied out every frame for outside code to read.
						crossDanger = currentWaypoint.crossDanger;
						trafficStop = currentWaypoint.trafficStop;
						permitNewAircraft = (currentWaypoint.onFinal == false);
						canRwyChange = currentWaypoint.runwayChange;

						if (collapseTime > 0.0f)
						{
							collapseTime -= dT;
							if (collapseTime <= 0.0f)
							{
								collapseTime = 0.0f;
								aircraftStatus = 15;
							}
						}

						// Status changes gated by permissions set elsewhere. 3 waiting at a
						// crossing restores the saved status once canCross is set, and 4 becomes 2
						// once a gate is assigned.
						if ((aircraftStatus == 3) && (canCross))
						{
							aircraftStatus = crossStatus;
						}
						if ((aircraftStatus == 4) && (currentGate >= 0))
						{
							aircraftStatus = 2;
						}
						// Status 7 ends as soon as the tug reports it is no longer alive.
						if ((staff[7] != null) && (staff[7].IsAlive() == false) && (aircraftStatus == 7))
						{
							aircraftStatus = 8;
						}
						// Status 8 with taxi clearance releases the gate and clears all
						// permissions before moving to 9, so each later step needs a new
						// clearance.
						if ((aircraftStatus == 8) && (canTaxi))
						{
							if (announcements != null)
							{
								announcements.PlayDepart();
							}
							if (taxiLightsObject != null)
							{
								taxiLightsObject.SetActive(true);
							}
							gates.gateList[currentGate].GateUnselect();
							aborted = false;
							currentGate = -1;
							canCross = false;
							canLand = false;
							canPushback = false;
							canAlign = false;
							canTakeoff = false;
							gateName = string.Empty;
							aircraftStatus = 9;
						}
						// Status 10 with line-up clearance switches to takeoff lights and flaps,
						// then goes straight to 13 if takeoff is already cleared, or to 11.
						if ((aircraftStatus == 10) && (canAlign))
						{
							landingLights = true;
							if (strobeLightsObject != null)
							{
								strobeLightsObject.SetActive(true);
							}
							if (ldgLightsObject != null)
							{
								ldgLightsObject.SetActive(true);
							}
							if (taxiLightsObject != null)
							{
								taxiLightsObject.SetActive(false);
							}
							if (flaps != null)
							{
								flaps.FlapTO();
							}
							flapsPosition = 1;
							if (canTakeoff)
							{
								aircraftStatus = 13;
							}
							else
							{
								aircraftStatus = 11;
							}
						}
						if ((aircraftStatus == 12) && (canTakeoff))
						{
							aircraftStatus = 13;
						}

						// SetPlot runs before oldStatus is updated so it can still see that the
						// status changed.
						SetPlot();
						if (oldStatus != aircraftStatus)
						{
							oldStatus = aircraftStatus;
							newStatus = true;
						}
					}
					else if ((noseCrash) || (crashed))
					{
						aircraftStatus = 16;
					}
				}
			}
		}
	}

	//-------------------------------------
	private void SetCollapse(int collapseNum)
	{
		// Level 1 only blows an engine with no pitch or height change. Level 2 fires the gear
		// collapse animation and pitches to collapseAngle. Level 3 raises the gear and applies
		// both collapseAllAngle and collapseAllAlt.
		switch (collapseNum)
		{
			case 1:
				collapsePitch = 0.0f;
				collapseAlt = 0.0f;
				if (engines != null)
				{
					engines.BlowEngine();
				}
				break;
			case 2:
				collapsePitch = collapseAngle;
				collapseAlt = 0.0f;
				if (gearAnimation != null)
				{
					gearAnimation.SetTrigger("COLLAPSE");
				}
				break;
			case 3:
				collapsePitch = collapseAllAngle;
				collapseAlt = collapseAllAlt;
				if (gearAnimation != null)
				{
					gearAnimation.SetTrigger("UP");
				}
				break;
		}
		collapsed = collapseNum;
		// The path follower gets the same pitch so its computed pitch matches the collapsed
		// attitude.
		objPos.SetPitch(collapsePitch);
	}
	//-------------------------------------
	private int RandomCollapse(int maxCollapse)
	{
		int collapseNum = 1;
		// Roll 0..1199. With maxCollapse 2, values 601 and up give level 2, about half the time.
		// Otherwise 801 and up give 3, 401..800 give 2 and the rest give 1.
		int collapseChance = UnityEngine.Random.Range(0, 1200);

		if (maxCollapse == 2)
		{
			if (collapseChance > 600)
			{
				collapseNum = 2;
			}
		}
		else
		{
			if (collapseChance > 800)
			{
				collapseNum = 3;
			}
			else if (collapseChance > 400)
			{
				collapseNum = 2;
			}
		}
		return collapseNum;
	}
	//-------------------------------------
	private void SetShadows()
	{
		// Each shadow is kept directly under the aircraft at shadowAlt, with the aircraft's pitch
		// and bank subtracted from its local rotation.
		if (shadowPlot != null)
		{
			shadowPlot.transform.position = new Vector3(transform.position.x, shadowAlt, transform.position.z);
			shadowPlot.transform.localEulerAngles = new Vector3(0.0f - transform.eulerAngles.x, 0.0f, 0.0f - transform.eulerAngles.z);
		}
		if (landingShadow != null)
		{
			landingShadow.transform.position = new Vector3(transform.position.x, shadowAlt, transform.position.z);
			landingShadow.transform.localEulerAngles = new Vector3(0.0f - transform.eulerAngles.x, 0.0f, 0.0f - transform.eulerAngles.z);
		}
		if (taxiShadow != null)
		{
			taxiShadow.transform.position = new Vector3(transform.position.x, shadowAlt, transform.position.z);
			taxiShadow.transform.localEulerAngles = new Vector3(0.0f - transform.eulerAngles.x, 0.0f, 0.0f - transform.eulerAngles.z);
		}
	}
	//-------------------------------------
	public void SetGate(int sGate, bool startFinger)
	{
		// Ignored unless the current waypoint allows gate choice; DarkStart briefly sets canGate
		// so its call gets through.
		if (canGate)
		{
			// The previous gate is released and its finger aborted before the new gate is taken.
			if (currentGate >= 0)
			{
				gates.gateList[currentGate].GateUnselect();
				gates.gateList[currentGate].FingerAbort();
			}
			currentGate = sGate;
			// Label built from the localized "menu_gate" text, a space and the gate's name.
			gateName = LangData.GetStringText("menu_gate") + ' ' + gates.gateList[currentGate].gateName;
			gates.gateList[currentGate].GateSelect();
			if (startFinger) 
			{
				gates.gateList[currentGate].FingerStart();
			}
		}
	}
	//-----------------------------------------
	public void Create(AircraftLiveries cLivery, int landing , float cycleFactor, string fCode, float cDist, float cHeight, string lmMap, string llMap, string lmMap2, string llMap2, float turbFactor)
	{
		// landingType must be set before StartObjects because it drives speedFactor below and
		// later GetNext choices.
		landingType = landing;
		StartObjects();
		camDistance = cDist;
		camHeight = cHeight;
		livery = cLivery;
		lightMapPath = lmMap;
		landingMapPath = llMap;
		lightMapPath2 = lmMap2;
		landingMapPath2 = llMap2;
		turbulenceFactor = turbFactor;
		
		switch (landingType)
		{
			case 0:
				speedFactor = 0.7f;
				break;
			case 1:
				speedFactor = 0.9f;
				break;
			default:
				speedFactor = 1.0f;
				break;
		}
		
		// The three gear legs are looked up by name; any missing one throws here rather than being
		// skipped, while missing spray children are simply skipped.
		if (mainObject.transform.Find("GearControl") != null)
		{
			tSmoke.Add(mainObject.transform.Find("GearControl").transform.Find("RightLeg").transform.Find("GearSmoke").GetComponent<ParticleSystem>());
			tSmoke.Add(mainObject.transform.Find("GearControl").transform.Find("LeftLeg").transform.Find("GearSmoke").GetComponent<ParticleSystem>());
			tSmoke.Add(mainObject.transform.Find("GearControl").transform.Find("SteeringLeg").transform.Find("GearSmoke").GetComponent<ParticleSystem>());
			
			Component sprayR = mainObject.transform.Find("GearControl").transform.Find("RightLeg").transform.Find("Spray");
			Component sprayL = mainObject.transform.Find("GearControl").transform.Find("LeftLeg").transform.Find("Spray");
			Component sprayS = mainObject.transform.Find("GearControl").transform.Find("SteeringLeg").transform.Find("Spray");
			if (sprayR != null)
			{
				sprayList.Add(sprayR.GetComponent<ParticleSystem>());
			}
			if (sprayL != null)
			{
				sprayList.Add(sprayL.GetComponent<ParticleSystem>());
			}
			if (sprayS != null)
			{
				sprayList.Add(sprayS.GetComponent<ParticleSystem>());
			}
		}
		// Pads to three entries so slots 0 to 2 always mean the gear legs even without
		// GearControl, and engine smoke always starts at slot 3.
		while (tSmoke.Count < 3)
		{
			tSmoke.Add(null);
		}

		Component engCtrl = mainObject.transform.Find("EngineControl");
		if (engCtrl != null)
		{
			// Looks for Engine1 to Engine4 and takes the smoke emitter of each one present.
			for (int i = 1; i < 5; i++)
			{
				Component eCtrl = engCtrl.transform.Find("Engine" + i.ToString("0"));

				if (eCtrl != null)
				{
					ParticleSystem ops = eCtrl.transform.Find("Smoke").transform.Find("EngineSmoke").GetComponent<ParticleSystem>();
					if (ops != null)
					{
						tSmoke.Add(ops);
					}
				}
			}
		}	
		
		SetFlightCode(fCode);
		cycleValue = cycleFactor;
		mainMaterials.Clear();
		// mainMaterials is kept one-to-one with livery.Textures, since SetEnvironment and the loop
		// below index both with the same i. An empty object path means the root renderer.
		for (int i = 0; i < livery.Textures.Length; i++)
		{
			if (livery.Textures[i].aircraftObject.Length == 0)
			{
				mainMaterials.Add(mainObject.GetComponent<Renderer>()); 
			}
			else
			{
				GameObject obj = GetObjectIn(mainObject, livery.Textures[i].aircraftObject);
				mainMaterials.Add(obj.GetComponent<Renderer>());
			}
		}
		string lastPath = string.Empty;
		Texture newTexture = null;
		Texture newTexture0 = null;
		Texture newTexture1 = null;
		
		if (livery.mainTexture != string.Empty)
		{
			newTexture0 = ResourceData.TextureLoad(livery.mainTexture);
		}
		if (livery.mainTexture2 != string.Empty)
		{
			newTexture1 = ResourceData.TextureLoad(livery.mainTexture2);
		}

		// Entries with no own path use the first or second main texture. Entries with a path
		// reload only when it differs from the previous entry's path, so consecutive entries
		// sharing a path share one load.
		for (int i = 0; i < mainMaterials.Count; i++)
		{
			if (livery.Textures[i].texturePath == string.Empty)
			{
				if (livery.Textures[i].useSecondTexture)
				{
					newTexture = newTexture1;
				}
				else
				{
					newTexture = newTexture0;
				}
			}
			else
			{
				if (lastPath != livery.Textures[i].texturePath)
				{
					newTexture = ResourceData.TextureLoad(livery.Textures[i].texturePath);
				}
			}
			if (mainMaterials[i] != null)
			{
				// Writing through .materials changes this renderer's own material instances, which
				// KillAll later destroys.
				mainMaterials[i].materials[livery.Textures[i].materialIndex].SetTexture("_MainTex", newTexture);
			}
			lastPath = livery.Textures[i].texturePath;
		}
	}
	//-----------------------------------------
	public void SetFlightCode(string fCode)
	{
		// Characters 3 to 6 of the code become the spoken call sign, e.g. "ABC1234" gives "1234";
		// codes shorter than 7 characters throw.
		string flightNumber = fCode.Substring(3, 4);
		
		flightCode = fCode;
		mainObject.name = flightCode;
		speechCall = flightNumber;
	}
	//-------------------------------------
	public void DarkStart(int rwy, int sGate, float sTime, bool isGateOpen, bool aptCollapsed, int agntIndex)
	{
		airportCollapsed = aptCollapsed;
		agentIndex = agntIndex;
		// Shadows sit 0.02 above the rolling height at a gate start.
		shadowAlt = groundAlt + altTilt + 0.02f;
		permitNewAircraft = true;

		landingLights = false;
		listShow = false;
		canView = false;
		flapsPosition = 0;
		
		if (flaps != null)
		{
			flaps.FlapRetract();
		}
		if (engines != null)
		{
			engines.SetEngines(false);
		}
		if (navLightsObject != null)
		{
			navLightsObject.SetActive(false);
		}
		if (ldgLightsObject != null)
		{
			ldgLightsObject.SetActive(false);
		}
		if (taxiLightsObject != null)
		{
			taxiLightsObject.SetActive(false);
		}
		if (strobeLightsObject != null)
		{
			strobeLightsObject.SetActive(false);
		}
        if (bcnLightsObject != null)
        {
            bcnLightsObject.SetActive(false);
        }
        // canGate is opened only around this call so SetGate accepts the start gate, then closed
        // again.
        canGate = true;
		SetGate(sGate, false);
		canGate = false;
		currentRWY = rwy;
		// The gate's start point must have a chain of at least three waypoints, since CalcTrack
		// below reads two further Next[0] links.
		currentWaypoint = gates.gateList[currentGate].startPoint.Next[0];
		// The aircraft is placed doorSpace short of the first waypoint, along the line from the
		// gate start point toward it.
		float startDistance = Vector3.Distance(currentWaypoint.transform.position, gates.gateList[currentGate].startPoint.transform.position) - doorSpace;
		float newTrackAng = CalcStartAng(currentWaypoint.transform.position, gates.gateList[currentGate].startPoint.transform.position).y;
		Vector3 newPos = DegreesXY(newTrackAng, startDistance, gates.gateList[currentGate].startPoint.transform.position);
		
		objPos.CalcTrack(true, doorSpace, currentWaypoint, 0.0f, currentWaypoint.Next[0], currentWaypoint.Next[0].Next[0], distanceDrift);
		
		transform.position = new Vector3(newPos.x, groundAlt + altTilt, newPos.z);
		transform.eulerAngles = new Vector3(0.0f, newTrackAng, 0.0f);
		trackAng = newTrackAng;
		distanceDrift = UnityEngine.Random.Range(-5, 10);
		if (gamePlot != null)
		{
			if (mapPosition == null)
			{
				gamePlot.transform.position = new Vector3(-3000.0f + (newPos.x * 0.01f), -3000.0f + (newPos.z * 0.01f), 0.0f);
			}
			else
			{
				gamePlot.transform.position = mapPosition.CalcPos(newPos.x, newPos.z);
			}
			gamePlot.transform.eulerAngles = new Vector3(0.0f , 0.0f, 0.0f - newTrackAng);
		}
		
		if (shadowPlot != null)
		{
			shadowPlot.transform.position = new Vector3(shadowPlot.transform.position.x, shadowAlt, shadowPlot.transform.position.z);
		}
		// Status 5 is the parked state; SetPlot here sets its map colour at once.
		aircraftStatus = 5;
		SetPlot();
        if (isGateOpen)
		{
			mainObject.name = flightCode;
			GroundStart(sTime, agntIndex);
		}
        else
		{
			// A closed gate renames the object "Pad" + gate number. CanCollide in other aircraft
			// ignores names with that prefix, and isStarted stays false until GroundStart runs.
			mainObject.name = "Pad" + sGate.ToString("0");
			gates.gateList[currentGate].GateStartClosed(aircraftMainDoor);
		}
		// Departures with more than two start points leave by track 1.
		if (StartPoint.Length > 2)
		{
			currentTrack = 1;
		}
		// At the gate the colliders become triggers so parked aircraft do not collide;
		// CheckService re-enables them when the aircraft leaves.
		DisableColliders();
	}
	//-----------------------------------------
	public void GroundStart(float sTime, int agntIndex)
	{
		permitNewAircraft = true;
		agentIndex = agntIndex;
		if (navLightsObject != null)
		{
			navLightsObject.SetActive(true);
		}
		
		// Schedules the service vehicles and doors; this must run before isStarted so Update sees
		// serviceStatus 2.
		BoardingService(sTime);
		
		listShow = true;
		canView = true;
		canWait = true;
		isStarted = true;
		distanceDrift = UnityEngine.Random.Range(-10, 20);
	}
	//-------------------------------------
	public void FlightStart(int track, int rwy, bool aptCollapsed, bool isCollapsed, int agntIndex)
	{
		airportCollapsed = aptCollapsed;
		agentIndex = agntIndex;
		onFlight = true;
		shadowAlt = groundAlt + altTilt + 0.01f;
		permitNewAircraft = false;
		if (flaps != null)
		{
			flaps.FlapFull();
		}
		flapsPosition = 2;
		landingLights = true;
		if (navLightsObject != null)
		{
			navLightsObject.SetActive(true);
		}
		if (ldgLightsObject != null)
		{
			ldgLightsObject.SetActive(true);
		}
		if (taxiLightsObject != null)
		{
			taxiLightsObject.SetActive(false);
		}
		if (strobeLightsObject != null)
		{
			strobeLightsObject.SetActive(true);
		}
        if (bcnLightsObject != null)
        {
            bcnLightsObject.SetActive(true);
        }
		currentTrack = track;
		currentRWY = rwy;
		// For example, track 1 with runway 0 starts at StartPoint[2].
		currentWaypoint = StartPoint[rwy + (track * 2)];
		// 999 forces SetPlot to redraw for status 0; resetting to 0 afterwards stops Update from
		// reporting a status change on the first moving frame.
		oldStatus = 999;
		aircraftStatus = 0;
		SetPlot();
		oldStatus = 0;

        if (engines != null)
		{
			engines.SetEngines(true);
		}
		
		distanceDrift = UnityEngine.Random.Range(-10, 20);
		
		// An arrival into a collapsed airport can be given a random collapse of level 1 to 3 and
		// is forced into view.
		if ((airportCollapsed) && (isCollapsed))
		{
			SetCollapse(RandomCollapse(3));
			forcedToView = true;
		}

		AirportWaypoint nextPoint = GetNext(currentWaypoint);
		if (nextPoint != null)
		{
			// Placed on the first waypoint, facing the next one; the path track starts at distance
			// 0 with no following point.
			transform.position = new Vector3(currentWaypoint.transform.position.x, currentWaypoint.transform.position.y + altTilt, currentWaypoint.transform.position.z);
			trackAng = CalcAbsoluteAng(new Vector3(nextPoint.transform.position.x, 0.0f, nextPoint.transform.position.z),new Vector3(currentWaypoint.transform.position.x, 0.0f, currentWaypoint.transform.position.z));
			objPos.CalcTrack(true, 0.0f, currentWaypoint, 0.0f, nextPoint, null, distanceDrift);
		}
		listShow = true;
		isStarted = true;
	}
	//-------------------------------------
	public void ForceCrash()
	{
		// Runs only once: later collisions or calls find crashed set or status 16.
		if ((aircraftStatus != 16) && (crashed == false))
		{
			engines.SoundStop();
			if (ldgLightsObject != null)
			{
				ldgLightsObject.SetActive(false);
			}
			if (taxiLightsObject != null)
			{
				taxiLightsObject.SetActive(false);
			}
			if (strobeLightsObject != null)
			{
				strobeLightsObject.SetActive(false);
			}
			if (navLightsObject != null)
			{
				navLightsObject.SetActive(false);
			}
			if (explosionSnd != null)
			{
				explosionSnd.Play();
			}

			// Physics takes over: gravity on and all constraints removed, so the crash motion
			// comes from the Rigidbody, not the path.
			body.useGravity = true;
			body.constraints = RigidbodyConstraints.None;
			if (fireComponents != null)
			{
				fireComponents.Play();
			}
			crashed = true;
			aircraftStatus = 16;
			newStatus = true;
		}
	}
	//-------------------------------------
	void AddPoint()
	{
		// Loops until a segment is built or there is nowhere to go. A false result from CalcTrack
		// sets noAddWaypoint, so the next pass retries the same waypoint instead of advancing
		// again.
		bool isDone = false;
		
		while (isDone == false)
		{
			AirportWaypoint nPoint = GetNext(currentWaypoint);
			float newDist = 0.0f;
			
			if (nPoint != null)
			{
				if (noAddWaypoint == false)
				{
					currentWaypoint = nPoint;
					SetFunction();
					nPoint = GetNext(currentWaypoint);
				}

				AirportWaypoint nPoint2 = null;
				if (nPoint != null)
				{
					nPoint2 = GetNext(nPoint);
					// At gate, gate-wait and takeoff-wait points the track ends doorSpace short of
					// the point.
					if ((nPoint.pointFunction == "GATE") || (nPoint.pointFunction == "GATEWAIT") || (nPoint.pointFunction == "WTAKEOFF"))
					{
						newDist = doorSpace;
					}
				}
		
				isDone = objPos.CalcTrack(currentWaypoint, newDist, nPoint, nPoint2, distanceDrift);
		
				noAddWaypoint = (isDone == false);
			}
			else
			{
				isDone = true;
			}
		}
	}
	//-----------------------------------------
	private float CalcAbsoluteAng(Vector3 src, Vector3 dst)
	{
		// Signed yaw in degrees, -180..180, of the vector src - dst measured from world forward.
		// For example (1,0,0) gives +90, so +Z is 0 and +X is 90, matching Unity's yaw.
		float resABS = Vector3.Angle(src - dst, Vector3.forward);
		float resSIGN = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst,Vector3.forward))) * -1;
		
		return (resSIGN * resABS);		
	}
	//-----------------------------------------
	private float CalcGearAng(Vector3 src, Vector3 dst)
	{
		// Same signed angle, but measured from the aircraft's current forward, so it is a steering
		// angle relative to the body.
		float resABS = Vector3.Angle(src - dst, transform.forward);
		float resSIGN = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst,transform.forward))) * -1;
		
		return (resSIGN * resABS);		
	}
	//-----------------------------------------
	private Vector3 CalcStartAng(Vector3 src, Vector3 dst)
	{
		float resABS = Vector3.Angle(src - dst, Vector3.forward);
		float resSIGN = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst,Vector3.forward))) * -1;
		float resultExit = resSIGN * resABS;
		
		// Wrapped to 0..360, e.g. -90 becomes 270, and returned as a Y rotation.
		if (resultExit < 0)
		{
			resultExit += 360.0f;
		}
		return new Vector3(0.0f, resultExit, 0.0f);
	}
	//-----------------------------------------
	private Vector3 DegreesXY(float Degs, float Rad, Vector3 tPos)
	{
		// Point Rad units from tPos along yaw Degs, keeping tPos.y: Degs 0 moves along +Z and 90
		// along +X, the inverse of CalcAbsoluteAng.
		Vector3 point = new Vector3(tPos.x, tPos.y, tPos.z);
		point.x = tPos.x + (Mathf.Cos((Degs - 90) * Mathf.Deg2Rad) * Rad);
		point.z = tPos.z - (Mathf.Sin((Degs - 90) * Mathf.Deg2Rad) * Rad);
		return point;
	}
	//-----------------------------------------
	void GearBufferWrite(float tValue)
	{
		// Oldest sample dropped once the buffer holds the limit.
		if (gearBuffer.Count >= maxGearBuffer)
		{
			gearBuffer.RemoveAt(0);
		}
		int nItem = gearBuffer.Count;
		// A jump of over 180 degrees means the angle wrapped (e.g. 179 to -179); the buffer
		// restarts so the mean does not swing to about 0.
		if ((nItem > 0) && (Mathf.Abs(tValue - gearBuffer[nItem - 1]) > 180))
		{
			gearBuffer.Clear();
		}
		gearBuffer.Add(tValue);
	}
	//-----------------------------------------
	float GearBufferRead()
	{
		float result = 0.0f;
		
		for (int i = 0; i < gearBuffer.Count; i++)
		{
			result += gearBuffer[i];
		}
		// Returns 0 on an empty buffer; otherwise the plain mean.
		if (gearBuffer.Count > 0)
		{
			result /= gearBuffer.Count;
		}
		return result;
	}
	//-----------------------------------------
	void TrackBufferWrite(float tValue)
	{
		if (trackBuffer.Count >= maxTrackBuffer)
		{
			trackBuffer.RemoveAt(0);
		}
		int nItem = trackBuffer.Count;
		if ((nItem > 0) && (Mathf.Abs(tValue - trackBuffer[nItem - 1]) > 180))
		{
			trackBuffer.Clear();
		}
		trackBuffer.Add(tValue);
	}
	//-----------------------------------------
	float TrackBufferRead()
	{
		float result = 0.0f;
		
		for (int i = 0; i < trackBuffer.Count; i++)
		{
			result += trackBuffer[i];
		}
		if (trackBuffer.Count > 0)
		{
			result /= trackBuffer.Count;
		}
		return result;
	}
	//-----------------------------------------
	void OnCollisionEnter(Collision collisionInfo)
	{
		// A valid hit crashes this aircraft and, when the other object is an aircraft too, that
		// one as well.
		if (CanCollide(collisionInfo.gameObject.name))
		{
			ForceCrash();
			AircraftControl collAcft = collisionInfo.gameObject.GetComponent<AircraftControl>();
			if (collAcft != null)
			{
				collAcft.ForceCrash();
			}
		}
	}
	//-----------------------------------------
	bool CanCollide(string objName)
	{
		bool result = false;

		// Only started aircraft with status 13 or below can crash. Names starting with Pad,
		// Terrain, Meshes or StaffCar are ignored, and the length checks keep Substring from
		// throwing on short names.
		if (isStarted)
		{
			result |= (aircraftStatus <= 13);
			if (result)
			{
				if (objName.Length >= 3)
				{
					result &= (objName.Substring(0, 3) != "Pad");
				}
			}
			if (result)
			{
				if (objName.Length >= 7)
				{
					result &= (objName.Substring(0, 7) != "Terrain");
				}
			}
			if (result)
			{
				if (objName.Length >= 6)
				{
					result &= (objName.Substring(0, 6) != "Meshes");
				}
			}
			if (result)
			{
				if (objName.Length >= 8)
				{
					result &= (objName.Substring(0, 8) != "StaffCar");
				}
			}
		}
		return result;
	}
	//-------------------------------------
	void StartObjects()
	{
		interiorView.Clear();
		// The lookups below rely on this object's child names. GetSensors also fills objColliders,
		// and GetPlots reads mapPosition as it stands at this call.
		mainObject = gameObject;
		body = gameObject.GetComponent<Rigidbody>();
		GetShadows();
		GetGears();
		GetJoints();
		GetDoors();
		GetStaff();
		GetLights();
		GetSpoilers();
		GetSensors();
		GetFire();
		GetFlaps();
		GetInteriors();
		GetPlots();
		GetSparks();
	}
	//-------------------------------------
	void GetSparks()
	{
		Component sprk = transform.Find("Sparks");
		if (sprk != null)
		{
			GameObject fSpark = sprk.transform.Find("Sparks").gameObject;
			GameObject fSmoke = sprk.transform.Find("Smoke").gameObject;
			// GetComponentsInChildren includes the root itself. The Sparks and Smoke trees are
			// paired by order and are only used when their counts match.
			Component[] objSparks = fSpark.gameObject.GetComponentsInChildren<Transform>();
			Component[] objSpSmokes = fSmoke.gameObject.GetComponentsInChildren<Transform>();
			if (objSparks.Length == objSpSmokes.Length)
			{
				for (int i = 0; i < objSparks.Length; i++)
				{
					ParticleSystem part1 = objSparks[i].gameObject.GetComponent<ParticleSystem>();
					ParticleSystem part2 = objSpSmokes[i].gameObject.GetComponent<ParticleSystem>();
					if (part1 != null)
					{
						tSpark.Add(part1);
					}
					if (part2 != null)
					{
						tSparkSmoke.Add(part2);
					}
				}
			}
		}
	}
	//-------------------------------------
	void GetPlots()
	{
		Component trackPlot = transform.Find("MapPlot");
		if (trackPlot != null)
		{
			Component cPlot1 = trackPlot.transform.Find("plotGreen");
			Component cPlot2 = trackPlot.transform.Find("plotYellow");
			Component cPlot3 = trackPlot.transform.Find("plotRed");
			Component pMarks = trackPlot.transform.Find("plotMark");
			Component pMark = trackPlot.transform.Find("aircraftPlot");
			
			gamePlot = trackPlot.gameObject;
			if (cPlot1 != null)
			{
				plotColors[0] = cPlot1.gameObject;
				// Green is shown at start only with a map calculator; the aircraftPlot marker is
				// shown only without one.
				plotColors[0].SetActive((mapPosition != null));
			}
			if (cPlot2 != null)
			{
				plotColors[1] = cPlot2.gameObject;
				plotColors[1].SetActive(false);
			}
			if (cPlot3 != null)
			{
				plotColors[2] = cPlot3.gameObject;
				plotColors[2].SetActive(false);
			}
			if (pMarks != null)
			{
				plotMark = pMarks.gameObject;
				plotMark.SetActive(false);
			}
			if (pMark != null)
			{
				pMark.gameObject.SetActive((mapPosition == null));
			}
		}
	}
	//-------------------------------------
	void GetInteriors()
	{
		Component interior = transform.Find("Cabin");
		if (interior != null)
		{
			Component cPoint1 = interior.transform.Find("PanelPoint");
			Component cPoint2 = interior.transform.Find("WindowLeftFrontPoint");
			Component cPoint3 = interior.transform.Find("WindowRightFrontPoint");
			Component cPoint4 = interior.transform.Find("WindowLeftPoint");
			Component cPoint5 = interior.transform.Find("WindowRightPoint");

			if (cPoint1 != null)
			{
				interiorView.Add(cPoint1.gameObject);
			}
			if (cPoint2 != null)
			{
				interiorView.Add(cPoint2.gameObject);
			}
			if (cPoint3 != null)
			{
				interiorView.Add(cPoint3.gameObject);
			}
			if (cPoint4 != null)
			{
				interiorView.Add(cPoint4.gameObject);
			}
			if (cPoint5 != null)
			{
				interiorView.Add(cPoint5.gameObject);
			}
		}
	}
	//-------------------------------------
	void GetFlaps()
	{
		Component fl = transform.Find("Flaps");
		if (fl != null)
		{
            flaps = fl.gameObject.GetComponent<FlapControl>();
        }
	}
	//-------------------------------------
	void GetFire()
	{
		Component fire = transform.Find("Fire");
		if (fire != null)
		{
			fireComponents = fire.gameObject.GetComponent<ParticleSystem>();
		}
	}
	//-------------------------------------
	void GetSensors()
	{
		// Eight fixed slots filled by child name; a missing sensor leaves its slot null.
		stopSensors = new Transform[8];

		Component acftSensors = transform.Find("StopSensors");
		if (acftSensors != null)
		{
			Component s1 = acftSensors.transform.Find("SensorFront");
			Component s2 = acftSensors.transform.Find("SensorRear");
			Component s3 = acftSensors.transform.Find("SensorLeft");
			Component s4 = acftSensors.transform.Find("SensorRight");
			Component s5 = acftSensors.transform.Find("SensorFrontRight");
			Component s6 = acftSensors.transform.Find("SensorRearRight");
			Component s7 = acftSensors.transform.Find("SensorFrontLeft");
			Component s8 = acftSensors.transform.Find("SensorRearLeft");
			
			if (s1 != null)
			{
				stopSensors[0] = s1.gameObject.transform;
			}
			if (s2 != null)
			{
				stopSensors[1] = s2.gameObject.transform;
			}
			if (s3 != null)
			{
				stopSensors[2] = s3.gameObject.transform;
			}
			if (s4 != null)
			{
				stopSensors[3] = s4.gameObject.transform;
			}
			if (s5 != null)
			{
				stopSensors[4] = s5.gameObject.transform;
			}
			if (s6 != null)
			{
				stopSensors[5] = s6.gameObject.transform;
			}
			if (s7 != null)
			{
				stopSensors[6] = s7.gameObject.transform;
			}
			if (s8 != null)
			{
				stopSensors[7] = s8.gameObject.transform;
			}
		}
		// Every BoxCollider is collected for trigger switching, and the widest x size sets
		// sensorRadius.
		Component[] acftCols = gameObject.GetComponents<BoxCollider>();
		float sensorSize = 0.0f;
		
		objColliders.Clear();
		for (int i = 0; i < acftCols.Length; i++)
		{
			BoxCollider bcol = (BoxCollider)acftCols[i];
			
			if (bcol.size.x > sensorSize)
			{
				sensorSize = bcol.size.x;
			}
			objColliders.Add(bcol);
		}
		sensorRadius = sensorSize * 0.75f;
	}
	//-------------------------------------
	protected List<BoxCollider> objColliders = new List<BoxCollider>();
	//-------------------------------------
	void GetSpoilers()
	{
		Component spoil = transform.Find("Spoilers");
		if (spoil != null)
		{
			spoilers = spoil.gameObject.GetComponent<Animator>();
		}
	}
	//-------------------------------------
	void GetLights()
	{
		Component acftLights = transform.Find("Lights");
		if (acftLights != null)
		{
			Component ldLights = acftLights.gameObject.transform.Find("Landing Lights");
			Component taLights = acftLights.gameObject.transform.Find("Taxi Lights");
			Component sbLights = acftLights.gameObject.transform.Find("Strobe Lights");
			Component nvLights = acftLights.gameObject.transform.Find("Nav Lights");
			Component bcnLights = acftLights.gameObject.transform.Find("Beacon Lights");

			if (ldLights != null)
			{
				ldgLightsObject = ldLights.gameObject;
				// An Illumination child becomes the light's ground shadow, placed by SetShadows
				// and switched by SetEnvironment.
				Component shadow = ldgLightsObject.transform.Find("Illumination");
				if (shadow != null)
				{
					landingShadow = shadow.gameObject;
				}
			}
			if (taLights != null)
			{
				taxiLightsObject = taLights.gameObject;
				Component shadow = taxiLightsObject.transform.Find("Illumination");
				if (shadow != null)
				{
					taxiShadow = shadow.gameObject;
				}
			}
			if (sbLights != null)
			{
				strobeLightsObject = sbLights.gameObject;
			}
			if (nvLights != null)
			{
				navLightsObject = nvLights.gameObject;
			}
			if (bcnLights != null)
			{
				bcnLightsObject = bcnLights.gameObject;
			}
		}
	}
	//-------------------------------------
	void GetStaff()
	{
		// Staff slots follow a fixed name order; a child without an AircraftStaff component leaves
		// its slot null.
		Component trackPoint = transform.Find("Tracks");

		if (trackPoint != null)
		{
			Component fT = trackPoint.gameObject.transform.Find("FuelTruck");
			Component cT = trackPoint.gameObject.transform.Find("CateringTruck");
			Component b1 = trackPoint.gameObject.transform.Find("Baggage1");
			Component b2 = trackPoint.gameObject.transform.Find("Baggage2");
			Component sa = trackPoint.gameObject.transform.Find("Stair");
			Component b3 = trackPoint.gameObject.transform.Find("Bus1");
			Component b4 = trackPoint.gameObject.transform.Find("Bus2");
			Component tg = trackPoint.gameObject.transform.Find("Tug");
			Component sp = trackPoint.gameObject.transform.Find("Supervisor");
			Component ct = trackPoint.gameObject.transform.Find("CargoTruck");
			Component v1 = trackPoint.gameObject.transform.Find("Van1");
			Component v2 = trackPoint.gameObject.transform.Find("Van2");
			
			if (fT != null)
			{
				staff[0] = fT.GetComponent<AircraftStaff>();
			}
			if (cT != null)
			{
				staff[1] = cT.GetComponent<AircraftStaff>();
			}
			if (b1 != null)
			{
				staff[2] = b1.GetComponent<AircraftStaff>();
			}
			if (b2 != null)
			{
				staff[3] = b2.GetComponent<AircraftStaff>();
			}
			if (sa != null)
			{
				staff[4] = sa.GetComponent<AircraftStaff>();
			}
			if (b3 != null)
			{
				staff[5] = b3.GetComponent<AircraftStaff>();
			}
			if (b4 != null)
			{
				staff[6] = b4.GetComponent<AircraftStaff>();
			}
			if (tg != null)
			{
				staff[7] = tg.GetComponent<AircraftStaff>();
			}
			if (sp != null)
			{
				staff[8] = sp.GetComponent<AircraftStaff>();
			}
			if (ct != null)
			{
				staff[9] = ct.GetComponent<AircraftStaff>();
			}
			if (v1 != null)
			{
				staff[10] = v1.GetComponent<AircraftStaff>();
			}
			if (v2 != null)
			{
				staff[11] = v2.GetComponent<AircraftStaff>();
			}
		}
	}
	//-------------------------------------
	void GetDoors()
	{
		Component door = transform.Find("DoorControl");
		Component dPoint = transform.Find("DoorPoints");
		Component tDoor = null;
		
		if (dPoint != null)
		{
			// MainDoor is the transform passed to the gate when boarding or a closed start begins.
			tDoor = dPoint.gameObject.transform.Find("MainDoor");
			
			if (tDoor != null)
			{
				aircraftMainDoor = tDoor.gameObject.transform;
			}
		}
		
		if (door != null)
		{
			doors = door.GetComponent<DoorControl>();
		}
	}
	//-------------------------------------
	void GetJoints()
	{
		Component joint1 = transform.Find("TractorJoint1");
		
		if (joint1 != null)
		{
			// Attachment point handed to the tug's wagon at pushback.
			attach1 = joint1.gameObject;
		}
	}
	//-------------------------------------
	void GetShadows()
	{
		Component shad = transform.Find("Shadows");
		
		if (shad != null)
		{
			shadowPlot = shad.gameObject;
		}
	}
	//-------------------------------------
	void GetGears()
	{
		Component[] trans = null;
		Component gear = transform.Find("GearControl");
		gearObject.Clear();
		
		if (gear != null)
		{
			// The steering leg's Leg child drives the front-gear yaw in Update.
			Component lSteering = gear.gameObject.transform.Find("SteeringLeg");

			if (lSteering != null)
			{
				Component lLegs = lSteering.gameObject.transform.Find("Leg");
				
				if (lLegs != null)
				{
					frontLegObject = lLegs.gameObject.transform;
				}
			}
			// Every child named Gear under any Leg in the gear tree is spun in Update, including
			// the steering leg's wheels.
			trans = gear.gameObject.GetComponentsInChildren<Transform>();
			for (int i = 0; i <	trans.Length; i++)
			{
				Component cLegs = trans[i].transform.Find("Leg");
				
				if (cLegs != null)
				{
					Component[] trans2 = cLegs.gameObject.GetComponentsInChildren<Transform>();
					
					for (int i2 = 0; i2 < trans2.Length; i2++)
					{
						if (trans2[i2].name == "Gear")
						{
							if (trans2[i2] != null)
							{
								gearObject.Add(trans2[i2].gameObject.transform);
							}
						}
					}
				}				
			}
			gearAnimation = gear.gameObject.GetComponent<Animator>();
		}
	}
	//-------------------------------------
	public void StartService()
	{
		if (isStarted)
		{
			// Accepted only once started and with no service running; CheckService then begins the
			// full turnaround on the next frame.
			if ((serviceStatus == 0) || (serviceStatus >= 90))
			{
				serviceStatus = 1;
			}
		}
	}
	//-------------------------------------
	void SetFunction()
	{
		// Waypoint properties are read first; the switch may override some (GATEWAIT changes
		// cGate), and all are copied out together at the end.
		bool cGate = currentWaypoint.canGate;
		bool cView = (currentWaypoint.canView && listShow);
		bool cWait = currentWaypoint.canWait;
		float sStop = currentWaypoint.sensorAngle;
		bool exitLock = currentWaypoint.exitLock;
		bool onRW = currentWaypoint.onRunway;
		bool cw0 = currentWaypoint.cross0;
		bool cw1 = currentWaypoint.cross1;
		string rCross = currentWaypoint.runwayData;

		switch (currentWaypoint.pointFunction)
		{
			// At either collapse marker, any collapsed aircraft switches to status 17.
			case "SETCOLLAPSE":
				if (collapsed > 0)
				{
					aircraftStatus = 17;
				}
				break;
			case "COLLAPSE":
				if (collapsed > 0)
				{
					aircraftStatus = 17;
				}
				break;
			// End of a failed landing: sparks are stopped when the nose or body was down, an
			// engine fire starts otherwise, and then everything shuts down, emergency doors open
			// and the 90 s countdown begins.
			case "EMERGENCY":
				if (collapsed > 1)
				{
					engines.SparkStop();
					if (tSpark[0] != null)
					{
						tSpark[0].Stop();
					}
					
					if ((collapsed == 3) || (sparksWhenNoseDown))
					{
						for (int i = 1; i < tSpark.Count; i++)
						{
							if (tSpark[i] != null)
							{
								tSpark[i].Stop();
							}
						}
					}
				}
				else
				{
					if (engines != null)
					{
						engines.FireEngine();
					}
				}
				landingLights = false;
				if (engines != null)
				{
					engines.ShutdownEngines();
				}
				if (ldgLightsObject != null)
				{
					ldgLightsObject.SetActive(false);
				}
				if (taxiLightsObject != null)
				{
					taxiLightsObject.SetActive(false);
				}
				if (strobeLightsObject != null)
				{
					strobeLightsObject.SetActive(false);
				}
				if (navLightsObject != null)
				{
					navLightsObject.SetActive(false);
				}
				if (bcnLightsObject != null)
				{
					bcnLightsObject.SetActive(false);
				}
				if (announcements != null)
				{
					announcements.PlayFail();
					announcements.PlayBelly();
				}
				if (doors != null)
				{
					doors.EmergencyDoors(groundAlt + altTilt + sliderFloorTilt, collapsed == 1);
				}
				collapseTime = 90.0f;
				aircraftStatus = 18;
				break;
			case "MISSED":
				// A collapsed aircraft always counts as cleared to land, so it never goes around.
				// Otherwise a missing clearance or a forced missed approach on this track sets
				// status 1, which GetNext follows to Next[0].
				canLand |= collapsed > 0;
				if ((canLand == false) || (forceMissedApp[currentTrack]))
				{
					if (collapsed == 0)
					{
						aircraftStatus = 1;
						forcedToView = true;
						if (gearAnimation != null)
						{
							gearAnimation.SetTrigger("UP");
						}
						if (flaps != null)
						{
							flaps.FlapRetract();
						}
						flapsPosition = 0;
					}
				}
				break;
			case "GATEWAIT":
				// Gate selection is offered only while no gate is assigned; status 4 waits for one
				// and 2 continues taxiing.
				cGate = (currentWaypoint.canGate && (currentGate < 0));
				if (currentGate < 0)
				{
					aircraftStatus = 4;
				}
				else
				{
					aircraftStatus = 2;
				}
				break;
			case "CROSSWAIT":
				// The current status is saved so Update can restore it once crossing is allowed.
				crossStatus = aircraftStatus;
				canCross = false;
				aircraftStatus = 3;
				isWaiting = true;
				break;
			case "GATESELECT":
				if (currentGate >= 0)
				{
					gates.gateList[currentGate].FingerApproach();
				}
				break;
			case "GATE":
				// Runs once per arrival: a departure track is picked, the finger stops, and
				// colliders become triggers for parking.
				if (aircraftStatus < 5)
				{
					if (StartPoint.Length > 2)
					{
						currentTrack = 1;
					}
					else
					{
						currentTrack = 0;
					}
					gates.gateList[currentGate].FingerStop();
					aircraftStatus = 5;
					DisableColliders();
					canTaxi = false;
					distanceDrift = UnityEngine.Random.Range(-10, 20);
				}
				break;
			case "ONTAXI":
				// After landing (status 0) or from status 13, taxi lighting is set, spoilers and
				// flaps retract, and status moves to 2.
				if ((aircraftStatus == 0) || (aircraftStatus == 13))
				{
					landingLights = false;
					if (ldgLightsObject != null)
					{
						ldgLightsObject.SetActive(false);
					}
					if (taxiLightsObject != null)
					{
						taxiLightsObject.SetActive(true);
					}
					if (strobeLightsObject != null)
					{
						strobeLightsObject.SetActive(false);
					}
					if (spoilers != null)
					{
						spoilers.SetTrigger("Retract");
					}
					if (flaps != null)
					{
						flaps.FlapRetract();
					}
					flapsPosition = 0;
					if (announcements != null)
					{
						announcements.PlayArrive(aborted);
					}
					runwayDest = string.Empty;
					aircraftStatus = 2;
				}
				break;
			case "TAXI":
				staff[7].WagonDisable();
				break;
			case "WTAKEOFF":
				if (aircraftStatus < 10)
				{
					aircraftStatus = 10;
				}
				break;
			case "TAKEOFF":
				if (canTakeoff)
				{
					aircraftStatus = 13;
				}
				else
				{
					aircraftStatus = 12;
				}
				break;
			case "ABORT":
				if (landingType != 4)
				{
					if (airportCollapsed == false)
					{
						// Integer roll 0..999, so only 991..999 abort: 9 in 1000, and never in a
						// collapsed airport or for hover types.
						if ((UnityEngine.Random.Range(0, 1000) > 990))
						{
							aborted = true;
							abortMsg = true;
							forcedToView = true;
							engines.BlowEngine();
							if (spoilers != null)
							{
								spoilers.SetTrigger("ARM");
							}
						}
					}
				}
				break;
			case "ONAIR":
				// Only raises the status; a later-stage aircraft is not moved back to 14.
				if (aircraftStatus < 14)
				{
					aircraftStatus = 14;
					if (gearAnimation != null)
					{
						gearAnimation.SetTrigger("UP");
					}
				}
				break;
			case "END":
				aircraftStatus = 15;
				break;
		}
		cross0 = cw0;
		cross1 = cw1;
		canGate = cGate;
		canView = cView;
		canWait = cWait;
		exitLocked = exitLock;
		onRunway = onRW;
		sensorAngle = sStop;
		// Waiting is cleared as soon as a waypoint does not allow it.
		isWaiting &= canWait;
		runwayCross = rCross;
	}
	//-------------------------------------
	AirportWaypoint GetNext(AirportWaypoint currentPoint)
	{
		// Null means hold at the current waypoint. Functions without a case here, such as END,
		// GATEWAIT without a gate, or TAXI before status 9, all hold.
		AirportWaypoint nPoint = null;
		
		switch (currentPoint.pointFunction)
		{
			case "":
				nPoint = currentPoint.Next[0];
				break;
			case "SETCOLLAPSE":
				nPoint = currentPoint.Next[0];
				break;
			case "COLLAPSE":
				// Collapsed aircraft take the second branch at COLLAPSE and ABORT.
				if (collapsed == 0)
				{
					nPoint = currentPoint.Next[0];
				}
				else
				{
					nPoint = currentPoint.Next[1];
				}
				break;
			case "EMERGENCY":
				nPoint = null;
				break;
			case "HELI":
				if (landingType == 4)
				{
					nPoint = currentPoint.Next[1];
				}
				else
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "MISSED":
				if (aircraftStatus == 1)
				{
					nPoint = currentPoint.Next[0];
				}
				else
				{
					nPoint = currentPoint.Next[1];
				}
				break;
			case "ONTAXI":
				nPoint = currentPoint.Next[0];
				break;
			case "TAXI":
				if (aircraftStatus == 9)
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "CROSSWAIT":
				if (canCross)
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "GATEWAIT":
				if (currentGate >= 0)
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "RWYSELECT":
				// Branch index comes from the runway, track, via or gate number, so Next must have
				// at least that many entries.
				nPoint = currentPoint.Next[currentRWY];
				break;
			case "TRACKSELECT":
				nPoint = currentPoint.Next[currentTrack];
				break;
			case "VIASELECT":
				nPoint = currentPoint.Next[currentVia];
				break;
			case "GATESELECT":
				if (currentGate >= 0)
				{
					nPoint = currentPoint.Next[currentGate];
				}
				break;
			case "WTAKEOFF":
				if ((aircraftStatus == 11) || (aircraftStatus == 13))
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "DIRECTTK":
				if (aircraftStatus == 13)
				{
					nPoint = currentPoint.Next[1];
				}
				else
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "TAKEOFF":
				if (aircraftStatus == 13)
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "ABORT":
				if ((aborted) || (collapsed > 0))
				{
					nPoint = currentPoint.Next[1];
				}
				else
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "ONAIR":
				nPoint = currentPoint.Next[0];
				break;
			case "GATE":
				if (landingType == 4)
				{
					if (aircraftStatus == 9)
					{
						nPoint = currentPoint.Next[0];
					}
				}
				else if (aircraftStatus == 7)
				{
					nPoint = currentPoint.Next[0];
				}
				break;
			case "EXIT":
				// The exit is picked once and kept in currentExit, so a later EXIT or EXIT2 reuses
				// it. For landingType 1 with canShortLand the roll gives 0 below 350, 2 for
				// 350..649, and 1 otherwise.
				if (currentExit < 0)
				{
					currentExit = 1;
					
					float exitProb = UnityEngine.Random.Range(0, 1000);
					
					switch (landingType)
					{
						case 0:
							if (canShortLand)
							{
								if (exitProb > 500.0f)
								{
									currentExit = 0;
								}
							}
							break;
						case 1:
							if (canShortLand)
							{
								if (exitProb < 650.0f)
								{
									currentExit = 2;
								}
								if (exitProb < 350.0f)
								{
									currentExit = 0;
								}
							}
							else if (exitProb > 500.0f)
							{
								currentExit = 2;
							}
							break;
						case 2:
							if (exitProb > 500.0f)
							{
								currentExit = 2;
							}
							break;
						case 3:
							if (exitProb > 500.0f)
							{
								currentExit = 2;
							}
							break;
						case 4:
							break;
						case 5:
							currentExit = 2;
							break;
					}
				}
				// Indexes beyond the branches present fall back to the last one.
				if (currentExit > (currentPoint.Next.Length - 1))
				{
					currentExit = (currentPoint.Next.Length - 1);
				}
				nPoint = currentPoint.Next[currentExit];
				break;
			case "EXIT2":
				if (currentExit < 0)
				{
					currentExit = 0;
					
					float exitProb = UnityEngine.Random.Range(0, 1000);
					
					switch (landingType)
					{
						case 0:
							break;
						case 1:
							break;
						case 2:
							if (exitProb > 700.0f)
							{
								currentExit = 1;
							}
							break;
						case 3:
							if (exitProb > 500.0f)
							{
								currentExit = 1;
							}
							break;
						case 4:
							break;
						case 5:
							if (exitProb > 500.0f)
							{
								currentExit = 1;
							}
							break;
					}
				}
				if (currentExit > (currentPoint.Next.Length - 1))
				{
					currentExit = (currentPoint.Next.Length - 1);
				}
				nPoint = currentPoint.Next[currentExit];
				break;
		}		
		return nPoint;
	}
	//-------------------------------------
	void SetPlot()
	{
		int plotColor = 0;
		
		// Colours are switched only when the status or waiting state changed, and only when all
		// three plot objects and a map calculator exist.
		if ((oldStatus != aircraftStatus) || (isWaiting != plotWaiting))
		{
			if ((plotColors[0] != null) && (plotColors[1] != null) && (plotColors[2] != null) && (mapPosition != null))
			{
				switch (aircraftStatus)
				{
					case 0:
						plotColor = 2;
						break;
					case 1:
						plotColor = 2;
						break;
					case 2:
						plotColor = 1;
						break;
					case 3:
						plotColor = 2;
						break;
					case 4:
						plotColor = 2;
						break;
					case 5:
						plotColor = 0;
						break;
					case 6:
						plotColor = 0;
						break;
					case 7:
						plotColor = 2;
						break;
					case 8:
						plotColor = 2;
						break;
					case 9:
						plotColor = 1;
						break;
					case 10:
						plotColor = 1;
						break;
					case 11:
						plotColor = 2;
						break;
					case 12:
						plotColor = 2;
						break;
					case 13:
						plotColor = 2;
						break;
					case 14:
						plotColor = 0;
						break;
					case 15:
						plotColor = 0;
						break;
					case 16:
						plotColor = 2;
						break;
					case 17:
						plotColor = 2;
						break;
					case 18:
						plotColor = 2;
						break;
				}
				// Waiting overrides the status colour with index 2, the plotRed child.
				if (isWaiting)
				{
					plotColor = 2;
				}
				plotColors[0].SetActive(plotColor == 0);
				plotColors[1].SetActive(plotColor == 1);
				plotColors[2].SetActive(plotColor == 2);
				plotWaiting = isWaiting;
			}
		}
	}
	//-----------------------------------------
	public void KillAll()
	{
		// Staff vehicles are killed first, then the renderer material instances and renderers,
		// then the doors, and finally the whole aircraft object.
		for (int i = 0; i < staff.Length; i++)
		{
			if (staff[i] != null)
			{
				staff[i].ForceKill();
			}
		}
		for (int i = 0; i < mainMaterials.Count; i++)
		{
			if (mainMaterials[i] != null)
			{
				for (int i2 = 0; i2 < mainMaterials[i].materials.Length; i2++)
				{
					Destroy(mainMaterials[i].materials[i2]);
				}
				Destroy(mainMaterials[i]);
			}
		}
		if (doors != null)
		{
			doors.KillAll();
		}
		Destroy(mainObject);
	}
	//-------------------------------------
	void CheckService()
	{
		switch (serviceStatus)
		{
			case 1:
				// Hover types start service only once they have settled (lift below 0.01);
				// FullService then moves the stage to 2.
				if ((landingType != 4) || ((landingType == 4) && (taxiAlt < 0.01f)))
				{
					if (bcnLightsObject != null)
					{
						bcnLightsObject.SetActive(false);
					}
					if (engines != null)
					{
						engines.ShutdownEngines();
					}
					FullService();
				}
				break;
			case 2:
                bool gateFree = false;
				bool staffOnBoard = false;
				
                // Boarding is done when no staff other than the tug is still alive and the tug is
                // connected, or there is no tug.
                for (int i = 0; i < staff.Length; i++)
                {
                    if ((staff[i] != null) && (i != 7))
                    {
                        if (staff[i].IsAlive())
                        {
                            staffOnBoard = true;
                            break;
                        }
                    }
                }

                if (staff[7] == null)
                {
                    gateFree = true;
                }
                else
                {
                    gateFree = staff[7].IsConnected();
                }
                
				if (staff[0] != null)
				{
					// With a fuel truck, it must also be gone. Until then the countdown runs and,
					// once at zero, hover types restart their engines.
					if ((staff[0].IsAlive() == false) && gateFree && (staffOnBoard == false))
					{
						if (announcements != null)
						{
							announcements.PlayDoors();
						}
						if (bcnLightsObject != null)
						{
							bcnLightsObject.SetActive(true);
						}
						// Hover types skip pushback: service ends and they go straight to status 8
						// with colliders back on. Others wait at stage 3 in status 6.
						if (landingType == 4)
						{
							serviceStatus = 90;
							aircraftStatus = 8;
							EnableColliders();
						}
						else
						{
							serviceStatus = 3;
							aircraftStatus = 6;
						}
					}
					else
					{
						serviceTime -= Time.deltaTime;
						if (serviceTime < 0.0f)
						{
							serviceTime = 0.0f;
							serviceTimeShow += 5;
							if ((engines != null) && (landingType == 4))
							{
								engines.StartEngines();
							}
						}
					}
				}
                else if (gateFree && (staffOnBoard == false))
				{
					if (announcements != null)
					{
						announcements.PlayDoors();
					}
					if (bcnLightsObject != null)
					{
						bcnLightsObject.SetActive(true);
					}
					if (landingType == 4)
					{
						serviceStatus = 90;
						aircraftStatus = 8;
						EnableColliders();
					}
					else
					{
						serviceStatus = 3;
						aircraftStatus = 6;
					}
				}
				break;
			case 3:
				// Waits for pushback clearance, then attaches the tug, closes the doors, enters
				// status 7 and re-enables collisions.
				if (canPushback)
				{
					if (announcements != null)
					{
						announcements.PlayOutGate();
					}
					if (engines != null)
					{
						engines.StartEngines();
					}
					if (staff[7] != null)
					{
						staff[7].WagonEnable(attach1, tugPivotType);
					}
					if (doors != null)
					{
						doors.DisableDoors();
					}
					serviceStatus = 90;
					aircraftStatus = 7;
					EnableColliders();
				}
				break;
		}
	}
	//-------------------------------------
	void BoardingService(float cTime)
	{
		CarWaypoint cDoor = null;
		// Exit side is the runway index, flipped (1 - index) by invertExit, or replaced by a
		// positive waypoint exitType minus 1: runway 0 with invertExit gives 1, and exitType 3
		// gives 2.
		int exitType = currentRWY;
		
		if (currentWaypoint.invertExit)
		{
			exitType = 1 - currentRWY;
		}
		if (currentWaypoint.exitType > 0)
		{
			exitType = currentWaypoint.exitType - 1;
		}
		
		// Service time is the given time less 20, e.g. 200 becomes 180. Vehicles are scheduled as
		// offsets before that, such as fuel at 165.
		serviceTime = cTime - 20.0f;
		serviceMaxTime = serviceTime;
		serviceTimeShow = serviceTime + 5.0f;
	
		float stTime = serviceTime;

		// A hot start has no entry track, so vehicles appear in place instead of driving in.
		if (gates.gateList[currentGate].hotStart == false)
		{
			cDoor = gates.gateList[currentGate].trackIn;
		}

		if (doors != null)
		{
			doors.SetDoors(stTime);
		}

		if (staff[0] != null)
		{
			staff[0].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 0.0f, stTime - 15.0f, exitType);
		}

		// Cargo, catering, baggage and passenger service run only with more than 120 s of service
		// time; shorter stays get just fuel, tug and van.
		if (serviceTime > 120.0f)
		{
			// Hot-start vehicles start with no delay; the other branch delays them by 3 to 10 s.
			if (gates.gateList[currentGate].hotStart)
			{
				if ((MainVars.densityCargo) && (staff[9] != null))
				{
					staff[9].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 0.0f, stTime - 45.0f, exitType);
				}
				if ((MainVars.densityCatering) && (staff[1] != null))
				{
					staff[1].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 0.0f, stTime - 20.0f, exitType);
					if (doors != null)
					{
						doors.SetServiceDoor(true, stTime - 5.0f, staff[1]);
					}
				}
				if ((MainVars.densityBaggage) && (staff[3] != null))
				{
					staff[3].WagonStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 3, 5, 0.0f, stTime - 60.0f);
				}
				if (doors != null)
				{
					if ((MainVars.densityCargo) && (staff[9] != null))
					{
						if (doors != null)
						{
							doors.SetCargo1Door(true, stTime - 12.0f, staff[9]);
						}
						if (doors != null)
						{
							doors.SetCargo2Door(true, stTime - 15.0f, staff[9]);
						}
					}
					else
					{
						if (doors != null)
						{
							doors.SetCargo1Door(true, stTime - 12.0f, 20.0f);
						}
						if (doors != null)
						{
							doors.SetCargo2Door(true, stTime - 15.0f, 15.0f);
						}
					}
				}
				// Bus and stairs are used only at stands without a boarding gate.
				if ((gates.gateList[currentGate].haveGate == false) && MainVars.densityPAX && (staff[6] != null))
				{
					staff[6].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 0.0f, stTime - 55.0f, exitType);
					if (doors != null)
					{
						doors.SetMainDoor(true, stTime - 15.0f, staff[6]);
					}
					if (MainVars.densityPAX && stairsNeeded)
					{
						if (staff[4] != null)
						{
							staff[4].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 0.0f, staff[6], exitType);
						}
					}
				}
			}
			else
			{
				if ((MainVars.densityCargo) && (staff[9] != null))
				{
					staff[9].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 3.0f, stTime - 45.0f, exitType);
				}
				if ((MainVars.densityCatering) && (staff[1] != null))
				{
					staff[1].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 3.0f, stTime - 20.0f, exitType);
					if (doors != null)
					{
						doors.SetServiceDoor(true, stTime - 5.0f, staff[1]);
					}
				}
				if ((MainVars.densityBaggage) && (staff[3] != null))
				{
					staff[3].WagonStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 3, 5, 5.0f, stTime - 60.0f);
				}
				if (doors != null)
				{
					if ((MainVars.densityCargo) && (staff[9] != null))
					{
						if (doors != null)
						{
							doors.SetCargo1Door(true, stTime - 12.0f, staff[9]);
						}
						if (doors != null)
						{
							doors.SetCargo2Door(true, stTime - 15.0f, staff[9]);
						}
					}
					else
					{
						if (doors != null)
						{
							doors.SetCargo1Door(true, stTime - 12.0f, 20.0f);
						}
						if (doors != null)
						{
							doors.SetCargo2Door(true, stTime - 15.0f, 15.0f);
						}
					}
				}
				if ((gates.gateList[currentGate].haveGate == false) && MainVars.densityPAX && (staff[6] != null))
				{
					staff[6].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 10.0f, stTime - 55.0f, exitType);
					if (doors != null)
					{
						doors.SetMainDoor(true, stTime - 15.0f, staff[6]);
					}
					if (MainVars.densityPAX && stairsNeeded)
					{
						if (staff[4] != null)
						{
							staff[4].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, 7.0f, staff[6], exitType);
						}
					}
				}
			}
			gates.gateList[currentGate].GateStartBoarding(aircraftMainDoor, serviceTime);
		}
		if (staff[7] != null)
		{
			// Tug arrives 25 s before service ends but never earlier than 3 s in, e.g. 180 gives
			// 155.
			float tugTime = serviceTime - 25.0f;
			
			if (tugTime < 3.0f)
			{
				tugTime = 3.0f;
			}

			staff[7].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, tugTime, 20.0f, exitType);
			staff[7].SetWagonPivot(tugPivotType);
		}
        if (MainVars.densityPAX)
        {
            if (staff[11] != null)
            {
                staff[11].CarStart(currentGate, cDoor, gates.gateList[currentGate].trackOut, serviceTime * 0.9f, serviceTime * 0.05f, exitType);
            }
        }
        // Stage 2 tells CheckService to wait for the vehicles to finish.
        serviceStatus = 2;
		if (doors != null)
		{
			doors.ActiveDoors();
		}
	}
	//-------------------------------------
	void FullService()
	{
		int exitType = currentRWY;
		
		if (currentWaypoint.invertExit)
		{
			exitType = 1 - currentRWY;
		}
		if (currentWaypoint.exitType > 0)
		{
			exitType = currentWaypoint.exitType - 1;
		}

		// For example, gateTime 330 gives serviceTime 300 and doorTime 150. Baggage uses doorTime
		// offsets (110 and 90) while doors use sTime, which equals serviceTime.
		serviceTime = gateTime - 30.0f;
		serviceMaxTime = serviceTime;
		serviceTimeShow = serviceTime + 5.0f;
		float doorTime = serviceTime / 2.0f;
		float sTime = doorTime * 2;
		if (doors != null)
		{
			doors.SetDoors(sTime);
		}

		if (staff[0] != null)
		{
			staff[0].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 0.0f, sTime - 15.0f, exitType);
		}
		if ((MainVars.densityCargo) && (staff[9] != null))
		{
			staff[9].CarStart(1, currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, null, 3.0f, sTime - 45.0f, exitType);
		}
		if ((MainVars.densityCatering) && (staff[1] != null))
		{
			staff[1].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 3.0f, sTime - 20.0f, exitType);
			if (doors != null)
			{
				doors.SetServiceDoor(true, sTime - 5.0f, staff[1]);
			}
		}
		if ((MainVars.densityBaggage) && (staff[2] != null))
		{
			staff[2].WagonStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 3, 5, 5.0f, doorTime - 40.0f);
		}
		if ((MainVars.densityBaggage) && (staff[3] != null))
		{
			staff[3].WagonStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 3, 5, staff[2], 0.0f, doorTime - 60.0f);
		}
		if (doors != null)
		{
			if ((MainVars.densityCargo) && (staff[9] != null))
			{
				if (doors != null)
				{
					doors.SetCargo1Door(true, sTime - 12.0f, staff[9]);
				}
				if (doors != null)
				{
					doors.SetCargo2Door(true, sTime - 15.0f, staff[9]);
				}
			}
			else
			{
				if (doors != null)
				{
					doors.SetCargo1Door(true, sTime - 12.0f, 20.0f);
				}
				if (doors != null)
				{
					doors.SetCargo2Door(true, sTime - 15.0f, 15.0f);
				}
			}
		}
		if ((gates.gateList[currentGate].haveGate == false) && MainVars.densityPAX && (staff[5] != null) && (staff[6] != null))
		{
			staff[5].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 10.0f, doorTime - 55.0f, exitType);
			// The second bus is chained to the first through its staff reference rather than a
			// fixed delay.
			staff[6].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, staff[5], doorTime - 55.0f, exitType);
			if (doors != null)
			{
				doors.SetMainDoor(true, sTime - 15.0f, staff[6]);
			}
			if (stairsNeeded)
			{
				if (staff[4] != null)
				{
					staff[4].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 7.0f, staff[6], exitType);
				}
			}
		}
		if (staff[7] != null)
		{
			staff[7].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, serviceTime - 25.0f, 20.0f, exitType);
			staff[7].SetWagonPivot(tugPivotType);
		}
		if (MainVars.densityPAX)
		{
			if (staff[8] != null)
			{
				staff[8].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 0.0f, sTime, exitType);
			}
		}
        if (MainVars.densityPAX)
        {
            if (staff[10] != null)
            {
                staff[10].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, 4.0f, serviceTime * 0.05f, exitType);
            }
        }
        if (MainVars.densityPAX)
        {
            if (staff[11] != null)
            {

                staff[11].CarStart(currentGate, gates.gateList[currentGate].trackIn, gates.gateList[currentGate].trackOut, staff[10], serviceTime * 0.05f, exitType);
            }
        }
        serviceStatus = 2;
		// The gate is told service started with the main door position and duration.
		gates.gateList[currentGate].GateStart(aircraftMainDoor, serviceTime);
		if (announcements != null)
		{
			announcements.PlayInGate();
		}
		if (doors != null)
		{
			doors.ActiveDoors();
		}
	}
	//-------------------------------------
	public void SetBrakes(bool setBrake)
	{
		applyBrakes = setBrake;
	}
	//-------------------------------------
	public void SetNoseCrash()
	{
		noseCrash = true;
		aircraftStatus = 16;
		newStatus = true;
	}
	//-------------------------------------
	public bool GetAlert()
	{
		// True when the aircraft needs player action: an approach without landing clearance, a
		// gate needed, pushback, taxi, line-up or takeoff awaiting clearance, any wait, or a
		// crash.
		return (((aircraftStatus == 0) && (canLand == false)) || ((canGate) && (currentGate < 0)) || ((aircraftStatus == 6) && (canPushback == false)) || ((aircraftStatus == 8) && (canTaxi == false)) || ((aircraftStatus >= 10) && (aircraftStatus <= 12) && ((canAlign == false) || (canTakeoff == false))) || (isWaiting) || (aircraftStatus == 16));
	}
	//-------------------------------------
	public void SetParticleColor(List<ParticleSystem> tParticle, bool setSmoke, float smokeColor)
	{
		for (int i = 0; i < tParticle.Count; i++)
		{
			if (tParticle[i] != null)
			{
				float colorCBrightness = smokeColor;
                ParticleSystem.MainModule psMain = tParticle[i].main;
                Color smokeCColor = psMain.startColor.color;

                // Sets a grey start colour and keeps alpha. In tSmoke, slots above 2 (engine
                // smoke) or setSmoke use half brightness and gear smoke 0.4, so 0.8 gives 0.4 and
                // 0.32.
                if ((i > 2) || (setSmoke))
				{
					colorCBrightness *= 0.5f;
				}
				else
				{
					colorCBrightness *= 0.4f;
				}
				smokeCColor.r = colorCBrightness;
                smokeCColor.g = colorCBrightness;
                smokeCColor.b = colorCBrightness;
                psMain.startColor = smokeCColor;
            }
		}
	}
	//-------------------------------------
	public void SetEnvironment(bool aLights, float smokeColor)
	{
        int lightsBrightness = 0;
		float emissionBrightness = 0.3f;
		
		// Brightness level: 0 with lights off, 1 for lights without landing lights, 2 with landing
		// lights.
		if (aLights)
		{
			if (landingLights)
			{
				lightsBrightness = 2;
			}
			else
			{
				lightsBrightness = 1;
			}
		}
		// Smoke and spray are recoloured only when the value changed; spray and engines get half
		// of it.
		if (Math.Abs(smokeColor - lastSmoke) > 0)
		{
			SetParticleColor(tSmoke, false, smokeColor);
			SetParticleColor(sprayList, false, smokeColor * 0.5f);

            if (engines != null)
			{
				engines.SetColors(smokeColor * 0.5f);
			}
			lastSmoke = smokeColor;
		}
		
		if (lightsBrightness != lastLights)
		{
			Texture myTexture = null;
			Texture myTexture2 = null;
			
			switch (lightsBrightness)
			{
				case 1:
					if (lightMapPath != string.Empty)
					{
						myTexture = ResourceData.TextureLoad(lightMapPath);
					}
					if (lightMapPath2 != string.Empty)
					{
						myTexture2 = ResourceData.TextureLoad(lightMapPath2);
					}
					break;
				case 2:
					if (landingMapPath != string.Empty)
					{
						myTexture = ResourceData.TextureLoad(landingMapPath);
					}
					if (landingMapPath2 != string.Empty)
					{
						myTexture2 = ResourceData.TextureLoad(landingMapPath2);
					}
					break;
			}
			// Without a lightmap for the level, emission brightness drops to 0 so legacy materials
			// show no glow.
			if (myTexture == null)
			{
				emissionBrightness = 0.0f;
			}
			
			for (int i = 0; i < mainMaterials.Count; i++)
			{
				if (mainMaterials[i] != null)
				{
					// Legacy materials get an emission map from the first or second lightmap per
					// livery entry; others get a single _LightMap texture.
					if (legacyLights)
					{
						
						if (livery.Textures[i].useSecondTexture)
						{
							mainMaterials[i].materials[livery.Textures[i].materialIndex].SetTexture("_EmissionMap", myTexture2);
						}
						else
						{
							mainMaterials[i].materials[livery.Textures[i].materialIndex].SetTexture("_EmissionMap", myTexture);
						}
						mainMaterials[i].materials[livery.Textures[i].materialIndex].SetColor("_EmissionColor", new Color(emissionBrightness,emissionBrightness,emissionBrightness));
					}
					else
					{
						mainMaterials[i].materials[livery.Textures[i].materialIndex].SetTexture("_LightMap", myTexture);
					}
				}
			}
			// A light group without an Illumination child has no shadow to switch.
			if (landingShadow != null)
			{
				landingShadow.SetActive(aLights);
			}
			if (taxiShadow != null)
			{
				taxiShadow.SetActive(aLights);
			}
			// Remembered so lightmaps are only reloaded when the brightness level changes.
			lastLights = lightsBrightness;
		}
	}
	//-------------------------------------
	GameObject GetObjectIn(GameObject mainObj, string objName)
	{
		GameObject newObject = null;
		string searchObj = objName;
		string partObj = string.Empty;
		// Walks a ';'-separated child path, e.g. "Body;Wing;Flap" finds Body under mainObj, then
		// Wing, then Flap. A missing segment throws instead of returning null.
		int element = searchObj.IndexOf(";", StringComparison.InvariantCulture);

		while (element >= 0)
	    {
	        partObj = searchObj.Substring(0, element);
			searchObj = searchObj.Substring(element+1);
			if (newObject == null)
			{
	        	newObject = mainObj.transform.Find(partObj).gameObject;
			}
			else
			{
	        	newObject = newObject.transform.Find(partObj).gameObject;
			}
		    element = searchObj.IndexOf(";", StringComparison.InvariantCulture);
	    }
		if (newObject == null)
		{
	        newObject = mainObj.transform.Find(searchObj).gameObject;
		}
		else
		{
	        newObject = newObject.transform.Find(searchObj).gameObject;
		}
		return newObject;
	}
	//-------------------------------------
	void DisableColliders()
	{
		// Trigger colliders do not raise OnCollisionEnter, so a parked aircraft cannot start a
		// crash.
		for (int i = 0; i < objColliders.Count; i++)
		{
			if (objColliders[i].isTrigger == false)
			{
				objColliders[i].isTrigger = true;
			}
		}
	}
	//-------------------------------------
	void EnableColliders()
	{
		// Turns the colliders solid again when the aircraft leaves its gate, so crashes are
		// possible again.
		for (int i = 0; i < objColliders.Count; i++)
		{
			if (objColliders[i].isTrigger)
			{
				objColliders[i].isTrigger = false;
			}
		}
	}
}
