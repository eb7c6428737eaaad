/*
 * Camera keyframe effect whose targets are virtual camera keyframe targets, handed to the shared
 * effect code through GetTargetCount and GetTargetObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class TL_VirtualCameraEffect : TL_CameraKeyframeEffect
{
    [SkipPrefabCheck]
    [HideInInspector]
    [SerializeField]
    private List<TL_VirtualCameraKeyframeTarget> _CameraVirtualTargets = new List<TL_VirtualCameraKeyframeTarget>();

    public override int GetTargetCount() { return _CameraVirtualTargets.Count; }

    public override TL_KeyframeTarget GetTargetObject(int zIndex)
    {
        if (_CameraVirtualTargets != null)
            return _CameraVirtualTargets[zIndex];
        else
            return null;
    }

    /// <summary>
    /// Rebinds target i to objects[i]; the array must not be longer than the target list.
    /// </summary>
    public override void FixupTimeline(params GameObject[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            _CameraVirtualTargets[i].SwitchTarget(objects[i]);
        }     
    }          
}
