/*
 * Endpoints of a linear speed-to-value ramp used for volume or pitch.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Engine2DVars {
	public float minSpeed;
	public float minValue;
	public float maxSpeed;
	public float maxValue;
}
