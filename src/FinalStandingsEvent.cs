/*
 * Lets a UI event zero every player's points through FinalStandings.ResetPoints.
 */
using UnityEngine;

public class FinalStandingsEvent : EventReceiver {
	public enum EventType
	{
		ResetPoints
	}

	public EventType _Type;

	public override void Trigger()
	{
		switch(_Type)
		{
		case EventType.ResetPoints:
			FinalStandings.Instance.ResetPoints();
			break;
		}
	}
}
