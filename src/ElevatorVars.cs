/*
 * Raises and lowers an elevator platform, and optionally a bar scaled with it, between 0 and a
 * height taken from a door transform. Update moves altPos at a constant speed, only while the game
 * is started and not paused. elevatorPos is 1 while moving, 2 at the top and 0 at the bottom.
 */
using UnityEngine;

public class ElevatorVars : MonoBehaviour {
	public int elevatorPos;
	public Vector3 platformMove = new Vector3(0.0f, 1.0f, 0.0f);
	public Vector3 barScale = new Vector3(1.0f, 3.06f, 0.7f);
	public float platformDrift = 0.0915f;
	public float courseTime = 5.0f;
	
	public Transform barTransform;
	public Transform barPlatform;
	
	float maxTarget;
	float altTarget;
	float altPos;
	float altSpeed;

	void Update () {
		if(MainVars.started && !MainVars.GamePaused) {
			if(altPos < altTarget) {
				altPos += Time.deltaTime * altSpeed;
				if(altPos >= altTarget) {
					altPos = altTarget;
					elevatorPos = 2;
				}
				if(barTransform != null) {
					barTransform.localScale = new Vector3(barScale.x, altPos * barScale.y, barScale.z);
				}
				barPlatform.localPosition = new Vector3(altPos * platformMove.x, 
					altPos * platformMove.y, altPos * platformMove.z);
			}
			if(altPos > altTarget) {
				altPos -= Time.deltaTime * altSpeed;
				
				if(altPos <= altTarget) {
					altPos = altTarget;
					elevatorPos = 0;
				}
				
				if(barTransform != null) {
					barTransform.localScale = new Vector3(barScale.x, altPos * barScale.y, barScale.z);
				}
				barPlatform.localPosition = new Vector3(altPos * platformMove.x, 
					altPos * platformMove.y, altPos * platformMove.z);
			}
		}
	}
	
	public void SetUp(Transform doorPos) {
		SetDoorPosition(doorPos);
		elevatorPos = 1;
		altTarget = maxTarget;
	}
	
	public void SetDown() {
		elevatorPos = 1;
		altTarget = 0.0f;
	}
	
	void SetDoorPosition(Transform doorPos) {
		// Height from the platform's current position up to the door, less platformDrift and never
		// negative; altSpeed makes a full climb take courseTime seconds, so 10 units over 5
		// seconds is 2 per second.
		maxTarget = doorPos.position.y - barPlatform.position.y - platformDrift;
		if(maxTarget < 0.0f) {
			maxTarget = 0.0f;
		}
		altSpeed = maxTarget / courseTime;
	}
}
