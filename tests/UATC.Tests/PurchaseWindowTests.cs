using UnityEngine;
using Xunit;

public class PurchaseWindowTests : GameTest
{
	[Fact]
	public void OnlyTheCoinPacksSuccessGrantsCoinsAndItClosesHalfASecondLater()
	{
		Start();
		AirportSelectControl ctl = AirportSelectScene.Build();
		Host.Run(1.5f);
		PurchaseWindow wnd = ctl.wndPurchase;
		ctl.mainPanelForm.GetChild(1).GetComponent<AirportSelectItemControl>().ItemClick();
		ctl.PurchaseWindow();
		Assert.True(wnd.transform.Find("Window").gameObject.activeSelf);
		Assert.True(MainVars.WindowLocked);

		// While the app store works, cancel is refused; a failure grants nothing and frees it.
		wnd.ExitLock();
		wnd.CoinCancel();
		Assert.True(wnd.IsOpen());
		wnd.CoinFail();
		Assert.True(wnd.IsOpen());
		wnd.CoinCancel();
		Assert.False(wnd.IsOpen());
		Assert.False(wnd.transform.Find("Window").gameObject.activeSelf);
		Assert.False(MainVars.WindowLocked);
		Assert.Equal(0f, StoreManager.GetCash());

		// The success call grants the pack at once; the window closes after 0.5 s of unscaled
		// time, even with the game paused, and then the purchase callback runs (still short here).
		ctl.PurchaseWindow();
		Time.timeScale = 0f;
		wnd.ExitLock();
		wnd.CoinPurchase(0);
		Assert.Equal(1000f, StoreManager.GetCash());
		wnd.CoinCancel();
		Host.Run(0.4f);
		Assert.True(wnd.IsOpen());
		Assert.Empty(ctl.coinSnd.played);
		Host.Run(0.2f);
		Assert.False(wnd.IsOpen());
		Assert.False(MainVars.WindowLocked);
		Assert.Single(ctl.coinSnd.played);
		Assert.False(StoreManager.IsOwn("airport_1"));
		Assert.Equal(1000f, StoreManager.GetCash());
	}
}
