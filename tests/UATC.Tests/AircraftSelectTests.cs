/*
 * Drives the aircraft selection screen end to end. Open builds the AircraftSelect scene and runs
 * the host so the control fills its model and livery panels. Each test then clicks rows and
 * buttons and checks titles, active marks, the preview model, prices, coins and the stored livery
 * flags. Flags reads a livery's preference string, which holds one character per airport. The
 * constructor calls the shared Start setup before each test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AircraftSelectTests : GameTest
{
	public AircraftSelectTests()
	{
		Start();
	}

	static AircraftSelectControl Open()
	{
		AircraftSelectControl ctl = AircraftSelectScene.Build();
		// The 1.5 seconds let the screen finish setting up before a test reads the panels.
		Host.Run(1.5f);
		return ctl;
	}

	static Transform Livery(AircraftSelectControl ctl, int i)
	{
		return ctl.liveryPanelForm.GetChild(i);
	}

	/// <summary>
	/// Character i stands for airport i: at airport 3 a bought livery reads "1111", and toggling it
	/// off gives "1110".
	/// </summary>
	static string Flags(string productID)
	{
		return ZPlayerPrefs.GetString("UATC.aircraftlist." + productID);
	}

	[Fact]
	public void BrowsesModelsAndLiveriesWithPricesAndGoesBack()
	{
		// Type 0 opens the Normal list, whose first model is the ATR 72.
		MainVars.AirportData[0].aircraftType = 0;
		AircraftSelectControl ctl = Open();

		Assert.Equal("ROCKY MOUNTAINS REGIONAL", ctl.titleText.text);
		Assert.Equal(2, ctl.mainPanelForm.childCount);
		Assert.Equal("ATR 72", ctl.mainPanelForm.GetChild(0).Find("Title").GetComponent<Text>().text);
		Assert.True(ctl.mainPanelForm.GetChild(0).Find("Selected").gameObject.activeSelf);
		// The free default livery has no option button; a priced one is locked until bought.
		Assert.Equal(2, ctl.liveryPanelForm.childCount);
		Assert.False(Livery(ctl, 0).Find("OptionField").gameObject.activeSelf);
		Assert.False(Livery(ctl, 0).Find("Locker").gameObject.activeSelf);
		Assert.True(Livery(ctl, 1).Find("Locker").gameObject.activeSelf);
		Assert.False(ctl.purchaseObjects.activeSelf);
		Assert.Equal("ATR72", ctl.aircraftPosition.GetChild(0).name);

		ctl.mainPanelForm.GetChild(1).GetComponent<AircraftSelectItemControl>().ItemClick();
		Assert.Equal(3, ctl.liveryPanelForm.childCount);
		Assert.Equal("B737", ctl.aircraftPosition.GetChild(0).name);
		// Selecting another model replaces the preview instead of adding a second one.
		Assert.Equal(1, ctl.aircraftPosition.childCount);
		Livery(ctl, 2).GetComponent<AircraftLiveryItemControl>().ItemClick();
		Assert.True(Livery(ctl, 2).Find("Selected").gameObject.activeSelf);
		Assert.False(Livery(ctl, 0).Find("Selected").gameObject.activeSelf);
		Assert.True(ctl.purchaseObjects.activeSelf);
		Assert.Equal("$3000", ctl.priceText.text);

		// Select all turns the owned liveries off while one is on, else on; unowned stay marked.
		ctl.SelectAll();
		// b737_0, owned and on, becomes "0"; b737_2, not owned, stays "1".
		Assert.Equal("0", Flags("b737_0"));
		Assert.Equal("1", Flags("b737_2"));
		ctl.SelectAll();
		// With no owned livery on, the second call turns them back on.
		Assert.Equal("1", Flags("b737_0"));

		ctl.PrevScreen();
		Assert.Equal("AirportSelect", Host.RunUntilSceneLoad(2f));
	}

	[Fact]
	public void ABoughtLiveryFliesHereUntilToggledOffForThisAirportOnly()
	{
		MainVars.CurrentAirport = 3;
		MainVars.AirportData[3].aircraftType = 0;
		AircraftSelectControl ctl = Open();
		ctl.AircraftSelect(1);
		ctl.LiverySelect(1);

		// Unowned, it cannot be toggled; its flags are filled up to this airport (the fourth).
		Livery(ctl, 1).GetComponent<AircraftLiveryItemControl>().OptionClick();
		Assert.Equal("1111", Flags("b737_1"));

		// Too few coins: the coin window opens with the shortfall and nothing is bought.
		ctl.PurchaseWindow();
		Assert.Equal(LangData.GetStringText("menu_needed") + "1500", ctl.wndPurchase.neededText.text);
		Assert.False(StoreManager.IsOwn("b737_1"));

		ctl.wndPurchase.CoinPurchase(1);
		// Gives the coin purchase time to complete before ownership and the remaining 500 coins
		// are checked.
		Host.Run(0.6f);
		Assert.True(StoreManager.IsOwn("b737_1"));
		Assert.Equal(500f, StoreManager.GetCash());
		Assert.False(ctl.purchaseObjects.activeSelf);
		Assert.False(Livery(ctl, 1).Find("Locker").gameObject.activeSelf);
		Assert.Equal("on", Livery(ctl, 1).Find("OptionField").GetComponent<Image>().sprite.name);

		Livery(ctl, 1).GetComponent<AircraftLiveryItemControl>().OptionClick();
		Assert.Equal("off", Livery(ctl, 1).Find("OptionField").GetComponent<Image>().sprite.name);
		Assert.Equal("1110", Flags("b737_1"));
	}

	[Fact]
	public void TheTypeSwitchIsKeptForTheAirport()
	{
		AircraftSelectControl ctl = Open();
		// By default airport 0 opens on the Detailed list, whose first model is the A320.
		Assert.Equal("A320", ctl.mainPanelForm.GetChild(0).Find("Title").GetComponent<Text>().text);

		ctl.AircraftTypeSet(false);
		Assert.Equal("ATR 72", ctl.mainPanelForm.GetChild(0).Find("Title").GetComponent<Text>().text);
		Assert.Equal(0, MainVars.AirportData[0].aircraftType);
		ctl.AircraftTypeSet(true);
		Assert.Equal(1, MainVars.AirportData[0].aircraftType);
	}
}
