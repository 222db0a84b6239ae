/*
 * Animates a jet bridge toward an aircraft door and back, using one of two geometries chosen by
 * bridgeMode 0 or 1. On the first running, unpaused frame it stores the rest poses in the st_
 * fields and measures the brace. BridgeOpen works out a target point in front of the door and sets
 * bridgeStep to 1, and Update then runs that mode's stages, each driven by a 0 to 1 bridgeTimer.
 * BridgeClose captures the current pose and runs step 3, which moves back to the rest pose. After
 * each step the shadow transforms copy the moving parts.
 */
using UnityEngine;

public class GateFinger : MonoBehaviour {
    public int bridgeMode;
    public PaxControl paxControl;
    public Transform anglePoint;
    public Transform fixedPoint;
    public Transform movePoint;
    public Transform headPoint;
    public Transform endPoint;
    public Transform fixedShadow;
    public Transform moveShadow;
    public Transform headShadow;

    public Transform rectShadow1;
    public Transform rectShadow2;
    public Transform rectShadow3;
    public Transform rectShadowHead;

    /// <summary>
    /// Door position captured by BridgeOpen, which mode 1 uses to aim the head.
    /// </summary>
    private Vector3 headLook;

    private Vector3 targetPoint;
    /// <summary>
    /// Rest distance from movePoint to headPoint. In mode 0 it is the reach of the swinging section
    /// in BridgeOpen's triangle.
    /// </summary>
    private float braceDist;
    private float bridgeAngle;
    private float braceAngle;

    private bool isInit = true;

    private Vector3 fixedPosition;
    private Vector3 fixedAngle;
    private Vector3 moveAngle;
    private Vector3 headAngle;

    private Vector3 st_fixedPosition;
    private Vector3 st_fixedAngle;
    private Vector3 st_fixedAngleGlobal;
    private Vector3 st_moveAngle;
    private Vector3 st_headAngle;
    private Vector3 st_headAngleGlobal;

    /// <summary>
    /// 0 idle, 1 and 2 opening stages, 3 closing.
    /// </summary>
    private int bridgeStep;

    /// <summary>
    /// Progress of the current step from 0 to 1, reset whenever the step changes.
    /// </summary>
    private float bridgeTimer;
    /// <summary>
    /// Both modes replace these defaults with 8 s and 4 s at initialisation.
    /// </summary>
    private float bridgeMoveTime = 10f;
    private float bridgeStep1Time = 2f;

    private float diffAngle;
    private float moveDist;

    private Transform tDoor;

    void Update() {
        if (MainVars.started) {
            if (!MainVars.GamePaused) {
                // Rest values are captured once, on the first running, unpaused frame. Every close
                // moves back to them, so moving the parts before that frame changes the rest pose.
                if (isInit) {
                    isInit = false;
                    st_fixedPosition = fixedPoint.localPosition;
                    st_fixedAngle = anglePoint.localEulerAngles;
                    st_fixedAngleGlobal = anglePoint.eulerAngles;
                    st_moveAngle = movePoint.localEulerAngles;
                    st_headAngle = headPoint.localEulerAngles;
                    st_headAngleGlobal = headPoint.eulerAngles;

                    braceDist = Vector3.Distance(movePoint.position, headPoint.position);
                    if (bridgeMode == 0) {
                        // Horizontal heading from headPoint to movePoint at rest. Mode 0 takes its
                        // absolute value to compare against in MoveStep1.
                        braceAngle = Mathf.Abs(CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(headPoint.position.x, 0f, headPoint.position.z)));
                        bridgeMoveTime = 8f;
                        bridgeStep1Time = 4f;
                    } else if (bridgeMode == 1) {
                        braceAngle = CalcAng(new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z), new Vector3(headPoint.position.x, 0f, headPoint.position.z));
                        bridgeMoveTime = 8f;
                        bridgeStep1Time = 4f;
                    }
                } else {
                    if (bridgeMode == 0) {
                        switch (bridgeStep) {
                            case 1:
                                MoveStep1();
                                break;
                            case 2:
                                MoveStep2();
                                break;
                            case 3:
                                MoveStep3();
                                break;
                        }
                    } else if (bridgeMode == 1) {
                        switch (bridgeStep) {
                            case 1:
                                MoveRect1();
                                break;
                            case 2:
                                MoveRect2();
                                break;
                            case 3:
                                MoveRect3();
                                break;
                        }
                    }
                }
            }
        }
    }

    public void BridgeOpen(Transform targetDoor) {
        tDoor = targetDoor;
        fixedPosition = fixedPoint.localPosition;
        fixedAngle = anglePoint.localEulerAngles;
        moveAngle = movePoint.localEulerAngles;
        headAngle = headPoint.localEulerAngles;

        headLook = targetDoor.position;

        if (bridgeMode == 0) {
            // Mode 0 target: a point at the head-to-end distance from the door, set off at 90
            // degrees to the direction from fixedPoint to movePoint.
            targetPoint = DegreesXY(CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z)) + 90f, Vector3.Distance(headPoint.position, endPoint.position), targetDoor.position);
            // CalcAltAng returns the negated angle from vertical, so this works out to angle - 90.
            // A target level with the pivot gives 0.
            bridgeAngle = -(CalcAltAng(anglePoint.position, new Vector3(targetPoint.x, targetPoint.y + 0.12f, targetPoint.z)) + 90f);
            // aAngle is the horizontal angle at fixedPoint between the bridge axis and the target,
            // each wrapped so the difference is meaningful.
            float aAngle = CorrectAngle(CalcAng(new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z), new Vector3(movePoint.position.x, 0f, movePoint.position.z))) - CorrectAngle(CalcAng(new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z), new Vector3(targetPoint.x, 0f, targetPoint.z)));

            float aDist = Vector3.Distance(new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z), new Vector3(targetPoint.x, 0f, targetPoint.z));
            float lDist = braceDist;

            // fX is the target's sideways offset from the axis, and fY is the remaining leg of a
            // right triangle whose hypotenuse is braceDist. With aDist 20 and aAngle 30, fX is 10,
            // and a braceDist of 12 gives fY = sqrt(44) ≈ 6.63.
            float fX = Mathf.Sin(aAngle * Mathf.Deg2Rad) * aDist;
            // Clamping at zero keeps the square root real if the target is farther out sideways
            // than braceDist can reach; the bridge then just gets as close as it can.
            float fY = Mathf.Sqrt(Mathf.Max(0f, lDist * lDist - (fX * fX)));

            // Steps sideways by fX and then back along the axis by fY from the target. moveDist is
            // the negative horizontal distance from movePoint to that spot and becomes
            // fixedPoint's z extension in MoveStep1.
            Vector3 wPos = DegreesXY(CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z)) + 90f, fX, targetPoint);
            wPos = DegreesXY(CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(fixedPoint.position.x, 0f, fixedPoint.position.z)) + 180f, fY, wPos);
            moveDist = -Vector3.Distance(new Vector3(wPos.x, 0f, wPos.z), new Vector3(movePoint.position.x, 0f, movePoint.position.z));
        } else if (bridgeMode == 1) {
            // Mode 1 offsets the target from the door by braceAngle - 90 and raises it by 0.06
            // instead of 0.12.
            targetPoint = DegreesXY(braceAngle - 90f, Vector3.Distance(headPoint.position, endPoint.position), targetDoor.position);
            targetPoint.y += 0.06f;
            bridgeAngle = -(CalcAltAng(anglePoint.position, new Vector3(targetPoint.x, targetPoint.y, targetPoint.z)) + 90f);
        }
        bridgeTimer = 0f;

        bridgeStep = 1;
    }

    public void BridgeClose() {
        // Ignored while already closing, so a repeated call does not restart a close that is under
        // way.
        if(bridgeStep != 3) {
            fixedPosition = fixedPoint.localPosition;
            fixedAngle = anglePoint.localEulerAngles;
            moveAngle = movePoint.localEulerAngles;
            headAngle = headPoint.localEulerAngles;

            bridgeTimer = 0f;

            bridgeStep = 3;
        }
    }

    /// <summary>
    /// Over bridgeStep1Time seconds, pitches anglePoint toward bridgeAngle and extends fixedPoint
    /// to moveDist. Meanwhile the head eases toward a rotation whose forward points from the door
    /// to the head, and only its yaw and roll are kept.
    /// </summary>
    private void MoveStep1() {
        // Rotation & Extend
        // open 4 sec
        bridgeTimer += Time.deltaTime / bridgeStep1Time;
        if (bridgeTimer >= 1f) bridgeTimer = 1f;

        anglePoint.localEulerAngles = new Vector3(st_fixedAngle.x + CorrectAngle(bridgeAngle - st_fixedAngleGlobal.x) * bridgeTimer, 0f, 0f);
        fixedPoint.localPosition = new Vector3(0f, 0f, moveDist * bridgeTimer);

        Transform eTran = headPoint;
        Quaternion targetRotation = Quaternion.LookRotation(eTran.position - tDoor.position);
        // The ease factor deltaTime * bridgeStep1Time is independent of bridgeTimer, so the head
        // approaches its target gradually rather than on a fixed schedule.
        eTran.rotation = Quaternion.Slerp(eTran.rotation, targetRotation, Time.deltaTime * bridgeStep1Time);
        headPoint.localEulerAngles = new Vector3(0f, eTran.localEulerAngles.y, eTran.localEulerAngles.z);


        SetShadows();

        if (bridgeTimer >= 1f) {
            bridgeTimer = 0f;
            // diffAngle is the yaw still needed to line the moving section up with the target,
            // folded into the range 0 to 180.
            diffAngle = Mathf.Abs(CorrectAngle(Mathf.Abs(CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(targetPoint.x, 0f, targetPoint.z))) - braceAngle));
            bridgeStep = 2;
        }
    }

    /// <summary>
    /// Swings movePoint away from its rest yaw by diffAngle over bridgeMoveTime seconds, then goes
    /// idle with the bridge left extended.
    /// </summary>
    private void MoveStep2() {
        // Rotation only
        bridgeTimer += Time.deltaTime / bridgeMoveTime;
        if (bridgeTimer >= 1f) bridgeTimer = 1f;

        movePoint.localEulerAngles = new Vector3(0f, st_moveAngle.y - (diffAngle * bridgeTimer), 0f);

        Transform eTran = headPoint;
        Quaternion targetRotation = Quaternion.LookRotation(eTran.position - tDoor.position);
        eTran.rotation = Quaternion.Slerp(eTran.rotation, targetRotation, Time.deltaTime * bridgeMoveTime);
        headPoint.localEulerAngles = new Vector3(0f, eTran.localEulerAngles.y, eTran.localEulerAngles.z);

        SetShadows();

        if (bridgeTimer >= 1f) {
            bridgeStep = 0;
        }
    }

    /// <summary>
    /// Moves from the pose captured by BridgeClose back to the stored rest pose. CorrectAngle makes
    /// each rotation take the short way: from 350 to 10 the change is +20, not -340.
    /// </summary>
    private void MoveStep3() {
        Vector3 tPos = fixedPoint.localPosition;
        float moveZ = tPos.z;

        bridgeTimer += Time.deltaTime / bridgeMoveTime;
        if (bridgeTimer >= 1f) {
            bridgeTimer = 1f;
        }

        moveZ = fixedPosition.z + ((st_fixedPosition.z - fixedPosition.z) * bridgeTimer);
        fixedPoint.localPosition = new Vector3(tPos.x, tPos.y, moveZ);

        anglePoint.localEulerAngles = new Vector3(fixedAngle.x + CorrectAngle(st_fixedAngle.x - fixedAngle.x) * bridgeTimer, 0f, 0f);
        movePoint.localEulerAngles = new Vector3(0f, moveAngle.y + CorrectAngle(st_moveAngle.y - moveAngle.y) * bridgeTimer, 0f);
        headPoint.localEulerAngles = new Vector3(0f, headAngle.y + CorrectAngle(st_headAngle.y - headAngle.y) * bridgeTimer, headAngle.z + CorrectAngle(st_headAngle.z - headAngle.z) * bridgeTimer);

        if (bridgeTimer >= 1f) {
            bridgeStep = 0;
        }

        SetShadows();
    }


    /// <summary>
    /// First mode 1 stage over bridgeStep1Time: pitches and yaws anglePoint toward the target while
    /// the head yaws toward headLook and rolls by bridgeAngle. t1 to t3 are recomputed each frame
    /// from current positions, so the aim points shift as the parts move.
    /// </summary>
    private void MoveRect1() {
        float t1 = CalcAng(new Vector3(anglePoint.position.x, 0f, anglePoint.position.z), new Vector3(targetPoint.x, 0f, targetPoint.z));
        float t2 = CalcAng(new Vector3(headPoint.position.x, 0f, headPoint.position.z), new Vector3(headLook.x, 0f, headLook.z));
        float t3 = CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(headPoint.position.x, 0f, headPoint.position.z));

        bridgeTimer += Time.deltaTime / bridgeStep1Time;
        if (bridgeTimer >= 1f) bridgeTimer = 1f;

        anglePoint.localEulerAngles = new Vector3(st_fixedAngle.x + CorrectAngle(-bridgeAngle - st_fixedAngleGlobal.x) * bridgeTimer, st_fixedAngle.y + (CorrectAngle(t1 - braceAngle) - st_fixedAngle.y) * bridgeTimer, 0f);
        headPoint.localEulerAngles = new Vector3(0f, st_headAngle.y + (CorrectAngle(t2 - t3) - st_headAngle.y) * bridgeTimer, st_headAngle.z + CorrectAngle(bridgeAngle - st_headAngleGlobal.z) * bridgeTimer);

        SetRectShadows();

        if (bridgeTimer >= 1f) {
            bridgeStep = 2;
            bridgeTimer = 0f;
        }
    }

    private void MoveRect2() {
        float extensionLength = 4.5f;
        // Subtracts a fixed 4.5 from the pivot-to-target distance and halves the rest, because
        // fixedPoint and movePoint each extend by this length. A distance of 24.5 gives 10 per
        // section.
        float bridgeLength = (Vector3.Distance(anglePoint.position, targetPoint) - extensionLength) * 0.5f;

        float t2 = CalcAng(new Vector3(headPoint.position.x, 0f, headPoint.position.z), new Vector3(headLook.x, 0f, headLook.z));
        float t3 = CalcAng(new Vector3(movePoint.position.x, 0f, movePoint.position.z), new Vector3(headPoint.position.x, 0f, headPoint.position.z));

        bridgeTimer += Time.deltaTime / bridgeMoveTime;
        if (bridgeTimer >= 1f) bridgeTimer = 1f;

        fixedPoint.localPosition = new Vector3(0f, 0f, bridgeLength * bridgeTimer);
        movePoint.localPosition = new Vector3(0f, 0f, bridgeLength * bridgeTimer);

        // Head yaw is set directly each frame, while roll follows bridgeTimer.
        headPoint.localEulerAngles = new Vector3(0f, CorrectAngle(t2 - t3), -bridgeAngle * bridgeTimer);

        if (bridgeTimer >= 1f) {
            bridgeStep = 0;
        }

        SetRectShadows();
    }

    /// <summary>
    /// Retracts both sections together to the stored rest z and turns every joint back the short
    /// way, as MoveStep3 does.
    /// </summary>
    private void MoveRect3() {
        Vector3 tPos2 = fixedPoint.localPosition;
        Vector3 tPos3 = movePoint.localPosition;

        float moveZ = tPos2.z;

        bridgeTimer += Time.deltaTime / bridgeMoveTime;
        if (bridgeTimer >= 1f) bridgeTimer = 1f;

        moveZ = fixedPosition.z + ((st_fixedPosition.z - fixedPosition.z) * bridgeTimer);
        fixedPoint.localPosition = new Vector3(tPos2.x, tPos2.y, moveZ);
        movePoint.localPosition = new Vector3(tPos3.x, tPos3.y, moveZ);
        anglePoint.localEulerAngles = new Vector3(fixedAngle.x + CorrectAngle(st_fixedAngle.x - fixedAngle.x) * bridgeTimer, fixedAngle.y + CorrectAngle(st_fixedAngle.y- fixedAngle.y) * bridgeTimer, 0f);
        movePoint.localEulerAngles = new Vector3(0f, moveAngle.y + CorrectAngle(st_moveAngle.y - moveAngle.y) * bridgeTimer, 0f);
        headPoint.localEulerAngles = new Vector3(0f, headAngle.y + CorrectAngle(st_headAngle.y - headAngle.y) * bridgeTimer, headAngle.z + CorrectAngle(st_headAngle.z - headAngle.z) * bridgeTimer);

        if (bridgeTimer >= 1f) {
            bridgeStep = 0;
        }

        SetRectShadows();
    }

    /// <summary>
    /// Copies the extension and yaws onto the shadow transforms and keeps their other axes.
    /// </summary>
    private void SetShadows() {
        fixedShadow.localPosition = new Vector3(fixedShadow.localPosition.x, fixedShadow.localPosition.y, fixedPoint.localPosition.z);
        moveShadow.localEulerAngles = new Vector3(moveShadow.localEulerAngles.x, movePoint.localEulerAngles.y, moveShadow.localEulerAngles.z);
        headShadow.localEulerAngles = new Vector3(headShadow.localEulerAngles.x, headPoint.localEulerAngles.y, headShadow.localEulerAngles.z);
    }

    private void SetRectShadows() {
        rectShadow1.localEulerAngles = new Vector3(0f, anglePoint.localEulerAngles.y, 0f);
        rectShadow2.localPosition = fixedPoint.localPosition;
        rectShadow3.localPosition = movePoint.localPosition;
        rectShadowHead.localEulerAngles = new Vector3(0f, headPoint.localEulerAngles.y, 0f);
    }

    /// <summary>
    /// Signed yaw of src - dst from world forward (+z). A vector along +x gives the cross product
    /// (0, -1, 0) and a result of +90, matching DegreesXY's heading.
    /// </summary>
    private float CalcAng(Vector3 src, Vector3 dst) {
        float angle = Vector3.Angle((src - dst), Vector3.forward);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((src - dst), Vector3.forward))) * -1f;
        return sign * angle;
    }

    /// <summary>
    /// Crossing with up gives a vector with no up part, so the dot product is 0. Mathf.Sign(0) is
    /// 1, which makes the result the negated angle between src - dst and world up.
    /// </summary>
    private float CalcAltAng(Vector3 src, Vector3 dst) {
        float angle = Vector3.Angle((src - dst), Vector3.up);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((src - dst), Vector3.up))) * -1f;
        return sign * angle;
    }

    private Vector3 DegreesXY(float Degs, float Rad, Vector3 tPos) {
        Vector3 tmpPos = new Vector3(tPos.x, tPos.y, tPos.z);
        tmpPos.x = tPos.x + Mathf.Cos((Degs - 90f) * Mathf.Deg2Rad) * Rad;
        tmpPos.z = tPos.z - Mathf.Sin((Degs - 90f) * Mathf.Deg2Rad) * Rad;
        return tmpPos;
    }

    /// <summary>
    /// Wraps an angle into the range [-180, 180): 190 becomes -170, and -180 stays as it is.
    /// </summary>
    private float CorrectAngle(float tAng) {
        float retAng = tAng;
        while (retAng < -180) retAng += 360f;
        while (retAng >= 180) retAng -= 360f;
        return retAng;
    }
}
