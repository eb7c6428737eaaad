/// <summary>
/// Loaded from Resources "GlobalGameSettings".
/// </summary>
public class GlobalGameSettings : SingletonAsset<GlobalGameSettings>
{
	/// <summary>
	/// Points per finishing place, first place first; one entry per possible player.
	/// </summary>
	public int[] _PlacePoints;
	public float _HeightOfAboveTrackNodeToStartRayCast;
}
