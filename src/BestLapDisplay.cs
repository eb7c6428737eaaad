/*
 * Shows the practice session's best lap in short lap format, refreshed every frame.
 */
using UnityEngine;

public class BestLapDisplay : DisplayItem 
{
	void Update()
	{
		TextWidget.text = FormatString.SetOrReplaceHashes(LapLogic.LaptimeShortFormat(PracticeEventLogic.Instance.BestLap));
	}
}
