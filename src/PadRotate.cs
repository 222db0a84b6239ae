/*
 * Spins its object about the vertical axis at one turn per second while the game runs unpaused,
 * wrapping the angle within 0–360 and using unscaled time.
 */
using UnityEngine;

public class PadRotate : MonoBehaviour {
    float rotatePosition = 0f;
    float rotateSpeed = 360;

    // Update is called once per frame
    void Update() {
        //ROTATE  AIRPLANE STAND
        if (MainVars.started && !MainVars.GamePaused) {
            rotatePosition += Time.unscaledDeltaTime * rotateSpeed;
            if (rotatePosition >= 360f) {
                rotatePosition -= 360f;
            }
            gameObject.transform.eulerAngles = new Vector3(0, rotatePosition, 0);
        }
    }
}
