/*
 * Drives one row of a voice list bound to an entry of the shared TTSVoice.voiceTable. SetControl
 * stores the index and callback and shows the name and check state; ItemClick flips that entry's
 * voiceUsed flag, updates the sprite and calls the callback; ItemPlay previews the voice.
 * SetControl must run first, or the row acts on entry 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceItemControl : MonoBehaviour
{
    public delegate void ClickFunction();

    public Sprite imageUnchecked;
    public Sprite imageChecked;

    public Image itemCheck;
    public Text itemName;
    private int itemIndex = 0;
    private ClickFunction clickFunction;

    public void SetControl(int tIndex, ClickFunction tClick)
    {
        itemIndex = tIndex;
        clickFunction = tClick;
        itemName.text = MainVars.NoAccent(TTSVoice.voiceTable[itemIndex].voiceName.ToUpper());

        if (TTSVoice.voiceTable[itemIndex].voiceUsed == false)
        {
            itemCheck.sprite = imageUnchecked;
        }
        else
        {
            itemCheck.sprite = imageChecked;
        }
    }

    public void ItemClick()
    {
        TTSVoice.voiceTable[itemIndex].voiceUsed = !TTSVoice.voiceTable[itemIndex].voiceUsed;
        if (TTSVoice.voiceTable[itemIndex].voiceUsed == false)
        {
            itemCheck.sprite = imageUnchecked;
        }
        else
        {
            itemCheck.sprite = imageChecked;
        }

        if (clickFunction != null)
        {
            clickFunction();
        }
    }

    public void ItemPlay()
    {
        if (!TTSVoice.isTalking)
        {
            // Previews only when no speech is running, through this object's own AudioSource.
            TTSVoice.PlayTest(TTSVoice.voiceTable[itemIndex].voiceIndex, (AudioSource)GetComponent(typeof(AudioSource)));
        }
    }
}
