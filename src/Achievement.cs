/*
 * Tracks one achievement whose progress lives in AchievementsSaveGame, keyed by the object name
 * captured in OnEnable. Subclasses poll game state in Refresh, write State._Progress and _Status,
 * call AchievementCompleted, then call UpdateExternalProgress, which reports the percentage under
 * _PlayStoreId and saves all states.
 */
using UnityEngine;


[System.Serializable]
public abstract class Achievement : ConfigDiffObject
{
    [Header("External Service Config")]
    public string _PlayStoreId;
    public string _GameCenterId;

    private string _name;

    [Header("Achievement Conditions")]
    public bool _isScorePersisted;
    public int _ProgressNeeded;

    protected bool isComplete = false;

    private void OnEnable()
    {
        _name = name;
    }

    /// <summary>
    /// Each read goes through GetState, so the first read creates and stores an incomplete entry;
    /// OnEnable must have set _name before any read.
    /// </summary>
    public AchievementState State
    {
        get
        {
            return AchievementsSaveGame.Instance.GetState(_name);
        }
    }

    public bool IsComplete()
    {
        return isComplete;
    }

    public float GetProgress()
    {
        if (State._Status == AchievementState.AchievementStatus.COMPLETE)
        {
            return 1.0f;
        }

        // With _isScorePersisted, progress 3 of _ProgressNeeded 10 gives 0.3, reported as 30;
        // otherwise the raw stored value is returned.
        float progress = _isScorePersisted ? (float)State._Progress / _ProgressNeeded : State._Progress;

        return progress;
    }

    public double GetProgressForExternalService()
    {
       return GetProgress() * 100.0f;
    }

    public virtual void Refresh()
    {
     
    }

    protected void AchievementCompleted()
    {
        Debug.Log("Achievement Completed: " + name);
        State._Status = AchievementState.AchievementStatus.COMPLETE;
    }

    public void UpdateExternalProgress()
    {
        PlatformServiceConnection.Instance.ReportProgress(_PlayStoreId, GetProgressForExternalService());
        AchievementsSaveGame.Instance.Save();
    }
}
