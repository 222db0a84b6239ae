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
		for (int i = 0; i < 4; i++) level.AddAircraft(100f, true);
		Assert.Equal(0f, StoreManager.GetCash());
		Assert.Equal(4, level.CurrentAircraft);

		level.AddAircraft(150f, true);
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
		for (int i = 0; i < 3; i++) level.AddAircraft(100f, false);
		Assert.Equal(300f, StoreManager.GetCash());
		Assert.Equal(1, level.CurrentLevel);
		Assert.False(level.LevelAdd);
		Assert.Equal(0, level.LevelAircraft);
		Assert.Equal(0, level.CurrentAircraft);
	}
}
