/*
 * Holds a serialized list of camera keyframe targets and exposes them by index through
 * GetTargetCount and GetTargetObject; FixupTimeline rebinds them to new objects in list order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays keyframes on camera objects.
/// </summary>
public class TL_CameraKeyframeEffect : TL_KeyframeEffect
{
	[SerializeField]
	private List<TL_CameraKeyframeTarget> _CameraTargetObjects = new List<TL_CameraKeyframeTarget>();

	public override int GetTargetCount() { return _CameraTargetObjects.Count; }
	public override TL_KeyframeTarget GetTargetObject(int zIndex) { return _CameraTargetObjects[zIndex]; }

	/// <summary>
	/// Object i goes to target i, so objects may not outnumber the targets (the list indexer
	/// throws); targets past objects.Length keep their current object.
	/// </summary>
	public virtual void FixupTimeline(params GameObject[] objects)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			_CameraTargetObjects[i].SwitchTarget(objects[i]);
		}
	}
}
