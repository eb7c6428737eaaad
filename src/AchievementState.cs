/// <summary>
/// Saved progress of one achievement (AchievementsSaveGame).
/// </summary>
[System.Serializable]
public class AchievementState
{
	public enum AchievementStatus
	{
		INICOMPLETE,
		COMPLETE
	}

	public AchievementStatus _Status;
	public int _Progress;
}
