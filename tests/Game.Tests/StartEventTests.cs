/*
 * Walks from the menus into an event. Most tests boot, join two keyboard players and open track
 * select through ToTrackSelect, then move with arrow keys and check EventConfig, the loaded scene
 * and the cars. The cases cover a reversed race (grid slots, colours, controller ownership, and
 * cars frozen until the countdown), a testing race booted straight into a track scene, random
 * practice, menu input locked during the load, and reopening track select on the chosen track. The
 * frame counts given to Press and StandIn.Step let transitions and loads finish.
 */
using System.Linq;
using System.Reflection;
using EasyWiFi.Core;
using EasyWiFi.ServerControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartEventTests : GameTest
{
	void ToTrackSelect(GameMode mode)
	{
		BootAndJoinTwoKeyboards();
		OpenTrackSelect(mode, 3);
	}

	[Fact]
	public void RaceOnTheSecondReversedTrackHoldsBothCarsOnTheGridUntilTheCountdown()
	{
		ToTrackSelect(GameMode.Race);
		// Two moves up reach the Reverse toggle and Return flips it, so the list then shows
		// reverse tracks.
		Press(KeyCode.UpArrow, 5);
		Press(KeyCode.UpArrow, 5);
		Press(KeyCode.Return, 10);
		Assert.Contains("[Reversed] REVERSE TRACKS", Log.ToString());
		Assert.Contains("[Button] Sunset Valley Reverse", Log.ToString());
		// Three moves down from the toggle reach the second reverse track, Sunset Valley Reverse.
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return, 10);
		Assert.Same(Tracks.Instance._ReverseTracks[1], EventConfig._Track);
		Assert.True(EventConfig._Reverse);

		// 60 frames let the track scene finish loading.
		StandIn.Step(60);
		Assert.False(EventConfig._Testing);
		Assert.Equal("SunsetValley", SceneManager.GetActiveScene().name);
		// The menu scene's ControllerManager went with that scene: only the new one hears Rewired's events.
		foreach (string name in new[] { "ControllerConnectedEvent", "ControllerPreDisconnectEvent", "ControllerDisconnectedEvent", "InputSourceUpdateEvent" })
			Assert.Single(((System.Delegate)typeof(Rewired.ReInput).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetInvocationList(), h => h.Target is ControllerManager);
		Assert.Contains("GameAnalytics: EventStarted:Race:SunsetValley_Reverse 2", Log.ToString());
		Assert.Contains("[Lap] LAP 0/3", Log.ToString());
		Assert.Equal("Event", UIScreenController.Instance.CurrentScreenKey);
		// Only the reverse grid slots are used; sorting them by gridSlotIndex lines them up with
		// player order, so car i must sit on slot i.
		GridSlot[] slots = Object.FindObjectsOfType<GridSlot>().Where(s => s.reverse).OrderBy(s => s.gridSlotIndex).ToArray();
		Car[] cars = PlayerCars;
		Assert.Equal(2, cars.Length);
		for (int i = 0; i < cars.Length; i++)
		{
			Assert.Equal(slots[i].transform.position, cars[i].transform.position);
			Assert.True(cars[i].Frozen);
			// Each car takes the colour at its player index in Cars' list.
			Assert.Equal(Cars.Instance._Colours[i], cars[i]._CarController._CarRenderers[0].material.color);
			CustomButtonServerController[] buttons = cars[i].GetComponents<CustomButtonServerController>();
			Assert.NotEmpty(buttons);
			// Every CustomButtonServerController on car i listens to player number i, so each
			// player's controls drive only their own car.
			Assert.All(buttons, c => Assert.Equal((EasyWiFiConstants.PLAYER_NUMBER)i, c.player));
		}

		// 200 more frames cover the countdown, after which the race is running and the cars are
		// released.
		StandIn.Step(200);
		Assert.Contains("[Count] GO!", Log.ToString());
		Assert.Equal(RaceEventLogic.RaceState.Racing, RaceEventLogic.Instance.State);
		Assert.All(cars, c => Assert.False(c.Frozen));
	}

	[Fact]
	public void AReversedTestingRaceOnATrackWithoutAReverseCameraUsesTheSharedCamera()
	{
		WholeTrackCameraV3 shared = null;
		// The callback edits the scene before the event starts: debug mode Race, debug reverse on,
		// the track's reverse camera removed, and a new WholeTrackCameraV3 set as the shared
		// camera.
		BootTrackScene(helper =>
		{
			helper._DebugGameMode._Value = (int)GameMode.Race;
			helper._DebugReverse = new BoolDebugVariable { _Value = true };
			Track track = Object.FindObjectOfType<Track>();
			track._Reverse._GameCamera = null;
			shared = track._GameCamera = new GameObject("GameCamera").AddComponent<WholeTrackCameraV3>();
		}, 5);
		// With no reverse camera, GameCamera falls back to the track's shared one.
		Assert.Same(shared, Track.Instance.GameCamera);
	}

	[Fact]
	public void RandomPracticeLoadsAListedTrackWithGhostCarsHeldUntilTheCountdown()
	{
		ToTrackSelect(GameMode.Practice);
		// The entry one up is expected to pick a track at random; the chosen track only has to be
		// one of Tracks' forward tracks.
		Press(KeyCode.UpArrow, 5);
		Press(KeyCode.Return, 70);
		Assert.Contains(EventConfig._Track, Tracks.Instance._Tracks);
		Assert.False(EventConfig._Reverse);
		Assert.Equal(EventConfig._Track._Scene, SceneManager.GetActiveScene().name);
		Car[] cars = PlayerCars;
		Assert.Equal(2, cars.Length);
		Assert.All(cars, c => Assert.True(c.Frozen));
		// Practice cars are ghosts: their body colliders sit on the RespotCar layer.
		Assert.All(cars, c => Assert.Equal(LayerMask.NameToLayer("RespotCar"), c._RespotLogic._BodyCollider.gameObject.layer));

		StandIn.Step(200);
		Assert.All(cars, c => Assert.False(c.Frozen));
	}

	[Fact]
	public void MenuInputStaysLockedUntilTheChosenTrackLoads()
	{
		ToTrackSelect(GameMode.Race);
		// Return picks the first track and starts the load; the presses below arrive while it is
		// loading.
		Press(KeyCode.Return, 10);
		// Up twice then Return would reach and flip the Reverse toggle if input were not locked.
		Press(KeyCode.UpArrow, 5);
		Press(KeyCode.UpArrow, 5);
		Press(KeyCode.Return, 60);
		Assert.Same(Tracks.Instance._Tracks[0], EventConfig._Track);
		Assert.False(EventConfig._Reverse);
		Assert.False(EventConfig._Testing);
		// Once the track has loaded, the event system is enabled again.
		Assert.True(EventSystemPrefab.Instance._EventSystem.enabled);
	}

	[Fact]
	public void TrackSelectReopensOnTheChosenTrack()
	{
		ToTrackSelect(GameMode.Race);
		// The track is set directly in EventConfig; leaving track select and re-entering it
		// through DoTransition must select that track's button.
		EventConfig._Track = Tracks.Instance._Tracks[1];
		Press(KeyCode.Escape);
		UIScreenController.Instance.DoTransition("TrackSelect");
		StandIn.Step(30);
		Assert.Same(EventConfig._Track, EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject.GetComponentInParent<TrackUIGroup>().Track);
	}
}
