/*
 * Sets the text of a board section title and does nothing when no Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlightBoardTitle : MonoBehaviour
{
    public Text titleText;

    public void SetTitle(string sTitle)
    {
        if (titleText != null)
        {
            titleText.text = sTitle;
        }
    }
}
