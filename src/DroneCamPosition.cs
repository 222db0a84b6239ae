/*
 * Moves a camera point along a chain of DroneCamWaypoint legs in the ground plane. Each leg runs
 * straight from point0 to point1 and, when the destination has a CurveDist, then follows a
 * quadratic curve through point2 to point3 that rounds the corner toward the following waypoint.
 * CalcTrack sets up a leg and places the position at any distance carried over. Advance then adds
 * speed times time each frame. Both return false once the distance passes the leg's end, and the
 * caller then calls CalcTrack with isStart false. Height and speed are blended by the fraction of
 * the leg travelled.
 */
using UnityEngine;

public class DroneCamPosition {
	public float speed;
	public float pitch;
	public Vector3 position;
	public Vector3 lastPosition;
	
	DroneCamWaypoint originPoint;
	DroneCamWaypoint destPoint;
	
	bool haveStep2;
	bool isStep2;
	float currentDist;
	float totalDist;
	float step1Dist;
	float step2Dist;
	float step2Factor;
	Vector3 point0, point1, point2, point3;
	/// <summary>
	/// Curve length is summed over this many straight chords; tSeg is the matching parameter step,
	/// 0.1 for 10 chords.
	/// </summary>
	float lineSegs = 10.0f;
	float tSeg;
	float altStart, altDiff;
	float speedStart, speedDiff;
	
	public bool CalcTrack(bool isStart, DroneCamWaypoint tCurrent, DroneCamWaypoint tNext, DroneCamWaypoint tCurve) {
		bool blockReturn = true;
		Vector3 loc0, loc1;
		loc0 = new Vector3(0.0f, 0.0f, 0.0f);
		loc1 = new Vector3(0.0f, 0.0f, 0.0f);
		
		if(tSeg <= 0.0f) {
			tSeg = 1.0f / lineSegs;
		}
		lastPosition = position;

		originPoint = tCurrent;
		destPoint = tNext;
		// Speeds under 0.3 are written back onto the waypoint itself, so later legs reading it
		// also see the floor.
		if(originPoint.Speed < 0.3f) {
			originPoint.Speed = 0.3f;
		}
		
		loc0 = new Vector3(originPoint.transform.position.x, 0.0f, originPoint.transform.position.z);
		if(isStart) {
			if(destPoint != null) {
				loc1 = new Vector3(destPoint.transform.position.x, 0.0f, destPoint.transform.position.z);
			}
			point0 = loc0;
			point1 = point0;
			position = point0;
			// A new run starts at its first point, whatever an earlier run covered.
			currentDist = 0.0f;
		}
		else {
			// The leg begins where the last one left off: at the curve exit point3 if Advance ran
			// out on a curved leg, else at the straight end point1.
			if(isStep2) {
				point0 = point3;
			}
			else {
				point0 = point1;
			}
			if(destPoint == null) {
				position = point0;
				currentDist = 0.0f;
			}
			else {
				loc1 = new Vector3(destPoint.transform.position.x, 0.0f, destPoint.transform.position.z);
				// Carries the overshoot over while totalDist still holds the old leg's length, so
				// it must run before the reset below; 23.5 travelled on a 20 leg starts this one
				// at 3.5.
				currentDist -= totalDist;
				if(currentDist < 0.0f) {
					currentDist = 0.0f;
				}
			}
		}		
		totalDist = 0.0f;
		step1Dist = 0.0f;
		step2Dist = 0.0f;
		haveStep2 = false;
		
		altStart = originPoint.transform.position.y;
		speedStart = originPoint.Speed;
		speed = speedStart;
		altDiff = 0.0f;
		speedDiff = 0.0f;
		
		if(destPoint != null) {
			if(destPoint.Speed < 0.3f) {
				destPoint.Speed = 0.3f;
			}
			
			if(destPoint.CurveDist <= 0.0f || tCurve == null) {
				point1 = loc1;
			}
			else {
				// point1 lies CurveDist back from the destination toward point0, and point3 lies
				// CurveDist past it toward tCurve; the destination is only the control point, so
				// the path cuts inside the corner.
				haveStep2 = true;
				point2 = new Vector3(destPoint.transform.position.x, 0.0f, destPoint.transform.position.z);
				point1 = GetDrawPoint(point2, point0, destPoint.CurveDist);
				point3 = GetDrawPoint(point2, 
					new Vector3(tCurve.transform.position.x, 0.0f, tCurve.transform.position.z), 
					destPoint.CurveDist);

				Vector3 lineStart = point1;
				for(float i = 1.0f; i <= lineSegs; i++) {
					Vector3 lineEnd = GetDrawPoint(point1, point2, point3, i * tSeg);
					step2Dist += Vector3.Distance(lineEnd, lineStart);
					lineStart = lineEnd;
				}
			}
			step1Dist = Vector3.Distance(point0, point1);
			totalDist = step1Dist + step2Dist;
			step2Factor = 1.0f / step2Dist;
			altDiff = destPoint.transform.position.y - altStart;
			speedDiff = destPoint.Speed - speedStart;
			
			isStep2 = false;
			if(totalDist > 0.0f) {
				// With 40 units in total and 10 covered, dPos is 0.25, so a climb from height 5 to
				// 13 gives 7.
				float dPos = currentDist / totalDist;
				float currentStepDist = 0.0f;
				if(currentDist <= totalDist) {
					if(currentDist > step1Dist && haveStep2) {
						isStep2 = true;
						currentStepDist = currentDist - step1Dist;
					}
					else {
						currentStepDist = currentDist;
					}
					Vector3 drawLoc;
					if(isStep2) {
						drawLoc = GetDrawPoint(point1, point2, point3, currentStepDist * step2Factor);
					}
					else {
						drawLoc = GetDrawPoint(point0, point1, currentStepDist);
					}
					drawLoc.y = altStart  + (altDiff * dPos);
					speed = speedStart + (speedDiff * dPos);
					position = drawLoc;
				}
				else {
					// The carried distance already passes this whole leg, so position stays put
					// and false asks for the next leg.
					blockReturn = false;
				}
			}
		}
		
		return blockReturn;
	}
 
	public bool Advance(float cTime, float cSpeed) {
		bool blockReturn = true;
		lastPosition = position;
		
		if(destPoint != null && totalDist > 0.0f) {
			float currentStepDist = 0.0f;
			currentDist += cSpeed * cTime;
			// The position is not moved, and currentDist keeps the excess for CalcTrack to
			// subtract.
			if(currentDist > totalDist) {
				// The next leg starts at the curve exit if this one has a curve.
				isStep2 = haveStep2;
				blockReturn = false;
			}
			else {
				if(currentDist > step1Dist && haveStep2) {
					isStep2 = true;
					currentStepDist = currentDist - step1Dist;
				}
				else {
					currentStepDist = currentDist;
				}
			}
			
			if(blockReturn) {
				Vector3 drawLoc;
				if(isStep2) {
					drawLoc = GetDrawPoint(point1, point2, point3, currentStepDist * step2Factor);
				}
				else {
					drawLoc = GetDrawPoint(point0, point1, currentStepDist);
				}
				float dPos = currentDist / totalDist;
				drawLoc.y = altStart  + (altDiff * dPos);
				speed = speedStart + (speedDiff * dPos);
				
				position = drawLoc;
			}
		}
		else {
			blockReturn = false;
		}
		
		return blockReturn;
	}
	
	/// <summary>
	/// Signed heading in degrees from +z, positive toward +x; a direction of (1,0,0) gives 90.
	/// </summary>
	float CalcAng(Vector3 src, Vector3 dst) {
		float ang = Vector3.Angle((dst - src), Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((dst - src), Vector3.forward))) * -1.0f;
		return sign * ang;
	}
	
	Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, float t) {
		return GetDrawPoint(false, p0, p1, t);
	}
	
	/// <summary>
	/// Moves t units from p0, or onward from p1 when inverted, along the heading from p0 to p1; y
	/// is kept from that start point.
	/// </summary>
	Vector3 GetDrawPoint(bool isInverted, Vector3 p0, Vector3 p1, float t) {
		Vector3 curPoint = new Vector3(p0.x, p0.y, p0.z);
		float curAng = CalcAng(p0, p1);
		
		if(isInverted) {
			curPoint.x = p1.x + (Mathf.Cos((curAng - 90.0f) * Mathf.Deg2Rad) * t);
			curPoint.z = p1.z - (Mathf.Sin((curAng - 90.0f) * Mathf.Deg2Rad) * t);
			curPoint.y = p1.y;
		}
		else {
			curPoint.x = p0.x + (Mathf.Cos((curAng - 90.0f) * Mathf.Deg2Rad) * t);
			curPoint.z = p0.z - (Mathf.Sin((curAng - 90.0f) * Mathf.Deg2Rad) * t);
		}
		
		return curPoint;
	}

	/// <summary>
	/// Quadratic Bezier with t clamped to 0..1; at t 0.5 it gives 0.25 p0 + 0.5 p1 + 0.25 p2.
	/// </summary>
	Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
		float clamped = Mathf.Clamp01(t);
		float oneMinT = 1.0f - clamped;
		return oneMinT * oneMinT * p0 + 2.0f * oneMinT * clamped * p1 + clamped * clamped * p2;
	}
}
