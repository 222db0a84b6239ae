/*
 * Keeps this object behind and above a target, easing its yaw and height toward the target's each
 * frame and then looking at it.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float heading = 0.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    /// <summary>
    /// Scales both distance and height, so the defaults 10 and 5 place this object 12 behind and 6
    /// above the target.
    /// </summary>
    float distanceDrift = 1.2f;

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        float targetRotationAngle = target.eulerAngles.y - heading;
        float targetHeight = target.position.y + height * distanceDrift;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, targetRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, targetHeight, heightDamping * Time.deltaTime);
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Horizontal placement comes straight from the damped yaw; only the height is eased
        // separately and replaces y afterwards.
        transform.position = target.position;
        transform.position -= currentRotation * Vector3.forward * (distance * distanceDrift);
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        transform.LookAt(target);
    }
}
