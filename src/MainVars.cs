/*
 * Holds the game's global settings and per-airport progress in static fields, and moves them
 * between those fields and persistent storage. ReadVars runs at startup: it allocates the ten
 * LevelData entries, loads stored values from ZPlayerPrefs under "UATC.setup." keys, may import
 * older progress from an encoded string, then calls RefreshLenguage and SaveVars. SaveVars writes
 * the same keys back, plus a character-shifted string of progress and owned products built by
 * SetStringData. ReadStringData decodes such a string and merges it into the current progress. The
 * compilation number written with every save decides which stored blocks ReadVars accepts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public static class MainVars {
	/// <summary>
	/// Indexed by airport number 0 to 9, matching the ten cases in RefreshLenguage; the entries
	/// stay null until ReadVars creates them, so every method that touches them must run after
	/// ReadVars.
	/// </summary>
	public static LevelData[] AirportData = new LevelData[10];
	public static bool started = false;

	public static float masterVolume = 1f;

	/// <summary>
	/// Language index used by RefreshLenguage: 0 English, 1 Portuguese, 2 Spanish.
	/// </summary>
	public static int lngCode = 0;

	public static int graphicsQuality = 2;
	/// <summary>
	/// CurrentAirport is the airport in use; SavedAirport is the persisted value, and ReadVars
	/// copies it into CurrentAirport at the end.
	/// </summary>
	public static int CurrentAirport= 0;
	public static int SavedAirport = 0;

	public static bool InputLocked = false;

	public static bool WindowLocked = false;
	public static bool GamePaused = false;

	public static bool PauseAll = false;
	public static bool showAirports = true;

	public static bool densityCatering = true;
	public static bool densityBaggage = true;
	public static bool densityCargo = true;
	public static bool densityPAX = true;
	public static bool densityRoad = true;
	public static bool densityStatic = true;
	public static bool densityAircraft = true;

	public static bool pilotVoices = true;
	public static bool pilotSubtitles = true;
	public static bool crewVoices = true;

	public static int emergencyRate = 0;
	public static bool controlNear = false;
	public static bool controlZoom = false;
	public static bool control3x = false;
	public static bool control3xCalls = false;
	public static bool sayAirlines = true;
	public static bool useVoice = true;
	public static bool useCloud = true;

	public static int CurrentPage = 0;

	public static IAchievement[] AchievementList;

	public static bool reverseCommand = false;
	public static bool isRaining = false;
	public static bool rainWater = false;

	public static bool isLoud = false;

	/// <summary>
	/// Once set, SaveVars stores a zero score and ReadVars skips importing the older score and code
	/// string.
	/// </summary>
	public static bool isCorrupted = false;

	public static bool trafficStop = false;

	/// <summary>
	/// ReadVars gives this a random start of 400 to 899, but a stored value replaces it, so only a
	/// first run without saved data keeps the random value.
	/// </summary>
	public static float collapseTime = 0;

	public static bool aircraftSpray = false;


	/// <summary>
	/// Resets progress on every airport and saves locally; AirportData must already be filled by
	/// ReadVars.
	/// </summary>
	public static void DataReset(){ 
		int f = 0;
		for (f = 0; f < AirportData.Length; f++) {
			AirportData[f].DataReset ();
		}
		SaveVars (false);
	}


	/// <summary>
	/// Enables every agent on the current airport's list, so all of its frequencies are active.
	/// </summary>
	public static void ListenAllFrequencies(){ 
		int f = 0;
		for (f = 0; f < AirportData  [CurrentAirport].agentList.Count; f++) {
			AirportData [CurrentAirport].agentList [f].agentEnabled = true;
		}
	}

	/// <summary>
	/// Startup loader; the order matters, because the LevelData objects must exist before any
	/// per-airport key is read, and RefreshLenguage and SaveVars at the end rely on the values
	/// loaded here.
	/// </summary>
	public static void ReadVars(){
		StoreManager.StoreOpen ();
		// The system language sets the default only; a stored "language" key read later overrides
		// it.
		if (Application.systemLanguage == SystemLanguage.Portuguese) {
			lngCode = 1;
		} else if (Application.systemLanguage == SystemLanguage.Spanish) {
			lngCode = 2;
		}
		started = true;
		// Random.Range with ints excludes the maximum, so both countdowns start at 3, 4 or 5 when
		// nothing is stored.
		promoAirport = UnityEngine.Random.Range(3, 6);
		promoGates = UnityEngine.Random.Range(3, 6);

		float prefScore = 0;
		int tComp = 0;

		collapseTime = UnityEngine.Random.Range (400, 900);

		for (int i=0; i<AirportData.Length; i++) {
			AirportData[i] = new LevelData ();
		}
		int i2 = 0;
		// With no stored key tComp stays 0, which counts as older than any compilation and makes
		// the import block below run.
		if (ZPlayerPrefs.HasKey("UATC.setup.compilation")) { tComp = ZPlayerPrefs.GetInt ("UATC.setup.compilation"); }
		for (i2=0; i2<AirportData.Length; i2++) {
			if (ZPlayerPrefs.HasKey("UATC.setup.level"+i2.ToString("0")+".current")) { AirportData [i2].CurrentLevel = ZPlayerPrefs.GetInt ("UATC.setup.level"+i2.ToString("0")+".current"); }
			if (ZPlayerPrefs.HasKey("UATC.setup.level"+i2.ToString("0")+".totalaircraft")) { AirportData [i2].TotalAircraft = ZPlayerPrefs.GetInt ("UATC.setup.level"+i2.ToString("0")+".totalaircraft"); }
			if (ZPlayerPrefs.HasKey("UATC.setup.level"+i2.ToString("0")+".levelaircraft")) { AirportData [i2].LevelAircraft = ZPlayerPrefs.GetInt ("UATC.setup.level"+i2.ToString("0")+".levelaircraft"); }
			if (ZPlayerPrefs.HasKey("UATC.setup.level"+i2.ToString("0")+".currentmissed")) { AirportData [i2].CurrentMissed = ZPlayerPrefs.GetInt ("UATC.setup.level"+i2.ToString("0")+".currentmissed"); }
			if (ZPlayerPrefs.HasKey("UATC.setup.level"+i2.ToString("0")+".totalnomissed")) { AirportData [i2].TotalNoMissed = ZPlayerPrefs.GetInt ("UATC.setup.level"+i2.ToString("0")+".totalnomissed"); }
			// Clear runs after the stored progress counters are loaded, for every airport.
			AirportData [i2].Clear ();
		}
		if (ZPlayerPrefs.HasKey("UATC.setup.crewvoice")) { crewVoices = ZPlayerPrefs.GetBool ("UATC.setup.crewvoice"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.pilotvoice")) { pilotVoices = ZPlayerPrefs.GetBool ("UATC.setup.pilotvoice"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.pilotsubtitle")) { pilotSubtitles = ZPlayerPrefs.GetBool ("UATC.setup.pilotsubtitle"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.mastervolume")) { masterVolume = ZPlayerPrefs.GetFloat ("UATC.setup.mastervolume"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.graphicsquality")) { graphicsQuality = ZPlayerPrefs.GetInt ("UATC.setup.graphicsquality"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densitycatering")) { densityCatering = ZPlayerPrefs.GetBool ("UATC.setup.densitycatering"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densitybaggage")) { densityBaggage = ZPlayerPrefs.GetBool ("UATC.setup.densitybaggage"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densitycargo")) { densityCargo = ZPlayerPrefs.GetBool ("UATC.setup.densitycargo"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densitypax")) { densityPAX = ZPlayerPrefs.GetBool ("UATC.setup.densitypax"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densityroad")) { densityRoad = ZPlayerPrefs.GetBool ("UATC.setup.densityroad"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densitystatic")) { densityStatic = ZPlayerPrefs.GetBool ("UATC.setup.densitystatic"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.densityaircraft")) { densityAircraft = ZPlayerPrefs.GetBool ("UATC.setup.densityaircraft"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.controlnear")) { controlNear = ZPlayerPrefs.GetBool ("UATC.setup.controlnear"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.controlzoom")) { controlZoom = ZPlayerPrefs.GetBool ("UATC.setup.controlzoom"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.control3x")) { control3x = ZPlayerPrefs.GetBool ("UATC.setup.control3x"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.control3xcalls")) { control3xCalls = ZPlayerPrefs.GetBool ("UATC.setup.control3xcalls"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.showairports")) { showAirports = ZPlayerPrefs.GetBool ("UATC.setup.showairports"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.emergencyrate")) { emergencyRate = ZPlayerPrefs.GetInt ("UATC.setup.emergencyrate"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.language")) { lngCode = ZPlayerPrefs.GetInt ("UATC.setup.language"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.collapsetime")) { collapseTime = ZPlayerPrefs.GetFloat ("UATC.setup.collapsetime"); }

		if (ZPlayerPrefs.HasKey("UATC.setup.sayairlines")) { sayAirlines = ZPlayerPrefs.GetBool ("UATC.setup.sayairlines"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.usevoice")) { useVoice = ZPlayerPrefs.GetBool ("UATC.setup.usevoice"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.promoairport")) { promoAirport =  ZPlayerPrefs.GetInt ("UATC.setup.promoairport"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.promogates")) { promoGates =  ZPlayerPrefs.GetInt ("UATC.setup.promogates"); }
		// Each launch counts the promo countdowns down by one and clamps them at zero; a stored 1
		// becomes 0, so the next HavePromoAirport or HavePromoGates call returns true.
		promoAirport--;
		promoGates--;
		if (promoAirport <=0) { promoAirport = 0; }
		if (promoGates <=0) { promoGates = 0; }
		// Weather, lighting, time of day, aircraft type and mode flags are restored only when the
		// save came from this same compilation; otherwise the LevelData defaults stay.
		if (tComp == compilation) {
			for (i2=0; i2<AirportData.Length; i2++) {
				if (ZPlayerPrefs.HasKey("UATC.setup.weatherstate"+i2.ToString("0"))) { AirportData [i2].weatherState = ZPlayerPrefs.GetInt ("UATC.setup.weatherstate"+i2.ToString("0")); }
				if (ZPlayerPrefs.HasKey("UATC.setup.weatherlights"+i2.ToString("0"))) { AirportData [i2].weatherLights = ZPlayerPrefs.GetInt ("UATC.setup.weatherlights"+i2.ToString("0")); }
				if (ZPlayerPrefs.HasKey("UATC.setup.daytime"+i2.ToString("0"))) { AirportData [i2].dayTime = ZPlayerPrefs.GetFloat ("UATC.setup.daytime"+i2.ToString("0")); }
				if (ZPlayerPrefs.HasKey("UATC.setup.weatheraircraft"+i2.ToString("0"))) { AirportData [i2].aircraftLights = ZPlayerPrefs.GetInt ("UATC.setup.weatheraircraft"+i2.ToString("0")); }
				if (ZPlayerPrefs.HasKey("UATC.setup.actype"+i2.ToString("0"))) { AirportData [i2].aircraftType = ZPlayerPrefs.GetInt ("UATC.setup.actype"+i2.ToString("0")); }
				if (ZPlayerPrefs.HasKey("UATC.setup.timetable"+i2.ToString("0"))) { AirportData [i2].UseTimetable = ZPlayerPrefs.GetBool("UATC.setup.timetable"+i2.ToString("0")); }
				if (ZPlayerPrefs.HasKey("UATC.setup.weather"+i2.ToString("0"))) { AirportData [i2].UseWeather = ZPlayerPrefs.GetBool("UATC.setup.weather"+i2.ToString("0")); }
			}
		}
		if (ZPlayerPrefs.HasKey("UATC.setup.player")) { isCorrupted = ZPlayerPrefs.GetBool ("UATC.setup.player"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.reverse")) { reverseCommand = ZPlayerPrefs.GetBool ("UATC.setup.reverse"); }
		if (ZPlayerPrefs.HasKey("UATC.setup.lastairport")) { SavedAirport = ZPlayerPrefs.GetInt ("UATC.setup.lastairport"); }

		// For saves from an older compilation, or a first run, the stored score becomes the cash
		// balance and the encoded progress string is merged, unless the save is flagged as
		// corrupted.
		if (tComp < compilation) {
			if (!isCorrupted) {
				if (ZPlayerPrefs.HasKey("UATC.setup.score")) { prefScore = ZPlayerPrefs.GetFloat ("UATC.setup.score"); }
				if (prefScore > 0f) { StoreManager.SetCash (prefScore); }
				// This string is stored through plain PlayerPrefs, not ZPlayerPrefs, and
				// ReadStringData decodes it.
				if (PlayerPrefs.HasKey("UATC.code")) {
					ReadStringData (PlayerPrefs.GetString ("UATC.code"), false);
				}
			}
		}

		// Restores the voice table before RefreshLenguage calls TTSVoice.SetVoices.
		if (ZPlayerPrefs.HasKey("UATC.setup.voices")) { TTSVoice.SetVoiceTable (ZPlayerPrefs.GetString ("UATC.setup.voices")); }
		CurrentAirport = SavedAirport;
		// Fills one leaderboard id for each of the ten airports.
		GC_Leaderboards[0]="LEADERBOARD_ID_0";
		GC_Leaderboards[1]="LEADERBOARD_ID_1";
		GC_Leaderboards[2]="LEADERBOARD_ID_2";
		GC_Leaderboards[3]="LEADERBOARD_ID_3";
		GC_Leaderboards[4]="LEADERBOARD_ID_4";
		GC_Leaderboards[5]="LEADERBOARD_ID_5";
		GC_Leaderboards[6]="LEADERBOARD_ID_6";
		GC_Leaderboards[7]="LEADERBOARD_ID_7";
		GC_Leaderboards[8]="LEADERBOARD_ID_8";
		GC_Leaderboards[9]="LEADERBOARD_ID_9";
		PlayerPrefs.Save();
		GPGSManager.CloudStart ();
		RefreshLenguage ();
		// Saving right away writes the current compilation, so the next launch takes the
		// same-compilation path at the weather block and skips the import.
		SaveVars (false);
	}

	/// <summary>
	/// Starts the language for lngCode (other codes start none) and rebuilds each airport's name,
	/// aircraft list, flags and three radio agents with localized labels and fixed frequencies.
	/// </summary>
	public static void RefreshLenguage(){
		switch (lngCode) {
		case 0: 
			LangData.LangStart ("en");
			break;
		case 1: 
			LangData.LangStart ("pt");
			break;
		case 2: 
			LangData.LangStart ("es");
			break;
		}
		int i = 0;
		for (i = 0; i < AirportData.Length; i++) {
			switch (i) {
			case 0: 
				AirportData [i].aircraftList = "List1"; AirportData [i].airportName = "ROCKY MOUNTAINS REGIONAL"; AirportData [i].isLegacy = false; AirportData [i].haveEmergencies = false;
				// Clearing first keeps repeated calls, such as after a language change, from
				// adding the agents again.
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.25"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "121.75"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "129.30"));
				break;
			case 1: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "PARADISE ISLAND INTERNATIONAL"; AirportData [i].isLegacy = false;  AirportData [i].haveEmergencies = false;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.40"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "121.15"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "128.70"));
				break;
			case 2: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "CAPEVILLE CITY INTERNATIONAL"; AirportData [i].isLegacy = false;  AirportData [i].haveEmergencies = false;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "119.50"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "120.35"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "129.75"));
				break;
			case 3: 
				AirportData [i].aircraftList = "List1"; AirportData [i].airportName = "SNOWLAKE REGIONAL"; AirportData [i].isLegacy = false;  AirportData [i].haveEmergencies = false;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "119.10"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "122.45"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "127.75"));
				break;
			case 4: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "GREEN VALLEY INTERNATIONAL"; AirportData [i].isLegacy = false;  AirportData [i].haveEmergencies = false;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.20"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "121.60"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "124.60"));
				break;
			case 5: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "STREAMWOOD INTERNATIONAL"; AirportData [i].isLegacy = false; AirportData [i].haveEmergencies = false;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "119.40"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "127.35"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "130.10"));
				break;
			case 6: 
				AirportData [i].aircraftList = "List3"; AirportData [i].airportName = "BROOKSVALLEY INTERNATIONAL"; AirportData [i].isLegacy = false; AirportData [i].haveEmergencies = false;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.60"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "121.00"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "125.65"));
				break;
			case 7: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "SPRINGBROOK INTERNATIONAL"; AirportData [i].isLegacy = false; AirportData [i].haveEmergencies = true;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.70"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "121.60"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "133.50"));
				break;
			case 8: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "WHITE CENTER INTERNATIONAL"; AirportData [i].isLegacy = false; AirportData [i].haveEmergencies = true;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.25"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "124.45"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "131.65"));
				break;
			case 9: 
				AirportData [i].aircraftList = "List2"; AirportData [i].airportName = "(GCLP) LAS PALMAS DE GRAN CANARIA"; AirportData [i].isLegacy = true; AirportData [i].haveEmergencies = true;
				AirportData [i].agentList.Clear ();
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_tower"), "118.30"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_ground"), "121.70"));
				AirportData [i].agentList.Add (new AgentTitle (LangData.GetStringSpeech ("atc_traffic"), "125.00"));
				break;
			}
		}
		// Voices are chosen by the language's "code" speech string, so they change with the
		// language.
		TTSVoice.SetVoices (LangData.GetStringSpeech ("code"));
	}

	/// <summary>
	/// Writes all settings and progress; with saveCloud it hands off to GPGSManager.CloudSave
	/// instead of calling PlayerPrefs.Save.
	/// </summary>
	public static void SaveVars(bool saveCloud){ 
		int i = 0;
		// ReadVars compares this stored value with compilation to decide which stored blocks to
		// read on the next launch.
		ZPlayerPrefs.SetInt("UATC.setup.compilation",compilation);
		ZPlayerPrefs.SetInt ("UATC.setup.lastairport", SavedAirport);
		for (i=0; i<AirportData.Length; i++) {
		ZPlayerPrefs.SetInt ("UATC.setup.level"+i.ToString("0")+".current", AirportData[i].CurrentLevel);
		ZPlayerPrefs.SetInt ("UATC.setup.level"+i.ToString("0")+".totalaircraft", AirportData[i].TotalAircraft);
		ZPlayerPrefs.SetInt ("UATC.setup.level"+i.ToString("0")+".levelaircraft", AirportData[i].LevelAircraft);
		ZPlayerPrefs.SetInt ("UATC.setup.level"+i.ToString("0")+".currentmissed", AirportData[i].CurrentMissed);
		ZPlayerPrefs.SetInt ("UATC.setup.level"+i.ToString("0")+".totalnomissed", AirportData[i].TotalNoMissed);
		}
		ZPlayerPrefs.SetBool ("UATC.setup.player", isCorrupted);
		// A corrupted save always stores a zero score, whatever the cash balance is.
		if (isCorrupted) {
			ZPlayerPrefs.SetFloat ("UATC.setup.score", 0f);
		} else {
			ZPlayerPrefs.SetFloat ("UATC.setup.score", StoreManager.GetCash());
		}
		// Rebuilt on every save, so the encoded string always reflects current progress and
		// products.
		PlayerPrefs.SetString ("UATC.code", SetStringData ());
		ZPlayerPrefs.SetFloat ("UATC.setup.mastervolume", masterVolume);
		ZPlayerPrefs.SetInt ("UATC.setup.graphicsquality", graphicsQuality);
		ZPlayerPrefs.SetBool ("UATC.setup.reverse", reverseCommand);

		ZPlayerPrefs.SetBool ("UATC.setup.crewvoice", crewVoices);
		ZPlayerPrefs.SetBool ("UATC.setup.pilotvoice", pilotVoices);
		ZPlayerPrefs.SetBool ("UATC.setup.pilotsubtitle", pilotSubtitles);

		ZPlayerPrefs.SetBool ("UATC.setup.densitycatering", densityCatering);
		ZPlayerPrefs.SetBool ("UATC.setup.densitybaggage", densityBaggage);
		ZPlayerPrefs.SetBool ("UATC.setup.densitycargo", densityCargo);
		ZPlayerPrefs.SetBool ("UATC.setup.densitypax", densityPAX);
		ZPlayerPrefs.SetBool ("UATC.setup.densityroad", densityRoad);
		ZPlayerPrefs.SetBool ("UATC.setup.densitystatic", densityStatic);
		ZPlayerPrefs.SetBool ("UATC.setup.densityaircraft", densityAircraft);
		ZPlayerPrefs.SetBool ("UATC.setup.controlnear", controlNear);
		ZPlayerPrefs.SetBool ("UATC.setup.controlzoom", controlZoom);
		ZPlayerPrefs.SetBool ("UATC.setup.control3x", control3x);
		ZPlayerPrefs.SetBool ("UATC.setup.control3xcalls", control3xCalls);
		ZPlayerPrefs.SetBool ("UATC.setup.showairports", showAirports);
		ZPlayerPrefs.SetInt ("UATC.setup.emergencyrate", emergencyRate);
		ZPlayerPrefs.SetInt ("UATC.setup.language", lngCode);
		ZPlayerPrefs.SetFloat ("UATC.setup.collapsetime", collapseTime);
		ZPlayerPrefs.SetBool ("UATC.setup.sayairlines", sayAirlines);
		ZPlayerPrefs.SetBool ("UATC.setup.usevoice", useVoice);
		ZPlayerPrefs.SetInt ("UATC.setup.promoairport", promoAirport);
		ZPlayerPrefs.SetInt ("UATC.setup.promogates", promoGates);

		ZPlayerPrefs.SetString ("UATC.setup.voices", TTSVoice.GetVoiceTable ());
		for (i=0; i<AirportData.Length; i++) {
			ZPlayerPrefs.SetInt("UATC.setup.weatherstate"+i.ToString("0"), AirportData[i].weatherState);
			ZPlayerPrefs.SetInt("UATC.setup.weatherlights"+i.ToString("0"), AirportData[i].weatherLights);
			ZPlayerPrefs.SetFloat("UATC.setup.daytime"+i.ToString("0"), AirportData[i].dayTime);
			ZPlayerPrefs.SetInt("UATC.setup.weatheraircraft"+i.ToString("0"), AirportData[i].aircraftLights);
			ZPlayerPrefs.SetInt("UATC.setup.actype"+i.ToString("0"), AirportData[i].aircraftType);
			ZPlayerPrefs.SetBool("UATC.setup.weather"+i.ToString("0"), AirportData[i].UseWeather);
			ZPlayerPrefs.SetBool("UATC.setup.timetable"+i.ToString("0"), AirportData[i].UseTimetable);
		}
		if (saveCloud) {
			GPGSManager.CloudSave();
		} else {
			PlayerPrefs.Save ();
		}
	}
	/// <summary>
	/// Returns true once the countdown has reached zero, then re-arms it to 5 to 19 and stores it;
	/// the count drops by one per launch in ReadVars, so a promo shows roughly every few launches.
	/// </summary>
	public static bool HavePromoAirport(){
		bool retVal= false;
		if (promoAirport <=0) {
			promoAirport = UnityEngine.Random.Range(5, 20);
			ZPlayerPrefs.SetInt ("UATC.setup.promoairport", promoAirport);
			retVal = true;
		}
		return retVal;
	}
	/// <summary>
	/// Same countdown scheme as HavePromoAirport, kept separately for gates.
	/// </summary>
	public static bool HavePromoGates(){
		bool retVal= false;
		if (promoGates <=0) {
			promoGates = UnityEngine.Random.Range(5, 20);
			ZPlayerPrefs.SetInt ("UATC.setup.promogates", promoGates);
		retVal = true;
		}
		return retVal;
	}
	/// <summary>
	/// Acts only the first time: marks the save as corrupted and saves at once, so the flag
	/// persists. The string is stored under its own key only when it matches the literal.
	/// </summary>
	public static void SetCorrupted(string corruptedString){
		if (!isCorrupted) {
			if (corruptedString == "15c8984ab9578937cd8934899ad9984739") {
				ZPlayerPrefs.SetString ("UATC.CORRUPTED", corruptedString);
			}
			isCorrupted = true;
			SaveVars (false);
		}
	}
	/// <summary>
	/// Shifts each character up by one digit of iCode, cycling through the digits by position, and
	/// wraps at 256; for example, code 254 with a key digit of 4 gives 258, which wraps to 2.
	/// </summary>
	static string EncryptString(string tString){
		string retVal = string.Empty;
		string iCode = "925163847817524";
		int iq = 0;
		int iq2 = 0;
		for (iq = 0; iq < tString.Length; iq++) {
			int iDigit = int.Parse(iCode.Substring(iq2, 1));
			int i4a = (int)tString[iq];
			i4a+=iDigit;
			if (i4a >= 256) {
				i4a -= 256;
			}
			retVal += char.ToString((char)i4a);
			iq2++;
			if (iq2 >= iCode.Length) {
				iq2 = 0;
			}
		}
		return retVal;
	}
	/// <summary>
	/// Reverses EncryptString with the same digit cycle; 2 minus a key digit of 4 gives -2, which
	/// wraps back to 254. It must use the same iCode and start position as EncryptString.
	/// </summary>
	static string DecryptString(string tString){
		string retVal = string.Empty;
		string iCode = "925163847817524";
		int iq = 0;
		int iq2 = 0;
		for (iq = 0; iq < tString.Length; iq++) {
			int iDigit = int.Parse(iCode.Substring(iq2, 1));
			int i4a = (int)tString[iq];
			i4a-=iDigit;
			if (i4a < 0) {
				i4a += 256;
			}
			retVal += char.ToString((char)i4a);
			iq2++;
			if (iq2 >= iCode.Length) {
				iq2 = 0;
			}
		}
		return retVal;
	}
	/// <summary>
	/// Builds "compilation;airportCount;" and then, for each airport, a field count followed by
	/// five progress values, appends StoreManager's product text, and encodes the whole string.
	/// </summary>
	public static string SetStringData(){
		int iqs = 0;
		string retVal = string.Empty;
		retVal = compilation.ToString ("0") + ";";
		float cash = 0;
		cash = (float)AirportData.Length;
		retVal = retVal + cash.ToString("0") + ";";
		for (iqs=0; iqs<AirportData.Length; iqs++) {
			// This count tells ReadStringData how many fields to skip per airport record, so it
			// must equal the number of values written after it.
			retVal += "5;";
			retVal += AirportData[iqs].CurrentLevel.ToString("0") + ";";
			retVal += AirportData[iqs].TotalAircraft.ToString("0") + ";";
			retVal += AirportData[iqs].LevelAircraft.ToString("0") + ";";
			retVal += AirportData[iqs].CurrentMissed.ToString("0") + ";";
			retVal += AirportData[iqs].TotalNoMissed.ToString("0") + ";";
		}
		// ReadStringData expects this part as an item count followed by item ids and then a cash
		// value, all separated by ';'.
		retVal+=StoreManager.GetProducts ();

		retVal = EncryptString (retVal);
		return retVal;
	}
	/// <summary>
	/// Splits on a one-character divider and drops empty pieces, so "a;;b;" gives ["a", "b"];
	/// parsing by position depends on no empty values being written.
	/// </summary>
	public static List<string> GetParams(string tData, string iDiv ){
		List<string> retVal = new List<string>();
		string iTemp = string.Empty;
		int iq = 0;
		for (iq=0; iq< tData.Length; iq++) {
			string c = tData.Substring (iq, 1);
			if (c == iDiv) {
					if (iTemp != string.Empty) {
						retVal.Add (iTemp);
					}
					iTemp = string.Empty;
				} else {
					iTemp = iTemp + c;
				}
		}
		if (iTemp != string.Empty) {
			retVal.Add (iTemp);
		}
		return retVal;
	}
	/// <summary>
	/// Decodes a progress string and merges it: airport progress is taken only where it is ahead of
	/// the current values, missing products are granted, and cash is set only when clearBuffer is
	/// true.
	/// </summary>
	public static void ReadStringData(string tData, bool clearBuffer){
		// isSync blocks a nested or overlapping call while a merge is in progress.
		if (isSync) {
			return;
		}
		isSync = true;
		List<string> aParams;
		string s;
		int i=0;
		s = DecryptString (tData);
		aParams = GetParams (s, ";");
		if (TestVersion.isActive) {
		Debug.Log ("UATC DATA READED: " + s);
		}
			// A string with four or fewer fields is treated as damaged and marks the save
			// corrupted.
			if (aParams.Count > 4) {
				int iq=1;
				int numAir=0;
				int aiLenth=0;
				int tempComp = int.Parse (aParams [0]);
				// Data from a newer compilation than this one is ignored entirely.
				if (tempComp <= compilation) {
					if (clearBuffer) {
						// When replacing from the buffer with data from compilation 29 or later,
						// StoreManager.LockAll runs before owned items are granted again from the
						// data.
						if (tempComp >= 29) {
						StoreManager.LockAll ();
						}
					}
					numAir = int.Parse (aParams [iq]);
					iq++;
					for (i=0; i<numAir; i++) {
						aiLenth = int.Parse (aParams [iq]);
						iq++;
						// Records past the ten known airports are skipped but still stepped over
						// by their field count.
						if (i < AirportData.Length) {
						// A record is applied when it has a higher level, or the same level with
						// more level aircraft, or more total aircraft; for example, current level
						// 3 and data level 4 takes level 4 and its level aircraft.
						if ((int.Parse(aParams [iq+2])>AirportData[i].LevelAircraft) && (int.Parse(aParams [iq])==AirportData[i].CurrentLevel) || (int.Parse(aParams [iq])>AirportData[i].CurrentLevel) || (int.Parse(aParams [iq+1])>AirportData[i].TotalAircraft)) {
							if ((int.Parse(aParams [iq+2])>AirportData[i].LevelAircraft) && (int.Parse(aParams [iq])==AirportData[i].CurrentLevel) || (int.Parse(aParams [iq])>AirportData[i].CurrentLevel)) {
						AirportData[i].LevelAircraft = int.Parse (aParams [iq+2]);
							}
							if (int.Parse(aParams [iq])>AirportData[i].CurrentLevel) {
						AirportData[i].CurrentLevel = int.Parse (aParams [iq]);
							}
							if (int.Parse(aParams [iq+1])>AirportData[i].TotalAircraft) {
						AirportData[i].TotalAircraft = int.Parse (aParams [iq+1]);
							}
						// Missed counts are taken from the data whenever any of the conditions
						// above holds, even if they are lower.
						AirportData[i].CurrentMissed = int.Parse (aParams [iq+3]);
						AirportData[i].TotalNoMissed = int.Parse (aParams [iq+4]);
						AirportData[i].Reset ();
						}
						}
						// Advances past the record by its own field count, which SetStringData
						// writes as 5.
						iq = iq + aiLenth; 
					}
				if (iq < aParams.Count) {
				 numAir = int.Parse (aParams [iq]);
				 iq++;
					// Data from compilation 27 has one extra field before the item ids, so it is
					// skipped.
					if (tempComp == 27) {
						iq++;
					}
					for (i=0; i<numAir; i++) {
						// Only items not yet owned are given, so merging the same string twice
						// grants nothing new.
						if (!StoreManager.IsOwn(aParams [iq+i])) {
							StoreManager.GiveItemEnabled(aParams [iq+i]);
						}
					}
				iq = iq + numAir; 
				}
				// Only compilations after 27 write a trailing cash value.
				if (tempComp > 27) {
					if (iq < aParams.Count) {
						if (clearBuffer) {
						StoreManager.SetCash (int.Parse (aParams [iq]));
						}
						iq++;
					}
				}
			} else {
					SetCorrupted ("");
				}
			}
		// Empties the cloud buffer key after the merge has been applied.
		if (clearBuffer) {
		PlayerPrefs.SetString("UATCDATABUFFER", string.Empty);
		}
		isSync = false;
	}
	/// <summary>
	/// Paths are relative to Application.persistentDataPath.
	/// </summary>
	public static bool CheckFile(string tFile) {
		return File.Exists(Application.persistentDataPath + "/" + tFile);
	}

	public static void DeleteFile(string tFile) {
		if (CheckFile(tFile)) {
			File.Delete(Application.persistentDataPath + "/" + tFile);
		}
	}
	/// <summary>
	/// Prepares text for speech: uppercase accented letters become plain ASCII, each digit becomes
	/// its spoken word from LangData padded with spaces, then runs of spaces collapse to one and
	/// the ends are trimmed.
	/// </summary>
	public static string NoAccent(string tString){
		String accent = "ÀÁÂÄÃÅĀÈÉÊËĒĖÎÏÍĪÌÔÖÒÓŌÕÛÜÙÚŪ";
		String ascii = "AAAAAAAEEEEEEIIIIIOOOOOOUUUUU";
		string retVal = string.Empty;
		string iString = string.Empty;
		bool lastWasSpace = true;
		int i = 0;
		int e = 0;
		for (i=0; i < tString.Length; i++) {
		iString = tString.Substring (i,1);
		for (e = 0; e < accent.Length; e++) { 
			if (iString == accent.Substring(e,1)) { 
						iString = ascii.Substring(e,1);
						break;
			} 
		}
		// A digit such as "7" becomes " " plus the "atc_digit7" speech text plus " ", so digits
		// are read one at a time.
		switch (iString) {
		case "0": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "1": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "2": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "3": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "4": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "5": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "6": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "7": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "8": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		case "9": iString = " "+LangData.GetStringSpeech("atc_digit"+iString)+" ";
					break;
		}
		retVal = retVal + iString;
		}
		// Second pass: lastWasSpace starts true, so leading spaces are dropped along with repeated
		// ones; "A  7" comes out with single spaces between words.
		string iResult = retVal;
		lastWasSpace = true; retVal = string.Empty;
		for (i=0; i < iResult.Length; i++) {
			iString = iResult.Substring (i,1);
			if (iString == " ") {
				if (lastWasSpace) {
					iString = string.Empty;
				} 
				lastWasSpace = true;
			} else {
				lastWasSpace = false;
			}
			retVal = retVal + iString;
		}
		return retVal.Trim ();
	}
	public static string menuReturn;
	public static bool GameCenterStart = false;
	/// <summary>
	/// Filled by ReadVars, one id for each airport index.
	/// </summary>
	public static string[] GC_Leaderboards = new string[10];
	/// <summary>
	/// Set and cleared around ReadStringData's work.
	/// </summary>
	static bool isSync = false;
	/// <summary>
	/// Save format number; it is written with each save and compared on load, and ReadStringData
	/// rejects data with a higher value.
	/// </summary>
	static int compilation = 37;
	/// <summary>
	/// Launch countdowns for promos; ReadVars decrements them, and HavePromoAirport and
	/// HavePromoGates re-arm them when they reach zero.
	/// </summary>
	static int promoAirport = 0;
	static int promoGates = 0;

}
