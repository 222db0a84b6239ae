/*
 * Moves an evacuating passenger along three points and drives its animator. PaxStart stores the
 * points, finds the animated child and faces the first leg. FixedUpdate then interpolates across
 * the first leg at 0.5 per second, which takes 2 seconds. It then triggers Run and crosses the
 * second leg at 0.05 per second, which takes 20 seconds, and finally triggers Turn and stops.
 * Setting killMe halts movement at any point.
 */
using System.Collections.Generic;
using UnityEngine;

public class EvacuateControl : MonoBehaviour
{
	public bool killMe;

	private bool isInit;
	private GameObject charObject;
	private Animator moveAnimation;

	private int trackIndex;
	private float trackSub;
	private List<Vector3> trackPoints = new List<Vector3>();
	private float trackSpeed = 0.50f;

	private void FixedUpdate()
	{
		if (!killMe && !MainVars.GamePaused && isInit && (trackIndex < 3))
		{
			trackSub += Time.deltaTime * trackSpeed;
			// Leftover progress carries into the next leg; the facing changes only when a new leg
			// begins, that is when trackIndex becomes 1.
			if (trackSub > 1f)
			{
				trackSub -= 1f;
				trackIndex++;
				if (trackIndex < 2)
				{
					transform.rotation = Quaternion.LookRotation(trackPoints[trackIndex + 1] - trackPoints[trackIndex]);
				}
				switch (trackIndex)
				{
					case 1:
						if (moveAnimation != null)
						{
							moveAnimation.SetTrigger("Run");
						}
						trackSpeed = 0.05f;
						break;
					case 2:
						if (moveAnimation != null)
						{
							moveAnimation.SetTrigger("Turn");
						}
						break;
				}
			}
			if (trackIndex < 2)
			{
				transform.position = Vector3.Lerp(trackPoints[trackIndex], trackPoints[trackIndex + 1], trackSub);
			}
			else
			{
				// After the second leg ends, index 3 stops further updates by failing the
				// trackIndex < 3 check.
				trackIndex = 3;
			}
		}
	}

	public void PaxStart(Vector3 point1, Vector3 point2, Vector3 point3)
	{
		trackPoints.Add(point1);
		trackPoints.Add(point2);
		trackPoints.Add(point3);
		StartObjects();
		transform.rotation = Quaternion.LookRotation(trackPoints[trackIndex + 1] - trackPoints[trackIndex]);
		isInit = true;
	}

	private void StartObjects()
	{
		// Expects a child named Object; the Animator on it is optional and its triggers are
		// skipped when it is absent.
		charObject = transform.Find("Object").gameObject;
		moveAnimation = charObject.transform.GetComponent<Animator>();
	}
}
