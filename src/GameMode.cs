/// <summary>
/// Distinguishes the practice, race and boot modes; Practice is the enum's default value 0.
/// </summary>
public enum GameMode
{
	Practice,
	Race,
	Boot
}
