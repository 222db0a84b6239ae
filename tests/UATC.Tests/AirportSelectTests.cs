using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AirportSelectTests : GameTest
{
	public AirportSelectTests()
	{
		Start();
	}

	static AirportSelectControl Open()
	{
		AirportSelectControl ctl = AirportSelectScene.Build();
		Host.Run(1.5f);
		return ctl;
	}

	static Transform Row(AirportSelectControl ctl, int i)
	{
		return ctl.mainPanelForm.GetChild(i);
	}

	[Fact]
	public void ListShowsLocksAndStatsAndTheButtonsLeadOn()
	{
		LevelData apt = MainVars.AirportData[0];
		apt.CurrentLevel = 12;
		apt.LevelAircraft = 9;
		apt.TotalAircraft = 150;
		apt.Clear();
		AirportSelectControl ctl = Open();

		// The game airports' tab: nine rows, the current one marked, only the free one unlocked.
		Assert.Equal(9, ctl.mainPanelForm.childCount);
		Assert.Equal("ROCKY MOUNTAINS REGIONAL", Row(ctl, 0).Find("Text").GetComponent<Text>().text);
		Assert.True(Row(ctl, 0).Find("Selected").gameObject.activeSelf);
		Assert.False(Row(ctl, 0).Find("Locked").gameObject.activeSelf);
		Assert.True(Row(ctl, 1).Find("Locked").gameObject.activeSelf);
		Assert.True(Row(ctl, 0).GetComponent<Button>().interactable);
		Assert.True(ctl.unlockedObjects.activeSelf);
		Assert.Equal("Level1", ctl.levelShield.sprite.name);
		Assert.Equal("12", ctl.levelText.text);
		Assert.Equal(0.25f, ctl.levelBar.transform.localScale.x);
		Assert.Equal("150", ctl.takeoffText.text);
		Assert.Equal("0/1", ctl.missedText.text);

		// A locked airport shows its price instead.
		Row(ctl, 1).GetComponent<AirportSelectItemControl>().ItemClick();
		Assert.Equal(1, MainVars.CurrentAirport);
		Assert.False(Row(ctl, 0).Find("Selected").gameObject.activeSelf);
		Assert.True(Row(ctl, 1).Find("Selected").gameObject.activeSelf);
		Assert.True(ctl.lockedObjects.activeSelf);
		Assert.False(ctl.unlockedObjects.activeSelf);
		Assert.Equal("$2500", ctl.priceLabel.text);

		// The leaderboard button signs in first, then shows the current airport's board.
		PlayGamesPlatform.Instance.SignOut();
		try
		{
			ctl.buttonList[11].ButtonClick();
			Assert.True(Social.localUser.authenticated);
			Assert.Equal("leaderboard LEADERBOARD_ID_1", Social.shownUI[Social.shownUI.Count - 1]);
		}
		finally
		{
			PlayGamesPlatform.Instance.SignOut();
		}

		// The real airports' tab holds the tenth; switching back selects the first game airport.
		ctl.AirportTypeSet(true);
		Assert.Equal(1, ctl.mainPanelForm.childCount);
		Assert.Equal(9, MainVars.CurrentAirport);
		Assert.Equal("$40000", ctl.priceLabel.text);
		ctl.AirportTypeSet(false);
		Assert.Equal(9, ctl.mainPanelForm.childCount);
		Assert.Equal(0, MainVars.CurrentAirport);

		ctl.PlayWindow();
		Assert.Equal("Airport00", Host.RunUntilSceneLoad(2f));
		Assert.Equal("AirportSelect", MainVars.menuReturn);
		Assert.Equal(0, MainVars.SavedAirport);
		Host.Frame();
		Assert.Equal("90%", ctl.loadingBar.loadingText.text);

		foreach (var exit in new (Action<AirportSelectControl> press, string scene)[] { (c => c.PrevScreen(), "main_menu"), (c => c.AircraftWindow(), "AircraftSelect") })
		{
			ctl = Open();
			exit.press(ctl);
			Assert.Equal(exit.scene, Host.RunUntilSceneLoad(2f));
		}
	}

	[Fact]
	public void OptionsAreShownAndReadBackAtTheNextStart()
	{
		AirportSelectControl ctl = Open();
		Assert.Equal("checked", ctl.ItemCheck[1].sprite.name);

		ctl.SetAirportOptions(2);
		ctl.SetAirportOptions(3);
		Assert.Equal("checked", ctl.ItemCheck[2].sprite.name);
		Assert.Equal("checked", ctl.ItemCheck[3].sprite.name);
		// Simple clears timetable and weather; weather can then be set again.
		ctl.SetAirportOptions(0);
		Assert.Equal("checked", ctl.ItemCheck[0].sprite.name);
		Assert.Equal("unchecked", ctl.ItemCheck[1].sprite.name);
		Assert.Equal("unchecked", ctl.ItemCheck[2].sprite.name);
		Assert.Equal("unchecked", ctl.ItemCheck[3].sprite.name);
		ctl.SetAirportOptions(3);

		// The scene itself does not save; the next save (a purchase, the airport session) does.
		MainVars.SaveVars(false);
		Start();
		Assert.Equal(0, MainVars.AirportData[0].aircraftType);
		Assert.True(MainVars.AirportData[0].UseWeather);
		Assert.False(MainVars.AirportData[0].UseTimetable);
		Assert.Equal(1, MainVars.AirportData[1].aircraftType);
	}

	[Fact]
	public void BuyingAnAirportNeedsItsPriceInCoinsAndIsSaved()
	{
		AirportSelectControl ctl = Open();
		Row(ctl, 1).GetComponent<AirportSelectItemControl>().ItemClick();

		// Too few coins: the coin window opens with the shortfall and nothing is bought.
		ctl.PurchaseWindow();
		Assert.True(ctl.wndPurchase.IsOpen());
		Assert.Equal(LangData.GetStringText("menu_needed") + "2500", ctl.wndPurchase.neededText.text);
		Assert.False(StoreManager.IsOwn("airport_1"));
		Assert.Equal(0f, StoreManager.GetCash());

		// A coin pack bought there pays for it once the window closes.
		ctl.wndPurchase.CoinPurchase(3);
		Host.Run(0.6f);
		Assert.False(ctl.wndPurchase.IsOpen());
		Assert.True(StoreManager.IsOwn("airport_1"));
		Assert.Equal(7500f, StoreManager.GetCash());
		Assert.False(Row(ctl, 1).Find("Locked").gameObject.activeSelf);
		Assert.True(ctl.unlockedObjects.activeSelf);

		// With enough coins the purchase goes through at once.
		Row(ctl, 2).GetComponent<AirportSelectItemControl>().ItemClick();
		ctl.PurchaseWindow();
		Assert.False(ctl.wndPurchase.IsOpen());
		Assert.True(StoreManager.IsOwn("airport_2"));
		Assert.Equal(2500f, StoreManager.GetCash());

		// What was written to disk is what the next start reads.
		string saved = Application.persistentDataPath;
		Application.persistentDataPath = Path.Combine(saved, "next");
		Directory.CreateDirectory(Application.persistentDataPath);
		File.Copy(Path.Combine(saved, "playerprefs.txt"), Path.Combine(Application.persistentDataPath, "playerprefs.txt"));
		Start();
		Assert.True(StoreManager.IsOwn("airport_1"));
		Assert.True(StoreManager.IsOwn("airport_2"));
		Assert.Equal(2500f, StoreManager.GetCash());
		Application.persistentDataPath = saved;
	}
}
