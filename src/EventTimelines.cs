/// <summary>
/// Names four race moments, from the countdown through the last lap to the event finishing;
/// Countdown is the default value 0.
/// </summary>
public enum EventTimelines
{
	Countdown,
	LastLap,
	FirstAcrossFinishLine,
	FinishedEvent
}
