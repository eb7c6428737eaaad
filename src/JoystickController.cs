/*
 * Wraps one Rewired joystick as a Controller. While unassigned, the pad sits on the system player,
 * and JoinButtonPress watches "JoinGame" there. Once assigned, it moves to its seat's player,
 * where RemoveButtonPress watches the same action. A press sets _debounce to 2, and UpdateInput
 * counts it down on each input update, so for the next two updates this pad can neither join nor
 * leave again. Its name and icons come from ControllerDisplayDataAsset, keyed by the hardware type
 * GUID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Rewired;

public class JoystickController : Controller
{
	private int _joystickId;
	private Joystick _joystick;
	
	private int _debounce;
	
	bool _hadInput;
	
	public JoystickController( int id )
	{
		_joystickId = id;
		
		_id = id.ToString();
		
		_joystick = ReInput.controllers.GetJoystick(id);
		
		Debug.Log( "New joystick found: " + _joystick.hardwareName + " : " + _joystick.name + " time: " + ReInput.time.unscaledTime );

		// Starts on the system player, which is where JoinButtonPress listens.
		SystemPlayer.controllers.AddController(_joystick, true);
	}
	
	public int JoystickId
	{
		get { return _joystickId; }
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
					Debug.Log( Time.frameCount + " JoinGame: " + data.controller.id + " " + _joystickId + " " + _debounce );

					// Every unassigned pad shares the system player, so the input source has to be
					// matched to this joystick to tell which pad pressed.
					if( data.controllerType == ControllerType.Joystick &&
					   (data.controller as Joystick) == _joystick &&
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
		// Must run before the base call, which nulls Player; the pad then goes back to the system
		// player so it can join again.
		Player.controllers.RemoveController(_joystick);
		base.UnassignControllerFromPlayer ();
		SystemPlayer.controllers.AddController(_joystick, true);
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
					Debug.Log( Time.frameCount + " JoinGame: " + data.controller.id + " " + _joystickId + " " + _debounce );
					
					if( data.controllerType == ControllerType.Joystick &&
					   (data.controller as Joystick) == _joystick &&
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

	public override void AssignedControllerToPlayer (int playerId)
	{
		base.AssignedControllerToPlayer (playerId);
		Debug.Log( "Assign To Player " + playerId );
		// Comes after the base call, because the base call is what sets Player for this seat.
		Player.controllers.AddController(_joystick, true);
	}

	public override void UpdateInput ()
	{
		base.UpdateInput ();

		if( _debounce > 0 )
		{
			_debounce--;
		}
		
	}

	public override string ControllerName
	{
		get
		{
			if( ControllerDisplayDataAsset.Instance.Lookup.ContainsKey( _joystick.hardwareTypeGuid.ToString() ) )
			{
				string name = ControllerDisplayDataAsset.Instance.Lookup[ _joystick.hardwareTypeGuid.ToString() ]._Name;
				
				if( !string.IsNullOrEmpty( name ) )
				{
					return name;  
				}
			}
			
			return _joystick.name;
		}
	}
	
	public override Texture2D JoinIcon
	{
		get
		{
			if( ControllerDisplayDataAsset.Instance.Lookup.ContainsKey( _joystick.hardwareTypeGuid.ToString() ) )
			{
				Texture2D icon = ControllerDisplayDataAsset.Instance.Lookup[ _joystick.hardwareTypeGuid.ToString() ]._JoinButtonIcon;
					
				if( icon != null )
				{
					return icon;  
				}
			}

			// The asset must hold a "Default" entry, or this indexer throws.
			return ControllerDisplayDataAsset.Instance.Lookup[ "Default" ]._JoinButtonIcon;
		}
	}

	public override Texture2D DeviceIcon
	{
		get
		{
			if( ControllerDisplayDataAsset.Instance.Lookup.ContainsKey( _joystick.hardwareTypeGuid.ToString() ) )
			{
				Texture2D icon = ControllerDisplayDataAsset.Instance.Lookup[ _joystick.hardwareTypeGuid.ToString() ]._DeviceIcon;
				
				if( icon != null )
				{
					return icon;  
				}
			}

			return ControllerDisplayDataAsset.Instance.Lookup[ "Default" ]._DeviceIcon;
		}
	}

	public override bool Hidden {
		get {

			// Such a receiver is listed as a joystick even when no pad is talking to it. It stays
			// hidden until any button other than 6, or any of the first 8 axes, reads non-zero.
			// _hadInput then latches true, so it stays visible from then on.
			if( _joystick.hardwareName == "Xbox 360 Wireless Receiver" )
			{
				for( int i = 0; i < 16; i++ )
				{
					if( _joystick.GetButton( i ) && i != 6 )
					{
						_hadInput = true;
					}
				}

				for( int i = 0; i < 8; i++ )
				{
					if( _joystick.GetAxisRaw(i) != 0 )
					{
						_hadInput = true;
					}
				}

				if( !_hadInput )
				{
					return true;
				}
			}

			return false;
		}
	}

}
