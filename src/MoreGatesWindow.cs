/*
 * Shows or hides the child "Window" panel with a number label, using the opened flag so that a
 * repeated open or close does nothing. Start looks the panel up only when MainVars.started is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGatesWindow : MonoBehaviour
{
    public MenuLabel numberText;

    GameObject windowObject = null;
    bool opened = false;

    private void Start()
    {
        if (!MainVars.started) return;
        windowObject = transform.Find("Window").gameObject;
        windowObject.SetActive(false);
    }

    public void WindowOpen(int tNum)
    {
        if (opened) return;
        opened = true;
        if (windowObject != null) windowObject.SetActive(true);
        numberText.SetText(tNum.ToString("0"));
    }

    public void WindowClose()
    {
        if (!opened) return;
        opened = false;

        if (windowObject != null) windowObject.SetActive(false);
    }

    public bool IsOpened()
    {
        return opened;
    }
}
