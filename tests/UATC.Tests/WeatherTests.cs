/*
 * Tests the sky's day/night cycle, the rain and snow clips and the tower's weather monitor, each
 * built by WorldScene and driven by Host's simulated frames and seconds. DayControl, RainVars and
 * the saved airport data share state through MainVars. Start() re-reads the saved settings.
 * Nothing in the sky moves until StartWeather is called.
 */
using UnityEngine;
using Xunit;

public class WeatherTests : WorldTest
{
	/// <summary>
	/// Loads the object that WorldScene.Weather registered under ReflectionPath and returns its
	/// wet-surface material list.
	/// </summary>
	static MaterialList Reflections()
	{
		return ((GameObject)Resources.Load(WorldScene.ReflectionPath)).GetComponent<MaterialList>();
	}

	[Fact]
	public void SessionStartsAtTheSavedHourAndTheLightsSwitchOnAtDuskAndAreSaved()
	{
		// Saving and then calling Start() makes the session read 17.75 h back, which the clock
		// shows as "17:45" (0.75 h is 45 minutes).
		MainVars.AirportData[0].dayTime = 17.75f;
		MainVars.SaveVars(false);
		Start();
		DayControl day = WorldScene.Weather();
		GameObject lamp = day.lightList[0], dayOnly = day.invertLightList[0];

		day.StartWeather();
		Assert.Equal("17:45", day.hourText.text);
		// Three seconds in, it is still before dusk, so the lamp stays off and the saved
		// weatherLights flag stays 0.
		Host.Run(3f);
		Assert.False(day.LightStatus());
		Assert.False(lamp.activeSelf);
		Assert.Equal(0, MainVars.AirportData[0].weatherLights);

		// A day lasts 30 minutes: 0.4 h in 30 s, past dusk (about 18.07 h here).
		Host.Run(27f);
		Assert.StartsWith("18:", day.hourText.text);
		Assert.True(day.LightStatus());
		Assert.True(day.AircraftLights());
		Assert.True(lamp.activeSelf);
		Assert.False(dayOnly.activeSelf);
		Assert.Same(Resources.Load(WorldScene.LightMapPath), day.materials[0].matObject.properties["_LightMap"]);
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f), day.materials[1].matObject.properties["_EmissionColor"]);
		// After 30 s the hour is about 17.75 + 0.4 = 18.15, so it must be above 18.1.
		float hour = MainVars.AirportData[0].dayTime;
		Assert.True(hour > 18.1f);

		// A second save and read must give back the same hour to four decimals, with both light
		// flags saved as 1.
		MainVars.SaveVars(false);
		Start();
		Assert.Equal(hour, MainVars.AirportData[0].dayTime, 4);
		Assert.Equal(1, MainVars.AirportData[0].weatherLights);
		Assert.Equal(1, MainVars.AirportData[0].aircraftLights);
	}

	[Fact]
	public void TheSkyStandsStillWhilePausedAndNothingRunsBeforeStartWeather()
	{
		// 20 h is night, yet until StartWeather runs the lights stay off and the clock text stays
		// empty.
		MainVars.AirportData[0].dayTime = 20f;
		DayControl day = WorldScene.Weather();
		Host.Run(2f);
		Assert.False(day.LightStatus());
		Assert.Equal("", day.hourText.text);

		day.StartWeather();
		Host.Frame();
		Assert.True(day.LightStatus());
		MainVars.GamePaused = true;
		// The hour is read only after one paused frame, so ten further paused seconds must leave
		// it unchanged.
		Host.Frame();
		float hour = day.dayManager.Cycle.Hour;
		Host.Run(10f);
		Assert.Equal(hour, day.dayManager.Cycle.Hour);
		MainVars.GamePaused = false;
		Host.Run(1f);
		Assert.True(day.dayManager.Cycle.Hour > hour);
	}

	[Fact]
	public void RainClipCloudsTheSkyWetsTheGroundAndClearsAgain()
	{
		MainVars.AirportData[0].dayTime = 11f;
		DayControl day = WorldScene.Weather();
		RainVars rain = WorldScene.Rain(day);
		// The rain particles are expected 10 units above the camera: from (5, 20, -3) to (5, 30,
		// -3).
		Camera.main.transform.position = new Vector3(5f, 20f, -3f);
		rain.rainVolume = 0.5f;
		day.StartWeather();
		Host.Run(2f);
		Assert.False(day.LightStatus());
		Assert.Equal(new Vector3(5f, 30f, -3f), rain.rainParticles.transform.position);

		// AirportControl.RainCheck sets MainVars.isRaining and the "Light" trigger; the clip's
		// curve raises rainVars.isRaining and its events follow.
		MainVars.isRaining = true;
		rain.isRaining = true;
		Engine.SendEvent(rain.gameObject, "RainClouds");
		Engine.SendEvent(rain.gameObject, "RainPlay");
		Host.Run(1.5f);
		// At 11 h the rain alone switches the weather lights on, but not the aircraft lights.
		Assert.True(day.LightStatus());
		Assert.False(day.AircraftLights());
		Assert.True(rain.audioRain.isPlaying);
		Assert.True(rain.rainShape.isPlaying);
		Assert.Equal(0.5f, rain.audioRain.volume);
		// With isLoud set, both sounds drop to 0.1, and the rain drops from its 0.5 volume.
		MainVars.isLoud = true;
		Host.Frame();
		Assert.Equal(0.1f, rain.audioRain.volume, 4);
		Assert.Equal(0.1f, rain.audioThunder.volume, 4);
		MainVars.isLoud = false;

		Engine.SendEvent(rain.gameObject, "GroundRain");
		Engine.SendEvent(rain.gameObject, "ThunderPlay");
		Assert.True(rain.audioThunder.isPlaying);
		// After 31 s the clouds and fog are full but the ground is not yet wet enough for spray.
		// After 62 s there is spray, the runway gloss is 1, and reflection intensity has risen by
		// ambientRainSum.
		Host.Run(31f);
		Assert.Equal(1f, day.dayManager.Clouds.Coverage);
		Assert.Equal(1f, day.dayManager.Atmosphere.Fogginess);
		Assert.False(MainVars.aircraftSpray);
		Host.Run(31f);
		Assert.True(MainVars.aircraftSpray);
		Assert.Equal(1f, Reflections().materialList[0].properties["_GlossMapScale"]);
		Assert.Equal(day.ambientReflection + day.ambientRainSum, RenderSettings.reflectionIntensity, 4);

		// RainStop halts the sound and particles at once and clears rainWater, while spray lasts
		// until the ground dries.
		Engine.SendEvent(rain.gameObject, "RainStop");
		rain.isRaining = false;
		MainVars.isRaining = false;
		Assert.False(rain.audioRain.isPlaying);
		Assert.False(rain.rainShape.isPlaying);
		Assert.False(MainVars.rainWater);
		Host.Run(2f);
		Assert.False(day.LightStatus());
		Assert.True(MainVars.aircraftSpray);
		// Dry below 0.7 after 156 s, clouds back to 0.2-0.5 after at most 24 s.
		Host.Run(160f);
		Assert.False(MainVars.aircraftSpray);
		Assert.Equal(0f, day.dayManager.Atmosphere.Fogginess);
		Assert.True(day.dayManager.Clouds.Coverage <= 0.5f);
	}

	[Fact]
	public void SnowClipPlaysAndStopsTheSnowWithoutWettingTheGround()
	{
		// No dayTime is set here, so the hour is whatever the saved settings held.
		DayControl day = WorldScene.Weather();
		RainVars rain = WorldScene.Rain(day);
		day.StartWeather();
		Engine.SendEvent(rain.gameObject, "RainClouds");
		Engine.SendEvent(rain.gameObject, "SnowPlay");
		Assert.True(rain.snowShape.isPlaying);
		Assert.False(rain.rainShape.isPlaying);
		Host.Run(31f);
		Assert.Equal(1f, day.dayManager.Clouds.Coverage);
		// Full snow clouds must not set rainWater.
		Assert.False(MainVars.rainWater);

		Engine.SendEvent(rain.gameObject, "SnowStop");
		Assert.False(rain.snowShape.isPlaying);
		Host.Run(31f);
		Assert.True(day.dayManager.Clouds.Coverage <= 0.5f);
		Assert.Equal(0f, day.dayManager.Atmosphere.Fogginess);
	}

	/// <summary>
	/// The runway markers and the precipitation levels are followed through AirportControl in
	/// AirportWeatherTests; here what only the monitor decides.
	/// </summary>
	[Fact]
	public void TowerMonitorStartsClearAndTurnsTheArrowAndRoundsTheHeadingOnTheWind()
	{
		Monitor2Engine monitor = WorldScene.TowerMonitor();
		Host.Frame();
		// The monitor starts with only the clear icon shown.
		Assert.True(monitor.precipitationObjects[0].activeSelf);
		Assert.False(monitor.precipitationObjects[1].activeSelf);

		// WindCheck, every frame while the heading eases toward the new wind.
		monitor.SetWind(95.4f, 12f, 0);
		// The heading is rounded to three digits and the arrow turns to 360 − 95.4 = 264.6. A
		// heading of 359.6 rounds to 360 and shows as "000".
		Assert.Equal("095° 12KT", monitor.windText.text);
		Assert.Equal(264.6f, monitor.windArrow.localEulerAngles.z, 2);
		monitor.SetWind(359.6f, 8f, 1);
		Assert.Equal("000° 8KT", monitor.windText.text);
	}
}
