/*
 * Lazily created global registry of timelines: each Timeline adds itself in Awake and removes
 * itself in OnDestroy, while RemoveAllTimelines swaps in an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimelineManager 
{
	static TimelineManager _instance = null;
	public static TimelineManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TimelineManager();
			}
			return _instance;
		}
	}
	
	public void AddTimeline(Timeline zTimeline)
	{
		_timelines.Add(zTimeline);
	}
	
	public void RemoveTimeline(Timeline zTimeline)
	{
		_timelines.Remove(zTimeline);
	}
	
	public void RemoveAllTimelines()
	{
		_timelines = new List<Timeline>();
	}
	
	public List<Timeline> _timelines = new List<Timeline>();
}
