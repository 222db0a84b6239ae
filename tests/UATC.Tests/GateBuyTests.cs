using System.Linq;
using UnityEngine;
using Xunit;

public class GateBuyTests : GameTest
{
	[Fact]
	public void ALevelThatNeedsAnotherGateIsMetByTappingTheGateForSaleAndBuyingIt()
	{
		Start();
		// Saved progress: five of level 2's six departures. The airport's table asks for one gate
		// from level 1 and two from level 3; the player owns one.
		MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel = 2;
		MainVars.AirportData[MainVars.CurrentAirport].LevelAircraft = 5;
		AirportScene scene = AirportScene.Build();
		Host.Run(4.2f);
		Assert.False(scene.MoreGates.IsOpened());

		// The parked aircraft leaves: the sixth departure passes level 2, and level 3 asks for two.
		AircraftControl parked = scene.Aircraft().Single(a => a.listShow);
		scene.Depart(parked);
		Host.Frame();
		Assert.Equal(3, MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel);
		Host.Frame();
		Assert.True(scene.MoreGates.IsOpened());
		Assert.Equal("2", scene.MoreGates.numberText.textObject[0].text);
		// It paid its 100 and the level's 300.
		Assert.Equal(400f, StoreManager.GetCash());

		// The player turns the view from the departed aircraft to the gate for sale, where an
		// aircraft waits closed, and taps it: the gate's offer opens with its price.
		AircraftControl closed = scene.Aircraft().Single(a => a.currentGate == 1);
		scene.TurnTo(closed.transform.position);
		scene.Tap(closed.transform.position);
		Assert.True(scene.GateBuy.transform.Find("Window").gameObject.activeSelf);
		Assert.Equal("Buy gate 2", scene.GateBuy.titleText.text);
		Assert.Equal("$2000", scene.GateBuy.priceText.text);

		// Short of coins, buying opens the coin packs with what is missing; a pack is bought.
		scene.GateBuy.WindowPurchase();
		Assert.False(scene.GateBuy.transform.Find("Window").gameObject.activeSelf);
		Assert.True(scene.Purchase.IsOpen());
		Assert.Equal("Needed: $1600", scene.Purchase.neededText.text);
		Assert.True(scene.Gates[1].GateLocked());
		scene.Purchase.CoinPurchase(1);
		Host.Run(0.6f);
		Assert.False(scene.Purchase.IsOpen());

		// Now the gate is bought: the pad goes, the aircraft there comes onto the board and is
		// served, and the level has its gates.
		scene.Tap(closed.transform.position);
		scene.GateBuy.WindowPurchase();
		Assert.True(StoreManager.IsOwn("gate_3"));
		Assert.Equal(400f, StoreManager.GetCash());
		Assert.False(scene.Gates[1].GateLocked());
		Assert.False(scene.Gates[1].transform.Find("Pad").gameObject.activeSelf);
		Assert.NotEqual("Pad1", closed.name);
		Host.Frame();
		Assert.False(scene.MoreGates.IsOpened());
		Assert.NotNull(scene.Row(closed));
		AirportScene.RunTo(closed, 6, 600f);
	}

	/// <summary>Launches the game until the gate promo is due: its counter starts at three to five launches.</summary>
	static void LaunchUntilThePromoIsDue()
	{
		for (int i = 0; i < 5; i++)
		{
			NewProcess();
			Start();
		}
	}

	[Fact]
	public void WhenThePromoIsDueAndTheCoinsCoverItTheGatesForSaleAreOfferedAtEightyPercentAndTheAirportReloadsWithThem()
	{
		LaunchUntilThePromoIsDue();
		Host.Window<PurchaseWindow>("PurchaseWindow").CoinPurchase(1);
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);

		// The one gate for sale costs 2000: the bundle is offered for 1600, and the game waits.
		Assert.True(scene.Promo.transform.Find("Window").gameObject.activeSelf);
		Assert.Equal("All remaining gates with 20% off!", scene.Promo.bannerText.text);
		Assert.Equal("$2000", scene.Promo.oldPriceText.text);
		Assert.Equal("$1600", scene.Promo.newPriceText.text);
		Assert.True(scene.Promo.gateImageData.activeSelf);
		Assert.False(scene.Promo.bannerImageData.activeSelf);
		Assert.True(MainVars.GamePaused);

		// Taken, it pays, owns every gate and reloads the airport, now with both gates open.
		scene.Promo.UnlockPressed();
		Assert.Equal(400f, StoreManager.GetCash());
		Assert.True(StoreManager.IsOwn("gate_3"));
		Assert.Equal("Airport00", Host.RunUntilSceneLoad(3.5f));
		scene = AirportScene.Build();
		Host.Run(3.2f);
		Assert.False(scene.Gates[1].GateLocked());
		Assert.False(scene.Promo.transform.Find("Window").gameObject.activeSelf);
	}

	[Fact]
	public void ThePromoIsNotOfferedWhenTheCoinsFallShortOfIt()
	{
		LaunchUntilThePromoIsDue();
		Host.Window<PurchaseWindow>("PurchaseWindow").CoinPurchase(0);
		AirportScene scene = AirportScene.Build();
		Host.Run(3.2f);
		Assert.False(scene.Promo.transform.Find("Window").gameObject.activeSelf);
		Assert.False(MainVars.GamePaused);
	}
}
