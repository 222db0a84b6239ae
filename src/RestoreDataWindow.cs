using UnityEngine;

/// <summary>
/// Setup screen: offers to apply the cloud copy waiting in UATCDATABUFFER. The same class, with
/// only a close button, tells that there is nothing to restore.
/// </summary>
public class RestoreDataWindow : MonoBehaviour
{
    public delegate void ControlFunction();
    public delegate void RestoreFunction();

    bool isOpened;

    GameObject windowObject = null;

    ControlFunction controlFunction;
    RestoreFunction restoreFunction;

    void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
    }

    /// <summary>
    /// restoreFunc, optional, runs after the cloud copy has been applied.
    /// </summary>
    public void SetControl(ControlFunction ctrFunction, RestoreFunction restoreFunc)
    {
        controlFunction = ctrFunction;
        restoreFunction = restoreFunc;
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
    /// Cancel and OK buttons. The buffer stays, so the copy can still be restored later.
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
    /// Confirm button. CloudRestore does nothing unless the player is signed in.
    /// </summary>
    public void WindowRestore()
    {
        if (!isOpened) return;
        GPGSManager.CloudRestore();
        if (restoreFunction != null) restoreFunction();
        WindowClose();
    }
}
