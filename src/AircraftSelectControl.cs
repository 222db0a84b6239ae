/*
 * Runs the aircraft and livery selection screen for the current airport. It loads an aircraft list
 * prefab, builds one row per aircraft and one row per livery of the chosen aircraft, and shows a
 * 3D model textured for the chosen livery. Each livery has a per-airport on/off flag kept as a
 * string of "0"/"1" characters in ZPlayerPrefs, one character per airport index. Toggling, buying
 * and SelectAll rewrite only the current airport's character. Row callbacks (AircraftSelect,
 * LiverySelect, LiveryToggle) feed back into AircraftDataSet and AircraftModelLoad, which tear
 * down and rebuild the rows and the model. FadeEnd and NextScreen, hooked to the fade, handle
 * unlocking input and loading the next scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AircraftSelectControl : MonoBehaviour
{
    public ControlButton[] buttonList;
    public Text titleText;
    public ScrollRect mainPanel;
    public ScrollRect liveryPanel;
    public PurchaseWindow wndPurchase;
    public GameObject purchaseObjects;
    public Text priceText;
    public GameObject simpleAircraftItems;
    public ControlButton simpleAircraftButton;
    public ControlButton detailedAircraftButton;
    public Transform mainPanelForm;
    public Transform liveryPanelForm;
    public Transform aircraftPosition;
    public GameObject[] aircraftListField;
    public GameObject liveryListField;
    public FadeControl fadeControl;
    public LoadingBar loadingBar;
    public AudioSource cashSnd;
    public AudioSource coinSnd;
    public AudioSource clickSnd;

    /// <summary>
    /// Makes the one-time setup in Update run only once.
    /// </summary>
    bool isInit = false;
    AsyncOperation async;
    /// <summary>
    /// Picks the scene that NextScreen loads after fading out. Only 0 (AirportSelect) does
    /// anything.
    /// </summary>
    int exitCode = 0;
    GameObject aircraftListObject;
    SceneData aircraftListData;
    bool isDetailedAircraft;
    /// <summary>
    /// Index into aircraftListData.aircraftData. The row index equals the data index because rows
    /// are created in data order from an empty list.
    /// </summary>
    int currentAircraftIndex;
    int currentAircraftLivery;
    GameObject aircraftObject;
    List<GameObject> aircraftList = new List<GameObject>();
    List<GameObject> liveryList = new List<GameObject>();
    /// <summary>
    /// Renderers whose material textures were replaced on the current model. AircraftModelUnload
    /// destroys their material instances.
    /// </summary>
    List<Renderer> mainMaterials = new List<Renderer>();
    
    void Start()
    {
        Time.timeScale = 1.0F;
        MainVars.WindowLocked = false;
        // Input stays locked until something else clears it. WindowCheck therefore leaves every
        // control disabled at first.
        MainVars.InputLocked = true;
        MainVars.GamePaused = false;

        // Without the started flag the screen sends the player to the intro scene instead of
        // setting itself up.
        if (MainVars.started)
        {
            QualitySettings.SetQualityLevel(2, true);
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            Application.targetFrameRate = 30;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Resources.UnloadUnusedAssets();
            AudioListener.volume = 1.0F;
            // Audio is paused outright when the master volume is zero or negative.
            AudioListener.pause = MainVars.masterVolume <= 0.0F;
            fadeControl.SetControl(FadeEnd, NextScreen);
            loadingBar.SetControl(DataLoad);
            titleText.text = MainVars.AirportData[MainVars.CurrentAirport].airportName;
            wndPurchase.SetControl(WindowCheck, PurchaseAircraft, null);
        }
        else
            SceneManager.LoadScene("intro_message");
    }

    void Update()
    {
        // Setup is done here and not in Start, and it waits until MainVars.started is true.
        if (MainVars.started && !isInit)
        {
            isInit = true;
            // Legacy airports hide the simple/detailed switch and are forced to the detailed
            // aircraft type (1).
            simpleAircraftItems.SetActive(!MainVars.AirportData[MainVars.CurrentAirport].isLegacy);
            if (MainVars.AirportData[MainVars.CurrentAirport].isLegacy)
                MainVars.AirportData[MainVars.CurrentAirport].aircraftType = 1;
            AircraftLoad(MainVars.AirportData[MainVars.CurrentAirport].aircraftType > 0, true);
            fadeControl.FadeIn();
            WindowCheck();
            GPGSManager.CloudRead();
        }
    }

    /// <summary>
    /// Also clears the livery rows and the model through LiveryClear before destroying the list
    /// prefab and the aircraft rows.
    /// </summary>
    void AircraftClear()
    {
        LiveryClear();
        if (aircraftListObject != null)
            Destroy(aircraftListObject);
        for (int i = 0; i < aircraftList.Count; i++)
        {
            if (aircraftList[i] != null)
                Destroy(aircraftList[i]);
            aircraftList[i] = null;
        }
        aircraftListData = null;
        aircraftList.Clear();
    }

    void LiveryClear()
    {
        AircraftModelUnload();
        for (int i = 0; i < liveryList.Count; i++)
        {
            if (liveryList[i] != null)
                Destroy(liveryList[i]);
            liveryList[i] = null;
        }
        liveryList.Clear();
    }

    /// <summary>
    /// A true isLegacy loads the list from the Detailed folder, and false loads it from the Normal
    /// folder. With resetIndex the selection goes back to the first aircraft, because
    /// currentAircraftIndex is set to i while no rows exist yet, which is i = 0.
    /// </summary>
    void AircraftLoad(bool isLegacy, bool resetIndex)
    {
        float scrollPos = 0;
        AircraftClear();
        if (isLegacy)
            aircraftListObject = ResourceData.ObjectLoad("Aircraft/AircraftList/Detailed/" + MainVars.AirportData[MainVars.CurrentAirport].aircraftList + "Menu");
        else
            aircraftListObject = ResourceData.ObjectLoad("Aircraft/AircraftList/Normal/" + MainVars.AirportData[MainVars.CurrentAirport].aircraftList + "Menu");
        aircraftListData = aircraftListObject.transform.Find("Liveries").GetComponent<SceneData>();
        aircraftListData.StartUp();
        for (int i = 0; i < aircraftListData.aircraftData.Count; i++)
        {
            int j = aircraftList.Count;
            if (resetIndex && j == 0)
                currentAircraftIndex = i;
            // Remembers the row position of the selected aircraft so the panel can be scrolled to
            // it.
            if (currentAircraftIndex == i)
                scrollPos = j;
            // Aircraft with comments use the second row prefab, which presumably has room for the
            // extra line.
            if (aircraftListData.aircraftData[i].comments == string.Empty)
                aircraftList.Add(Instantiate(aircraftListField[0], mainPanelForm));
            else
                aircraftList.Add(Instantiate(aircraftListField[1], mainPanelForm));
            aircraftList[j].GetComponent<AircraftSelectItemControl>().ItemSet(j, currentAircraftIndex == i, aircraftListData.aircraftData[j].aircraftModel, aircraftListData.aircraftData[i].comments, AircraftSelect);
        }
        // Maps the selected row to a scroll position where 1 is the top. With 5 rows and row 2
        // selected this gives 1 - 2/4 = 0.5. A single row or an empty list stays at the top.
        if (aircraftList.Count > 1)
            mainPanel.verticalNormalizedPosition = 1.0F - scrollPos / (aircraftList.Count - 1);
        else
            mainPanel.verticalNormalizedPosition = 1.0F;

        // Keeps the simple/detailed buttons and isDetailedAircraft in step with the list that was
        // just loaded.
        isDetailedAircraft = isLegacy;
        simpleAircraftButton.buttonSelected = !isLegacy;
        detailedAircraftButton.buttonSelected = isLegacy;
        simpleAircraftButton.ButtonSet();
        detailedAircraftButton.ButtonSet();
        AircraftDataSet();
    }

    /// <summary>
    /// Rebuilds the livery rows for currentAircraftIndex and always starts on livery 0. The panel
    /// therefore scrolls to the top, and this method ends by loading the model for that livery.
    /// </summary>
    void AircraftDataSet()
    {
        float scrollPos = 0;
        currentAircraftLivery = 0;
        LiveryClear();
        for (int j = 0; j < aircraftListData.aircraftData[currentAircraftIndex].liveries.Count; j++)
        {
            // One-based length that the flag string must reach for the current airport. For
            // airport 2, i = 3 and the flag is the character at index 2.
            int i = MainVars.CurrentAirport + 1;
            string s1 = aircraftListData.aircraftData[currentAircraftIndex].liveries[j].productID;
            string s2 = string.Empty;
            bool isSelectable = true;
            // A productID ending in "_0" gets no option checkbox. IDs of two characters or fewer
            // are always selectable.
            if (s1.Length > 2)
                isSelectable = s1.Substring(s1.Length - 2, 2) != "_0";
            if (ZPlayerPrefs.HasKey("UATC.aircraftlist." + s1))
                s2 = ZPlayerPrefs.GetString("UATC.aircraftlist." + s1);
            // Pads missing airport flags with "1" and saves them. For example, a stored "1" at
            // airport 2 becomes "111", so new airports default to on.
            if (s2.Length < i)
            {
                for (int k = i - s2.Length; k > 0; k--)
                    s2 += "1";
                ZPlayerPrefs.SetString("UATC.aircraftlist." + s1, s2);
            }
            // A livery counts as selected only when it is owned and its flag for this airport is
            // "1".
            aircraftListData.aircraftData[currentAircraftIndex].liveries[j].Selected = (StoreManager.IsOwn(s1) && s2.Substring(i - 1, 1) == "1");
            int l = liveryList.Count;
            if (currentAircraftLivery == j)
                scrollPos = l;
            liveryList.Add(Instantiate(liveryListField, liveryPanelForm));
            // The row is locked (last bool) whenever the product is not owned.
            liveryList[l].GetComponent<AircraftLiveryItemControl>().ItemSet(l, isSelectable, currentAircraftLivery == j,
                aircraftListData.aircraftData[currentAircraftIndex].liveries[j].Selected, !StoreManager.IsOwn(s1),
                ResourceData.SpriteLoad("Aircraft/Logos/" + aircraftListData.aircraftData[currentAircraftIndex].liveries[j].ICAO),
                aircraftListData.aircraftData[currentAircraftIndex].liveries[j].comments, LiveryToggle, LiverySelect);
            
        }
        if (liveryList.Count > 1)
            liveryPanel.verticalNormalizedPosition = 1.0F - scrollPos / (liveryList.Count - 1);
        else
            liveryPanel.verticalNormalizedPosition = 1.0F;

        // The purchase controls and the price are shown for the livery that is selected, which is
        // livery 0 here.
        purchaseObjects.SetActive(!StoreManager.IsOwn(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID));
        priceText.text = "$" + StoreManager.GetItemPrice(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID).ToString("0");
        AircraftModelLoad();
    }

    void AircraftModelLoad()
    {
        GameObject objPos;
        // Each Textures entry names a texture (or falls back to the livery's main or second
        // texture), a target child object and a material slot.
        AircraftLiveries al = aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery];
        // Always unloads the previous model first, so only one model and one set of modified
        // materials exist at a time.
        AircraftModelUnload();
        aircraftObject = ResourceData.ObjectLoad(aircraftListData.aircraftData[currentAircraftIndex].meshPath + al.objectPrefix, aircraftPosition);
        // The world position is reset to the origin even though the model is parented under
        // aircraftPosition.
        aircraftObject.transform.position = new Vector3(0F, 0F, 0.0F);
        aircraftObject.SetActive(true);
        // Textures are applied under a child named "Object" when one exists, and to the root
        // otherwise.
        Transform objModel = aircraftObject.transform.Find("Object");
        if (objModel != null)
            objPos = objModel.gameObject;
        else
            objPos = aircraftObject;
        for (int i = 0; i < al.Textures.Length; i++)
        {
            int j = mainMaterials.Count;
            Texture texture;
            if (al.Textures[i].texturePath == string.Empty)
            {
                if (al.Textures[i].useSecondTexture)
                    texture = ResourceData.TextureLoad(al.mainTexture2);
                else
                    texture = ResourceData.TextureLoad(al.mainTexture);
            }
            else
                texture = ResourceData.TextureLoad(al.Textures[i].texturePath);
            // An empty object path targets the model root (or "Object") itself, and otherwise a
            // ";"-separated child path is resolved by GetObjectIn.
            if (al.Textures[i].aircraftObject == string.Empty)
                mainMaterials.Add(objPos.GetComponent<Renderer>());
            else
                mainMaterials.Add(GetObjectIn(objPos, al.Textures[i].aircraftObject).GetComponent<Renderer>());
            // Renderer.materials returns per-renderer material instances, so the texture change
            // affects only this model. Those instances are destroyed in AircraftModelUnload.
            mainMaterials[j].materials[al.Textures[i].materialIndex].SetTexture("_MainTex", texture);
        }
    }

    /// <summary>
    /// Destroys the material instances and the Renderer components collected by AircraftModelLoad,
    /// then the model itself. Renderers that are already gone are skipped.
    /// </summary>
    void AircraftModelUnload()
    {
        for (int i = 0; i < mainMaterials.Count; i++)
        {
            if (mainMaterials[i] != null)
            {
                for (int j = 0; j < mainMaterials[i].materials.Length; j++)
                    Destroy(mainMaterials[i].materials[j]);
                Destroy(mainMaterials[i]);
            }
        }
        mainMaterials.Clear();
        if (aircraftObject != null)
            Destroy(aircraftObject);
        aircraftObject = null;
    }

    /// <summary>
    /// Does nothing if the requested type is already shown. Otherwise it stores the type on the
    /// airport and reloads the list from its first aircraft.
    /// </summary>
    public void AircraftTypeSet(bool isLegacy)
    {
        if (isDetailedAircraft != isLegacy)
        {
            if (isLegacy)
                MainVars.AirportData[MainVars.CurrentAirport].aircraftType = 1;
            else
                MainVars.AirportData[MainVars.CurrentAirport].aircraftType = 0;
            AircraftLoad(isLegacy, true);
        }
    }

    /// <summary>
    /// Reselecting the current aircraft is ignored. Otherwise the highlight moves and the liveries
    /// and model are rebuilt.
    /// </summary>
    public void AircraftSelect(int itemIndex)
    {
        if (currentAircraftIndex != itemIndex)
        {
            currentAircraftIndex = itemIndex;
            for (int i = 0; i < aircraftList.Count; i++)
                aircraftList[i].GetComponent<AircraftSelectItemControl>().ItemSet(currentAircraftIndex == i);
            AircraftDataSet();
            if (clickSnd != null)
                clickSnd.Play();
        }
    }

    /// <summary>
    /// Reselecting the current livery is ignored. Otherwise it updates the highlight, the purchase
    /// controls, the price and the model, without rebuilding the rows.
    /// </summary>
    public void LiverySelect(int itemIndex)
    {
        if (currentAircraftLivery != itemIndex)
        {
            currentAircraftLivery = itemIndex;
            for (int i = 0; i < liveryList.Count; i++)
                liveryList[i].GetComponent<AircraftLiveryItemControl>().ItemSet(currentAircraftLivery == i);
            purchaseObjects.SetActive(!StoreManager.IsOwn(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID));
            priceText.text = "$" + StoreManager.GetItemPrice(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID).ToString("0");
            AircraftModelLoad();
            if (clickSnd != null)
                clickSnd.Play();
        }
    }

    /// <summary>
    /// Flips the livery's selected state and its checkbox, then rewrites its flag string. Only the
    /// character at the current airport is replaced, and the others are copied. Toggling a livery
    /// other than the current one also selects it, and LiverySelect then plays the click sound.
    /// </summary>
    public void LiveryToggle(int itemIndex)
    {
        string productID = aircraftListData.aircraftData[currentAircraftIndex].liveries[itemIndex].productID;
        string storedFlags = ZPlayerPrefs.GetString("UATC.aircraftlist." + productID);
        string newFlags = string.Empty;
        aircraftListData.aircraftData[currentAircraftIndex].liveries[itemIndex].Selected = !aircraftListData.aircraftData[currentAircraftIndex].liveries[itemIndex].Selected;
        liveryList[itemIndex].GetComponent<AircraftLiveryItemControl>().ItemSelect(aircraftListData.aircraftData[currentAircraftIndex].liveries[itemIndex].Selected, false);
        // The rebuilt string is as long as the stored one. AircraftDataSet has already padded it
        // to cover the current airport.
        for (int i = 0; i < storedFlags.Length; i++)
        {
            if (i == MainVars.CurrentAirport)
            {
                if (aircraftListData.aircraftData[currentAircraftIndex].liveries[itemIndex].Selected)
                    newFlags += "1";
                else
                    newFlags += "0";
            }
            else
                newFlags += storedFlags.Substring(i, 1);
        }
        ZPlayerPrefs.SetString("UATC.aircraftlist." + productID, newFlags);
        if (itemIndex == currentAircraftLivery)
        {
            if (clickSnd != null)
                clickSnd.Play();
        }
        else
            LiverySelect(itemIndex);
    }

    /// <summary>
    /// Enables every panel, button and row only when neither WindowLocked nor InputLocked is set.
    /// It runs after fades and purchase window changes so the controls follow those flags.
    /// </summary>
    public void WindowCheck()
    {
        mainPanel.enabled = (!MainVars.WindowLocked && !MainVars.InputLocked);
        liveryPanel.enabled = (!MainVars.WindowLocked && !MainVars.InputLocked);
        for (int i = 0; i < buttonList.Length; i++)
        {
            if (buttonList[i] != null)
            {
                buttonList[i].buttonActive = (!MainVars.WindowLocked && !MainVars.InputLocked);
                buttonList[i].ButtonSet();
            }
        }
        for (int i = 0; i < aircraftList.Count; i++)
            aircraftList[i].GetComponent<Button>().interactable = (!MainVars.WindowLocked && !MainVars.InputLocked);
        for (int i = 0; i < liveryList.Count; i++)
        {
            liveryList[i].GetComponent<Button>().interactable = (!MainVars.WindowLocked && !MainVars.InputLocked);
            liveryList[i].transform.Find("OptionField").GetComponent<Button>().interactable = (!MainVars.WindowLocked && !MainVars.InputLocked);
        }
    }

    public void FadeEnd()
    {
        WindowCheck();
    }

    public void PrevScreen()
    {
        exitCode = 0;
        fadeControl.FadeOut();
        WindowCheck();
    }

    /// <summary>
    /// When cash is short, the window is opened with the missing amount. For example, a price of
    /// 500 with 300 cash opens it with 200. Otherwise the purchase is made at once.
    /// </summary>
    public void PurchaseWindow()
    {
        if (StoreManager.GetCash() < StoreManager.GetItemPrice(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID))
        {
            float price = StoreManager.GetItemPrice(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID) - StoreManager.GetCash();
            wndPurchase.WindowOpen(price);
        }
        else
            MakePurchase();
    }

    /// <summary>
    /// Callback from the purchase window. If cash is still below the price, it plays the coin sound
    /// and saves, and otherwise it buys.
    /// </summary>
    public void PurchaseAircraft()
    {
        if (StoreManager.GetCash() < StoreManager.GetItemPrice(aircraftListData.aircraftData[currentAircraftIndex].liveries[currentAircraftLivery].productID))
        {
            if (coinSnd != null)
                coinSnd.Play();
            MainVars.SaveVars(true);
        }
        else
            MakePurchase();
    }

    /// <summary>
    /// Buys the current livery, turns it on and unlocks its row through forceUnlock, hides the
    /// purchase controls, and sets this airport's flag to "1" before saving.
    /// </summary>
    void MakePurchase()
    {
        int j = currentAircraftLivery;
        string s1 = aircraftListData.aircraftData[currentAircraftIndex].liveries[j].productID;
        string s2 = ZPlayerPrefs.GetString("UATC.aircraftlist." + s1);
        string s3 = string.Empty;
        StoreManager.BuyProduct(s1);
        if (cashSnd != null)
            cashSnd.Play();
        aircraftListData.aircraftData[currentAircraftIndex].liveries[j].Selected = true;
        liveryList[j].GetComponent<AircraftLiveryItemControl>().ItemSelect(true, true);
        purchaseObjects.SetActive(false);
        for (int i = 0; i < s2.Length; i++)
        {
            if (i == MainVars.CurrentAirport)
            {
                if (aircraftListData.aircraftData[currentAircraftIndex].liveries[j].Selected)
                    s3 += "1";
                else
                    s3 += "0";
            }
            else
                s3 += s2.Substring(i, 1);
        }
        ZPlayerPrefs.SetString("UATC.aircraftlist." + s1, s3);
        MainVars.SaveVars(true);
    }

    /// <summary>
    /// Runs when the fade-out ends. It destroys all rows and the model before starting the
    /// asynchronous load of the next scene.
    /// </summary>
    public void NextScreen()
    {
        AircraftClear();
        switch (exitCode)
        {
            case 0:
                async = SceneManager.LoadSceneAsync("AirportSelect");
                // The loading bar then polls DataLoad, which reads the progress of this operation.
                loadingBar.Open();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Works as a toggle. If any owned livery is on, every owned livery is turned off, and
    /// otherwise every owned livery is turned on. Unowned liveries are set on, but their locked
    /// rows still show the unselected sprite. Each flag string changes only at the current airport.
    /// </summary>
    public void SelectAll()
    {
        bool isSelected = true;
        for (int i = 0; i < liveryList.Count; i++)
        {
            if (aircraftListData.aircraftData[currentAircraftIndex].liveries[i].Selected && StoreManager.IsOwn(aircraftListData.aircraftData[currentAircraftIndex].liveries[i].productID))
            {
                isSelected = false;
                break;
            }
        }
        for (int i = 0; i < liveryList.Count; i++)
        {
            string productID = aircraftListData.aircraftData[currentAircraftIndex].liveries[i].productID;
            string storedFlags = ZPlayerPrefs.GetString("UATC.aircraftlist." + productID);
            string newFlags = string.Empty;
            if (StoreManager.IsOwn(aircraftListData.aircraftData[currentAircraftIndex].liveries[i].productID))
                aircraftListData.aircraftData[currentAircraftIndex].liveries[i].Selected = isSelected;
            else
                aircraftListData.aircraftData[currentAircraftIndex].liveries[i].Selected = true;
            liveryList[i].GetComponent<AircraftLiveryItemControl>().ItemSelect(aircraftListData.aircraftData[currentAircraftIndex].liveries[i].Selected, false);
            for (int j = 0; j < storedFlags.Length; j++)
            {
                if (j == MainVars.CurrentAirport)
                {
                    if (aircraftListData.aircraftData[currentAircraftIndex].liveries[i].Selected)
                        newFlags += "1";
                    else
                        newFlags += "0";
                }
                else
                    newFlags += storedFlags.Substring(j, 1);
            }
            ZPlayerPrefs.SetString("UATC.aircraftlist." + productID, newFlags);
        }
    }

    public void DataLoad()
    {
        loadingBar.SetValue(async.progress);
    }

    /// <summary>
    /// Follows a ";"-separated path of child names from mainObj. For example, "Body;Wing" finds
    /// "Body" and then "Wing" under it. A name without ";" is a direct child lookup.
    /// </summary>
    GameObject GetObjectIn(GameObject mainObj, string objName)
    {
        GameObject found = null;
        string restPath = objName;
        string childName = string.Empty;
        int separator = restPath.IndexOf(";", StringComparison.Ordinal);
        while (separator >= 0)
        {
            childName = restPath.Substring(0, separator);
            restPath = restPath.Substring(separator + 1);
            if (found != null)
                found = found.transform.Find(childName).gameObject;
            else
                found = mainObj.transform.Find(childName).gameObject;
            separator = restPath.IndexOf(";", StringComparison.Ordinal);
        }
        if (found != null)
            found = found.transform.Find(restPath).gameObject;
        else
            found = mainObj.transform.Find(restPath).gameObject;
        return found;
    }
}
