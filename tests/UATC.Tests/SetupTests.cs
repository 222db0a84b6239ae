/*
 * Drives the Setup screen through SetupControl.ItemClick, where item k is row k+1 of buttonList,
 * and checks the row images together with the MainVars, level and store values that each click
 * changes. Most tests end with Leave and then Restart, which clears the statics and reads the
 * saved data back, so an assertion after Restart shows that the value was saved and not only held
 * in memory. The reset, voices and restore rows (26, 33, 36) are checked through their window's
 * "Window" child and through Pressable, which reads item 3's button to see whether the rows are
 * disabled while a window is open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SetupTests : GameTest
{
	public SetupTests()
	{
		// Each test starts the game before it builds any scene, so OpenSetup and PlayAndBuyLivery
		// find MainVars and the store already loaded.
		Start();
	}

	/// <summary>The Setup scene, run until its fade-in has ended.</summary>
	static SetupControl OpenSetup()
	{
		SetupControl setup = SetupScene.Build();
		Host.Run(1.5f);
		return setup;
	}

	/// <summary>The next launch: the game's statics start over and the start reads the saved data.</summary>
	static void Restart()
	{
		// The statics must be cleared before Start runs, or the assertions after a restart could
		// pass on values still in memory.
		NewProcess();
		Start();
	}

	static string Check(SetupControl setup, int item)
	{
		// SetupScene names the two sprites "checked" and "unchecked", so the sprite name tells
		// which one SetupControl put on the row; item + 1 skips row 0, the back button.
		return setup.buttonList[item + 1].transform.Find("Button").GetComponent<Image>().sprite.name;
	}

	static bool Pressable(SetupControl setup, int item)
	{
		return setup.buttonList[item + 1].transform.Find("Button").GetComponent<Button>().interactable;
	}

	static void Leave(SetupControl setup)
	{
		setup.PrevScreen();
		// The back press must load main_menu within 2 s; a null or any other scene name fails the
		// test here.
		Assert.Equal("main_menu", Host.RunUntilSceneLoad(2f));
	}

	/// <summary>Plays three aircraft at the first airport (level 2, 1200 coins) and buys a livery
	/// with the coins, saved to the cloud as a purchase is.</summary>
	static void PlayAndBuyLivery()
	{
		// Three played aircraft take the first airport to level 2, which the reset and restore
		// tests look for later.
		for (int i = 0; i < 3; i++) MainVars.AirportData[0].AddAircraft(300f, true);
		// The purchase must succeed with the coins earned; the 200 left afterwards, asserted in
		// the restore and relock tests, means the livery took 1000 of the 1200.
		Assert.True(StoreManager.BuyProduct("atr72_1"));
		MainVars.SaveVars(true);
	}

	[Fact]
	public void EveryRowChangesItsSettingAndCheckAndBackSavesThemForTheNextStart()
	{
		SetupControl setup = OpenSetup();
		// Items 0 and 23 are never clicked and are expected checked from the start, while items 8
		// to 14 and 34 are clicked and end unchecked.
		foreach (int item in new[] { 4, 5, 8, 9, 10, 11, 12, 13, 14, 15, 17, 18, 19, 21, 22, 34 })
			setup.ItemClick(item);

		int[] checkedRows = { 0, 4, 5, 15, 17, 18, 19, 21, 22, 23 };
		// Items 26 and 33 open the reset and voices windows, so their images are not compared; the
		// loop stops before items 35 and 36, the relock and restore rows.
		for (int item = 0; item < 35; item++)
			if (item != 26 && item != 33)
				Assert.Equal(checkedRows.Contains(item) ? "checked" : "unchecked", Check(setup, item));
		// The pause comes from item 22, which the next test shows to be the mute row.
		Assert.True(AudioListener.pause);
		Leave(setup);

		Restart();
		Assert.True(MainVars.reverseCommand);
		Assert.Equal(0, MainVars.graphicsQuality);
		Assert.False(MainVars.densityCatering || MainVars.densityBaggage || MainVars.densityCargo || MainVars.densityPAX
			|| MainVars.densityRoad || MainVars.densityStatic || MainVars.densityAircraft || MainVars.showAirports);
		Assert.True(MainVars.control3xCalls && MainVars.controlNear && MainVars.controlZoom && MainVars.control3x);
		Assert.Equal(1, MainVars.emergencyRate);
		Assert.Equal(0f, MainVars.masterVolume);
		Assert.True(MainVars.pilotSubtitles);
		Assert.False(MainVars.pilotVoices || MainVars.crewVoices || MainVars.sayAirlines || MainVars.useVoice);
	}

	[Fact]
	public void MuteSilencesEveryVoiceAndAVoiceUnmutesWhileSubtitlesOrPilotVoicesStayOn()
	{
		SetupControl setup = OpenSetup();
		// The first click mutes: the listener pauses and every voice option goes off, but the
		// subtitles stay on.
		setup.ItemClick(22);
		Assert.True(AudioListener.pause);
		Assert.True(MainVars.pilotSubtitles);
		Assert.False(MainVars.pilotVoices || MainVars.crewVoices || MainVars.sayAirlines || MainVars.useVoice);
		// The second click sets the volume back to 1 and unpauses, but does not turn the pilot
		// voices back on.
		setup.ItemClick(22);
		Assert.Equal(1f, MainVars.masterVolume);
		Assert.False(AudioListener.pause || MainVars.pilotVoices);

		setup.ItemClick(22);
		// Turning crew voices on (item 25) while muted ends the mute: the listener resumes and
		// item 22 loses its check.
		setup.ItemClick(25);
		Assert.True(MainVars.crewVoices);
		Assert.False(AudioListener.pause);
		Assert.Equal("unchecked", Check(setup, 22));

		setup.ItemClick(22);
		// While muted, turning subtitles off (item 23) switches pilot voices on and unmutes.
		setup.ItemClick(23);
		Assert.False(MainVars.pilotSubtitles);
		Assert.True(MainVars.pilotVoices);
		Assert.False(AudioListener.pause);
		// Turning pilot voices off (item 24) brings the subtitles back, so one of the two is on
		// after each of these clicks.
		setup.ItemClick(24);
		Assert.False(MainVars.pilotVoices);
		Assert.True(MainVars.pilotSubtitles);
		Assert.Equal("checked", Check(setup, 23));
	}

	[Fact]
	public void ALanguageRowReloadsSetupInThatLanguageAndBackKeepsIt()
	{
		SetupControl setup = OpenSetup();
		// The language row reloads the Setup scene itself instead of going back to the main menu.
		setup.ItemClick(1);
		Assert.Equal("Setup", Host.RunUntilSceneLoad(2f));

		// The scene that was reloaded is built again here, with a MenuLabel added to read a text
		// in the new language.
		setup = SetupScene.Build();
		MenuLabel label = Host.Add<MenuLabel>("Label");
		label.labelTextIndex = "menu_gate";
		label.textObject = new[] { label.gameObject.AddComponent<Text>() };
		Host.Run(1.5f);
		Assert.Equal("Puerta", label.textObject[0].text);
		Assert.Equal("checked", Check(setup, 1));
		Assert.Equal("unchecked", Check(setup, 0));
		// The language also renames the first airport's tower agent and the first TTS voice.
		Assert.Equal("TORRE", MainVars.AirportData[0].agentList[0].agentName);
		Assert.Equal("Jorge", TTSVoice.voiceTable[0].voiceName);
		Leave(setup);

		Restart();
		Assert.Equal("es", LangData.GetStringText("code"));
	}

	[Fact]
	public void ResetConfirmClearsEveryAirportsProgressAndStreakButCancelKeepsIt()
	{
		PlayAndBuyLivery();
		// The coins are kept to show that the reset leaves them alone.
		float coins = StoreManager.GetCash();
		SetupControl setup = OpenSetup();

		setup.ItemClick(26);
		Assert.True(setup.resetWnd.transform.Find("Window").gameObject.activeSelf);
		Assert.False(Pressable(setup, 3));
		setup.resetWnd.WindowClose();
		Assert.False(setup.resetWnd.transform.Find("Window").gameObject.activeSelf);
		Assert.True(Pressable(setup, 3));
		// Cancelling keeps the airport at level 2.
		Assert.Equal(2, MainVars.AirportData[0].CurrentLevel);

		setup.ItemClick(26);
		// Confirming is only checked after Restart: the progress is gone from the saved data,
		// while the coins and the livery stay.
		setup.resetWnd.WindowReset();
		Assert.True(Pressable(setup, 3));
		Restart();
		LevelData airport = MainVars.AirportData[0];
		Assert.Equal(1, airport.CurrentLevel);
		Assert.Equal(0, airport.TotalAircraft);
		Assert.Equal(0, airport.TotalNoMissed);
		Assert.Equal(coins, StoreManager.GetCash());
		Assert.True(StoreManager.IsOwn("atr72_1"));
	}

	[Fact]
	public void TheVoicesWindowListsTogglesAndPlaysTheVoicesAndTheChoiceIsReadBack()
	{
		SetupControl setup = OpenSetup();
		setup.ItemClick(33);
		Assert.False(Pressable(setup, 3));
		VoiceItemControl[] rows = setup.voicesWnd.voicePanelForm.GetComponentsInChildren<VoiceItemControl>();
		Assert.Equal(new[] { "ALEX", "SAMANTHA", "DANIEL", "KAREN" }, rows.Select(r => r.itemName.text));

		// Clicking row 1 unchecks that voice; after the restart its voiceUsed reads false.
		rows[1].ItemClick();
		Assert.Equal("voice unchecked", rows[1].itemCheck.sprite.name);
		// Playing a row speaks that voice's name with that voice's own index.
		rows[2].ItemPlay();
		Assert.Equal(new KeyValuePair<string, int>("Daniel", TTSVoice.voiceTable[2].voiceIndex), TextToSpeech.spoken.Last());

		setup.voicesWnd.WindowClose();
		Assert.False(setup.voicesWnd.transform.Find("Window").gameObject.activeSelf);
		// The rows are only checked as pressable again once 1.5 s have run after the close.
		Host.Run(1.5f);
		Assert.True(Pressable(setup, 3));
		Leave(setup);

		Restart();
		Assert.Equal(new[] { true, false, true, true }, TTSVoice.voiceTable.Select(v => v.voiceUsed));
	}

	[Fact]
	public void RestoreAppliesTheCloudCopyOnANewDeviceAndTheSavingDeviceHasNothingToRestore()
	{
		// With the cloud login, the save in PlayAndBuyLivery also goes to the cloud.
		GPGSManager.CloudLogin();
		PlayAndBuyLivery();
		SetupControl setup = OpenSetup();
		setup.ItemClick(36);
		// On the device that made the save, the restore row shows the no-restore window and not
		// the restore window.
		Assert.True(setup.norestoreWindow.transform.Find("Window").gameObject.activeSelf);
		Assert.False(setup.restoreWindow.transform.Find("Window").gameObject.activeSelf);
		setup.norestoreWindow.WindowClose();
		Assert.True(Pressable(setup, 3));

		// A new device with the same account: the Setup screen reads the cloud copy.
		PlayerPrefs.DeleteAll();
		Restart();
		setup = OpenSetup();
		// The local data is gone, so the airport is back at level 1 until the cloud copy is
		// restored.
		Assert.Equal(1, MainVars.AirportData[0].CurrentLevel);
		setup.ItemClick(36);
		Assert.True(setup.restoreWindow.transform.Find("Window").gameObject.activeSelf);
		setup.restoreWindow.WindowRestore();
		Assert.True(Pressable(setup, 3));
		// After the restore, the UATCDATABUFFER preference is empty.
		Assert.Equal("", PlayerPrefs.GetString("UATCDATABUFFER"));
		Leave(setup);

		Restart();
		Assert.Equal(2, MainVars.AirportData[0].CurrentLevel);
		Assert.Equal(3, MainVars.AirportData[0].TotalAircraft);
		Assert.True(StoreManager.IsOwn("atr72_1"));
		// 1200 coins earned minus the 1000 paid for the livery leaves 200.
		Assert.Equal(200f, StoreManager.GetCash());
	}

	[Fact]
	public void TheRelockRowLocksThePurchasesAgain()
	{
		PlayAndBuyLivery();
		SetupControl setup = OpenSetup();
		setup.ItemClick(35);
		Assert.False(StoreManager.IsOwn("atr72_1"));
		// Relocking takes the livery away but gives no coins back, so the cash stays at 200.
		Assert.Equal(200f, StoreManager.GetCash());
	}
}
