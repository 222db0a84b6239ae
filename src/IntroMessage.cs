/*
 * Plays the intro screen and then loads the main menu. Start sets the global locks and rendering
 * settings, and wires the end of the fade-out to NextScreen and the loading bar to DataLoad. The
 * first Update reads saved settings, shows a localized image, starts injection detection and fades
 * in. Once the fade-in releases input, ExitWindow or 20 seconds since load fades out, which starts
 * the async load whose progress the bar polls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using CodeStage.AntiCheat.Detectors;

public class IntroMessage : MonoBehaviour
{
	private AsyncOperation async;

	public FadeControl fadeControl;
	public LoadingBar loadingBar;
	
	private bool isInit = false;
	private AudioSource clickSnd;

	// Use this for initialization
	private void Start ()
	{
		MainVars.WindowLocked = false;
		MainVars.InputLocked = true;
		MainVars.GamePaused = false;

		

		QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Resources.UnloadUnusedAssets ();
		
		// Time
		Time.timeScale = 1f;

		clickSnd = transform.GetComponent<AudioSource>();
		fadeControl.SetControl (null, NextScreen);
		loadingBar.SetControl (DataLoad);

		FBManager.FBStart ();
	}

	//Update is called once per frame
	private void Update ()
	{
		if ((!isInit))
		{
			string imgPath = "Intro/dedication_en";
			isInit = true;
			MainVars.ReadVars ();

			// Language codes 1 and 2 pick their own image; any other code keeps the default.
			switch(MainVars.lngCode)
			{
			case 1:
				imgPath = "Intro/dedication_pt";
				break;
			case 2:
				imgPath = "Intro/dedication_es";
				break;
			}

			Texture2D tx = ResourceData.Texture2DLoad(imgPath);
			GetComponent<Image>().sprite = Sprite.Create(tx,new Rect(0,0,tx.width,tx.height), new Vector2(0.5f, 0.5f), 100);

			// Should be called as early as possible, preferably before loading any data
			InjectionDetector.StartDetection(MainVars.SetCorrupted);

			fadeControl.FadeIn();
		}

		if ((!MainVars.InputLocked) && 
		    (Time.timeSinceLevelLoad > 20f))
		{
			// FadeOut locks input again, so this fires only once.
			fadeControl.FadeOut ();
		}
	}

	public void ExitWindow()
	{
		if (!MainVars.InputLocked)
		{
			fadeControl.FadeOut ();
		}
	}

	public void NextScreen()
	{
		async = SceneManager.LoadSceneAsync("main_menu");
		loadingBar.Open ();
	}
	
	public void DataLoad()
	{
		// Valid only after NextScreen has started the load.
		loadingBar.SetValue (async.progress);
	}

	public void BtnClick()
	{
		if ((!MainVars.InputLocked) && (clickSnd != null))
			clickSnd.Play ();
	}
	
}
