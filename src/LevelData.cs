/*
 * Tracks one airport's progress: aircraft handled, misses, current level and per-game counters
 * that feed achievements, paying coins through StoreManager. AddAircraft gathers aircraft into a
 * batch that is paid out and folded into LevelAircraft every few aircraft or on reaching the level
 * target, or promotes the level through AddLevel when the caller allows it. Targets come from
 * CurrentLevel: three aircraft per level and 7 minus the level in misses, never below 1. Saves go
 * through MainVars.SaveVars, with a cloud upload only on payouts and level-ups.
 */
using System.Collections.Generic;

public class LevelData
{
	// WHAT TO SAVE IN PLAYERPREFS DATA
	public int TotalAircraft = 0;
	public int LevelAircraft = 0;
	public int CurrentAircraft = 0;
	public int CurrentMissed = 0;
	public int MaxMissed = 0;
	public int MaxAircraft = 0;
	public int CurrentLevel = 1;
	public int TotalNoMissed = 0;
	public bool LevelAdd = false;
	public bool LevelFail = false;
	public bool FreeMissed = false;
	public int weatherState = 0;
	public int weatherLights = 0;
	public int aircraftLights = 0;
	public AchievementData[] achievementList;
	public int aircraftType = 1;
	public List<AgentTitle> agentList = new List<AgentTitle>();
	public bool haveEmergencies = false;
	public bool isLegacy = false;
	public string airportName = string.Empty;
	public float dayTime = 6f;
	public bool UseWeather = false;
	public bool UseTimetable = false;
	public string aircraftList = string.Empty;

	// INTERNAL VALUES
	int discardAircraft = 3;
	// New Variables
	float accumulatedCash = 0;
	/// <summary>
	/// Cleared by Clear, so these describe one game: aircraft, level-ups and whether a delay or
	/// speed-up was used.
	/// </summary>
	int oneGameAircraft = 0;
	bool oneGameDelay = false;
	int oneGameLevel = 0;
	bool speedUp = false;
	
	// Reset Values
	public void DataReset()
	{
		CurrentLevel = 1;
		TotalAircraft = 0;
		LevelAircraft = 0;
		CurrentAircraft = 0;
		CurrentMissed = 0;
		TotalNoMissed = 0;
		// e.g. level 1 gives MaxAircraft 3 and MaxMissed 6; from level 6 on MaxMissed stays at 1.
		MaxAircraft = CurrentLevel * 3;
		MaxMissed = 7 - CurrentLevel;
		if( MaxMissed < 1 )
		{
			MaxMissed = 1;
		}
		weatherState = 0;
		weatherLights = 0;
		dayTime = 6f;
		aircraftLights = 0;
		Clear();
	}
	/// <summary>
	/// Adopts achList only once and only after the platform list has loaded, marking entries whose
	/// androidID matches a completed platform achievement so CheckAchievements skips them. The
	/// array reference is stored, so those flags are set in the caller's array.
	/// </summary>
	public void Clear( AchievementData[] achList )
	{
		if( achievementList == null && MainVars.AchievementList != null && achList != null )
		{
			achievementList = achList;
			for( int i=0; i<MainVars.AchievementList.Length; i++ )
			{
				if( MainVars.AchievementList[i].completed )
				{
					for( int j=0; j<achievementList.Length; j++ )
					{
						string cachedID = achievementList[j].androidID;
						if( MainVars.AchievementList[i].id == cachedID )
						{
							achievementList[j].completed = true;
							break;
						}
					}
				}
			}
		}
		Clear();
	}
	public void Clear()
	{
		MaxAircraft = CurrentLevel * 3;
		MaxMissed = 7 - CurrentLevel;
		if( MaxMissed < 1 )
		{
			MaxMissed = 1;
		}
		// A batch pays out after 5 aircraft; AddAircraft counts this down.
		discardAircraft = 5;
		accumulatedCash = 0;
		CurrentAircraft = 0;
		// New Variables
		oneGameAircraft = 0;
		oneGameLevel = 0;
		oneGameDelay = false;
		LevelAdd = false;
		LevelFail = false;
		speedUp = false;
	}
	public void Reset()
	{
		// Recomputes only the targets; counters and flags are kept.
		MaxAircraft = CurrentLevel * 3;
		MaxMissed = 7 - CurrentLevel;
		if( MaxMissed < 1 )
		{
			MaxMissed = 1;
		}
	}
	
	// ADD AIRCRAFT RECEIVED
	public void AddAircraft( float tValue, bool levelPass )
	{
		// After a level-up or failure is flagged nothing counts until Clear resets the flags.
		if( !LevelAdd && !LevelFail )
		{
			// Total Aircraft (DEL GAME)
			TotalAircraft++;
			// TotalNoMissed stops rising at 100000.
			if( TotalNoMissed < 100000 )
			{
				TotalNoMissed++;
			}
			// Discard necesary
			CurrentAircraft++;
			oneGameAircraft++;
			accumulatedCash += tValue;
			// Example at level 2 (MaxAircraft 6) from LevelAircraft 0: the 5th aircraft brings
			// discardAircraft to 0, pays out and moves 5 into LevelAircraft; the next makes 5+1 ≥
			// 6, which levels up when levelPass is true and otherwise pays out and resets
			// LevelAircraft to 0.
			if( LevelAircraft + CurrentAircraft >= MaxAircraft && levelPass )
			{		
				// ADD NEW LEVEL
				AddLevel();
			}
			else
			{
				discardAircraft--;
				if( discardAircraft <= 0 || LevelAircraft + CurrentAircraft >= MaxAircraft )
				{
					// Add CASH
					StoreManager.GiveItem( "currency_coins", accumulatedCash );
					// Discard Current Aircraft
					if( LevelAircraft + CurrentAircraft >= MaxAircraft )
					{
						LevelAircraft = 0;
					}
					else
					{
						LevelAircraft += CurrentAircraft;
					}
					// Reset discard
					discardAircraft = 5;
					accumulatedCash = 0;
					CurrentAircraft = 0;
					// Save Data
					SaveVars( true );
				}
				// Achievements Check
				CheckAchievements();
			}
		}
	}

	/// <summary>
	/// Pays the pending batch plus bonusCash at once and folds the current aircraft into
	/// LevelAircraft without checking the level target.
	/// </summary>
	public void GiveBonus( float bonusCash )
	{
		// Give Cash Amount
		StoreManager.GiveItem( "currency_coins", accumulatedCash + bonusCash );
		// Add Level Aircraft
		LevelAircraft += CurrentAircraft;
		// Reset discard
		discardAircraft = 5;
		accumulatedCash = 0;
		CurrentAircraft = 0;
		// Save Data
		SaveVars( true );
	}
	
	// ADD MISSED AIRCRAFT
	public void AddMissed()
	{
		// Misses do not count on level 1. Past MaxMissed the count is clamped and LevelFail set,
		// e.g. the 6th miss at level 2, which blocks AddAircraft and further misses.
		if( !LevelFail && CurrentLevel > 1 )
		{
			CurrentMissed++;
			// Reset No Missed
			TotalNoMissed = 0;
			if( CurrentMissed > MaxMissed )
			{
				CurrentMissed = MaxMissed;
				LevelFail = true;
			}
			// Save Data
			SaveVars( false );
		}
	}
	// Set No Missed Value
	public void ResetNoMissed()
	{
		TotalNoMissed = 0;
	}

	public void SetSpeedUp()
	{
		speedUp = true;
	}

	public void SetDelay()
	{
		if( !oneGameDelay )
		{
			oneGameDelay = true;
		}
	}

	// SAVE LEVEL AND CLEAR
	public void SaveLevel()
	{
		// Clear zeroes the unpaid batch and per-game counters before the score is posted.
		Clear();

		// Save Score Information
		GPGSManager.SaveScore();

		SaveVars( false );
	}

	// SAVE RECORDS AND UPDATE CLOUD DATA
	void SaveVars( bool saveCloud )
	{
		MainVars.SaveVars( saveCloud );
	}
	
	// ADD NEW LEVEL
	void AddLevel()
	{
		discardAircraft = 5;
		// Levels stop at 90, but the level-up payout is still made at the cap.
		if( CurrentLevel < 90 )
		{
			CurrentLevel++;
			oneGameLevel++;
		}
		// Level Up Cash
		accumulatedCash += 300;
		// Add CASH
		StoreManager.GiveItem( "currency_coins", accumulatedCash );
		MaxAircraft = CurrentLevel * 3;
		MaxMissed = 7 - CurrentLevel;
		if( MaxMissed < 1 )
		{
			MaxMissed = 1;
		}
		accumulatedCash = 0;
		LevelAircraft = 0;
		CurrentAircraft = 0;
		CurrentMissed = 0;
		// Blocks further counting in AddAircraft until Clear.
		LevelAdd = true;
		// Achievements Check
		CheckAchievements();
		// Save Data
		SaveVars( true );
	}
	
	// CHECK ACHIEVEMENTS
	void CheckAchievements()
	{
		if( achievementList != null )
		{
			for( int i=0; i<achievementList.Length; i++ )
			{
				if( !achievementList[i].completed )
				{
					float achValue = 0;
					float minValue = 0;
					// Temporary Ids
					string cachedID = achievementList[i].androidID;

					// dataType picks the counter compared with maxValue. Type 0 reports
					// proportional progress, e.g. TotalAircraft 250 against maxValue 1000 reports
					// 25, and a maxValue of 0 or less counts as complete. The others unlock once
					// the threshold is met, type 3 also needing no speed-up, 4 no delay and 5
					// neither; unknown types do nothing.
					switch( achievementList[i].dataType )
					{
						case 0: // Field: TotalAircraft
							// Min Value to restore from Clould
							minValue = TotalAircraft;
							if( minValue >= achievementList[i].maxValue || achievementList[i].maxValue <= 0 )
							{
								achValue = 100;
							}
							else
							{
								achValue = ( ( minValue * 100 ) / achievementList[i].maxValue );
							}
							// Check Value
							if( achValue >= 100 )
							{
								achValue = 100;
							}
							// Completed only once it reaches 100
							achievementList[i].completed |= ( achValue >= 100 );
							// Update achievement
							GPGSManager.SetAchievementValue( cachedID, achValue );
							break;
						case 1: // Field: TotalNoMissed
							if( TotalNoMissed >= achievementList[i].maxValue )
							{
								achievementList[i].completed = true;
								GPGSManager.UnlockAchievement( cachedID );
							}
							break;
						case 2: // Field: oneGameAircraft
							if( oneGameAircraft >= achievementList[i].maxValue )
							{
								achievementList[i].completed = true;
								GPGSManager.UnlockAchievement( cachedID );
							}
							break;
						case 3: // Field: oneGameAircraft (No Speed Up)
							if( oneGameAircraft >= achievementList[i].maxValue && !speedUp )
							{
								achievementList[i].completed = true;
								GPGSManager.UnlockAchievement( cachedID );
							}
							break;
						case 4: // Field: oneGameAircraft (No Delay)
							if( oneGameAircraft >= achievementList[i].maxValue && !oneGameDelay )
							{
								achievementList[i].completed = true;
								GPGSManager.UnlockAchievement( cachedID );
							}
							break;
						case 5: // Field: oneGameAircraft (No Cheat)
							if( oneGameAircraft >= achievementList[i].maxValue && !oneGameDelay && !speedUp )
							{
								achievementList[i].completed = true;
								GPGSManager.UnlockAchievement( cachedID );
							}
							break;
						case 6: // Field: oneGameLevel
							if( oneGameLevel >= achievementList[i].maxValue )
							{
								achievementList[i].completed = true;
								GPGSManager.UnlockAchievement( cachedID );
							}
							break;
					}
				}
			}
		}
	}
}
