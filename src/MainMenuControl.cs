/*
 * Runs the main menu. Start resets the shared flags and either sends an unstarted game back to
 * intro_message or passes NextScreen to the fade and DataLoad to the loading bar. The Play and
 * Setup buttons store the target scene and fade out. NextScreen then starts the async load and
 * opens the bar, which reads its progress through DataLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main_menu scene: Play leads to AirportSelect, Setup to the settings, and the achievements
/// button shows the achievements. Corrupted data opens the CorruptedWindow.
/// </summary>
public class MainMenuControl : MonoBehaviour {

	public FadeControl fadeControl;
	public LoadingBar loadingBar;
	public CorruptedWindow corruptedWnd;

	private bool isInit;
	private AsyncOperation async;
	private string nextScene;

	void Start () {
		Time.timeScale = 1.0f;
		MainVars.WindowLocked = false;
		MainVars.InputLocked = true;
		MainVars.GamePaused = false;
		if (MainVars.started) {
			fadeControl.SetControl(null, NextScreen);
			loadingBar.SetControl(DataLoad);
		}
		else {
			SceneManager.LoadScene("intro_message");
		}
	}

	void Update () {
		// isInit makes the fade-in and the corrupted-data check run only once, on the first Update
		// after a started game.
		if (MainVars.started && !isInit) {
			isInit = true;
			fadeControl.FadeIn();
			if (MainVars.isCorrupted) {
				corruptedWnd.WindowOpen();
			}
		}
	}

	public void PlayClick () {
		OpenScene("AirportSelect");
	}

	public void SetupClick () {
		OpenScene("Setup");
	}

	public void AchievementsClick () {
		if (!MainVars.InputLocked && !MainVars.WindowLocked) {
			GPGSManager.ShowAchievements();
		}
	}

	void OpenScene (string sceneName) {
		if (!MainVars.InputLocked && !MainVars.WindowLocked) {
			nextScene = sceneName;
			fadeControl.FadeOut();
		}
	}

	public void NextScreen () {
		// nextScene was stored by OpenScene before the fade-out began.
		async = SceneManager.LoadSceneAsync(nextScene);
		loadingBar.Open();
	}

	public void DataLoad () {
		// async stays null until NextScreen runs, so this works only after the bar has been opened
		// there.
		loadingBar.SetValue(async.progress);
	}
}
