using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A stream of walking passengers along a route of CarWaypoints (startPoint, then each Next[0]).
/// While running, one passenger is loaded from characterPaths every paxInterval seconds (give or
/// take a quarter) at the first point and walks to the last, where it is removed. Direction 0
/// walks the route forward, 1 backward (e.g. deplaning and boarding at a gate).
/// </summary>
public class PaxControl : MonoBehaviour {

	private class PaxWalker {
		public GameObject paxObject;
		public List<Vector3> route;
		public int nextPoint;
		public Vector3 offset;
	}

	public CarWaypoint startPoint;
	public string[] characterPaths = { "Characters/EvacuateMale", "Characters/EvacuateFemale" };
	public float paxInterval = 2f;
	// Same pace as the gate marshaller (GateControl).
	public float paxSpeed = 0.132f;
	// Sideways spread, so passengers do not walk in single file.
	public float paxSpread = 0.1f;
	public int maxPax = 40;
	// Direction used by PaxStart() without one.
	public int paxDirection;
	// Starts by itself (the airport's terminal walkers, which nobody starts).
	public bool autoStart;

	private List<Vector3> currentRoute = new List<Vector3>();
	private List<PaxWalker> walkers = new List<PaxWalker>();
	private bool isRunning;
	private float spawnTime;

	void Start() {
		if(autoStart) {
			PaxStart();
		}
	}

	void Update() {
		if(MainVars.GamePaused) {
			return;
		}
		float dTime = Time.deltaTime;

		if(isRunning) {
			spawnTime -= dTime;
			if(spawnTime <= 0f) {
				spawnTime = paxInterval * UnityEngine.Random.Range(0.75f, 1.25f);
				NewPax();
			}
		}

		for(int i = walkers.Count - 1; i >= 0; i--) {
			if(!MoveWalker(walkers[i], paxSpeed * dTime)) {
				if(walkers[i].paxObject != null) {
					Destroy(walkers[i].paxObject);
				}
				walkers.RemoveAt(i);
			}
		}
	}

	public void PaxStart() {
		PaxStart(paxDirection);
	}

	/// <summary>
	/// Starts the stream in direction 0 (forward) or 1 (backward); the first passenger comes at
	/// once. The route is read now, as it may ride on a vehicle or an aircraft.
	/// </summary>
	public void PaxStart(int direction) {
		currentRoute = GetRoute(direction);
		spawnTime = 0f;
		isRunning = true;
	}

	/// <summary>
	/// No more passengers; those walking go on to the end of the route.
	/// </summary>
	public void PaxStop() {
		isRunning = false;
	}

	/// <summary>
	/// Stops the stream and removes every passenger at once.
	/// </summary>
	public void PaxKill() {
		isRunning = false;
		for(int i = 0; i < walkers.Count; i++) {
			if(walkers[i].paxObject != null) {
				Destroy(walkers[i].paxObject);
			}
		}
		walkers.Clear();
	}

	private void NewPax() {
		List<Vector3> route = currentRoute;
		if(route.Count < 2 || walkers.Count >= maxPax || characterPaths == null || characterPaths.Length == 0) {
			return;
		}
		GameObject pax = ResourceData.ObjectLoad(characterPaths[UnityEngine.Random.Range(0, characterPaths.Length)], transform);
		if(pax == null) {
			return;
		}
		PaxWalker walker = new PaxWalker();
		walker.paxObject = pax;
		walker.route = route;
		walker.nextPoint = 1;
		// The spread is taken across the first leg and kept for the whole walk.
		Vector3 side = Vector3.Cross(Vector3.up, (route[1] - route[0]).normalized);
		walker.offset = side * UnityEngine.Random.Range(-paxSpread, paxSpread);
		pax.transform.position = route[0] + walker.offset;
		pax.transform.rotation = Quaternion.LookRotation(route[1] - route[0]);
		pax.SetActive(true);
		walkers.Add(walker);
	}

	/// <summary>
	/// Walks dist toward the next point, taking the following ones when reached; false once the
	/// last point is reached.
	/// </summary>
	private bool MoveWalker(PaxWalker walker, float dist) {
		if(walker.paxObject == null) {
			return false;
		}
		Transform pax = walker.paxObject.transform;
		while(dist > 0f && walker.nextPoint < walker.route.Count) {
			Vector3 target = walker.route[walker.nextPoint] + walker.offset;
			float left = Vector3.Distance(pax.position, target);
			if(left > dist) {
				pax.rotation = Quaternion.LookRotation(target - pax.position);
				pax.position = Vector3.MoveTowards(pax.position, target, dist);
				dist = 0f;
			} else {
				pax.position = target;
				dist -= left;
				walker.nextPoint++;
			}
		}
		return walker.nextPoint < walker.route.Count;
	}

	private List<Vector3> GetRoute(int direction) {
		List<Vector3> route = new List<Vector3>();
		// Each point is taken once, so a looped route ends where it closes.
		List<CarWaypoint> visited = new List<CarWaypoint>();
		CarWaypoint point = startPoint;
		while(point != null && !visited.Contains(point)) {
			visited.Add(point);
			route.Add(point.transform.position);
			if(point.Next != null && point.Next.Length > 0) {
				point = point.Next[0];
			} else {
				point = null;
			}
		}
		if(direction == 1) {
			route.Reverse();
		}
		return route;
	}
}
