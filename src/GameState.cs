/// <summary>
/// The numbers are sent to the phone controllers, so they are fixed.
/// </summary>
public enum GameState
{
	PreEvent = 0,
	InEvent = 1,
	EventFinished = 2
}
