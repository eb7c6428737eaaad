/*
 * Binds controllers to a fixed pool of Rewired players, one ControllerStatus slot each. Phones
 * reaching the network controller server take a slot keyed by their IP, and the local keyboard and
 * joysticks take one keyed "Local". Slots are handed out in order, then recycled from disconnected
 * entries. On each Rewired input update, every phone's buttons are written into its slot's wifi
 * custom controller. Update tries to add the local remote when no slot is connected, and drops it
 * when phones are present and the toggle asks for that.
 */
using Rewired;
using UnityEngine;
using System.Collections;
using EasyWiFi.Core;
using System.Collections.Generic;
using System;

public class WifiControllerManager : SceneSingleton<WifiControllerManager>
{
	/// <summary>
	/// One player slot: _Index, _Player and _Controller are fixed by Initialise, and _Connection is
	/// set only while a phone holds the slot.
	/// </summary>
	[Serializable]
	public class ControllerStatus
	{
		public int		  _Index;
		public bool		  _Connected;
		[Percentage(-100,100)]
		public float	  _Horizontal;
		[Percentage(-100, 100)]
		public float	  _Vertical;
		public bool		  _Respot;
		public Rewired.Player _Player;
		public CustomController _Controller;
		public ControllerServerConnection _Connection;
	}
	public ControllerStatus[]	_Controllers;
	public bool					_DumpPlayerControlers;
	/// <summary>
	/// Next never-used slot; Awake and Reset set it to 0.
	/// </summary>
	private int					_nextFreePlayerIndex = 1;
	/// <summary>
	/// Slot per connection IP, plus "Local" for the keyboard remote; a disconnected entry keeps its
	/// key, so a returning phone gets its old slot unless GetFreeController has recycled it.
	/// </summary>
	private Dictionary<string, ControllerStatus>	_controllerLookUps = new Dictionary<string,ControllerStatus>();

	protected override void Awake()
	{
		ReInput.ControllerConnectedEvent += OnControllerConnected;
		ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
		_nextFreePlayerIndex = 0;
		// Initialise must run before DumpPlayerControls and AddRemote, which read each slot's
		// _Player.
		Initialise();
		DumpPlayerControls();
		AddRemote();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Rewired's events are static, so a destroyed manager would keep setting the players.
		ReInput.ControllerConnectedEvent -= OnControllerConnected;
		ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
		ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
		ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
	}

	void OnControllerConnected(ControllerStatusChangedEventArgs args)
	{
		// New joysticks follow the local remote while it holds a connected slot, otherwise they go
		// to Rewired's system player.
		if(_controllerLookUps.ContainsKey("Local") && _controllerLookUps["Local"]._Connected)
		{
			AssignAllJoysticksToPlayer(_controllerLookUps["Local"]._Player);
		}
		else
		{
			AssignAllJoysticksToPlayer(ReInput.players.GetSystemPlayer());
		}
		Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

	void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
	{
		Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

	void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
	{
		Debug.Log("A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

	public void Reset()
	{
		// Slot 0 keeps its connected flag, and with the index at 0 the next GetFreeController
		// starts from slot 0 again.
		_nextFreePlayerIndex = 0;
		for (int i = 1;i < _Controllers.Length;i++)
		{
			_Controllers[i]._Connected = false;
		}
		_controllerLookUps.Clear();
	}

	public void ToggleRemote()
	{
		if(RemoteToggle.ReplaceRemote)
		{
			RemoveRemote();
		}
		else
		{
			AddRemote();
		}
	}
	
	void RemoveRemote()
	{
		// Nothing to remove when the local slot is already disconnected; without a "Local" entry
		// the search still runs.
		if(_controllerLookUps.ContainsKey("Local") && (!_controllerLookUps["Local"]._Connected))
		{
			return;
		}
		for(int i = 0;i < _Controllers.Length;i++)
		{
			Rewired.Player player = _Controllers[i]._Player;
			// Only the first playing slot with the keyboard map that AddKeyboardToPlayer loads is
			// released.
			if(player.isPlaying && player.controllers.maps.GetMap(ControllerType.Keyboard,0,0,1) != null)
			{
				RemoveKeyboardFromPlayer(player);
				player.isPlaying = false;
				_Controllers[i]._Connected = false;
				break;
			}
		}
		// The system player takes back joysticks and keyboard, while "Local" stays mapped so
		// AddRemote can reuse that slot.
		AssignAllJoysticksToPlayer(ReInput.players.GetSystemPlayer());
		AddKeyboardToPlayer(ReInput.players.GetSystemPlayer());
	}

	void AddRemote()
	{
		Debug.Log("Add Remote");
		ControllerStatus controller = null;
		// A known local slot is reused even when disconnected, so the remote never takes a second
		// slot.
		if (_controllerLookUps.ContainsKey("Local"))
		{
			controller = _controllerLookUps["Local"];
		}
		else
		{
			controller = GetFreeController();
			// Every slot is held by a connected phone, so there is none for the local player.
			if(controller == null)
			{
				return;
			}
		}
		_controllerLookUps["Local"] = controller;
		controller._Connected = true;
		Rewired.Player player = controller._Player;
		player.isPlaying = true;
		// The keyboard map moves from the system player to this slot's player, and every joystick
		// goes with it.
		RemoveKeyboardFromPlayer(ReInput.players.GetSystemPlayer());
		AddKeyboardToPlayer(player);
		AssignAllJoysticksToPlayer(player);
	}

	void AddKeyboardToPlayer(Rewired.Player player)
	{
		player.controllers.maps.LoadMap(ControllerType.Keyboard, 0, 0, 1);
		player.controllers.maps.GetMap(ControllerType.Keyboard, 0, 0, 1).enabled = true;
	}

	void RemoveKeyboardFromPlayer(Rewired.Player player)
	{
		player.controllers.maps.RemoveMap(ControllerType.Keyboard, 0, 0, 1);
	}
	
	public void DumpPlayerControls()
	{
		for (int i = 0; i < _Controllers.Length;i++ )
		{
			Debug.Log("Player:" + i);
			Rewired.Player player = _Controllers[i]._Player;
			foreach(Rewired.Joystick joy in player.controllers.Joysticks)
			{
				Debug.Log(joy.id + " " + joy.name + " " + joy.hardwareName + " " + joy.hardwareIdentifier);
			}
			foreach(Rewired.ControllerMap map in player.controllers.maps.GetAllMaps())
			{
				Debug.Log(map.id + " " + map.controllerId + " " + map.controllerType + " " + map.layoutId);
			}
		}
		Debug.Log("System Player");
		Rewired.Player sysPlayer = ReInput.players.GetSystemPlayer();
		foreach(Rewired.Joystick joy in sysPlayer.controllers.Joysticks)
		{
			Debug.Log(joy.id + " " + joy.name + " " + joy.hardwareName + " " + joy.hardwareIdentifier);
		}
		foreach(Rewired.ControllerMap map in sysPlayer.controllers.maps.GetAllMaps())
		{
			Debug.Log(map.id + " " + map.controllerId + " " + map.controllerType + " " + map.layoutId);
		}
	}

	/// <summary>
	/// Marks the first numberPlayers slots connected without a phone; numberPlayers must not exceed
	/// the slot count.
	/// </summary>
	public void DebugAddPlayers(int numberPlayers)
	{
		for (int i = 0; i < numberPlayers; i++)
		{
			_Controllers[i]._Connected = true;
		}
	}

	void Initialise()
	{
		// Slot i is bound to Rewired player i and that player's custom controller tagged "wifi".
		DefferredCallbackManager.EnsureInitialised();
		NetworkControllerServer.Instance.On_ConnectionsChanged += ControllerConnectionsChangedHandler;
		NetworkControllerServer.Instance.Initialize();
		ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;
		for (int i = 0; i < _Controllers.Length;i++)
		{
			_Controllers[i]._Index = i;
			_Controllers[i]._Player = ReInput.players.GetPlayer(i);
			_Controllers[i]._Controller = _Controllers[i]._Player.controllers.GetControllerWithTag<CustomController>("wifi");
			_Controllers[i]._Connected = false;
		}
	}

	void ControllerConnectionsChangedHandler(bool isConnect, string connectionIP, ControllerServerConnection serverConnection)
	{
		// A known IP updates its slot in place; an unknown IP takes a free slot only on connect,
		// and its disconnect changes nothing.
		if(_controllerLookUps.ContainsKey(connectionIP))
		{
			if(!isConnect)
			{
				_controllerLookUps[connectionIP]._Connection = null;
			}
			else
			{
				_controllerLookUps[connectionIP]._Connection = serverConnection;
			}
			_controllerLookUps[connectionIP]._Connected = isConnect;
		}
		else
		{
			if(isConnect)
			{
				ControllerStatus status = GetFreeController();

				if(status != null)
				{
					status._Connected = true;
					status._Connection = serverConnection;
					_controllerLookUps[connectionIP] = status;
				}
				else
				{
					// No slot left, so the phone is ignored and is sent no colour or state.
					return;
				}
			}
		}
		if(isConnect)
		{
			// Each phone gets the UI colour at its slot index, so _UIColours needs an entry per
			// slot.
			_controllerLookUps[connectionIP]._Connection.SendColour(Cars.Instance._UIColours[_controllerLookUps[connectionIP]._Index]);
			// A phone joining mid-race is told the game is pre-event.
			if(EventConfig._GameState == GameState.InEvent && EventConfig._GameMode == GameMode.Race)
			{
				_controllerLookUps[connectionIP]._Connection.SendGameState(GameState.PreEvent,-1);
			}
			else
			{
				_controllerLookUps[connectionIP]._Connection.SendGameState(EventConfig._GameState,-1);
			}
		}
	}

	/// <summary>
	/// Hands out slots 0 to 7 in order, so _Controllers needs at least eight entries. After that it
	/// returns the first disconnected lookup and removes its key so the caller can file it under a
	/// new one; with every entry connected it returns null.
	/// </summary>
	ControllerStatus GetFreeController()
	{
		ControllerStatus status = null;
		if(_nextFreePlayerIndex < 8)
		{
			status = _Controllers[_nextFreePlayerIndex];
			_nextFreePlayerIndex ++;
		}
		else
		{
			string key = String.Empty;
			foreach(KeyValuePair<string, ControllerStatus> entry in _controllerLookUps)
			{
				if(!entry.Value._Connected)
				{
					key = entry.Key;
					status = entry.Value;
					break;
				}
			}
			if(status != null)
			{
				_controllerLookUps.Remove(key);
			}
		}
		return status;
	}

	void AssignAllJoysticksToPlayer(Rewired.Player player)
	{
		// The true argument takes each joystick away from any other player, so all joysticks end
		// on this one.
		foreach(Joystick joy in ReInput.controllers.Joysticks as IList<Joystick>)
		{
			Debug.Log("ID: " + joy.id);
			Debug.Log("HW ID: " + joy.hardwareIdentifier);
			Debug.Log("HW ID GUID: " + joy.hardwareTypeGuid);
			Debug.Log("System ID: " + joy.systemId);
			Debug.Log("Unity ID: " + joy.unityId);
			Debug.Log(joy.name);
			player.controllers.AddController(ControllerType.Joystick, joy.id, true);
		}
	}

	void Update()
	{
		if(!ReInput.isReady)
		{
			return;
		}
		if(NumberOfControllers == 0)
		{
			AddRemote();
		}
		else if(NumberOfAppControllers > 0 && RemoteToggle.ReplaceRemote)
		{
			RemoveRemote();
		}
		if (_DumpPlayerControlers)
		{
			_DumpPlayerControlers = false;
			DumpPlayerControls();
		}
	}

	/// <summary>
	/// Counts slots held by a phone connection; AddRemote never sets one.
	/// </summary>
	public int NumberOfAppControllers
	{
		get
		{
			int count = 0;
			for(int i = 0; i < _Controllers.Length;i++)
			{
				if(_Controllers[i]._Connection != null)
				{	
					count++;
				}
			}
			return count;
		}
	}

	int NumberOfControllers
	{
		get
		{
			int count = 0;
			for(int i = 0; i < _Controllers.Length;i++)
			{
				if(_Controllers[i]._Connected)
				{	
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Runs on each Rewired input update: a slot's player plays only while connected, and each
	/// phone slot passes its name to the matching connected player.
	/// </summary>
	void OnInputSourceUpdate()
	{
		for (int i = 0; i < _Controllers.Length; i++)
		{
			ControllerStatus controllerRef = _Controllers[i];
			controllerRef._Player.isPlaying = controllerRef._Connected;
			if(controllerRef._Connection == null)
				continue;
			if(PlayerManager.Instance.ConnectedPlayersDict.ContainsKey(i))
			{
				PlayerManager.Instance.ConnectedPlayersDict[i]._Name = controllerRef._Connection.Name;
			}
			controllerRef._Horizontal = 0f;
			// Left wins over Right when both are held, as Accel does over Brake, so each axis ends
			// at -1, 0 or 1.
			if (controllerRef._Connection.GetControl(ControlActions.Left))
			{
				controllerRef._Horizontal = -1;
			}
			else if (controllerRef._Connection.GetControl(ControlActions.Right))
			{
				controllerRef._Horizontal = 1;
			}
			controllerRef._Vertical = 0f;
			if (controllerRef._Connection.GetControl(ControlActions.Accel))
			{
				controllerRef._Vertical = 1f;
			}
			else if (controllerRef._Connection.GetControl(ControlActions.Brake))
			{
				controllerRef._Vertical = -1f;
			}
			controllerRef._Respot = controllerRef._Connection.GetControl(ControlActions.Respot);
			controllerRef._Controller.SetAxisValue(0, controllerRef._Horizontal);
			controllerRef._Controller.SetAxisValue(1, controllerRef._Vertical);
			controllerRef._Controller.SetButtonValue(0, controllerRef._Respot);	
		}
	}

	/// <summary>
	/// Null unless a phone holds that slot.
	/// </summary>
	public ControllerServerConnection GetPlayerConnection(int playerIndex)
	{
		return _Controllers[playerIndex]._Connection;
	}
}
