/*
 * Stands for one phone connected through the controller server. The Id is the phone's IP address.
 * The phone counts as pressing join once it reports a non-empty name. On assignment it picks up
 * the seat player's custom controller tagged "wifi", then sends the phone its seat colour and the
 * current game state. From then on, UpdateInput copies the phone's digital controls into that
 * custom controller. The parameterless constructor leaves the connection unset.
 */
using UnityEngine;
using Rewired;

public class NetworkController : Controller
{
	string _ipAddress;
	ControllerServerConnection _connection;
	string _name;
	
	Rewired.CustomController _customController;
	
	public NetworkController()
		: base()
	{

	}
	
	public NetworkController( string ipAddress, ControllerServerConnection connection )
		: base()
	{
		_connection = connection;
		_ipAddress = ipAddress;
		
		_id = ipAddress;
		
		Debug.Log( "New network controller created for: " + ipAddress );
	}
	
	public string IPAddress
	{
		get
		{
			return _ipAddress;
		}
	}

	public override bool JoinButtonPress
	{
		get
		{
			return !string.IsNullOrEmpty( PlayerName );
		}
	}
	
	public override string PlayerName
	{
		get
		{
			// Caches the name as it reads it; JoinButtonPress depends on this value.
			return _name = _connection.Name;
		}
	}
	
	public override void AssignedControllerToPlayer (int playerId)
	{
		Debug.Log ("Assigning NetworkController " + _ipAddress + " to player " + playerId);
		
		base.AssignedControllerToPlayer (playerId);

		_customController = Player.controllers.GetControllerWithTag<CustomController>( "wifi" );

		_connection.SendColour( (Color32)Cars.Instance._UIColours[_playerId] );

		SendGameState( EventConfig._GameState );
	}
	
	public void SendGameState( GameState gameState, int position = -1 )
	{
		_connection.SendGameState( gameState, position );
	}
	
	public override void UpdateInput()
	{
		// _customController is null before assignment, so unseated phones feed no input.
		if( _customController != null )
		{
			_name = _connection.Name;

			float steer = 0;
			
			// If both directions are held, left wins and steer is -1.
			if( _connection.GetControl( ControlActions.Left ) )
			{
				steer = -1.0f;
			}else if( _connection.GetControl( ControlActions.Right ) )
			{
				steer = 1.0f;
			}

			float throttle = 0;

			// If both are held, accelerate wins and throttle is 1.
			if( _connection.GetControl( ControlActions.Accel ) )
			{
				throttle = 1.0f;
			}else if( _connection.GetControl( ControlActions.Brake ) )
			{
				throttle = -1.0f;
			}


			bool respot = _connection.GetControl( ControlActions.Respot );


			// Axis 0 is steering, axis 1 is throttle and button 0 is respot on the custom
			// controller.
			_customController.SetAxisValue( 0, steer );
			
			_customController.SetAxisValue( 1, throttle );
			
			_customController.SetButtonValue( 0, respot );
		}
	}
	
	
	public override string ControllerName
	{
		get
		{
			return ControllerDisplayDataAsset.Instance.Lookup[ "App" ]._Name;
		}
	}
	
	public override UnityEngine.Texture2D JoinIcon
	{
		get
		{
			return ControllerDisplayDataAsset.Instance.Lookup[ "App" ]._JoinButtonIcon;
		}
	}
	
	public override UnityEngine.Texture2D DeviceIcon
	{
		get
		{
			return ControllerDisplayDataAsset.Instance.Lookup[ "App" ]._DeviceIcon;
		}
	}
}
