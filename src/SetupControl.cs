/*
 * Drives the settings screen: each option click flips a value in the shared MainVars or
 * TestVersion state, and the screen then redraws every checkbox from that state. Start wires the
 * fade, loading bar and popup windows to callbacks here, and Update fades the screen in once on
 * its first frame. Leaving sets exitCode, saves, and fades out; NextScreen then loads the scene
 * that exitCode picks asynchronously, while DataLoad feeds the load progress to the loading bar.
 * WindowCheck runs after every lock change, so input stays off while a popup or input lock is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SetupControl : MonoBehaviour {

	/// <summary>
	/// Sprites swapped onto each option's "Button" child image to show its on or off state.
	/// </summary>
	public Sprite imageUnchecked, imageChecked;
	public FadeControl fadeControl;
	public LoadingBar loadingBar;
	/// <summary>
	/// Element 0 is the back button, driven through ControlButton. Element i from 1 up is the row
	/// for ItemClick index i-1, so buttonList[1] shows item 0.
	/// </summary>
	public GameObject[] buttonList;
	public GameObject[] testItems;
	public GameObject[] androidNotes;
	public ResetWindow resetWnd;
	public VoicesWindow voicesWnd;
	public RestoreDataWindow restoreWindow, norestoreWindow;
	public ScrollRect mainPanel;
	public AudioSource musicSource;

	/// <summary>
	/// Set on the first Update after Start so the fade-in runs only once.
	/// </summary>
	private bool isInit;
	private AsyncOperation async;
	/// <summary>
	/// Checked state per item index, one shorter than buttonList because the back button has no
	/// checkbox.
	/// </summary>
	private bool[] currentList;
	/// <summary>
	/// 0 leads NextScreen to the main menu, 1 reloads this Setup scene.
	/// </summary>
	private int exitCode;

	void Start () {
		Time.timeScale = 1.0f;
		MainVars.WindowLocked = false;
		MainVars.InputLocked = true;
		MainVars.GamePaused = false;
		// Without the started flag the scene goes to "intro_message" and none of this setup runs.
		if (MainVars.started){
			QualitySettings.SetQualityLevel(2, true);
			QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
			Application.targetFrameRate = 30;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Resources.UnloadUnusedAssets();

			AudioListener.volume = 1.0f;
			// Paused audio stands for mute, so a stored volume of 0 keeps the scene silent from
			// the start.
			AudioListener.pause = (MainVars.masterVolume <= 0);

			// Registers FadeEnd and NextScreen with the fade controller, which is what lets a
			// fade-out reach NextScreen.
			fadeControl.SetControl(FadeEnd, NextScreen);
			resetWnd.SetControl(WindowCheck);
			voicesWnd.SetControl(WindowCheck, fadeControl);
			restoreWindow.SetControl(WindowCheck, null);
			norestoreWindow.SetControl(WindowCheck, null);
			loadingBar.SetControl(DataLoad);
			buttonList[0].GetComponent<ControlButton>().SetControl(PrevScreen);
			// Must be sized before SetData below writes into it.
			currentList = new bool[buttonList.Length-1];

			if(testItems != null){
				for(int i=0;i<testItems.Length;i++){
					if(testItems[i] != null)
						testItems[i].SetActive(TestVersion.isActive);
				}
			}

			for(int i=0;i<androidNotes.Length;i++){
				androidNotes[i].SetActive(true);
			}
			SetData ();
			GPGSManager.CloudRead();
		}
		else {
			SceneManager.LoadScene("intro_message");
		}
	}

	void Update () {
		// The lock state may have changed after Start, so the controls are checked again as the
		// fade-in begins.
		if(MainVars.started && !isInit){
			isInit = true;
			fadeControl.FadeIn();
			WindowCheck();
		}
	}

	public void PrevScreen(){
		exitCode = 0;
		// Settings are saved before fading out, because the scene change that follows ends this
		// screen.
		MainVars.SaveVars(false);
		fadeControl.FadeOut();
		WindowCheck();
	}

	public void NextScreen(){
		// Any other exitCode loads no scene, but the loading bar still opens.
		switch(exitCode){
		case 0:
			async = SceneManager.LoadSceneAsync("main_menu");
			break;
		case 1:
			async = SceneManager.LoadSceneAsync("Setup");
			break;
		}
		loadingBar.Open ();
	}

	public void FadeEnd(){
		WindowCheck();
	}

	public void DataLoad(){
		loadingBar.SetValue (async.progress);
	}

	public void WindowCheck () {
		// Scrolling and every button need both locks clear. Example: with WindowLocked true,
		// mainPanel and all buttons are off even when InputLocked is false.
		mainPanel.enabled = !MainVars.WindowLocked && !MainVars.InputLocked;
		for(int i=0; i<buttonList.Length; i++){
			if(buttonList[i] != null){
				if(i==0){
					buttonList[i].GetComponent<ControlButton>().buttonActive = !MainVars.WindowLocked && !MainVars.InputLocked;
					buttonList[i].GetComponent<ControlButton>().ButtonSet();
				}
				else {
					buttonList[i].transform.Find("Button").GetComponent<Button>().interactable = !MainVars.WindowLocked && !MainVars.InputLocked;
				}
			}
		}
	}

	public void ItemClick(int itemIndex){
		// Paired items act as radio buttons and only redraw when the value changes. Single items
		// toggle a flag.
		switch(itemIndex){
		// language
		case 0:
			MainVars.lngCode = 0;
			MainVars.RefreshLenguage();
			SetData ();
			// A language change reloads this scene through exitCode 1 instead of only redrawing.
			exitCode = 1;
			fadeControl.FadeOut();
			WindowCheck();
			break;
		case 1:
			MainVars.lngCode = 2;
			MainVars.RefreshLenguage();
			SetData ();
			exitCode = 1;
			fadeControl.FadeOut();
			WindowCheck();
			break;
		case 2:
			MainVars.lngCode = 1;
			MainVars.RefreshLenguage();
			SetData ();
			exitCode = 1;
			fadeControl.FadeOut();
			WindowCheck();
			break;
		// behaviour
		case 3:
			if (MainVars.reverseCommand) {
				MainVars.reverseCommand = false;
				SetData ();
			}
			break;
		case 4:
			if (!MainVars.reverseCommand) {
				MainVars.reverseCommand = true;
				SetData ();
			}
			break;
		// performance
		case 5:
			if(MainVars.graphicsQuality != 0){
				MainVars.graphicsQuality = 0;
				SetData ();
			}
			break;
		case 6:
			if(MainVars.graphicsQuality != 1){
				MainVars.graphicsQuality = 1;
				SetData ();
			}
			break;
		case 7:
			if(MainVars.graphicsQuality != 2){
				MainVars.graphicsQuality = 2;
				SetData ();
			}
			break;
		// traffic density
		case 8:
			MainVars.densityCatering = !MainVars.densityCatering;
			SetData ();
			break;
		case 9:
			MainVars.densityBaggage = !MainVars.densityBaggage;
			SetData ();
			break;
		case 10:
			MainVars.densityCargo = !MainVars.densityCargo;
			SetData ();
			break;
		case 11:
			MainVars.densityPAX = !MainVars.densityPAX;
			SetData ();
			break;
		case 12:
			MainVars.densityRoad = !MainVars.densityRoad;
			SetData ();
			break;
		case 13:
			MainVars.densityStatic = !MainVars.densityStatic;
			SetData ();
			break;
		// others
		case 14:
			MainVars.showAirports = !MainVars.showAirports;
			SetData ();
			break;
		case 15:
			if(!MainVars.control3xCalls){
				MainVars.control3xCalls = true;
				SetData ();
			}
			break;
		case 16:
			if(MainVars.control3xCalls){
				MainVars.control3xCalls = false;
				SetData ();
			}
			break;
		case 17:
			MainVars.controlNear = !MainVars.controlNear;
			SetData ();
			break;
		case 18:
			MainVars.controlZoom = !MainVars.controlZoom;
			SetData ();
			break;
		case 19:
			MainVars.control3x = !MainVars.control3x;
			SetData ();
			break;
		case 20:
			MainVars.emergencyRate = 0;
			SetData ();
			break;
		case 21:
			MainVars.emergencyRate = 1;
			SetData ();
			break;
		case 22:
			// Muting also turns subtitles on and every voice option off, so nothing stays set to
			// play while muted. Unmuting restores only the volume.
			if(MainVars.masterVolume>0){
				MainVars.masterVolume = 0;
				MainVars.pilotSubtitles = true;
				MainVars.pilotVoices = false;
				MainVars.crewVoices = false;
				MainVars.sayAirlines = false;
				MainVars.useVoice = false;
				SetData ();
			}
			else {
				MainVars.masterVolume = 1;
				SetData ();
			}
			break;
		case 23:
			// Clicking subtitles while they are on switches to pilot voices instead of clearing
			// both, so at least one of the two always stays on.
			if(!MainVars.pilotSubtitles){
				MainVars.pilotSubtitles = true;
				SetData ();
			}
			else {
				MainVars.pilotVoices = true;
				MainVars.pilotSubtitles = false;
				MainVars.masterVolume = 1;
				SetData ();
			}
			break;
		case 24:
			if(!MainVars.pilotVoices){
				MainVars.pilotVoices = true;
				// Each voice option that turns on also sets volume to 1, so selecting it brings
				// sound back after a mute.
				MainVars.masterVolume = 1;
				SetData ();
			}
			else {
				MainVars.pilotVoices = false;
				MainVars.pilotSubtitles = true;
				SetData ();
			}
			break;
		case 25:
			if(!MainVars.crewVoices){
				MainVars.crewVoices = true;
				MainVars.masterVolume = 1;
				SetData ();
			}
			else {
				MainVars.crewVoices = false;
				SetData ();
			}
			break;
		case 26:
			resetWnd.WindowOpen();
			break;
		case 27:
			// Day and night exclude each other: each clears the other before toggling itself.
			TestVersion.forceDay = !TestVersion.forceDay;
			TestVersion.forceNight = false;
			SetData ();
			break;
		case 28:
			TestVersion.forceDay = false;
			TestVersion.forceNight = !TestVersion.forceNight;
			SetData ();
			break;
		case 29:
			TestVersion.forceRain = !TestVersion.forceRain;
			SetData ();
			break;
		case 30:
			TestVersion.forceCollapse = !TestVersion.forceCollapse;
			SetData ();
			break;
		case 31:
			if(!MainVars.sayAirlines){
				MainVars.sayAirlines = true;
				MainVars.masterVolume = 1;
				SetData ();
			}
			else {
				MainVars.sayAirlines = false;
				SetData ();
			}
			break;
		case 32:
			if(!MainVars.useVoice){
				MainVars.useVoice = true;
				MainVars.masterVolume = 1;
				SetData ();
			}
			else {
				MainVars.useVoice = false;
				SetData ();
			}
			break;
		case 33:
			voicesWnd.WindowOpen();
			break;
		case 34:
			MainVars.densityAircraft = !MainVars.densityAircraft;
			SetData ();
			break;
		case 35:
			StoreManager.LockAll();
			break;
		case 36:
			// The restore window opens only when the stored buffer string has more than 8
			// characters. A missing key or a shorter string shows the no-restore window.
			if(PlayerPrefs.HasKey("UATCDATABUFFER")){
				if(PlayerPrefs.GetString("UATCDATABUFFER").Length>8){
					restoreWindow.WindowOpen();
				}
				else {
					norestoreWindow.WindowOpen();
				}
			}
			else {
				norestoreWindow.WindowOpen();
			}
			break;
		}
	}

	private void SetData() {
		// Each entry i mirrors ItemClick case i, so a click and the redraw read the same mapping.
		currentList [0] = (MainVars.lngCode == 0);
		currentList [1] = (MainVars.lngCode == 2);
		currentList [2] = (MainVars.lngCode == 1);
		currentList [3] = (!MainVars.reverseCommand);
		currentList [4] = (MainVars.reverseCommand);
		currentList [5] = (MainVars.graphicsQuality == 0);
		currentList [6] = (MainVars.graphicsQuality == 1);
		currentList [7] = (MainVars.graphicsQuality == 2);
		currentList [8] = (MainVars.densityCatering);
		currentList [9] = (MainVars.densityBaggage);
		currentList [10] = (MainVars.densityCargo);
		currentList [11] = (MainVars.densityPAX);
		currentList [12] = (MainVars.densityRoad);
		currentList [13] = (MainVars.densityStatic);
		currentList [14] = (MainVars.showAirports);
		currentList [15] = (MainVars.control3xCalls);
		currentList [16] = (!MainVars.control3xCalls);
		currentList [17] = (MainVars.controlNear);
		currentList [18] = (MainVars.controlZoom);
		currentList [19] = (MainVars.control3x);
		currentList [20] = (MainVars.emergencyRate==0);
		currentList [21] = (MainVars.emergencyRate==1);
		currentList [22] = (MainVars.masterVolume <= 0);
		currentList [23] = (MainVars.pilotSubtitles);
		currentList [24] = (MainVars.pilotVoices);
		currentList [25] = (MainVars.crewVoices);
		// Item 26 opens the reset window and never shows as checked.
		currentList [26] = false;
		currentList [27] = (TestVersion.forceDay);
		currentList [28] = (TestVersion.forceNight);
		currentList [29] = (TestVersion.forceRain);
		currentList [30] = (TestVersion.forceCollapse);
		currentList [31] = (MainVars.sayAirlines);
		currentList [32] = (MainVars.useVoice);
		currentList [34] = (MainVars.densityAircraft);

		// Mute is applied here on every redraw, which keeps the audio in step with masterVolume
		// after any option change.
		AudioListener.pause = (MainVars.masterVolume <= 0);
		SetFields();
	}

	private void SetFields() {
		for(int i=1; i<buttonList.Length; i++){
			// Rows 27, 34 and 36 hold items 26, 33 and 35. These open a window or run an action
			// and have no checkbox sprite to set.
			if(buttonList[i] != null && i!=27 && i!=34 && i!=36){
				// Row i reads entry i-1. For example, buttonList[23] shows entry 22, checked when
				// volume is 0 (muted).
				if(currentList[i-1]){
					buttonList[i].transform.Find("Button").GetComponent<Image>().sprite = imageChecked;
				}
				else {
					buttonList[i].transform.Find("Button").GetComponent<Image>().sprite = imageUnchecked;
				}
			}
		}
	}
}
