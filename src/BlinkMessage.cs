/*
 * Once the game has started, toggles the child named MainObject on and off every timeIndex seconds
 * of unscaled time. The child is looked up on the first such frame.
 */
using UnityEngine;

public class BlinkMessage : MonoBehaviour
{
    public float timeIndex = 0.3f;

    private GameObject blinkObject = null;
    private float blinkTime;

    void Update()
    {
        if (MainVars.started)
        {
            if (blinkObject == null)
            {
                blinkObject = transform.Find("MainObject").gameObject;
            }
            blinkTime -= Time.unscaledDeltaTime;
            if (blinkTime <= 0)
            {
                blinkTime = timeIndex;
                blinkObject.SetActive(!blinkObject.activeSelf);
            }
        }
    }
}
