/*
 * Gathers every ModelListData under this object, has each build its livery list, and totals the
 * liveries. All models share one prefix-counter list, which is cleared first, so generated IDs
 * restart their numbering on each StartUp.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneData : MonoBehaviour {
    public List<ModelListData> aircraftData = new List<ModelListData>();
    public bool setList1;
    readonly List<AcfIDList> checkAcfList = new List<AcfIDList>(); 
    int acfCount = 0;

    // Use this for initialization
    public void StartUp () {
        // Does nothing until MainVars.started is set.
        if (MainVars.started) {
            acfCount = 0;
            ModelListData newModel=null;
            aircraftData.Clear();
            Component[] childTransforms = GetComponentsInChildren<Transform>();
            checkAcfList.Clear();
            for (int i = 0; i < childTransforms.Length; i++) {
                if (childTransforms[i] != transform) {
                    newModel = childTransforms[i].gameObject.GetComponent<ModelListData>();
                    if (newModel != null) {
                        newModel.StartUp(checkAcfList);
                        aircraftData.Add(newModel);
                        // Sums livery counts across all models; the total is only logged in test
                        // builds.
                        acfCount += newModel.liveries.Count; //CONTAR NUMERO TOTAL DE AVIONES
                    }
                }
            }

            if (TestVersion.isActive) {
                Debug.Log("TOTAL AIRCRAFT: " + acfCount.ToString("0"));
            }
        }
    }

    /// <summary>
    /// Counter for one ID prefix. The constructor sets the next number to 2 because an entry is
    /// created at the moment number 1 is issued.
    /// </summary>
    public class AcfIDList {
        public int acfIDNext = 0;
        public string acfIDPrefix = string.Empty;

        public AcfIDList(string newPrefix) {
            acfIDPrefix = newPrefix;
            acfIDNext = 2;
        }
    }
}
