/*
 * Start or stop event for one timeline effect; sorting orders events by ascending time.
 */
using System;

public class GotoTimeHelper : IComparable
{
	public float time;
	public bool deactivate = false;
	public TimelineEffect timelineEffect;

	public int CompareTo(object other)
	{
		GotoTimeHelper otherHelper = other as GotoTimeHelper;
		return time.CompareTo(otherHelper.time);
	}
}
