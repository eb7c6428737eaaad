/*
 * Plays the TimelineEffect components placed under this object: plain effects are switched on and
 * off as the playhead enters and leaves their start-to-end windows, and keyframe effects are
 * sampled at the playhead each frame. UpdateEffects collects effects from child groups and direct
 * children, CreateSortedStartStopEvents turns them into time-ordered events for seeking, and
 * Update advances the playhead according to _TimeMode, wrapping or stopping at the end.
 * Activations and deactivations found during a frame are queued and applied after every effect has
 * been checked. A Stop requested while Update runs is held until that frame finishes. Setup
 * happens in Awake, which Play, GoToEnd and GotoTime call first when it hasn't run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Timeline/Timeline")] 
public class Timeline : MonoBehaviour 
{
	public bool PlayOnStart = false;
	public bool useDebugStartTime = false;
	public float debugStartTime = 0;
	[HideInInspector] public bool processingDebugStart = false;
	public bool debugTimelineLogging = false;

	/// <summary>
	/// Order used by UpdateEffects: by name, or by sortOrder, which is then renumbered 0, 1, 2 and
	/// so on.
	/// </summary>
	public enum SortMode
	{
		ALPHABETICAL,
		MANUAL
	}
	
	/// <summary>
	/// How Update moves the playhead: NORMAL adds scaled deltaTime, BACKWARDS subtracts it,
	/// IGNORE_SLOW_MO adds real time but nothing while timeScale is zero, IGNORE_PAUSE adds real
	/// time even while paused.
	/// </summary>
	public enum TimeMode
	{
		NORMAL,
		IGNORE_SLOW_MO,
		IGNORE_PAUSE,
		BACKWARDS
	}

	[Serializable]
	public class Label
	{
		public string _Name = null;
		public float _Time = 0;
		public Label(string zName, float zTime)
		{
			_Name = zName;
			_Time = zTime;
		}
	}
	
	public Timeline() : base() { }
	
	public void Awake()
	{
		// Returns without registering while GoToEnd is sampling final frames.
		if (_goingToEnd) { return; }
		
		// After the first full run, later calls from Play, GoToEnd and GotoTime do nothing.
		if (_awaked) { return; }
		
		// Effects must be collected and sorted before DeactivateAll, which walks allEffects.
		TimelineManager.Instance.AddTimeline(this);
		UpdateEffects();
		CreateSortedStartStopEvents();
		// Backwards playback starts from the end, as after Stop.
		playTime = _TimeMode == TimeMode.BACKWARDS ? totalLength : 0;
		lastPlayTime = playTime;
		// Every effect starts hidden until the playhead reaches it.
		DeactivateAll();

		DebugLog("Playing Timeline:{0}", name);

		_awaked = true;
    }

	/// <summary>
	/// string.Format runs only when debugTimelineLogging is on.
	/// </summary>
	void DebugLog(string output, params object[] args)
	{
		if (debugTimelineLogging)
		{
			Debug.Log(string.Format(output, args));
		}
	}
	
	/// <summary>
	/// Stop resets the playhead and hides all effects before the timeline leaves the manager's
	/// list.
	/// </summary>
	void OnDestroy()
	{
		Stop();
		TimelineManager.Instance.RemoveTimeline(this);
	}

	public void Start()
	{
		if (PlayOnStart)
		{
			Play();
		}
		else
		{
			// Disabling stops Update from running; a Play made before Start keeps the component
			// enabled.
			if (!isCurrentlyPlaying)
				this.enabled = false;
		}
	}

	
	/// <summary>
	/// Builds the sorted events on first use; effects that aren't keyframe effects have two events,
	/// so they are notified twice.
	/// </summary>
	void OnEnable()
	{
		foreach (GotoTimeHelper helper in GetSortedStartStopEvents())
		{
			helper.timelineEffect.EffectEnabled();
		}
	}

	void OnDisable()
	{
		foreach (GotoTimeHelper helper in sortedTimelineEffects)
		{
			helper.timelineEffect.EffectDisabled();
		}
	}


	/// <summary>
	/// Builds one event per effect at its first time, plus a deactivate event at start + duration
	/// for effects that aren't keyframe effects. Example: a plain effect with start 1 and duration
	/// 2 gives an activate event at 1 and a deactivate event at 3.
	/// </summary>
	public List<GotoTimeHelper> CreateSortedStartStopEvents()
	{
		sortedTimelineEffects = new List<GotoTimeHelper>();

		foreach(TimelineEffect effect in effects)
		{
			TL_KeyframeEffect keyEffect = effect as TL_KeyframeEffect;
			
			GotoTimeHelper helper = new GotoTimeHelper();
			// Keyframe effects with targets begin at their first keyframe's time, not at start.
			if (keyEffect != null && keyEffect.GetTargetCount() > 0)
			{
				helper.time = keyEffect._KeyInfoList[0].mTime;
			}
			else
			{
				helper.time = effect.start;
			}
			
			helper.timelineEffect = effect;
			sortedTimelineEffects.Add(helper);

			if (keyEffect == null)
			{
				helper = new GotoTimeHelper();
				helper.time = effect.start + effect.duration;
				helper.deactivate = true;
				helper.timelineEffect = effect;
				sortedTimelineEffects.Add(helper);
			}
		}

		// Sorts through GotoTimeHelper.CompareTo, earliest time first.
		sortedTimelineEffects.Sort();

		return sortedTimelineEffects;
	}

	public List<GotoTimeHelper> GetSortedStartStopEvents()
	{
		if (sortedTimelineEffects == null)
		{
			CreateSortedStartStopEvents();
		}

		return sortedTimelineEffects;
	}

	/// <summary>
	/// lastPlayTime keeps the previous playhead so UpdateTimelineEffectsAtTime can find windows
	/// crossed within one frame.
	/// </summary>
	private void UpdatePlayTime()
	{
		lastPlayTime = playTime;
		switch (_TimeMode)
		{
		case Timeline.TimeMode.NORMAL:
			{
				playTime += Time.deltaTime;
				break;
			}
		case Timeline.TimeMode.BACKWARDS:
			{
				playTime -= Time.deltaTime;
				break;
			}
		case Timeline.TimeMode.IGNORE_SLOW_MO:
			{
				// Real elapsed time is used so slow motion doesn't slow the playhead, but frames
				// with timeScale at zero add nothing.
				if (Time.timeScale > 0.0f)
				{
					playTime += (Time.realtimeSinceStartup - _lastFrameTime);
				}
				break;
			}
		case Timeline.TimeMode.IGNORE_PAUSE:
			playTime += (Time.realtimeSinceStartup - _lastFrameTime);
			break;
		}
		_lastFrameTime = Time.realtimeSinceStartup;

	}
	/// <summary>
	/// Handles only effects that aren't keyframe effects, checking each against the move from
	/// lastTime to time and queueing changes instead of applying them.
	/// </summary>
	void UpdateTimelineEffectsAtTime(float lastTime, float time)
	{
		for (int i = 0; i < allEffects.Count; i++)
		{
			TimelineEffect effect = allEffects[i];

			TL_KeyframeEffect keyEffect = effect as TL_KeyframeEffect;
			if (!keyEffect)
			{
				float endTime = effect.start + effect.duration;
				DebugLog("Start: {0} End:{1} isEffectActive: {2}", effect.start, endTime, effect.isEffectActive);
				// Played backwards, the playhead leaves an effect's window at its start.
				if (effect.isEffectActive &&
					(_TimeMode == TimeMode.BACKWARDS ? time < effect.start : endTime < time))
				{
					// Forward, this fires once the playhead is past the end; backwards, once it is
					// before the start.
					_deactivatedTimelineEffects.Add(effect);
				}
				else if (!effect.isEffectActive)
				{
					// The second test catches a window jumped over in one frame: window 1 to 1.5,
					// lastTime 0.9, time 1.6 is queued for activation, and the next frame
					// deactivates it because the playhead is already past its end.
					if ((time >= effect.start && time < endTime) ||
					    (lastTime < effect.start && time > endTime))
					{
						// A failing trigger condition skips queueing, and ShouldActivate keeps
						// returning false until the effect is deactivated, for example by
						// DeactivateAll.
						if (!effect.ShouldActivate())
						{
							continue;
						}

						DebugLog("Queueing {0} {1} {2}", effect, effect.start, effect.duration);
						_activatedTimelineEffects.Add(effect);
					}
				}
			}
		}
	}

	/// <summary>
	/// Keyframe effects have no activation window; each one whose trigger conditions pass is
	/// sampled at time every frame.
	/// </summary>
	void UpdateKeyFrameEffectsAtTime(float time)
	{
		for (int i = 0; i < allEffects.Count; i++)
		{
			TimelineEffect effect = allEffects[i];
			
			TL_KeyframeEffect keyEffect = effect as TL_KeyframeEffect;
			if (keyEffect)
			{
				if (!effect.ShouldActivate())
				{
					continue;
				}
				
				keyEffect.GotoTime(time);
			}
		}
	}
	
	private void Update()
	{
		DebugLog("{0} {1}", lastPlayTime, playTime);
		// While stopped or paused, _lastFrameTime stays current so real-time modes don't add the
		// idle gap once play continues.
		if (!isCurrentlyPlaying || (Time.timeScale == 0 && _TimeMode != TimeMode.IGNORE_PAUSE))
		{
			_lastFrameTime = Time.realtimeSinceStartup;
			return;
		}

		// While _updating is set, a Stop from an effect or from OnFinishedPlaying only sets
		// _stopAtEnd instead of resetting in mid-frame.
		_updating = true;
		_stopAtEnd = false;
		if (_TimeMode == TimeMode.BACKWARDS)
		{
			// A looping backward play wraps to totalLength plus the negative overshoot: length 2
			// and playTime -0.1 continue at 1.9.
			if (playTime <= 0)
			{
				if (_Loop)
				{
					float overShoot = totalLength + playTime;
					lastPlayTime = totalLength;
					// Resetting all effects lets their windows fire again on the new pass.
					DeactivateAll();

					playTime = overShoot;
				}
				else
				{
					playTime = 0;
					_stopAtEnd = true;
					OnFinishedPlaying();
				}
			}
		}
		else
		{
			if (playTime >= totalLength)
			{
				if (_Loop)
				{
					// A looping forward play keeps the overshoot: length 2 and playTime 2.1
					// continue at 0.1, and lastPlayTime 0 lets windows inside 0 to 0.1 still be
					// caught.
					float overShoot = playTime - totalLength;
					lastPlayTime = 0;
					DeactivateAll();

					playTime = overShoot;
				}
				else
				{
					// Without looping, the playhead clamps to the end, OnFinishedPlaying fires,
					// and Stop runs only after this last frame has updated the effects.
					playTime = totalLength;
					_stopAtEnd = true;
					OnFinishedPlaying();
				}
			}
		}
		// Keyframe effects are sampled first; both passes use the wrapped or clamped playTime.
		UpdateKeyFrameEffectsAtTime( playTime );
		UpdateTimelineEffectsAtTime( lastPlayTime, playTime );

		// Changes are applied only after every effect was checked, so isEffectActive doesn't
		// change in the middle of the scan.
		for (int i = 0; i < _activatedTimelineEffects.Count; i++)
		{
			_activatedTimelineEffects[i].Activate();
			DebugLog("Activating {0}", _activatedTimelineEffects[i]);
		}
		_activatedTimelineEffects.Clear();

		for (int i = 0; i < _deactivatedTimelineEffects.Count; i++)
		{
			// Deactivate(false) lets Hold effects stay visible after their window ends.
			_deactivatedTimelineEffects[i].Deactivate(false);
		}
		_deactivatedTimelineEffects.Clear();

		_updating = false;

		// The playhead is advanced after the work, so the time used in a frame was computed at the
		// end of the frame before.
		if (_stopAtEnd)
		{
			Stop();
		}
		else
		{
			UpdatePlayTime();
		}
	}
	
	public void Play()
	{
		Play(false);
	}
	
	/// <summary>
	/// Play(true) first stops, which resets the playhead and hides every effect; Play(false)
	/// continues from the current playhead.
	/// </summary>
	public void Play(bool fromStart)
	{
		if (!_awaked) { Awake(); }

		// Real-time modes then measure from this moment and not from before play.
		_lastFrameTime = Time.realtimeSinceStartup;

		if (fromStart)
		{
			Stop ();
		}

		this.enabled = true;
		isCurrentlyPlaying = true;
		
		List<TimelineEffect> allEffectsCopy = new List<TimelineEffect>(allEffects);
		foreach (TimelineEffect effect in allEffectsCopy)
		{
			DebugLog(effect.ToString());
			TL_KeyframeEffect keyEffect = effect as TL_KeyframeEffect;
			if (keyEffect && effect.ShouldActivate())
			{
				keyEffect.OnPlayFromStart();
			}
		}
	}


	/// <summary>
	/// Unlike Play, this doesn't enable the component or notify keyframe effects, so it only helps
	/// while the component is still enabled, as after Pause.
	/// </summary>
	public void Resume()
	{
		_lastFrameTime = Time.realtimeSinceStartup;
		isCurrentlyPlaying = true;
	}

	/// <summary>
	/// Sets the playhead of the timeline to the very end and applies the position of all keyframes so timelines are consistent w.r.t. previous timelines
	/// </summary>
	public void GoToEnd()
	{
		if (!_awaked) { Awake(); }
		// Set only while final frames are sampled, so an Awake reached in that time returns early.
		_goingToEnd = true;

		foreach (TimelineEffect effect in effects)
		{
			TL_KeyframeEffect keyEffect = effect as TL_KeyframeEffect;
			if (keyEffect && effect.ShouldActivate())
			{
				keyEffect.SampleFinalFrame();
			}
		}

		_goingToEnd = false;
	}

	public void StopIfPlaying()
	{
		if (isCurrentlyPlaying)
		{
			Stop();
		}
	}

	/// <summary>
	/// During Update this only sets _stopAtEnd, and Update calls Stop again after its frame.
	/// Otherwise the playhead returns to the mode's start (totalLength for BACKWARDS), every effect
	/// is deactivated with reset, and the component is disabled.
	/// </summary>
	public void Stop()
	{
		if (_updating)
		{
			_stopAtEnd = true;
			return;
		}

		if (_TimeMode == TimeMode.BACKWARDS)
		{
			playTime = totalLength;
		}
		else
		{
			playTime = 0.0f;
		}

		isCurrentlyPlaying = false;
		lastPlayTime = playTime;
		
		DeactivateAll();

		this.enabled = false;
	}

	/// <summary>
	/// GotoTime samples keyframe effects at time; Stop then resets playTime to the mode's start and
	/// deactivates every effect.
	/// </summary>
	public void GotoAndStop(float time)
	{
		GotoTime(time);
		Stop ();
	}

	/// <summary>
	/// The playhead and enabled state stay as they are; Update keeps _lastFrameTime current, so
	/// Resume continues without a jump.
	/// </summary>
	public void Pause()
	{
		isCurrentlyPlaying = false;
	}

	void SortEffects(List<TimelineEffect> zEffects)
	{
		if (_SortMode == SortMode.ALPHABETICAL)
		{
			zEffects.Sort(delegate(TimelineEffect e1, TimelineEffect e2) { return e1.name.CompareTo(e2.name); });
		}
		else
		{
            // Sorting and then renumbering packs the orders into 0 to n-1: orders 5, -1, 3 become
            // -1 to 0, 3 to 1, 5 to 2.
            zEffects.Sort(delegate (TimelineEffect e1, TimelineEffect e2) { return e1.sortOrder.CompareTo(e2.sortOrder); });
			int i =0;
            foreach (TimelineEffect eff in zEffects)
            {
                eff.sortOrder = i++;
            }
		}
	}
	
	void SortGroups(List<TimelineEffectGroup> zGroups)
	{
		if (_SortMode == SortMode.ALPHABETICAL)
		{
			zGroups.Sort(delegate(TimelineEffectGroup e1, TimelineEffectGroup e2) { return e1.name.CompareTo(e2.name); });
		}
		else
		{
            // Only MANUAL mode recurses into subgroups; alphabetical mode sorts just the list it
            // is given.
            zGroups.Sort(delegate(TimelineEffectGroup e1, TimelineEffectGroup e2) { return e1.sortOrder.CompareTo(e2.sortOrder); });
            int i = 0;
            foreach (TimelineEffectGroup group in zGroups)
            {
                group.sortOrder = i++;
                // also sort sub-groups in the same way
                SortGroups(group.groups);
            }
		}

	}

	/// <summary>
	/// Rebuilds allEffects, groupEffects and singleEffects from the hierarchy, grouped effects
	/// first and then direct children, so allEffects lists grouped effects before root ones.
	/// </summary>
	public void UpdateEffects()
	{
		gameObject.SetActive(true);
		allEffects.Clear();
		groupEffects.Clear();
		singleEffects.Clear();

		TimelineEffectGroup[] groups = GetComponentsInChildren<TimelineEffectGroup>(true);
		
		// Clearing each group's lists first keeps a rebuild from adding duplicates.
		for (int i = 0; i < groups.Length; i++)
		{
			groups[i].groups = new List<TimelineEffectGroup>();
			groups[i].effects = new List<TimelineEffect>();
		}
		
		// for each group
		for (int j = 0; j < groups.Length; j++)
		{
			TimelineEffectGroup group = groups[j];

			// determine parent group
			for(Transform parent = group.transform.parent.transform; parent != null; parent = parent.parent.transform)
			{
				// Walks up from the group's parent: reaching the timeline makes it a top-level
				// group, reaching another group nests it there, and plain transforms in between
				// are passed over.
				if(parent.gameObject == gameObject)
				{
					groupEffects.Add(group);
					break;
				}
				
				TimelineEffectGroup parentGroup = parent.GetComponent<TimelineEffectGroup>();
				if(parentGroup != null)
				{
					parentGroup.groups.Add(group);
					break;
				}
			}
			
			// get effects
			List<TimelineEffect> newEffects = new List<TimelineEffect>();
			// Only a group's immediate children count as its effects.
			foreach(Transform child in group.transform)
			{
				TimelineEffect newEffect = child.gameObject.GetComponent<TimelineEffect>();
				// Initialise links the effect to this timeline and gathers its trigger conditions
				// up to this object.
				if (newEffect != null && !allEffects.Contains(newEffect))
				{
					newEffect.Initialise(this);
					newEffects.Add(newEffect);
				}
			}
			
			// Sort them so that they're in the right order
			SortEffects(newEffects);
			
			// Add each element
			group.effects.AddRange(newEffects);
			allEffects.AddRange(newEffects);
		}
		
		SortGroups(groupEffects);
		
		// get all the root effects
		List<TimelineEffect> newSingleEffects = new List<TimelineEffect>();
		// Immediate children of the timeline carrying an effect become root effects.
		foreach(Transform child in transform)
		{
			TimelineEffect newEffect = child.gameObject.GetComponent<TimelineEffect>();
			if (newEffect != null && !newSingleEffects.Contains(newEffect))
			{
				newEffect.Initialise(this);
				newSingleEffects.Add(newEffect);
			}
		}
		
		// Sort them so that they're in the right order
		SortEffects(newSingleEffects);
		
		// Add each element
		singleEffects.AddRange(newSingleEffects);
		allEffects.AddRange(newSingleEffects);
	}

    /// <summary>
    /// Raised when a non-looping play reaches its end, before Stop runs.
    /// </summary>
    public event Action OnFinishedPlaying = () => { };

	/// <summary>
	/// Deactivate(true) also hides Hold effects and clears each effect's trigger block.
	/// </summary>
	public void DeactivateAll()
	{
		for (int i = 0; i < allEffects.Count; i++)
		{
			allEffects[i].Deactivate(true);
		}
	}

	public void RemoveEffect(TimelineEffect effect)
	{
		allEffects.RemoveAll(IsNull);
	}
	
	/// <summary>
	/// Unity's overloaded == makes destroyed components equal null, so RemoveAll drops them as
	/// well.
	/// </summary>
	static bool IsNull(TimelineEffect timelineEffect)
	{
		return timelineEffect == null;
	}

	public void RemoveDeletedEffects()
	{
		allEffects.RemoveAll(IsNull);
	}

	/// <summary>
	/// Moves the playhead and samples keyframe effects only; plain effects keep their active state
	/// and lastPlayTime is left unchanged.
	/// </summary>
	public void GotoTime(float time)
	{
		if (!_awaked) { Awake(); }
		
		playTime = time;
		
		for (int i = 0; i < allEffects.Count; i++)
		{
			TimelineEffect effect = allEffects[i];
			if(!effect.ShouldActivate())
			{
				continue;
			}
			
			TL_KeyframeEffect keyEffect = effect as TL_KeyframeEffect;
			if (keyEffect)
			{
				keyEffect.GotoTime(time);
			}
		}
	}
	
	public bool GotoTime(float time, bool syncAnimations)
	{
		if(!_awaked) { Awake(); }
		
		// Times past the end stop the timeline and return false; negative times clamp to 0.
		if(time > totalLength)
		{
			Stop();
			return false;
		}
		
		if(time < 0f)
		{
			time = 0f;
		}

		playTime = time;
		
		if (sortedTimelineEffects == null)
		{
			sortedTimelineEffects = CreateSortedStartStopEvents();
		}

		// Replays every event strictly before time in order: a plain effect with window 1 to 3
		// seeked to 2 is only activated, seeked to 4 it is activated and then deactivated.
		foreach (GotoTimeHelper helper in sortedTimelineEffects)
		{
			if(time > helper.time)
			{
				if (!helper.deactivate)
				{
					helper.timelineEffect.Activate();
				}
				else
				{
					helper.timelineEffect.Deactivate(true);
				}
			}
		}

		return true;
	}
	/// <summary>
	/// Returns the first matching label's time; unknown names or a null list give 0.
	/// </summary>
	public float GetTimeAtLabel( string zLabelName )
	{
		if( _Labels != null )
		{
			for( int i=0; i<_Labels.Count; ++i )
			{
				if( _Labels[i]._Name.Equals(zLabelName) )
					return _Labels[i]._Time;
			}
		}

		return 0;
	}
	public bool HasLabel( string zLabelName )
	{
		if( _Labels != null )
		{
			for( int i=0; i<_Labels.Count; ++i )
			{
				if( _Labels[i]._Name.Equals(zLabelName) )
					return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// A missing label reads as time 0, so a playing timeline reports it as reached.
	/// </summary>
	public bool HasPlayheadReachedLabel( string zLabelName )
	{
		if( !isPlaying )
		{
			return false;
		}
		
		float timeAtLabel = GetTimeAtLabel( zLabelName );
		
		return playTime >= timeAtLabel;
	}
	
	public void GotoLabel( string zLabelName )
	{
		if( _Labels != null )
		{
			for( int i=0; i<_Labels.Count; ++i )
			{
				if( _Labels[i]._Name.Equals(zLabelName) )
				{
					GotoTime( _Labels[i]._Time );
					return;
				}
			}
		}
		
		// Warn unity developer that they are trying to goto a label that doesn't exist
		Debug.LogWarning( "Couldn't find label '" + zLabelName + "' in this timeline!", this );
		// The warning lists every known label before the seek to 0.
		if( _Labels != null )
		{
			foreach( Timeline.Label label in _Labels ) {
				Debug.LogWarning( "  Label : '" + label._Name + "'" );
			}
		}
		GotoTime( 0 );
	}

	/// <summary>
	/// Read-only walk over allEffects, so callers can't add or remove effects through it.
	/// </summary>
	public IEnumerable<TimelineEffect> effects
	{
		get
		{
			foreach (TimelineEffect effect in allEffects)
			{
				yield return effect;
			}
		}
	}

	/// <summary>
	/// Stops an Animation and pauses a ParticleSystem on the effect's object when they exist.
	/// </summary>
	void HoldEffect(TimelineEffect effect)
	{
		if (effect.GetComponent<Animation>() != null)
		{
			effect.GetComponent<Animation>().Stop();
		}
		
		if (effect.GetComponent<ParticleSystem>() != null)
		{
			effect.GetComponent<ParticleSystem>().Pause();
		}
	}

	public float length
	{
		get { return totalLength; }
		set { totalLength = value; }
	}
	public float currentTime
	{
		get { return playTime; }
	}
	public bool isPlaying
	{
		get { return isCurrentlyPlaying; }
	}
	/// <summary>
	/// Real-time stamp of the previous frame, used by the IGNORE_SLOW_MO and IGNORE_PAUSE modes.
	/// </summary>
	private float _lastFrameTime = 0.0f;

	/// <summary>
	/// The playhead runs from 0 to this length, which is also the wrap point for looping.
	/// </summary>
	[SerializeField] private float totalLength = 2.0f;
	[SerializeField] private List<TimelineEffect> allEffects = new List<TimelineEffect>();
	[SerializeField] public List<TimelineEffectGroup> groupEffects = new List<TimelineEffectGroup>();
	[SerializeField] public List<TimelineEffect> singleEffects = new List<TimelineEffect>();
	
	/// <summary>
	/// Per-frame queues filled by UpdateTimelineEffectsAtTime and emptied at the end of Update.
	/// </summary>
	private List<TimelineEffect> _activatedTimelineEffects = new List<TimelineEffect>();
	private List<TimelineEffect> _deactivatedTimelineEffects = new List<TimelineEffect>();

	public bool _Loop = false;
	public SortMode _SortMode = SortMode.ALPHABETICAL;
	public TimeMode _TimeMode = TimeMode.NORMAL;
	public Texture2D _DebugTexture = null;
	public List<Label> _Labels = null;

	private bool _awaked = false;
	private bool _stopAtEnd = false;
	private bool _updating = false;
	private bool _goingToEnd = false;

	public static bool _InAnimationMode = false;
	
	private float _playTime = 0.0f;
	private float playTime
	{
		get
		{
			return _playTime;
		}
		set
		{
			_playTime = value;
		}
	}
	private float lastPlayTime = 0.0f;
	private bool isCurrentlyPlaying = false;

	/// <summary>
	/// Cache of CreateSortedStartStopEvents, null until first built.
	/// </summary>
	private List<GotoTimeHelper> sortedTimelineEffects = null;
}
