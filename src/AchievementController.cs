/*
 * Runs the achievement list held by the AchievementData asset across scene loads. On Awake it
 * reports and saves every achievement's progress once, then refreshes them, and Update refreshes
 * them again every frame so subclasses can poll game state.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementController : SceneSingleton<AchievementController>
{
    public List<Achievement> Achievements
    {
        get
        {
            return AchievementData.Instance._Achievements;
        }
    }

	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
		base.Awake();

        SyncAchievements();
        UpdateAchievements();
	}

	public void SyncAchievements()
	{
		foreach (Achievement achievement in Achievements)
        {
            achievement.UpdateExternalProgress();
        }
	}

	public void UpdateAchievements()
	{
        foreach (Achievement achievement in Achievements)
        {
            achievement.Refresh();
        }
	}
    

	private void Update ()
	{
        UpdateAchievements();
	}
}
