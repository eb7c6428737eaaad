/*
 * Keeps one HUD group per practice player. Awake uses the template as the first of eight groups
 * and clones seven siblings under its parent. Update shows the groups in the event's lap-time
 * order and hides any beyond the player count.
 */
using UnityEngine;
using System.Collections.Generic;

public class PracticeHUD : MonoBehaviour 
{
	public PlayerUIGroup		_PlayerUITemplate;
	private List<PlayerUIGroup>	_playerHUDs = new List<PlayerUIGroup>();

	void Awake()
	{
		PlayerUIGroup template = _PlayerUITemplate;
		for(int i = 0;i < 8;i++)
		{
			GameObject item = template.gameObject;
			if(i != 0)
			{
				item = GameObjectUtils.InstantiateAndAttach(template.gameObject,template.transform.parent.gameObject,false);
			}
			_playerHUDs.Add(item.GetComponent<PlayerUIGroup>());
		}
	}

	void Update()
	{
		if(Track.Instance)
		{
			List<Player> currentPlayers = PracticeEventLogic.Instance.CurrentPlayers;
			if(currentPlayers != null)
			{
				for(int i = 0;i < _playerHUDs.Count;i++)
				{
					if(i < currentPlayers.Count)
					{
						if(!_playerHUDs[i].gameObject.activeSelf)
						{
							_playerHUDs[i].gameObject.SetActive(true);
						}
						// Re-initialised every frame so each group follows whichever player
						// currently holds that rank.
						_playerHUDs[i].Initialise(currentPlayers[i],null);
					}
					else
					{
						if(_playerHUDs[i].gameObject.activeSelf)
						{
							_playerHUDs[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
}
