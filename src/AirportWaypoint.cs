/*
 * Marks one point of an aircraft route and carries the settings that AircraftPosition reads from
 * it, such as speed, pitch, curve distance and flags. In the editor it draws the route as a red
 * cube at the point and green lines to each Next waypoint. Where a next waypoint has a positive
 * CurveDist, the line bends into a ten-segment quadratic curve around it toward each of that
 * waypoint's own Next entries.
 */
using UnityEngine;

public class AirportWaypoint : MonoBehaviour
{
	// PUBLIC
	public AirportWaypoint[] Next;
	public string pointFunction = string.Empty;
	public string runwayData = string.Empty;
	/// <summary>
	/// Distance before and after this point where a curve around it starts and ends; 0 or less
	/// means no curve.
	/// </summary>
	public float CurveDist;
	public bool canView = true;
	public bool driftApply;
	public int exitType;
	public bool invertExit;
	public bool isInverted;
	public bool engineIdle;
	public bool calculatedPitch;
	/// <summary>
	/// AircraftPosition raises values under 0.3 to 0.3 when it uses this point.
	/// </summary>
	public float Speed;
	/// <summary>
	/// AircraftPosition adds its collapsePitch to values of 0 or less when calculatedPitch is set.
	/// </summary>
	public float Pitch;
	public float sensorAngle = 80f;
	public bool canGate;
	public bool canWait;
	public bool exitLock;
	public bool onFinal;
	public bool crossDanger;
	public bool cross0;
	public bool cross1;
	public bool onRunway;
	public bool trafficStop;
	public bool runwayChange;

	// PRIVATE
	private float lineSegs = 10;
	private float tSeg;

	// **************************************************************
	// 
	// **************************************************************
	private void OnDrawGizmos()
	{
		// show box
		Gizmos.color = new Color(1f, 0.0f, 0.0f, 0.3f);
		Gizmos.DrawCube(this.transform.position, new Vector3(1.0f, 1.0f, 1.0f));

		// show connections
		Gizmos.color = Color.green;

		// calc segments
		if (tSeg <= 0f)
		{
			this.tSeg = 1f / this.lineSegs;
		}

		// ------------------------------------------------
		if (this.Next != null)
		{
			Vector3 point0 = this.transform.position;
			point0.y += 0.16f;

			// ------------------------------------------------
			// CALC TRACK
			for (int i = 0; i < this.Next.Length; i++)
			{
				if (this.Next[i] != null)
				{
					// next point
					Vector3 point3 = Next[i].transform.position;
					point3.y += 0.16f;

					// ------------------------------------------------
					// STEP 1
					Vector3 point1;
					if (this.CurveDist > 0f)
					{
						// AngleAxis of the heading around up, applied to forward, gives the
						// horizontal unit direction from point0 to point3, so point1 lies
						// CurveDist along it.
						point1 = point0 + Quaternion.AngleAxis(this.CalcAng(point0, point3), Vector3.up) * Vector3.forward * this.CurveDist;
					}
					else
					{
						point1 = point0;
					}

					// ------------------------------------------------
					// STEP 2
					if (Next[i].CurveDist > 0f)
					{
						// first curve point
						Vector3 p1 = point3 + Quaternion.AngleAxis(this.CalcAng(point3, point1), Vector3.up) * Vector3.forward * Next[i].CurveDist;
						 
						// enter curve points
						for (int j = 0; j < Next[i].Next.Length; j++)
						{
							// One curve is drawn for each following waypoint: from p1, CurveDist
							// before the next point, with that point as control, to p2, CurveDist
							// past it toward the following one.
							if (Next[i].Next[j] != null)
							{ 
								// next point
								Vector3 p3 = Next[i].Next[j].transform.position;
								p3.y += 0.16f;

								// exit curve point
								Vector3 p2 = point3 + Quaternion.AngleAxis(this.CalcAng(point3, p3), Vector3.up) * Vector3.forward * Next[i].CurveDist;

								// set initial
								Vector3 prp = p1;

								// Ten chords at t 0.1 to 1.0, the same sampling AircraftPosition
								// uses to measure the curve.
								for (float t = 1f; t <= this.lineSegs; t++)
								{
									// calc next point
									Vector3 cp = this.GetDrawPoint(p1, point3, p2, t * this.tSeg);

									// draw curved line
									Gizmos.DrawLine(prp, cp);

									// set new starting point
									prp = cp;
								}
							}
						}

						// draw connection
						Gizmos.DrawLine(point1, p1);
					}
					else
					{
						// set point
						Vector3 p1 = point3;

						// draw connection
						Gizmos.DrawLine(point1, p1);
					}
				}
			}
		}
	}
	// **************************************************************
	// 
	// **************************************************************
	private float CalcAng(Vector3 src, Vector3 dst)
	{
		// Same heading as in AircraftPosition: degrees from +z, positive toward +x.
		float ang = Vector3.Angle((dst - src), Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((dst - src), Vector3.forward)));

		return sign * ang * -1.0f;
	}

	/// <summary>
	/// Quadratic Bezier with t clamped to 0..1.
	/// </summary>
	private Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		// calc
		float u = Mathf.Clamp01(t);
		float oppositeU = 1f - u;

		Vector3 memberA = oppositeU * oppositeU * p0;
		Vector3 memberB = 2f * oppositeU * u * p1;
		Vector3 memberC = u * u * p2;

		// set
		return memberA + memberB + memberC;
	}
	// **************************************************************
	//
	// **************************************************************
}
