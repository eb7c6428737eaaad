/*
 * Tracks the race count from GameStats: while incomplete, each change is copied into saved
 * progress, reported and saved, so 10 races against a _ProgressNeeded of 10 completes it.
 */
using UnityEngine;

[System.Serializable]
public class NumberOfRacesAchievement : Achievement
{
    public override void Refresh()
    {
        if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
            (GameStats.Instance._NumberOfRaces != State._Progress))
        {
            State._Progress = GameStats.Instance._NumberOfRaces;
            
            if( State._Progress >= _ProgressNeeded )
            {
                AchievementCompleted();
            }

            UpdateExternalProgress();
        }
    }
}
