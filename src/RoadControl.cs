/*
 * Spawns road cars from the prefab names in carObjects onto trackPoints waypoints and destroys
 * each one once its CarControl sets killMe. carList and carControl are parallel by index, so every
 * add and remove changes both. With internalTraffic on, usedTrack allows at most one car on each
 * of the first two waypoints; otherwise cars come in a stream capped by maxCars. Setting killAll
 * stops spawning and destroys every car.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadControl : MonoBehaviour
{
    protected List<CarControl> carControl = new List<CarControl>();
    protected List<GameObject> carList = new List<GameObject>();
    public CarWaypoint[] trackPoints;
    public string[] carObjects;
    public bool internalTraffic = false;
    public bool killAll = false;
    private float carTimer = 0;
    private float carTime = 20;
    private int maxCars = 20;
    protected bool[] usedTrack = new bool[] { false, false };

    // Use this for initialization
    void Start()
    {
	    if (MainVars.densityRoad)
        {
            // With road density on, the cap is 200 cars per waypoint and the base gap is 0.75 s;
            // otherwise the object is switched off and Update never runs.
            maxCars = 200 * trackPoints.Length;
            carTime = 0.75f;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if ((MainVars.densityRoad) & (MainVars.started) & (carObjects != null) & (trackPoints != null) & (!killAll))
        {
            //Limpa carros
            for (int n = carControl.Count - 1; n >= 0; n--)
            {
                // Walking backwards keeps unvisited indices valid while removing, and freeing the
                // usedTrack slot lets internal traffic reuse that waypoint.
                if (carControl[n].killMe)
                {
                    usedTrack[carControl[n].varIndex] = false;
                    carControl[n] = null;
                    Destroy(carList[n]);
                    carControl.RemoveAt(n);
                    carList.RemoveAt(n);
                }
            }
            //inicia timer
            if (carTimer > 0)
                carTimer -= Time.deltaTime;
            if (!internalTraffic)
            {
                if ((carTimer <= 0) && (carControl.Count < maxCars) && (!MainVars.GamePaused))
                {
                    // Integer Random.Range excludes its top, so the next car comes 0.75 to 9.75 s
                    // later.
                    carTimer = carTime + UnityEngine.Random.Range(0, 10);
                    CarStart(-1);
                }//if carTimer
            }
            else
            {
                if ((carTimer <= 0) && (!MainVars.GamePaused))
                {
                    carTimer = UnityEngine.Random.Range(30, 60);
                    // Track 0 needs to be free and a roll of 51 to 99; otherwise track 1 is used
                    // if free, else nothing spawns this round.
                    if ((!usedTrack[0]) && (UnityEngine.Random.Range(0, 100) > 50))
                    {
                        CarStart(0);
                    }
                    else
                    {
                        if (!usedTrack[1])
                        {
                            CarStart(1);
                        }
                    }
                }//if carTimer
            }
        }
        else
        {
            if (killAll)
            {
                for (int n = carControl.Count - 1; n >= 0; n--)
                {
                    carControl[n] = null;
                    Destroy(carList[n]);
                    carControl.RemoveAt(n);
                    carList.RemoveAt(n);
                }
            }//if killAll
        }//if not KillAll
    }//Update


    public void CarStart(int startPoint)
    {
        if (trackPoints.Length > 0)
        {
            int i = carList.Count;
            int c = UnityEngine.Random.Range(0, carObjects.Length);
            int p = UnityEngine.Random.Range(0, trackPoints.Length);
            carList.Add(ResourceData.ObjectLoad(carObjects[c]));
            carControl.Add(carList[i].GetComponent<CarControl>());
            carList[i].SetActive(true);
            if (startPoint >= 0)
            {
                // Recording varIndex lets the cleanup in Update free this track when the car is
                // killed.
                usedTrack[startPoint] = true;
                carControl[i].varIndex = startPoint;
                carControl[i].CarStart(trackPoints[startPoint]);
            }
            else if (trackPoints.Length == 1)
            {
                carControl[i].CarStart(trackPoints[0]);
            }
            else
            {
                carControl[i].CarStart(trackPoints[p]);
            }
        }
    }
}
