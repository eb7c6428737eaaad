/*
 * Event receiver that, on StartPractice, lets the practice logic unfreeze its cars.
 */
using UnityEngine;

public class PracticeEventLogicEvents : EventReceiver
{
	public enum EventType
	{
		StartPractice
	}

	public EventType	_EventType;

	public override void Trigger()
	{
		switch(_EventType)
		{
			case EventType.StartPractice:
				{
					PracticeEventLogic.Instance.StartEvent();
				}
				break;
		}
	}
}
