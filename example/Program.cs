// The start: builds the intro_message scene, runs it at 30 frames a second and follows the
// game's own scene loads; prints what the game logs and shows, and ends by itself.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0) Application.persistentDataPath = args[0];
		Debug.logger = s => Console.WriteLine("[game] " + s);
		Console.WriteLine("UATC start (saved data in " + Application.persistentDataPath + ")");

		IntroMessage intro = Scenes.Intro();
		Host.Frame();
		Sprite shown = intro.GetComponent<Image>().sprite;
		Console.WriteLine("[shown] dedication image " + shown.name + " " + shown.rect.width + "x" + shown.rect.height
			+ ", language " + LangData.GetStringText("code"));
		string next = Host.RunUntilSceneLoad(30f);
		Host.Run(0.5f);
		Console.WriteLine("[shown] loading " + intro.loadingBar.loadingText.text);
		Console.WriteLine("[scene] intro_message asked for " + (next ?? "nothing"));
		if (next != "main_menu") return 1;

		MainMenuControl menu = Scenes.MainMenu();
		Host.Run(2f);
		Console.WriteLine("[shown] main menu, coins " + StoreManager.GetCash().ToString("0") + "; the player presses Play");
		menu.PlayClick();
		next = Host.RunUntilSceneLoad(5f);
		Console.WriteLine("[scene] main_menu asked for " + (next ?? "nothing"));
		return next == "AirportSelect" ? 0 : 1;
	}
}
