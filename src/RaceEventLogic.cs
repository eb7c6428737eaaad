/*
 * Runs one race event as a scene singleton. During the countdown, arriving cars are placed on grid
 * slots and frozen until `StartRace` releases them. Every frame it rebuilds and re-sorts the
 * player list, removes players without cars, fires the last-lap and first-finisher timelines, and
 * records finishers. After the first finish, `RaceFinished` scores everyone once all cars are
 * finished or the timeout runs out. `FinishEvent` abandons the race and stops all per-frame work.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceEventLogic : PrefabSingleton<RaceEventLogic>
{
	public enum RaceState
	{
		CountDown,
		Racing,
		OnePlayerFinished,
		AllPlayersFinished,
		RaceAbandoned
	};

	public float _RaceTimeout = 15.0f;

	[EnumArray(typeof(EventTimelines))]
	public Timeline[] _Timelines;

	public ScreenSafeZone _HUDSafeZone;

	/// <summary>
	/// Slot indices are passed straight to `Track.SetGridSlotTransform`, so they index the active
	/// direction's sorted grid slots.
	/// </summary>
	private Player[] _gridSlots = new Player[8];

	RaceState	_state;
	float		_raceTimeoutTimer;

	bool		_triggedLastLap;

	// Use this for initialization
	void Awake () 
	{
		UIScreenController.Instance.RegisterScreen(GetComponent<UIScreen>(), "Event");
		UIScreenController.Instance.SetStartScreen("Event");

		Track.Instance.GameCamera._HUDSafeZone.CopyFrom(_HUDSafeZone);
	}

	/// <summary>
	/// Returns the lowest empty slot. When all eight are taken it returns 0.
	/// </summary>
	int GetFreeGridSlot()
	{
		for(int loop = 0; loop < _gridSlots.Length; ++loop)
		{
			if(_gridSlots[loop] == null)
			{
				return loop;
			}
		}
		return 0;
	}

	void AssignGridSlot(int slot, Player player)
	{
		_gridSlots[slot] = player;
	}

	/// <summary>
	/// Clears every slot that holds this player.
	/// </summary>
	void ClearGridSlot(Player player)
	{
		for(int loop = 0; loop < _gridSlots.Length; ++loop)
		{
			if(_gridSlots[loop] == player)
			{
				_gridSlots[loop] = null;
			}
		}
	}


	// Use this for initialization
	void Start () 
	{
		PlayEventTimeline(EventTimelines.Countdown);
		CheckForCarsJoining();

	}

	/// <summary>
	/// Has an effect only during the countdown; it starts every car that was frozen on the grid and
	/// switches to racing.
	/// </summary>
	public void StartRace()
	{
		if(_state != RaceState.CountDown) return;

		for(int loop = 0; loop < _players.Count; ++loop)
		{
			_players[loop]._Car.StartRace();
		}
		_state = RaceState.Racing;
	}

	List<Player>	_players = new List<Player>();
	List<Player>	_finishedPlayers = new List<Player>();
	Dictionary<CarController2D, Player>	_carPlayerLookup = new Dictionary<CarController2D, Player>();


	public List<Player> CurrentPlayers
	{
		get{return _players;}
	}

	/// <summary>
	/// Called every frame. `latecomer` is the last entry of the previous frame's sorted list, the
	/// car furthest back, or null when there were no players. The list is then refilled in grid
	/// order and re-sorted in `Update`.
	/// </summary>
	void CheckForCarsJoining()
	{
		if(_state == RaceState.RaceAbandoned || _state == RaceState.AllPlayersFinished)
			return;

		Player latecomer = null;

		if(_players != null && _players.Count > 0)
		{
			latecomer = _players[_players.Count-1];

		}

		_players.Clear();

		if(Track.Instance)
		{


			foreach(Player player in PlayerManager.Instance.GridSortedPlayers)
			{
				if(player.HasCar == false)
				{							
					Car car = player.CreateCar();

					// move near track node
					car.InitTrack(Track.Instance.ActiveTrackSpline, EventConfig._NumberOfLaps, false);

					// During the countdown, a new car takes a grid slot and stays frozen until
					// `StartRace`.
					if(_state == RaceState.CountDown)
					{
						int gridSlot = GetFreeGridSlot();
						AssignGridSlot(gridSlot, player);
						Track.Instance.SetGridSlotTransform(car.transform, gridSlot);

						player._Car.FreezeCarPosition(true);

					}
					else if(latecomer == null)
					{
						int gridSlot = GetFreeGridSlot();
						AssignGridSlot(gridSlot, player);
						Track.Instance.SetGridSlotTransform(car.transform, gridSlot);

						player._Car.StartRace();
					}
					else
					{
						// Mid-race joiners copy the last-placed car's position and lap progress,
						// so they enter at the back, and are then respotted to a usable point.
						player._Car.transform.position = latecomer._Car.transform.position;
						player._Car.StartRace();
						player._Car._LapLogic.currentLapTimeIndex = latecomer._Car._LapLogic.currentLapTimeIndex;
						player._Car._LapLogic.lapNumber = latecomer._Car._LapLogic.lapNumber;
						player._Car._LapLogic.currentSegmentIndex = latecomer._Car._LapLogic.currentSegmentIndex;
						player._Car._LapLogic.raceTime = latecomer._Car._LapLogic.raceTime;
						player._Car._LapLogic.currentTotalDistance = latecomer._Car._LapLogic.currentTotalDistance;

						player._Car._RespotLogic.RespotCar();
					}

					player._Finished = false;
					player._FinishingPosition = 0;
					player._GainedPoints = 0;

					// This lookup is read by `DistanceFromLeader`.
					_carPlayerLookup[player._Car._CarController] = player;

				}

				_players.Add (player);
			}
		}
	}


	// Update is called once per frame
	void Update () 
	{
		if(_state == RaceState.RaceAbandoned)
			return;
		
		CheckForCarsJoining();

		// Iterates backwards so that `RemoveAt` does not skip the next entry.
		for(int loop = _players.Count - 1; loop >= 0; --loop)
		{
			if(_players[loop].HasCar == false)
			{
				ClearGridSlot(_players[loop]);
				_players.RemoveAt(loop);
				
			}
		}
		
		// Finished players sort first by finishing position, then unfinished players by total race
		// distance, largest first. For example, a finished `a` against an unfinished `b` returns
		// -1, so `a` ranks ahead.
		_players.Sort(delegate(Player a, Player b) {
			
			if(b._Finished && a._Finished)
			{
				return a._FinishingPosition.CompareTo(b._FinishingPosition);
			}
			else if(!b._Finished && !a._Finished)
			{
				return b._Car.TotalRaceDistance.CompareTo(a._Car.TotalRaceDistance);
			}
			else
			{
				if(a._Finished && !b._Finished)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
			
		}
		);
		
		for(int loop = 0; loop < _players.Count; ++loop)
		{			
			// With 5 laps this fires when a car's `LapIndex` reaches 4, once per race.
			if(_players[loop]._Car._LapLogic.LapIndex == EventConfig._NumberOfLaps-1 && _triggedLastLap == false)
			{
				_triggedLastLap = true;
				PlayEventTimeline(EventTimelines.LastLap);
			}
			
			if(_players[loop]._Car._LapLogic.RaceFinished)
			{
				// The first finisher moves the state from Racing to OnePlayerFinished and starts
				// the `_RaceTimeout` countdown, which is 15 seconds by default.
				if(_state == RaceState.Racing)
				{
					_state = RaceState.OnePlayerFinished;
					
					_raceTimeoutTimer = _RaceTimeout;
					
					PlayEventTimeline(EventTimelines.FirstAcrossFinishLine);
				}
				if(_finishedPlayers.Contains(_players[loop]) == false)
				{
					_players[loop]._Car.DisableInputs();
					_players[loop]._Finished = true;
					// This is the zero-based sorted index in the frame the finish is seen. Earlier
					// finishers already sort ahead, so they take the lower indices.
					_players[loop]._FinishingPosition = loop;	

					RaceResults.Instance.PlayerFinished(_players[loop]);

					_finishedPlayers.Add(_players[loop]);
				}
			}
		}
		
		if(_state == RaceState.OnePlayerFinished)
		{
			bool allFinished = true;
			for(int loop = 0; loop < _players.Count; ++loop)
			{			
				if(_players[loop]._Car._LapLogic.RaceFinished == false)		 
				{
					allFinished = false;
				}
			}
			_raceTimeoutTimer -= Time.deltaTime;
			// After the timeout, the race ends even if some cars are still running.
			if(_raceTimeoutTimer <= 0.0f)
			{			
				allFinished = true;
			}
			
			
			if(allFinished)
			{
				RaceFinished();
			}
		}

		
	}


	public RaceState State { get{return _state;}}



	/// <summary>
	/// Players who have not finished are appended after the finishers in their current race order.
	/// Each entry's index in `_finishedPlayers` then sets its position and its points from
	/// `_PlacePoints`, which therefore needs at least one entry per player. `PlayerFinished` is
	/// reported again for everyone.
	/// </summary>
	public void RaceFinished()
	{
		GameStats.Instance._NumberOfRaces++;
		GameStats.Instance.Save();

		for(int loop = 0; loop < _players.Count; ++loop)
		{			
			if(!_finishedPlayers.Contains(_players[loop]))
			{
				_players[loop]._Car.DisableInputs();
				_players[loop]._Car._CarController.EngineOff = true;
				_finishedPlayers.Add(_players[loop]);
			}
		}


		for(int loop = 0; loop < _finishedPlayers.Count; ++loop)
		{
			_finishedPlayers[loop]._Finished = true;
			_finishedPlayers[loop]._FinishingPosition = loop;	
			_finishedPlayers[loop]._GainedPoints = GlobalGameSettings.Instance._PlacePoints[loop];

			_finishedPlayers[loop]._Points += GlobalGameSettings.Instance._PlacePoints[loop];

			RaceResults.Instance.PlayerFinished(_finishedPlayers[loop]);

		}

		_state = RaceState.AllPlayersFinished;
		PlayEventTimeline(EventTimelines.FinishedEvent);
	}

	/// <summary>
	/// Returns how far the car trails the first player in the sorted list, positive when behind, or
	/// 0 for a car with no known player.
	/// </summary>
	public float DistanceFromLeader(CarController2D car)
	{
		if(_carPlayerLookup.ContainsKey(car))
		{
			Player carPlayer = _carPlayerLookup[car];

			float leaderDist = _players[0]._Car._LapLogic.GetRaceDistance();
			
			return leaderDist - carPlayer._Car._LapLogic.GetRaceDistance();
		}
		return 0;
	}

	/// <summary>
	/// Returns a 1-based position, or 0 for a player not in the list because `IndexOf` gives -1.
	/// </summary>
	public int CarRacePosition(Player player)
	{
		return _players.IndexOf(player) + 1;
	}

	/// <summary>
	/// Jumps the countdown timeline to its end if it is playing, sets RaceAbandoned so `Update`
	/// returns early from then on, and freezes and shuts off every connected car.
	/// </summary>
	public void FinishEvent()
	{
		// Save game stats
		GameStats.Instance.Save();
		if(_Timelines[(int)EventTimelines.Countdown] && _Timelines[(int)EventTimelines.Countdown].isPlaying)
		{
			_Timelines[(int)EventTimelines.Countdown].GoToEnd();
			_Timelines[(int)EventTimelines.Countdown].Stop();
		}

		_state = RaceState.RaceAbandoned;

		EventConfig._GameState = GameState.PreEvent;

		NetworkControllerServer.Instance.UpdateGameState();

		// Stop all cars
		foreach(Player p in PlayerManager.Instance.ConnectedPlayers)
		{
			if(p.HasCar)
			{
				p._Car.FreezeCarPosition(true);
				p._Car.DisableInputs();
				p._Car._LapLogic.FinishEvent();
				p._Car._CarController.EngineOff = true;
			}
		}
	}

	public int LeadLap 
	{
		get
		{
			if(_players.Count > 0 )
			{
				// Example with 3 laps: a leader at `LapIndex` 3 gives min(4, 3) = 3, so the
				// display never exceeds the lap count.
				return Mathf.Min(_players[0]._Car.LapIndex+1, EventConfig._NumberOfLaps);
			}
			return 0;
		}
	}

	/// <summary>
	/// Plays the event's own timeline and the matching timeline of the active track direction, each
	/// only if it is assigned.
	/// </summary>
	void PlayEventTimeline(EventTimelines eventTimeline)
	{
		if(_Timelines[(int)eventTimeline])
		{
			_Timelines[(int)eventTimeline].Play();
		}
		if(Track.Instance.Timelines != null && Track.Instance.Timelines.Length > 0
		   && Track.Instance.Timelines[(int)eventTimeline])
		{
			Track.Instance.Timelines[(int)eventTimeline].Play();
		}
	}
}
