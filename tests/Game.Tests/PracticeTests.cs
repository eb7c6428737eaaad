using System.Linq;
using UnityEngine;
using Xunit;

public class PracticeTests : GameTest
{
	static Car[] Cars { get { return PlayerManager.Instance.ConnectedPlayers.Select(p => p._Car).ToArray(); } }

	static AchievementState State(string name) { return AchievementsSaveGame.Instance.GetState(name); }

	// From the main menu (help closed) to the chosen event on the first track, as the lobby does.
	void StartEvent(GameMode mode, int frames)
	{
		EventConfig._GameMode = mode;
		EventConfig._NumberOfLaps = 2;
		UIScreenController.Instance.DoTransition("TrackSelect");
		StandIn.Step(30);
		Press(KeyCode.Return, frames);
	}

	[Fact]
	public void TwoLapPracticeStoresAndSubmitsTheBestLapWhichTheNextStartShowsAgain()
	{
		var sw = System.Diagnostics.Stopwatch.StartNew(); var t = new System.Text.StringBuilder();
		Boot(120);
		t.Append("boot " + sw.ElapsedMilliseconds + "\n");
		Press(KeyCode.Escape);
		Press(KeyCode.Slash, 5);
		Press(KeyCode.Space, 5);
		StartEvent(GameMode.Practice, 300);
		Assert.Contains("[TrackBest] TRACK BEST 20.150", Log.ToString());
		Assert.Equal(1, GameStats.Instance._NumberOfPractices);

		// Player 2 is faster; both cars drive through each other (ghosts) for two timed laps.
		Car[] cars = Cars;
		Drive(cars, new[] { 0.5f, 0.6f }, 1200, () => cars.All(c => c._LapLogic.LapIndex >= 2));
		t.Append("drive " + sw.ElapsedMilliseconds + "\n");
		float best = cars[1]._LapLogic.bestLapTime;
		Assert.True(best < cars[0]._LapLogic.bestLapTime);
		Assert.Equal(best, PlayerPrefs.GetFloat("BL_ParkRaceway"));
		Assert.Equal(best, PracticeEventLogic.Instance.BestLap);
		Assert.Same(PlayerManager.Instance.ConnectedPlayers[1], PracticeEventLogic.Instance.CurrentPlayers[0]);
		string log = Log.ToString();
		long ms = (long)(best * 1000);
		Assert.Contains("Submitting score " + ms + " to leaderboard id :GPGS_ID_LEADERBOARD_PARK_RACEWAY\nSocial: ReportScore " + ms, log);
		Assert.Contains("[TrackBest] TRACK BEST " + LapLogic.LaptimeShortFormat(best), log);

		// Pause, End: the results list the faster player first.
		Press(KeyCode.P, 30);
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return, 60);
		Assert.Contains("[Title] PRACTICE RESULTS\n[Continue] CONTINUE\n[Position] 1st\n[Name] Player 2\n[BestLap] Best " + cars[1]._LapLogic.FormatedBestLap
			+ "\n[Position] 2nd\n[Name] Player 1", Log.ToString());
		Press(KeyCode.Return, 120);
		Assert.Equal("MainMenu", UIScreenController.Instance.CurrentScreenKey);

		// The next start resubmits the stored lap and the next practice shows it as the best.
		t.Append("results " + sw.ElapsedMilliseconds + "\n");
		Restart(120);
		t.Append("restart " + sw.ElapsedMilliseconds + "\n");
		Assert.Contains("Submitting score " + ms + " to leaderboard id :GPGS_ID_LEADERBOARD_PARK_RACEWAY", Log.ToString().Substring(log.Length));
		StartEvent(GameMode.Practice, 70);
		System.IO.File.WriteAllText("/tmp/practice/t.txt", t.ToString() + "end " + sw.ElapsedMilliseconds);
		Assert.EndsWith("[TrackBest] TRACK BEST " + LapLogic.LaptimeShortFormat(best), Log.ToString().Trim().Split('\n').Last(l => l.StartsWith("[TrackBest]")));
	}
}
