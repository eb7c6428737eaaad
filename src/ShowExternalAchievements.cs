/*
 * Opens the platform's achievements view when triggered.
 */
using UnityEngine;

public class ShowExternalAchievements : EventReceiver 
{
	public override void Trigger()
    {
        PlatformServiceConnection.Instance.ViewAchievementsOnPlatform();
    }
}
