/*
 * Spawns and owns one vehicle for a gate number, loaded from a resource path and driven by its
 * CarControl component, and can chain baggage wagons behind it. WagonStart or CarStart create the
 * vehicle and hand it its route; the Wagon and pivot calls then forward to that control while it
 * exists. Update polls the control every frame. When it raises killMe, the wagons, vehicle and
 * cargo are destroyed and the references cleared; otherwise alive mirrors the control's IsAlive.
 * ForceKill does the same teardown on demand and also removes passengers.
 */
using UnityEngine;

public class AircraftStaff : MonoBehaviour
{
	// PUBLIC
	public string mainPath;
	/// <summary>
	/// Used only when mainPath is empty; one entry is picked at random for each spawn.
	/// </summary>
	public string[] randomPath;
	public string baggagePath;
	/// <summary>
	/// Element 0 is the spawn point passed to every CarStart, and is also used as the entry point
	/// when gIn is null.
	/// </summary>
	public CarWaypoint[] startWaypoint;
	public PaxControl paxControl;
	public CargoControl cargoControl;

	// PRIVATE
	private GameObject visibleObject;
	private CarControl controlObject;
	/// <summary>
	/// Parallel arrays with one slot per wagon, filled by WagonStart and emptied slot by slot by
	/// BaggageKill.
	/// </summary>
	private GameObject[] baggageObj;
	private CarControl[] baggage;
	/// <summary>
	/// Overwritten every frame by Update from the control's IsAlive while a vehicle exists, so
	/// values set by the methods below last only until then.
	/// </summary>
	private bool alive;
	private bool gateNeeded;

	// **************************************************************
	// 
	// ************************************************************** 
	private void Update()
	{
		if (this.controlObject != null && this.visibleObject != null)
		{
			// no more needed
			if (this.controlObject.killMe == true)
			{
				// Teardown runs wagons first, then the vehicle, then cargo; clearing both
				// references keeps later frames out of this block.
				this.alive = false;

				// kill baggage
				this.BaggageKill();

				// kill self
				Destroy(this.visibleObject);
				this.controlObject = null;
				this.visibleObject = null;

				// kill gate
				if (this.cargoControl != null)
				{
					this.cargoControl.KillAll();
				}
			}
			// alive check
			else
			{
				this.alive = this.controlObject.IsAlive();
			}
		}
	}

	// **************************************************************
	//
	// ************************************************************** 
	public void WagonStart(int gNum, CarWaypoint gIn, CarWaypoint gOut, int minWagon, int maxWagon, float startTime, float waitingTime)
	{
		this.WagonStart(gNum, gIn, gOut, minWagon, maxWagon, null, startTime, waitingTime);
	}

	/// <summary>
	/// Loads a new vehicle on every call and adds Random.Range(minWagon, maxWagon) wagons, with the
	/// upper bound excluded; for example, 1 and 4 give 1 to 3 wagons.
	/// </summary>
	public void WagonStart(int gNum, CarWaypoint gIn, CarWaypoint gOut, int minWagon, int maxWagon, AircraftStaff staffObj, float startTime, float waitingTime)
	{
		// setup
		int wagonToEnable = Random.Range(minWagon, maxWagon);
		this.alive = true;

		// ------------------------------------------------
		// enable vehicle
		if (this.mainPath == string.Empty && this.randomPath.Length > 0)
		{
			// Each entry of randomPath has an equal chance.
			int selectedCar = Random.Range(0, this.randomPath.Length);
			if (selectedCar >= this.randomPath.Length)
			{
				selectedCar = this.randomPath.Length - 1;
			}

			this.visibleObject = ResourceData.ObjectLoad(this.randomPath[selectedCar]);
		}
		else
		{
			this.visibleObject = ResourceData.ObjectLoad(this.mainPath);
		}
		this.controlObject = this.visibleObject.GetComponent<CarControl>();

		// set start
		if (staffObj != null)
		{
			// A null gIn makes the start waypoint the entry point as well; a staff object selects
			// the overload that takes it with waitingTime instead of startTime.
			if (gIn == null)
			{
				this.controlObject.CarStart(gNum, this.startWaypoint[0], this.startWaypoint[0], gOut, staffObj, waitingTime, 0);
			}
			else
			{
				this.controlObject.CarStart(gNum, this.startWaypoint[0], gIn, gOut, staffObj, waitingTime, 0);
			}
		}
		else
		{
			if (gIn == null)
			{
				this.controlObject.CarStart(gNum, this.startWaypoint[0], this.startWaypoint[0], gOut, startTime, waitingTime, 0);
			}
			else
			{
				this.controlObject.CarStart(gNum, this.startWaypoint[0], gIn, gOut, startTime, waitingTime, 0);
			}
		}

		this.visibleObject.SetActive(true);

		// ------------------------------------------------
		// points
		this.baggageObj = new GameObject[wagonToEnable];
		this.baggage = new CarControl[wagonToEnable];
		// Wagons start with the vehicle's yaw, so the chain begins aligned with it.
		float startAngle = this.visibleObject.transform.eulerAngles.y;

		// create controls
		for (int i = 0; i < wagonToEnable; i++)
		{
			// set first
			this.baggageObj[i] = ResourceData.ObjectLoad(this.baggagePath);
			this.baggageObj[i].SetActive(true);

			// set pointer
			GameObject pointObj = null;
			// Wagon 0 hangs from the vehicle's TractorJoint1 child and each later wagon from the
			// TractorJoint2 child of the one before, forming a chain. Both prefabs need these
			// children, since Find returns null and reading .gameObject then throws.
			if (i == 0)
			{
				pointObj = this.visibleObject.transform.Find("TractorJoint1").gameObject;
			}
			else
			{
				pointObj = baggageObj[i - 1].transform.Find("TractorJoint2").gameObject;
			}

			// start wagon
			this.baggage[i] = this.baggageObj[i].GetComponent<CarControl>();
			this.baggage[i].WagonStart(startAngle, pointObj, 0);

			// add to tractor
			this.controlObject.WagonAdd(this.baggage[i]);
		}

		// ------------------------------------------------
		// final setup
		if (this.startWaypoint[0] == null)
		{
			Debug.Log("GATE " + gNum.ToString("0") + " ERROR: No start point");
		}
	}

	public void WagonRefresh(float cTime, float tSpeed)
	{
		if (this.controlObject != null)
		{
			this.controlObject.WagonRecalc(cTime, tSpeed);
		}
	}

	public void SetWagonPivot(int pivotIndex)
	{
		if (this.controlObject != null)
		{
			this.controlObject.SetWagonPivot(pivotIndex);
		}
	}

	/// <summary>
	/// This and WagonDisable mark the staff alive even with no vehicle; if one exists, Update
	/// replaces the value on its next frame.
	/// </summary>
	public void WagonEnable(GameObject msPivot, int pivotIndex)
	{
		this.alive = true;

		if (this.controlObject != null)
		{
			this.controlObject.WagonEnable(msPivot, pivotIndex);
		}
	}

	public void WagonDisable()
	{
		this.alive = true;

		if (this.controlObject != null)
		{
			this.controlObject.WagonDisable();
		}
	}

	public void CarStart(int gNum, CarWaypoint gIn, CarWaypoint gOut, float startTime, float waitingTime, int rwy)
	{
		this.CarStart(0, gNum, gIn, gOut, null, startTime, waitingTime, rwy);
	}

	public void CarStart(int gNum, CarWaypoint gIn, CarWaypoint gOut, AircraftStaff staffObj, float waitingTime, int rwy)
	{
		this.CarStart(0, gNum, gIn, gOut, staffObj, 0f, waitingTime, rwy);
	}

	/// <summary>
	/// A startTime with waitingTime 0 makes the full overload take the startTime-based start when a
	/// staff object is given.
	/// </summary>
	public void CarStart(int gNum, CarWaypoint gIn, CarWaypoint gOut, float startTime, AircraftStaff staffObj, int rwy)
	{
		this.CarStart(0, gNum, gIn, gOut, staffObj, startTime, 0f, rwy);
	}

	/// <summary>
	/// Does nothing unless mainPath is non-empty or randomPath has entries, and only acts while no
	/// vehicle exists, so calls made while one is alive are ignored. With a staff object,
	/// waitingTime 0 or less selects the startTime start, otherwise the waitingTime one. Passenger
	/// data and cargo are attached before the vehicle is activated.
	/// </summary>
	public void CarStart(int startMode, int gNum, CarWaypoint gIn, CarWaypoint gOut, AircraftStaff staffObj, float startTime, float waitingTime, int rwy)
	{
		// load
		if (this.mainPath != string.Empty || this.randomPath.Length > 0)
		{
			// prep
			if (this.visibleObject == null)
			{
				// setup
				this.alive = true;

				// enable vehicle
				if (this.mainPath == string.Empty && this.randomPath.Length > 0)
				{
					int selectedCar = Random.Range(0, this.randomPath.Length);
					if (selectedCar >= this.randomPath.Length)
					{
						selectedCar = this.randomPath.Length - 1;
					}

					this.visibleObject = ResourceData.ObjectLoad(this.randomPath[selectedCar]);
				}
				else
				{
					this.visibleObject = ResourceData.ObjectLoad(this.mainPath);
				}
				this.controlObject = this.visibleObject.GetComponent<CarControl>();

				// set start
				if (staffObj != null)
				{
					if (gIn == null)
					{
						if (waitingTime <= 0f)
						{
							this.controlObject.CarStart(gNum, this.startWaypoint[0], this.startWaypoint[0], gOut, startTime, staffObj, rwy);
						}
						else
						{
							this.controlObject.CarStart(gNum, this.startWaypoint[0], this.startWaypoint[0], gOut, staffObj, waitingTime, rwy);
						}
					}
					else
					{
						if (waitingTime <= 0f)
						{
							this.controlObject.CarStart(gNum, this.startWaypoint[0], gIn, gOut, startTime, staffObj, rwy);
						}
						else
						{
							this.controlObject.CarStart(gNum, this.startWaypoint[0], gIn, gOut, staffObj, waitingTime, rwy);
						}
					}
				}
				else
				{
					if (gIn == null)
					{
						this.controlObject.CarStart(gNum, this.startWaypoint[0], this.startWaypoint[0], gOut, startTime, waitingTime, rwy);
					}
					else
					{
						this.controlObject.CarStart(gNum, this.startWaypoint[0], gIn, gOut, startTime, waitingTime, rwy);
					}
				}

				// set data
				this.controlObject.SetPaxData(this.paxControl);

				// cargo enable
				if (this.cargoControl != null)
				{
					// startMode reaches only the cargo control; the vehicle itself never receives
					// it.
					this.cargoControl.StartCargo(startMode, gNum, gIn, gOut, waitingTime, this.visibleObject);
				}

				// enable - visible for ALL!
				this.visibleObject.SetActive(true);

				// verifity start
				if (this.startWaypoint[0] == null)
				{
					Debug.Log("GATE " + gNum.ToString("0") + " ERROR: No start point");
				}
			}
		}
	}

	/// <summary>
	/// Same teardown as Update's killMe path plus PaxKill; does nothing once the vehicle is gone.
	/// </summary>
	public void ForceKill()
	{
		if (this.controlObject != null && this.visibleObject != null)
		{
			// disable full
			this.alive = false;
			if (this.paxControl != null)
			{
				this.paxControl.PaxKill();
			}

			// kill baggage
			this.BaggageKill();

			// kill self
			Destroy(this.visibleObject);
			this.controlObject = null;
			this.visibleObject = null;

			// kill gate
			if (this.cargoControl != null)
			{
				this.cargoControl.KillAll();
			}
		}
	}

	/// <summary>
	/// Destroys each remaining wagon and clears its slots. The arrays keep their length, so a
	/// second call finds only nulls and does nothing more.
	/// </summary>
	public void BaggageKill()
	{
		if (this.baggageObj != null)
		{
			for (int i = 0; i < this.baggageObj.Length; i++)
			{
				if (this.baggageObj[i] != null)
				{
					Destroy(this.baggageObj[i]);
					this.baggageObj[i] = null;
					this.baggage[i] = null;
				}
			}
		}
	}

	public bool IsAlive()
	{
		return this.alive;
	}

	/// <summary>
	/// Reports the control's isPulled flag, or false when there is no vehicle.
	/// </summary>
	public bool IsConnected()
	{
		bool connected = false;
		if (this.controlObject != null)
		{
			connected = this.controlObject.isPulled;
		}

		return connected;
	}
	// **************************************************************
	//
	// **************************************************************
}
