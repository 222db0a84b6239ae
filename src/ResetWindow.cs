using UnityEngine;

/// <summary>
/// Setup screen: asks before the progress of every airport is reset.
/// </summary>
public class ResetWindow : MonoBehaviour
{
    public delegate void ControlFunction();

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
        MainVars.WindowLocked = true;
        MainVars.InputLocked = true;
        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();
    }

    /// <summary>
    /// Cancel button.
    /// </summary>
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
    /// Confirm button: resets and saves the levels of every airport; coins, purchases and
    /// settings stay.
    /// </summary>
    public void WindowReset()
    {
        if (!isOpened) return;
        MainVars.DataReset();
        WindowClose();
    }
}
