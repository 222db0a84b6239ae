/*
 * Stores a livery row's two callbacks and its index and reports taps back to the board. Clicked
 * calls the click callback. Checked calls the click callback and then the check callback, both
 * with the same index. clickEnabled ignores re-entrant taps while either callback runs.
 */
using UnityEngine;

public class LiveryBoardItem : MonoBehaviour
{
    public delegate void CheckFunction(int clickIndex);
    public delegate void ClickFunction(int clickIndex);
    private ClickFunction clickFunction = null;
    private CheckFunction checkFunction = null;
    private int clickIndex = 0;
    private bool clickEnabled = true;

    public void SetControl(CheckFunction chFunc, ClickFunction ckFunc, int cIndex)
    {
        checkFunction = chFunc;
        clickFunction = ckFunc;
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

    public void Checked()
    {
        if (clickEnabled)
        {
            clickEnabled = false;
            // On a check tap the click delegate runs before the check delegate, so handlers see
            // the row click first.
            if (clickFunction != null)
            {
                clickFunction(clickIndex);
            }
            if (checkFunction != null)
            {
                checkFunction(clickIndex);
            }
            clickEnabled = true;
        }
    }
}
