/*
 * Completes once a controller manager exists and reports a Wi-Fi controller, then reports and
 * saves progress.
 */
using UnityEngine;

[System.Serializable]
public class ControllerAppConnectedAchievement : Achievement
{
	public override void Refresh()
	{
        if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
             ControllerManager.IsInitialised &&
            ControllerManager.Instance.HasWifiController )
        {
            AchievementCompleted();
            UpdateExternalProgress();
        }
	}
}
