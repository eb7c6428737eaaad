/*
 * Holds the configured achievement list; GetAchievement scans it in order and returns the first
 * entry whose object name matches, or null when none does.
 */
using System.Collections.Generic;

public class AchievementData : SingletonAsset<AchievementData>
{
    public List<Achievement> _Achievements = new List<Achievement>();

    public Achievement GetAchievement(string achievementId)
    {
        foreach (Achievement achievement in _Achievements)
        {
            if (achievement.name == achievementId)
            {
                return achievement;
            }
        }

        return null;
    }
}
