using System.Linq;
using UnityEngine;
using Xunit;

public class PauseTests : GameTest
{
	[Fact]
	public void PauseHoldsTheGameCloseResumesItAndExitSavesTheSessionAndReturnsToTheMenu()
	{
		Start();
		// The airport was started from the airport selection, which is where the exit leads.
		MainVars.menuReturn = "AirportSelect";
		AirportScene scene = AirportScene.Build();
		// This airport has no promo window, which pausing closes with the others.
		scene.Airport.wndPromo = null;
		Host.Run(4.2f);
		AircraftControl parked = scene.Aircraft().Single(a => a.listShow);

		// Paused, the clock stands and the aircraft at its gate is not served.
		scene.PauseButton.ButtonClick();
		Assert.True(scene.Pause.transform.Find("Window").gameObject.activeSelf);
		Assert.True(MainVars.GamePaused);
		Assert.False(scene.PauseButton.buttonInteractable);
		Host.Frame();
		float hour = scene.Sky.Cycle.Hour;
		AirportScene.Run(120f, 0.5f);
		Assert.Equal(hour, scene.Sky.Cycle.Hour);
		Assert.Equal(5, parked.aircraftStatus);

		// Closed, the game goes on: the aircraft is served and asks for pushback.
		scene.Pause.WindowClose();
		Assert.False(scene.Pause.transform.Find("Window").gameObject.activeSelf);
		Assert.False(MainVars.GamePaused);
		Assert.True(scene.PauseButton.buttonInteractable);
		AirportScene.RunTo(parked, 6, 60f);
		float playing = scene.Sky.Cycle.Hour;
		Assert.True(playing > hour);

		// Exit: the screen fades out, the session is cleared away and saved, and two seconds
		// later the airport selection loads.
		scene.PauseButton.ButtonClick();
		scene.Pause.WindowExit();
		Assert.Contains("FadeOut", scene.Airport.fadeControl.GetComponent<Animator>().triggers);
		Assert.Null(Host.RunUntilSceneLoad(2.9f));
		Assert.Empty(scene.Aircraft());
		Assert.Equal("AirportSelect", Host.RunUntilSceneLoad(0.2f));
		Assert.True(scene.Airport.loadingBar.loadingCircle.activeSelf);

		// The next launch finds the airport's clock where the session left it.
		float left = MainVars.AirportData[MainVars.CurrentAirport].dayTime;
		Assert.InRange(left, playing - 0.002f, playing);
		NewProcess();
		Start();
		Assert.Equal(left, MainVars.AirportData[MainVars.CurrentAirport].dayTime, 3);
	}
}
