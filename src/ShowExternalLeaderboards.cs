/*
 * Event receiver that opens the platform leaderboards, signing in first if needed.
 */
using UnityEngine;

public class ShowExternalLeaderboards : EventReceiver
{	
	public override void Trigger ()
	{
		PlatformServiceConnection.Instance.ViewLeaderboardsOnPlatform();
	}
}
