/*
 * Pauses and resumes gameplay. Update polls every Rewired player's Pause button while the Event
 * screen shows and no screen transition is registered, and the application being paused also
 * pauses the game. Pausing stops time, pauses sound through Fabric, shows the Pause screen and
 * pushes Resume onto the back button. Resume undoes this and returns to Event, while EndEvent
 * unpauses, finishes the active mode's event and shows its results screen.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class PauseScreenController : SceneSingleton<PauseScreenController>
{
	private bool _paused;

	private bool _allowPausing;

	private int[] playerIds;

	protected override void Awake()
	{
		base.Awake();
		IList<Rewired.Player> allPlayers = ReInput.players.AllPlayers;
		// Player ids are captured once in Awake; only these players are polled.
		playerIds = new int[allPlayers.Count];
		for (int i = 0; i < allPlayers.Count; i++)
		{
			playerIds[i] = allPlayers[i].id;
		}
	}

	public void Pause()
	{
		Debug.Log("Pause");
		_paused = true;
		Time.timeScale = 0f;
		Fabric.EventManager.Instance.PostEvent("Logic/Pause", Fabric.EventAction.PauseSound);
		UIScreenController.Instance.DoTransition("Pause");
		BackButton.Instance.PushAction(Resume);
	}

	public void Resume()
	{
		Debug.Log("Resume");
		BackButton.Instance.ClearActionStack();
		UnPause();
		UIScreenController.Instance.DoTransition("Event");
	}

	public void UnPause()
	{
		_paused = false;
		Time.timeScale = 1f;
		Fabric.EventManager.Instance.PostEvent("Logic/Pause", Fabric.EventAction.UnpauseSound);
	}

	private void Update()
	{
		if (_paused)
		{
			return;
		}
		// _allowPausing also gates OnApplicationPause, so it carries the value from the last
		// unpaused frame.
		_allowPausing = true;
		if (UIScreenController.Instance.CurrentScreenKey != "Event" || UIScreenController.Instance.AnyTransitionActive())
		{
			_allowPausing = false;
		}
		if (!_allowPausing)
		{
			return;
		}
		for (int i = 0; i < playerIds.Length; i++)
		{
			Rewired.Player player = ReInput.players.GetPlayer(playerIds[i]);
			if (player == null)
			{
				continue;
			}
			if (player.GetButtonDown("Pause"))
			{
				Pause();
				break;
			}
		}
	}

	private void OnApplicationPause(bool paused)
	{
		if (!_paused && paused && _allowPausing)
		{
			Pause();
		}
	}

	public void EndEvent()
	{
		PauseScreenController.Instance.UnPause();
		switch (EventConfig._ActiveGameMode)
		{
		case GameMode.Practice:
			PracticeEventLogic.Instance.FinishEvent();
			UIScreenController.Instance.DoTransition("PracticeResults");
			break;
		case GameMode.Race:
			RaceEventLogic.Instance.FinishEvent();
			UIScreenController.Instance.DoTransition("Standings");
			break;
		}
		// Clears the breadcrumb trail and the back-button stack, which includes the Resume action
		// that Pause pushed.
		UIScreenController.Instance.StopGoingBack();
	}
}
