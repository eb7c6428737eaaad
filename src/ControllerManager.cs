using UnityEngine;
using System.Collections.Generic;

using Rewired;

/// <summary>
/// Tracks controllers waiting to join and those bound to a player slot, and moves them between the
/// two.
/// </summary>
public class ControllerManager : SceneSingleton<ControllerManager>
{
	List<Controller> _unassignedControllers = new List<Controller>();
	
	List<Controller> _assignedControllers = new List<Controller>();
	
	/// <summary>
	/// Slot index to the Id of the controller that last held it; entries are not cleared on
	/// unassign, so a returning controller gets its old slot unless a newcomer found none free.
	/// </summary>
	Dictionary<int, string> _controllerSlots = new Dictionary<int, string>();
	
	Controller _dummyNetworkController;

	
	protected override void Awake()
	{
		base.Awake();
		
		for( int i = 0; i < QualityManager.Instance.MaxNumberOfPlayers; i++ )
		{
			// Null marks a free slot; AssignController searches for these.
			_controllerSlots[i] = null;
		}
		// Seats kept from the scene before keep their slots, so a phone that reconnects after a
		// track loads gets its own seat back whatever order the phones come back in.
		foreach( Player player in PlayerManager.Instance.ConnectedPlayers )
		{
			if( player._Controller != null ) _controllerSlots[player._PlayerNumber] = player._Controller.Id;
		}
		
		Rewired.ReInput.ControllerConnectedEvent += OnControllerConnected;
		Rewired.ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		Rewired.ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
		Rewired.ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;

		DefferredCallbackManager.EnsureInitialised();

		NetworkControllerServer.Instance.On_ConnectionsChanged += ControllerConnectionsChangedHandler;
		NetworkControllerServer.Instance.Initialize();

		// Placeholder returned when no visible unassigned controller exists for a slot.
		_dummyNetworkController = new NetworkController();

		string[] names = Input.GetJoystickNames();

		for( int i = 0; i < names.Length; i++ )
		{
			Debug.Log( "Unity joystick " + i + " " + names[i] );
		}

		foreach( Rewired.Joystick joystick in Rewired.ReInput.controllers.Joysticks )
		{
			// Joysticks already attached before this component woke never raise
			// ControllerConnectedEvent, so they are added here.
			AddUnassignedJoystick( joystick.id );
		}
		
		AddUnassignedKeyboard();
		
		// Controllers that held a seat in the scene before take it again, so a pad (which joining
		// moved to the system player) keeps driving after a track loads, and the lobby's first
		// JoinGame press after an event leaves.
		for( int i = _unassignedControllers.Count - 1; i >= 0; i-- )
		{
			if( _controllerSlots.ContainsValue( _unassignedControllers[i].Id ) ) AssignController( _unassignedControllers[i] );
		}
	}
	
	void AddUnassignedKeyboard()
	{
		AddUnassignedController( new KeyboardController( "Keyboard1" ) );
		AddUnassignedController( new KeyboardController( "Keyboard2" ) );
	}

	void AddUnassignedController( Controller controller )
	{
		_unassignedControllers.Add( controller );

		SortUnassignedList();
		
		// Refreshes player UI so the join list shows the new controller.
		PlayerManager.Instance.Update();
	}

	void SortUnassignedList()
	{
		_unassignedControllers.Sort(
									(Controller a, Controller b) => 
									{ 
										//both hidden or both not
										if(  a.Hidden && b.Hidden ||
										    !a.Hidden && !b.Hidden )
										{
											return a.Id.CompareTo( b.Id );	
										}

										//hidden ones appear on the end, rather than all the ones we know are not going to appear. (fake joysticks appear on some installs)
										if( a.Hidden ) return 1;
										// Hidden controllers sort after visible ones so slot
										// indexes reach visible ones first.
										return -1;
									} );
	}


	//
	//
	// public api
	public Controller GetContollerForPlayer( int playerId )
	{
		if( _controllerSlots.ContainsKey( playerId ) )
		{
			for( int i = 0; i < _assignedControllers.Count; i++ )
			{
				if( _assignedControllers[i].Id == _controllerSlots[ playerId ] )
				{
					return _assignedControllers[i];
				}
			}
		}

		return null;
	}

	public Controller GetUnassignedController( int slotIndex )
	{
		// Hidden can change as input arrives, so the order is refreshed before indexing.
		SortUnassignedList();

		// Out of range or hidden yields the placeholder, never null.
		if( slotIndex < _unassignedControllers.Count &&
		   !_unassignedControllers[ slotIndex ].Hidden )
		{
			return _unassignedControllers[ slotIndex ];
		}

		return _dummyNetworkController;
	}

	void AddUnassignedJoystick(int id)
	{
		AddUnassignedController( new JoystickController( id ) );
    }
    
    public bool HasWifiController
    {
    	get; private set;
    }
    
    void ControllerConnectionsChangedHandler( bool isConnect, string connectionIP,  ControllerServerConnection serverConnection )
	{
    	if( isConnect )
    	{
        	HasWifiController = true;
        
			AddUnassignedController( new NetworkController( connectionIP, serverConnection ) );    		
    	}else{
    		
    		Debug.Log( "Disconnecting: " + connectionIP );
    		
    		// Walks backwards because matching entries are removed during the loop.
    		for( int i = _assignedControllers.Count - 1; i >= 0; i-- )
    		{
    			NetworkController controller = _assignedControllers[i] as NetworkController ;
    			
    			if( controller != null &&
    			    connectionIP == controller.IPAddress )
    			{
    				controller.UnassignControllerFromPlayer();
    				_assignedControllers.Remove( controller );
    			}
    		}
    		
    		// A phone that leaves before it joins leaves the join list too.
    		_unassignedControllers.RemoveAll( c => c is NetworkController && ((NetworkController)c).IPAddress == connectionIP );

	    }
	}
    
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Rewired's events are static: the next scene's manager takes them over.
		Rewired.ReInput.ControllerConnectedEvent -= OnControllerConnected;
		Rewired.ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
		Rewired.ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
		Rewired.ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
	}
	
	private void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
	{	    
	    switch( args.controllerType )
	    {
	        case ControllerType.Joystick:
			{
			    AddUnassignedJoystick( args.controllerId );
			}
	        break;
	    }
	    
	    Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

	private void OnControllerDisconnected(Rewired.ControllerStatusChangedEventArgs args)
	{	    
	    Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);

        // A joystick is in at most one list, so finding it unassigned ends the handler.
        for( int i = _unassignedControllers.Count - 1; i >= 0; i-- )
        {
        	var joystick = _unassignedControllers[i] as JoystickController;
        	
			if( joystick != null && args.controllerId == joystick.JoystickId )
			{
				Debug.Log( "Removing from unassigned controllers" );
				_unassignedControllers.Remove( joystick );
				PlayerManager.Instance.Update();
				Debug.Log( "Here" );
				return;
			}
        }
        
        for( int i = _assignedControllers.Count - 1; i >= 0; i-- )
        {
        	var joystick = _assignedControllers[i] as JoystickController;
        	
			if( joystick != null && args.controllerId == joystick.JoystickId )
			{
				joystick.UnassignControllerFromPlayer();
				_assignedControllers.Remove( joystick );
				PlayerManager.Instance.Update();
			}
        }
	}

	private void OnControllerPreDisconnect(Rewired.ControllerStatusChangedEventArgs args)
	{
	    Debug.Log("A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}
	
	void Update()
	{
		// Backwards because AssignController removes from this list.
		for( int i = _unassignedControllers.Count - 1; i >= 0; i-- )
		{
			if( _unassignedControllers[i].JoinButtonPress )
			{		
				AssignController( _unassignedControllers[i] );
			}
		}
	}
	
	public void CheckForControllerRemoval()
	{
		for( int i = _assignedControllers.Count - 1; i >= 0 ; i-- )
		{
			if( _assignedControllers[i].RemoveButtonPress )
			{
				_assignedControllers[i].UnassignControllerFromPlayer();
				
				// Moved back to the join list so the device can join again.
				AddUnassignedController( _assignedControllers[i] );
				_assignedControllers.RemoveAt( i );
				
				PlayerManager.Instance.Update();
			}
		}
	}

	void OnInputSourceUpdate()
	{
		for( int i = 0; i < _unassignedControllers.Count; i++ )
		{
			_unassignedControllers[i].UpdateInput(); 
		}
		
		for( int i = 0; i < _assignedControllers.Count; i++ )
		{
			_assignedControllers[i].UpdateInput(); 
		}

	}
	
	void AssignController( Controller controller )
	{
		_unassignedControllers.Remove( controller );
		_assignedControllers.Add( controller );
		
		int slot = 0;
		
		// Reuses the slot this controller held before, if any.
		if( _controllerSlots.ContainsValue( controller.Id ) )
		{
			foreach( KeyValuePair<int, string> keyValuePair in _controllerSlots )
			{
				if( keyValuePair.Value == controller.Id )
				{
					slot = keyValuePair.Key;
					break;
				}
			}
		}else{
			// Otherwise takes the first free slot; if none is free, the first slot whose controller
			// has left, so a newcomer never shares a seat with a player who is still in.
			foreach( KeyValuePair<int, string> keyValuePair in _controllerSlots )
			{
				if( keyValuePair.Value == null )
				{
					slot = keyValuePair.Key;
					break;
				}
			}
			if( _controllerSlots[slot] != null )
			{
				slot = -1;
				foreach( KeyValuePair<int, string> keyValuePair in _controllerSlots )
				{
					if( GetContollerForPlayer( keyValuePair.Key ) == null )
					{
						slot = keyValuePair.Key;
						break;
					}
				}
				// Every seat is held: the controller waits in the join list for one to free.
				if( slot == -1 )
				{
					_assignedControllers.Remove( controller );
					_unassignedControllers.Add( controller );
					return;
				}
			}
		}

		_controllerSlots[slot] = controller.Id;
		
		controller.AssignedControllerToPlayer( slot );
		
		// A seat kept from the scene before takes the controller that came back for it, so
		// messages to the player (the finishing position) reach the new connection.
		if( PlayerManager.Instance.ConnectedPlayersDict.ContainsKey( slot ) )
		{
			PlayerManager.Instance.ConnectedPlayersDict[slot]._Controller = controller;
		}
		
		PlayerManager.Instance.Update();
	}
	
	void OnApplicationPause(bool paused)
	{
		// Joysticks can vanish while paused without a disconnect event, so both lists are checked
		// against the live Rewired list on resume.
		if (!paused)
		{
			Debug.Log("On Resume");
			
			for( int i = _unassignedControllers.Count - 1; i >= 0; i-- )
			{
				var joystickController = _unassignedControllers[i] as JoystickController;
				
				if( joystickController == null )
					continue;
				
				bool hasJoystick = false;
				
				foreach( Rewired.Joystick joystick in Rewired.ReInput.controllers.Joysticks )
				{
					if( joystick.id == joystickController.JoystickId )
					{
						hasJoystick = true;
						break;
					}
				}
				
				if( !hasJoystick )
				{
					Debug.Log( "Removing joystick on resume" );
					_unassignedControllers.RemoveAt( i );
				}
			}


			for( int i = _assignedControllers.Count - 1; i >= 0; i-- )
			{
				var joystickController = _assignedControllers[i] as JoystickController;
				
				if( joystickController == null )
					continue;
				
				bool hasJoystick = false;
				
				foreach( Rewired.Joystick joystick in Rewired.ReInput.controllers.Joysticks )
				{
					if( joystick.id == joystickController.JoystickId )
					{
						hasJoystick = true;
						break;
					}
				}

				if( !hasJoystick )
				{
					Debug.Log( "Removing joystick on resume" );
					_assignedControllers[i].UnassignControllerFromPlayer();
					_assignedControllers.RemoveAt( i );
				}
			}
		}
	}
}
