/*
 * Drives the game from boot into the lobby with simulated key presses and checks how keyboards and
 * pads take, leave and retake seats. It also checks that the Start button is enabled only while
 * someone is seated, and that the mode and lap buttons change EventConfig. Each test reaches the
 * lobby through ToLobby or Boot, presses keys through the GameTest helpers, and then asserts on
 * PlayerManager, the lobby's UI objects and the text collected in Log. The pad tests set
 * StandIn.JoystickNames before Restart so the pads exist from the start, and clear it in finally
 * so later tests see no pads.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : GameTest
{
	void ToLobby()
	{
		// The lap count is fixed at 5 before Boot so the lap assertions in the first test start
		// from a known value.
		EventConfig._NumberOfLaps = 5;
		Boot();
		Press(KeyCode.Return, 60); // the help screen's OK
		Press(KeyCode.Return, 60); // Play
		Assert.Equal("Lobby", UIScreenController.Instance.CurrentScreenKey);
	}

	[Fact]
	public void KeyboardsJoinLeaveAndRejoinThenModeAndLapsAreSet()
	{
		ToLobby();
		Button start = LobbyScreen.Instance._StartButton;
		// With nobody seated Start is not interactable; Slash and Space then seat Player 1 and
		// Player 2, which enables it.
		Assert.False(start.interactable);

		Press(KeyCode.Slash);
		Press(KeyCode.Space);
		Assert.Equal(2, PlayerManager.Instance.ConnectedPlayers.Count);
		Assert.Contains("[Joined] Joined: Player 1", Log.ToString());
		Assert.Contains("[Joined] Joined: Player 2", Log.ToString());
		Assert.True(start.interactable);
		Transform slot = LobbyScreen.Instance._TemplateItem.transform;
		Player first = PlayerManager.Instance.GridSortedPlayers[0];
		// The template slot shows "P" plus the zero-based player number plus one, so player number
		// 0 shows "P1", and its colour comes from the same index in Cars' UI colours.
		Assert.Equal("P" + (first._PlayerNumber + 1), slot.Find("Joined/Number").GetComponent<Text>().text);
		Assert.Equal(Cars.Instance._UIColours[first._PlayerNumber], slot.Find("Joined/Colour").GetComponent<Image>().color);

		Player one = PlayerManager.Instance.ConnectedPlayersDict[0];
		// Points are set before leaving so the rejoin can show the seat keeps its Player object:
		// the same instance comes back in slot 0 with its 7 points.
		one._Points = 7;
		Press(KeyCode.Slash);
		Assert.Single(PlayerManager.Instance.ConnectedPlayers);
		Assert.Contains("[Left] Left: Player 1", Log.ToString());
		Press(KeyCode.Slash);
		Assert.Same(one, PlayerManager.Instance.ConnectedPlayersDict[0]);
		Assert.Equal(7, one._Points);

		// Start is selected again on the rejoin: up to More, Fewer, Practice.
		Press(KeyCode.UpArrow); Press(KeyCode.UpArrow); Press(KeyCode.UpArrow);
		Press(KeyCode.Return);
		Assert.Equal(GameMode.Practice, EventConfig._GameMode);
		Assert.Contains("[Name] Practice", Log.ToString());
		GameObject laps = start.transform.parent.Find("Laps").gameObject;
		// In Practice the Laps object is hidden; choosing Race with one Up and Return shows it
		// again.
		Assert.False(laps.activeSelf);
		Press(KeyCode.UpArrow);
		Press(KeyCode.Return);
		Assert.Equal(GameMode.Race, EventConfig._GameMode);
		Assert.True(laps.activeSelf);

		Press(KeyCode.DownArrow); Press(KeyCode.DownArrow); // Fewer
		// Four presses of Fewer from 5 give 4, 3, 2 and then leave it at 2, so the count does not
		// go below 2 here; one More then gives 3.
		for (int i = 0; i < 4; i++) Press(KeyCode.Return);
		Assert.Equal(2, EventConfig._NumberOfLaps);
		Press(KeyCode.DownArrow); // More
		Press(KeyCode.Return);
		Assert.Equal(3, EventConfig._NumberOfLaps);
		// The lobby's laps text went 5, 4, 3, 2, 3 and never showed 1.
		Assert.EndsWith("5 4 3 2 3", string.Join(" ", Regex.Matches(Log.ToString(), @"\[Count\] Laps: (\d+)").Select(m => m.Groups[1].Value)));
	}

	[Fact]
	public void LeavingOnlyInTheLobbyAndARejoinTakesTheOldSlot()
	{
		// Boot alone leaves the first-run help screen up, where a Slash seats Player 1 but a
		// second Slash does not unseat them.
		Boot();
		Press(KeyCode.Slash);
		Press(KeyCode.Slash); // not in the lobby: no leaving
		Assert.Single(PlayerManager.Instance.ConnectedPlayers);
		Press(KeyCode.Return, 60);
		Press(KeyCode.Return, 60);
		// In the lobby, Space seats Keyboard2, Slash unseats Player 1 and Space unseats Keyboard2,
		// which leaves no one seated and disables Start.
		Press(KeyCode.Space);
		Press(KeyCode.Slash);
		Press(KeyCode.Space);
		Assert.Empty(PlayerManager.Instance.ConnectedPlayers);
		Assert.False(LobbyScreen.Instance._StartButton.interactable);

		// Keyboard2 held slot 1; slot 0 is free, but it comes back to slot 1.
		Press(KeyCode.Space);
		Player p = Assert.Single(PlayerManager.Instance.ConnectedPlayers);
		Assert.Equal(1, p._PlayerNumber);
		Assert.Equal("Player 2", p.Name);
	}

	[Fact]
	public void APadJoinsBesideAKeyboardAndDrivesAndASecondPadJoinsAndLeaves()
	{
		StandIn.JoystickNames = new[] { "Pad A", "Pad B" };
		try
		{
			Restart(0); // the pads are attached when the game starts
			ToLobby();
			Press(KeyCode.Slash);
			Press(KeyCode.Joystick1Button0);
			Assert.Equal(2, PlayerManager.Instance.ConnectedPlayers.Count);
			// Pad A's join logs its name, points and device in one block, as the second seat after
			// the keyboard.
			Assert.Contains("[Name] Player 2\n[Points] Points: 0\n[Device] Pad A", Log.ToString());
			Press(KeyCode.Joystick2Button0);
			Assert.Equal(3, PlayerManager.Instance.ConnectedPlayers.Count);
			// Button 0 on the same pad toggles: the first press seats pad B as Player 3 and the
			// second press unseats it.
			Press(KeyCode.Joystick2Button0);
			Assert.Equal(2, PlayerManager.Instance.ConnectedPlayers.Count);
			Assert.Contains("[Left] Left: Player 3", Log.ToString());

			// In a race pad 1's throttle and left (buttons 10 and 12) drive its car; the keyboard's stays.
			OpenTrackSelect(GameMode.Race, 2);
			Press(KeyCode.Return, 300);
			Car[] cars = PlayerCars;
			// Four rounds of pressing buttons 10 and 12 and stepping 5 frames give 20 frames of
			// input to cars[1], the pad's car.
			for (int i = 0; i < 4; i++) { StandIn.PressKey(KeyCode.Joystick1Button10); StandIn.PressKey(KeyCode.Joystick1Button12); StandIn.Step(5); }
			Assert.True(Vector3.Dot(cars[1].GetComponent<Rigidbody>().velocity, cars[1].transform.forward) > 3f);
			Assert.True(cars[1]._CarController.frontLeftWheel.GetComponent<WheelCollider>().steerAngle < 0);
			Assert.True(cars[0].GetComponent<Rigidbody>().velocity.magnitude < 0.1f);
		}
		finally { StandIn.JoystickNames = new string[0]; }
	}

	[Fact]
	public void PadsThatLeftGiveTheirSeatsToNewcomersAndWithEverySeatHeldAPadWaits()
	{
		StandIn.JoystickNames = new[] { "Pad A", "Pad B", "Pad C" };
		StandIn.DeviceModel = "Amazon AFTMM"; // four seats
		try
		{
			Restart(0);
			ToLobby();
			// Both keyboards join, then pads A and B each join and leave, so two players remain
			// and seats 2 and 3 are free.
			foreach (KeyCode key in new[] { KeyCode.Slash, KeyCode.Space, KeyCode.Joystick1Button0, KeyCode.Joystick2Button0, KeyCode.Joystick1Button0, KeyCode.Joystick2Button0 }) Press(key);
			Assert.Equal(2, PlayerManager.Instance.ConnectedPlayers.Count);

			// Pad C takes pad A's seat and pad A pad B's; pad B waits in the join list.
			foreach (KeyCode key in new[] { KeyCode.Joystick3Button0, KeyCode.Joystick1Button0, KeyCode.Joystick2Button0 }) Press(key);
			// Controller ids for pads are zero-based joystick indices, so pad C (Joystick3) shows
			// as "2" in seat 2 and pad A as "0" in seat 3.
			Assert.Equal(new[] { "Keyboard1", "Keyboard2", "2", "0" }, Enumerable.Range(0, 4).Select(i => PlayerManager.Instance.ConnectedPlayersDict[i]._Controller.Id));
			// Pad B, id "1", is the first unassigned controller, waiting because all four seats
			// are held.
			Assert.Equal("1", ControllerManager.Instance.GetUnassignedController(0).Id);
		}
		finally { StandIn.JoystickNames = new string[0]; StandIn.DeviceModel = "PC"; }
	}

	[Fact]
	public void LapsStopAt99()
	{
		EventConfig._NumberOfLaps = 99;
		NumberOfLapsEvent more = new GameObject("More").AddComponent<NumberOfLapsEvent>();
		more._Type = NumberOfLapsEvent.EventType.Up;
		// The Up event is triggered on a bare component with no boot; at 99 it leaves the count
		// unchanged.
		more.Trigger();
		Assert.Equal(99, EventConfig._NumberOfLaps);
	}
}
