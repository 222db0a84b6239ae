/*
 * Builds and updates a scrolling list of flight rows, each an instance of the dataField prefab
 * under dataPos, with optional section titles from dataTitle. ListFill destroys all rows and
 * titles and rebuilds dataCount rows. It calls the title callback before each row is created and
 * the fill callback after, so callers can add titles and fill rows by index through the Set
 * methods. Row clicks come back through FlightBoardItem to Clicked and then to the process
 * delegate unless the board is locked.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FlightBoard : MonoBehaviour
{
    public delegate void CallbackFunction(int clickIndex);
    public delegate void CallbackTitle(int posIndex);
    public delegate void ProcessCell(int posIndex);
    public bool refreshing = false;
    public GameObject dataTitle;
    public GameObject dataField;
    public Transform dataPos;

    private ProcessCell processCell;
    private CallbackFunction callbackFunction;
    private CallbackTitle callbackTitle;
    private bool isLocked = false;
    private bool isActive = true;

    private List<GameObject> dataList = new List<GameObject>();
    private List<GameObject> titleList = new List<GameObject>();

    /// <summary>
    /// pFunc handles row clicks, sFunc fills a row right after it is created, and tFunc runs before
    /// each row so it can add a title.
    /// </summary>
    public void SetProcess(ProcessCell pFunc, CallbackFunction sFunc, CallbackTitle tFunc)
    {
        processCell = pFunc;
        callbackFunction = sFunc;
        callbackTitle = tFunc;
    }
    /// <summary>
    /// Needs a ScrollRect on the same object. Passing false stops scrolling and blocks row clicks
    /// but leaves the board visible.
    /// </summary>
    public void SetActive(bool actv)
    {
        GetComponent<ScrollRect>().enabled = actv;
        isLocked = !actv;
    }
    /// <summary>
    /// Sets isActive to false, and nothing shown sets it back, so later ListFill calls do nothing.
    /// Destroy takes effect at the end of the frame, while the lists are emptied at once.
    /// </summary>
    public void Clear()
    {
        isActive = false;
        for (int pos = 0; pos < dataList.Count; pos++)
        {
            Destroy(dataList[pos]);
        }
        for (int pos = 0; pos < titleList.Count; pos++)
        {
            Destroy(titleList[pos]);
        }
        dataList.Clear();
        titleList.Clear();
    }

    public void ListFill(int dataCount)
    {
        if (isActive)
        {
            // refreshing blocks a nested fill started from a callback. SetPosition also does
            // nothing while a fill is in progress.
            if (!refreshing)
            {
                refreshing = true;

                // Removing from the end keeps the remaining indices valid during the loop.
                for (int pos = dataList.Count - 1; pos >= 0; pos--)
                {
                    Destroy(dataList[pos]);
                    dataList.RemoveAt(pos);
                }

                for (int pos = titleList.Count - 1; pos >= 0; pos--)
                {
                    Destroy(titleList[pos]);
                    titleList.RemoveAt(pos);
                }

                for (int pos = 0; pos < dataCount; pos++)
                {
                    // The title callback runs before the row is added, so a title created by
                    // SetTitle is placed ahead of its row among dataPos's children.
                    if (callbackTitle != null)
                    {
                        callbackTitle(pos);
                    }

                    // Each row's index in dataList equals pos, which is the index the Set methods
                    // and the click callback use.
                    dataList.Add(Instantiate(dataField, dataPos));
                    FlightBoardItem dataControl = dataList[pos].GetComponent<FlightBoardItem>();
                    dataControl.SetControl(Clicked, pos);
                    dataList[pos].SetActive(true);
                    if (callbackFunction != null)
                    {
                        callbackFunction(pos);
                    }
                }
                refreshing = false;
            }
        }
    }
    public void SetPosition(int newPos)
    {
        if (!refreshing)
        {
            for (int pos = 0; pos < dataList.Count; pos++)
            {
                // Only the row at newPos gets its Select marker. An out-of-range value clears the
                // marker on every row.
                dataList[pos].transform.Find("Select").gameObject.SetActive(pos == newPos);
            }
        }
    }
    public void SetName(int index, string Name)
    {
        Text dataText = dataList[index].transform.Find("Flight").GetComponent<Text>();
        string dataString = Name;
        // Names longer than three characters that start with HHH get that prefix replaced by N.
        // For example, HHH123 becomes N123.
        if (dataString.Length > 3)
        {
            if (dataString.Substring(0, 3) == "HHH")
            {
                dataString = "N" + dataString.Substring(3);
            }
        }
        dataText.text = dataString;
    }
    public void SetModel(int index, string Name)
    {
        Text dataText = dataList[index].transform.Find("Model").GetComponent<Text>();
        dataText.text = Name;
    }
    public void SetLivery(int index, string Name)
    {
        Text dataText = dataList[index].transform.Find("Livery").GetComponent<Text>();
        dataText.text = Name;
    }
    /// <summary>
    /// tIcon is a resource path passed to ResourceData.SpriteLoad.
    /// </summary>
    public void SetCompany(int index, string tIcon)
    {
        Image dataIcon = dataList[index].transform.Find("Airline").GetComponent<Image>();
        dataIcon.sprite = ResourceData.SpriteLoad(tIcon);
    }
    /// <summary>
    /// True shows the yellow background and the delayed text; false shows the green background and
    /// the on-time text.
    /// </summary>
    public void SetFlightStatus(int index, bool tStatus)
    {
        Text dataText = dataList[index].transform.Find("FlightStatus").transform.Find("Text").GetComponent<Text>();
        GameObject dataGreen = dataList[index].transform.Find("FlightStatus").transform.Find("GreenBkg").gameObject;
        GameObject dataYellow = dataList[index].transform.Find("FlightStatus").transform.Find("YellowBkg").gameObject;
        if (tStatus)
        {
            dataGreen.SetActive(false);
            dataYellow.SetActive(true);
            dataText.text = LangData.GetStringText("menu_timetable_status_delayed");
        }
        else
        {
            dataGreen.SetActive(true);
            dataYellow.SetActive(false);
            dataText.text = LangData.GetStringText("menu_timetable_status_ontime");
        }
    }
    /// <summary>
    /// tFlag selects the status text; emergency codes 15 to 18 also switch the background from
    /// white to yellow or red, and any other code sets it back to white.
    /// </summary>
    public void SetFlightFlag(int index, int tFlag, bool app, string gateText, string runwayText, string crossText)
    {
        GameObject dataWhite = dataList[index].transform.Find("FlightFlag").transform.Find("WhiteBkg").gameObject;
        GameObject dataYellow = dataList[index].transform.Find("FlightFlag").transform.Find("YellowBkg").gameObject;
        GameObject dataRed = dataList[index].transform.Find("FlightFlag").transform.Find("RedBkg").gameObject;
        Text dataText = dataList[index].transform.Find("FlightFlag").transform.Find("Text").GetComponent<Text>();
        // Codes outside 0 to 18 leave dataString empty. So does code 5 or 6 with no gate text, and
        // in these cases the row keeps its previous text while the background resets to white.
        string dataString = string.Empty;
        dataWhite.SetActive(true);
        dataYellow.SetActive(false);
        dataRed.SetActive(false);
        switch (tFlag)
        {
            case 0: //LANDING OR APP
                // app true selects the landing text, false the approach text.
                if (app)
                {
                    dataString = LangData.GetStringText("menu_landing");
                }
                else
                {
                    dataString = LangData.GetStringText("menu_app");
                }
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 1: //MISSED
                dataString = LangData.GetStringText("menu_missed");
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 2: //TAXI TO GATE
                // Without a gate, the shorter taxi text is used with no second line.
                if (gateText != string.Empty)
                {
                    dataString = LangData.GetStringText("menu_taxi_to");
                    dataString = dataString + "\n" + gateText;
                }
                else
                {
                    dataString = LangData.GetStringText("menu_taxi");
                }
                break;
            case 3: //CROSS OR HOLD SHORT
                dataString = LangData.GetStringText("menu_cross");
                if (crossText != string.Empty)
                {
                    dataString = dataString + "\nRWY " + crossText;
                }
                break;
            case 4: //WAITING GATE
                dataString = LangData.GetStringText("menu_waiting_gate");
                break;
            case 5: //GATE
                dataString = gateText;
                break;
            case 6: //DEBOARDING / OUT OF SERVICE
                dataString = gateText;
                break;
            case 7: //PUSHBACK
                dataString = LangData.GetStringText("menu_pushback");
                dataString = dataString + "\n" + gateText;
                break;
            case 8: //WAITING TAXI
                dataString = LangData.GetStringText("menu_waiting_taxi");
                dataString = dataString + "\n" + gateText;
                break;
            case 9: //WAITING TAXI TO RUNWAY
                dataString = LangData.GetStringText("menu_taxi_to");
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 10: //WAITING FOR TAKEOFF
                dataString = LangData.GetStringText("menu_waiting_takeoff");
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 11: //ALIGNING
                dataString = LangData.GetStringText("menu_aligning");
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 12: //ALIGNED
                dataString = LangData.GetStringText("menu_aligned");
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 13: //TAKEOFF
                dataString = LangData.GetStringText("menu_takeoff");
                dataString = dataString + "\nRWY " + runwayText;
                break;
            case 14: //DEPARTURE
                dataString = LangData.GetStringText("menu_departure");
                break;
            case 15: //EMERGENCY
                dataString = LangData.GetStringText("menu_emergency");
                dataWhite.SetActive(false);
                dataYellow.SetActive(true);
                break;
            case 16: //EMERGENCY DEPARTURE / ARRIVAL
                dataString = LangData.GetStringText("menu_emergency");
                dataWhite.SetActive(false);
                dataRed.SetActive(true);
                break;
            case 17: //EMERGENCY TAXI TO GATE
                dataString = LangData.GetStringText("menu_emergency");
                dataWhite.SetActive(false);
                dataYellow.SetActive(true);
                break;
            case 18: //EMERGENCY TAXI TO RUNWAY
                dataString = LangData.GetStringText("menu_emergency");
                dataWhite.SetActive(false);
                dataYellow.SetActive(true);
                break;
        }
        if (dataString != string.Empty)
        {
            dataText.text = dataString;
        }
    }
    /// <summary>
    /// The Lamps object marks the row as needing attention when isAlert is true.
    /// </summary>
    public void SetAlert(int index, bool isAlert)
    {
        dataList[index].transform.Find("Lamps").gameObject.SetActive(isAlert);
    }
    public void SetIndex(int index, bool isPos)
    {
        dataList[index].transform.Find("Select").gameObject.SetActive(isPos);
    }

    /// <summary>
    /// The timer shows only for acfStatus 5. Its bar is scaled horizontally to gateTime /
    /// gateMaxTime, clamped to the range 0 to 1; for example, 30 of 120 gives 0.25. A max of zero
    /// or less, or a gateTime above the max, leaves the bar unchanged.
    /// </summary>
    public void SetTimer(int index, int acfStatus, float gateTime, float gateMaxTime)
    {
        GameObject gateTimer = dataList[index].transform.Find("Timer").gameObject;
        if (acfStatus != 5)
        {
            // SetActive is called only on a real change of visibility.
            if (gateTimer.activeSelf)
            {
                gateTimer.SetActive(false);
            }
        }
        else
        {
            if (!gateTimer.activeSelf)
            {
                gateTimer.SetActive(true);
            }

            if ((gateMaxTime > 0.0f) && (gateTime <= gateMaxTime))
            {
                GameObject bkgObj = gateTimer.transform.Find("levelbar_min").gameObject;
                Vector3 barScale = bkgObj.transform.localScale;
                float barMax = 1.0f;
                float barPos = (gateTime * barMax) / gateMaxTime;

                if (barPos < 0.0f)
                {
                    barPos = 0.0f;
                }
                if (barPos > barMax)
                {
                    barPos = barMax;
                }
                bkgObj.transform.localScale = new Vector3(barPos, barScale.y, barScale.z);
            }
        }
    }
    /// <summary>
    /// Appends a title instance under dataPos. When called from the title callback during ListFill,
    /// the title lands just before the row about to be created.
    /// </summary>
    public void SetTitle(string titleString)
    {
        titleList.Add(Instantiate(dataTitle, dataPos));
        int maxPos = titleList.Count;
        FlightBoardTitle titleCtr = titleList[maxPos - 1].GetComponent<FlightBoardTitle>();
        titleCtr.SetTitle(titleString);
        titleList[maxPos - 1].SetActive(true);
    }

    /// <summary>
    /// The index comes from FlightBoardItem. Clicks are ignored while the board is locked by
    /// SetActive(false).
    /// </summary>
    public void Clicked(int clickIndex)
    {
        if (!isLocked)
        {
            processCell(clickIndex);
        }
    }
}
