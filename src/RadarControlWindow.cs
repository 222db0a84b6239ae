/*
 * Radar map window on a pinch-zoom scroll area that plots gates, runway and area titles, aircraft
 * markers and track buttons. RadarSet builds the static markers from a GateList and the inspector
 * arrays and stores three callbacks; RadarClear destroys everything that was built. Aircraft are
 * added, moved and removed by list index. SetGateTag and SetRunwayTag replace the current tag
 * buttons and track overlay for one flight, and button presses come back through GatePressed,
 * GateTrackPressed and RunwayTrackPressed to those callbacks. CheckInit applies the starting zoom
 * and gate titles once after each RadarSet, on the first open or centering.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RadarControlWindow : MonoBehaviour
{
    public delegate void ControlFunction();
    public delegate void GateFunction(int cTindex, int cTrack);
    public delegate void RunwayFunction(int value1, int value2, string cTitle);

    /// <summary>
    /// Describes one track button: its placement, its labels, the overlay sprite path and the
    /// values passed on when it is pressed. A non-empty buttonLine2 picks the two-line button
    /// prefab. On runway tracks, aircraftUpper or aircraftLower place the button from the aircraft
    /// plot's position with a 40-unit y offset instead of using buttonPosition.
    /// </summary>
    [System.Serializable]
    public class RadarTracks
    {
        public bool aircraftUpper;
        public bool aircraftLower;
        public Vector2 buttonPosition;
        public bool defaultButton = true;
        public string trackID = string.Empty;
        public int trackValue1 = -1;
        public int trackValue2 = -1;
        public string trackMap = string.Empty;
        public string buttonLine1 = string.Empty;
        public string buttonLine2 = string.Empty;
    }

    /// <summary>
    /// Holds one runway side: up to two end labels, each skipped when its title is empty, which
    /// share one prefab choice and one angle, plus the track buttons that SetRunwayTag uses. The
    /// runways array is indexed by activeSide.
    /// </summary>
    [System.Serializable]
    public class AirportRWY
    {
        public Vector2 rwy0Position;
        public Vector2 rwy1Position;
        public string rwy0Title = string.Empty;
        public string rwy1Title = string.Empty;
        public bool titleBlack;
        public float titleAngle;
        public RadarTracks[] RWYData;
    }

    /// <summary>
    /// Describes a free-standing map label. Unlike runway titles, it is built even when titleText
    /// is empty.
    /// </summary>
    [System.Serializable]
    public class AirportTitles
    {
        public Vector2 titlePosition;
        public string titleText = string.Empty;
        public bool titleBlack;
        public float titleAngle;
    }

    /// <summary>
    /// Wraps one cloned aircraft marker together with its RadarPlot; the constructor activates the
    /// clone.
    /// </summary>
    public class RadarFields
    {
        public GameObject radarObject;
        public RadarPlot radarPlot;

        public RadarFields(GameObject obj)
        {
            radarObject = obj;
            radarPlot = obj.GetComponent<RadarPlot>();
            radarObject.SetActive(true);
        }
    }

    public class RadarGates
    {
        public GameObject gateObject;
        public RadarGate gateControl;
        public string gateName = string.Empty;

        /// <summary>
        /// anchoredPosition is the negation of posX and posY; for example, posX 100 and posY -50
        /// give (-100, 50). The visible title is set later by InitTitle, not here.
        /// </summary>
        public RadarGates(int gIndex, string gName, float posX, float posY, GameObject obj, RadarGate.ClickFunction gPress)
        {
            gateName = gName;

            gateObject = obj;
            gateControl = obj.GetComponent<RadarGate>();
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0 - posX, 0 - posY, 0);
            gateObject.SetActive(true);
            gateControl.GateStart(gIndex, gPress);
        }

        /// <summary>
        /// Called only from CheckInit, so gate labels show their names only after the first open or
        /// centering that follows RadarSet.
        /// </summary>
        public void InitTitle()
        {
            gateControl.SetTitle(gateName);
        }
    }

    public class RadarButtons
    {
        public GameObject buttonObject;
        public RadarButton buttonControl;

        /// <summary>
        /// Uses the same negated placement as gates. bIndex goes to ButtonStart with the click
        /// handler, and both track handlers read their argument as an index into the track array
        /// the button was built from.
        /// </summary>
        public RadarButtons(GameObject obj, int bIndex, float posX, float posY, string line1, string line2, RadarButton.ClickFunction bFunction)
        {
            buttonObject = obj;
            buttonControl = obj.GetComponent<RadarButton>();
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(0 - posX, 0 - posY, 0);
            buttonObject.SetActive(true);
            buttonControl.ButtonStart(bIndex, line1, line2, bFunction);
        }
    }

    bool isDrawing;
    /// <summary>
    /// Set by SetActive(false); while it is set, SetClick ignores aircraft clicks.
    /// </summary>
    bool isLocked;
    bool isOpened;

    /// <summary>
    /// Scales world and plot coordinates into map units. For example, a gate at world x 50 with
    /// scale 2 gets posX 100 and is anchored at x -100.
    /// </summary>
    public float radarScale = 2;

    public Vector2 radarSize;
    public RectTransform contentRect;
    public RectTransform mapRect;

    public RadarTracks[] gateTracks;
    public AirportRWY[] runways;
    public string[] runwayMaps;

    public AirportTitles[] airportTitles;

    public GameObject aircraftFolder;
    public GameObject gatesFolder;
    public GameObject runwaysFolder;

    public GameObject aircraftObject;
    public GameObject gateObject;
    public GameObject rwyTitleObject;
    public GameObject rwyTitleBlackObject;
    public GameObject button1Object;
    public GameObject button2Object;

    public Image mapLocation;
    public Image trackLocation;
    public Image runwayLocation;
    public Sprite transparentSprite;

    public GameObject titleObject;
    public Text titleText;
    /// <summary>
    /// Set to 0 when no tag is shown, 1 for gate tags and 2 for runway tags.
    /// </summary>
    public int tagIndex;

    public string mainMap = string.Empty;
    public float minZoom = 0.4f;
    public float maxZoom = 2f;
    public float zoomLerp = 5;

    /// <summary>
    /// Holds the last aircraft index reported through SetClick while unlocked. It starts at -1, and
    /// nothing in this class resets it.
    /// </summary>
    public int radarClick = -1;

    GameObject windowObject = null;

    ControlFunction controlFunction;
    GateFunction gateFunction;
    RunwayFunction runwayFunction;

    PinchableScrollRect scrollArea;

    bool isInit = true;
    List<RadarFields> aircraftList = new List<RadarFields>();
    /// <summary>
    /// Gets one entry per non-null gate, so a list position can differ from the GateList index the
    /// gate was started with. SetGateTag reads statusList by list position.
    /// </summary>
    protected readonly List<RadarGates> gateList = new List<RadarGates>();
    List<RadarButtons> buttonList = new List<RadarButtons>();
    List<GameObject> rwyList = new List<GameObject>();

    /// <summary>
    /// Index into both runways and runwayMaps, chosen by SetRunway; it defaults to 0.
    /// </summary>
    int activeSide;
    /// <summary>
    /// Set to -1 when no track is chosen. The tag methods set it to 0, GateTrackPressed sets it to
    /// a track's trackValue1, and GatePressed passes it on.
    /// </summary>
    int currentTrack = -1;

    /// <summary>
    /// Stored by WindowOpen; it decides whether WindowClose(true) actually closes the window.
    /// </summary>
    bool closeSelect;

    /// <summary>
    /// Gates and labels are appended to the existing lists, so calling this again without
    /// RadarClear keeps the earlier objects as well.
    /// </summary>
    public void RadarSet(ControlFunction ctrFunction, GateFunction gteFunction, GateList gates, RunwayFunction rwyFunction)
    {
        int ind;

        // A rebuilt map gets its zoom and gate titles set up again on the next open.
        isInit = true;
        windowObject = transform.Find("Window").gameObject;
        scrollArea = windowObject.GetComponent<PinchableScrollRect>();

        if (mainMap != string.Empty)
        {
            // The map sprite is replaced only when mainMap is non-empty; otherwise the image keeps
            // its current sprite.
            mapLocation.sprite = ResourceData.SpriteLoad(mainMap);
        }
        contentRect.sizeDelta = radarSize;
        mapRect.sizeDelta = radarSize;

        controlFunction = ctrFunction;
        gateFunction = gteFunction;
        runwayFunction = rwyFunction;

        ind = 0;
        for (int i = 0; i < gates.gateList.Length; i++)
        {
            if (gates.gateList[i] != null)
            {
                // Gate world x and z become map x and y, scaled by radarScale. For example, z 30
                // with scale 2 gives posY 60, anchored at y -60. The GateList index i, not the
                // list position, goes to GateStart with GatePressed.
                gateList.Add(new RadarGates(i, gates.gateList[i].gateName, gates.gateList[i].transform.position.x * radarScale, gates.gateList[i].transform.position.z * radarScale, Instantiate(gateObject, gatesFolder.transform), GatePressed));
            }
        }

        for (int i = 0; i < runways.Length; i++)
        {
            if (runways[i].rwy0Title != string.Empty)
            {
                // ind is taken before Add, so it points at the clone that is added next.
                ind = rwyList.Count;
                if (runways[i].titleBlack)
                {
                    rwyList.Add(Instantiate(rwyTitleBlackObject, runwaysFolder.transform));
                }
                else
                {
                    rwyList.Add(Instantiate(rwyTitleObject, runwaysFolder.transform));
                }
                rwyList[ind].GetComponent<MenuLabel>().SetText(runways[i].rwy0Title);
                rwyList[ind].GetComponent<RectTransform>().anchoredPosition = new Vector3(0 - runways[i].rwy0Position.x, 0 - runways[i].rwy0Position.y, 0);
                rwyList[ind].transform.localEulerAngles = new Vector3(0, 0, runways[i].titleAngle);
                rwyList[ind].SetActive(true);
            }

            // Handles the opposite end of the same runway, with the same prefab choice and angle.
            if (runways[i].rwy1Title != string.Empty)
            {
                ind = rwyList.Count;
                if (runways[i].titleBlack)
                {
                    rwyList.Add(Instantiate(rwyTitleBlackObject, runwaysFolder.transform));
                }
                else
                {
                    rwyList.Add(Instantiate(rwyTitleObject, runwaysFolder.transform));
                }
                rwyList[ind].GetComponent<MenuLabel>().SetText(runways[i].rwy1Title);
                rwyList[ind].GetComponent<RectTransform>().anchoredPosition = new Vector3(0 - runways[i].rwy1Position.x, 0 - runways[i].rwy1Position.y, 0);
                rwyList[ind].transform.localEulerAngles = new Vector3(0, 0, runways[i].titleAngle);
                rwyList[ind].SetActive(true);
            }
        }

        // Area titles share the runway label list, so RadarClear destroys them too.
        for (int i = 0; i < airportTitles.Length; i++)
        {
            ind = rwyList.Count;
            if (airportTitles[i].titleBlack)
            {
                rwyList.Add(Instantiate(rwyTitleBlackObject, runwaysFolder.transform));
            }
            else
            {
                rwyList.Add(Instantiate(rwyTitleObject, runwaysFolder.transform));
            }
            rwyList[ind].GetComponent<MenuLabel>().SetText(airportTitles[i].titleText);
            rwyList[ind].GetComponent<RectTransform>().anchoredPosition = new Vector3(0 - airportTitles[i].titlePosition.x, 0 - airportTitles[i].titlePosition.y, 0);
            rwyList[ind].transform.localEulerAngles = new Vector3(0, 0, airportTitles[i].titleAngle);
            rwyList[ind].SetActive(true);
        }

        // Only the zoom limits are set here; the starting zoom is applied by CheckInit.
        scrollArea.minZoom = minZoom;
        scrollArea.maxZoom = maxZoom;
        scrollArea.zoomLerpSpeed = zoomLerp;
    }

    public void SetActive(bool actv)
    {
        // windowObject exists only after RadarSet, so this must not run before it.
        windowObject.GetComponent<ScrollRect>().enabled = actv;
        isLocked = !actv;
    }

    public void SetRunway(int tRunway)
    {
        activeSide = tRunway;
        // An empty map path shows the transparent sprite instead of loading one.
        if (runwayMaps[activeSide] == string.Empty)
        {
            runwayLocation.sprite = transparentSprite;
        }
        else
        {
            runwayLocation.sprite = ResourceData.SpriteLoad(runwayMaps[activeSide]);
        }
    }

    public void SetTrack(string trackPath)
    {
        if (trackPath == string.Empty)
        {
            trackLocation.sprite = transparentSprite;
        }
        else
        {
            trackLocation.sprite = ResourceData.SpriteLoad(trackPath);
        }
    }

    public void WindowOpen(bool cldType)
    {
        if (isOpened) return;
        isOpened = true;

        // The value is kept for WindowClose(true) to check.
        closeSelect = cldType;

        // Zoom and gate titles are set up lazily on the first open or centering after RadarSet.
        CheckInit();

        if (windowObject != null) windowObject.SetActive(true);
        if (controlFunction != null) controlFunction();
    }

    public void WindowClose(bool chkClose)
    {
        // Tags are cleared on every call, even when the window stays open.
        ClearTags();
        if (isOpened)
        {
            // When chkClose is false, the window always closes. When it is true, the window closes
            // only if it was opened with cldType true.
            if (!chkClose || (chkClose && closeSelect))
            {
                isOpened = false;
                if (windowObject != null) windowObject.SetActive(false);
                if (controlFunction != null) controlFunction();
            }
        }
    }

    public bool IsActive()
    {
        return isOpened;
    }

    /// <summary>
    /// Destroys every spawned object and empties all four lists. The callbacks and isInit are left
    /// unchanged.
    /// </summary>
    public void RadarClear()
    {
        for (int i = 0; i < aircraftList.Count; i++)
        {
            if (aircraftList[i].radarObject != null) Destroy(aircraftList[i].radarObject);
        }

        for (int i = 0; i < gateList.Count; i++)
        {
            if (gateList[i].gateObject != null) Destroy(gateList[i].gateObject);
        }

        for (int i = 0; i < buttonList.Count; i++)
        {
            if (buttonList[i].buttonObject != null) Destroy(buttonList[i].buttonObject);
        }

        for (int i = 0; i < rwyList.Count; i++)
        {
            if (rwyList[i] != null) Destroy(rwyList[i]);
        }

        aircraftList.Clear();
        gateList.Clear();
        buttonList.Clear();
        rwyList.Clear();
    }

    public void RemoveAircraft(int acfIndex)
    {
        // Later aircraft shift down by one, so the indexes used by SetPosition, SetMapCenter and
        // SetRunwayTag change. For example, after removing index 1 of 4, the old index 3 becomes
        // 2.
        if (aircraftList[acfIndex].radarObject != null) Destroy(aircraftList[acfIndex].radarObject);
        aircraftList.RemoveAt(acfIndex);
    }

    public void AddAircraft(float posX, float posY, float hdg)
    {
        int ind = aircraftList.Count;
        aircraftList.Add(new RadarFields(Instantiate(aircraftObject, aircraftFolder.transform)));
        // Plot clicks are routed to SetClick, which records radarClick unless the window is
        // locked.
        aircraftList[ind].radarPlot.SetCallback(SetClick);
        // The new marker starts with index 0 and no flight data until SetPosition is called with
        // its real index.
        aircraftList[ind].radarPlot.SetPosition(0, false, string.Empty, 0, posX * radarScale, posY * radarScale, hdg);
    }

    public void SetPosition(int cIndex, bool acType, string cFlight, int cStatus, float posX, float posY, float hdg)
    {
        // Only the position is scaled; the heading is passed through unchanged.
        aircraftList[cIndex].radarPlot.SetPosition(cIndex, acType, cFlight, cStatus, posX * radarScale, posY * radarScale, hdg);
    }

    public void SetMapCenter(int cIndex)
    {
        float xPos;
        float yPos;

        // Centering can happen before any open, so the zoom is initialized first to make
        // currentZoom valid.
        CheckInit();

        Vector2 pos = aircraftList[cIndex].radarPlot.GetPosition();
        // Centering happens only when the plot lies within the map, half its size on each side of
        // the origin.
        if (pos.x >= (0 - (radarSize.x * 0.5f)) && pos.x <= (radarSize.x * 0.5f) && pos.y >= (0 - (radarSize.y * 0.5f)) && pos.y <= radarSize.y * 0.5f)
        {
            // Turns the position into a normalized scroll value, where 0 gives 0.5. For example,
            // with radarSize.x 2000 at zoom 1 and pos.x 613, the result is 613 / (2000 - 774) +
            // 0.5 = 1.0.
            xPos = (pos.x * scrollArea.currentZoom) / ((radarSize.x * scrollArea.currentZoom) - 774) + 0.5f;
            yPos = (pos.y * scrollArea.currentZoom) / ((radarSize.y * scrollArea.currentZoom) - 600) + 0.5f;

            // Clamps both axes to 0 to 1, which is the scroll rect's normalized range.
            if (xPos < 0) xPos = 0;
            if (xPos > 1) xPos = 1;
            if (yPos < 0) yPos = 0;
            if (yPos > 1) yPos = 1;

            scrollArea.horizontalNormalizedPosition = xPos;
            scrollArea.verticalNormalizedPosition = yPos;
        }
    }

    /// <summary>
    /// Resets all tag state: gate buttons are cleared, track buttons destroyed, the overlay emptied
    /// and the title hidden. Both tag setters call this first, so only one set of tag buttons
    /// exists at a time.
    /// </summary>
    public void ClearTags()
    {
        tagIndex = 0;
        currentTrack = -1;

        for (int i = 0; i < gateList.Count; i++)
        {
            if (gateList[i].gateObject != null) gateList[i].gateControl.ClearButton();
        }

        for (int i = 0; i < buttonList.Count; i++)
        {
            if (buttonList[i].buttonObject != null) Destroy(buttonList[i].buttonObject);
        }

        buttonList.Clear();
        SetTrack(string.Empty);

        titleObject.SetActive(false);
    }

    public void SetGateTag(List<int> statusList, string flightID)
    {
        string txtTrack = string.Empty;

        ClearTags();
        tagIndex = 1;

        for (int i = 0; i < gateList.Count; i++)
        {
            // statusList needs at least gateList.Count entries and is read by list position.
            if (gateList[i].gateObject != null) gateList[i].gateControl.SetButton(statusList[i]);
        }

        // The first track's map is shown, and currentTrack starts at 0 rather than at that track's
        // trackValue1 until a track button is pressed.
        if (gateTracks.Length > 0)
        {
            currentTrack = 0;
            txtTrack = gateTracks[0].trackMap;
            for (int i = 0; i < gateTracks.Length; i++)
            {
                // An empty second line picks the one-line prefab.
                if (gateTracks[i].buttonLine2 == string.Empty)
                {
                    buttonList.Add(new RadarButtons(Instantiate(button1Object, gatesFolder.transform), i, gateTracks[i].buttonPosition.x, gateTracks[i].buttonPosition.y, gateTracks[i].buttonLine1, gateTracks[i].buttonLine2, GateTrackPressed));
                }
                else
                {
                    buttonList.Add(new RadarButtons(Instantiate(button2Object, gatesFolder.transform), i, gateTracks[i].buttonPosition.x, gateTracks[i].buttonPosition.y, gateTracks[i].buttonLine1, gateTracks[i].buttonLine2, GateTrackPressed));
                }
            }
        }

        SetTrack(txtTrack);

        titleText.text = LangData.GetStringText("menu_radar_gates") + " " + flightID;
        titleObject.SetActive(true);
    }

    public void SetRunwayTag(int acfIndex, string flightID, bool[] trkList)
    {
        string txtTrack = string.Empty;

        float newPosX;
        float newPosY;

        bool centered = false;

        ClearTags();
        tagIndex = 2;

        // Buttons come from the active runway side; with no tracks there, no buttons or overlay
        // appear, but the title is still shown.
        if (runways[activeSide].RWYData.Length > 0)
        {
            Vector2 acfPosition = aircraftList[acfIndex].radarPlot.GetPosition();

            currentTrack = 0;
            txtTrack = runways[activeSide].RWYData[0].trackMap;

            for (int i = 0; i < runways[activeSide].RWYData.Length; i++)
            {
                // With no trkList, or an index past its end, defaultButton decides. Otherwise the
                // button shows only when trkList[i] is true and the track is not a default one.
                // For example, with defaultButton true and trkList[i] true, the button is hidden;
                // with defaultButton false and trkList[i] true, it is shown.
                bool isView = runways[activeSide].RWYData[i].defaultButton;

                if (trkList != null)
                {
                    if (trkList.Length > i)
                    {
                        isView = trkList[i] && !runways[activeSide].RWYData[i].defaultButton;
                    }
                }

                if (isView)
                {
                    newPosX = runways[activeSide].RWYData[i].buttonPosition.x;
                    newPosY = runways[activeSide].RWYData[i].buttonPosition.y;
                    // Aircraft-relative buttons negate the plot position for the negated
                    // anchoring, and upper adds 40 to the final y while lower subtracts 40.
                    if (runways[activeSide].RWYData[i].aircraftUpper)
                    {
                        newPosX = 0 - acfPosition.x;
                        newPosY = 0 - acfPosition.y - 40;
                        centered = true;
                    }
                    else if (runways[activeSide].RWYData[i].aircraftLower)
                    {
                        newPosX = 0 - acfPosition.x;
                        newPosY = 0 - acfPosition.y + 40;
                        centered = true;
                    }

                    if (runways[activeSide].RWYData[i].buttonLine2 == string.Empty)
                    {
                        buttonList.Add(new RadarButtons(Instantiate(button1Object, gatesFolder.transform), i, newPosX, newPosY, runways[activeSide].RWYData[i].buttonLine1, runways[activeSide].RWYData[i].buttonLine2, RunwayTrackPressed));
                    }
                    else
                    {
                        buttonList.Add(new RadarButtons(Instantiate(button2Object, gatesFolder.transform), i, newPosX, newPosY, runways[activeSide].RWYData[i].buttonLine1, runways[activeSide].RWYData[i].buttonLine2, RunwayTrackPressed));
                    }
                }
            }
        }

        // The map is recentered on the aircraft only when an aircraft-relative button was actually
        // shown.
        if (centered) SetMapCenter(acfIndex);
        SetTrack(txtTrack);

        titleText.text = LangData.GetStringText("menu_radar_runways") + " " + flightID;
        titleObject.SetActive(true);
    }

    public bool NeedCallTakeoff()
    {
        // Returns true when the active runway side has any track buttons.
        return runways[activeSide].RWYData.Length > 0;
    }

    public void SetClick(int cIndex)
    {
        if (isLocked) return;
        radarClick = cIndex;
    }

    public void GatePressed(int cIndex)
    {
        // Passes the gate's GateList index together with the currently chosen gate track.
        if (gateFunction != null) gateFunction(cIndex, currentTrack);
    }

    public void GateTrackPressed(int tIndex)
    {
        // Only the chosen track and its overlay change here; no callback runs until a gate is
        // pressed.
        currentTrack = gateTracks[tIndex].trackValue1;
        SetTrack(gateTracks[tIndex].trackMap);
    }

    public void RunwayTrackPressed(int tIndex)
    {
        // Forwards the pressed runway track's two values and its ID.
        if (runwayFunction != null) runwayFunction(runways[activeSide].RWYData[tIndex].trackValue1, runways[activeSide].RWYData[tIndex].trackValue2, runways[activeSide].RWYData[tIndex].trackID);
    }

    void CheckInit()
    {
        // Runs once after each RadarSet: it resets the zoom to minZoom on both the scroll area and
        // the content scale, then pushes gate names to their labels.
        if (isInit)
        {
            isInit = false;
            scrollArea.currentZoom = minZoom;
            contentRect.localScale = new Vector3(minZoom, minZoom, minZoom);
            for (int i = 0; i < gateList.Count; i++)
            {
                gateList[i].InitTitle();
            }
        }
    }
}
