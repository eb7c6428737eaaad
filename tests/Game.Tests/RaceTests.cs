/*
 * Covers racing on the track: a full two-lap race from countdown to final standings and points, an
 * engine-sound wobble under a different time scale, the testing-mode AI car, a late joiner and the
 * finish timeout, respotting, and pausing. Races start through BootAndJoinTwoKeyboards with
 * OpenTrackSelect, or through BootRace. Drive runs given cars with one value per car, where a
 * larger value makes that car faster, until a frame limit or a condition holds. Positions and
 * points are read from RaceEventLogic, the players and their cars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	[Fact]
	public void TwoKeyboardPlayersRaceTwoLapsFromTheStartToTheFinalStandings()
	{
		BootAndJoinTwoKeyboards();
		OpenTrackSelect(GameMode.Race, 2);
		Press(KeyCode.Return, 300);
		Assert.Contains("[Count] GO!", Log.ToString());

		// Throttle alone (Keyboard1's Up) drives player 1's car forward; player 2's car stays.
		Car[] cars = PlayerCars;
		// Four 5-frame presses of Up give car 0 a forward speed above 3 and a higher engine pitch
		// than the idle car 1.
		for (int i = 0; i < 4; i++) Press(KeyCode.UpArrow, 5);
		Assert.True(Vector3.Dot(cars[0].GetComponent<Rigidbody>().velocity, cars[0].transform.forward) > 3f);
		Assert.True(cars[1].GetComponent<Rigidbody>().velocity.magnitude < 0.1f);
		Assert.True(cars[0].GetComponentsInChildren<AudioSource>().Max(a => a.pitch) > cars[1].GetComponentsInChildren<AudioSource>().Max(a => a.pitch));
		Press(KeyCode.LeftArrow, 2);
		Assert.True(cars[0]._CarController.frontLeftWheel.GetComponent<WheelCollider>().steerAngle < 0);

		// Player 2 goes faster and wins.
		Drive(cars, new[] { 0.9f, 1.1f }, 800, () => UIScreenController.Instance.CurrentScreenKey == "RaceResults");
		string log = Log.ToString();
		Assert.Contains("[Lap] LAP 1/2", log);
		Assert.Contains("[Lap] LAP 2/2", log);
		// LAST LAP is shown exactly once in the two-lap race.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, @"\[LastLap\] LAST LAP"));
		Assert.Contains("[Winner] WINNER!", log);
		Assert.Matches(@"\[LapTime\] Last 0:\d\d\.\d\d\d\n", log);
		// The winner gets 10 points and second place 8.
		Assert.Contains("[Position] 1st\n[Name] Player 2\n[Points] +10\n[Position] 2nd\n[Name] Player 1\n[Points] +8", log);
		Player[] players = PlayerManager.Instance.ConnectedPlayers.ToArray();
		// ConnectedPlayers is in join order, Player 1 then Player 2, so the points read 8 then 10.
		Assert.Equal(new[] { 8, 10 }, players.Select(p => p._Points));
		Assert.Equal(1, GameStats.Instance._NumberOfRaces);

		Press(KeyCode.Return, 60);
		Assert.Contains("[Title] STANDINGS\n[Continue] CONTINUE\n[Standing] 1st\n[Name] Player 2\n[Points] 10 PTS", Log.ToString());
		Press(KeyCode.Return, 60);
		Assert.Equal("FinalStandings", UIScreenController.Instance.CurrentScreenKey);
		Press(KeyCode.Return, 120);
		// Leaving the final standings resets every player's points to 0.
		Assert.All(players, p => Assert.Equal(0, p._Points));
		Assert.Equal("MainMenu", UIScreenController.Instance.CurrentScreenKey);
	}

	[Fact]
	public void AnEngineWobbleDecaysAndRecoversAlikeAtTwiceTheFrameRate()
	{
		// Half the time scale stands for twice the frame rate: the same 0.1 s in twice the frames.
		SoundWobble wobble = new GameObject("Wobble").AddComponent<SoundWobble>();
		wobble.volumeDip = -0.1f;
		wobble.volumeRecovery = 0.01f;
		float[] sizes = new float[2], volumes = new float[2];
		for (int run = 0; run < 2; run++)
		{
			// Run 0 uses time scale 1 for 6 frames and run 1 uses 0.5 for 12 frames, the same game
			// time in twice the frames.
			Time.timeScale = 1f / (run + 1);
			wobble.Fire();
			StandIn.Step(6 * (run + 1));
			sizes[run] = wobble.Size();
			volumes[run] = wobble.Volume();
		}
		// Sizes and volumes equal to four places show the wobble advances by game time, not by
		// frame count.
		Assert.Equal(sizes[0], sizes[1], 4);
		Assert.Equal(volumes[0], volumes[1], 4);
	}

	[Fact]
	public void InTestingModeTheSecondPlayersCarDrivesItselfTowardTheNodeAhead()
	{
		BootRace(2, 5);
		StandIn.Step(280);
		Assert.Equal("ParkRaceway", EventConfig._Track.AssetName);
		Car[] cars = PlayerCars;
		Assert.False(cars[0].GetComponent<CarAI>().enabled);
		// In this mode only the second car has its CarAI enabled; the first car stays on the grid.
		Assert.True(cars[1].GetComponent<CarAI>().enabled);
		CarInputs2D ai = (CarInputs2D)cars[1]._CarController;
		// The ring bends right, so the AI steers right toward the node two ahead and the car turns
		// right of the grid's heading, which the first car still has.
		Assert.True(ai._NetworkThrottle && !ai._NetworkLeft);
		Assert.True(Vector3.Dot(cars[1].transform.forward, cars[0].transform.right) > 0.1f);
		Assert.True(Vector3.Dot(ai.GetVelocity(), cars[1].transform.forward) > 1f);
		Assert.True(cars[0].GetComponent<Rigidbody>().velocity.magnitude < 0.1f);
		// Turning the car 90 degrees right puts the node ahead to its left, so one frame later the
		// AI steers left instead.
		cars[1].transform.rotation *= Quaternion.Euler(0, 90, 0);
		StandIn.Step();
		Assert.True(ai._NetworkLeft && !ai._NetworkRight);
	}

	[Fact]
	public void ALateJoinerStartsBesideLastPlaceAndTheTimeoutEndsTheRaceWithPoints()
	{
		// BootRace with no players seated; Slash then seats one player and 250 frames pass.
		BootRace(0, 5);
		Press(KeyCode.Slash, 250);
		Car first = PlayerCars[0];
		Drive(new[] { first }, new[] { 1f }, 40, () => false);
		Press(KeyCode.Space, 1);
		Car late = PlayerCars[1];
		TrackSplineNode node1 = Track.Instance.ActiveTrackSpline.trackNodes[1];
		Assert.Equal(0, late._LapLogic.lapNumber);
		Assert.Equal(first._LapLogic.lapNumber, late._LapLogic.lapNumber);
		// The late car starts at node 1, raised 0.6 up, on the leading car's lap 0 and not frozen.
		Assert.Equal(node1.nodePos + Vector3.up * 0.6f, late.transform.position);
		Assert.False(late.Frozen);
		Player[] players = PlayerManager.Instance.ConnectedPlayers.ToArray();
		StandIn.Step();
		// Right after the join the first car is 1st and the late car 2nd.
		Assert.Equal(new[] { 1, 2 }, players.Select(p => RaceEventLogic.Instance.CarRacePosition(p)));

		// The late joiner overtakes and finishes; the other stops a lap short.
		Drive(new[] { first, late }, new[] { 0.5f, 2f }, 400, () => late._LapLogic.RaceFinished);
		StandIn.Step();
		Assert.Equal(new[] { 2, 1 }, players.Select(p => RaceEventLogic.Instance.CarRacePosition(p)));
		Assert.Equal(RaceEventLogic.RaceState.OnePlayerFinished, RaceEventLogic.Instance.State);
		// After the first finisher the race waits: 840 frames later it is still OnePlayerFinished
		// and 61 frames more end it, so the timeout falls between those two counts.
		StandIn.Step(60 * 14);
		Assert.Equal(RaceEventLogic.RaceState.OnePlayerFinished, RaceEventLogic.Instance.State);
		StandIn.Step(61);
		Assert.Equal(RaceEventLogic.RaceState.AllPlayersFinished, RaceEventLogic.Instance.State);
		// Finishing positions are zero-based: the winner has 0 and the car that was stopped has 1.
		Assert.Equal(new[] { 1, 0 }, players.Select(p => p._FinishingPosition));
		PlayerTextItem winner = new GameObject("Winner", typeof(UnityEngine.UI.Text)).AddComponent<PlayerTextItem>();
		winner._Info = PlayerTextItem.Info.FinishingPosition;
		winner.Initialise(players[1]);
		// The position text adds one, so position 0 shows "1".
		Assert.Equal("1", winner.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(new[] { 8, 10 }, players.Select(p => p._Points));
		// The timed-out car's inputs are disabled and its engine is off.
		Assert.True(first._CarController.disableInputs && first._CarController.EngineOff);
	}

	[Fact]
	public void RespotPutsTheCarOnTheNearestClearNodeBehind()
	{
		BootRace(0, 5);
		Press(KeyCode.Slash, 5);
		Press(KeyCode.Space, 250);
		Car[] cars = PlayerCars;
		TrackSpline spline = Track.Instance.ActiveTrackSpline;
		// Car 1 is placed at node 3 and car 0 8 units past it, so node 3 is not clear when car 0
		// respots.
		Place(cars[1], spline.trackNodes[3].distance);
		Place(cars[0], spline.trackNodes[3].distance + 8f);
		Press(KeyCode.Period, 1);
		// Period respots car 0 to node 2, the nearest clear node behind since node 3 holds car 1,
		// sets its segment to 2 and moves its body collider to the RespotCar layer.
		Assert.Equal(spline.trackNodes[2].nodePos + Vector3.up * 0.6f, cars[0].transform.position);
		Assert.Equal(2, cars[0]._LapLogic.currentSegmentIndex);
		Assert.Equal(LayerMask.NameToLayer("RespotCar"), cars[0]._RespotLogic._BodyCollider.gameObject.layer);

		// It comes down onto its wheels and drives on; a second later Keyboard1's double respot
		// (",", twice quickly).
		StandIn.Step(50);
		// 50 frames later all four wheels are on the ground.
		Assert.Equal(4, cars[0]._CarController.numWheelsOnGround);
		Press(KeyCode.UpArrow, 5);
		Assert.True(Vector3.Dot(cars[0]._CarController.GetVelocity(), cars[0].transform.forward) > 0.5f);
		Place(cars[0], spline.trackNodes[6].distance + 8f);
		Press(KeyCode.Comma, 8);
		Press(KeyCode.Comma, 1);
		// The two Comma presses 8 frames apart act as a double respot and put the car on node 6
		// itself, though it was 8 units past node 6.
		Assert.Equal(spline.trackNodes[6].nodePos + Vector3.up * 0.6f, cars[0].transform.position);
	}

	[Fact]
	public void PauseStopsRaceTimeResumeGoesOnAndEndShowsTheStandings()
	{
		BootRace(0, 5);
		Press(KeyCode.Slash, 280);
		LapLogic lap = PlayerCars[0]._LapLogic;
		Press(KeyCode.P, 10);
		Assert.Equal("Pause", UIScreenController.Instance.CurrentScreenKey);
		Assert.Contains("Pause\n", Log.ToString());
		Assert.Contains("[Title] PAUSE", Log.ToString());
		float paused = lap.raceTime;
		StandIn.Step(30);
		// During 30 paused frames the race time does not move.
		Assert.Equal(paused, lap.raceTime);
		Press(KeyCode.Return, 30);
		Assert.Equal("Event", UIScreenController.Instance.CurrentScreenKey);
		// After Resume, 30 frames add about half a second of race time.
		Assert.InRange(lap.raceTime - paused, 0.4f, 0.6f);

		Press(KeyCode.P, 10);
		Press(KeyCode.DownArrow, 10);
		// Down then Return in the pause menu is End: time scale returns to 1, the race is
		// abandoned, the car is frozen and Standings opens.
		Press(KeyCode.Return, 30);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(RaceEventLogic.RaceState.RaceAbandoned, RaceEventLogic.Instance.State);
		Assert.True(PlayerCars[0].Frozen);
		Assert.Equal("Standings", UIScreenController.Instance.CurrentScreenKey);
		Assert.Contains("[Title] STANDINGS", Log.ToString());
	}
}
