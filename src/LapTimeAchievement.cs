/*
 * Completes when the best lap on _Track is strictly below _LapTime, then reports and saves
 * progress.
 */
using UnityEngine;

[System.Serializable]
public class LapTimeAchievement : Achievement
{
	public string _Track;
	public float _LapTime;

	public override void Refresh()
	{
		if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
			LeaderboardController.Instance.GetBestLap(_Track) < _LapTime )
		{
			AchievementCompleted();
			UpdateExternalProgress();
		}
	}
}
