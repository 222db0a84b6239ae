/*
 * Holds one list row's click callback and index. SetControl stores both and resets the row's scale
 * to 1. Clicked reports the stored index and ignores a re-entrant click while the callback runs.
 */
using UnityEngine;

public class FlightBoardItem : MonoBehaviour
{
    public delegate void ClickFunction(int clickIndex);

    private ClickFunction clickFunction = null;
    private int clickIndex = 0;
    private bool clickEnabled = true;

    public void SetControl(ClickFunction cFunc, int cIndex)
    {
        clickFunction = cFunc;
        clickIndex = cIndex;
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void Clicked()
    {
        if (clickEnabled)
        {
            clickEnabled = false;
            if (clickFunction != null)
            {
                clickFunction(clickIndex);
            }
            clickEnabled = true;
        }
    }
}
