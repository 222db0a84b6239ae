/*
 * Circles this camera around a target at a fixed radius and height, advancing tgtSpeed degrees per
 * second and always facing the target. Start records the pivot on the ground plane under the
 * target, and the height above it, when MainVars.started is already set. LateUpdate moves the
 * camera only while that flag is set.
 */
using UnityEngine;

public class CameraRotateAround : MonoBehaviour
{
    public GameObject tgtObject;
    public float tgtDistance = 10.0f;
    public float tgtSpeed = 10.0f;
    public float tgtHeight = 10.0f;

    private Vector3 pivotCenter;
    private float pivotHeight;
    private float currentAngle;

    private void Start()
    {
        if (MainVars.started && (tgtObject != null))
        {
            pivotCenter = new Vector3(tgtObject.transform.position.x, 0.0f, tgtObject.transform.position.z);
            pivotHeight = tgtObject.transform.position.y + tgtHeight;
        }
    }

    private void LateUpdate()
    {
        if (MainVars.started && (tgtObject != null))
        {
            currentAngle += Time.deltaTime * tgtSpeed;
            // Wraps the angle back below 360, so 365 becomes 5.
            while (currentAngle >= 360.0f)
            {
                currentAngle -= 360.0f;
            }
            Vector3 altPos = DegreesXY(currentAngle, tgtDistance, pivotCenter);
            altPos.y = pivotHeight;
            transform.position = altPos;
            transform.LookAt(tgtObject.transform);
        }
    }

    /// <summary>
    /// Maps a heading to a point on a circle around tPos: 0 degrees gives center plus radius on z
    /// and 90 gives plus radius on x, so angles run clockwise seen from above; y stays the
    /// center's.
    /// </summary>
    private Vector3 DegreesXY(float degrees, float radius, Vector3 tPos)
    {
        Vector3 tmpPos = new Vector3(tPos.x, tPos.y, tPos.z);
        tmpPos.x = tPos.x + (Mathf.Cos((degrees - 90) * Mathf.Deg2Rad)) * radius;
        tmpPos.z = tPos.z - (Mathf.Sin((degrees - 90) * Mathf.Deg2Rad)) * radius;
        return tmpPos;
    }
}
