/*
 * Tracks the practice count from GameStats: while incomplete, each change is copied into saved
 * progress, reported and saved, and the achievement completes when the count reaches
 * _ProgressNeeded.
 */
using UnityEngine;

[System.Serializable]
public class NumberOfPracticesAchievement : Achievement
{
    public override void Refresh()
    {
        if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
            (GameStats.Instance._NumberOfPractices != State._Progress))
        {
            State._Progress = GameStats.Instance._NumberOfPractices;
            
            if( State._Progress >= _ProgressNeeded )
            {
                AchievementCompleted();
            }

            UpdateExternalProgress();
        }
    }
}
