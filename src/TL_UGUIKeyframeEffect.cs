/*
 * Component that owns the UGUI keyframe targets and hands them to the shared effect code through
 * GetTargetCount and GetTargetObject. It rebinds targets in the same three ways as the material
 * effect: by position in an array, by each target's stored path under a root, or by the same
 * relative path under another root.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Timeline/UGUI Keyframe Effect")]
public class TL_UGUIKeyframeEffect : TL_KeyframeEffect
{
    [SerializeField]
    private List<TL_UGUIKeyframeTarget> _UGUITargetObjects = new List<TL_UGUIKeyframeTarget>();

    public override int GetTargetCount() { return _UGUITargetObjects.Count; }
    public override TL_KeyframeTarget GetTargetObject(int zIndex) { if (_UGUITargetObjects != null) return _UGUITargetObjects[zIndex]; else return null; }
    public override bool CanUseColourPalette { get { return true; } }

    /// <summary>
    /// objects[i] goes to target i, so passing more objects than targets indexes past the list.
    /// </summary>
    public virtual void FixupTimeline(params GameObject[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            _UGUITargetObjects[i].SwitchTarget(objects[i]);
        }
    }

    public virtual void FixupTimelineRelativeToRoot(GameObject root)
    {
        foreach (var target in _UGUITargetObjects)
        {
            if (string.IsNullOrEmpty(target._fixupPath))
            {
                target.SwitchTarget(root);
            }
            else if (root.transform.Find(target._fixupPath) != null)
            {
                // A target whose path is missing under this root is skipped.
                target.SwitchTarget(root.transform.Find(target._fixupPath).gameObject);
            }
        }
    }

    /// <summary>
    /// Each target needs its current Target, whose path from sourceRoot is found again under
    /// targetRoot.
    /// </summary>
    public virtual void FixupTimelineRelativeToTwoRoots(GameObject sourceRoot, GameObject targetRoot)
    {
        foreach (var target in _UGUITargetObjects)
        {
            var relativePath = GameObjectUtils.GetRelativePath(sourceRoot.transform, target.Target.transform);
            target.SwitchTarget(targetRoot.transform.Find(relativePath).gameObject);
        }
    }        
}
