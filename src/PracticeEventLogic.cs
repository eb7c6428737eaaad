/*
 * Runs a practice session with open-ended laps. Awake registers the event screen, starts the
 * countdown timeline and loads the track's stored best lap. Each Update creates cars for newly
 * connected players, keeps them frozen until StartEvent is called, ranks players by best lap and
 * stores any new track record. FinishEvent stops that loop, returns the game to the pre-event
 * state and shuts every car down.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PracticeEventLogic : PrefabSingleton<PracticeEventLogic> 
{
	enum State
	{
		NotStarted,
		Started
	}

	private List<Player>					_players;
	[EnumArray(typeof(EventTimelines))]
	public Timeline[]						_Timelines;
	private State							_state;
	public ScreenSafeZone					_HUDSafeZone;
	private float							_bestLap;
	/// <summary>
	/// Maps player number to grid slot; Awake starts it as the identity for eight slots.
	/// </summary>
	private List<int> 						_gridLookup;
	private bool							_eventActive = true;

	void Awake()
	{
		UIScreenController.Instance.RegisterScreen(GetComponent<UIScreen>(),"Event");
		UIScreenController.Instance.SetStartScreen("Event");
		_eventActive = true;
		Track.Instance.GameCamera._HUDSafeZone.CopyFrom(_HUDSafeZone);
		PlayEventTimeline(EventTimelines.Countdown);
		if(EventConfig._Track)
		{
			_bestLap = LeaderboardController.Instance.GetBestLap(EventConfig._Track.AssetName);
		}

		if (_gridLookup == null)
		{
			_gridLookup = new List<int>();
			for (int i = 0; i < 8; i++)
			{
				_gridLookup.Add(i);
			}
		}
		GameStats.Instance._NumberOfPractices++;
		GameStats.Instance.Save();
	}

	/// <summary>
	/// Swaps slot 0 with startIndex, e.g. from the identity lookup startIndex 3 puts player 0 on
	/// slot 3 and player 3 on slot 0.
	/// </summary>
	public void SetPlayerStartPosition(int startIndex)
	{
		_gridLookup[0] = startIndex;
		_gridLookup[startIndex] = 0;
	}

	public float	BestLap
	{
		get
		{
			return _bestLap;
		}
	}

	/// <summary>
	/// Each improvement over the session record is also written to the leaderboard under the
	/// track's asset name.
	/// </summary>
	void UpdateBestLap()
	{
		for(int i = 0;i < _players.Count;i++)
		{
			if(_players[i]._Car._LapLogic.bestLapTime < _bestLap)
			{
				_bestLap = _players[i]._Car._LapLogic.bestLapTime;
				LeaderboardController.Instance.SetBestLap(EventConfig._Track.AssetName,_bestLap);
			}
		}
	}

	public void StartEvent()
	{
		_state = State.Started;
	}

	void Update()
	{
		if(!_eventActive)return;
		// Rebuilt every frame, so CurrentPlayers and CarPosition reflect only players connected
		// this frame.
		_players = new List<Player>();
		if(Track.Instance)
		{
			foreach(Player player in PlayerManager.Instance.ConnectedPlayers)
			{
					if(!player.HasCar)
					{
						Car newCar = player.CreateCar();
						newCar._RespotLogic.PermanentlyDisableCollision = true;
						Track.Instance.SetGridSlotTransform(newCar.transform,_gridLookup[player._PlayerNumber]);
						TrackSceneHelper.Instance.CarCreated(newCar,_gridLookup[player._PlayerNumber]);
						// Practice cars get -1 as the lap count and the forward track direction.
						newCar.InitTrack(Track.Instance.ActiveTrackSpline,-1,false);
						newCar.StartRace();
					}
					_players.Add(player);
			}
		}

		for(int i = 0; i < _players.Count;i++)
		{
			_players[i]._Car.FreezeCarPosition(_state == State.NotStarted);
		}
		// Ascending sort, so the fastest best lap comes first and gets CarPosition 1.
		_players.Sort((Player a, Player b) => a._Car._LapLogic.bestLapTime.CompareTo(b._Car._LapLogic.bestLapTime));
		UpdateBestLap();
	}

	public int CarPosition(Player player)
	{
		// IndexOf returns -1 for a player not in this frame's list, which makes the result 0.
		return _players.IndexOf(player) + 1;
	}

	public List<Player>	CurrentPlayers
	{
		get
		{
			return _players;
		}
	}

	public void FinishEvent()
	{
		GameStats.Instance.Save();
	    _eventActive = false;
		Debug.Log("Finish Event");
		EventConfig._GameState = GameState.PreEvent;
		NetworkControllerServer.Instance.UpdateGameState();
		foreach(Player player in PlayerManager.Instance.ConnectedPlayers)
		{
			if(player.HasCar)
			{
				Debug.Log("Car: " + player._PlayerNumber);
				player._Car.FreezeCarPosition(true);
				player._Car.DisableInputs();
				player._Car._CarController.EngineOff = true;
				player._Car._LapLogic.FinishEvent();
			}
		}
	}
	void PlayEventTimeline(EventTimelines eventTimeline)
	{
		// Each event timeline is optional; the track's own timeline at the same index also plays
		// when present.
		if(_Timelines[(int)eventTimeline])
		{
			_Timelines[(int)eventTimeline].Play();
		}
		if(Track.Instance.Timelines != null && Track.Instance.Timelines.Length > 0 && Track.Instance.Timelines[(int)eventTimeline])
		{
			Track.Instance.Timelines[(int)eventTimeline].Play();
		}
	}
}
