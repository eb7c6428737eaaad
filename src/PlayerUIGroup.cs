/*
 * Refreshes every player and controller display item beneath this object. It then switches the
 * state timeline to a label that shows whether there is a player and whether that player has a
 * car.
 */
using UnityEngine;


public class PlayerUIGroup : MonoBehaviour
{
	public Timeline _StateTimeline;
	public Timeline _ShowTimeline;
	private PlayerDisplayItem[] _playerDisplayItems;
	private ControllerDisplayItem[] _controllerDisplayItems;
	private PlayerDisplayItem[] PlayerDisplayItems
	{
		get
		{
			if(_playerDisplayItems == null)
			{
				// Found once, including inactive children, and cached; items added later are not
				// picked up.
				_playerDisplayItems = GetComponentsInChildren<PlayerDisplayItem>(true);
			}

			return _playerDisplayItems;
		}
	}
	
	private ControllerDisplayItem[] ControllerDisplayItems
	{
		get
		{
			if(_controllerDisplayItems == null)
			{
				_controllerDisplayItems = GetComponentsInChildren<ControllerDisplayItem>(true);
			}
			
			return _controllerDisplayItems;
		}
	}
	
	public void Initialise(Player player, Controller controller = null)
	{
		if(controller != null)
		{
			for(int i = 0; i < ControllerDisplayItems.Length; i++)
			{
				ControllerDisplayItems[i].Initialise(controller);
			}
		}

		if(player != null)
		{
			for(int i = 0; i < PlayerDisplayItems.Length; i++)
			{
				PlayerDisplayItems[i].Initialise(player);
			}

			if(_StateTimeline != null)
			{
				// NewPlayer is optional: groups without that label, or players who already have a
				// car, use Player.
				if(_StateTimeline.HasLabel("NewPlayer") && !player.HasCar)
				{
					_StateTimeline.GotoLabel("NewPlayer");
				}
				else
				{
					_StateTimeline.GotoLabel("Player");
				}
			}
		}
		else if(_StateTimeline != null)
		{
			_StateTimeline.GotoLabel("NoPlayer");
		}
	}
}
