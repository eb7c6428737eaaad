using System;
using System.Collections.Generic;

/// <summary>
/// Plays recorded keyframes on its targets. _KeyInfoList holds the timeline time of each keyframe
/// index, shared by every target. The timeline samples it every frame instead of switching it on
/// and off.
/// </summary>
public class TL_KeyframeEffect : TimelineEffect
{
	[Serializable]
	public class KeyInfo
	{
		public float mTime;
	}

	public List<KeyInfo> _KeyInfoList = new List<KeyInfo>();
	public int _TrackMask = -1;
	public bool _ZeroZPos = false;

	public virtual int GetTargetCount() { return 0; }
	public virtual TL_KeyframeTarget GetTargetObject(int zIndex) { return null; }
	public virtual bool CanUseColourPalette { get { return false; } }

	public virtual void OnPlayFromStart()
	{
	}

	/// <summary>
	/// Between key i and i + 1 the progress is the fraction of that gap elapsed. Before the first
	/// key the first frame is applied; from the last key on, the final frame.
	/// </summary>
	public void GotoTime(float zTime)
	{
		int count = _KeyInfoList.Count;
		if (count == 0)
		{
			return;
		}

		if (zTime >= _KeyInfoList[count - 1].mTime)
		{
			SampleFinalFrame();
			return;
		}

		int key = 0;
		float progress = 0;
		if (zTime > _KeyInfoList[0].mTime)
		{
			while (zTime >= _KeyInfoList[key + 1].mTime)
			{
				key++;
			}
			progress = (zTime - _KeyInfoList[key].mTime) / (_KeyInfoList[key + 1].mTime - _KeyInfoList[key].mTime);
		}

		for (int i = 0; i < GetTargetCount(); i++)
		{
			GetTargetObject(i).EvaluateProgressAtFrame(key, progress, _TrackMask, _ZeroZPos);
		}
	}

	public void SampleFinalFrame()
	{
		if (_KeyInfoList.Count == 0)
		{
			return;
		}

		for (int i = 0; i < GetTargetCount(); i++)
		{
			GetTargetObject(i).EvaluateProgressAtLastFrame(_TrackMask);
		}
	}

	/// <summary>
	/// Only clears the condition latch: stopping or looping a timeline leaves keyframed objects in
	/// their sampled state.
	/// </summary>
	public override void Deactivate(bool reset)
	{
		_dontTriggerUntilReset = false;
	}
}
