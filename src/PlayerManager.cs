/*
 * Tracks which Rewired players are playing and keeps a Player record for each. Update polls every
 * Rewired player each frame. A player who starts playing gets their old record back from the
 * historical set, or a new one, and is linked to their controller and announced. One who stops
 * playing loses an unfinished car, is announced, and moves to the historical set so their points
 * survive a rejoin. The sorted views and the king test read the connected list.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;


public class Player
{
	public int _PlayerNumber;
	public Controller _Controller;

	public string _Name;
	public bool  _Finished;
	public int _FinishingPosition;
	public int _Standing;
	public int _Points;
	public int _GainedPoints;
	public Car _Car;


	public string Name
	{
		get
		{
			// The name is taken from the controller the first time it is read while empty, then
			// cached; Disconnected clears it, so a reconnect reads it again.
			if(_Controller != null && string.IsNullOrEmpty(_Name))
			{
				_Name = _Controller.PlayerName;
			}
			return _Name;
		}
	}

	public void Disconnected()
	{
		// A car is destroyed only while its race is unfinished; a car whose race has finished is
		// kept.
		if(_Car && !_Car._LapLogic.RaceFinished)
		{
			GameObject.Destroy(_Car.gameObject);
			_Car = null;
		}

		_Name = string.Empty;
		_Controller = null;
	}

	/// <summary>
	/// Clears per-race results but keeps _Points, so accumulated points carry over a reconnect.
	/// </summary>
	public void Connected()
	{
		_Finished = false;
		_FinishingPosition = 0;
		_GainedPoints = 0;
	}

	public bool HasCar
	{
		get {return _Car != null;}
	}

	public Car CreateCar()
	{
		GameObject carObject = GameObjectUtils.Instantiate(Cars.Instance._Cars[0]);
		_Car = carObject.GetComponent<Car>();
		_Car._CarController.PlayerNum = _PlayerNumber;
		
		foreach(Renderer r in _Car._CarController._CarRenderers)
		{
			// The modulo wraps the colour table; e.g. with 4 colours, player 5 gets colour 1.
			r.material.color = Cars.Instance._Colours[_PlayerNumber % Cars.Instance._Colours.Length];
		}
		
		Track.Instance.SetGridSlotTransform(carObject.transform, _PlayerNumber);

		EasyWiFi.ServerControls.CustomButtonServerController[] comps = carObject.GetComponents<EasyWiFi.ServerControls.CustomButtonServerController>();
		for(int i = 0; i < comps.Length; i++)
		{
			// Each EasyWiFi button component is bound to this player's number by casting it to the
			// library's player enum, then refreshed.
			comps[i].player = (EasyWiFi.Core.EasyWiFiConstants.PLAYER_NUMBER)_PlayerNumber;
			comps[i].Refresh();
		}

		return _Car;
	}
}

public class PlayerManager : PrefabSingleton<PlayerManager>
{
	[ReadOnly]
	public int _ConnectedPlayers;



	private Dictionary<int,Player> _connectedPlayers = new Dictionary<int,Player>();
	private Dictionary<int,Player> _historicalPlayers = new Dictionary<int,Player>();
	private List<Player> _connectedPlayersList = new List<Player>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public List<Player> PlayersFromAllTime
	{
		get 
		{
			List<Player> allPlayers = new List<Player>(_connectedPlayers.Values);
			allPlayers.AddRange(_historicalPlayers.Values);
			return allPlayers;
		}
	}

	public void DebugAddPlayers(int numberOfPlayers)
	{
		for(int i = 0; i < numberOfPlayers; i++)
		{
			ReInput.players.GetPlayer(i).isPlaying = true;
		}
	}

	public bool IsKing(Player player)
	{
		// A player with no points is never king, even when everyone has zero.
		if(player._Points == 0)
		{
			return false;
		}
		
		if(EventConfig._GameMode == GameMode.Race)
		{
			if(_connectedPlayersList.Count == 0)
			{
				return false;
			}

			if(PointsSortedPlayers[0] == player)
			{
				return true;
			}

			//Check for ties
			int index = PointsSortedPlayers.IndexOf(player);
			if(PointsSortedPlayers[index]._Points == PointsSortedPlayers[0]._Points)
			{
				return true;
			}
			
			return false;
		}
		else
		{
			return false;
		}
	}

	private List<Player> _pointsSortedPlayers = new List<Player>();
	public List<Player> PointsSortedPlayers
	{
		get
		{
			// Rebuilds a shared list on each read, highest points first; callers get the same list
			// instance, which the next read overwrites.
			_pointsSortedPlayers.Clear();
			_pointsSortedPlayers.AddRange(_connectedPlayersList);
			_pointsSortedPlayers.Sort( (a,b)=>{return b._Points.CompareTo(a._Points);} );
			return _pointsSortedPlayers;
		}
	}

	private List<Player> _gridSortedPlayers = new List<Player>();
	public List<Player> GridSortedPlayers
	{
		get
		{
			_gridSortedPlayers.Clear();
			_gridSortedPlayers.AddRange(_connectedPlayersList);
			// Ascending by points gained, so the player who gained the fewest comes first.
			_gridSortedPlayers.Sort( (a,b)=>{return a._GainedPoints.CompareTo(b._GainedPoints);} );
			return _gridSortedPlayers;
		}
	}


	public void Update()
	{
		for(int i = 0; i < ReInput.players.Players.Count; i++)
		{
			Rewired.Player rewiredPlayer = ReInput.players.Players[i];
			
			if(_connectedPlayers.ContainsKey(rewiredPlayer.id))
			{
				if(!rewiredPlayer.isPlaying)
				{
					Notifications.Instance.ShowNotification(_connectedPlayers[rewiredPlayer.id],Notifications.Type.Disconnect);
					_connectedPlayers[rewiredPlayer.id].Disconnected();
					_connectedPlayersList.Remove(_connectedPlayers[rewiredPlayer.id]);
					// The record is kept under its Rewired id, so a later reconnect with that id
					// resumes it.
					_historicalPlayers[rewiredPlayer.id] = _connectedPlayers[rewiredPlayer.id];
					_connectedPlayers.Remove(rewiredPlayer.id);
				}
			}
			else
			{
				if(rewiredPlayer.isPlaying)
				{
					Player player = null;

					if(_historicalPlayers.ContainsKey(rewiredPlayer.id))
					{
						player = _historicalPlayers[rewiredPlayer.id];
						_historicalPlayers.Remove(rewiredPlayer.id);
					}

					if(player == null)
					{
						player = new Player();
						player._PlayerNumber = rewiredPlayer.id;
					}

					player._Controller = ControllerManager.Instance.GetContollerForPlayer(rewiredPlayer.id);
					player.Connected();

					Debug.Log("Player Connected:" + player._PlayerNumber);
					_connectedPlayers[rewiredPlayer.id] = player;
					_connectedPlayersList.Add(player);
					Notifications.Instance.ShowNotification(player,Notifications.Type.Join);

				}
			}
		}
	}

	public Dictionary<int,Player> ConnectedPlayersDict
	{
		get { return _connectedPlayers; }
	}

	public List<Player> ConnectedPlayers
	{
		get { return _connectedPlayersList; }
	}

}
