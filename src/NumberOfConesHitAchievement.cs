/*
 * Tracks road cones hit from GameStats: while incomplete, each change in the count is copied into
 * saved progress, reported and saved, and the achievement completes when the count reaches
 * _ProgressNeeded.
 */
using UnityEngine;

[System.Serializable]
public class NumberOfConesHitAchievement : Achievement
{
    public override void Refresh()
    {
        if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) && 
            (GameStats.Instance._NumberOfRoadCones != State._Progress))
        {
            State._Progress = GameStats.Instance._NumberOfRoadCones;
            
            if( State._Progress >= _ProgressNeeded )
            {
                AchievementCompleted();
            }

            UpdateExternalProgress();
        }
    }
}
