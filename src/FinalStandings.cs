/*
 * Runs the "FinalStandings" screen. Awake registers the screen and builds one PlayerUIGroup slot
 * per possible player. While that screen is current, Update refills every slot each frame, highest
 * points first. Slots left over after the players show unassigned controllers. ResetPoints zeroes
 * the points of every player in PlayersFromAllTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class FinalStandings : PrefabSingleton<FinalStandings>
{
	private List<Player> _results = new List<Player>();	
	private List<PlayerUIGroup> _resultsUIItems = new List<PlayerUIGroup>();	

	public PlayerUIGroup _PlayerUITemplate;

	private void Awake()
	{
		UIScreenController.Instance.RegisterScreen(GetComponent<UIScreen>(), "FinalStandings");

		// The template itself is slot 0, and the other slots are clones attached under its parent.
		// With MaxNumberOfPlayers 4 that gives the template plus three copies.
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
		if (UIScreenController.Instance.CurrentScreenKey != "FinalStandings")
		{
			return;
		}
		Refresh();
	}

	public void Refresh()
	{
		List<Player> connectedPlayers = PlayerManager.Instance.PointsSortedPlayers;

		// Sort be total points
		connectedPlayers.Sort((a, b) => b._Points.CompareTo(a._Points));

		int controllersUsed = 0;

		for (int i = 0; i < _resultsUIItems.Count; i++)
		{
			if (i < connectedPlayers.Count)
			{
				// _Standing is zero-based: points 25, 10 and 5 give standings 0, 1 and 2.
				connectedPlayers[i]._Standing = i;
				_resultsUIItems[i].Initialise(connectedPlayers[i], null);
			}
			else
			{
				// Empty slots take unassigned controllers by a running count, so the first empty
				// slot gets index 0, the next 1.
				_resultsUIItems[i].Initialise(null, ControllerManager.Instance.GetUnassignedController(controllersUsed));
				controllersUsed++;
			}
		}
	}

	public void ResetPoints()
	{
		List<Player> allPlayers = PlayerManager.Instance.PlayersFromAllTime;
		for (int i = 0; i < allPlayers.Count; i++)
		{
			allPlayers[i]._Points = 0;
		}
	}
}
