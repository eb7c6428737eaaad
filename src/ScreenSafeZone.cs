/// <summary>
/// Screen margins, as fractions of the screen, that the HUD covers; the game camera keeps the
/// cars inside the rest.
/// </summary>
[System.Serializable]
public class ScreenSafeZone
{
	public float _Left;
	public float _Right;
	public float _Top;
	public float _Bottom;

	public void CopyFrom(ScreenSafeZone other)
	{
		_Left = other._Left;
		_Right = other._Right;
		_Top = other._Top;
		_Bottom = other._Bottom;
	}
}
