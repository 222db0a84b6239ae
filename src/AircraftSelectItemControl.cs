/*
 * Drives one row of the aircraft list: it shows the aircraft name, an optional second line and a
 * selection marker, and it reports its stored row index through the click callback when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class AircraftSelectItemControl : MonoBehaviour
{
    public delegate void ClickFunction(int ItemIndex);
    ClickFunction clickFunction;

    int itemIndex = 0;

    public void ItemSet(int lineIndex, bool isSelected, string aircraftName, string aircraftLine1, ClickFunction clFunction)
    {
        transform.Find("Title").GetComponent<Text>().text = aircraftName;
        // An empty second line leaves whatever text the row prefab already has.
        if (aircraftLine1 != string.Empty)
            transform.Find("Line1").GetComponent<Text>().text = aircraftLine1;
        transform.Find("Selected").gameObject.SetActive(isSelected);
        itemIndex = lineIndex;
        clickFunction = clFunction;
    }

    /// <summary>
    /// Moves only the highlight. The index and the callback keep the values set earlier.
    /// </summary>
    public void ItemSet(bool isSelected)
    {
        transform.Find("Selected").gameObject.SetActive(isSelected);
    }

    public void ItemClick()
    {
        if (clickFunction != null)
            clickFunction(itemIndex);
    }
}
