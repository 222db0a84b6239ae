/*
 * Serializable record of a car object string and its starting CarWaypoint entries.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EmergencyCar {
	public string carObject = string.Empty;
	public CarWaypoint[] startWaypoint;
}
