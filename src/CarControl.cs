/*
 * Moves a ground vehicle along a graph of CarWaypoint nodes. Each frame it either counts down a
 * wait or advances a CarPosition, then places the car, smooths its heading, and steers and spins
 * its wheel models. GetNext picks the route from the current waypoint's pointFunction. AddPoint
 * runs that waypoint's action on arrival: a wait with lift, doors and passengers, the water jet,
 * marking the car finished, or switching into tug mode. A CarStart overload must run first; it
 * sets the start delay and gathers child parts through StartObjects, which hides the MasterObject
 * model until a wait ends. A car can also be a pulled wagon: the leader fills a list through
 * WagonAdd and calls WagonRecalc on each wagon after its own move, while isPulled keeps the
 * wagon's own Update from moving it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarControl : MonoBehaviour
{
    /// <summary>
    /// While true, Update leaves this car alone and its position comes from the leader through
    /// WagonRecalc; a TUG waypoint sets it and WagonDisable clears it.
    /// </summary>
    public bool isPulled;
    /// <summary>
    /// Together with waitCheck and gateNeeded, this can hold a finished wait: when the timer
    /// reaches zero the car keeps waiting only if all three are true.
    /// </summary>
    public bool gateCheck;
    /// <summary>
    /// Once true, Update does nothing for this car and IsAlive returns false; an END waypoint sets
    /// it.
    /// </summary>
    public bool killMe;
    public bool gateNeeded;
    /// <summary>
    /// Selects the countdown branch of Update instead of the moving branch.
    /// </summary>
    public bool isWaiting;
    /// <summary>
    /// Set on reaching a WAIT waypoint and cleared when a wait ends.
    /// </summary>
    public bool waitCheck;
    public int varIndex;
    /// <summary>
    /// Reset by CarStart; a WAITCOLLAPSE waypoint holds the car until this is true.
    /// </summary>
    public bool rwyCleared;
    /// <summary>
    /// Grey level written into the red, green and blue of the water jet's start color by GetWater,
    /// so it has to be set before StartObjects runs.
    /// </summary>
    public float waterColor;
    /// <summary>
    /// Set on arriving at a WAIT waypoint and reset only by CarStart.
    /// </summary>
    public bool waitTrigger;

    /// <summary>
    /// Waypoint the car last reached; Update does nothing while it is null.
    /// </summary>
    private CarWaypoint currentWaypoint;
    /// <summary>
    /// Smoothed heading in degrees, applied as the car's Y rotation.
    /// </summary>
    private float trackAng;
    /// <summary>
    /// The first frame only sets this flag, so movement begins one frame later.
    /// </summary>
    private bool isInit  = false;
    /// <summary>
    /// While true, AddPoint does not step currentWaypoint forward and Update does not move the
    /// transform; it holds the negation of the last CalcTrack result, or whether the route has run
    /// out.
    /// </summary>
    private bool noAddWaypoint = false;
    /// <summary>
    /// isUp, isOpen, canPax and isPax make each lift, door and passenger trigger fire once per
    /// wait.
    /// </summary>
    private bool isUp;
    private bool isOpen;
    private bool canPax;
    private bool isPax;

    private PaxControl paxControl;
    private GameObject masterObject;
    private Transform leftLegObject = null;
    private Transform rightLegObject = null;
    private ElevatorVars liftBox = null;
    private Animator tugControl = null;
    private Animator doorControl;
    /// <summary>
    /// Wheel roll angle in degrees, kept in [0, 360) and applied to every gear transform.
    /// </summary>
    private float gyroGear = 0f;
    /// <summary>
    /// Delay before the first move, copied into carTimer by CarStart.
    /// </summary>
    private float timeStart = 0f;
    /// <summary>
    /// Length in seconds of each stop at a WAIT waypoint.
    /// </summary>
    private float timeWait = 0f;
    /// <summary>
    /// Countdown for the current wait; the lift, door and passenger steps are keyed to its value.
    /// </summary>
    private float carTimer = 0f;
    private GameObject masterPivot = null;
    /// <summary>
    /// Fixed distance kept between this wagon's centre and the leader's pivot.
    /// </summary>
    private float masterDist = 0f;
    private GameObject attach1 = null;
    private GameObject attach2 = null;
    /// <summary>
    /// 0 selects TractorJoint1, any other value selects TractorJoint2.
    /// </summary>
    private int attachIndex = 0;
    /// <summary>
    /// When set, the wagon faces away from the pivot and its wheels roll backwards.
    /// </summary>
    private bool wagonInvert = false;
    private int currentRWY = 0;
    private int currentGate = 0;
    /// <summary>
    /// Waypoint saved by WagonEnable and restored by WagonDisable.
    /// </summary>
    private CarWaypoint tugWaypoint = null;
    private List<CarControl> wagonList = new List<CarControl>();
    /// <summary>
    /// isInverted of the previous next waypoint; a change clears the heading buffer.
    /// </summary>
    private bool direction = false;
    private ParticleSystem waterJet = null;
    private CarWaypoint trackIn = null;
    private CarWaypoint trackOut = null;
    /// <summary>
    /// True from CarStart until a CLEARTRACK or TRACKOUT waypoint is reached.
    /// </summary>
    private bool alive = false;
    /// <summary>
    /// Fraction 0 to 1 taken off the speed, set by CheckBrakes.
    /// </summary>
    private float brakePressure = 0f;
    /// <summary>
    /// A staff-dependent wait ignores the timer and ends when staffObject stops being alive.
    /// </summary>
    private bool staffDependent;
    /// <summary>
    /// Makes every WAIT waypoint staff-dependent when a staffObject is present.
    /// </summary>
    private bool staffExitDependent;

    private AircraftStaff staffObject;

    /// <summary>
    /// Height added to the path position before it is written to the transform.
    /// </summary>
    public float altTilt = 0.15f;

    /// <summary>
    /// Holds the path position, previous position and speed between frames.
    /// </summary>
    private CarPosition objPos = new CarPosition();

    private List<Transform> gearObject = new List<Transform>();

    // settings for moving wheel averaging
    private float maxGearBuffer = 15f;
    /// <summary>
    /// Body heading is averaged over the last 3 samples, which follows turns faster than the
    /// 15-sample leg average.
    /// </summary>
    private float maxTrackBuffer = 3f;

    private List<float> trackBuffer = new List<float>();
    private List<float> gearLeftBuffer = new List<float>();
    private List<float> gearRightBuffer = new List<float>();

    void Update()
    {
        if (!killMe)
        {
            if (!isInit)
            {
                isInit = true;
            }
            else
            {
                // Nothing moves or counts down while the game is paused, before a waypoint is set,
                // or while a leader pulls this car.
                if (!MainVars.GamePaused && !MainVars.PauseAll && (currentWaypoint != null) && !isPulled)
                {
                    if (isWaiting)
                    {
                        carTimer -= Time.deltaTime;

                        if (liftBox != null)
                        {
                            // The lift lowers when 11 seconds remain, 8 seconds before the doors
                            // close at 3; a staff-dependent car lowers it in the staff branch
                            // instead.
                            if (isUp && carTimer <= 11f && !staffDependent)
                            {
                                isUp = false;
                                liftBox.SetDown();
                            }
                        }
                        if (doorControl != null)
                        {
                            if (isOpen && carTimer <= 3f)
                            {
                                isOpen = false;
                                doorControl.SetTrigger("Close");
                                canPax = false;
                            }
                        }

                        if (paxControl != null)
                        {
                            // Passengers start once the timer drops below timeWait - 5 and stop
                            // below 30 seconds, so a 60-second wait runs them from 55 down to 30.
                            // canPax is only set when doors open, so a car without doors never
                            // starts them.
                            if ((carTimer < (timeWait - 5f)) && !isPax && canPax)
                            {
                                isPax = true;
                                paxControl.PaxStart();
                            }
                            if ((carTimer < 30f) && isPax)
                            {
                                isPax = false;
                                paxControl.PaxStop();
                            }
                        }

                        if (staffDependent)
                        {
                            // With staffObject null the staff wait has no way to end here.
                            if ((staffObject != null) && !staffObject.IsAlive())
                            {
                                staffDependent = false;
                                if (masterObject != null)
                                {
                                    masterObject.SetActive(true);
                                    EnableWagons();
                                }
                                if ((liftBox != null) && isUp)
                                {
                                    isUp = false;
                                    liftBox.SetDown();
                                    // Restarting at 11 seconds hands the rest of the wait to the
                                    // timed branch: the doors close at 3 and the car leaves at 0.
                                    carTimer = 11f;
                                }
                                else
                                {
                                    isWaiting = false;
                                    waitCheck = false;
                                }
                            }
                        }
                        else
                        {
                            if (carTimer <= 0f)
                            {
                                carTimer = 0f;
                                // This is false only when waitCheck, gateCheck and gateNeeded are
                                // all true; then the timer stays at zero and the check repeats
                                // every frame.
                                if ((waitCheck && !gateNeeded) || (!waitCheck || !gateCheck))
                                {
                                    isWaiting = false;
                                    waitCheck = false;
                                    if (masterObject != null)
                                    {
                                        masterObject.SetActive(true);
                                        EnableWagons();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        float deltaTime = Time.deltaTime;
                        // A null next waypoint, from a held CROSS or WAITCOLLAPSE point or the end
                        // of the route, leaves the car where it is.
                        CarWaypoint nextWaypoint = GetNext(currentWaypoint);
                        if (nextWaypoint != null)
                        {
                            if (currentWaypoint.checkBrakes)
                                CheckBrakes();
                            else
                                brakePressure = 0f;

                            // Advance receives the speed reduced by braking. A false return makes
                            // AddPoint step on and set up the next segment, and the route may end
                            // there.
                            if (!objPos.Advance(deltaTime, objPos.speed * (1f - brakePressure)))
                            {
                                AddPoint();
                                nextWaypoint = GetNext(currentWaypoint);
                                noAddWaypoint = nextWaypoint == null;
                            }
                        }

                        // The transform only moves when the path position changed. Leg positions
                        // are sampled here, before the move, so their displacement afterwards can
                        // steer them.
                        if ((objPos.lastPosition != objPos.position) && !noAddWaypoint && !isPulled && (nextWaypoint != null))
                        {
                            Vector3 tPos = new Vector3(0f, 0f, 0f);
                            Vector3 tPos1 = new Vector3(0f, 0f, 0f);
                            Vector3 tPos2 = new Vector3(0f, 0f, 0f);
                            Vector3 tPos3 = new Vector3(0f, 0f, 0f);

                            if (leftLegObject != null)
                            {
                                tPos = new Vector3(leftLegObject.transform.position.x, 0f, leftLegObject.transform.position.z);
                            }
                            if (rightLegObject != null)
                            {
                                tPos2 = new Vector3(rightLegObject.transform.position.x, 0f, rightLegObject.transform.position.z);
                            }

                            Vector3 cP = transform.position;
                            Vector3 tP = objPos.position;

                            // Heading is the bearing from the old to the new position, reversed on
                            // inverted waypoints so the car keeps its nose forward while backing.
                            // When the direction flips, the buffer is cleared and the previous
                            // trackAng is kept for that frame.
                            if (!isWaiting && (direction == nextWaypoint.isInverted))
                            {
                                if (nextWaypoint.isInverted)
                                {
                                    TrackBufferWrite(CalcAbsoluteAng(new Vector3(cP.x, 0f, cP.z), new Vector3(tP.x, 0f, tP.z)));
                                }
                                else
                                {
                                    TrackBufferWrite(CalcAbsoluteAng(new Vector3(tP.x, 0f, tP.z), new Vector3(cP.x, 0f, cP.z)));
                                }
                                trackAng = TrackBufferRead();
                            }
                            else if (direction != nextWaypoint.isInverted)
                            {
                                trackBuffer.Clear();
                            }

                            direction = nextWaypoint.isInverted;

                            tP.y += altTilt;
                            transform.position = tP;
                            transform.eulerAngles = new Vector3(0, trackAng, 0);

                            // Wheels roll 800 degrees per unit of speed per second, backwards on
                            // inverted waypoints: speed 0.5 at 0.02 s gives 8 degrees a frame. The
                            // single wrap step keeps the angle in range while one frame adds less
                            // than 360.
                            if (nextWaypoint.isInverted)
                            {
                                gyroGear = gyroGear - (objPos.speed * 800f * deltaTime);
                            }
                            else
                            {
                                gyroGear = gyroGear + (objPos.speed * 800f * deltaTime);
                            }
                            if (gyroGear >= 360f) { gyroGear -= 360f; }
                            if (gyroGear < 0f) { gyroGear += 360f; }

                            if (gearObject.Count > 0)
                            {
                                for (int i = 0; i < gearObject.Count; i++)
                                {
                                    gearObject[i].transform.localEulerAngles = new Vector3(gyroGear, 0f, 0f);
                                }
                            }

                            // Each steering leg turns toward its own displacement relative to the
                            // car's forward, scaled by 1.2 and averaged over up to 15 samples. On
                            // a WAIT waypoint it is set to 0 without touching the buffer.
                            if (leftLegObject != null)
                            {
                                tPos1 = new Vector3(leftLegObject.transform.position.x, 0f, leftLegObject.transform.position.z);
                                if (tPos1 != tPos)
                                {
                                    float tLeft = 0f;
                                    float tLeftBuffer = 0f;

                                    if (currentWaypoint.pointFunction != "WAIT")
                                    {
                                        if (nextWaypoint.isInverted)
                                        {
                                            tLeft = CalcGearAng(tPos, tPos1) * 1.2f;
                                        }
                                        else
                                        {
                                            tLeft = CalcGearAng(tPos1, tPos) * 1.2f;
                                        }
                                        GearLeftBufferWrite(tLeft);
                                        tLeftBuffer = GearLeftBufferRead();
                                    }
                                    leftLegObject.transform.localEulerAngles = new Vector3(0, tLeftBuffer, 0f);
                                }
                            }

                            if (rightLegObject != null)
                            {
                                tPos3 = new Vector3(rightLegObject.transform.position.x, 0f, rightLegObject.transform.position.z);
                                if (!tPos3.Equals(tPos2))
                                {
                                    float tRight = 0f;
                                    float tRightBuffer = 0f;

                                    if (currentWaypoint.pointFunction != "WAIT")
                                    {
                                        if (nextWaypoint.isInverted)
                                        {
                                            tRight = CalcGearAng(tPos2, tPos3) * 1.2f;
                                        }
                                        else
                                        {
                                            tRight = CalcGearAng(tPos3, tPos2) * 1.2f;
                                        }
                                        GearRightBufferWrite(tRight);
                                        tRightBuffer = GearRightBufferRead();
                                    }
                                    rightLegObject.transform.localEulerAngles = new Vector3(0, tRightBuffer, 0f);
                                }
                            }

                            // Wagons follow only after this car has been placed, since their
                            // positions are taken from its pivot.
                            CalcWagons(deltaTime, objPos.speed);
                        }
                    }
                }
            }
        }
    }

    public bool IsAlive()
    {
        return (!killMe && alive);
    }

    /// <summary>
    /// Plain route start: gate 0, runway 0, no start delay, zero-length waits and no staff.
    /// </summary>
    public void CarStart(CarWaypoint startPoint)
    {
        CarStart(0, startPoint, null, null, 0f, 0f, 0);
    }

    /// <summary>
    /// Starts after startTime with zero-length waits; because staffExitDependent is set, each WAIT
    /// waypoint becomes a staff wait when staffObj is not null.
    /// </summary>
    public void CarStart(int gNum, CarWaypoint startPoint, CarWaypoint gIn, CarWaypoint gOut, float startTime, AircraftStaff staffObj, int rwy)
    {
        staffObject = staffObj;
        staffDependent = false;
        staffExitDependent = true;
        CarStart(gNum, startPoint, gIn, gOut, startTime, 0f, rwy);
    }

    /// <summary>
    /// The opening wait is staff-dependent with no start delay, so the car holds until staffObj
    /// stops being alive; waitingTime sets the length of later WAIT stops.
    /// </summary>
    public void CarStart(int gNum, CarWaypoint startPoint, CarWaypoint gIn, CarWaypoint gOut, AircraftStaff staffObj, float waitingTime, int rwy)
    {
        staffObject = staffObj;
        staffDependent = true;

        CarStart(gNum, startPoint, gIn, gOut, 0f, waitingTime, rwy);
    }

    /// <summary>
    /// Every start begins in the waiting state with carTimer = startTime, so with startTime 0 the
    /// car leaves on its first counted frame unless a staff or gate rule holds it.
    /// </summary>
    public void CarStart(int gNum, CarWaypoint startPoint, CarWaypoint gIn, CarWaypoint gOut, float startTime, float waitingTime, int rwy)
    {
        alive = true;
        currentRWY = rwy;
        currentGate = gNum;
        rwyCleared = false;
        timeStart = startTime;
        timeWait = waitingTime;
        carTimer = timeStart;
        trackOut = gOut;
        isWaiting = true;

        StartObjects();
        waitTrigger = false;

        if ((gIn != null) && (gOut != null))  // its a track car, startPoint is a leadIn waypoint
        {
            // The car starts at gIn; a TRACKIN waypoint later routes it to startPoint and a
            // TRACKOUT waypoint to gOut.
            currentWaypoint = gIn;
            trackIn = startPoint;
            trackOut = gOut;
        }
        else
        {
            currentWaypoint = startPoint;
            trackIn = null;
            trackOut = null;
        }
        // Sets up the first segment from the chosen start waypoint.
        CalcTrack(true);
    }

    public void SetWagonPivot(int pivotIndex)
    {
        attachIndex = pivotIndex;
    }

    /// <summary>
    /// Places a wagon behind msPivot. masterDist is measured from this wagon's chosen joint to its
    /// own centre, and the centre is set that far from msPivot opposite to hdg. For hdg 0, a
    /// distance of 4 and a pivot at (0,0,10), the wagon lands at (0,0,6). The joint for pivotIndex
    /// must exist.
    /// </summary>
    public void WagonStart(float hdg, GameObject msPivot, int pivotIndex)
    {
        isPulled = true;
        StartObjects();

        GameObject useAttach = null;

        if (pivotIndex == 0)
        {
            useAttach = attach1;
        }
        else
        {
            useAttach = attach2;
        }

        masterPivot = msPivot;

        transform.eulerAngles = new Vector3(0f, hdg, 0f);

        masterDist = Vector3.Distance(useAttach.transform.position, transform.position);
        transform.position = DegreesXY(hdg + 180, masterDist, masterPivot.transform.position);
        attachIndex = pivotIndex;
    }

    /// <summary>
    /// Drags the wagon like a trailer: it keeps its bearing to the master pivot, moves along that
    /// line to exactly masterDist from it, and faces the pivot or, with wagonInvert, away from it.
    /// Wheel and leg animation repeat the leader's logic, with wagonInvert in place of waypoint
    /// inversion.
    /// </summary>
    public void WagonRecalc(float cTime, float tSpeed)
    {
        if (isPulled)
        {
            Vector3 tPos = new Vector3(0f, 0f, 0f);
            Vector3 tPos1 = new Vector3(0f, 0f, 0f);
            Vector3 tPos2 = new Vector3(0f, 0f, 0f);
            Vector3 tPos3 = new Vector3(0f, 0f, 0f);

            Vector3 tPv = masterPivot.transform.position;
            Vector3 hM = transform.position;

            // Coincident points give no bearing, so nothing changes that frame.
            if (Vector3.Distance(tPv, hM) > 0f)
            {
                if (leftLegObject != null)
                {
                    tPos = new Vector3(leftLegObject.transform.position.x, 0f, leftLegObject.transform.position.z);
                }
                if (rightLegObject != null)
                {
                    tPos2 = new Vector3(rightLegObject.transform.position.x, 0f, rightLegObject.transform.position.z);
                }

                float cAng = CalcAbsoluteAng(tPv, hM);
                transform.position = DegreesXY(cAng + 180, masterDist, tPv);

                if (wagonInvert)
                {
                    gyroGear = gyroGear - (tSpeed * 800f * cTime);
                    transform.eulerAngles = new Vector3(0, cAng - 180f, 0);
                    trackAng = cAng - 180f;
                }
                else
                {
                    gyroGear = gyroGear + (tSpeed * 800f * cTime);
                    transform.eulerAngles = new Vector3(0, cAng, 0);
                    trackAng = cAng;
                }

                if (gyroGear >= 360f) { gyroGear -= 360f; }
                if (gyroGear < 0f) { gyroGear += 360f; }

                if (gearObject.Count > 0)
                {
                    for (int i = 0; i < gearObject.Count; i++)
                    {
                        gearObject[i].localEulerAngles = new Vector3(gyroGear, 0, 0);
                    }
                }

                if (leftLegObject != null)
                {
                    tPos1 = new Vector3(leftLegObject.transform.position.x, 0f, leftLegObject.transform.position.z);
                    if (tPos1 != tPos)
                    {
                        float tLeft = 0f;

                        if (wagonInvert)
                        {
                            tLeft = CalcGearAng(tPos, tPos1) * 1.2f;
                        }
                        else
                        {
                            tLeft = CalcGearAng(tPos1, tPos) * 1.2f;
                        }
                        GearLeftBufferWrite(tLeft);
                        leftLegObject.transform.localEulerAngles = new Vector3(0, GearLeftBufferRead(), 0);
                    }
                }

                if (rightLegObject != null)
                {
                    tPos3 = new Vector3(rightLegObject.transform.position.x, 0f, rightLegObject.transform.position.z);
                    if (!tPos3.Equals(tPos2))
                    {
                        float tRight = 0f;

                        if (wagonInvert)
                        {
                            tRight = CalcGearAng(tPos2, tPos3) * 1.2f;
                        }
                        else
                        {
                            tRight = CalcGearAng(tPos3, tPos2) * 1.2f;
                        }
                        GearRightBufferWrite(tRight);
                        rightLegObject.transform.localEulerAngles = new Vector3(0, GearRightBufferRead(), 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Couples an already placed car without moving it. masterDist comes from the current
    /// centre-to-pivot distance, a pivotIndex above 0 turns it to face away, and the current
    /// waypoint is saved for WagonDisable.
    /// </summary>
    public void WagonEnable(GameObject msPivot, int pivotIndex)
    {
        isPulled = true;
        if (pivotIndex > 0)
            wagonInvert = true;
        else
            wagonInvert = false;

        masterPivot = msPivot;

        masterDist = Vector3.Distance(masterPivot.transform.position, transform.position);
        attachIndex = pivotIndex;

        tugWaypoint = currentWaypoint;
    }

    /// <summary>
    /// Restores the saved waypoint and its segment, retracts the tug and enters a zero-length wait,
    /// so the next Update can release the car, subject to the gate and staff rules.
    /// </summary>
    public void WagonDisable()
    {
        if (isPulled)
        {
            isPulled = false;
            currentWaypoint = tugWaypoint;
            CalcTrack(true);

            if (tugControl != null)
            {
                tugControl.SetTrigger("Retract");
            }
            carTimer = 0f;
            isWaiting = true;
        }
    }

    public void WagonAdd(CarControl wagonData)
    {
        wagonList.Add(wagonData);
    }

    /// <summary>
    /// Uses the leader's frame time and speed so wagon wheels roll at the same rate.
    /// </summary>
    private void CalcWagons(float cTime, float tSpeed)
    {
        for (int i = 0; i < wagonList.Count; i++)
        {
            wagonList[i].WagonRecalc(cTime, tSpeed);
        }
    }

    /// <summary>
    /// Shows each wagon's MasterObject, which StartObjects hid; every wagon needs that child.
    /// </summary>
    private void EnableWagons()
    {
        for (int i = 0; i < wagonList.Count; i++)
        {
            wagonList[i].transform.Find("MasterObject").gameObject.SetActive(true);
        }
    }

    public void SetPaxData(PaxControl pData)
    {
        paxControl = pData;
    }

    /// <summary>
    /// With the timer at zero, the next Update lowers the lift, closes the doors, stops passengers
    /// and, unless gate or staff rules hold it, ends the wait in that same frame.
    /// </summary>
    public void StopWait()
    {
        carTimer = 0f;
        isWaiting = true;
    }

    /// <summary>
    /// Steps along the route, running each reached waypoint's action, until CalcTrack reports true
    /// or GetNext returns null.
    /// </summary>
    private void AddPoint()
    {
        bool doLoop = false;

        while (!doLoop)
        {
            CarWaypoint nextWaypoint = GetNext(currentWaypoint);
            if (nextWaypoint != null)
            {
                if (!noAddWaypoint)
                    currentWaypoint = nextWaypoint;

                doLoop = CalcTrack(false);
                // After a false result the next pass runs CalcTrack again on the same waypoint
                // instead of stepping forward.
                noAddWaypoint = !doLoop;

                switch (currentWaypoint.pointFunction)
                {
                    case "WATER":
                        if (waterJet != null)
                        {
                            waterJet.Play();
                        }
                        break;

                    case "CLEARTRACK":
                        alive = false;
                        break;

                    case "TRACKOUT":
                        alive = false;
                        break;

                    case "WAIT":
                        {
                            waitTrigger = true;
                            waitCheck = true;
                            carTimer = timeWait;
                            isWaiting = true;

                            // staffDependent stays set until the staff branch in Update clears it.
                            staffDependent = staffDependent || (staffExitDependent && (staffObject != null));

                            if (liftBox != null)
                            {
                                if (!isUp)
                                {
                                    // isUp is set even when the waypoint has no doorPoint, so
                                    // SetDown still runs later.
                                    isUp = true;

                                    if (currentWaypoint.doorPoint != null)
                                    {
                                        liftBox.SetUp(currentWaypoint.doorPoint.transform);
                                    }
                                }
                            }

                            if (doorControl != null)
                            {
                                if (!isOpen)
                                {
                                    isOpen = true;
                                    doorControl.SetTrigger("Open");
                                    canPax = true;
                                }
                            }
                            break;
                        }

                    case "TUG":
                        {
                            // From here Update stops moving this car until WagonDisable clears
                            // isPulled.
                            isPulled = true;

                            if (tugControl != null)
                            {
                                tugControl.SetTrigger("Extend");
                            }
                            break;
                        }

                    case "END":
                        {
                            killMe = true;
                            break;
                        }
                }
            }
            else
            {
                doLoop = true;
            }
        }
    }

    /// <summary>
    /// Hands the current, next and second-next waypoints to objPos.CalcTrack. When either of the
    /// first two is a TUG waypoint, it also passes the distance from the car centre to the selected
    /// joint. At the end of the route the later waypoints are null and both distances 0. The result
    /// is returned unchanged.
    /// </summary>
    private bool CalcTrack(bool isStart)
    {
        CarWaypoint nextWaypoint = GetNext(currentWaypoint);
        CarWaypoint _2ndWaypoint = null;
        float pivotDist1 = 0f;
        float pivotDist2 = 0f;
        bool retVal = false;

        if (nextWaypoint != null)
        {
            nextWaypoint = GetNext(currentWaypoint);
            if (nextWaypoint != null)
            {
                GameObject usePivot = null;
                _2ndWaypoint = GetNext(nextWaypoint);
                if (currentWaypoint.pointFunction == "TUG")
                {
                    if (attachIndex == 0)
                    {
                        usePivot = attach1;
                    }
                    else
                    {
                        usePivot = attach2;
                    }
                    pivotDist1 = Vector3.Distance(transform.position, usePivot.transform.position);
                }
                if (nextWaypoint.pointFunction == "TUG")
                {
                    if (attachIndex == 0)
                    {
                        usePivot = attach1;
                    }
                    else
                    {
                        usePivot = attach2;
                    }
                    pivotDist2 = Vector3.Distance(transform.position, usePivot.transform.position);
                }
            }
        }

        retVal = objPos.CalcTrack(isStart, pivotDist1, currentWaypoint, pivotDist2, nextWaypoint, _2ndWaypoint);

        return retVal;
    }

    /// <summary>
    /// Returns the yaw in [0, 360) of the vector from dst to src, matching Unity's Y rotation: +Z
    /// gives 0, +X gives 90 and -X gives 270. Vector3.Angle gives 0 to 180, and the up component of
    /// the cross product picks the side.
    /// </summary>
    private float CalcAbsoluteAng(Vector3 src, Vector3 dst)
    {
        float angle = Vector3.Angle(src - dst, Vector3.forward);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst, Vector3.forward))) * -1.0f;
        float signed_angle = sign * angle;

        if (signed_angle < 0f)
        {
            signed_angle += 360f;
        }

        return signed_angle;
    }

    /// <summary>
    /// Same signed angle, but measured from the car's current forward and left in -180 to 180, so a
    /// leg moving straight ahead gives 0.
    /// </summary>
    private float CalcGearAng(Vector3 src, Vector3 dst)
    {
        float angle = Vector3.Angle(src - dst, transform.forward);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(src - dst, transform.forward))) * -1.0f;
        float signed_angle = sign * angle;

        return signed_angle;
    }

    /// <summary>
    /// Point Rad away from tPos along yaw Degs, keeping tPos.y. Since cos(Degs-90) = sin(Degs) and
    /// -sin(Degs-90) = cos(Degs), 0 moves along +Z and 90 along +X, matching CalcAbsoluteAng.
    /// </summary>
    private Vector3 DegreesXY(float Degs, float Rad, Vector3 tPos)
    {
        Vector3 tPos2 = new Vector3(tPos.x, tPos.y, tPos.z);
        tPos2.x = tPos.x + (Mathf.Cos((Degs - 90f) * Mathf.Deg2Rad) * Rad);
        tPos2.z = tPos.z - (Mathf.Sin((Degs - 90f) * Mathf.Deg2Rad) * Rad);
        return tPos2;
    }

    /// <summary>
    /// Mean of the stored headings; an empty buffer gives 0.
    /// </summary>
    private float TrackBufferRead()
    {
        float tStore = 0f;

        for (int i = 0; i < trackBuffer.Count; i++)
        {
            tStore = tStore + trackBuffer[i];
        }
        if (trackBuffer.Count > 0)
        {
            tStore = tStore / trackBuffer.Count;
        }
        return tStore;
    }

    /// <summary>
    /// Keeps at most 3 headings. A jump of more than 180 degrees from the last one, as when
    /// crossing from 359 to 1, clears the buffer so the average doesn't land near 180: [358, 359]
    /// followed by 1 becomes [1].
    /// </summary>
    private void TrackBufferWrite(float tValue)
    {
        if (trackBuffer.Count >= maxTrackBuffer)
        {
            trackBuffer.RemoveAt(0);
        }
        int j = trackBuffer.Count;
        if (j > 0)
        {
            if (Mathf.Abs(tValue - trackBuffer[j - 1]) > 180f)
            {
                trackBuffer.Clear();
            }
        }
        trackBuffer.Add(tValue);
    }

    private void GearLeftBufferWrite(float tValue)
    {
        // Steering legs use the larger window maxGearBuffer (15), so wheel turns are smoothed
        // more than the body heading.
        if (gearLeftBuffer.Count >= maxGearBuffer)
        {
            gearLeftBuffer.RemoveAt(0);
        }
        int j = gearLeftBuffer.Count;
        if (j > 0)
        {
            // Leg angles lie in -180 to 180, so this clear fires when steering swings past the
            // rear from one side to the other, such as 170 to -170.
            if (Mathf.Abs(tValue - gearLeftBuffer[j - 1]) > 180f)
            {
                gearLeftBuffer.Clear();
            }
        }
        gearLeftBuffer.Add(tValue);
    }

    /// <summary>
    /// Mean of the stored left-leg angles; 0 when empty.
    /// </summary>
    private float GearLeftBufferRead()
    {
        float tStore = 0f;

        for (int i = 0; i < gearLeftBuffer.Count; i++)
        {
            tStore = tStore + gearLeftBuffer[i];
        }

        if (gearLeftBuffer.Count > 0)
        {
            tStore = tStore / gearLeftBuffer.Count;
        }

        return tStore;
    }

    /// <summary>
    /// Mirror of the left-leg buffer with its own storage, so each leg is smoothed independently.
    /// </summary>
    private void GearRightBufferWrite(float tValue)
    {
        if (gearRightBuffer.Count >= maxGearBuffer)
        {
            gearRightBuffer.RemoveAt(0);
        }

        int j = gearRightBuffer.Count;
        if (j > 0)
        {
            if (Mathf.Abs(tValue - gearRightBuffer[j - 1]) > 180f)
            {
                gearRightBuffer.Clear();
            }
        }
        gearRightBuffer.Add(tValue);
    }

    private float GearRightBufferRead()
    {
        float tStore = 0f;

        for (int i = 0; i < gearRightBuffer.Count; i++)
        {
            tStore = tStore + gearRightBuffer[i];
        }
        if (gearRightBuffer.Count > 0)
        {
            tStore = tStore / gearRightBuffer.Count;
        }
        return tStore;
    }

    /// <summary>
    /// Parts under MasterObject are looked up only when it exists, and it is then hidden until a
    /// wait ends; the tractor joints are looked up on the root either way.
    /// </summary>
    private void StartObjects()
    {
        Component mo = transform.Find("MasterObject");

        if (mo != null)
        {
            masterObject = mo.gameObject;
            GetGears();
            GetDoors();
            GetLift();
            GetWater();
            masterObject.SetActive(false);
        }
        GetJoints();
    }

    private void GetWater()
    {
        Component wj = masterObject.transform.transform.Find("Water");

        if (wj)
        {
            waterJet = wj.gameObject.GetComponent<ParticleSystem>();
            if (waterJet != null)
            {
                // Alpha is kept; only red, green and blue take waterColor. Assigning through the
                // main module writes the color into the particle system.
                var wjSettings = waterJet.main;
                var wjColor = wjSettings.startColor.color;

                wjColor.r = waterColor;
                wjColor.g = waterColor;
                wjColor.b = waterColor;
                wjSettings.startColor = wjColor;
            }
        }
    }

    /// <summary>
    /// A joint that is not found leaves the earlier reference in place.
    /// </summary>
    private void GetJoints()
    {
        Component joint1 = transform.Find("TractorJoint1");
        if (joint1 != null)
        {
            attach1 = joint1.gameObject;
        }
        Component joint2 = transform.Find("TractorJoint2");
        if (joint2 != null)
        {
            attach2 = joint2.gameObject;
        }
    }

    private void GetDoors()
    {
        Component d = masterObject.transform.transform.Find("Doors");
        if (d != null)
        {
            doorControl = d.gameObject.transform.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// The Lift object supplies both the elevator and the Animator that plays the tug Extend and
    /// Retract triggers.
    /// </summary>
    private void GetLift()
    {
        Component lift = masterObject.transform.transform.Find("Lift");
        if (lift != null)
        {
            liftBox = lift.gameObject.transform.GetComponent<ElevatorVars>();
            tugControl = lift.gameObject.transform.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Steering legs are the Leg children of SteeringLeftLeg and SteeringRightLeg. Wheels are the
    /// descendants named Gear under any Leg that is a direct child of a transform in GearControl's
    /// hierarchy, GearControl included; the list is cleared first so a repeated start doesn't add
    /// them twice.
    /// </summary>
    private void GetGears()
    {
        Component[] gears = null;
        Component gc = masterObject.transform.transform.Find("GearControl");

        gearObject.Clear();

        if (gc != null)
        {
            Component sll = gc.gameObject.transform.Find("SteeringLeftLeg");
            if (sll != null)
            {
                Component l = sll.gameObject.transform.Find("Leg");
                if (l != null)
                {
                    leftLegObject = l.gameObject.transform;
                }
            }
            sll = gc.gameObject.transform.Find("SteeringRightLeg");
            if (sll != null)
            {
                Component r = sll.gameObject.transform.Find("Leg");
                if (r != null)
                {
                    rightLegObject = r.gameObject.transform;
                }
            }
            gears = gc.gameObject.GetComponentsInChildren<Transform>();

            for (int i = 0; i < gears.Length; i++)
            {
                Component l = gears[i].gameObject.transform.Find("Leg");
                if (l != null)
                {
                    Component[] gs = l.gameObject.GetComponentsInChildren<Transform>();
                    for (int j = 0; j < gs.Length; j++)
                    {
                        if (gs[j].name == "Gear")
                        {
                            if (gs[j] != null)
                            {
                                gearObject.Add(gs[j].gameObject.transform);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null result holds the car: WAITCOLLAPSE waits for rwyCleared, and CROSS waits while
    /// MainVars.trafficStop is set. GATESELECT and RWYSELECT use currentGate and currentRWY as
    /// indexes into Next, so gate 2 takes Next[2]; each index must exist.
    /// </summary>
    private CarWaypoint GetNext(CarWaypoint currentPoint)
    {
        CarWaypoint retVal = null;

        switch (currentPoint.pointFunction)
        {
            case "WAITCOLLAPSE":
                if (rwyCleared)
                {
                    retVal = currentPoint.Next[0];
                }
                break;
            case "CROSS":
                if (!MainVars.trafficStop)
                {
                    retVal = currentPoint.Next[0];
                }
                break;
            case "TRACKIN":
                retVal = trackIn;
                break;
            case "TRACKOUT":
                retVal = trackOut;
                break;
            case "GATESELECT":
                retVal = currentPoint.Next[currentGate];
                break;
            case "RWYSELECT":
                retVal = currentPoint.Next[currentRWY];
                break;
            default:
                retVal = currentPoint.Next[0];
                break;
        }
        return retVal;
    }

    private void CheckBrakes()
    {
        RaycastHit hit;
        bool carFound = false;
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        // Only an object named StaffCar within 2.5 units straight ahead, cast from 0.1 above the
        // car's origin, causes braking.
        if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z), forward, out hit, 2.5f))
        {
            carFound |= hit.collider.gameObject.name == "StaffCar";
        }

        // Pressure starts at 0.1 and doubles at once, so it runs 0.2, 0.4, 0.8, 1.0 over four
        // frames.
        if (carFound && brakePressure < 1f)
        {
            if (brakePressure <= 0)
                brakePressure = 0.1f;
            brakePressure *= 2;
            if (brakePressure > 1)
                brakePressure = 1;
        }

        // Release is gentler: multiplying by 0.9 each frame takes full pressure below 0.01, and so
        // to 0, after 44 frames.
        if (!carFound && brakePressure > 0f)
        {
            brakePressure *= 0.9f;
            if (brakePressure < 0.01f)
                brakePressure = 0f;
        }
    }
}
