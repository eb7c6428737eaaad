/*
 * Shared asset holding one EventData per GameMode, indexed by enum value.
 */
using UnityEngine;

public class EventDatas : SingletonAsset<EventDatas> 
{
	[EnumArray(typeof(GameMode))]
	public EventData[]			_EventDatas;

}
