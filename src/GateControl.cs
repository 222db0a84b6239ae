/*
 * Runs one airport gate: a timed cycle that opens a jet bridge, starts and stops the passenger
 * flows, then closes the bridge, plus an optional walking figure near the gate. StartUp finds the
 * GateFinger and Pad children and sets the lock state from store ownership. GateStart or
 * GateStartBoarding then arm a countdown that Update steps on each unpaused frame, and the paxOk
 * counter makes each stage fire once. The figure runs as a separate small state machine in
 * workingFunc, which Update also advances. Selection and lock flags are exposed through GateFull
 * and GateLocked.
 */
using UnityEngine;

public class GateControl : MonoBehaviour {
    public string gateName = string.Empty;
    public bool hotStart;
    public string storeName = string.Empty;

    public bool haveGate;
    public AirportWaypoint startPoint;
    public CarWaypoint trackIn;
    public CarWaypoint trackOut;
    public int gateType;

    public float workingDir;
    public bool haveFinger = true;
    public float fingerDist = 6f;
    public float groundAlt = 0.15f;
    public int[] dependency;

    [System.Serializable]
    public class RunwayOptions {
        public bool[] optionButtons;
    }
    public int agentIndex = 2;
    public RunwayOptions[] rwyOptions;

    private Transform aircraftDoor;
    private float waitTime;
    private float outTimeStart, outTimeEnd, inTimeStart, inTimeEnd;
    /// <summary>
    /// Counts down from waitTime to zero during a gate cycle, and the stage thresholds are compared
    /// against it.
    /// </summary>
    private float currentTime;
    /// <summary>
    /// 게이트가 점유되었을 경우 True
    /// </summary>
    private bool isFull, isWaiting, isOpen;
    /// <summary>
    /// Passenger stage counter: 0 none, 1 outbound flow running, 2 outbound stopped, 3 inbound
    /// running, 4 inbound stopped. Each stage moves on only from the one before it, so each
    /// PaxStart or PaxStop call fires at most once per cycle.
    /// </summary>
    private int paxOk;
    private bool isLocked;
    private GameObject padObject;

    // Finger walker
    private bool fingerInit;
    private GameObject paxObj;
    private Animator paxAnimator;

    /// <summary>
    /// Heading offset added to workingDir. At 180 the figure faces back toward the gate, and the
    /// turn in case 3 brings it to 0.
    /// </summary>
    private float localDir;
    /// <summary>
    /// Figure state: 0 walking in, 1 waiting, 2 stopping, 3 turning round, 4 walking away until
    /// removed.
    /// </summary>
    private int workingFunc;
    private float workingSec;
    private float stopTime;
    private bool fingerApproaching;
    //

    private bool isInit;

    private GateFinger gateFinger;

    void Update() {
        if (!MainVars.GamePaused) {
            if (MainVars.started) {
                float dTime = Time.deltaTime;
                if (fingerInit) {
                    if (paxAnimator != null) {
                        switch (workingFunc) {
                            // The figure walks for workingSec (20 s from FingerStart) along
                            // workingDir + localDir at 0.22 * 0.6 = 0.132 units per second. It
                            // then plays the approach or idle animation, depending on whether
                            // FingerApproach was called during the walk.
                            case 0: // Start
                                workingSec -= dTime;
                                if (workingSec <= 0f) {
                                    workingSec = 0f;
                                    if (fingerApproaching) {
                                        paxAnimator.SetTrigger("Approach");
                                    } else {
                                        paxAnimator.SetTrigger("Idle");
                                    }
                                    workingFunc = 1;
                                } else {
                                    paxObj.transform.position = DegreesXY(workingDir + localDir, 0.22f * 0.6f * dTime, paxObj.transform.position);
                                }
                                break;
                            case 1: // nothing
                                break;
                            // After FingerStop, the figure waits out stopTime (5 s) and then
                            // starts walking into the turn.
                            case 2: // Stop
                                stopTime -= dTime;
                                if (stopTime <= 0f) {
                                    stopTime = 0f;
                                    paxAnimator.SetTrigger("Walk");
                                    workingFunc = 3;
                                }
                                break;
                            // Turns at 180 degrees per second, so the turn from localDir 180 takes
                            // one second, and the figure keeps moving while it turns.
                            case 3: // Abort
                                localDir -= dTime * 180f;
                                if (localDir <= 0f) {
                                    localDir = 0f;
                                    workingFunc = 4;
                                }
                                paxObj.transform.eulerAngles = new Vector3(0f, workingDir + localDir, 0f);
                                paxObj.transform.position = DegreesXY(workingDir + localDir, 0.22f * 0.6f * dTime, paxObj.transform.position);
                                break;
                            // workingSec counts up from whatever case 0 left, which is 0 if the
                            // walk finished, so the figure walks away for 30 s before FingerKill
                            // removes it.
                            case 4: // Destroy
                                workingSec += dTime;
                                if (workingSec >= 30f) {
                                    workingSec = 0f;
                                    FingerKill();
                                } else {
                                    paxObj.transform.position = DegreesXY(workingDir + localDir, 0.22f * 0.6f * dTime, paxObj.transform.position);
                                }
                                break;
                        }
                    }
                }
                if (haveGate && isWaiting) {
                    if (gateFinger != null) {
                        currentTime -= dTime;
                        // The bridge opens 2 s into the countdown: with waitTime 120 it opens once
                        // currentTime drops below 118.
                        if (currentTime < (waitTime - 2f)) {
                            if (!isOpen) {
                                isOpen = true;
                                gateFinger.BridgeOpen(aircraftDoor);
                            }
                        }
                        // With GateStart and waitTime 120, the outbound flow starts below 95 and
                        // stops below 72, the inbound flow runs from 48 down to 25, and the bridge
                        // closes at 0. Each check is its own if statement, so a single frame can
                        // pass several stages in order.
                        if (currentTime < outTimeStart) {
                            if (paxOk == 0) {
                                // If paxControl is null, the stage does not advance, and every
                                // later passenger stage stays blocked because each one requires
                                // the previous paxOk value.
                                if (gateFinger.paxControl != null) {
                                    paxOk = 1;
                                    gateFinger.paxControl.PaxStart(0);
                                }
                            }
                        }
                        if (currentTime < outTimeEnd) {
                            if (paxOk == 1) {
                                if (gateFinger.paxControl != null) {
                                    paxOk = 2;
                                    gateFinger.paxControl.PaxStop();
                                }
                            }
                        }
                        if (currentTime < inTimeStart) {
                            if (paxOk == 2) {
                                if (gateFinger.paxControl != null) {
                                    paxOk = 3;
                                    gateFinger.paxControl.PaxStart(1);
                                }
                            }
                        }
                        if (currentTime < inTimeEnd) {
                            if (paxOk == 3) {
                                if (gateFinger.paxControl != null) {
                                    paxOk = 4;
                                    gateFinger.paxControl.PaxStop();
                                }
                            }
                        }
                        // The bridge closes only if it opened. Clearing isWaiting ends the cycle
                        // and stops the stage checks above.
                        if (currentTime <= 0f) {
                            if (isOpen) {
                                isWaiting = false;
                                isOpen = false;
                                currentTime = 0f;
                                gateFinger.BridgeClose();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing before MainVars.started is set. The Pad child is dereferenced directly, so it
    /// must exist. Without a Gate child, gateFinger stays null and no bridge or passenger stage
    /// runs.
    /// </summary>
    public void StartUp() {
        if (MainVars.started) {
            Transform gateTrans = transform.Find("Gate");
            if (gateTrans != null) gateFinger = gateTrans.GetComponent<GateFinger>();
            padObject = transform.Find("Pad").gameObject;
            if (StoreManager.IsOwn(storeName)) GateUnlock(); else GateLock();
        }
    }

    /// <summary>
    /// Opens the bridge at once with no countdown. isWaiting stays false, so Update never closes
    /// this bridge by itself.
    /// </summary>
    public void GateStartClosed(Transform acfDoor) {
        aircraftDoor = acfDoor;
        isWaiting = false;
        if (gateFinger != null) {
            isOpen = true;
            gateFinger.BridgeOpen(aircraftDoor);
        }
    }

    /// <summary>
    /// Skips the outbound flow by setting its thresholds to -1 and starting paxOk at 2. With
    /// waitTime 90, the inbound flow starts below 65 and stops below 25.
    /// </summary>
    public void GateStartBoarding(Transform acfDoor, float cTime) {
        aircraftDoor = acfDoor;
        if (haveGate) {
            isWaiting = false;
            waitTime = cTime;
            outTimeStart = -1f;
            outTimeEnd = -1f;
            inTimeStart = waitTime - 25f;
            inTimeEnd = 25f;
            currentTime = waitTime;
            paxOk = 2;
            isWaiting = true;
        }
    }

    /// <summary>
    /// Full cycle: outbound from waitTime - 25 down to 60% of waitTime, inbound from 40% down to 25
    /// s left. With waitTime 40 the thresholds are 15, 24, 16 and 25, so all four stages fire in
    /// the same frame once currentTime drops below 15.
    /// </summary>
    public void GateStart(Transform acfDoor, float cTime) {
        aircraftDoor = acfDoor;
        if (haveGate) {
            isWaiting = false;
            waitTime = cTime;
            outTimeStart = waitTime - 25f;
            outTimeEnd = waitTime * 0.6f;
            inTimeStart = waitTime * 0.4f;
            inTimeEnd = 25f;
            currentTime = waitTime;
            paxOk = 0;
            isWaiting = true;
        }
    }

    public void GateUnselect() {
        isFull = false;
    }

    public void GateSelect() {
        isFull = true;
    }

    public bool GateFull() {
        return isFull;
    }

    public void ForceKill() {
        if (gateFinger != null) { 
            if (gateFinger.paxControl != null) {
                gateFinger.paxControl.PaxKill();
            }
        }
        FingerKill();
    }

    public void GateLock() {
        isLocked = true;
        if(padObject != null) padObject.SetActive(true);
    }
    public void GateUnlock() {
        isLocked = false;
        if(padObject != null) padObject.SetActive(false);
    }
    public bool GateLocked() {
        return isLocked;
    }

    /// <summary>
    /// Only one figure exists at a time, and a call while paxObj is set is ignored. The figure
    /// spawns fingerDist + 2 units from the gate along workingDir, at height groundAlt, facing back
    /// toward the gate.
    /// </summary>
    public void FingerStart() {
        if (paxObj == null) {
            fingerApproaching = false;
            if (haveFinger) {
                paxObj = ResourceData.ObjectLoad("Characters/Finger");
                paxAnimator = paxObj.transform.Find("Object").GetComponent<Animator>();

                localDir = 180f;
                paxObj.transform.eulerAngles = new Vector3(0f, workingDir + localDir, 0f);
                Vector3 tmpPos = DegreesXY(workingDir, fingerDist + 2f, transform.position);
                tmpPos.y = groundAlt;
                paxObj.transform.position = tmpPos;

                workingFunc = 0;
                workingSec = 20f;
                paxAnimator.SetTrigger("Walk");
                fingerInit = true;
            }
        }
    }
    public void FingerKill() {
        if (fingerInit) {
            fingerInit = false;
            fingerApproaching = false;
            Destroy(paxObj);
            paxObj = null;
            paxAnimator = null;
        }
    }
    /// <summary>
    /// While the walk is still running, only the flag is recorded and case 0 picks the approach
    /// animation when the walk ends. If the figure is already waiting, the trigger fires now.
    /// </summary>
    public void FingerApproach() {
        if(paxAnimator != null) {
            if (!fingerApproaching) {
                fingerApproaching = true;
                if (workingFunc == 1) paxAnimator.SetTrigger("Approach");
            }
        }
    }
    /// <summary>
    /// Works from any state once an animator exists, and sends the figure down the stop, turn and
    /// leave path.
    /// </summary>
    public void FingerStop() {
        if (paxAnimator != null) {
            paxAnimator.SetTrigger("Stop");
            stopTime = 5f;
            workingFunc = 2;
        }
    }
    public void FingerAbort() {
        if (paxAnimator != null) {
            paxAnimator.SetTrigger("Walk");
            workingFunc = 3;
        }
    }
    /// <summary>
    /// Moves a point in the XZ plane by Rad along a heading in degrees and keeps y. Degs 0 gives
    /// cos(-90) = 0 and sin(-90) = -1, so z grows by Rad. Degs 90 makes x grow by Rad.
    /// </summary>
    private Vector3 DegreesXY(float Degs, float Rad, Vector3 tPos)
    {
        Vector3 tmpPos = new Vector3(tPos.x, tPos.y, tPos.z);
        tmpPos.x = tPos.x + Mathf.Cos((Degs - 90f) * Mathf.Deg2Rad) * Rad;
        tmpPos.z = tPos.z - Mathf.Sin((Degs - 90f) * Mathf.Deg2Rad) * Rad;
        return tmpPos;
    }
}
