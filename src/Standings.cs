/*
 * Runs the "Standings" screen. Awake registers it and builds one slot per possible player. While
 * the screen is current, each frame it sorts a copy of the connected players by points, highest
 * first. It writes each player's zero-based _Standing and fills the remaining slots with
 * unassigned controllers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Standings : PrefabSingleton<Standings>
{
	private List<Player> _results = new List<Player>();	
	private List<PlayerUIGroup> _resultsUIItems = new List<PlayerUIGroup>();	

	public PlayerUIGroup _PlayerUITemplate;

	private void Awake()
	{
		UIScreenController.Instance.RegisterScreen(GetComponent<UIScreen>(), "Standings");

		PlayerUIGroup uiGroup = _PlayerUITemplate;
		for (int i = 0; i < QualityManager.Instance.MaxNumberOfPlayers; i++)
		{
			GameObject newUI = uiGroup.gameObject;
			if (i != 0)
			{
				newUI = GameObjectUtils.InstantiateAndAttach(uiGroup.gameObject, uiGroup.transform.parent.gameObject, false);
			}

			_resultsUIItems.Add(newUI.GetComponent<PlayerUIGroup>());
		}

		Refresh();
	}

	private void Update()
	{
		if (UIScreenController.Instance.CurrentScreenKey != "Standings")
		{
			return;
		}
		Refresh();
	}

	public void Refresh()
	{
		// A copy is sorted, so PlayerManager's connected list keeps its order.
		List<Player> connectedPlayers = new List<Player>(PlayerManager.Instance.ConnectedPlayers);

		int controllersUsed = 0;

		// Sort be total points
		connectedPlayers.Sort((a, b) => b._Points.CompareTo(a._Points));

		for (int i = 0; i < _resultsUIItems.Count; i++)
		{
			if (i < connectedPlayers.Count)
			{
				// List.Sort is unstable, so players tied on points may swap standings between
				// frames.
				connectedPlayers[i]._Standing = i;
				_resultsUIItems[i].Initialise(connectedPlayers[i], null);
			}
			else
			{
				_resultsUIItems[i].Initialise(null, ControllerManager.Instance.GetUnassignedController(controllersUsed));
				controllersUsed++;
			}
		}
	}
}
