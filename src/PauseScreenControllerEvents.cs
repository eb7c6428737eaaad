/// <summary>
/// Event receiver that, when triggered, calls Pause, Resume or EndEvent on the pause controller
/// according to its _EventType.
/// </summary>
public class PauseScreenControllerEvents : EventReceiver
{
	public enum EventType
	{
		Pause,
		Resume,
		EndEvent
	}

	public EventType _EventType;

	public override void Trigger()
	{
		switch (_EventType)
		{
		case EventType.Resume:
			PauseScreenController.Instance.Resume();
			break;
		case EventType.Pause:
			PauseScreenController.Instance.Pause();
			break;
		case EventType.EndEvent:
			PauseScreenController.Instance.EndEvent();
			break;
		}
	}
}
