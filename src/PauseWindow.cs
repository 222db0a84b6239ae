/*
 * Pause dialog. Opening sets the MainVars window, input and pause flags and shows the child
 * "Window" panel; closing clears them. Both open and close then run the callback given to
 * SetControl. WindowExit only hides the panel and starts fadeControl's fade-out.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseWindow : MonoBehaviour
{
    public delegate void ControlFunction();

    public FadeControl fadeControl;

    bool isOpened;

    GameObject windowObject = null;

    ControlFunction controlFunction;

    void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
    }

    public void SetControl(ControlFunction ctrFunction)
    {
        controlFunction = ctrFunction;
    }

    public void WindowOpen()
    {
        if (isOpened) return;
        isOpened = true;
        // Time scale is forced to 1 on both open and close, so time is never frozen here; only the
        // MainVars flags change.
        Time.timeScale = 1;
        MainVars.WindowLocked = true;
        MainVars.InputLocked = true;
        MainVars.GamePaused = true;
        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();
    }

    public void WindowClose()
    {
        if (!isOpened) return;
        isOpened = false;
        Time.timeScale = 1;
        MainVars.WindowLocked = false;
        MainVars.InputLocked = false;
        MainVars.GamePaused = false;
        if (windowObject != null) windowObject.SetActive(false);
        if (controlFunction != null) controlFunction();
    }

    public void WindowExit()
    {
        // Unlike WindowClose, this leaves the MainVars flags as they are and does not call the
        // control callback.
        if (!isOpened) return;
        isOpened = false;
        if (windowObject != null) windowObject.SetActive(false);
        fadeControl.FadeOut();
    }
}
