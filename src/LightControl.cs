/*
 * Shows the light object only while the main camera lies within maxAngle degrees of this object's
 * forward direction, and turns the light toward the camera every frame.
 */
using UnityEngine;

public class LightControl : MonoBehaviour
{
    public GameObject lightObject;
    public float maxAngle = 80.0f;
    private bool objStatus;

    private void Update()
    {
        if (lightObject != null)
        {
            Vector3 tVector = Camera.main.transform.position;

            objStatus = Vector3.Angle(tVector - transform.position, transform.forward) < maxAngle;
            lightObject.transform.LookAt(tVector);

            if (lightObject.activeSelf != objStatus)
            {
                lightObject.SetActive(objStatus);
            }
        }
    }
}
