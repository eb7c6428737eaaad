/*
 * Collects players in the order they finish a race and shows them on the "RaceResults" screen.
 * PlayerFinished records each finisher once and tells a networked controller its finishing
 * position. Show fills the slots without controllers and switches to the screen. From then on,
 * Update refills the slots each frame: finishers first, then other connected players, then
 * unassigned controllers.
 */
using UnityEngine;
using System.Collections.Generic;

[PrefabSingletonAttribute("UIScreens/RaceResults")]
public class RaceResults : PrefabSingleton<RaceResults>
{
	private List<Player> _results = new List<Player>();	
	private List<PlayerUIGroup> _resultsUIItems = new List<PlayerUIGroup>();	

	public PlayerUIGroup _PlayerUITemplate;

	/// <summary>
	/// Finishers in arrival order: index 0 is the first player passed to PlayerFinished.
	/// </summary>
	public List<Player> Results
	{
		get
		{
			return _results;
		}
	}

	private void Awake()
	{
		UIScreenController.Instance.RegisterScreen(GetComponent<UIScreen>(), "RaceResults");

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

	public void PlayerFinished(Player player)
	{
		// Repeat calls for a player already listed are ignored. The network message is therefore
		// sent only on the first call.
		if (!_results.Contains(player))
		{
			NetworkController networkedController = player._Controller as NetworkController;
			if (networkedController != null)
			{
				networkedController.SendGameState(GameState.EventFinished, player._FinishingPosition);
			}

			_results.Add(player);
		}
	}

	public void Show()
	{
		// Game state goes back to PreEvent before the results screen opens.
		EventConfig._GameState = GameState.PreEvent;

		for (int i = 0; i < _resultsUIItems.Count; i++)
		{
			if (i < _results.Count)
			{
				// Controllers are passed as null here. Update supplies them once the "RaceResults"
				// screen is current.
				_resultsUIItems[i].Initialise(_results[i], null);
			}
			else
			{
				_resultsUIItems[i].Initialise(null, null);
			}
		}

		UIScreenController.Instance.DoTransition("RaceResults");
		// Called right after the transition, so the results screen cannot be left by going back.
		UIScreenController.Instance.StopGoingBack();
	}

	private void Update()
	{
		if (UIScreenController.Instance.CurrentScreenKey != "RaceResults")
		{
			return;
		}

		List<Player> connectedPlayers = new List<Player>(PlayerManager.Instance.ConnectedPlayers);

		int connectedCounter = 0;
		int controllersUsed = 0;

		// With 4 slots, 2 finishers and 3 connected players: slots 0–1 show the finishers and slot
		// 2 shows the one connected player who has not finished. Slot 3 shows unassigned
		// controller 0.
		for (int i = 0; i < _resultsUIItems.Count; i++)
		{
			if (i < _results.Count)
			{
				_resultsUIItems[i].Initialise(_results[i], _results[i]._Controller);
				connectedPlayers.Remove(_results[i]);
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
