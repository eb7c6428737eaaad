/// <summary>
/// When triggered, makes the parent transition report no queueing until its next Play.
/// </summary>
public class UIScreenTransitionEvents : EventReceiver
{
	public bool _SkipQueue = true;

	public override void Trigger()
	{
		if (_SkipQueue)
		{
			GetComponentInParent<UIScreenTransition>().SkipQueue();
		}
	}
}
