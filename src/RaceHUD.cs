/*
 * Keeps eight player panels and, each frame, binds panel i to the i-th current player in race
 * order. Panels beyond the player count are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceHUD : MonoBehaviour 
{
	public PlayerUIGroup _PlayerUITemplate;

	List<PlayerUIGroup> _playerHUDs = new List<PlayerUIGroup>();


	void Awake () 
	{
		PlayerUIGroup orig = _PlayerUITemplate;
		// The template itself serves as the first panel, so seven clones are made under the
		// template's parent.
		for(int loop = 0; loop < 8; ++loop)
		{
			GameObject instance = orig.gameObject;
			if(loop != 0)
			{
				instance = GameObjectUtils.InstantiateAndAttach(orig.gameObject, orig.transform.parent.gameObject, false);
			}

			_playerHUDs.Add(instance.GetComponent<PlayerUIGroup>());
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Track.Instance)
		{
			List<Player> players = RaceEventLogic.Instance.CurrentPlayers;
			for(int loop = 0; loop < _playerHUDs.Count; ++loop)
			{
				if(loop < players.Count)
				{
					_playerHUDs[loop].gameObject.SetActive(true);
					_playerHUDs[loop].Initialise(players[loop], null);
				}
				else
				{
					_playerHUDs[loop].gameObject.SetActive(false);
				}
			}
		}
	}
}
