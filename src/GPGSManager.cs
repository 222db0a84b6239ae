/*
 * Connects the game to Google Play Games for sign-in, leaderboards, achievements and one cloud
 * save slot, keeping all its state in static fields. CloudStart must run first: it activates the
 * platform and sets useCloud, which the cloud calls check. CloudLogin runs one authentication at a
 * time; its callback loads achievements, runs the deferred UI request held in GC_postFunc, then
 * pulls the cloud save. Reads and saves share GC_isSyncing as a lock that each callback chain
 * releases, and downloaded data lands in PlayerPrefs, where CloudRestore later hands it to
 * MainVars.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using CodeStage.AntiCheat.Detectors;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Text;

public static class GPGSManager
{
	// Public Methods
	#region PUBLICS
	public static void ResetAllAchievements()
	{
		GameCenterPlatform.ResetAllAchievements(null);
	}
	public static bool UnlockAchievement( string achID )
	{
		// Reports 100, the full-completion percentage of the Social API, through the same checks
		// as any other progress update.
		return SetAchievementValue( achID, 100f );
	}
	/// <summary>
	/// Returns true only when a report was sent: the user is signed in, the ID is in the cached
	/// MainVars.AchievementList, that entry is not completed and newValue is above its cached
	/// percentage. For example a cached 40 with newValue 30 sends nothing and returns false. The
	/// cached entry is left as it is, so a repeat call with the same value reports again.
	/// </summary>
	public static bool SetAchievementValue( string achID, float newValue )
	{
		bool achievementUnlocked = false;
		if( Social.localUser.authenticated )
		{
			// The list is null until GC_AchievementsLoaded runs after a login, so calls before
			// that return false.
			if( MainVars.AchievementList != null )
			{
				for( int loop = 0; loop < MainVars.AchievementList.Length; loop++ )
				{
					if( MainVars.AchievementList[loop].id == achID )
					{
						if( !MainVars.AchievementList[loop].completed )
						{
							if( MainVars.AchievementList[loop].percentCompleted < newValue )
							{
								Social.ReportProgress( achID, newValue, null );
								achievementUnlocked = true;
							}
						}
						// IDs are treated as unique: the search stops at the first match whether
						// or not it reported.
						break;
					}
				}
			}
		}
		return achievementUnlocked;
	}
	#endregion

	// Central Game Methods
	#region CENTRAL GAME
	static void GC_AchievementsLoaded( IAchievement[] cache )
	{
		// Caches the platform list for SetAchievementValue and LevelData.Clear, then reports zero
		// progress for each hidden entry.
		MainVars.AchievementList = cache;
		for( int i = 0; i < MainVars.AchievementList.Length; i++ )
		{
			if( MainVars.AchievementList[i].hidden )
			{
				Social.ReportProgress( MainVars.AchievementList[i].id, 0, null );
			}
		}
	}
	#endregion

	// Google Play Game Services
	#region GOOGLE PLAY GAME SERVICES
	static bool useCloud = false;
	/// <summary>
	/// Builds a configuration with saved games enabled, which CloudRead and CloudSave need,
	/// installs it and makes Play Games the active Social platform before marking the cloud usable.
	/// </summary>
	public static void CloudStart()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance( config );
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();

		useCloud = true;
		Debug.Log( "UATC: Google Play Game Services Started" );
	}
	public static void CloudLogin()
	{
		// Action 0 matches no case in GC_LoginCallback, so only the cloud read follows a
		// successful login.
		CloudLogin(0);
	}
	public static void CloudLogout()
	{
		// Signs out of FBManager and stops the injection detector; the Social session and useCloud
		// are left unchanged.
		FBManager.LogOut();
		InjectionDetector.StopDetection();
	}
	/// <summary>
	/// postFunc chooses what GC_LoginCallback runs after success: 1 shows the leaderboard, 2 the
	/// achievements. It is stored even while a login is running, so the latest request applies when
	/// that login ends; nothing happens before MainVars.started and CloudStart.
	/// </summary>
	public static void CloudLogin( int postFunc )
	{
		if( MainVars.started )
		{
			if( useCloud )
			{
				GC_postFunc = postFunc;
				if( !GC_isLogging )
				{
					GC_isLogging = true;
					Social.localUser.Authenticate( GC_LoginCallback );
				}
			}
		}
	}
	public static void ShowLeaderboard()
	{
		if( Social.localUser.authenticated )
		{
			if( useCloud )
			{
				// The leaderboard ID is picked by the current airport index, so GC_Leaderboards
				// needs an entry for it.
				PlayGamesPlatform.Instance.ShowLeaderboardUI( MainVars.GC_Leaderboards[MainVars.CurrentAirport] );
			}
		}
		else
		{
			// Starts a login whose callback reopens the leaderboard if it succeeds.
			CloudLogin( 1 );
		}
	}
	public static void ShowAchievements()
	{
		if( Social.localUser.authenticated )
		{
			if( useCloud )
			{
				Social.ShowAchievementsUI();
			}
		}
		else
		{
			CloudLogin( 2 );
		}
	}
	public static void CloudRestore()
	{
		// Applies data that GC_BinaryReadedCallback stored under the buffer key; buffers of ten
		// characters or fewer are ignored.
		if( Social.localUser.authenticated && useCloud && MainVars.started )
		{
			if( PlayerPrefs.HasKey( "UATCDATABUFFER" ) )
			{
				string newReferenceData = PlayerPrefs.GetString( "UATCDATABUFFER" );
				if( newReferenceData.Length > 10 )
				{
					Debug.Log( "UATC: Cloud Data Block Readed OK -> " + newReferenceData.Length.ToString( "0" ) + " bytes..." );
					MainVars.ReadStringData( newReferenceData, true );
				}
			}
		}
	}
	public static void CloudRead()
	{
		if( Social.localUser.authenticated && useCloud && MainVars.started )
		{
			// Clause: Locked operation
			if( !GC_isLogging && !GC_isSyncing )
			{
				// Held until GC_ReadDataCallback or GC_BinaryReadedCallback clears it, which keeps
				// CloudSave out meanwhile.
				GC_isSyncing = true;

				// Open Saved Data
				ISavedGameClient savedClient = PlayGamesPlatform.Instance.SavedGame;
				if( savedClient != null )
				{
					// Reads the slot from the network only; a failed status releases the lock in
					// GC_ReadDataCallback.
					savedClient.OpenWithAutomaticConflictResolution( "UATCSAVED", DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseUnmerged, GC_ReadDataCallback );
				}
			}
		}
	}
	static bool GC_isSyncing = false;
	public static void CloudSave()
	{
		if( Social.localUser.authenticated && useCloud && MainVars.started )
		{
			// Clause: Locked operation
			if( !GC_isLogging && !GC_isSyncing )
			{
				GC_isSyncing = true;

				bool restoreSaved = true;

				string oldData = string.Empty;
				if( PlayerPrefs.HasKey( "UATCDATABUFFER" ) )
				{
					oldData = PlayerPrefs.GetString( "UATCDATABUFFER" );
					// Uploading goes ahead only when the buffer key is absent or holds 8
					// characters or fewer; a longer buffer holds downloaded data not yet restored,
					// so the upload is skipped and that data is not replaced.
					restoreSaved &= oldData.Length <= 8;
				}
				if( restoreSaved )
				{
					// Open Saved Data
					ISavedGameClient savedClient = PlayGamesPlatform.Instance.SavedGame;
					if( savedClient != null )
					{
						// Only opens the slot; the write happens in GC_SavedDataCallback once the
						// open succeeds.
						savedClient.OpenWithAutomaticConflictResolution( "UATCSAVED", DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseUnmerged, GC_SavedDataCallback );
					}
					Debug.Log( "UATC: Google Play Game Services Data Block Save Started..." );
				}
				else
				{
					Debug.Log( "UATC: Game Center NOT Saved. There are a previous data unrestored" );
					GC_isSyncing = false;
					PlayerPrefs.Save();
				}
			}
		}
		else
		{
			// Local PlayerPrefs are still flushed when no upload is possible.
			PlayerPrefs.Save();
		}
	}
	public static void SaveScore()
	{
		if( useCloud && Social.localUser.authenticated )
		{
			// Posts the current airport's TotalAircraft to that airport's leaderboard.
			Social.ReportScore( MainVars.AirportData[MainVars.CurrentAirport].TotalAircraft, MainVars.GC_Leaderboards[MainVars.CurrentAirport], GC_SaveScoreCallback );
		}
	}

	// Privates
	private static void GC_LoginCallback( bool success )
	{
		// Cleared first so that CloudRead, called below, is not blocked by this login's own flag.
		GC_isLogging = false;
		if( success )
		{
			// Achievements load once; later logins keep the cached list.
			if( MainVars.AchievementList == null )
			{
				Social.LoadAchievements( GC_AchievementsLoaded );
			}
			switch( GC_postFunc )
			{
				case 1:
					ShowLeaderboard();
					break;
				case 2:
					ShowAchievements();
					break;
				default:
					break;
			}
			// Each successful login pulls the cloud save after any requested UI is shown.
			CloudRead();
			Debug.Log( "UATC: Google Play Game Services Login OK" );
		}
		else
		{
			Debug.Log( "UATC: Google Play Game Services Login FAIL" );
		}
	}
	private static void GC_SaveScoreCallback( bool success )
	{
		if( success )
		{
			Debug.Log( "UATC: Google Play Game Services Score Saved OK" );
		}
		else
		{
			Debug.Log( "UATC: Google Play Game Services Score Saved FAIL" );
		}
	}
	static void GC_SavedDataCallback( SavedGameRequestStatus status, ISavedGameMetadata game )
	{
		if( status == SavedGameRequestStatus.Success )
		{
			// Metadata gets a fixed played time and a fixed description; GC_ReadDataCallback
			// treats a non-empty description as a slot that holds data.
			TimeSpan modifiedTime = TimeSpan.FromSeconds( 100 );

			string saveData = MainVars.SetStringData();
			// Wraps the state in the four-character marker at both ends so GC_BinaryReadedCallback
			// can reject blobs without it; e.g. "abc" is stored as "UAT1abcUAT1".
			string controlData = "UAT1" + saveData + "UAT1";
			byte[] myData = Encoding.UTF8.GetBytes( controlData );

			ISavedGameClient savedClient = PlayGamesPlatform.Instance.SavedGame;
			SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime( modifiedTime ).WithUpdatedDescription( "DorteVan Studios" ).Build();

			savedClient.CommitUpdate( game, updatedMetadata, myData, GC_SendDataCallback );

			// The local copy is recorded as soon as the commit is issued, before
			// GC_SendDataCallback reports the outcome; downloads are compared against it.
			PlayerPrefs.SetString( "UATCDATA", saveData );
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.Save();
			// The open failed, so no commit follows and the lock is released here.
			GC_isSyncing = false;
		}
	}
	static void GC_SendDataCallback( SavedGameRequestStatus status, ISavedGameMetadata game )
	{
		if( status == SavedGameRequestStatus.Success )
		{
			Debug.Log( "UATC: Google Play Game Services Data Saved OK" );
		}
		else
		{
			Debug.Log( "UATC: Google Play Game Services Data Saved FAIL" );
		}
		// Released on both outcomes, ending the chain started in CloudSave.
		GC_isSyncing = false;
	}
	static void GC_ReadDataCallback( SavedGameRequestStatus status, ISavedGameMetadata game )
	{
		if( status == SavedGameRequestStatus.Success )
		{
			// Compruebo si existe info guardada
			string savedData = game.Description;
			// An empty description is treated as no saved data, and the lock is released without
			// downloading.
			if( savedData != string.Empty )
			{
				ISavedGameClient savedClient = PlayGamesPlatform.Instance.SavedGame;
				if( savedClient != null )
				{
					// Lee la informacion guardada
					Debug.Log( "UATC: Google Play Game Services Data Block Download OK" );
					// The lock stays held until GC_BinaryReadedCallback finishes.
					savedClient.ReadBinaryData( game, GC_BinaryReadedCallback );
				}
				else
				{
					Debug.Log( "UATC: Google Play Game Services Data Block Download FAIL" );
					GC_isSyncing = false;
				}
			}
			else
			{
				GC_isSyncing = false;
			}
		}
		else
		{
			Debug.Log( "UATC: Google Play Game Services Data Block Download FAIL" );
			GC_isSyncing = false;
		}
	}
	static void GC_BinaryReadedCallback( SavedGameRequestStatus status, byte[] readedData )
	{
		if( status == SavedGameRequestStatus.Success )
		{
			string newData = Encoding.UTF8.GetString( readedData );
			// More than 8 characters are needed to hold both markers plus data; e.g. "UAT1xyzUAT1"
			// (11 characters) is stripped to "xyz".
			if( newData.Length > 8 )
			{
				if( newData.Substring( 0, 4 ) == "UAT1" && newData.Substring( newData.Length - 4, 4) == "UAT1" )
				{
					Debug.Log( "UATC: Google Play Game Services Data Block Readed OK " + newData.Length.ToString( "0" ) + " bytes" );
					newData = newData.Substring( 4 );
					newData = newData.Substring( 0, newData.Length - 4 );

					// Data is written to both keys only when it differs from the last known copy
					// or none exists; the buffer copy is what CloudRestore applies and what holds
					// back CloudSave.
					if( PlayerPrefs.HasKey( "UATCDATA" ) )
					{
						if( PlayerPrefs.GetString( "UATCDATA" ) != newData )
						{
							PlayerPrefs.SetString( "UATCDATA", newData );
							PlayerPrefs.SetString( "UATCDATABUFFER", newData );
						}
					}
					else
					{
						PlayerPrefs.SetString( "UATCDATA", newData );
						PlayerPrefs.SetString( "UATCDATABUFFER", newData );
					}
				}
			}
		}
		else
		{
			Debug.Log( "UATC: Google Play Game Services Data Block Readed FAIL" );
		}
		// Released after every outcome, including rejected or unchanged data.
		GC_isSyncing = false;
	}
	#endregion

	// Privates
	// Game Center Data
	static bool GC_isLogging = false;
	/// <summary>
	/// Pending post-login action: 0 none, 1 leaderboard, 2 achievements.
	/// </summary>
	static int GC_postFunc = 0;
}
