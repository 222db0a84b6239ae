/*
 * Holds a gate's index, title and state icons, and reports its index to the registered callback
 * when pressed.
 */
using UnityEngine;

public class RadarGate : MonoBehaviour 
{
    public GameObject[] stateIcons;

    public MenuLabel gateTitle;

    private ClickFunction clickFunction;

    public delegate void ClickFunction(int clickIndex);

    private int gateIndex;

    /// <summary>
    /// Must be called before presses can reach the callback.
    /// </summary>
    public void GateStart (int gIndex, ClickFunction clkFunction) 
    {
        gateIndex = gIndex;
        clickFunction = clkFunction;
    }

    public void SetTitle(string cTitle)
    {
        gateTitle.SetText(cTitle);
    }

    public void ClearButton()
    {
        for (int b = 0; b < stateIcons.Length; b++)
        {
            stateIcons[b].SetActive(false);
        }
    }

    public void SetButton(int tStatus)
    {
        for (int b = 0; b < stateIcons.Length; b++)
        {
            // Only the icon at index tStatus stays on; a status outside the array, such as -1,
            // hides them all, as ClearButton does.
            stateIcons[b].SetActive((tStatus == b));
        }
    }

    public void ButtonPressed()
    {
        if (clickFunction != null)
        {
            clickFunction(gateIndex);
        }
    }
}
