using UnityEngine;

/// <summary>
/// Plays the selection sound when the user moves the UI selection. A selection set by code is
/// announced with IgnoreNextSelectionChange and taken silently.
/// </summary>
public class SelectionChangeTrigger : SceneSingleton<SelectionChangeTrigger>
{
	[FabricEvent]
	public string _AudioEventString;

	private GameObject _lastSelected;
	private bool _ignoreNextChange;

	public void IgnoreNextSelectionChange()
	{
		_ignoreNextChange = true;
	}

	private void Update()
	{
		EventSystemPrefab eventSystem = EventSystemPrefab._instance;
		GameObject selected = (eventSystem != null) ? eventSystem._EventSystem.currentSelectedGameObject : null;

		if (_ignoreNextChange)
		{
			// The code's change happened before this check, so the new selection is the baseline.
			_ignoreNextChange = false;
			_lastSelected = selected;
			return;
		}

		if (selected != _lastSelected)
		{
			_lastSelected = selected;
			if (selected != null && !string.IsNullOrEmpty(_AudioEventString))
			{
				Fabric.EventManager.Instance.PostEvent(_AudioEventString);
			}
		}
	}
}
