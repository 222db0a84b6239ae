using UnityEngine;
using System;

/// <summary>
/// One row of the day's timetable: a flight that arrives, parks at a gate and leaves again under
/// its departure number. Times are clock units of 900 per hour, as AirportControl.flightTime.
/// Status: 0 scheduled, 1 on approach, 2 landed, 3 at the gate, 4 pushed back, 97 rejected
/// takeoff (goes back to a gate), 98 parked at a closed gate, 99 done.
/// </summary>
[Serializable]
public class TimetableField {
	public int ListItem;
	public float StartTime;
	public float ArriveTime;
	public float DepartureTime;
	public float GateTime;
	public string ArriveID = string.Empty;
	public string OriginID = string.Empty;
	public string DepartureID = string.Empty;
	public string DestinationID = string.Empty;
	public int GateNum = -1;
	public string GateName = string.Empty;
	public int Status;
	public bool IsDelayed;

	// Late by more than this (15 minutes) counts as delayed, as airlines count it.
	private const float delayMargin = 225f;

	// Nominal time at the gate, from block-in to pushback.
	private float turnTime;
	// From appearing on approach to block-in at the gate.
	private float arrivalTime;
	private float scheduledArrive;
	private float scheduledDeparture;
	// Last clock seen by CheckTimes.
	private float lastTime;

	/// <summary>
	/// parked: the aircraft already stands at a gate when the day starts; SetGate or
	/// SetGateClosed then books its departure. Otherwise it appears on approach at startTime and is
	/// expected at the gate arrTime later.
	/// </summary>
	public TimetableField(int listItem, float currentTime, float startTime, string departureID, string destinationID, string arriveID, string originID, bool parked, float arrTime) {
		ListItem = listItem;
		DepartureID = departureID;
		DestinationID = destinationID;
		ArriveID = arriveID;
		OriginID = originID;
		arrivalTime = arrTime;
		lastTime = currentTime;

		turnTime = Mathf.Round(UnityEngine.Random.Range(300f, 390f));
		GateTime = turnTime;

		if(parked) {
			Status = 3;
			ArriveTime = currentTime;
			StartTime = ArriveTime - arrivalTime;
			DepartureTime = startTime;
		} else {
			Status = 0;
			StartTime = startTime;
			ArriveTime = StartTime + arrivalTime;
			DepartureTime = ArriveTime + GateTime;
		}
		scheduledArrive = ArriveTime;
		scheduledDeparture = DepartureTime;
	}

	/// <summary>
	/// Updates IsDelayed for the clock tTime and returns true when it changed. An arrival is late
	/// when it is not at the gate by ArriveTime, or expected there later than scheduled; an
	/// aircraft at the gate likewise with DepartureTime. After pushback the flag stays as it was.
	/// </summary>
	public bool CheckTimes(float tTime) {
		bool delayed = IsDelayed;
		lastTime = tTime;
		switch(Status) {
			case 0:
			case 1:
			case 2:
				delayed = tTime > ArriveTime + delayMargin || ArriveTime > scheduledArrive + delayMargin;
				break;
			case 3:
				delayed = tTime > DepartureTime + delayMargin || DepartureTime > scheduledDeparture + delayMargin;
				break;
			case 97:
				delayed = true;
				break;
		}
		if(delayed != IsDelayed) {
			IsDelayed = delayed;
			return true;
		}
		return false;
	}

	/// <summary>
	/// parked: the day starts with the aircraft at the gate and tTime is its departure slot.
	/// Otherwise the aircraft blocks in at tTime: it leaves on schedule, or a full GateTime later
	/// when it came late, and GateTime becomes the time left until then.
	/// </summary>
	public void SetGate(float tTime, int gateNum, string gateName, bool parked) {
		GateNum = gateNum;
		GateName = gateName;
		if(parked) {
			DepartureTime = tTime;
			ArriveTime = DepartureTime - GateTime;
			StartTime = ArriveTime - arrivalTime;
			scheduledArrive = ArriveTime;
			scheduledDeparture = DepartureTime;
		} else {
			ArriveTime = tTime;
			DepartureTime = Mathf.Max(DepartureTime, tTime + GateTime);
			GateTime = DepartureTime - tTime;
		}
		Status = 3;
	}

	/// <summary>
	/// The day starts with the aircraft at a gate the player does not own; it waits there until
	/// the gate is bought (OpenGate).
	/// </summary>
	public void SetGateClosed(float tTime, int gateNum, string gateName) {
		GateNum = gateNum;
		GateName = gateName;
		DepartureTime = tTime;
		ArriveTime = DepartureTime - GateTime;
		StartTime = ArriveTime - arrivalTime;
		scheduledArrive = ArriveTime;
		scheduledDeparture = DepartureTime;
		Status = 98;
	}

	/// <summary>
	/// The gate was bought: the aircraft gets a full GateTime again and is served for half of it,
	/// so that is its new departure.
	/// </summary>
	public void OpenGate(float tTime) {
		GateTime = turnTime;
		DepartureTime = tTime + (GateTime * 0.5f);
		scheduledDeparture = DepartureTime;
		Status = 3;
	}

	/// <summary>
	/// Pushback cleared: the departure time becomes the actual one. GateTime goes back to the
	/// nominal turn, used again if the takeoff is rejected and the aircraft returns to a gate.
	/// </summary>
	public void SetPushback() {
		if(lastTime > DepartureTime - GateTime) {
			DepartureTime = lastTime;
		}
		GateTime = turnTime;
		Status = 4;
	}

	/// <summary>
	/// The aircraft went around and leaves; the flight comes back on approach half an arrival
	/// time later (AirportControl sets Status back to 0 when the aircraft is gone).
	/// </summary>
	public void SetGoaround(float tTime) {
		StartTime = tTime + (arrivalTime * 0.5f);
		ArriveTime = StartTime + arrivalTime;
		DepartureTime = Mathf.Max(DepartureTime, ArriveTime + GateTime);
	}
}
