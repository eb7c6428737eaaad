/// <summary>
/// The menu choices for the next event; static, so they survive scene loads.
/// </summary>
public static class EventConfig
{
	public static GameMode _GameMode = GameMode.Race;
	/// <summary>
	/// The mode the loaded track scene was set up for.
	/// </summary>
	public static GameMode _ActiveGameMode = GameMode.Boot;
	public static GameState _GameState = GameState.PreEvent;
	/// <summary>
	/// 2..99, kept in range by NumberOfLapsEvent.
	/// </summary>
	public static int _NumberOfLaps = 5;
	public static bool _Reverse;
	/// <summary>
	/// True until StartEvent loads a track, so a track scene opened directly runs in testing mode.
	/// </summary>
	public static bool _Testing = true;
	public static TrackData _Track;
}
