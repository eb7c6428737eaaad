/*
 * After a race ends with all players finished, completes when the first two result entries both
 * have cars and their race times differ by at most _TimeDifference.
 */
using UnityEngine;

[System.Serializable]
public class CloseFinishedAchievement : Achievement {

	public float _TimeDifference = 0.2f;

	public override void Refresh()
	{
		if ((State._Status == AchievementState.AchievementStatus.INICOMPLETE) &&
			(EventConfig._GameMode == GameMode.Race ) &&
			RaceEventLogic.IsInitialised &&
			RaceEventLogic.Instance.State == RaceEventLogic.RaceState.AllPlayersFinished)
		{
			var resultsList = RaceResults.Instance.Results;

			if (resultsList.Count >= 2 && resultsList[0].HasCar && resultsList[1].HasCar &&
				(resultsList[1]._Car.RaceTime - resultsList[0]._Car.RaceTime <= _TimeDifference))
			{
				AchievementCompleted();
				UpdateExternalProgress();
			}
		}
	}
}
