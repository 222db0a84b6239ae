/*
 * Holds a waypoint's links to following waypoints, its corner curve distance and its speed, and
 * draws the route in the editor. A translucent magenta cube marks the waypoint. A green line is
 * drawn to each Next entry, starting CurveDist out from here when this waypoint curves and ending
 * CurveDist short of a curving destination. From that end, a green curve is drawn around the
 * destination toward each of its own Next waypoints, matching the path DroneCamPosition follows.
 */
using UnityEngine;

public class DroneCamWaypoint : MonoBehaviour {
	public DroneCamWaypoint[] Next;
	public float CurveDist;
	public float Speed;
	
	float lineSegs = 10.0f;
	float tSeg;
	
	void OnDrawGizmos() {
		float curAng;
		Vector3 startPoint, endPoint, dstPoint, thisPoint, drawLoc, loc1, loc2, loc3;
		
		Gizmos.color = new Color(1.0f, 0.0f, 1.0f, 0.3f);
		Gizmos.DrawCube(transform.position, new Vector3(0.5f, 0.5f, 0.5f));
		Gizmos.color = Color.green;
		if(tSeg <= 0.0f) {
			tSeg = 1.0f / lineSegs;
		}
		if(Next != null) {
			thisPoint = transform.position;
			for(int i = 0; i < Next.Length; i++) {
				if(Next[i] != null) {
					dstPoint = Next[i].transform.position;
					
					// Offsets are horizontal unit vectors at the CalcAng heading, scaled by
					// CurveDist, while the points keep their own heights.
					if(CurveDist > 0.0f) {
						startPoint = thisPoint + Quaternion.AngleAxis(CalcAng(thisPoint, dstPoint), Vector3.up) * Vector3.forward * CurveDist;
					}
					else {
						startPoint = thisPoint;
					}
					
					if(Next[i].CurveDist > 0.0f) {
						endPoint = dstPoint + Quaternion.AngleAxis(CalcAng(dstPoint, startPoint), Vector3.up) * Vector3.forward * Next[i].CurveDist;
						
						// One corner curve is drawn for each waypoint after the destination, as
						// ten chords from endPoint around dstPoint to the exit point loc2.
						for(int j = 0; j < Next[i].Next.Length; j++) {
							if(Next[i].Next[j] != null) {
								loc1 = Next[i].Next[j].transform.position;
								loc2 = dstPoint + Quaternion.AngleAxis(CalcAng(dstPoint, loc1), Vector3.up) * Vector3.forward * Next[i].CurveDist;
								
								loc3 = endPoint;
								for(float slideVal = 1.0f; slideVal <= lineSegs; slideVal++) {
									drawLoc = GetDrawPoint(endPoint, dstPoint, loc2, slideVal * tSeg);
									Gizmos.DrawLine(loc3, drawLoc);
									loc3 = drawLoc;
								}
							}
						}
						Gizmos.DrawLine(startPoint, endPoint);
					}
					else {
						endPoint = dstPoint;
						Gizmos.DrawLine(startPoint, endPoint);
					}
				}
			}
		}
	}
	
	float CalcAng(Vector3 src, Vector3 dst) {
		// The heading is taken in the ground plane, as DroneCamPosition takes it.
		Vector3 dir = new Vector3(dst.x - src.x, 0.0f, dst.z - src.z);
		float ang = Vector3.Angle(dir, Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(dir, Vector3.forward))) * -1.0f;
		return sign * ang;
	}
	
	Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
		float clamped = Mathf.Clamp01(t);
		float oneMinT = 1.0f - clamped;
		return oneMinT * oneMinT * p0 + 2.0f * oneMinT * clamped * p1 + clamped * clamped * p2;
	}
}
