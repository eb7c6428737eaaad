/*
 * Completes once the clean-lap count in GameStats reaches _ProgressNeeded; the count is copied
 * into saved progress and reported only when it changes, so needed 5 with a count of 5 completes.
 */
using UnityEngine;

[System.Serializable]
public class CleanLapAchievement : Achievement
{
	public override void Refresh()
	{
        if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
            (GameStats.Instance._NumberOfCleanLaps != State._Progress))
        {

            State._Progress = GameStats.Instance._NumberOfCleanLaps;
         
            if( State._Progress >= _ProgressNeeded )
            {
                AchievementCompleted();
            }

            UpdateExternalProgress();
        }
	}
}
