/*
 * Stores an index and a callback and fills one or two title labels; a press passes the stored
 * index back to the callback, if one was given.
 */
using UnityEngine;

public class RadarButton : MonoBehaviour 
{
    public MenuLabel[] buttonTitle;

    private ClickFunction clickFunction;

    private int buttonIndex;

    public delegate void ClickFunction(int tIndex);

    public void ButtonStart (int gIndex, string line1, string line2, ClickFunction clkFunction) 
    {
        buttonIndex = gIndex;
        clickFunction = clkFunction;

        buttonTitle[0].SetText(line1);

        // The second line is dropped when only one label is assigned.
        if (buttonTitle.Length > 1)
        {
            buttonTitle[1].SetText(line2);
        }
    }

    public void ButtonPressed()
    {
        if (clickFunction != null)
        {
            clickFunction(buttonIndex);
        }
    }
}
