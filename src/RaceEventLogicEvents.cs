/*
 * Forwards a triggered event to the race logic; StartRace only takes effect during the countdown.
 */
using UnityEngine;

public class RaceEventLogicEvents : EventReceiver 
{
	public enum EventType
	{
		StartRace
	};

	public EventType _EventType;

	public override void Trigger()
	{

		switch(_EventType)
		{
		case EventType.StartRace:
		{
			RaceEventLogic.Instance.StartRace();
		}
		break;
		}
	}
}
