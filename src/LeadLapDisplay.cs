/*
 * Shows the leading lap against the event's lap count, such as "3/5", and rewrites the text only
 * when the lead lap changes.
 */
using UnityEngine;

public class LeadLapDisplay : DisplayItem 
{
	/// <summary>
	/// Starts at -2 so that the first frame writes the text.
	/// </summary>
	int _lastLap = -2;
	
	void Update () 
	{
		if(RaceEventLogic.Instance.LeadLap != _lastLap)
		{
			TextWidget.text = FormatString.SetOrReplaceHashes(
				RaceEventLogic.Instance.LeadLap + "/" + EventConfig._NumberOfLaps
				);
		}
		_lastLap = RaceEventLogic.Instance.LeadLap;
	}
}
