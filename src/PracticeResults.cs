/*
 * Runs the "PracticeResults" screen. Awake snapshots the connected players sorted by best lap time
 * and builds one slot per possible player. While the screen is current, Update fills the slots
 * each frame in three tiers: the snapshot in lap order, then players connected after the snapshot,
 * then unassigned controllers.
 */
using UnityEngine;
using System.Collections.Generic;

[PrefabSingletonAttribute("UIScreens/PracticeResults")]
public class PracticeResults : PrefabSingleton<PracticeResults>
{
	private List<Player> _results = new List<Player>();	
	private List<PlayerUIGroup> _resultsUIItems = new List<PlayerUIGroup>();	

	private List<Player> _playersInPractice;

	public PlayerUIGroup _PlayerUITemplate;

	private void Awake()
	{
		UIScreenController.Instance.RegisterScreen(GetComponent<UIScreen>(), "PracticeResults");

		_playersInPractice = new List<Player>(PlayerManager.Instance.ConnectedPlayers);
		// Ascending comparison, so the fastest best lap comes first. Lap times of 62.1, 58.4 and
		// 60.0 give the order 58.4, 60.0, 62.1.
		_playersInPractice.Sort((a, b) => a._Car._LapLogic.bestLapTime.CompareTo(b._Car._LapLogic.bestLapTime));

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
	}

	private void Update()
	{
		if (UIScreenController.Instance.CurrentScreenKey != "PracticeResults")
		{
			return;
		}
		// Update uses a fresh copy each frame, so removing snapshot players here leaves only those
		// who joined later.
		List<Player> connectedPlayers = new List<Player>(PlayerManager.Instance.ConnectedPlayers);

		int connectedCounter = 0;
		int controllersUsed = 0;

		for (int i = 0; i < _resultsUIItems.Count; i++)
		{
			if (i < _playersInPractice.Count)
			{
				_resultsUIItems[i].Initialise(_playersInPractice[i], _playersInPractice[i]._Controller);
				connectedPlayers.Remove(_playersInPractice[i]);
			}
			else if (connectedCounter < connectedPlayers.Count)
			{
				_resultsUIItems[i].Initialise(connectedPlayers[connectedCounter], connectedPlayers[connectedCounter]._Controller);
				connectedCounter++;
			}
			else
			{
				_resultsUIItems[i].Initialise(null, ControllerManager.Instance.GetUnassignedController(controllersUsed));
				controllersUsed++;
			}
		}
	}
}
