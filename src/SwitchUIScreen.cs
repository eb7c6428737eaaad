/*
 * When triggered, saves the currently selected UI object for SetSelectedUI, pops _RemoveFromStack
 * keys off the breadcrumb trail, then transitions to the target screen.
 */
using UnityEngine;

public class SwitchUIScreen : EventReceiver
{
	public int _RemoveFromStack;

	[Resource("Prefabs/Resources/UIScreens", "", typeof(GameObject))]
	public string _targetScreenKey = string.Empty;

	public override void Trigger()
	{
		SetSelectedUI._PreviousSelected = EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject;
		UIScreenController.Instance.RemoveScreenFromStack(_RemoveFromStack);
		UIScreenController.Instance.DoTransition(_targetScreenKey);
	}
}
