using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Setup screen: the list of text-to-speech voices, each ticked in or out of use and playable as
/// a sample.
/// </summary>
public class VoicesWindow : MonoBehaviour
{
    public delegate void ControlFunction();

    // Row template with a VoiceItemControl, copied under voicePanelForm once per voice.
    public GameObject voiceListField;
    public Transform voicePanelForm;

    bool isOpened;

    GameObject windowObject = null;

    ControlFunction controlFunction;
    FadeControl fadeControl;

    List<VoiceItemControl> voiceList = new List<VoiceItemControl>();

    void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
    }

    /// <summary>
    /// The screen's fade dims it behind the window and clears it again on close.
    /// </summary>
    public void SetControl(ControlFunction ctrFunction, FadeControl fadeCtr)
    {
        controlFunction = ctrFunction;
        fadeControl = fadeCtr;
    }

    public void WindowOpen()
    {
        if (isOpened) return;
        isOpened = true;
        ListFill();
        MainVars.WindowLocked = true;
        MainVars.InputLocked = true;
        if (fadeControl != null) fadeControl.FadeMid();
        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();
    }

    /// <summary>
    /// Close button: releases the screen; the choice is saved with the other settings by
    /// SetupControl.PrevScreen (UATC.setup.voices). Input stays locked until the fade-in ends.
    /// </summary>
    public void WindowClose()
    {
        if (!isOpened) return;
        isOpened = false;
        MainVars.WindowLocked = false;
        MainVars.InputLocked = false;
        if (windowObject != null) windowObject.SetActive(false);
        if (fadeControl != null) fadeControl.FadeIn();
        if (controlFunction != null) controlFunction();
    }

    /// <summary>
    /// Rebuilds the rows from TTSVoice.voiceTable, one per voice in table order.
    /// </summary>
    void ListFill()
    {
        for (int i = 0; i < voiceList.Count; i++)
        {
            Destroy(voiceList[i].gameObject);
        }
        voiceList.Clear();

        for (int i = 0; i < TTSVoice.voiceTable.Length; i++)
        {
            GameObject item = Instantiate(voiceListField, voicePanelForm);
            item.SetActive(true);
            voiceList.Add(item.GetComponent<VoiceItemControl>());
            voiceList[i].SetControl(i, null);
        }
    }
}
