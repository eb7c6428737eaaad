/*
 * Base component for one item on a Timeline: it holds a start time and a duration, and is shown or
 * hidden by toggling its GameObject, with isEffectActive reading activeSelf. Timeline calls
 * Initialise while collecting effects, which stores the timeline, gathers trigger conditions and
 * prepares any trigger component; ShouldActivate, Activate and GetProgress rely on that having
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Timeline/Timeline Effect")] 
public class TimelineEffect : MonoBehaviour 
{
	public enum AdjustMethod
	{
		Stretch,
		Loop,
		Clamp,
		Hold
	}

	public Timeline GetParentTimeline
	{
		get
		{
			return _parentTimeline;
		}
	}

	private Timeline _parentTimeline = null;
	private TimelineEffectTrigger _timelineEffectTrigger = null;
	private List<TriggerCondition> _triggerConditions = null;

	public void Initialise(Timeline timeline)
	{
		_parentTimeline = timeline;
		_triggerConditions = this.gameObject.GetComponentsInThisAndParents<TriggerCondition>(_parentTimeline.transform);
		_timelineEffectTrigger = GetComponent<TimelineEffectTrigger>();
		if (_timelineEffectTrigger)
		{
			_timelineEffectTrigger.Initialise();
		}
	}

	protected bool _dontTriggerUntilReset = false;

	/// <summary>
	/// In play mode, one failing condition sets _dontTriggerUntilReset, after which it returns
	/// false as long as any condition exists, until Deactivate clears the flag; outside play mode
	/// it always returns true.
	/// </summary>
	public bool ShouldActivate()
	{
		if (Application.isPlaying)
		{
			for (int i = 0; i < _triggerConditions.Count; ++i)
			{
				if (!_triggerConditions[i].ShouldTrigger() || _dontTriggerUntilReset)
				{
					_dontTriggerUntilReset = true;
					return false;
				}
			}
		}
		return true;
	}

	public float start;
	public float duration = 1.0f;
	public AdjustMethod adjustMethod = AdjustMethod.Clamp;
	public Color displayColor = Color.grey;
	public int sortOrder = -1;

	public void Activate()
	{
		// Already active effects aren't triggered again.
		if (!isEffectActive)
		{
			if (_timelineEffectTrigger != null)
			{
				_timelineEffectTrigger.Activate();
			}

			GameObjectUtils.SetActiveRecursively(gameObject, true);
		}
	}

	public virtual void Deactivate(bool reset)
	{
		// The trigger block is cleared on every call, even when the effect is already hidden.
		_dontTriggerUntilReset = false;
		if (isEffectActive)
		{
            // Hold effects stay visible when their window ends normally and are hidden only by a
            // reset.
            if (reset || adjustMethod != TimelineEffect.AdjustMethod.Hold)
            {
                if (_timelineEffectTrigger != null)
                {
                    _timelineEffectTrigger.Deactivate();
                }
                RecursiveDeactivate(gameObject);
            }
		}
	}
	
	private void RecursiveDeactivate(GameObject go)
	{
		go.SetActive(false);
		foreach(Transform child in gameObject.transform)
		{
			child.gameObject.SetActive(false);
		}
	}
	
	public bool isEffectActive
	{
		get
		{
            return gameObject.activeSelf;
		}
	}

	public static TimelineEffect GetTimelineEffect(Transform transform)
	{
		TimelineEffect effect = transform.GetComponent<TimelineEffect>();
		// Falls back to the direct parent only, not further ancestors.
		if (effect == null && transform.parent != null)
		{
			effect = transform.parent.GetComponent<TimelineEffect>();
		}
		return effect;	
	}

	/// <summary>
	/// Fraction of the window played, clamped to 0 to 1: start 1, duration 2, playhead 2 gives 0.5.
	/// </summary>
	public float GetProgress()
	{
        return Mathf.Clamp01((_parentTimeline.currentTime - start) / duration);
    }

	public virtual void EffectEnabled()
	{

	}

	public virtual void EffectDisabled()
	{
		
	}
}
