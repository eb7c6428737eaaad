/*
 * Lets a UI event open the race results screen through RaceResults.Show.
 */
using UnityEngine;

public class RaceResultsEvents : EventReceiver
{
	public enum EventType
	{
		Show
	}

	public EventType _Type;

	public override void Trigger()
	{
		switch(_Type)
		{
		case EventType.Show:
			RaceResults.Instance.Show();	
			break;
		}
	}
}
