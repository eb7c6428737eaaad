/*
 * Moves UI selection to a set object, or to the one SwitchUIScreen saved before its last screen
 * change, then tells SelectionChangeTrigger to ignore the next selection change.
 */
using UnityEngine;

public class SetSelectedUI : EventReceiver
{
	public GameObject _SelectedGO;

	public bool _UsePrevious;

	public static GameObject _PreviousSelected;

	public override void Trigger()
	{
		EventSystemPrefab.Instance._EventSystem.SetSelectedGameObject(_UsePrevious ? _PreviousSelected : _SelectedGO);
		SelectionChangeTrigger.Instance.IgnoreNextSelectionChange();
	}
}
