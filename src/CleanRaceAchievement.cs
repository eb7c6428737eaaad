/*
 * Once a race has ended with all players finished, completes if any connected player with a car
 * has a clean race.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CleanRaceAchievement : Achievement
{
	public override void Refresh()
	{
		if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
			(EventConfig._GameMode == GameMode.Race ) &&
			RaceEventLogic.IsInitialised &&
			RaceEventLogic.Instance.State == RaceEventLogic.RaceState.AllPlayersFinished)
		{
            List<Player> connectedPlayers = PlayerManager.Instance.ConnectedPlayers;

            for (int controllerArrayIndex = 0; controllerArrayIndex < connectedPlayers.Count; controllerArrayIndex++)
            {
                // Players without a car are skipped; the loop stops at the first match so
                // completion and reporting happen once.
                if (connectedPlayers[controllerArrayIndex].HasCar && connectedPlayers[controllerArrayIndex]._Car.CleanRace)
				{
					AchievementCompleted();
					UpdateExternalProgress();
					break;
				}
			}
		}
	}
}
