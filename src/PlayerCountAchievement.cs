/*
 * Completes once the player manager exists and at least _RequiredPlayerCount players are
 * connected, eight by default, then reports and saves progress.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCountAchievement : Achievement
{
    public int _RequiredPlayerCount = 8;

    public override void Refresh()
    {
        if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
             PlayerManager.IsInitialised &&
            PlayerManager.Instance.ConnectedPlayers.Count >= _RequiredPlayerCount )
        {
            AchievementCompleted();
            UpdateExternalProgress();
        }
    }
}
