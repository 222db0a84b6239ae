// Stand-in for the Time of Day sky package (TOD_Sky, TOD_Time, TOD_Animation): not the package,
// mostly plain data. What the game relies on is kept: TOD_Time moves the sky's hour on while
// ProgressTime is set, and TOD_Sky sets the scene's ambient light from the hour (bright by day,
// dark at night, crossing half brightness near 6 h and 18 h).
using System;
using UnityEngine;

[Serializable]
public class TOD_CycleParameters
{
	/// <summary>The hour of the day, 0 to 24.</summary>
	public float Hour = 12f;
}

[Serializable]
public class TOD_AtmosphereParameters
{
	public float Fogginess;
}

[Serializable]
public class TOD_CloudParameters
{
	public float Coverage;
}

public enum TOD_CloudQualityType { Low, High }
public enum TOD_MeshQualityType { Low, High }
public enum TOD_StarQualityType { Medium, High }

public class TOD_Sky : MonoBehaviour
{
	public TOD_CycleParameters Cycle = new TOD_CycleParameters();
	public TOD_AtmosphereParameters Atmosphere = new TOD_AtmosphereParameters();
	public TOD_CloudParameters Clouds = new TOD_CloudParameters();
	public TOD_CloudQualityType CloudQuality = TOD_CloudQualityType.High;
	public TOD_MeshQualityType MeshQuality = TOD_MeshQualityType.High;
	public TOD_StarQualityType StarQuality = TOD_StarQualityType.High;

	/// <summary>Ambient brightness at night and at full day.</summary>
	const float NightAmbient = 0.1f, DayAmbient = 1f;

	void Update()
	{
		// The sun's height: 0 at 6 h and 18 h, 1 at noon, -1 at midnight.
		float sun = Mathf.Sin((Cycle.Hour - 6f) / 24f * 2f * (float)Math.PI);
		float b = Mathf.Lerp(NightAmbient, DayAmbient, 0.5f + 2f * sun);
		RenderSettings.ambientLight = new Color(b, b, b, 1f);
	}
}

/// <summary>Moves the hour of the TOD_Sky on its object while ProgressTime is set.</summary>
public class TOD_Time : MonoBehaviour
{
	/// <summary>Real minutes for a whole day of 24 hours.</summary>
	public float DayLengthInMinutes = 30f;
	public bool ProgressTime = true;

	void Update()
	{
		if (!ProgressTime || DayLengthInMinutes <= 0f) return;
		TOD_Sky sky = GetComponent<TOD_Sky>();
		if (sky == null) return;
		sky.Cycle.Hour = Mathf.Repeat(sky.Cycle.Hour + Time.deltaTime * 24f / (DayLengthInMinutes * 60f), 24f);
	}
}

/// <summary>Wind for the sky's clouds: plain data.</summary>
public class TOD_Animation : MonoBehaviour
{
	public float WindDegrees;
	public float WindSpeed;
}
