/*
 * Handles back/cancel for UI screens with a stack of callbacks pushed through PushAction. Update
 * polls every Rewired player for "Cancel". A press pops and runs the latest action and posts the
 * Fabric audio event. If the stack is empty, it opens "ExitPrompt" instead, but only on "MainMenu"
 * and only if Escape went down that frame. Screen transitions, Disable and screens marked
 * _DisallowBackButton block handling and clear Input.backButtonLeavesApp.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fabric;
using Rewired;

public class BackButton : SceneSingleton<BackButton>
{
	[FabricEvent]
	public string		_AudioEventString;
	public int			_StackCount;

	class ButtonActionData
	{
		public Action	_Action;
	
		public ButtonActionData(Action action)
		{
			_Action	= action;
		}
	}

	private Stack<ButtonActionData>		_buttonActionStack		= new Stack<ButtonActionData>();
	private bool _absoluteDPadValues = true;
	int[] playerIds;

	public bool Disable
	{
		get;
		set;
	}

	public int StackCount
	{
		get
		{
			return _buttonActionStack.Count;
		}
	}

	protected override void Awake ()
	{
		var p = ReInput.players.AllPlayers;
		playerIds = new int[p.Count];
		for (int i = 0; i < p.Count; i++)
		{
			playerIds[i] = p[i].id;
		}
		base.Awake();

		IgnoreNextBackPressed			= false;
	}
		
	private void BackButtonPressed()
	{
		// These checks repeat the ones in Update so that calls through Back() are also ignored
		// during transitions or while Disable is set.
		if (UIScreenController.Instance.AnyTransitionActive() || Disable)
			return;
		
		if (_buttonActionStack.Count > 0)
		{
			// The action is popped before it is invoked, so an action that pushes a new one leaves
			// that new one on top.
			ButtonActionData act = _buttonActionStack.Pop();
			act._Action();

			PlayBackAudio();
		}
		else
		{
			// When Back() is called from other code, the prompt opens only if Escape also went
			// down in this frame.
			if (UIScreenController.Instance.CurrentScreenKey == "MainMenu" && Input.GetKeyDown(KeyCode.Escape))
			{
				SetSelectedUI._PreviousSelected = EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject;
				UIScreenController.Instance.DoTransition("ExitPrompt", null);
			}
		}
	}

	public void Back()
	{
		BackButtonPressed();
	}

	public void ClearActionStack()
	{
		_buttonActionStack.Clear();
	}

	public void PushAction(Action action)
	{
		_buttonActionStack.Push(new ButtonActionData(action));
	}

	/// <summary>
	/// Stops once the stack is empty; a count of zero or less removes nothing.
	/// </summary>
	public void RemoveLastAction(int numberOfActions = 1)
	{
		for (int i = 0; i < numberOfActions; i++)
		{
			if (_buttonActionStack.Count > 0)
			{
				_buttonActionStack.Pop();
			}
		}
	}

	public bool IgnoreNextBackPressed
	{
		get;
		set;
	}

	void Update()
	{
		_StackCount = _buttonActionStack.Count;

		// Disable back button depending on what screen is the current screen
		if (UIScreenController.Instance.AnyTransitionActive() || Disable)
		{
			SetAllowExitToHome(false);
			return;
		}

		if (UIScreenController.Instance.CurrentScreen && UIScreenController.Instance.CurrentScreen._DisallowBackButton)
		{
			SetAllowExitToHome(false);
			return;
		}

		// Breaks after the first player who pressed Cancel, so each frame handles at most one back
		// press.
		for (int i = 0; i < playerIds.Length; i++)
		{
			var player = ReInput.players.GetPlayer(playerIds[i]);
			if (player == null) continue;
			if (player.GetButtonDown("Cancel"))
			{
				BackButtonPressed ();
				break;
			}
		}

		//in the main menu we can go to the home screen
		if (UIScreenController.Instance.CurrentScreenKey == "MainMenu")
		{
			// Only the main menu lets the platform back button leave the app.
			SetAllowExitToHome(true);
			return;
		}
	}

	private void PlayBackAudio()
	{
		EventManager.Instance.PostEvent(_AudioEventString);
	}

	private void SetAllowExitToHome(bool value)
	{
		Input.backButtonLeavesApp = value;
	}

}
