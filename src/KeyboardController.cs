/*
 * Lets two players share one physical keyboard, one per layout. Each layout is a Rewired keyboard
 * map loaded from the "Default" category. What moves between the system player and a seat's player
 * is the map, not the device, and presses are matched by map. Hidden is always true, so
 * GetUnassignedController never hands out a keyboard slot and keyboards sort last. A keyboard can
 * still join with its key. The name and icons are looked up in the asset by layout name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Rewired;

public class KeyboardController : Controller
{
	string _keyboardLayout;
	int _debounce;
	
	ControllerMap _controllerMap;
	
	public KeyboardController( string keyboardLayout )
	{
		_keyboardLayout = keyboardLayout;
		
		_id = _keyboardLayout;
		
		// Category "Default" with this layout; the asset needs an entry with the same layout name
		// for ControllerName and the icons to work.
		_controllerMap = ReInput.mapping.GetKeyboardMapInstance("Default", keyboardLayout );
		_controllerMap.enabled = true;
		
		SystemPlayer.controllers.maps.AddMap( ControllerType.Keyboard, 0 , _controllerMap);
	}
	
	public override bool RemoveButtonPress
	{
		get
		{
			if(Player.GetButtonDown("JoinGame"))
			{
				IList<InputActionSourceData> actions = Player.GetCurrentInputSources("JoinGame");
				
				foreach( InputActionSourceData data in actions )
				{
					// Both layouts are the same device, so only the map tells which half of the
					// keyboard pressed JoinGame.
					if( data.controllerType == ControllerType.Keyboard &&
					   data.controllerMap == _controllerMap &&
					   _debounce == 0 )
					{
						_debounce = 2;
						return true;
					}
				}
			}
			
			return false;
		}
	}

	public override void UnassignControllerFromPlayer ()
	{
		// Removed by map id before the base call nulls Player, then given back to the system
		// player so this layout can join again.
		Player.controllers.maps.RemoveMap( ControllerType.Keyboard, 0, _controllerMap.id );

		base.UnassignControllerFromPlayer ();
		
		SystemPlayer.controllers.maps.AddMap( ControllerType.Keyboard, 0,  _controllerMap);
	}
	
	public override bool JoinButtonPress
	{
		get
		{
			if(SystemPlayer.GetButtonDown("JoinGame"))
			{
				IList<InputActionSourceData> actions = SystemPlayer.GetCurrentInputSources("JoinGame");
				
				foreach( InputActionSourceData data in actions )
				{
					if( data.controllerType == ControllerType.Keyboard &&
					   data.controllerMap == _controllerMap &&
					   _debounce == 0 )
					{
						_debounce = 2;
						return true;
					}
				}
			}
			
			return false;
		}
	}
	
	override public void AssignedControllerToPlayer( int playerId )
	{
		base.AssignedControllerToPlayer( playerId );

		// Comes after the base call, which sets Player; moving the map keeps the join listener
		// from seeing this layout while it is seated.
		SystemPlayer.controllers.maps.RemoveMap( ControllerType.Keyboard, 0, _controllerMap.id);
		Player.controllers.maps.AddMap( ControllerType.Keyboard, 0, _controllerMap );
	}

	public override void UpdateInput ()
	{
		base.UpdateInput ();
		
		if( _debounce > 0 )
		{
			_debounce--;
		}
		
	}

	public override bool Hidden {
		get {
			return true;
		}
	}
 
	public override string ControllerName
	{
		get
		{
			return ControllerDisplayDataAsset.Instance.Lookup[ _keyboardLayout ]._Name;
		}
	}

	public override Texture2D JoinIcon
	{
		get
		{
			return ControllerDisplayDataAsset.Instance.Lookup[ _keyboardLayout ]._JoinButtonIcon;
		}
	}

	public override Texture2D DeviceIcon
	{
		get
		{
			return ControllerDisplayDataAsset.Instance.Lookup[ _keyboardLayout ]._DeviceIcon;
		}
	}
}
