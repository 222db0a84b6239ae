/*
 * Keeps this object active only when MainVars.densityAircraft is set, then gives each entry's
 * materials random textures. The textures come from a pool of names under texturePath that is
 * drawn without repeats and refilled once empty; the pool persists across TextureSet calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticAircraft : MonoBehaviour {
    public StaticAircraftData[] aircraftList;

    // Use this for initialization
    void Start() {
        if (MainVars.densityAircraft) {
            gameObject.SetActive(true);
            for (int i = 0; i < aircraftList.Length; i++) {
                aircraftList[i].TextureSet();
            }
        } else {
            gameObject.SetActive(false);
        }
    }
}

[System.Serializable]
public class StaticAircraftData {
    public string texturePath;
    public Material[] matList;
    public string[] textureOptions;
    List<string> txtList = new List<string>();

    public void TextureSet() {
        for (int i = 0; i < matList.Length; i++) {
            if (txtList.Count == 0) {
                RebuildTextures();
            }

            if (txtList.Count > 0) {
                // With integer arguments the upper bound is excluded, so every remaining name can
                // be chosen.
                int randPos = Random.Range(0, txtList.Count);
                if (randPos >= txtList.Count) {
                    randPos = txtList.Count - 1;
                }
                matList[i].SetTexture("_MainTex", ResourceData.TextureLoad(texturePath + "/" + txtList[randPos]));
                // Removing the drawn name prevents repeats until the pool refills; three options
                // across five materials give three distinct textures, then two from a fresh pool.
                txtList.Remove(txtList[randPos]);
            }
        }
    }

    void RebuildTextures() {
        txtList.Clear();
        for (int i = 0; i < textureOptions.Length; i++) {
            txtList.Add(textureOptions[i]);
        }

    }
}
