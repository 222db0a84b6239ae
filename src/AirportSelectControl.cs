/*
 * Drives the airport selection screen. It builds a scrollable list of one kind of airport (legacy
 * or not) from MainVars.AirportData, keeps the chosen one in MainVars.CurrentAirport, and shows
 * either its level stats and option checkboxes (when StoreManager reports it owned) or its picture
 * and unlock price. Start sets up graphics, sound and callbacks, and the first Update that sees
 * MainVars.started builds the list and fades in. Leaving the screen stores an exitCode and fades
 * out, and NextScreen, registered with fadeControl, loads the matching scene asynchronously.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AirportSelectControl : MonoBehaviour
{
    public Sprite imageUnchecked;
    public Sprite imageChecked;

    public ControlButton[] buttonList;
    public ScrollRect mainPanel;
    public PurchaseWindow wndPurchase;

    public ControlButton gameAirportButton;
    public ControlButton realAirportButton;

    public GameObject lockedObjects;
    public GameObject unlockedObjects;

    public GameObject simpleAircraftItems;
    public GameObject LegacyItems;
    public Image[] ItemCheck;

    public Transform mainPanelForm;
    public GameObject airportListField;

    public Image airportImage;
    public Image levelShield;
    public Text levelText;
    public RectTransform levelBar;
    public Text takeoffText;
    public Text missedText;
    public Text priceLabel;

    public FadeControl fadeControl;
    public LoadingBar loadingBar;

    public AudioSource cashSnd;
    public AudioSource coinSnd;
    public AudioSource clickSnd;

    /// <summary>
    /// Parallel lists: position n is the list item created n-th, and airportIndex[n] is its index
    /// in MainVars.AirportData. If airports 0, 2 and 5 match the shown kind, airportIndex is
    /// [0,2,5], and clicking item 1 selects airport 2.
    /// </summary>
    List<GameObject> airportList = new List<GameObject>();
    List<int> airportIndex = new List<int>();

    /// <summary>
    /// Makes the list build in Update run once, on the first frame where MainVars.started is true.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Set by NextScreen; DataLoad reads its progress, so DataLoad must not run before NextScreen.
    /// </summary>
    AsyncOperation async;

    /// <summary>
    /// 0 = main menu, 1 = aircraft selection, 2 = the selected airport scene; written by
    /// PrevScreen, AircraftWindow and PlayWindow and read by NextScreen.
    /// </summary>
    int exitCode;

    void Start()
    {
        Time.timeScale = 1.0f;

        // GUI инициализируем
        MainVars.WindowLocked = false;
        // With this flag set, every WindowCheck call disables scrolling, the buttons and the list
        // items.
        MainVars.InputLocked = true;
        MainVars.GamePaused = false;

        // Загружаем общие данные всех аэропортов
        if (MainVars.started)
        {
            // Восстановление настроек графики
            QualitySettings.SetQualityLevel(2, true);
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            Application.targetFrameRate = 30;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Освобождение памяти
            Resources.UnloadUnusedAssets();

            // Включаем звук
            AudioListener.volume = 1.0f;
            AudioListener.pause = MainVars.masterVolume <= 0.0f;

            // FadeEnd only re-runs WindowCheck; NextScreen performs the scene switch chosen by
            // exitCode.
            fadeControl.SetControl(FadeEnd, NextScreen);
            // DataLoad is the loading bar's source of progress values.
            loadingBar.SetControl(DataLoad);

            // Устанавливаем callback'и
            wndPurchase.SetControl(WindowCheck, PurchaseAirport, null);

            // Устанавливаем таблицу лидеров для Google+
            buttonList[11].SetControl(GPGSManager.ShowLeaderboard);
        }
        else
        {
            // Перезапускаем игру с первого кадра
            SceneManager.LoadScene("intro_message");
        }
    }

    void Update()
    {
        if (MainVars.started && !isInit)
        {
            isInit = true;
            // Builds the list for the kind of the airport already selected, keeping that selection
            // (resetIndex false).
            AirportLoad((MainVars.AirportData[MainVars.CurrentAirport].isLegacy), false);
            fadeControl.FadeIn();
            WindowCheck();
            GPGSManager.CloudRead();
        }
    }

    /// <summary>
    /// Destroys every instantiated list item and empties both parallel lists; used before a rebuild
    /// and before leaving the screen.
    /// </summary>
    void AirportClear()
    {
        for (int i = 0; i < airportList.Count; i++)
        {
            if (airportList[i] != null)
            {
                Destroy(airportList[i]);
            }
            airportList[i] = null;
        }
        airportList.Clear();
        airportIndex.Clear();
    }

    /// <summary>
    /// With resetIndex true the first matching airport becomes current. The scroll position puts
    /// the current item in view: 5 matches with the current one at position 3 gives 1 - 3/4 = 0.25,
    /// where 1 is the top. If no match is current, scrollIndex stays 0 and the list shows its top.
    /// </summary>
    void AirportLoad(bool isLegacy, bool resetIndex)
    {
        float scrollIndex = 0.0f;

        AirportClear();

        for (int i = 0; i < MainVars.AirportData.Length; i++)
        {
            if (MainVars.AirportData[i].isLegacy == isLegacy)
            {
                int len = airportIndex.Count;

                if (resetIndex && len == 0)
                {
                    MainVars.CurrentAirport = i;
                }
                if (MainVars.CurrentAirport == i)
                {
                    scrollIndex = len;
                }

                airportIndex.Add(i);
                airportList.Add(Instantiate(airportListField, mainPanelForm));
                // The item receives its list position, not the airport index, so AirportSelect
                // must translate it through airportIndex. It is marked locked when the airport is
                // not owned.
                airportList[len].GetComponent<AirportSelectItemControl>().ItemSet(len, "airport" + i.ToString("0"), MainVars.AirportData[i].airportName,
                    (MainVars.CurrentAirport == i), !StoreManager.IsOwn("airport_" + i.ToString("0")), AirportSelect);
            }
        }

        // With 0 or 1 items the divisor would be 0, so the list is simply scrolled to the top.
        if (airportIndex.Count > 1)
        {
            mainPanel.verticalNormalizedPosition = 1.0f - (scrollIndex / (airportIndex.Count - 1));
        }
        else
        {
            mainPanel.verticalNormalizedPosition = 1.0f;
        }
        gameAirportButton.buttonSelected = !isLegacy;
        realAirportButton.buttonSelected = isLegacy;
        gameAirportButton.ButtonSet();
        realAirportButton.ButtonSet();

        AirportDataSet();
    }

    /// <summary>
    /// Rebuilds only when the kind actually changes, and then selects the first airport of the new
    /// kind.
    /// </summary>
    public void AirportTypeSet(bool isLegacy)
    {
        if (MainVars.AirportData[MainVars.CurrentAirport].isLegacy != isLegacy)
        {
            AirportLoad(isLegacy, true);
        }
    }

    /// <summary>
    /// Translates the clicked list position into an airport index and refreshes every item's
    /// selection mark and the details panel. Clicking the already selected airport does nothing,
    /// not even the click sound.
    /// </summary>
    public void AirportSelect(int itemIndex)
    {
        if (MainVars.CurrentAirport != airportIndex[itemIndex])
        {
            MainVars.CurrentAirport = airportIndex[itemIndex];
            for (int i = 0; i < airportList.Count; i++)
            {
                airportList[i].GetComponent<AirportSelectItemControl>().ItemSet((MainVars.CurrentAirport == airportIndex[i]));
            }
            AirportDataSet();
            if (clickSnd != null)
            {
                clickSnd.Play();
            }
        }
    }

    /// <summary>
    /// Owned airports show stats and options; others show their picture and unlock price.
    /// </summary>
    void AirportDataSet()
    {
        // Установка "замочка" и количества взлетов
        if (StoreManager.IsOwn("airport_" + MainVars.CurrentAirport.ToString("0")))
        {
            lockedObjects.SetActive(false);
            unlockedObjects.SetActive(true);

            LevelData lvlData = MainVars.AirportData[MainVars.CurrentAirport];
            float barScale = 0.0f;
            float levelCurr = lvlData.CurrentLevel;
            // The shield image rises every ten levels: level 37 gives 3.7, which ToString("0")
            // rounds to "4", so Level4 loads; the cap at 9 makes all levels from 90 up share
            // Level9.
            var shieldIndex = levelCurr / 10.0f;
            if (shieldIndex > 9.0f)
            {
                shieldIndex = 9.0f;
            }
            var levelIcon = ResourceData.Texture2DLoad("Menus/Shields/Level" + shieldIndex.ToString("0"));
            // The progress bar is LevelAircraft / MaxAircraft clamped to at most 1, so 15 of 20
            // gives 0.75; a MaxAircraft of 0 leaves the bar empty instead of dividing by zero.
            if (lvlData.MaxAircraft > 0)
            {
                float levelAircraft = lvlData.LevelAircraft;
                float levelMax = lvlData.MaxAircraft;
                barScale = levelAircraft / levelMax;
            }
            if (barScale > 1.0f) 
            {
                barScale = 1.0f;
            }
            takeoffText.text = lvlData.TotalAircraft.ToString("0");
            // The missed counter is shown only above level 1; otherwise placeholders appear.
            if (lvlData.CurrentLevel > 1)
            {
                missedText.text = lvlData.CurrentMissed.ToString("0") + "/" + lvlData.MaxMissed.ToString("0");
            }
            else
            {
                missedText.text = "--/--";
            }
            levelText.text = lvlData.CurrentLevel.ToString("0");
            // A new sprite is made from the loaded texture on every call, centred, at 100 pixels
            // per unit.
            levelShield.sprite = Sprite.Create(levelIcon, new Rect(0, 0, levelIcon.width, levelIcon.height), new Vector2(0.5f, 0.5f), 100f);
            levelBar.transform.localScale = new Vector3(barScale, 1.0f, 1.0f);
            InfoSet();
        }
        else
        {
            lockedObjects.SetActive(true);
            unlockedObjects.SetActive(false);

            // Устанавливаем картинку аэропорта
            airportImage.sprite = ResourceData.SpriteLoad("Airports/Images/airport" + MainVars.CurrentAirport.ToString("0"));
            // Устанавливаем цену для разблокировки
            priceLabel.text = "$" + StoreManager.GetItemPrice("airport_" + MainVars.CurrentAirport.ToString("0")).ToString("0");
        }
    }

    // Установка кнопок информации
    void InfoSet()
    {
        // Simple/Expert
        simpleAircraftItems.SetActive(!MainVars.AirportData[MainVars.CurrentAirport].isLegacy);
        // Legacy airports are forced to aircraftType 1, and this is written into the shared
        // airport data, not only the display.
        if (MainVars.AirportData[MainVars.CurrentAirport].isLegacy)
        {
            MainVars.AirportData[MainVars.CurrentAirport].aircraftType = 1;
        }
        // Самолеты/вертолеты
        if (LegacyItems != null)
        {
            // After the assignment above, this is true for every legacy airport and false for
            // every other one.
            LegacyItems.SetActive(((MainVars.AirportData[MainVars.CurrentAirport].aircraftType > 0) && 
                MainVars.AirportData[MainVars.CurrentAirport].isLegacy));
        }
        // ItemCheck needs four entries: 0 simple, 1 expert, 2 timetable, 3 weather.
        if (MainVars.AirportData[MainVars.CurrentAirport].aircraftType == 0)
        {
            ItemCheck[0].sprite = imageChecked;
            ItemCheck[1].sprite = imageUnchecked;
        }
        else
        {
            ItemCheck[0].sprite = imageUnchecked;
            ItemCheck[1].sprite = imageChecked;
        }
        // Расписание
        if (MainVars.AirportData[MainVars.CurrentAirport].UseTimetable)
        {
            ItemCheck[2].sprite = imageChecked;
        }
        else
        {
            ItemCheck[2].sprite = imageUnchecked;
        }
        // Погода
        if (MainVars.AirportData[MainVars.CurrentAirport].UseWeather)
        {
            ItemCheck[3].sprite = imageChecked;
        }
        else
        {
            ItemCheck[3].sprite = imageUnchecked;
        }
    }

    /// <summary>
    /// Option numbers match the ItemCheck slots; other values are ignored. Choosing Simple also
    /// switches off weather and timetable. Changes go straight into MainVars.AirportData and are
    /// not saved here.
    /// </summary>
    public void SetAirportOptions(int optionIndex)
    {
        switch (optionIndex)
        {
            case 0:
                // Simple
                if (MainVars.AirportData[MainVars.CurrentAirport].aircraftType != 0)
                {
                    MainVars.AirportData[MainVars.CurrentAirport].aircraftType = 0;
                    MainVars.AirportData[MainVars.CurrentAirport].UseWeather = false;
                    MainVars.AirportData[MainVars.CurrentAirport].UseTimetable = false;
                    InfoSet();
                }
                break;
            case 1:
                // Expert
                if (MainVars.AirportData[MainVars.CurrentAirport].aircraftType != 1)
                {
                    MainVars.AirportData[MainVars.CurrentAirport].aircraftType = 1;
                    InfoSet();
                }
                break;
            case 2:
                // Расписание
                MainVars.AirportData[MainVars.CurrentAirport].UseTimetable = !MainVars.AirportData[MainVars.CurrentAirport].UseTimetable;
                InfoSet();
                break;
            case 3:
                // Погода
                MainVars.AirportData[MainVars.CurrentAirport].UseWeather = !MainVars.AirportData[MainVars.CurrentAirport].UseWeather;
                InfoSet();
                break;
        }
    }

    // Контроль окна
    public void WindowCheck()
    {
        // Полоса прокрутки
        mainPanel.enabled = ((!MainVars.WindowLocked) && (!MainVars.InputLocked));
        // Кнопки
        for (int i = 0; i < buttonList.Length; i++)
        {
            // Null slots in buttonList are skipped.
            if (buttonList[i] != null)
            {
                buttonList[i].buttonActive = ((!MainVars.WindowLocked) && (!MainVars.InputLocked));
                buttonList[i].ButtonSet();
            }
        }
        // Список аэропортов
        for (int i = 0; i < airportList.Count; i++)
        {
            // Every list item must carry a Button component.
            airportList[i].GetComponent<Button>().interactable = ((!MainVars.WindowLocked) && (!MainVars.InputLocked));
        }
    }

    // Завершение процедуры затемнения/высветления
    public void FadeEnd()
    {
        WindowCheck();
    }

    // Статус окна (код завершения)
    public void PrevScreen()
    {
        // Only records where to go; NextScreen acts on it once the fade-out reports its end.
        exitCode = 0;
        fadeControl.FadeOut();
        WindowCheck();
    }

    // Статус окна (код завершения)
    public void AircraftWindow()
    {
        exitCode = 1;
        fadeControl.FadeOut();
        WindowCheck();
    }

    // Статус окна (код завершения)
    public void PlayWindow()
    {
        exitCode = 2;
        fadeControl.FadeOut();
        WindowCheck();
    }

    // Запрос подтверждения покупки
    public void PurchaseWindow()
    {
        // Buys at once when cash covers the price; otherwise the dialog shows the shortfall, e.g.
        // price 500 and cash 320 give 180.
        if (StoreManager.GetCash() < StoreManager.GetItemPrice("airport_" + MainVars.CurrentAirport.ToString("0")))
        {
            var needsCash = (StoreManager.GetItemPrice("airport_" + MainVars.CurrentAirport.ToString("0")) - 
                StoreManager.GetCash());
            wndPurchase.WindowOpen(needsCash);
        }
        else
        {
            MakePurchase();
        }
    }

    // Заточено для передачи управления
    public void PurchaseAirport()
    {
        // Called back from wndPurchase; cash is checked again, and if it is still short only the
        // coin sound plays and the variables are saved.
        if (StoreManager.GetCash() < StoreManager.GetItemPrice("airport_" + MainVars.CurrentAirport.ToString("0")))
        {
            if (coinSnd != null)
            {
                coinSnd.Play();
            }
            MainVars.SaveVars(true);
        }
        else
        {
            MakePurchase();
        }
    }

    // Совершение покупки
    void MakePurchase()
    {
        // After buying, the details panel is redrawn as unlocked, then the matching list item
        // drops its lock mark while staying selected, and the state is saved.
        StoreManager.BuyProduct("airport_" + MainVars.CurrentAirport.ToString("0"));
        AirportDataSet();
        if (cashSnd != null)
        {
            cashSnd.Play();
        }
        for (int i = 0; i < airportIndex.Count; i++)
        {
            if (airportIndex[i] == MainVars.CurrentAirport)
            {
                airportList[i].GetComponent<AirportSelectItemControl>().ItemSet(true, false);
                break;
            }
        }
        MainVars.SaveVars(true);
    }

    // Переключение экрана
    public void NextScreen()
    {
        // List items are destroyed before any scene load begins.
        AirportClear();
        switch (exitCode)
        {
            case 0:
                // Переходим к главному меню
                async = SceneManager.LoadSceneAsync("main_menu");
                loadingBar.Open();
                break;
            case 1:
                // Переходим к выбору самолета
                async = SceneManager.LoadSceneAsync("AircraftSelect");
                loadingBar.Open();
                break;
            case 2:
                // Запускаем аэропорт
                MainVars.menuReturn = "AirportSelect";
                // The return scene and airport are recorded before loading; the scene name uses a
                // two-digit index, so airport 7 loads "Airport07".
                MainVars.SavedAirport = MainVars.CurrentAirport;
                MainVars.ListenAllFrequencies();
                async = SceneManager.LoadSceneAsync("Airport" + MainVars.CurrentAirport.ToString("00"));
                loadingBar.Open();
                break;
        }
    }

    // Загрузка данных
    public void DataLoad()
    {
        // Relies on async having been set by NextScreen.
        loadingBar.SetValue(async.progress);
    }
}
