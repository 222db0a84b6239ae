/*
 * Animates up to four doors on one shared countdown and can inflate a row of slide objects one at
 * a time. SetDoors resets the doors and finds the child objects once. The SetMainDoor,
 * SetServiceDoor and SetCargo methods then give each door an enable flag, an open time and either
 * a close time or a staff member. ActiveDoors then lets Update count down, opening each door at
 * its time and closing it when its staff member dies or its close time passes. EmergencyDoors
 * opens the passenger doors and starts the slide sequence, which runs apart from the countdown.
 */
using UnityEngine;

public class DoorControl : MonoBehaviour
{
	private Animator mainDoorAnim;
	private Animator serviceDoorAnim;
	private Animator cargoDoor1Anim;
	private Animator cargoDoor2Anim;
	private bool doorActive;
	private bool mainActive;
	private bool serviceActive;
	private bool cargo1Active;
	private bool cargo2Active;
	/// <summary>
	/// Door state per door: 0 waiting to open, 1 opened, 2 closed again; each step fires its
	/// animator trigger once, and no path leads back to 0 except SetDoors.
	/// </summary>
	private int mainOpen;
	private int serviceOpen;
	private int cargo1Open;
	private int cargo2Open;
	/// <summary>
	/// These times are compared against the remaining countdown, not elapsed time, so a larger
	/// value opens the door sooner.
	/// </summary>
	private float mainOpenTime;
	private float serviceOpenTime;
	private float cargo1OpenTime;
	private float cargo2OpenTime;
	private float cargo1CloseTime;
	private float cargo2CloseTime;
	private float doorTimer;
	private bool objectsReady;

	private Component[] slots;
	/// <summary>
	/// -1 means no slide sequence is running; otherwise it is the index in slots of the next slide
	/// to inflate.
	/// </summary>
	private int inflateIndex = -1;
	private float inflateTime;
	private float inflateFloor;
	private bool inflateRear;
	private AircraftStaff mainDoorStaff;
	private AircraftStaff serviceDoorStaff;
	private AircraftStaff cargoDoorStaff;

	private void Update()
	{
		if (!MainVars.GamePaused && doorActive)
		{
			// The timer is clamped at zero, so an open time of 0 fires when the countdown ends.
			// For example, after SetDoors(10f) a main door with open time 7 opens after 3 unpaused
			// seconds, while a negative open time never opens.
			doorTimer -= Time.deltaTime;
			if (doorTimer <= 0f)
			{
				doorTimer = 0f;
			}

			if ((doorTimer <= mainOpenTime) && (mainOpen == 0))
			{
				if ((mainDoorAnim != null) && mainActive)
				{
					mainOpen = 1;
					mainDoorAnim.SetTrigger("Open");
				}
			}
			// Closing by staff only applies once the door is in state 1, so a staff member already
			// dead before opening closes the door on the first frame after it opens.
			if ((mainDoorStaff != null) && (!mainDoorStaff.IsAlive()) && (mainOpen == 1))
			{
				if ((mainDoorAnim != null) && mainActive)
				{
					mainOpen = 2;
					mainDoorAnim.SetTrigger("Close");
				}
			}

			if ((doorTimer <= serviceOpenTime) && (serviceOpen == 0))
			{
				if ((serviceDoorAnim != null) && serviceActive)
				{
					serviceOpen = 1;
					serviceDoorAnim.SetTrigger("Open");
				}
			}
			if ((serviceDoorStaff != null) && (!serviceDoorStaff.IsAlive()) && (serviceOpen == 1))
			{
				if ((serviceDoorAnim != null) && serviceActive)
				{
					serviceOpen = 2;
					serviceDoorAnim.SetTrigger("Close");
				}
			}

			if ((doorTimer <= cargo1OpenTime) && (cargo1Open == 0))
			{
				if ((cargoDoor1Anim != null) && cargo1Active)
				{
					cargo1Open = 1;
					cargoDoor1Anim.SetTrigger("Open");
				}
			}
			// Both cargo doors share cargoDoorStaff; when it is set, their close times are ignored
			// and both close when that staff member is no longer alive.
			if (cargoDoorStaff != null)
			{
				if ((!cargoDoorStaff.IsAlive()) && (cargo1Open == 1))
				{
					if ((cargoDoor1Anim != null) && cargo1Active)
					{
						cargo1Open = 2;
						cargoDoor1Anim.SetTrigger("Close");
					}
				}
			}
			else
			{
				if ((doorTimer <= cargo1CloseTime) && (cargo1Open == 1))
				{
					if ((cargoDoor1Anim != null) && cargo1Active)
					{
						cargo1Open = 2;
						cargoDoor1Anim.SetTrigger("Close");
					}
				}
			}

			if ((doorTimer <= cargo2OpenTime) && (cargo2Open == 0))
			{
				if ((cargoDoor2Anim != null) && cargo2Active)
				{
					cargo2Open = 1;
					cargoDoor2Anim.SetTrigger("Open");
				}
			}
			if (cargoDoorStaff != null)
			{
				if ((!cargoDoorStaff.IsAlive()) && (cargo2Open == 1))
				{
					if ((cargoDoor2Anim != null) && cargo2Active)
					{
						cargo2Open = 2;
						cargoDoor2Anim.SetTrigger("Close");
					}
				}
			}
			else
			{
				if ((doorTimer <= cargo2CloseTime) && (cargo2Open == 1))
				{
					if ((cargoDoor2Anim != null) && cargo2Active)
					{
						cargo2Open = 2;
						cargoDoor2Anim.SetTrigger("Close");
					}
				}
			}
		}

		if (!MainVars.GamePaused && (inflateIndex >= 0))
		{
			inflateTime -= Time.deltaTime;
			if (inflateTime <= 0f)
			{
				// The first slide inflates on the next unpaused frame because EmergencyDoors sets
				// inflateTime to 0; each later slide follows after a random 0.5 to 1.5 seconds.
				// With three slides the index runs 0, 1, 2 and then returns to -1.
				inflateTime = Random.Range(0.5f, 1.5f);
				slots[inflateIndex].gameObject.GetComponent<SliderType>().Inflate(inflateFloor, inflateRear);
				inflateIndex++;
				if (inflateIndex >= slots.Length)
				{
					inflateIndex = -1;
				}
			}
		}
	}

	/// <summary>
	/// Does not set doorActive, so the countdown logic in Update is unaffected; the door animators
	/// are triggered directly here.
	/// </summary>
	public void EmergencyDoors(float floorAlt, bool enableRear)
	{
		inflateFloor = floorAlt;
		inflateRear = enableRear;
		if (!objectsReady)
		{
			GetObjects();
		}
		if (mainDoorAnim != null)
		{
			mainDoorAnim.SetTrigger("Open");
		}
		if (serviceDoorAnim != null)
		{
			serviceDoorAnim.SetTrigger("Open");
		}
		// Leaves inflateIndex at -1 when no Sliders child or no SliderType components were found,
		// so Update never indexes an empty array.
		if (slots != null && slots.Length > 0)
		{
			inflateIndex = 0;
			inflateTime = 0f;
		}
	}

	public void SetMainDoor(bool sEnabled, float tIni, AircraftStaff staff)
	{
		mainActive = sEnabled;
		mainOpenTime = tIni;
		mainDoorStaff = staff;
	}

	public void SetServiceDoor(bool sEnabled, float tIni, AircraftStaff staff)
	{
		serviceActive = sEnabled;
		serviceOpenTime = tIni;
		serviceDoorStaff = staff;
	}

	public void SetCargo1Door(bool sEnabled, float tIni, float tEnd)
	{
		cargo1Active = sEnabled;
		cargo1OpenTime = tIni;
		cargo1CloseTime = tEnd;
	}

	public void SetCargo2Door(bool sEnabled, float tIni, float tEnd)
	{
		cargo2Active = sEnabled;
		cargo2OpenTime = tIni;
		cargo2CloseTime = tEnd;
	}

	/// <summary>
	/// These overloads write the one shared cargoDoorStaff, so whichever call runs last decides the
	/// staff for both cargo doors.
	/// </summary>
	public void SetCargo1Door(bool sEnabled, float tIni, AircraftStaff staff)
	{
		cargo1Active = sEnabled;
		cargo1OpenTime = tIni;
		cargoDoorStaff = staff;
	}

	public void SetCargo2Door(bool sEnabled, float tIni, AircraftStaff staff)
	{
		cargo2Active = sEnabled;
		cargo2OpenTime = tIni;
		cargoDoorStaff = staff;
	}

	/// <summary>
	/// Must be called before the Set*Door methods, because it clears their enable flags, states and
	/// staff references; doorActive stays false until ActiveDoors.
	/// </summary>
	public void SetDoors(float tIni)
	{
		doorActive = false;
		if (!objectsReady)
		{
			GetObjects();
		}
		doorTimer = tIni;
		mainActive = false;
		serviceActive = false;
		cargo1Active = false;
		cargo2Active = false;
		mainOpen = 0;
		serviceOpen = 0;
		cargo1Open = 0;
		cargo2Open = 0;
		mainDoorStaff = null;
		serviceDoorStaff = null;
		cargoDoorStaff = null;
	}

	public void ActiveDoors()
	{
		doorActive = true;
	}

	/// <summary>
	/// Sends Close only to doors in state 1, whatever their enable flags, then SetDoors(0f) resets
	/// every state and stops the countdown logic.
	/// </summary>
	public void DisableDoors()
	{
		if ((mainDoorAnim != null) && (mainOpen == 1))
		{
			mainDoorAnim.SetTrigger("Close");
		}
		if ((serviceDoorAnim != null) && (serviceOpen == 1))
		{
			serviceDoorAnim.SetTrigger("Close");
		}
		if ((cargoDoor1Anim != null) && (cargo1Open == 1))
		{
			cargoDoor1Anim.SetTrigger("Close");
		}
		if ((cargoDoor2Anim != null) && (cargo2Open == 1))
		{
			cargoDoor2Anim.SetTrigger("Close");
		}
		SetDoors(0f);
	}

	public void KillAll()
	{
		if (slots != null)
		{
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].gameObject.GetComponent<SliderType>().KillAll();
			}
		}
	}

	private void GetObjects()
	{
		// Set before the lookup so later calls to SetDoors or EmergencyDoors skip it; children
		// missing at that moment leave their fields null for good.
		objectsReady = true;
		GetDoors();
	}

	private void GetDoors()
	{
		Component doorObject = gameObject.transform.Find("MainDoor");
		Component serviceObject = gameObject.transform.Find("ServiceDoor");
		Component cargo1Object = gameObject.transform.Find("CargoDoor1");
		Component cargo2Object = gameObject.transform.Find("CargoDoor2");
		Component slotsObject = gameObject.transform.Find("Sliders");

		if (doorObject != null)
		{
			mainDoorAnim = doorObject.gameObject.GetComponent<Animator>();
		}
		if (serviceObject != null)
		{
			serviceDoorAnim = serviceObject.gameObject.GetComponent<Animator>();
		}
		if (cargo1Object != null)
		{
			cargoDoor1Anim = cargo1Object.gameObject.GetComponent<Animator>();
		}
		if (cargo2Object != null)
		{
			cargoDoor2Anim = cargo2Object.gameObject.GetComponent<Animator>();
		}
		if (slotsObject != null)
		{
			// Finds SliderType components on the Sliders object and all its descendants, in
			// hierarchy order, which sets the inflation order.
			slots = slotsObject.gameObject.GetComponentsInChildren<SliderType>();
		}
	}
}
