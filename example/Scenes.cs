// The scenes of the game's start, built as the engine would load them: the objects their
// scripts look up, with the public fields that the Inspector fills.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>intro_message: the dedication image with its click sound, the fade and the loading bar.</summary>
	public static IntroMessage Intro()
	{
		Host.NewScene();
		GameObject go = Host.Obj("Intro");
		go.AddComponent<Image>();
		go.AddComponent<AudioSource>();
		IntroMessage intro = go.AddComponent<IntroMessage>();
		intro.fadeControl = Host.Fade();
		intro.loadingBar = Host.Loading();
		return intro;
	}

	/// <summary>main_menu: the menu controller with its fade, loading bar and corrupted-data window.</summary>
	public static MainMenuControl MainMenu()
	{
		Host.NewScene();
		MainMenuControl menu = Host.Add<MainMenuControl>("MainMenu");
		menu.fadeControl = Host.Fade();
		menu.loadingBar = Host.Loading();
		menu.corruptedWnd = Host.Window<CorruptedWindow>("CorruptedWindow");
		return menu;
	}
}
