/*
 * Drives the day cycle, weather and lighting around a TOD_Sky. StartWeather must run first: it
 * sets the hour from the current airport's data, resets lit materials and wet reflections, picks
 * clear-sky targets, and clears the flags that hold Update back. Each unpaused frame, Update eases
 * fog, cloud cover, fog density and surface wetness toward targets set by SetClouds, ClearClouds
 * and the rain flag. Every lightInterval seconds it calls SetDayLight, which reads the ambient
 * colour to switch scene lights, material emission and aircraft-light flags. ClearLights locks all
 * of this again at noon; the rest starts and stops ambient and tower audio.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DayControl : MonoBehaviour
{
	/// <summary>
	/// An entry with a lightMapPath gets its _LightMap texture swapped; an entry with an empty path
	/// gets a grey emission of emissionIntensity instead.
	/// </summary>
	[Serializable]
	public class LightMaterial
	{
		public Material matObject;

		public string lightMapPath = string.Empty;

		public float emissionIntensity = 0.3f;
	}

	public float lightInterval = 1f;

	public float ambientReflection = 0.2f;

	public float ambientRainSum = 0.25f;

	public Text hourText;

	public TOD_Sky dayManager;

	public TOD_Animation dayAnim;

	public TOD_Time dayTime;

	public RainVars rainVars;

	public GameObject[] lightList;

	public GameObject[] invertLightList;

	public LightMaterial[] materials;

	public float lightRed;

	public float lightGreen;

	public float lightBlue;

	public AudioSource dayAmbient;

	public AudioSource nightAmbient;

	public AudioSource towerEmpty;

	public AudioSource towerFull;

	public string materialListID = "List";

	/// <summary>
	/// Both flags are true until StartWeather. ClearLights sets lightsLocked again, which stops
	/// Update and all light switching.
	/// </summary>
	private bool starting = true;

	private bool lightsLocked = true;

	private Animator animator;

	private double wTime;

	private bool lightSwitch;

	private bool aircraftLightSwitch;

	/// <summary>
	/// Countdown to the next SetDayLight.
	/// </summary>
	private float lightRefresh;

	private float targetFog;

	private float fogTime;

	/// <summary>
	/// Surface wetness from 0 to 1, written to each reflection material's _GlossMapScale.
	/// </summary>
	private float waterHoles;

	private float waterHolesTarget;

	private float targetCloud = 0.3f;

	private float targetFogDens = 0.001f;

	/// <summary>
	/// Bounds for the random fog density that ClearClouds and the fog timer pick.
	/// </summary>
	private float minFogDens = 0.001f;

	private float maxFogDens = 0.005f;

	private float rainFogDens = 0.0025f;

	private MaterialList reflectionList;

	private void Update()
	{
		if (starting || lightsLocked)
		{
			return;
		}
		// Set before the pause return, so the sky clock halts while paused.
		dayTime.ProgressTime = (!MainVars.GamePaused && !MainVars.PauseAll);
		if (MainVars.GamePaused || MainVars.PauseAll)
		{
			return;
		}
		float fogginess = dayManager.Atmosphere.Fogginess;
		float coverage = dayManager.Clouds.Coverage;
		float fogDensity = RenderSettings.fogDensity;
		if (!MainVars.GamePaused && !MainVars.PauseAll)
		{
			if (!dayAnim.enabled)
			{
				dayAnim.enabled = true;
			}
			if (!dayTime.enabled)
			{
				dayTime.enabled = true;
			}
		}
		// With lightInterval 1, SetDayLight runs once per second.
		lightRefresh -= Time.deltaTime;
		if (lightRefresh <= 0f)
		{
			lightRefresh = lightInterval;
			SetDayLight();
		}
		// Fogginess moves 1/30 per second, so going from 0 to 1 takes 30 s; it is clamped at the
		// target so it never overshoots.
		if (Math.Abs(fogginess - targetFog) > 0f)
		{
			if (targetFog > fogginess)
			{
				fogginess += Time.deltaTime / 30f;
				if (fogginess > targetFog)
				{
					fogginess = targetFog;
				}
			}
			else
			{
				fogginess -= Time.deltaTime / 30f;
				if (fogginess < targetFog)
				{
					fogginess = targetFog;
				}
			}
			dayManager.Atmosphere.Fogginess = fogginess;
		}
		// Cloud coverage eases at the same 1/30-per-second rate.
		if (Math.Abs(coverage - targetCloud) > 0f)
		{
			if (targetCloud > coverage)
			{
				coverage += Time.deltaTime / 30f;
				if (coverage > targetCloud)
				{
					coverage = targetCloud;
				}
			}
			else
			{
				coverage -= Time.deltaTime / 30f;
				if (coverage < targetCloud)
				{
					coverage = targetCloud;
				}
			}
			dayManager.Clouds.Coverage = coverage;
		}
		// At 1/5000 per second, going from 0.001 to 0.005 takes 20 s.
		if (Math.Abs(fogDensity - targetFogDens) > 0f)
		{
			if (targetFogDens > fogDensity)
			{
				fogDensity += Time.deltaTime / 5000f;
				if (fogDensity > targetFogDens)
				{
					fogDensity = targetFogDens;
				}
			}
			else
			{
				fogDensity -= Time.deltaTime / 5000f;
				if (fogDensity < targetFogDens)
				{
					fogDensity = targetFogDens;
				}
			}
			RenderSettings.fogDensity = fogDensity;
		}
		// When the timer lapses, a new random density target is picked and the next change is
		// scheduled 120–560 s ahead. SetClouds sets 10000 s to hold the rain density.
		fogTime -= Time.deltaTime;
		if (fogTime <= 0f)
		{
			targetFogDens = UnityEngine.Random.Range(minFogDens, maxFogDens);
			fogTime = UnityEngine.Random.Range(120f, 560f);
		}
		// This return ends the frame once wetness has reached its target, so anything added below
		// it runs only while wetness is changing.
		if (!(Math.Abs(waterHoles - waterHolesTarget) > 0f) || reflectionList.materialList == null)
		{
			return;
		}
		// Wetting runs at 1/60 per second (60 s from dry to soaked); drying runs at 1/520 per
		// second (520 s).
		if (waterHolesTarget > waterHoles)
		{
			waterHoles += Time.deltaTime / 60f;
			if (waterHoles >= waterHolesTarget)
			{
				waterHoles = waterHolesTarget;
			}
		}
		else if (waterHolesTarget < waterHoles)
		{
			waterHoles -= Time.deltaTime / 520f;
			if (waterHoles <= waterHolesTarget)
			{
				waterHoles = waterHolesTarget;
			}
		}
		for (int i = 0; i < reflectionList.materialList.Length; i++)
		{
			reflectionList.materialList[i].SetFloat("_GlossMapScale", waterHoles);
		}
		// Spray is on above 0.7 wetness. With the defaults, reflection intensity rises from 0.2 to
		// 0.2 + 0.25 × 1 = 0.45 when soaked.
		MainVars.aircraftSpray = (waterHoles > 0.7f);
		RenderSettings.reflectionIntensity = ambientReflection + ambientRainSum * waterHoles;
	}

	public void StartWeather()
	{
		GameObject reflectionObject = (GameObject)Resources.Load("Airports/Lights/MaterialReflection" + materialListID);
		// If both test flags are set, forceNight wins because it writes second.
		if (TestVersion.isActive && TestVersion.forceDay)
		{
			MainVars.AirportData[MainVars.CurrentAirport].dayTime = 6.2f;
		}
		if (TestVersion.isActive && TestVersion.forceNight)
		{
			MainVars.AirportData[MainVars.CurrentAirport].dayTime = 23.37f;
		}
		dayManager.Cycle.Hour = MainVars.AirportData[MainVars.CurrentAirport].dayTime;
		SetHour(dayManager.Cycle.Hour);
		dayManager.CloudQuality = TOD_CloudQualityType.Low;
		dayManager.MeshQuality = TOD_MeshQualityType.Low;
		dayManager.StarQuality = TOD_StarQualityType.Medium;
		RenderSettings.reflectionIntensity = ambientReflection;
		// Cached on the first call; later calls reuse it.
		if (reflectionList == null)
		{
			reflectionList = reflectionObject.GetComponent<MaterialList>();
		}
		ClearClouds();
		// Materials are reset to unlit to match lightSwitch being false, so the first SetDayLight
		// turns the lights on if it is dark.
		if (materials != null)
		{
			for (int i = 0; i < materials.Length; i++)
			{
				if (materials[i].lightMapPath != string.Empty)
				{
					materials[i].matObject.SetTexture("_LightMap", null);
				}
				else
				{
					materials[i].matObject.SetColor("_EmissionColor", new Color(0f, 0f, 0f));
				}
			}
		}
		if (reflectionList.materialList != null)
		{
			for (int j = 0; j < reflectionList.materialList.Length; j++)
			{
				reflectionList.materialList[j].SetFloat("_GlossMapScale", 0f);
			}
		}
		lightsLocked = false;
		lightSwitch = false;
		aircraftLightSwitch = false;
		starting = false;
	}

	/// <summary>
	/// Rain targets: full cloud and fogginess plus rainFogDens. The 10000 s fog timer keeps a
	/// random density from replacing rainFogDens.
	/// </summary>
	public void SetClouds()
	{
		fogTime = 10000f;
		targetFogDens = rainFogDens;
		targetCloud = 1f;
		targetFog = 1f;
	}

	/// <summary>
	/// Clear-weather targets: cloud 0.2–0.5, no fogginess, and a fresh random fog density and
	/// timer.
	/// </summary>
	public void ClearClouds()
	{
		targetFogDens = UnityEngine.Random.Range(minFogDens, maxFogDens);
		fogTime = UnityEngine.Random.Range(120f, 560f);
		targetCloud = UnityEngine.Random.Range(0.2f, 0.5f);
		targetFog = 0f;
	}

	/// <summary>
	/// Locks first, so Update, SetDayLight and LightsOn stop acting. It leaves the lightList
	/// objects and the lightSwitch flags as they were.
	/// </summary>
	public void ClearLights()
	{
		lightsLocked = true;
		dayManager.Cycle.Hour = 12f;
		RenderSettings.fogDensity = 0f;
		RenderSettings.reflectionIntensity = ambientReflection;
		if (materials != null)
		{
			for (int i = 0; i < materials.Length; i++)
			{
				if (materials[i].lightMapPath != string.Empty)
				{
					materials[i].matObject.SetTexture("_LightMap", null);
				}
				else
				{
					materials[i].matObject.SetColor("_EmissionColor", new Color(0f, 0f, 0f));
				}
			}
		}
		if (reflectionList.materialList != null)
		{
			for (int j = 0; j < reflectionList.materialList.Length; j++)
			{
				reflectionList.materialList[j].SetFloat("_GlossMapScale", 0f);
			}
		}
	}

	public void SetWind(float direction, float speed)
	{
		dayAnim.WindDegrees = direction;
		dayAnim.WindSpeed = speed;
	}

	public bool LightStatus()
	{
		return lightSwitch;
	}

	public bool AircraftLights()
	{
		return aircraftLightSwitch;
	}

	/// <summary>
	/// Returns the brightest channel of the last ambient sample on a 0–1 scale. Example: 102, 128
	/// and 153 give 153 / 255 = 0.6.
	/// </summary>
	public float SmokeColor()
	{
		float brightest = lightRed;
		if (brightest < lightGreen)
		{
			brightest = lightGreen;
		}
		if (brightest < lightBlue)
		{
			brightest = lightBlue;
		}
		return brightest / 255f;
	}

	/// <summary>
	/// Writes the current hour back to the airport data, so the time of day carries over.
	/// </summary>
	private void SetDayLight()
	{
		if (lightsLocked)
		{
			return;
		}
		bool lightsNeeded = false;
		bool aircraftLightsNeeded = false;
		MainVars.AirportData[MainVars.CurrentAirport].dayTime = dayManager.Cycle.Hour;
		SetHour(dayManager.Cycle.Hour);
		lightRed = RenderSettings.ambientLight.r * 255f;
		lightGreen = RenderSettings.ambientLight.g * 255f;
		lightBlue = RenderSettings.ambientLight.b * 255f;
		float brightness = SmokeColor();
		// Scene lights need brightness ≤ 0.52, rain, or dense fog. Aircraft lights depend on
		// brightness alone and switch at the slightly darker 0.515.
		if (brightness <= 0.52f || MainVars.isRaining || targetFogDens > 0.008f)
		{
			lightsNeeded = true;
		}
		aircraftLightsNeeded |= (brightness <= 0.515f);
		// The switch methods run only when the wanted state differs from the current one.
		if (lightsNeeded != lightSwitch)
		{
			if (lightsNeeded)
			{
				LightsOn();
			}
			else
			{
				LightsOff();
			}
		}
		if (aircraftLightsNeeded != aircraftLightSwitch)
		{
			if (aircraftLightsNeeded)
			{
				AircraftLightsOn();
			}
			else
			{
				AircraftLightsOff();
			}
		}
		// Only the target is set here; Update eases the wetness toward it.
		if (MainVars.rainWater)
		{
			waterHolesTarget = 1f;
		}
		else
		{
			waterHolesTarget = 0f;
		}
	}

	/// <summary>
	/// Does nothing while locked, so ClearLights cannot be undone by a pending switch.
	/// </summary>
	private void LightsOn()
	{
		if (lightsLocked)
		{
			return;
		}
		lightSwitch = true;
		MainVars.AirportData[MainVars.CurrentAirport].weatherLights = 1;
		for (int i = 0; i < lightList.Length; i++)
		{
			lightList[i].SetActive(true);
		}
		for (int j = 0; j < invertLightList.Length; j++)
		{
			invertLightList[j].SetActive(false);
		}
		if (materials == null)
		{
			return;
		}
		string loadedPath = string.Empty;
		Texture texture = null;
		// A texture is reloaded only when the path differs from the last light-mapped entry's
		// path, so entries that share a path load once when they are adjacent.
		for (int k = 0; k < materials.Length; k++)
		{
			if (materials[k].lightMapPath != string.Empty)
			{
				if (loadedPath != materials[k].lightMapPath)
				{
					texture = ResourceData.TextureLoad(materials[k].lightMapPath);
				}
				materials[k].matObject.SetTexture("_LightMap", texture);
				loadedPath = materials[k].lightMapPath;
			}
			else
			{
				materials[k].matObject.SetColor("_EmissionColor", new Color(materials[k].emissionIntensity, materials[k].emissionIntensity, materials[k].emissionIntensity));
			}
		}
	}

	/// <summary>
	/// Unlike LightsOn, this method has no lock check, and it mirrors every change LightsOn makes.
	/// </summary>
	private void LightsOff()
	{
		lightSwitch = false;
		for (int i = 0; i < lightList.Length; i++)
		{
			lightList[i].SetActive(false);
		}
		for (int j = 0; j < invertLightList.Length; j++)
		{
			invertLightList[j].SetActive(true);
		}
		if (materials != null)
		{
			for (int k = 0; k < materials.Length; k++)
			{
				if (materials[k].lightMapPath != string.Empty)
				{
					materials[k].matObject.SetTexture("_LightMap", null);
				}
				else
				{
					materials[k].matObject.SetColor("_EmissionColor", new Color(0f, 0f, 0f));
				}
			}
		}
		MainVars.AirportData[MainVars.CurrentAirport].weatherLights = 0;
	}

	private void AircraftLightsOn()
	{
		aircraftLightSwitch = true;
		MainVars.AirportData[MainVars.CurrentAirport].aircraftLights = 1;
	}

	private void AircraftLightsOff()
	{
		aircraftLightSwitch = false;
		MainVars.AirportData[MainVars.CurrentAirport].aircraftLights = 0;
	}

	/// <summary>
	/// Minutes are floored: 13.75 is shown as "13:45".
	/// </summary>
	private void SetHour(float hour)
	{
		float hours = Mathf.Floor(hour);
		float minutes = Mathf.Floor((hour - hours) * 60f);
		hourText.text = hours.ToString("00") + ":" + minutes.ToString("00");
	}

	/// <summary>
	/// Day sound plays for hours strictly between 4.3 and 18.5; night sound plays otherwise.
	/// </summary>
	public void AmbientPlay()
	{
		if (dayManager.Cycle.Hour > 4.3f && dayManager.Cycle.Hour < 18.5f)
		{
			NightSoundStop();
			DaySoundPlay();
		}
		else
		{
			DaySoundStop();
			NightSoundPlay();
		}
	}

	public void AmbientStop()
	{
		DaySoundStop();
		NightSoundStop();
	}

	/// <summary>
	/// densityPAX selects the busy tower loop; TowerStop stops both.
	/// </summary>
	public void TowerPlay()
	{
		if (MainVars.densityPAX)
		{
			TowerFullPlay();
		}
		else
		{
			TowerEmptyPlay();
		}
	}

	public void TowerStop()
	{
		TowerEmptyStop();
		TowerFullStop();
	}

	/// <summary>
	/// Each play helper starts its source only if it is not already playing, so repeated
	/// AmbientPlay or TowerPlay calls do not restart the sound.
	/// </summary>
	private void TowerEmptyPlay()
	{
		if (towerEmpty != null && !towerEmpty.isPlaying)
		{
			towerEmpty.volume = 0.4f;
			towerEmpty.Play();
		}
	}

	private void TowerFullPlay()
	{
		if (towerFull != null && !towerFull.isPlaying)
		{
			towerFull.volume = 0.4f;
			// Playback starts at a random point at least 10 s from either end of the clip.
			towerFull.time = UnityEngine.Random.Range(10f, towerFull.clip.length - 10f);
			towerFull.Play();
		}
	}

	private void TowerEmptyStop()
	{
		if (towerEmpty != null && towerEmpty.isPlaying)
		{
			towerEmpty.Stop();
		}
	}

	private void TowerFullStop()
	{
		if (towerFull != null && towerFull.isPlaying)
		{
			towerFull.Stop();
		}
	}

	private void DaySoundPlay()
	{
		if (dayAmbient != null && !dayAmbient.isPlaying)
		{
			dayAmbient.volume = 0.25f;
			dayAmbient.Play();
		}
	}

	private void DaySoundStop()
	{
		if (dayAmbient != null && dayAmbient.isPlaying)
		{
			dayAmbient.Stop();
		}
	}

	private void NightSoundPlay()
	{
		if (nightAmbient != null && !nightAmbient.isPlaying)
		{
			nightAmbient.volume = 0.1f;
			nightAmbient.Play();
		}
	}

	private void NightSoundStop()
	{
		if (nightAmbient != null && nightAmbient.isPlaying)
		{
			nightAmbient.Stop();
		}
	}
}
