/*
 * Moves a point along a graph of waypoints one leg at a time, on the XZ plane, with altitude and
 * speed blended separately. CalcTrack sets up a leg: a straight run, then a quadratic Bezier round
 * the destination if it has a curve distance and a following waypoint is given. Advance adds speed
 * times time and places the point. When Advance returns false, the caller calls CalcTrack for the
 * next leg, which starts where the last leg ended and keeps the overshoot.
 */
using UnityEngine;

public class CarPosition
{
	public float speed;
	public Vector3 position;
	public Vector3 lastPosition;

	//Private Vars
	private CarWaypoint originPoint;
	private CarWaypoint destPoint;
	
	private bool haveStep2;
	/// <summary>
	/// True while the point is on the curve. After an overshoot in Advance it records whether the
	/// finished leg ended with a curve, so the next leg starts at point3 rather than point1.
	/// </summary>
	private bool isStep2;
	
	/// <summary>
	/// Distance travelled along the current leg. It may pass totalDist, and CalcTrack subtracts the
	/// old leg's length so the surplus carries into the next leg.
	/// </summary>
	private float currentDist;
	private float totalDist;
	
	private float step1Dist;
	private float step2Dist;
	/// <summary>
	/// Reciprocal of the curve's length, turning a distance into the curve into a Bezier parameter.
	/// That parameter is not arc length, so speed along the curve is only approximate.
	/// </summary>
	private float step2Factor;
	private float lineSegs = 10f;
	
	/// <summary>
	/// Leg points on the ground plane (y 0): point0 is the start, point1 the end of the straight
	/// run, point2 the destination acting as curve control, point3 the curve exit toward the next
	/// waypoint.
	/// </summary>
	private Vector3 point0;
	private Vector3 point1;
	private Vector3 point2;
	private Vector3 point3;
	
	private float altStart;
	private float altDiff;
	
	private float speedStart;
	private float speedDiff;
	
	/// <summary>
	/// Curve parameter step, set lazily to 1 / lineSegs, which is 0.1 for ten segments.
	/// </summary>
	private float tSeg;
	
	public bool CalcTrack(CarWaypoint tCurrent, CarWaypoint tNext, CarWaypoint tCurve)
	{
		return this.CalcTrack(false, 0.0f, tCurrent, 0.0f, tNext, tCurve);
	}
	
	public bool CalcTrack(CarWaypoint tCurrent, float endDist, CarWaypoint tNext, CarWaypoint tCurve)
	{
		return this.CalcTrack(false, 0.0f, tCurrent, endDist, tNext, tCurve);
	}
	
	public bool CalcTrack(bool isStart, float startDist, CarWaypoint tCurrent, float endDist, CarWaypoint tNext, CarWaypoint tCurve)
	{
		bool result = true;
		this.lastPosition = this.position;
		
		this.originPoint = tCurrent;
		this.destPoint = tNext;
		if(this.tSeg <= 0f)
		{
			this.tSeg = 1f / this.lineSegs;
		}
		if(isStart)
		{
			if(startDist <= 0 || this.destPoint == null)
			{
				this.point0 = new Vector3( this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z );
			}
			else
			{
				// Start startDist along the line toward the destination rather than at the origin
				// itself.
				this.point0 = GetDrawPoint( new Vector3( this.originPoint.transform.position.x, 0f, this.originPoint.transform.position.z ), new Vector3( this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z ), startDist );
			}
			this.point1 = this.point0;
			this.position = this.point0;
		}
		else
		{
			if(this.isStep2)
			{
				this.point0 = this.point3;
			}
			else
				this.point0 = this.point1;
			
			if(tNext == null)
			{
				this.position = this.point0;
				this.currentDist = 0f;
			}
			else
			{
				// Keep the surplus from the last leg: with 12 travelled on a leg 10 long, the new
				// leg begins 2 in.
				this.currentDist -= this.totalDist;
			}
		}
		this.totalDist = 0f;
		this.step1Dist = 0f;
		this.step2Dist = 0f;
		haveStep2 = false;
		
		this.altStart = this.originPoint.transform.position.y;
		this.speedStart = this.originPoint.Speed;
		this.speed = this.speedStart;
		
		this.altDiff = 0f;
		this.speedDiff = 0f;
		
		if(this.destPoint != null)
		{
			if(destPoint.CurveDist <= 0f || tCurve == null)
			{
				if(endDist <= 0)
				{
					this.point1 = new Vector3( this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z );
				}
				else
				{
					// End endDist short of the destination, measured back toward point0.
					this.point1 = GetDrawPoint( new Vector3( this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z ), this.point0, endDist );
				}
				
			}
			else
			{
				this.haveStep2 = true;
				this.point2 = new Vector3( this.destPoint.transform.position.x, 0f, this.destPoint.transform.position.z );
				// Example: origin (0,0,0), destination (10,0,0), CurveDist 2 and tCurve (10,0,10)
				// give point1 (8,0,0), point2 (10,0,0), point3 (10,0,2) and step1Dist 8.
				this.point1 = GetDrawPoint( point2, point0, destPoint.CurveDist );
				this.point3 = GetDrawPoint( point2, new Vector3( tCurve.transform.position.x, 0f, tCurve.transform.position.z ), destPoint.CurveDist );
				Vector3 curPos = this.point1;
				
				
				// The curve length is approximated by summing ten chords between successive Bezier
				// points.
				for(float i = 1; i <= this.lineSegs; i++)
				{
					Vector3 drawPos = GetDrawPoint( this.point1, this.point2, this.point3, i * this.tSeg );
					this.step2Dist = this.step2Dist + Vector3.Distance(drawPos, curPos);
					curPos = drawPos;
				}
				
			}
			this.step1Dist = Vector3.Distance( this.point0, this.point1);
			this.totalDist = this.step1Dist + this.step2Dist;
			this.step2Factor = 1.0f / step2Dist;
			
			this.altDiff = this.destPoint.transform.position.y - altStart;
			this.speedDiff = (this.destPoint.Speed - this.speedStart);
			
			this.isStep2 = false;
			if (this.totalDist > 0f)
			{
				// Altitude and speed blend linearly by the fraction of total distance: halfway,
				// with origin y 0, destination y 4 and speeds 10 and 20, this gives y 2 and speed
				// 15.
				float factorDist = this.currentDist / this.totalDist;
				float finalDist = 0f;
				if(this.currentDist <= this.totalDist)
				{
					// Past the straight run, the remaining distance is measured from the curve
					// start.
					if(this.currentDist > this.step1Dist && this.haveStep2)
					{
						this.isStep2 = true;
						finalDist = this.currentDist - this.step1Dist;
					}
					else
					{
						finalDist = this.currentDist;
					}
					Vector3 drawPoint;
					if(this.isStep2)
					{
						drawPoint = GetDrawPoint( this.point1, this.point2, this.point3, finalDist * this.step2Factor );
					}
					else
					{
						drawPoint = GetDrawPoint( this.point0, this.point1, finalDist );
					}
					
					drawPoint.y = this.altStart + (this.altDiff * factorDist);
					this.speed = this.speedStart + (this.speedDiff * factorDist);
					
					this.position = drawPoint;
				}
			}
			else
			{
				result = false;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns false when there is no leg to move along or when the step overshoots the leg, which
	/// tells the caller to set up the next leg.
	/// </summary>
	public bool Advance(float cTime, float cSpeed)
	{
		bool result = true;
		
		this.lastPosition = this.position;
		if(this.destPoint != null && this.totalDist > 0f)
		{
			float finalDist = 0f;
			
			this.currentDist += cSpeed * cTime;
			
			if(this.currentDist > this.totalDist)
			{
				// Position is left unchanged on overshoot; the extra distance stays in currentDist
				// for the next CalcTrack, which starts at the curve exit if the leg has a curve.
				this.isStep2 = this.haveStep2;
				result = false;
			}
			else
			{
				if(this.currentDist > this.step1Dist && this.haveStep2)
				{
					this.isStep2 = true;
					finalDist = this.currentDist - this.step1Dist;
				}
				else
				{
					finalDist = this.currentDist;
				}
			}
			if(result)
			{
				Vector3 drawPoint;
				if(this.isStep2)
				{
					drawPoint = GetDrawPoint( this.point1, this.point2, this.point3, finalDist * this.step2Factor );
				}
				else
				{
					drawPoint = GetDrawPoint( this.point0, this.point1, finalDist );
				}
				float factorDist = this.currentDist / this.totalDist;
				
				drawPoint.y = this.altStart + (this.altDiff * factorDist);
				this.speed = this.speedStart + (this.speedDiff * factorDist);
				
				this.position = drawPoint;
			}
		}
		else
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Signed yaw in degrees from +Z toward the target: +Z gives 0, +X gives 90, -X gives -90.
	/// </summary>
	private float CalcAng(Vector3 src, Vector3 dst)
	{
		float angle = Vector3.Angle((dst - src ), Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((dst - src ), Vector3.forward)));
		return (angle * sign) * -1f;
	}
	
	/// <summary>
	/// Steps distance t from p0 in the XZ direction of p1 and keeps p0's y. With p0 at the origin
	/// and p1 at (5,0,0), t 2 gives (2,0,0).
	/// </summary>
	private Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, float t)
	{
		Vector3 res = new Vector3( p0.x, p0.y, p0.z );
		
		float ang = this.CalcAng( p0, p1 );
		
		
		res.x = p0.x + ( Mathf.Cos((ang - 90f) * Mathf.Deg2Rad) * t );
		res.z = p0.z - ( Mathf.Sin((ang - 90f) * Mathf.Deg2Rad) * t );
	
		return res;
	}
	
	/// <summary>
	/// Quadratic Bezier from p0 to p2 with control p1. t is clamped to 0..1, so 0 gives p0 and 1
	/// gives p2.
	/// </summary>
	private Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		float tClamp = Mathf.Clamp01(t);
		float paramB = 1 - tClamp;
		float paramA = paramB * paramB;
		float paramC = tClamp * tClamp;
		
		return (paramA * p0) + 2 * paramB * tClamp * p1 + (paramC * p2);
	}
}
