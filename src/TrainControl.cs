/*
 * Runs a pair of trains on the first two waypoints: when no train exists and the timer runs out,
 * two copies of the same train prefab are placed 0.5 along z from waypoints 0 and 1 (plus and
 * minus) and started from those waypoints. Each train is removed once its CarControl sets killMe,
 * with trainList and trainControl kept parallel by index. A new pair can start only after both
 * trains of the old pair are gone, because TrainStart requires an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainControl : MonoBehaviour
{
    private readonly List<CarControl> trainControl = new List<CarControl>();
    private readonly List<GameObject> trainList = new List<GameObject>();
    public CarWaypoint[] trackPoints;
    public bool killAll;
    private float trainTimer;
    private readonly float trainTime = 40;

    // Use this for initialization
    private void Start()
    {
        gameObject.SetActive(MainVars.densityRoad);
    }

    // Update is called once per frame
    private void Update()
    {
        if (MainVars.densityRoad & MainVars.started & (trackPoints != null) & (!killAll))
        {
            //Limpa carros
            for (var n = trainControl.Count - 1; n >= 0; n--)
            {
                if (trainControl[n].killMe)
                {
                    trainControl[n] = null;
                    Destroy(trainList[n]);
                    trainControl.RemoveAt(n);
                    trainList.RemoveAt(n);
                }
            }
            //inicia timer
            if (trainTimer > 0)
                trainTimer -= Time.deltaTime;
            if ((trainTimer <= 0) & (!MainVars.GamePaused))
            {
                // The timer restarts even when TrainStart adds nothing, so a pair still running
                // pushes the next attempt back by another 40 to 69 seconds.
                trainTimer = trainTime + Random.Range(0, 30);
                TrainStart();
            }
        }
        else
        {
            // While killAll is set, every remaining train is destroyed each frame and none are
            // spawned.
            if (killAll)
            {
                for (var n = trainControl.Count - 1; n >= 0; n--)
                {
                    trainControl[n] = null;
                    Destroy(trainList[n]);
                    trainControl.RemoveAt(n);
                    trainList.RemoveAt(n);
                }
            } //if killAll
        } //if not KillAll
    } //Update


    public void TrainStart()
    {
        if ((trackPoints.Length > 1) & (trainList.Count == 0))
        {
            trainList.Add(ResourceData.ObjectLoad("Aircraft/Staff/Train"));
            trainControl.Add(trainList[0].GetComponent<CarControl>());
            trainList.Add(ResourceData.ObjectLoad("Aircraft/Staff/Train"));
            trainControl.Add(trainList[1].GetComponent<CarControl>());
            trainList[0].transform.position = new Vector3(trackPoints[0].transform.position.x,
                trackPoints[0].transform.position.y, trackPoints[0].transform.position.z + 0.5f);
            trainList[1].transform.position = new Vector3(trackPoints[1].transform.position.x,
                trackPoints[1].transform.position.y, trackPoints[1].transform.position.z - 0.5f);
            trainList[0].SetActive(true);
            trainList[1].SetActive(true);
            trainControl[0].CarStart(trackPoints[0]);
            trainControl[1].CarStart(trackPoints[1]);
        } //if carList
    } //if
} //class
