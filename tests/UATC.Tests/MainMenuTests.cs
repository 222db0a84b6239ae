/*
 * The main menu's buttons and start-up checks are driven here. Host.RunUntilSceneLoad reports the
 * scene that loaded, or null if none loaded in the time given.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	[Fact]
	public void SetupAndPlayFadeOutAndLoadTheirScenesOnceTheMenuHasFadedIn()
	{
		Start();
		MainMenuControl menu = Scenes.MainMenu();
		Host.Frame();
		// A click on the first frame, before the menu has faded in, loads nothing. The same click
		// after 1.5 s loads Setup.
		menu.SetupClick();
		Assert.Null(Host.RunUntilSceneLoad(1.5f));

		menu.SetupClick();
		Assert.Equal("Setup", Host.RunUntilSceneLoad(2f));
		Host.Frame();
		Assert.EndsWith("%", menu.loadingBar.loadingText.text);

		menu = Scenes.MainMenu();
		Host.Run(1.5f);
		menu.PlayClick();
		Assert.Equal("AirportSelect", Host.RunUntilSceneLoad(2f));
	}

	[Fact]
	public void AchievementsSignInAndShowTheAchievements()
	{
		Start();
		MainMenuControl menu = Scenes.MainMenu();
		Host.Run(1.5f);
		// The UI shown so far is counted so that only entries added by the click are compared.
		int shown = Social.shownUI.Count;

		menu.AchievementsClick();
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(new[] { "achievements" }, Social.shownUI.Skip(shown));
	}

	[Fact]
	public void AnUnstartedGameGoesToTheIntroAndCorruptedDataOpensTheCorruptedWindow()
	{
		Scenes.MainMenu();
		// Without Start the game is unstarted, so the menu goes straight to intro_message.
		Assert.Equal("intro_message", Host.RunUntilSceneLoad(0.1f));

		Start();
		MainVars.SetCorrupted("");
		MainMenuControl menu = Scenes.MainMenu();
		Host.Run(1.5f);
		Assert.True(menu.corruptedWnd.transform.Find("Window").gameObject.activeSelf);
		// While the corrupted window is open, Play loads nothing.
		menu.PlayClick();
		Assert.Null(Host.RunUntilSceneLoad(1.5f));
	}
}
