/*
 * Whenever gizmos are drawn, stores this object's x and z scaled by multiplyer, so x 2 gives
 * resultX 16.
 */
using UnityEngine;

public class MultiPosition : MonoBehaviour
{
    public float resultX = 0;
    public float resultY = 0;
    public float multiplyer = 8f;

    private void OnDrawGizmos()
    {
        resultX = transform.position.x * multiplyer;
        resultY = transform.position.z * multiplyer;
    }
}
