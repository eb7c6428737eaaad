/*
 * Trigger first drops _RemoveLastActions back actions and _RemoveBreadCrumbTrail screens, so the
 * optional Back() runs the action beneath them.
 */
using UnityEngine;

public class BackButtonEvents : EventReceiver
{
	public int			_RemoveLastActions;
	public int			_RemoveBreadCrumbTrail;
	public bool			_Back					= true;

	public override void Trigger ()
	{
		BackButton.Instance.RemoveLastAction(_RemoveLastActions);
		UIScreenController.Instance.RemoveScreenFromStack(_RemoveBreadCrumbTrail);
		if (_Back)
		{
			BackButton.Instance.Back();
		}
	}
}
