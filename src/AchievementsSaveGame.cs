/*
 * Keeps per-achievement states in a dictionary keyed by achievement name, persisted as one JSON
 * string in PlayerPrefs under a single key.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsSaveGame : SelfInstantiatingSingleton<AchievementsSaveGame>
{
    [System.Serializable]
    public class Data
    {
        public Dictionary<string, AchievementState> _Achievements = new Dictionary<string, AchievementState>();
    }

    Data _data = new Data();

    public AchievementsSaveGame()
    {
        // Falls back to the serialized empty data when nothing is saved yet, so the first run
        // parses empty data.
        string json = PlayerPrefs.GetString("AchievementsSaveGame", _data.ToJSON());
        json.JSONToObject(_data);
    }

    public Dictionary<string, AchievementState> GetAchievements()
    {
        // Returns the dictionary field itself, so changes made through it are written on the next
        // Save.
        return _data._Achievements;
    }

    public AchievementState GetState( string achievementId )
    {
        if (!_data._Achievements.ContainsKey(achievementId))
        {
            // Missing names get a fresh state, so callers can change the returned state in place.
            _data._Achievements[achievementId] = new AchievementState();
        }

        return _data._Achievements[achievementId];
    }

    public bool IsAchievementAlreadyCollected( string achievementId)
    {
        // Only a complete state counts: GetState adds incomplete entries when read.
        return _data._Achievements.ContainsKey(achievementId) && _data._Achievements[achievementId]._Status == AchievementState.AchievementStatus.COMPLETE;
    }

    public void Save()
    {
        PlayerPrefs.SetString("AchievementsSaveGame", _data.ToJSON());
    }
}
