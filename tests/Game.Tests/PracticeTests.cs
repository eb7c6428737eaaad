/*
 * Checks results that persist: the best practice lap stored in PlayerPrefs and submitted as
 * milliseconds, race and cone achievements, lap-time achievements and the sign-in choice, each
 * across a Restart. Drive runs the cars with one value per car and stops at a frame limit or a
 * condition. LogSince reads only the log text written after a recorded offset, so assertions after
 * a Restart do not match lines from before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PracticeTests : GameTest
{
	static AchievementState State(string name) { return AchievementsSaveGame.Instance.GetState(name); }

	string LogSince(int at) { return Log.ToString().Substring(at); }

	[Fact]
	public void TwoLapPracticeStoresAndSubmitsTheBestLapWhichTheNextStartShowsAgain()
	{
		BootAndJoinTwoKeyboards();
		OpenTrackSelect(GameMode.Practice, 2);
		Press(KeyCode.Return, 300);
		// Before any lap has been stored, the track-best text reads 20.150.
		Assert.Contains("[TrackBest] TRACK BEST 20.150", Log.ToString());
		Assert.Equal(1, GameStats.Instance._NumberOfPractices);

		// Player 2 is faster: player 1 sets off first and is passed on the same line in the second
		// lap; the ghost cars drive through each other.
		Car[] cars = PlayerCars;
		// Player 1 alone drives for 50 frames for a head start, then both drive until each car has
		// lap index 2 or more.
		Drive(cars, new[] { 2f, 0f }, 50, () => false);
		Drive(cars, new[] { 2f, 3f }, 400, () => cars.All(c => c._LapLogic.LapIndex >= 2));
		float best = cars[1]._LapLogic.bestLapTime;
		Assert.True(best < cars[0]._LapLogic.bestLapTime);
		// The best lap is stored under "BL_" followed by the track name, here BL_ParkRaceway.
		Assert.Equal(best, PlayerPrefs.GetFloat("BL_ParkRaceway"));
		Assert.All(cars, c => Assert.False(c._LapLogic.RaceFinished));
		// The faster Player 2 is listed first in the practice's current players.
		Assert.Same(PlayerManager.Instance.ConnectedPlayers[1], PracticeEventLogic.Instance.CurrentPlayers[0]);
		// Seconds become milliseconds by truncation, e.g. a best of 19.8765 s gives 19876.
		long ms = (long)(best * 1000);
		Assert.Contains("Submitting score " + ms + " to leaderboard id :GPGS_ID_LEADERBOARD_PARK_RACEWAY\nSocial: ReportScore " + ms, Log.ToString());
		Assert.Contains("[TrackBest] TRACK BEST " + LapLogic.LaptimeShortFormat(best), Log.ToString());
		Assert.Equal(AchievementState.AchievementStatus.COMPLETE, State("ParkRacewayHero")._Status);
		// Two players driving two clean laps each give four clean laps.
		Assert.Equal(4, GameStats.Instance._NumberOfCleanLaps);

		// Pause, End: the results list the faster player first; Continue goes back to the menu.
		Press(KeyCode.P, 30);
		// Pausing shows SqueakyClean's progress equal to those four clean laps.
		Assert.Equal(4, State("SqueakyClean")._Progress);
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return, 60);
		// The practice results list positions by best lap, so Player 2 comes first with its best
		// lap.
		Assert.Contains("[Title] PRACTICE RESULTS\n[Continue] CONTINUE\n[Position] 1st\n[Name] Player 2\n[BestLap] Best " + cars[1]._LapLogic.FormatedBestLap
			+ "\n[Position] 2nd\n[Name] Player 1", Log.ToString());
		Press(KeyCode.Return, 120);
		Assert.Equal("MainMenu", UIScreenController.Instance.CurrentScreenKey);

		// The next start resubmits the stored lap, and the next practice shows it as the best.
		int restart = Log.ToString().Length;
		Restart(120);
		// On start the stored best lap is submitted again with the same millisecond value.
		Assert.Contains("Submitting score " + ms + " to leaderboard id :GPGS_ID_LEADERBOARD_PARK_RACEWAY", LogSince(restart));
		OpenTrackSelect(GameMode.Practice, 2);
		Press(KeyCode.Return, 70);
		Assert.Contains("[TrackBest] TRACK BEST " + LapLogic.LaptimeShortFormat(best), LogSince(restart));
	}

	[Theory]
	[InlineData(5, true)]
	[InlineData(20, false)]
	public void AFinishedRaceCompletesTheRaceCountWhichSurvivesARestartAndAPhotoFinishNeedsAFifthOfASecond(int framesBehind, bool photoFinish)
	{
		BootRace(2, 250);
		Car[] cars = PlayerCars;
		// The second car starts framesBehind frames late: 5 frames leaves a gap under 0.15 s,
		// which completes PhotoFinish, while 20 frames leaves more than 0.25 s, which does not.
		Drive(cars, new[] { 3f, 0f }, framesBehind, () => false);
		Drive(cars, new[] { 3f, 3f }, 400, () => RaceEventLogic.Instance.State == RaceEventLogic.RaceState.AllPlayersFinished);
		StandIn.Step();
		float gap = cars[1].RaceTime - cars[0].RaceTime;
		Assert.True(photoFinish ? gap < 0.15f : gap > 0.25f);
		Assert.Equal(photoFinish, State("PhotoFinish")._Status == AchievementState.AchievementStatus.COMPLETE);
		Assert.Equal(AchievementState.AchievementStatus.COMPLETE, State("LetBattleCommence")._Status);
		Assert.Contains("Achievement Completed: LetBattleCommence\nSocial: ReportProgress 100 to GPGS_ID_ACHIEVEMENT_LET_BATTLE_COMMENCE", Log.ToString());

		int restart = Log.ToString().Length;
		Restart(5);
		Assert.Equal(AchievementState.AchievementStatus.COMPLETE, State("LetBattleCommence")._Status);
		Assert.Equal(1, State("KeenRacer")._Progress);
		// After the restart KeenRacer has progress 1, which is reported to the social platform as
		// 4.
		Assert.Contains("Social: ReportProgress 4 to GPGS_ID_ACHIEVEMENT_KEEN_RACER", LogSince(restart));
	}

	[Fact]
	public void AConeHitMidRaceKeepsItsAchievementProgressOverARestart()
	{
		BootRace(2, 250);
		GameObject cone = new GameObject("Cone", typeof(BoxCollider), typeof(Cone));
		// The cone is placed where car 0 stands, so within 5 frames the car hits it and
		// SundayDriver reaches 1.
		cone.transform.position = PlayerCars[0].transform.position;
		StandIn.Step(5);
		Assert.Equal(1, State("SundayDriver")._Progress);
		Restart(5);
		Assert.Equal(1, State("SundayDriver")._Progress);
	}

	[Fact]
	public void ALapTimeAchievementNeedsABestLapBelowItsTarget()
	{
		Boot(5);
		string[] heroes = { "ParkRacewayHero", "ParkRacewayReverseHero", "SunsetValleyHero", "SunsetValleyReverseHero" };
		Assert.All(heroes, h => Assert.Equal(AchievementState.AchievementStatus.INICOMPLETE, State(h)._Status));
		PlayerPrefs.SetFloat("BL_SunsetValley", 22f);
		StandIn.Step();
		// A stored best of 22 s leaves SunsetValleyHero incomplete; 21.99 s completes and collects
		// it, each checked one frame after the pref is set.
		Assert.Equal(AchievementState.AchievementStatus.INICOMPLETE, State("SunsetValleyHero")._Status);
		Assert.False(AchievementsSaveGame.Instance.IsAchievementAlreadyCollected("SunsetValleyHero"));
		PlayerPrefs.SetFloat("BL_SunsetValley", 21.99f);
		StandIn.Step();
		Assert.Equal(AchievementState.AchievementStatus.COMPLETE, State("SunsetValleyHero")._Status);
		Assert.True(AchievementsSaveGame.Instance.IsAchievementAlreadyCollected("SunsetValleyHero"));
		Assert.Equal(AchievementState.AchievementStatus.INICOMPLETE, State("SunsetValleyReverseHero")._Status);
	}

	[Fact]
	public void SigningOutFromTheMenuIsRememberedOverARestartAndSigningInAgainReconnects()
	{
		Boot(120);
		Press(KeyCode.Escape);
		Assert.Contains("[SignIn] SIGN OUT", Log.ToString());
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.DownArrow, 5);
		// Down, Down, Return on the menu toggles sign-in; from signed in it signs out and the
		// button text becomes SIGN IN.
		Press(KeyCode.Return, 5);
		Assert.Contains("Social: signed out\n[SignIn] SIGN IN", Log.ToString());

		int restart = Log.ToString().Length;
		Restart(120);
		// After the restart no connection is attempted, so the sign-out choice was remembered.
		Assert.DoesNotContain("Attempting to connect", LogSince(restart));
		Assert.Contains("[SignIn] SIGN IN", LogSince(restart));
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return, 5);
		Assert.Contains("Attempting to connect\nSocial: signed in as " + System.Environment.UserName + "\nFinished auth: True\n[SignIn] SIGN OUT", LogSince(restart));
		// Signing in again stores 1 as the user's connection choice.
		Assert.Equal(1, PlayerPrefs.GetInt("UserConnectionChoice"));
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return, 5);
		Assert.Contains("Social: ShowAchievementsUI [", LogSince(restart));
		PlatformServiceConnection connection = PlatformServiceConnection.Instance;
		new GameObject("Copy").AddComponent<PlatformServiceConnection>();	// as when a scene that holds one loads again
		StandIn.Step();
		// A second PlatformServiceConnection does not replace the first as Instance.
		Assert.Same(connection, PlatformServiceConnection.Instance);

		// The developer panel, wherever a scene places it.
		new GameObject("Panel").AddComponent<LeaderboardTestUI>()._Score = 1234;
		// The panel is driven through GUI.StandInClick, which clicks its buttons by label; each
		// click is followed by a frame.
		GUI.StandInClick("Submit Score");
		StandIn.Step();
		GUI.StandInClick("Show Leaderboard");
		StandIn.Step();
		Assert.Contains("Submitting score 1234 to leaderboard id :MainScore1\nSocial: ReportScore 1234 to MainScore1\nSubmitted: True\nSocial: ShowLeaderboardUI [MainScore1 1234]", Log.ToString());
	}
}
