using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown after a crash or a failed level: resume for the shown price, reload the airport, or
/// leave to the menu.
/// </summary>
public class TryAgainWindow : MonoBehaviour
{
    public delegate void ControlFunction();
    public delegate void ResumeFunction();
    public delegate void ReloadFunction();

    public FadeControl fadeControl;
    public Text priceText;

    bool isOpened;

    GameObject windowObject = null;

    ControlFunction controlFunction;
    ResumeFunction resumeFunction;
    ReloadFunction reloadFunction;

    void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
    }

    public void SetControl(ControlFunction ctrFunction, ResumeFunction resumeFunc, ReloadFunction reloadFunc)
    {
        controlFunction = ctrFunction;
        resumeFunction = resumeFunc;
        reloadFunction = reloadFunc;
    }

    public void WindowOpen(float price)
    {
        if (isOpened) return;
        isOpened = true;
        Time.timeScale = 1;
        priceText.text = "$" + price.ToString("0");
        MainVars.WindowLocked = true;
        MainVars.InputLocked = true;
        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();
    }

    public void WindowClose()
    {
        if (!isOpened) return;
        isOpened = false;
        MainVars.WindowLocked = false;
        MainVars.InputLocked = false;
        if (windowObject != null) windowObject.SetActive(false);
        if (controlFunction != null) controlFunction();
    }

    /// <summary>
    /// Closes first, so the resume callback can open the coin window when coins are short; that
    /// window reopens this one when it is left.
    /// </summary>
    public void WindowResume()
    {
        if (!isOpened) return;
        WindowClose();
        if (resumeFunction != null) resumeFunction();
    }

    /// <summary>
    /// The callback only selects the reload; the fade-out then leaves the scene.
    /// </summary>
    public void WindowReload()
    {
        if (!isOpened) return;
        if (reloadFunction != null) reloadFunction();
        WindowExit();
    }

    /// <summary>
    /// Leaves the locks set and skips the callback, because the fade-out ends the scene.
    /// </summary>
    public void WindowExit()
    {
        if (!isOpened) return;
        isOpened = false;
        if (windowObject != null) windowObject.SetActive(false);
        fadeControl.FadeOut();
    }
}
