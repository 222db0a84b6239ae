/*
 * LevelData's counting of departures, payment and misses is checked without a scene, using airport
 * 0's record. StoreManager's cash shows the total paid, and NewProcess followed by Start reads
 * saved values back.
 */
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void DeparturesArePaidInBatchesOfFive()
	{
		Start();
		LevelData level = MainVars.AirportData[0];
		level.CurrentLevel = 4;
		level.Clear();
		// At level 4 the first four departures pay nothing yet.
		for (int i = 0; i < 4; i++) level.AddAircraft(100f, true);
		Assert.Equal(0f, StoreManager.GetCash());
		Assert.Equal(4, level.CurrentAircraft);

		level.AddAircraft(150f, true);
		// The fifth departure pays the whole batch, 4 × 100 + 150 = 550. It moves five into
		// LevelAircraft and resets CurrentAircraft, and the level stays the same.
		Assert.Equal(550f, StoreManager.GetCash());
		Assert.Equal(5, level.LevelAircraft);
		Assert.Equal(0, level.CurrentAircraft);
		Assert.Equal(5, level.TotalAircraft);
		Assert.Equal(4, level.CurrentLevel);
	}

	[Fact]
	public void WithoutTheGatesTheLevelNeedsItsTargetPaysAndTheCountStartsAgain()
	{
		Start();
		LevelData level = MainVars.AirportData[0];
		level.Clear();
		Assert.Equal(3, level.MaxAircraft);
		// With the second argument false and MaxAircraft 3, the three departures pay 300 in all
		// and the counts restart.
		for (int i = 0; i < 3; i++) level.AddAircraft(100f, false);
		Assert.Equal(300f, StoreManager.GetCash());
		Assert.Equal(1, level.CurrentLevel);
		Assert.False(level.LevelAdd);
		Assert.Equal(0, level.LevelAircraft);
		Assert.Equal(0, level.CurrentAircraft);
	}

	[Fact]
	public void MissesCountFromLevelTwoOneTooManyFailsTheLevelAndEachIsSaved()
	{
		Start();
		LevelData level = MainVars.AirportData[0];
		level.Clear();
		level.TotalNoMissed = 4;
		// At level 1 a miss counts for nothing and the no-miss streak of 4 stays.
		level.AddMissed();
		Assert.Equal(0, level.CurrentMissed);
		Assert.Equal(4, level.TotalNoMissed);

		// 7 - level misses are allowed, never fewer than one: at level 8 the second fails.
		level.CurrentLevel = 8;
		level.Clear();
		level.AddMissed();
		Assert.Equal(1, level.CurrentMissed);
		Assert.Equal(0, level.TotalNoMissed);
		Assert.False(level.LevelFail);
		level.AddMissed();
		Assert.True(level.LevelFail);
		// The failing miss is not added to CurrentMissed.
		Assert.Equal(1, level.CurrentMissed);
		// A failed level counts no more departures.
		level.AddAircraft(100f, true);
		Assert.Equal(0, level.CurrentAircraft);

		// Reloading in a new process shows that the miss was saved.
		NewProcess();
		Start();
		Assert.Equal(1, MainVars.AirportData[0].CurrentMissed);
	}
}
