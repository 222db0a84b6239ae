/*
 * Moves a point along one leg between two airport waypoints at a time. Each leg is a straight run,
 * optionally followed by a quadratic curve that rounds the destination waypoint toward a third
 * waypoint. CalcTrack builds the leg's geometry and lengths from the waypoints and places the
 * point at the distance already travelled. Advance then adds speed times time on each call and
 * interpolates position, altitude, pitch and speed, returning false once the distance passes the
 * leg length. The caller then calls CalcTrack with isStart false for the next leg, which resumes
 * where this one ended and carries the overshoot over.
 */
using UnityEngine;

public class AircraftPosition
{
	// PUBLIC
	public float speed;
	public float pitch;
	public Vector3 position;
	/// <summary>
	/// Copy of position taken at the start of every CalcTrack and Advance call, so position minus
	/// lastPosition is the movement of the last call.
	/// </summary>
	public Vector3 lastPosition;

	// PRIVATE
	private AirportWaypoint originPoint;
	private AirportWaypoint destPoint;
	/// <summary>
	/// True when the current leg ends in a curve; isStep2 is true while the point is on that curve
	/// and, after the leg ends, tells CalcTrack to resume at point3 instead of point1.
	/// </summary>
	private bool haveStep2;
	private bool isStep2;
	/// <summary>
	/// Metres travelled along the current leg, counted over both steps together; totalDist is
	/// step1Dist plus step2Dist.
	/// </summary>
	private float currentDist;
	private float totalDist;
	private float step1Dist;
	private float step2Dist;
	/// <summary>
	/// One over the curve length, turning metres into the curve parameter between 0 and 1; with no
	/// curve step2Dist is 0 and this becomes infinite, but it is only read while isStep2 is set.
	/// </summary>
	private float step2Factor;
	/// <summary>
	/// point0 to point1 is the straight part; point1, point2 and point3 are the start, control
	/// point and end of the curve. All have y 0, and height comes from altStart and altDiff.
	/// </summary>
	private Vector3 point0;
	private Vector3 point1;
	private Vector3 point2;
	private Vector3 point3;
	private float altStart;
	private float altDiff;
	private float pitchStart;
	private float pitchDiff;
	private float speedStart;
	private float speedDiff;
	/// <summary>
	/// Number of chords used to measure the curve length; tSeg is its reciprocal, 0.1 here, filled
	/// in on the first CalcTrack call.
	/// </summary>
	private float lineSegs = 10f;
	private float tSeg;
	/// <summary>
	/// Set through SetPitch and added to a waypoint's Pitch when that Pitch is 0 or less and
	/// calculatedPitch is set.
	/// </summary>
	private float collapsePitch;

	/// <summary>
	/// Resumes from the previous leg with no start or end offset.
	/// </summary>
	public bool CalcTrack(AirportWaypoint tCurrent, AirportWaypoint tNext, AirportWaypoint tCurve, float tDrift)
	{
		return this.CalcTrack(false, 0f, tCurrent, 0f, tNext, tCurve, tDrift);
	}

	/// <summary>
	/// As above, but the straight part stops endDist metres short of the destination when the leg
	/// has no curve.
	/// </summary>
	public bool CalcTrack(AirportWaypoint tCurrent, float endDist, AirportWaypoint tNext, AirportWaypoint tCurve, float tDrift)
	{
		return this.CalcTrack(false, 0f, tCurrent, endDist, tNext, tCurve, tDrift);
	}

	/// <summary>
	/// isStart true places the point at the origin, or startDist metres toward the destination.
	/// isStart false begins at the end of the previous leg and keeps the distance left over from
	/// it. Returns false only when that distance already passes the new leg's length. With no
	/// destination it returns true and holds the position. Waypoint Speed values under 0.3 are
	/// raised to 0.3 on the waypoint objects themselves.
	/// </summary>
	public bool CalcTrack(bool isStart, float startDist, AirportWaypoint tCurrent, float endDist, AirportWaypoint tNext, AirportWaypoint tCurve, float tDrift)
	{
		bool onLeg = true;
		Vector3 a = new Vector3(0f, 0f, 0f);
		Vector3 b = new Vector3(0f, 0f, 0f);

		// ------------------------------------------------
		if (this.tSeg <= 0f)
		{
			this.tSeg = 1f / this.lineSegs;
		}
		// ------------------------------------------------
		// save last point
		this.lastPosition = this.position;

		// ------------------------------------------------
		// get points
		this.originPoint = tCurrent;
		this.destPoint = tNext;

		// check exceptions
		if (this.originPoint.Speed < 0.3f)
		{
			this.originPoint.Speed = 0.3f;
		}

		// ------------------------------------------------
		// compile points
		a = new Vector3(this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z);
		if (isStart == true)
		{
			if (this.destPoint != null)
			{
				b = new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z);

				// inverter
				if (this.originPoint.driftApply == true)
				{
					// Drift on the origin moves the start tDrift metres along the leg toward the
					// destination.
					a = GetDrawPoint(
						new Vector3(this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z),
						new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z),
						tDrift);
				}

				// inverter
				if (this.destPoint.driftApply == true)
				{
					// The inverted form measures from the destination, so the end lies tDrift
					// metres beyond it on the same line.
					b = GetDrawPoint(
						true,
						new Vector3(this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z), 
						new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z),
						tDrift);
				}
			}

			// use current point
			if (startDist <= 0f || this.destPoint == null)
			{
				this.point0 = a;
			}
			// set new position
			else
			{
				// Starts part way down the leg; for example, origin (0,0,0), destination (0,0,100)
				// and startDist 30 give point0 (0,0,30).
				this.point0 = GetDrawPoint(
					a, 
					b, 
					startDist);
			}

			// set current and next points
			this.point1 = this.point0;
			this.position = this.point0;
		}
		else
		{
			// get current position
			if (this.isStep2 == true)
			{
				// Resumes where the previous leg ended: at the curve exit if Advance left isStep2
				// set when it overran, otherwise at the end of the straight part.
				this.point0 = this.point3;
			}
			else
			{
				this.point0 = this.point1;
			}

			// ------------------------------------------------
			// break if empty
			if (this.destPoint == null)
			{
				// No further waypoint: park at the resume point and drop the carried distance.
				this.position = this.point0;
				this.currentDist = 0f;
			}
			// correct overuse distance
			else
			{
				// set next point
				b = new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z);

				// inverter
				if (this.originPoint.driftApply == true)
				{
					a = GetDrawPoint(
						new Vector3(this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z),
						new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z),
						tDrift);
				}

				// inverter
				if (this.destPoint.driftApply == true)
				{
					b = GetDrawPoint(
						true,
						new Vector3(this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z), 
						new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z),
						tDrift);
				}

				// Keeps the overrun from the previous leg; for example, totalDist 50 and
				// currentDist 53 start this leg at 3 metres. totalDist still holds the previous
				// leg's length here because it is reset only below.
				this.currentDist -= this.totalDist;
				if (this.currentDist < 0f)
				{
					this.currentDist = 0f;
				}
			}
		}

		// set new total distance
		this.totalDist = 0f;
		this.step1Dist = 0f;
		this.step2Dist = 0f;
		this.haveStep2 = false;

		// set values
		this.altStart = this.originPoint.transform.position.y;

		// Origin pitch, with collapsePitch added when the stored pitch is 0 or less and marked as
		// calculated; the destination pitch below follows the same rule.
		float plot = this.originPoint.Pitch;
		if (this.originPoint.Pitch <= 0f && this.originPoint.calculatedPitch == true)
		{
			plot += this.collapsePitch;
		}

		this.pitchStart = plot;
		this.speedStart = this.originPoint.Speed;

		// set current position
		this.pitch = this.pitchStart;
		// These start values stay in place when there is no destination or the leg has zero
		// length.
		this.speed = this.speedStart;

		// set default difs
		this.altDiff = 0f;
		this.pitchDiff = 0f;
		this.speedDiff = 0f;

		// have destination
		if (this.destPoint != null)
		{
			// fix speed
			if (this.destPoint.Speed < 0.3f)
			{
				this.destPoint.Speed = 0.3f;
			}

			// ------------------------------------------------
			// STEP 1
			// have step 2?
			if (this.destPoint.CurveDist <= 0f || tCurve == null)
			{
				// set next position
				if (endDist <= 0f)
				{
					// With no curve, the straight part runs to the destination; with endDist it
					// ends that many metres before it, on the line back toward point0.
					this.point1 = b;
				}
				else
				{
					this.point1 = GetDrawPoint(
						b, 
						this.point0, 
						endDist);
				}
			}
			// ------------------------------------------------
			// STEP 2
			else
			{
				// set flag
				this.haveStep2 = true;
			
				// set first curve point
				this.point2 = new Vector3(this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z);

				// set street alignment exit
				this.point1 = GetDrawPoint(
					this.point2,
					this.point0,
					this.destPoint.CurveDist);

				// set curve exit
				this.point3 = GetDrawPoint(
					this.point2,
					new Vector3(tCurve.transform.position.x, 0f, tCurve.transform.position.z),
					this.destPoint.CurveDist);

				// ------------------------------------------------
				// set points and distance
				Vector3 preStep2PointA = this.point1;
				// The curve is entered CurveDist metres before the destination on the incoming
				// line and left CurveDist metres past it toward tCurve. The undrifted destination
				// is the control point, so the curve bends inside the corner without touching it.
				// Its length is the sum of ten chords sampled at t 0.1 to 1.0 from point1, which
				// is never more than the true arc length.
				for (float i = 1f; i <= this.lineSegs; i++)
				{
					Vector3 new2PointB = GetDrawPoint(
						this.point1,
						this.point2,
						this.point3,
						i * this.tSeg);

					// add new distance
					this.step2Dist += Vector3.Distance(new2PointB, preStep2PointA);

					// connect points
					preStep2PointA = new2PointB;
				}
			}

			// ------------------------------------------------
			// CALC TRACK
			// calc step1
			this.step1Dist = Vector3.Distance(this.point0, this.point1);

			// combine distances
			this.totalDist = this.step1Dist + this.step2Dist;
			// For example, a 20 metre curve gives 0.05, so 5 metres into the curve maps to t 0.25;
			// on a Bezier t is not proportional to arc length, so the pace along the curve varies
			// slightly.
			this.step2Factor = 1f / this.step2Dist;

			// ------------------------------------------------
			// choose differences
			this.altDiff = this.destPoint.transform.position.y - this.altStart;

			float plotB = this.destPoint.Pitch;
			if (plotB <= 0f && this.destPoint.calculatedPitch == true)
			{
				plotB += this.collapsePitch;
			}

			this.pitchDiff = plotB - this.pitchStart;
			this.speedDiff = this.destPoint.Speed - this.speedStart;

			// set step2
			this.isStep2 = false;

			// check path
			if (this.totalDist > 0f)
			{
				// calc percentage done
				float percDone = this.currentDist / this.totalDist;

				// calc steps
				float currMeters = 0f;
				
				// still doing
				if (this.currentDist <= this.totalDist)
				{
					// clear
					if (this.currentDist > this.step1Dist && this.haveStep2 == true)
					{
						// Past the straight part on a curved leg, metres are counted from the
						// curve start.
						this.isStep2 = true;
						currMeters = this.currentDist - this.step1Dist;
					}
					else
					{
						currMeters = this.currentDist;
					}

					// set point
					Vector3 newPoint;
					if (this.isStep2 == true)
					{
						newPoint = GetDrawPoint(
							this.point1,
							this.point2,
							this.point3,
							currMeters * this.step2Factor);
					}
					else
					{
						newPoint = GetDrawPoint(
							this.point0,
							this.point1,
							currMeters);
					}

					// set alt and smooth drift
					newPoint.y = this.altStart + this.altDiff * percDone;

					// set other data also
					this.pitch = this.pitchStart + this.pitchDiff * percDone;
					// Pitch and speed use the fraction of the whole leg, not of the current step;
					// for example, speedStart 5, speedDiff 10 and percDone 0.25 give 7.5.
					this.speed = this.speedStart + this.speedDiff * percDone;

					// set final point
					this.position = newPoint;
				}
				// end
				else
				{
					// The carried distance already passes the end of this leg, so position is left
					// unchanged and false is returned.
					onLeg = false;
				}
			}
		}

		return onLeg;
	}

	// **************************************************************
	//
	// **************************************************************
	public bool Advance(float cTime, float cSpeed)
	{
		// Moves cSpeed times cTime metres further, e.g. 12 for 0.05 s adds 0.6 m. Returns false
		// when there is no destination, the leg has zero length, or the new distance passes
		// totalDist; in that last case position is not updated for this call.
		bool onLeg = true;

		// save last point
		this.lastPosition = this.position;

		// break if empty
		if (this.destPoint != null && this.totalDist > 0f)
		{
			// calc steps
			float currMeters = 0f;
			this.currentDist += cSpeed * cTime;

			// ------------------------
			// calc meters
			if (this.currentDist > this.totalDist)
			{
				// no more meters; the next leg starts at the curve exit if this one has a curve
				this.isStep2 = this.haveStep2;
				onLeg = false;
			}
			// enable step2
			else if (this.currentDist > this.step1Dist && this.haveStep2 == true)
			{
				// Crossing step1Dist switches to the curve; nothing in this method clears isStep2
				// again before the leg ends.
				this.isStep2 = true;
				currMeters = this.currentDist - this.step1Dist;
			}
			// normal meters
			else
			{
				currMeters = this.currentDist;
			}

			// set position
			if (onLeg == true)
			{
				// ------------------------
				// set new position
				Vector3 nextPostion;
				if (this.isStep2 == true)
				{
					// set next position
					nextPostion = GetDrawPoint(
						this.point1,
						this.point2,
						this.point3,
						currMeters * this.step2Factor);
				}
				else
				{
					// set next position
					nextPostion = GetDrawPoint(
						this.point0,
						this.point1,
						currMeters);
				}

				// calc percentage done
				float percDone = this.currentDist / this.totalDist;

				// set alt and smooth drift
				nextPostion.y = this.altStart + this.altDiff * percDone;

				// set other data also
				this.pitch = this.pitchStart + this.pitchDiff * percDone;
				this.speed = this.speedStart + this.speedDiff * percDone;

				// ------------------------
				// set final point
				this.position = nextPostion;
			}
		}
		// end move
		else
		{
			onLeg = false;
		}

		return onLeg;
	}

	// **************************************************************
	//
	// **************************************************************
	public void SetPitch(float newPitch)
	{
		// Takes effect at the next CalcTrack, the only place collapsePitch is read.
		this.collapsePitch = newPitch;
	}

	// **************************************************************
	// ***** FUNCTION TOOLS *****************************************
	// **************************************************************
	private float CalcAng(Vector3 src, Vector3 dst)
	{
		// Heading in degrees of the direction from src to dst, measured from +z and positive
		// toward +x: east gives 90, west -90, and straight back -180 because Mathf.Sign(0) is 1.
		float ang = Vector3.Angle((dst - src), Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((dst - src), Vector3.forward)));

		return sign * ang * -1.0f;
	}

	/// <summary>
	/// Point t metres from p0 along the horizontal direction toward p1, keeping p0's y.
	/// </summary>
	private Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, float t)
	{
		return this.GetDrawPoint(false, p0, p1, t);
	}

	/// <summary>
	/// With isInverted the distance is measured from p1, continuing beyond it, and y is p1's; for
	/// example, p0 (0,0,0), p1 (10,0,0) and t 3 give (13,0,0).
	/// </summary>
	private Vector3 GetDrawPoint(bool isInverted, Vector3 p0, Vector3 p1, float t)
	{
		Vector3 pos = new Vector3(p0.x, p0.y, p0.z);

		float ang = this.CalcAng(p0, p1);

		// ------------------------------------------------
		// calc position
		if (isInverted == true)
		{
			// cos(ang - 90) equals sin(ang) and minus sin(ang - 90) equals cos(ang), giving the
			// unit direction (sin ang, cos ang) in x and z.
			pos.x = p1.x + Mathf.Cos((ang - 90f) * Mathf.Deg2Rad) * t;
			pos.z = p1.z - Mathf.Sin((ang - 90f) * Mathf.Deg2Rad) * t;
			pos.y = p1.y;
		}
		else
		{
			// compose point
			pos.x = p0.x + Mathf.Cos((ang - 90f) * Mathf.Deg2Rad) * t;
			pos.z = p0.z - Mathf.Sin((ang - 90f) * Mathf.Deg2Rad) * t;
		}

		return pos;
	}

	/// <summary>
	/// Quadratic Bezier (1-u)²p0 + 2(1-u)u·p1 + u²p2 with t clamped to 0..1, so values past 1 stop
	/// at p2; u 0.5 gives 0.25·p0 + 0.5·p1 + 0.25·p2.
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
	// **************************************************************
	// **************************************************************
}
