/*
 * Checks how landings at an airport drive Google Play Games reporting. With the test Social
 * service seeded, LevelData.Clear marks achievements that are already done, AddAircraft pushes
 * progress until one unlocks, and SaveLevel sends the airport's aircraft total to its leaderboard
 * only once the user is authenticated. The constructor calls the shared Start setup before each
 * test.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests : GameTest
{
	public AchievementTests()
	{
		Start();
	}

	[Fact]
	public void ProgressIsReportedAsAircraftLandUntilTheAchievementUnlocks()
	{
		// The service as configured: one achievement open, one the player already has.
		Social.achievements["ach_aircraft4"] = new Achievement("ach_aircraft4", false);
		Social.achievements["ach_level1"] = new Achievement("ach_level1", false) { percentCompleted = 100 };
		// Logged in here; in the second test nothing is reported until ShowLeaderboard
		// authenticates the user.
		GPGSManager.CloudLogin();
		// AirportControl.achievementData as the Inspector fills it, bound by AirportControl.Start.
		AchievementData[] achievementData = {
			new AchievementData { androidID = "ach_aircraft4", dataType = 0, maxValue = 4 },
			new AchievementData { androidID = "ach_level1", dataType = 6, maxValue = 1 },
		};
		LevelData level = MainVars.AirportData[MainVars.CurrentAirport];
		level.Clear(achievementData);
		Assert.False(achievementData[0].completed);
		// The service already holds 100 percent for it, so Clear marks it completed locally.
		Assert.True(achievementData[1].completed);

		level.AddAircraft(10f, true);
		// One landing out of maxValue 4 is 1/4, reported as 25 percent.
		Assert.Equal(25.0, Social.achievements["ach_aircraft4"].percentCompleted);
		Assert.False(achievementData[0].completed);
		level.AddAircraft(10f, true);
		level.AddAircraft(10f, true);
		// AirportControl.Update clears LevelAdd once it shows the level pass.
		level.LevelAdd = false;
		// This fourth landing reaches 4 of 4, so the service unlocks it and the local entry
		// follows.
		level.AddAircraft(10f, true);
		Assert.True(Social.achievements["ach_aircraft4"].completed);
		Assert.True(achievementData[0].completed);
	}

	[Fact]
	public void LeavingAnAirportReportsItsTotalOnlyWhenSignedInAndTheLeaderboardSignsInFirst()
	{
		MainVars.CurrentAirport = 2;
		LevelData level = MainVars.AirportData[2];
		level.AddAircraft(10f, true);
		level.AddAircraft(10f, true);
		level.SaveLevel();
		// Not authenticated yet, so this save reports nothing.
		Assert.Empty(Social.reportedScores);

		GPGSManager.ShowLeaderboard();
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(new[] { "leaderboard LEADERBOARD_ID_2" }, Social.shownUI);
		level.SaveLevel();
		// After sign-in the same save reports the two landings to airport 2's leaderboard.
		Assert.Equal(("LEADERBOARD_ID_2", 2L), Assert.Single(Social.reportedScores));
	}
}
