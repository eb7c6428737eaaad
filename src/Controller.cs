/*
 * Base class for one input device that can take a player seat. It starts out tied to Rewired's
 * system player. AssignedControllerToPlayer binds it to the numbered Rewired player for a seat and
 * sets isPlaying. UnassignControllerFromPlayer clears isPlaying and drops that binding. Subclasses
 * override the join and remove presses, the names, the icons and Hidden; the defaults report no
 * press, no name and no icon.
 */
using UnityEngine;

using Rewired;

public abstract class Controller
{
	protected string _id;
	protected int _playerId;
	
	public Controller()
	{
		SystemPlayer = ReInput.players.GetSystemPlayer();
	}
	
	protected Rewired.Player SystemPlayer
	{
		get; private set;
	}
	
	public string Id
	{
		get
		{
			return _id;
		}
	}
	
	public virtual bool JoinButtonPress
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool RemoveButtonPress
	{
		get
		{
			return false;	
		}
	}
	
	public virtual string PlayerName
	{
		get
		{
			// _playerId is zero-based, so seat 0 shows as "Player 1".
			return "Player " + (_playerId + 1);
		}
		
	}
	
	public virtual string ControllerName
	{
		get
		{
			return string.Empty;
		}
	}
	
	public virtual UnityEngine.Texture2D JoinIcon
	{
		get
		{
			return null;
		}
	}
	
	public virtual UnityEngine.Texture2D DeviceIcon
	{
		get
		{
			return null;
		}
	}
	
	public Color Colour
	{
		get
		{	
			// Only meaningful while assigned, because unassigning sets _playerId to -1.
			return Cars.Instance._Colours[_playerId];
		}
	}

	protected Rewired.Player Player
	{
		get; private set;
	}
	
	public virtual void AssignedControllerToPlayer( int playerId )
	{
		_playerId = playerId;
		
		this.Player = ReInput.players.GetPlayer( playerId );
		this.Player.isPlaying = true;
	}
	
	public virtual void UnassignControllerFromPlayer()
	{
		Debug.Log( "Unassigning Controller Id: " + Id+ " from player " + _playerId  );
		
		this.Player.isPlaying = false;
		// Player is null from here until the next assignment, so subclasses must use it before
		// calling this base method.
		this.Player = null;
		
		_playerId = -1;
	}
	
	public virtual void UpdateInput()
	{
		
	}
	public virtual bool Hidden
	{
		get
		{
			return false;
		}
	}
}
