/// <summary>
/// Shows the number of laps set for the next race in place of "###" in the text.
/// </summary>
public class NumberOfLapsDisplay : DisplayItem
{
	int _lastLaps = -1;

	void Update()
	{
		if(EventConfig._NumberOfLaps != _lastLaps)
		{
			_lastLaps = EventConfig._NumberOfLaps;
			TextWidget.text = FormatString.SetOrReplaceHashes(_lastLaps.ToString());
		}
	}
}
