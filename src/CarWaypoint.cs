/*
 * Marks a node of the route graph and, in the editor, draws it as a translucent green cube plus
 * green lines for each link in Next, raised 0.3 above the waypoints. The lines follow the shape
 * CarPosition drives: a straight run that stops CurveDist short of a curved destination, then a
 * ten-segment quadratic Bezier round that waypoint toward each of its own successors.
 */
using UnityEngine;

public class CarWaypoint : MonoBehaviour
{
	/// <summary>
	/// Successor waypoints; a null entry is skipped when drawing.
	/// </summary>
	public CarWaypoint[] Next;
	/// <summary>
	/// Distance before and after this waypoint where the path turns into a curve; zero or less
	/// gives a sharp corner.
	/// </summary>
	public float CurveDist;
	public bool isInverted;
	/// <summary>
	/// Speed at this waypoint, blended linearly toward the next waypoint's Speed along a leg.
	/// </summary>
	public float Speed;
	public string pointFunction = string.Empty;
	public GameObject doorPoint;
	public bool checkBrakes;
	
	private float tSeg;
	
	//Cotações de qualidade
	private float lineSegs = 10f;
		
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f,1f,0f,0.3f);
		Gizmos.DrawCube(transform.position, new Vector3(0.5f,0.5f,0.5f));
		
		Gizmos.color = Color.green;
		if(this.tSeg <= 0f)
		{
			this.tSeg = 1f / this.lineSegs;
		}
		
		if(this.Next != null)
		{
			Vector3 originPoint = transform.position;
			originPoint.y += 0.3f;
			for(int i = 0;i < this.Next.Length; i++)
			{
				if(this.Next[i] != null)
				{
					Vector3 nextPoint = this.Next[i].transform.position;
					nextPoint.y += 0.3f;
					Vector3 firstPos;
					Vector3 secondPos;
					Vector3 lastPos;
					//draw first step
					
					if(this.CurveDist > 0f)
					{
						// Leaving a curved waypoint, the straight run begins CurveDist along the
						// link, where the previous curve exits.
						firstPos = originPoint + 
      		  				(Quaternion.AngleAxis(this.CalcAng(originPoint,nextPoint), Vector3.up) * Vector3.forward) *
							this.CurveDist;
					}
					else
					{
						firstPos = originPoint;
					}
					//draw second step
					
					if(this.Next[i].CurveDist > 0f)
					{
						// The straight run stops CurveDist before the next waypoint, and a curve
						// is drawn from there toward each of that waypoint's successors.
						secondPos = nextPoint + 
      		  				(Quaternion.AngleAxis(this.CalcAng(nextPoint,firstPos), Vector3.up) * Vector3.forward) *
							this.Next[i].CurveDist;
						for(int x = 0; x < this.Next[i].Next.Length; x++)
						{
							if(this.Next[i].Next[x] != null)
							{
								Vector3 nextPoint2 = this.Next[i].Next[x].transform.position;
								nextPoint2.y += 0.3f;
								lastPos = nextPoint + 
		      		  				(Quaternion.AngleAxis(this.CalcAng(nextPoint,nextPoint2), Vector3.up) * Vector3.forward) *
									this.Next[i].CurveDist;
								
								Vector3 prevPos = secondPos;
								for(float t = 1; t <= this.lineSegs; t++)
								{
									
									Vector3 curPos = GetDrawPoint(secondPos, nextPoint, lastPos, t * this.tSeg );
									
									Gizmos.DrawLine(prevPos, curPos);
									
									prevPos = curPos;
								}
								
							}
						}	
						
						Gizmos.DrawLine(firstPos, secondPos);
					} 
					else
					{
						secondPos = nextPoint;
						Gizmos.DrawLine(firstPos, secondPos);
					}
					
					
					
				}
			}
		}
	}
	
	private float CalcAng(Vector3 src, Vector3 dst)
	{
		float angle = Vector3.Angle((dst - src ), Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross((dst - src ), Vector3.forward)));
		return (angle * sign) * -1f;
	}
	
	private Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		float tClamp = Mathf.Clamp01(t);
		float paramB = 1 - tClamp;
		float paramA = paramB * paramB;
		float paramC = tClamp * tClamp;
		
		return (paramA * p0) + 2 * paramB * tClamp * p1 + (paramC * p2);
	}
}
