using UnityEngine;

/// <summary>
/// Lifetime counters that feed the achievements, saved as JSON in PlayerPrefs.
/// </summary>
public class GameStats : SelfInstantiatingSingleton<GameStats>
{
	const string _SaveKey = "GameStats";

	public int _NumberOfRaces;
	public int _NumberOfPractices;
	public int _NumberOfCleanLaps;
	public int _NumberOfRoadCones;

	public GameStats()
	{
		// Falls back to the JSON of the zero counters when nothing is saved yet.
		string json = PlayerPrefs.GetString(_SaveKey, this.ToJSON());
		json.JSONToObject(this);
	}

	public void Save()
	{
		PlayerPrefs.SetString(_SaveKey, this.ToJSON());
	}
}
