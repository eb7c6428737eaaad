using UnityEngine;

/// <summary>
/// Sits on a timeline effect's object and calls Trigger on that object's EventReceivers each time
/// the effect switches on.
/// </summary>
public class TimelineEffectTrigger : MonoBehaviour
{
	private EventReceiver[] _receivers = new EventReceiver[0];

	public void Initialise()
	{
		_receivers = GetComponents<EventReceiver>();
	}

	public void Activate()
	{
		for (int i = 0; i < _receivers.Length; i++)
		{
			_receivers[i].Trigger();
		}
	}

	public void Deactivate()
	{
		// Receivers have nothing to undo when the effect switches off.
	}
}
