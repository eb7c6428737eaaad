/*
 * Component that owns the material keyframe targets and hands them to the shared keyframe effect
 * code through GetTargetCount and GetTargetObject. Its fixup methods rebind each target in one of
 * three ways: to objects given directly, to an object found by the target's stored path under one
 * root, or to an object at the same relative path under a second root. OnPlayFromStart runs the
 * base start first, then refreshes each target's renderer and passes its material to
 * TimelineMaterialManager before playback.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Timeline/Material Keyframe Effect")]
public class TL_MaterialKeyframeEffect : TL_KeyframeEffect
{
    [HideInInspector]
    [SerializeField]
    private List<TL_MaterialKeyframeTarget> _MaterialTargetObjects = new List<TL_MaterialKeyframeTarget>();

    public override int GetTargetCount() { return _MaterialTargetObjects.Count; }
    public override TL_KeyframeTarget GetTargetObject(int zIndex) { if (_MaterialTargetObjects != null) return _MaterialTargetObjects[zIndex]; else return null; }
    public override bool CanUseColourPalette { get { return true; } }

    /// <summary>
    /// Pairs objects[i] with target i, so no more objects than targets may be passed.
    /// </summary>
    public virtual void FixupTimeline(params GameObject[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            _MaterialTargetObjects[i].SwitchTarget(objects[i]);
        }
    }

    public virtual void FixupTimelineRelativeToRoot(GameObject root)
    {
        foreach (var target in _MaterialTargetObjects)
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
    /// Every target still needs its Target here, because that object's path relative to sourceRoot
    /// is looked up again under targetRoot.
    /// </summary>
    public virtual void FixupTimelineRelativeToTwoRoots(GameObject sourceRoot, GameObject targetRoot)
    {
        foreach (var target in _MaterialTargetObjects)
        {
            var relativePath = GameObjectUtils.GetRelativePath(sourceRoot.transform, target.Target.transform);
            target.SwitchTarget(targetRoot.transform.Find(relativePath).gameObject);
        }
    }

    public override void OnPlayFromStart()
    {
        base.OnPlayFromStart();
        foreach (var t in _MaterialTargetObjects)
        {
            // The renderer is not serialized, so it is fetched again before its material is read.
            t.GetRenderer();
            TimelineMaterialManager.Instance.AddMaterial(t.Renderer.material);
        }
    }
}
