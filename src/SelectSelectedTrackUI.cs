/*
 * Puts UI selection on the current track button and skips the resulting selection-change reaction.
 */
using UnityEngine;

public class SelectSelectedTrackUI : EventReceiver 
{
	public override void Trigger()
	{
		TrackScreen.Instance.SelectTrackUI();
		SelectionChangeTrigger.Instance.IgnoreNextSelectionChange();
	}
}
