/*
 * Alternates two UI images between an on and an off sprite while the game has started, so one
 * lights as the other dims. Update counts down unscaled time and flips the pair every timeIndex
 * seconds. Clearing buttonBlinked sets both images to the off sprite once, on the frame the flag
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkButton : MonoBehaviour
{
	public Sprite blinkSpriteOff;
	public Sprite blinkSpriteOn;
    public Image blinkImage0;
    public Image blinkImage1;
    public float timeIndex = 0.3f;
    public bool buttonBlinked = true;

    private float blinkTime;
    private bool currentBlink;
    private bool buttonStatus;

    void Update()
    {
        if (MainVars.started)
        {
            if (buttonBlinked)
            {
                // Unscaled time keeps the blinking going even when timeScale is zero.
                blinkTime -= Time.unscaledDeltaTime;
                // A status mismatch forces an immediate flip when blinking is switched on. Since
                // buttonStatus starts false, this also happens on the first started frame, so the
                // pair does not wait a full period.
                if ((blinkTime <= 0) || (buttonStatus != buttonBlinked))
                {
                    blinkTime = timeIndex;
                    buttonStatus = buttonBlinked;
                    currentBlink = !currentBlink;
                    if (currentBlink)
                    {
                        blinkImage0.sprite = blinkSpriteOn;
                        // The second image is optional and is skipped when null.
                        if (blinkImage1 != null)
                        {
                            blinkImage1.sprite = blinkSpriteOff;
                        }
                    }
                    else
                    {
                        blinkImage0.sprite = blinkSpriteOff;
                        if (blinkImage1 != null)
                        {
                            blinkImage1.sprite = blinkSpriteOn;
                        }
                    }
                }
            }
            else
            {
                // The off sprites are applied only once for each change of buttonBlinked, not on
                // every frame.
                if (buttonStatus != buttonBlinked)
                {
                    buttonStatus = buttonBlinked;
                    blinkImage0.sprite = blinkSpriteOff;
                    if (blinkImage1 != null)
                    {
                        blinkImage1.sprite = blinkSpriteOff;
                    }
                }
            }
        }
    }
}
