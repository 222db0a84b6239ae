/*
 * Exercises StoreManager: a purchase only when the coins cover it, no second purchase of an owned
 * item, and LockAll relocking bought items.
 */
using Xunit;

public class StoreTests : GameTest
{
	public StoreTests()
	{
		Start();
	}

	[Fact]
	public void BuyingTakesThePriceOnlyWhenTheCoinsCoverItAndOnlyOnce()
	{
		Assert.False(StoreManager.IsOwn("airport_1"));
		StoreManager.GiveItem("currency_coins", 2000);
		Assert.False(StoreManager.BuyProduct("airport_1"));
		Assert.Equal(2000f, StoreManager.GetCash());

		StoreManager.GiveItem("currency_coins", 1000);
		Assert.True(StoreManager.BuyProduct("airport_1"));
		Assert.True(StoreManager.IsOwn("airport_1"));
		Assert.Equal(3000f - StoreManager.GetItemPrice("airport_1"), StoreManager.GetCash());
		Assert.False(StoreManager.BuyProduct("airport_1"));
		// 3000 minus the price leaving 500 puts airport_1 at 2500, more than the first 2000; the
		// refused second purchase leaves the 500 as it was.
		Assert.Equal(500f, StoreManager.GetCash());
	}

	[Fact]
	public void LockAllRelocksPricedItemsAndKeepsFreeOnes()
	{
		StoreManager.GiveItemEnabled("b737_1");
		StoreManager.LockAll();
		Assert.False(StoreManager.IsOwn("b737_1"));
		Assert.True(StoreManager.IsOwn("b737_0"));
		Assert.True(StoreManager.IsOwn("airport_0"));
		// A relocked item stays in the aircraft list.
		Assert.Contains("b737_1", StoreManager.GetAircraftList());
	}
}
