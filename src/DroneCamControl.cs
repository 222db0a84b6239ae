/*
 * Flies the main camera along a loop of waypoints, and only while TestVersion.isActive enables the
 * object. Activate builds the first segment from firstPoint. Each frame, Update advances objPos
 * and, when the segment ends, starts the next one from the reached waypoint. CalcStartPoints
 * follows the first Next link of each waypoint and falls back to firstPoint when there is none, so
 * the path closes into a loop.
 */
using UnityEngine;

public class DroneCamControl : MonoBehaviour
{
	public DroneCamWaypoint firstPoint;

	private bool isActive;
	private DroneCamWaypoint startPoint;
	private DroneCamWaypoint nextPoint;
	private DroneCamWaypoint curvePoint;
	protected DroneCamPosition objPos = new DroneCamPosition();

	private void Start()
	{
		gameObject.SetActive(TestVersion.isActive);
	}

	private void Update()
	{
		if (MainVars.started && isActive)
		{
			float dTime = Time.deltaTime;
			// A false return marks the end of the current segment; the reached point becomes the
			// new start.
			if (!objPos.Advance(dTime, objPos.speed))
			{
				startPoint = nextPoint;
				CalcStartPoints(false);
			}
			Camera.main.transform.position = objPos.position;
		}
	}

	public void Activate()
	{
		startPoint = firstPoint;
		CalcStartPoints(true);
		isActive = true;
	}

	public void Deactivate()
	{
		isActive = false;
		startPoint = null;
		nextPoint = null;
		curvePoint = null;
	}

	/// <summary>
	/// startPoint must not be null and each waypoint's Next array must exist; the curve point is
	/// the waypoint after the next one.
	/// </summary>
	private void CalcStartPoints(bool isStart)
	{
		if (startPoint.Next.Length > 0 && startPoint.Next[0] != null)
		{
			nextPoint = startPoint.Next[0];
		}
		else
		{
			nextPoint = firstPoint;
		}
		if (nextPoint.Next.Length > 0 && nextPoint.Next[0] != null)
		{
			curvePoint = nextPoint.Next[0];
		}
		else
		{
			curvePoint = firstPoint;
		}
		objPos.CalcTrack(isStart, startPoint, nextPoint, curvePoint);
	}
}
