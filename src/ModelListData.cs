/*
 * Collects the AircraftLiveries components found anywhere under this object into the liveries
 * list. In test builds it also gives any livery product ID ending in "_?" a numbered ID. The
 * numbering uses a list of prefix counters that the caller passes in and shares across calls, so
 * IDs with the same prefix count upward across every model that uses that list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ModelListData : MonoBehaviour {

    public string aircraftModel;
    public string singleModel;
    public string comments;
    public int landingType;
    public float incomeLand; //USED ON EASY MODE TO CALC INCOME
    public string meshPath = string.Empty;
    public List<AircraftLiveries> liveries = new List<AircraftLiveries>();
    public string lightMapPath = string.Empty;
    public string landingMapPath = string.Empty;
    public string lightMapPath2 = string.Empty;
    public string landingMapPath2 = string.Empty;
    public float camDistance = 7f;
    public float camHeight = 3.5f;

    public void StartUp(List<SceneData.AcfIDList> checkAcfList) {
        AircraftLiveries newAcf=null;
        // Cleared first so that repeated StartUp calls rebuild the list instead of appending
        // duplicates.
        liveries.Clear();
        // RETRIEVE THE AIRCRAFT MODEL
        Component[] childTransforms = GetComponentsInChildren<Transform>();
        // GetComponentsInChildren returns all descendants, not just direct children, and includes
        // this object itself, which is skipped.
        for (int i = 0; i < childTransforms.Length; i++) {
            if (childTransforms[i] != transform) {

                newAcf = childTransforms[i].gameObject.GetComponent<AircraftLiveries>();

                if (TestVersion.isActive && newAcf != null) {
                    if (newAcf.productID.Length > 2) {
                        if (newAcf.productID.Substring(newAcf.productID.Length - 2, 2) == "_?") {
                            // Strips the two-character "_?" suffix and replaces the whole ID; for
                            // example "ABC_?" becomes "ABC_1" the first time prefix "ABC" is seen.
                            newAcf.productID = GetNewID(checkAcfList, newAcf.productID.Substring(0, newAcf.productID.Length - 2));
                        }
                    }
                }

                if (newAcf != null) {
                    liveries.Add(newAcf);
                    Destinations.GetAirport(0, newAcf.ICAO);
                }
            }
        }
    }

    /// <summary>
    /// Returns prefix + "_" + counter. An unseen prefix yields "_1" and gets a new counter entry
    /// that starts at 2. A known prefix yields its stored counter, which is then incremented, so
    /// prefix "X" gives X_1, X_2, X_3 on successive calls. The passed list is modified.
    /// </summary>
    string GetNewID(List<SceneData.AcfIDList> checkAcfList, string IDPrefix) {
        string newID = string.Empty;
        int newIDInt = 1;
        int FoundPos = -1;
        for(int i=0; i< checkAcfList.Count; i++) {
            if (checkAcfList[i].acfIDPrefix == IDPrefix) { //FOUND PREFIX, BUILD ID AND QUIT
                newIDInt = checkAcfList[i].acfIDNext;
                checkAcfList[i].acfIDNext++;
                FoundPos = i;
                break;
            }
        }

        if (FoundPos<0) { //ADD IT TO CHECK LIST
            checkAcfList.Add(new SceneData.AcfIDList(IDPrefix));
        }

        newID = IDPrefix + "_" + newIDInt.ToString("0");
        return newID;

    }
}
