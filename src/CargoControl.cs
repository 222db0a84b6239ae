/*
 * Moves one visible cargo crate between a tractor-drawn cart, a lift and aircraft-side waypoints,
 * stepping along CarWaypoint links wired in StartCargo and AddCart. StartCargo must run first: it
 * links the lift to the loading waypoint and loads the hidden crate. When the given object has a
 * CarControl, it also makes the crate wait for that vehicle's waitTrigger. LateUpdate then spawns
 * a tractor and cart through AddCart, moves the crate leg by leg as GetNext allows, and raises or
 * lowers the lift through ElevatorVars when legs end. A countdown decides whether another cart
 * follows each departing tractor, forces direction 0 after its midpoint, and removes everything
 * once it runs out.
 */
using System;
using UnityEngine;

public class CargoControl : MonoBehaviour
{
	public Transform aircraftDoor;

	public CarWaypoint tractorWaypoint;

	public CarWaypoint loadingWaypoint;

	public CarWaypoint unloadingWaypoint;

	private string tractorPath = "Aircraft/Staff/Tractor";

	private string wagonPath = "Aircraft/Staff/Cargo Cart";

	private string cratePath = "Aircraft/Staff/Cargo Crate";

	private GameObject visibleCrate;

	private ElevatorVars elevatorVars;

	private CarWaypoint currentWaypoint;

	private CarWaypoint cartPoint;

	private CarWaypoint elevPoint;

	private GameObject tractorObj;

	private GameObject cartObj;

	private CarControl tractorControl;

	/// <summary>
	/// Stays -1 until StartCargo sets it; it is only passed on to the tractor's CarStart.
	/// </summary>
	private int gateNum = -1;

	/// <summary>
	/// 0 follows Next[0] links starting at the cart's crate point; 1 follows Next[1] links starting
	/// at unloadingWaypoint, which StartCargo and AddCart wire back through the lift point to the
	/// cart.
	/// </summary>
	private int direction;

	/// <summary>
	/// A legDist of 0 marks that no leg is in progress, so the next moving frame measures a fresh
	/// one; legPos is the distance already covered on it.
	/// </summary>
	private float legDist;

	private float legPos;

	/// <summary>
	/// While true, LateUpdate does nothing but poll truckControl.waitTrigger.
	/// </summary>
	private bool isWaiting;

	/// <summary>
	/// Half of the starting countdown; once the countdown falls below it, the next AddCart forces
	/// direction 0.
	/// </summary>
	private float midTime;

	private float currentTime;

	private bool killMe;

	private CarWaypoint trackIn;

	private CarWaypoint trackOut;

	private CarControl truckControl;

	private void LateUpdate()
	{
		// Destroy takes effect at the end of the frame, after which visibleCrate compares equal to
		// null and every later LateUpdate skips all work.
		if (!MainVars.GamePaused && !MainVars.PauseAll && visibleCrate != null)
		{
			float deltaTime = Time.deltaTime;
			// The countdown stops at 0 rather than going negative, so the "time left" checks below
			// are plain comparisons with 0.
			if (currentTime > 0f)
			{
				currentTime -= deltaTime;
				if (currentTime <= 0f)
				{
					currentTime = 0f;
				}
			}
			if (isWaiting)
			{
				// With time left the crate appears and the first cart is spawned; with none, the
				// crate is removed on the next frame instead.
				if (truckControl.waitTrigger)
				{
					isWaiting = false;
					if (currentTime > 0f)
					{
						visibleCrate.SetActive(true);
						AddCart();
					}
					else
					{
						killMe = true;
					}
				}
				return;
			}
			if (killMe)
			{
				UnityEngine.Object.Destroy(visibleCrate);
				KillCart();
				return;
			}
			if (currentWaypoint != null)
			{
				// The tractor has flagged itself finished: a new tractor and cart replace it only
				// while the countdown is above 0.
				if (tractorControl.killMe)
				{
					if (currentTime > 0f)
					{
						AddCart();
					}
					else
					{
						killMe = true;
					}
					return;
				}
				CarWaypoint next = GetNext();
				// No move is allowed yet, so the crate is pinned to the cart's or lift's CratePos
				// and rides along with it; the leg is reset so distance is re-measured when motion
				// resumes.
				if (next == null)
				{
					switch (currentWaypoint.pointFunction)
					{
					case "0":
						visibleCrate.transform.position = cartPoint.transform.position;
						visibleCrate.transform.eulerAngles = cartPoint.transform.eulerAngles;
						break;
					case "1":
						visibleCrate.transform.position = elevPoint.transform.position;
						break;
					}
					legDist = 0f;
					legPos = 0f;
					return;
				}
				// The crate only advances while the tractor's waitTrigger is set.
				if (tractorControl.waitTrigger)
				{
					if (legDist <= 0f)
					{
						legDist = Vector3.Distance(currentWaypoint.transform.position, next.transform.position);
						legPos = 0f;
					}
					Vector3 cratePos = next.transform.position;
					// Units match the waypoint distance: Speed 2 at 0.02 s per frame adds 0.04, so
					// a 4-unit leg takes 100 frames.
					legPos += deltaTime * currentWaypoint.Speed;
					// On arrival the crate snaps exactly onto next and the leg resets.
					if (legPos >= legDist)
					{
						legDist = 0f;
						legPos = 0f;
						// Legs between "0" and "1" points call SetUp when elevatorPos is 0; legs
						// between "2" and "1" points call SetDown when it is 2.
						if (currentWaypoint.pointFunction == "0" && next.pointFunction == "1" && elevatorVars.elevatorPos == 0)
						{
							elevatorVars.SetUp(aircraftDoor);
						}
						else if (currentWaypoint.pointFunction == "2" && next.pointFunction == "1" && elevatorVars.elevatorPos == 2)
						{
							elevatorVars.SetDown();
						}
						else if (currentWaypoint.pointFunction == "1" && next.pointFunction == "0" && elevatorVars.elevatorPos == 0)
						{
							elevatorVars.SetUp(aircraftDoor);
						}
						else if (currentWaypoint.pointFunction == "1" && next.pointFunction == "2" && elevatorVars.elevatorPos == 2)
						{
							elevatorVars.SetDown();
						}
						// Once the crate has left a "1" point for a "0" or "2" point, the
						// tractor's StopWait is called.
						if ((currentWaypoint.pointFunction == "1" && next.pointFunction == "0") || (currentWaypoint.pointFunction == "1" && next.pointFunction == "2"))
						{
							tractorControl.StopWait();
						}
						currentWaypoint = next;
					}
					else
					{
						cratePos = GetDrawPoint(currentWaypoint.transform.position, next.transform.position, legPos);
					}
					visibleCrate.transform.position = cratePos;
				}
			}
		}
	}

	/// <summary>
	/// Returns the next waypoint only when the move is allowed now, else null, which holds the
	/// crate in place. At "0", direction 0 needs elevatorPos 0 and the tractor's waitCheck. At "1",
	/// direction 0 needs elevatorPos 2 and direction 1 needs 0. At "2", direction 0 always goes on;
	/// direction 1 needs a "2" successor, or a "1" successor with elevatorPos 2.
	/// </summary>
	private CarWaypoint GetNext()
	{
		CarWaypoint result = null;
		switch (currentWaypoint.pointFunction)
		{
		case "0":
			if (direction == 0 && elevatorVars.elevatorPos == 0 && tractorControl.waitCheck)
			{
				result = currentWaypoint.Next[0];
			}
			break;
		case "1":
			if (direction == 0 && elevatorVars.elevatorPos == 2)
			{
				result = currentWaypoint.Next[0];
			}
			if (direction == 1 && elevatorVars.elevatorPos == 0)
			{
				result = currentWaypoint.Next[1];
			}
			break;
		case "2":
			if (direction == 0)
			{
				result = currentWaypoint.Next[0];
			}
			if (currentWaypoint.Next[1] != null && direction == 1 && ((currentWaypoint.Next[1].pointFunction == "1" && elevatorVars.elevatorPos == 2) || currentWaypoint.Next[1].pointFunction == "2"))
			{
				result = currentWaypoint.Next[1];
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// The countdown is wTime minus 30 s; midTime is taken before clamping. Example: wTime 150
	/// gives currentTime 120 and midTime 60. With wTime 20, the countdown is 0 and midTime is -5,
	/// so the crate is removed as soon as waitTrigger fires. Without a CarControl on elevObject, no
	/// cart is ever added and only KillAll removes the crate.
	/// </summary>
	public void StartCargo(int tMode, int gNum, CarWaypoint gIn, CarWaypoint gOut, float wTime, GameObject elevObject)
	{
		direction = tMode;
		killMe = false;
		currentTime = wTime - 30f;
		midTime = currentTime * 0.5f;
		if (currentTime < 0f)
		{
			currentTime = 0f;
		}
		gateNum = gNum;
		trackIn = gIn;
		trackOut = gOut;
		truckControl = elevObject.GetComponent<CarControl>();
		isWaiting = (truckControl != null);
		// Both lookups walk the child hierarchy of elevObject through GetObjectIn, so every named
		// level must exist.
		elevPoint = GetObjectIn(elevObject, "MasterObject;Elevator;CargoLift;CratePos").GetComponent<CarWaypoint>();
		elevatorVars = GetObjectIn(elevObject, "MasterObject;Elevator").GetComponent<ElevatorVars>();
		// Links that do not depend on a cart are fixed here; the lift-to-cart links change with
		// each cart instance and are set in AddCart.
		elevPoint.Next[0] = loadingWaypoint;
		loadingWaypoint.Next[1] = elevPoint;
		visibleCrate = ResourceData.ObjectLoad(cratePath);
		visibleCrate.SetActive(false);
	}

	/// <summary>
	/// Removal happens in the next unpaused LateUpdate, not immediately.
	/// </summary>
	public void KillAll()
	{
		killMe = true;
	}

	/// <summary>
	/// Replaces any current tractor and cart with new instances. Direction 0 starts the crate on
	/// the cart and sends the lift down if elevatorPos is 2. Direction 1 starts the crate at
	/// unloadingWaypoint with that point's rotation and sends the lift up if elevatorPos is 0.
	/// </summary>
	private void AddCart()
	{
		KillCart();
		if (currentTime < midTime)
		{
			direction = 0;
		}
		tractorObj = ResourceData.ObjectLoad(tractorPath);
		cartObj = ResourceData.ObjectLoad(wagonPath);
		tractorControl = tractorObj.GetComponent<CarControl>();
		tractorControl.CarStart(gateNum, tractorWaypoint, trackIn, trackOut, 0f, 10000f, 0);
		tractorObj.SetActive(true);
		cartObj.SetActive(true);
		GameObject jointObj = tractorObj.transform.Find("TractorJoint1").gameObject;
		CarControl cartControl = cartObj.GetComponent<CarControl>();
		cartPoint = cartObj.transform.Find("CratePos").gameObject.GetComponent<CarWaypoint>();
		cartControl.WagonStart(tractorObj.transform.eulerAngles.y, jointObj, 0);
		tractorControl.WagonAdd(cartControl);
		// The cart is a fresh object each time, so the lift and cart crate points must be
		// re-linked in both directions here.
		elevPoint.Next[1] = cartPoint;
		cartPoint.Next[0] = elevPoint;
		if (direction == 0)
		{
			currentWaypoint = cartPoint;
			if (elevatorVars.elevatorPos == 2)
			{
				elevatorVars.SetDown();
			}
			return;
		}
		currentWaypoint = unloadingWaypoint;
		visibleCrate.transform.eulerAngles = currentWaypoint.transform.eulerAngles;
		if (elevatorVars.elevatorPos == 0)
		{
			elevatorVars.SetUp(aircraftDoor);
		}
	}

	/// <summary>
	/// tractorControl is cleared here and only set again by AddCart.
	/// </summary>
	private void KillCart()
	{
		tractorControl=null;
		if (tractorObj != null)
		{
			UnityEngine.Object.Destroy(tractorObj);
		}
		if (cartObj != null)
		{
			UnityEngine.Object.Destroy(cartObj);
		}
		tractorObj = null;
		cartObj = null;
	}

	/// <summary>
	/// Walks a ';'-separated path one child level at a time: "MasterObject;Elevator" finds
	/// MasterObject under mainObj, then Elevator under it. A name with no ';' is a single
	/// direct-child lookup. Every segment must exist, because .gameObject on a failed Find throws.
	/// </summary>
	private GameObject GetObjectIn(GameObject mainObj, string objName)
	{
		GameObject newObject = null;
		string searchObj = objName;
		string partObj = string.Empty;
		int element = searchObj.IndexOf(";", StringComparison.InvariantCulture);
		while (element >= 0)
		{
			partObj = searchObj.Substring(0, element);
			searchObj = searchObj.Substring(element + 1);
			if (newObject == null)
			{
				newObject = mainObj.transform.Find(partObj).gameObject;
			}
			else
			{
				newObject = newObject.transform.Find(partObj).gameObject;
			}
			element = searchObj.IndexOf(";", StringComparison.InvariantCulture);
		}
		if (newObject == null)
		{
			newObject = mainObj.transform.Find(searchObj).gameObject;
		}
		else
		{
			newObject = newObject.transform.Find(searchObj).gameObject;
		}
		return newObject;
	}

	/// <summary>
	/// Signed yaw of src→dst in degrees, measured from +z: +z gives 0, +x gives 90, -x gives -90
	/// and -z gives -180.
	/// </summary>
	private float CalcAng(Vector3 src, Vector3 dst)
	{
		Vector3 from = dst - src;
		float angle = Vector3.Angle(from, Vector3.forward);
		float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(from, Vector3.forward))) * -1f;
		return sign * angle;
	}

	/// <summary>
	/// Moves t units from p0 toward p1 in the horizontal plane only, keeping y at p0.y. Example: p0
	/// (0,0,0) and p1 (0,0,5) give angle 0; cos(-90°) is 0 and sin(-90°) is -1, so the result is
	/// (0,0,t).
	/// </summary>
	private Vector3 GetDrawPoint(Vector3 p0, Vector3 p1, float t)
	{
		Vector3 result = new Vector3(p0.x, p0.y, p0.z);
		float angle = CalcAng(p0, p1);
		result.x = p0.x + Mathf.Cos((angle - 90f) * Mathf.Deg2Rad) * t;
		result.z = p0.z - Mathf.Sin((angle - 90f) * Mathf.Deg2Rad) * t;
		return result;
	}
}
