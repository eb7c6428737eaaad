/*
 * Walks the front-end menus with the keys a user presses and checks UIScreenController's current
 * screen and breadcrumb trail, BackButton's stack, the event system's selected button and the log.
 * Setting the SeenHelp pref to 2 before Boot lets both tests find MainMenu straight after Boot
 * instead of the first-run help. The second test also checks that input is ignored while a screen
 * transition runs and that Back with an empty trail only logs an error.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	// MainMenu -> Lobby -> back -> ExitPrompt -> back -> ExitPrompt -> quit, with the keys a user presses.
	[Fact]
	public void KeysWalkTheMenusBackAndQuit()
	{
		PlayerPrefs.SetInt("SeenHelp", 2);
		Boot(60);
		UIScreenController screens = UIScreenController.Instance;
		Assert.Equal("MainMenu", screens.CurrentScreenKey);
		Press(KeyCode.Return);
		Assert.Equal("Lobby", screens.CurrentScreenKey);
		// Entering the lobby from MainMenu adds one entry to the breadcrumb trail and one to the
		// back stack.
		Assert.Equal(1, screens.NumberOfScreensInBreadcrumbTrail);
		Assert.Equal(1, BackButton.Instance.StackCount);
		Assert.Contains("[Title] LOBBY", Log.ToString());
		Press(KeyCode.Escape);
		Assert.Equal("MainMenu", screens.CurrentScreenKey);
		Assert.Contains("Screen playing Lobby(Clone) (UIScreen) TransitionOff", Log.ToString());
		Press(KeyCode.Escape);
		Assert.Equal("ExitPrompt", screens.CurrentScreenKey);
		// Escape on MainMenu opens ExitPrompt with No selected, so Return there goes back and
		// selects Play again.
		Assert.Equal("No", EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject.name);
		Press(KeyCode.Return);
		Assert.Equal("MainMenu", screens.CurrentScreenKey);
		Assert.Equal("Play", EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject.name);
		Press(KeyCode.Escape);
		Press(KeyCode.DownArrow);
		Assert.False(StandIn.QuitRequested);
		// Down then Return on the prompt is the only step that sets QuitRequested.
		Press(KeyCode.Return);
		Assert.True(StandIn.QuitRequested);
		Assert.DoesNotContain("Cannot go 'back'", Log.ToString());
	}

	// Keys do nothing while a transition runs; Back with an empty trail only logs; a Cancel other than
	// Escape on the main menu opens nothing.
	[Fact]
	public void TransitionsHoldInputAndEmptyBackOnlyLogs()
	{
		PlayerPrefs.SetInt("SeenHelp", 2);
		Boot(60);
		UIScreenController screens = UIScreenController.Instance;
		StandIn.PressKey(KeyCode.Return);
		StandIn.Step(3);
		// Three frames after Return the transition to Lobby is still running and the event system
		// is disabled, so the Escape pressed now has no effect and the screen still ends up on
		// Lobby.
		Assert.True(screens.AnyTransitionActive());
		Assert.False(EventSystemPrefab.Instance._EventSystem.enabled);
		Press(KeyCode.Escape);
		Assert.Equal("Lobby", screens.CurrentScreenKey);
		Press(KeyCode.Escape);
		Assert.Equal("MainMenu", screens.CurrentScreenKey);
		// Back is called directly on MainMenu, where the trail is empty, so it only logs the error
		// and starts no transition.
		screens.Back();
		StandIn.Step(30);
		Assert.Contains("Error: Cannot go 'back' in frontend screen because the current breadcrumb trail is empty!", Log.ToString());
		Assert.Equal("MainMenu", screens.CurrentScreenKey);
		Assert.False(screens.AnyTransitionActive());
		Press(KeyCode.Backspace);
		Assert.Equal("MainMenu", screens.CurrentScreenKey);
	}
}
