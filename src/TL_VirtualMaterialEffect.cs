/*
 * Material keyframe effect whose targets are virtual, key-based entries kept in its own serialized
 * list, which FixupTimeline can point at new objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class TL_VirtualMaterialEffect : TL_MaterialKeyframeEffect
{
	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	[SkipPrefabCheck]
	List<TL_VirtualMaterialKeyframeTarget> _MaterialVirtualTargets = new List<TL_VirtualMaterialKeyframeTarget>();

    override
    public int GetTargetCount()
    {
        return _MaterialVirtualTargets.Count;
    }

    override
    public TL_KeyframeTarget GetTargetObject( int zIndex )
    {
        return _MaterialVirtualTargets != null ? _MaterialVirtualTargets[zIndex] : null;
    }
    
	override
    public void FixupTimeline( params GameObject[] objects )
    {
        // Objects map to targets by position: objects[0] retargets the first entry, objects[1] the
        // second, and so on.
        for ( int i = 0; i < objects.Length; ++i )
		{
			_MaterialVirtualTargets[i].SwitchTarget( objects[i] );
		}
    }
}
