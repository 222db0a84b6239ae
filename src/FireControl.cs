/*
 * Times how long a started fire goes unanswered and, once answered, spawns the configured
 * emergency vehicles and keeps their runway flag in step. StartFire arms the timer, and Update
 * adds to reactionTime on each unpaused frame until RegisterReaction sets fireCalled.
 * RegisterReaction spawns one object per carData entry, using the route index set earlier by
 * SetRunway and the colour from SetEnvironment. ClearRunway passes a later runway release on to
 * the spawned cars, and DestroyFire removes them and resets the state so a new fire can start.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireControl : MonoBehaviour {
    public float reactionTime;
    public bool started;
    public bool fireCalled;

    public EmergencyCar[] carData;

    private List<GameObject> fireObjects = new List<GameObject>();
    private bool runwayFree;
    private int trackIndex;

    private float smokeColor;

    void Update() {
        if (!MainVars.GamePaused) {
            if (started) {
                if (!fireCalled) reactionTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// A second call while a fire is running is ignored, so the timer and runway status from the
    /// first call stay until DestroyFire.
    /// </summary>
    public void StartFire(bool rwyStatus) {
        if (!started) {
            started = true;
            reactionTime = 0f;
            fireCalled = false;
            runwayFree = rwyStatus;
        }
    }

    public void RegisterReaction() {
        if (!fireCalled) {
            fireCalled = true;
            for (int i = 0; i < carData.Length; i++) {
                GameObject carObject = ResourceData.ObjectLoad("Aircraft/Staff/" + carData[i].carObject, transform);
                if (carObject != null) {
                    carObject.SetActive(true);
                    CarControl carControl = carObject.GetComponent<CarControl>();
                    if (carControl != null) {
                        carControl.waterColor = smokeColor;
                        // SetRunway must already have set trackIndex. It indexes each car's
                        // startWaypoint array, so every entry needs at least trackIndex + 1
                        // waypoints.
                        carControl.CarStart(carData[i].startWaypoint[trackIndex]);
                        carControl.rwyCleared = runwayFree;
                        fireObjects.Add(carObject);
                    }
                }
            }
        }
    }

    public void ClearRunway() {
        if (runwayFree == false) {
            runwayFree = true;
            if (fireCalled) {
                for (int i = 0; i < fireObjects.Count; i++) {
                    CarControl carControl = fireObjects[i].GetComponent<CarControl>();
                    if (carControl != null) carControl.rwyCleared = runwayFree;
                }
            }
        }
    }

    public void DestroyFire() {
        started = false;
        reactionTime = 0f;
        fireCalled = false;
        runwayFree = false;
        for(int i = 0; i < fireObjects.Count; i++) {
            if (fireObjects[i] != null) Destroy(fireObjects[i]);
            fireObjects[i] = null;
        }
        fireObjects.Clear();
    }

    public void SetRunway(int tTrack, int tRunway) {
        // There are two runway slots per track: track 1 with runway 0 gives index 2, and track 1
        // with runway 1 gives 3.
        trackIndex = tRunway + (tTrack * 2);
    }
    public void SetEnvironment(float tColor) {
        smokeColor = tColor;
    }

}
