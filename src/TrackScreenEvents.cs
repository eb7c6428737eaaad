/*
 * Lets a UI event pick a random track through TrackScreen.RandomSelect.
 */
using UnityEngine;

public class TrackScreenEvents : EventReceiver
{
	public enum EventType
	{
		RandomSelect
	}

	public EventType _Type;

	public override void Trigger()
	{
		switch(_Type)
		{
		case EventType.RandomSelect:
			TrackScreen.Instance.RandomSelect();
			break;
		}
	}
}
