using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

public class CloudTests : GameTest
{
	readonly List<string> installs = new List<string>();

	public CloudTests()
	{
		Start();
	}

	/// <summary>Another install of the game: empty PlayerPrefs, signed out; the cloud stays.</summary>
	void FreshInstall()
	{
		installs.Add(Application.persistentDataPath);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "uatc-tests", Guid.NewGuid().ToString("N"));
		PlayGamesPlatform.Instance.SignOut();
		MainVars.AchievementList = null;
		Start();
	}

	[Fact]
	public void ASaveFromOneInstallIsReadAndRestoredOnAnotherWithPurchasesAndCoins()
	{
		GPGSManager.CloudLogin();
		Host.Window<PurchaseWindow>("PurchaseWindow").CoinPurchase(1);
		Assert.True(StoreManager.BuyProduct("atr72_1"));
		// Three aircraft pass level 1 (30 + 300 coins), and the level-up saves to the cloud.
		for (int i = 0; i < 3; i++) MainVars.AirportData[0].AddAircraft(10f, true);
		GPGSManager.CloudRead();
		Assert.False(PlayerPrefs.HasKey("UATCDATABUFFER"));

		FreshInstall();
		GPGSManager.CloudLogin();
		Assert.False(StoreManager.IsOwn("atr72_1"));
		Assert.Equal(0f, StoreManager.GetCash());
		// While the downloaded copy waits to be restored, a cloud save must not overwrite it.
		byte[] cloud = SavedGameStore.snapshots["UATCSAVED"].Data;
		MainVars.SaveVars(true);
		Assert.Equal(cloud, SavedGameStore.snapshots["UATCSAVED"].Data);

		GPGSManager.CloudRestore();
		Assert.True(StoreManager.IsOwn("atr72_1"));
		Assert.Equal(1330f, StoreManager.GetCash());
		Assert.Equal(2, MainVars.AirportData[0].CurrentLevel);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("UATCDATABUFFER"));
	}

	public override void Dispose()
	{
		PlayGamesPlatform.Instance.SignOut();
		foreach (string path in installs)
			if (Directory.Exists(path)) Directory.Delete(path, true);
		base.Dispose();
	}
}
