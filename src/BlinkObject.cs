/*
 * Toggles blinkObject on and off every blinkTime seconds while the game is started and not paused;
 * tBlink starts at 0, so the first toggle happens on the first running frame.
 */
using UnityEngine;

public class BlinkObject : MonoBehaviour
{
    public float blinkTime = 0.3f;
    public GameObject blinkObject;
    private float tBlink;

    void Update()
    {
        // Если задано значение, переключать объекты с задержкой
        if (MainVars.started && (blinkObject != null) && (!MainVars.GamePaused))
        {
            tBlink -= Time.deltaTime;
            if (tBlink <= 0.0f)
            {
                tBlink = blinkTime;
                blinkObject.SetActive(!blinkObject.activeSelf);
            }
        }
    }
}
