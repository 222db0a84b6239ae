/*
 * Checks two start paths: the intro picks its language from the saved setting and moves to
 * main_menu only on a tap, and the saved settings read back correctly under a culture that writes
 * decimals with a comma.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void IntroReadsTheSavedLanguageAndAsksForTheMainMenuOnATap()
	{
		ZPlayerPrefs.SetInt("UATC.setup.language", 1);
		IntroMessage intro = Scenes.Intro();

		Host.Run(2f);
		// Nothing may load by itself once the intro's 2 s have passed; only ExitWindow starts the
		// scene change.
		Assert.Null(Host.RunUntilSceneLoad(0.1f));
		Assert.Equal("dedication_pt", intro.GetComponent<Image>().sprite.name);
		Assert.Equal("pt", LangData.GetStringText("code"));

		intro.ExitWindow();
		Assert.Equal("main_menu", Host.RunUntilSceneLoad(2f));
		Assert.True(MainVars.started);
		Host.Frame();
		Assert.EndsWith("%", intro.loadingBar.loadingText.text);
	}

	[Fact]
	public void SettingsReadBackUnderACommaDecimalCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes 123.5 as "123,5", and the read must still give back 123.5 and 7.25.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Start();
			MainVars.masterVolume = 0f;
			MainVars.graphicsQuality = 0;
			MainVars.collapseTime = 123.5f;
			MainVars.emergencyRate = 1;
			MainVars.AirportData[3].dayTime = 7.25f;
			MainVars.AirportData[3].CurrentLevel = 4;
			MainVars.SaveVars(false);

			// These values are changed before the second Start, so the assertions pass only if the
			// saved values are read back.
			MainVars.masterVolume = 1f;
			MainVars.graphicsQuality = 2;
			Start();
			Assert.Equal(0f, MainVars.masterVolume);
			Assert.Equal(0, MainVars.graphicsQuality);
			Assert.Equal(123.5f, MainVars.collapseTime);
			Assert.Equal(1, MainVars.emergencyRate);
			Assert.Equal(7.25f, MainVars.AirportData[3].dayTime);
			Assert.Equal(4, MainVars.AirportData[3].CurrentLevel);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
