/*
 * Shows the arrival and departure timetable rows and opens or closes its window panel. SetArrival
 * and SetDeparture both pass to SetRow, which writes the row at the given index of the matching
 * array. The panel is looked up under the child "Window" in Start, but only once MainVars.started
 * is set. WindowOpen and WindowClose each act only on a real change of state, and then they call
 * the control callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arrivals and departures timetable. It locks nothing, so the clock button that opened it can
/// close it again.
/// </summary>
public class TimeWindow : MonoBehaviour
{
    public delegate void ControlFunction();

    /// <summary>
    /// One timetable line, filled in by the scene.
    /// </summary>
    [System.Serializable]
    public class TimeRow
    {
        public Image icon;
        public Text model;
        public Text flight;
        public Text time;
        public Text airport;
        public Text gate;
        public Text status;
    }

    public TimeRow[] arrivalRows;
    public TimeRow[] departureRows;

    /// <summary>
    /// Guard flag, so that a repeated open or close call neither redoes the work nor calls the
    /// callback twice.
    /// </summary>
    bool isOpened;

    GameObject windowObject = null;

    ControlFunction controlFunction;

    void Start()
    {
        if (!MainVars.started) return;
        // When this is skipped, windowObject stays null, and open and close then only flip
        // isOpened and call the callback.
        windowObject = transform.Find("Window").gameObject;
    }

    public void SetControl(ControlFunction ctrFunction)
    {
        controlFunction = ctrFunction;
    }

    public bool IsActive()
    {
        return isOpened;
    }

    public void WindowOpen()
    {
        if (isOpened) return;
        isOpened = true;
        if (windowObject != null) windowObject.SetActive(true);
        // The flag is set before the callback runs, so IsActive already reports the new state
        // inside it.
        if (controlFunction != null) controlFunction();
    }

    public void WindowClose()
    {
        if (!isOpened) return;
        isOpened = false;
        if (windowObject != null) windowObject.SetActive(false);
        if (controlFunction != null) controlFunction();
    }

    public void SetArrival(int index, string iconPath, string model, string flight, string time, string origin, string gate, int status, bool delayed)
    {
        SetRow(arrivalRows, index, iconPath, model, flight, time, origin, gate, status, delayed);
    }

    public void SetDeparture(int index, string iconPath, string model, string flight, string time, string destination, string gate, int status, bool delayed)
    {
        SetRow(departureRows, index, iconPath, model, flight, time, destination, gate, status, delayed);
    }

    /// <summary>
    /// Rows are filled whether the window is open or not. Status -1 marks an empty row.
    /// </summary>
    void SetRow(TimeRow[] rows, int index, string iconPath, string model, string flight, string time, string airport, string gate, int status, bool delayed)
    {
        // The index is not checked here and must lie within the array.
        TimeRow row = rows[index];

        if (status < 0)
        {
            row.icon.sprite = null;
            row.status.text = string.Empty;
        }
        else
        {
            row.icon.sprite = ResourceData.SpriteLoad(iconPath);
            if (delayed)
            {
                row.status.text = LangData.GetStringText("menu_timetable_status_delayed");
            }
            else
            {
                row.status.text = LangData.GetStringText("menu_timetable_status_ontime");
            }
        }
        // A row shows an icon only while it has a sprite, so an empty row always has its icon
        // hidden.
        row.icon.enabled = row.icon.sprite != null;
        // The text fields are written for empty rows too, so the caller passes whatever text those
        // rows should show.
        row.model.text = model;
        // "HHH" flights show as "N", as on the flight board.
        if (flight.StartsWith("HHH"))
        {
            // For example, "HHH123" becomes "N123", because only the first three characters are
            // replaced.
            row.flight.text = "N" + flight.Substring(3);
        }
        else
        {
            row.flight.text = flight;
        }
        row.time.text = time;
        row.airport.text = airport;
        row.gate.text = gate;
    }
}
