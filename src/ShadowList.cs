/*
 * Pairs a shadow name with a size vector and holds data only.
 */
using UnityEngine;

public class ShadowList {
    public string shadowName = string.Empty;
    public Vector3 shadowSize;
}
