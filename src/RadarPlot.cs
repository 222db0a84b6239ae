/*
 * Places a radar blip by position and heading, labels it, and picks its color and shape from a
 * status and a type flag. Shapes and color are swapped only when the status or type changes, and
 * clicks reach the callback only for statuses 1 and 3.
 */
using UnityEngine;

public class RadarPlot : MonoBehaviour 
{
    public RectTransform plotRect;

    public MenuLabel plotText;

    public Transform plotObject;
    public Color[] plotColors;

    public GameObject[] plotShapes;

    private int buttonStatus;
    private bool buttonType;

    private int myIndex;
    private ClickFunction clickFunction;
    public delegate void ClickFunction(int clickIndex);

    public void SetPosition(int cIndex, bool flType, string flNumber, int ptStatus, float posX, float posY, float hdg)
    {
        plotRect.anchoredPosition = new Vector2(-posX, -posY);
        // A heading of 90 gives a z rotation of 90, and a heading of 0 gives 180.
        plotObject.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f - hdg);

        plotText.SetText(flNumber);

        myIndex = cIndex;

        if (buttonStatus != ptStatus || buttonType != flType)
        {
            buttonStatus = ptStatus;
            buttonType = flType;

            plotText.SetColor(plotColors[buttonStatus]);

            // plotShapes needs eight entries: the first four for a false type flag, the next four
            // for true, one per status 0 to 3.
            for (int b = 0; b < 4; b++)
            {
                plotShapes[b].SetActive((buttonStatus == b) && !flType);
                plotShapes[b + 4].SetActive((buttonStatus == b) && flType);
            }
        }
    }

    public Vector2 GetPosition()
    {
        return plotRect.anchoredPosition;
    }

    public void SetCallback(ClickFunction clbFunction)
    {
        clickFunction = clbFunction;
    }

    public void SetClick()
    {
        if ((buttonStatus == 1) || (buttonStatus == 3))
        {
            if (clickFunction != null)
            {
                clickFunction(myIndex);
            }
        }
    }
}
