/*
 * Holds an array of materials for other code to read.
 */
using UnityEngine;

public class MaterialList : MonoBehaviour {

    public Material[] materialList;
}
