using UnityEngine;

/// <summary>
/// A target for UI and timeline events: a Button's onClick or a TimelineEffectTrigger calls Trigger.
/// </summary>
public abstract class EventReceiver : MonoBehaviour
{
	public abstract void Trigger();
}
