/*
 * Holds the ordered keyframes recorded for one GameObject and plays them back onto its transform
 * and active state. StoreCurrentDataAtIndex captures keyframes from the live target, the copy,
 * remove and override methods edit them, and EvaluateProgressAtFrame replays them by blending
 * keyframe i toward i + 1 through the protected EvaluateProgress. Subclasses keep their own
 * keyframe lists and override GetKeyframe and GetKeyframeCount, so base methods that go through
 * those two act on the subclass list. NullOutTargetAndRememberFixupPath and SwitchTarget let a
 * saved timeline be rebound to another object later.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[System.Serializable]
public class TL_KeyframeTarget
{
    /// <summary>
    /// The object keyframes are read from and written to; EvaluateProgress does nothing while it is
    /// missing or destroyed.
    /// </summary>
    [SerializeField]
    protected GameObject _target;
    /// <summary>
    /// Path under a root object, read by the effects' FixupTimelineRelativeToRoot; empty means the
    /// root itself.
    /// </summary>
    [HideInInspector]
    public string _fixupPath;
    
    [SerializeField]
    private List<TL_Keyframe> _keyframes;

    public TL_KeyframeTarget([NotNull] GameObject zGameObject)
    {
        Target = zGameObject;
        _keyframes = new List<TL_Keyframe>();
    }

    public virtual GameObject Target
    {
        get { return _target; }
        set { _target = value; }
    }

    public virtual int GetKeyframeCount() { return _keyframes.Count; }

    public virtual void NullOutTargetAndRememberFixupPath(string fixupPath)
    {
        _target = null;
        _fixupPath = fixupPath;
    }

    public virtual TL_Keyframe GetKeyframe(int zIndex) { return _keyframes[zIndex]; }

    /// <summary>
    /// Captures the target's current state as a keyframe. An index equal to the count appends. A
    /// lower index inserts and shifts later frames up when zInsert is set, and otherwise replaces.
    /// With three frames, index 3 appends, and index 1 with zInsert puts the new frame at 1 and
    /// moves the old one to 2.
    /// </summary>
    public virtual void StoreCurrentDataAtIndex(int zIndex, bool zInsert)
    {
        if (zIndex < 0 || zIndex > _keyframes.Count)
        {
            Debug.Log("Index is out of range [0," + _keyframes.Count + "] : " + zIndex);
            return;
        }

        if (Target == null)
        {
            Debug.Log("You haven't set a target yet, so go away");
            return;
        }

        var frame = CreateKeyframe();
        if (zIndex == _keyframes.Count)
        {            
            _keyframes.Add(frame);
        }
        else if (zInsert)
        {
            _keyframes.Insert(zIndex, frame);
        }
        else
        {
            _keyframes[zIndex] = frame;
        }
    }

    private TL_Keyframe CreateKeyframe()
    {
        var t = Target.transform;

        var frame = new TL_Keyframe();
        frame._Enabled = Target.activeSelf;
        frame._Position = t.localPosition;
        frame._Rotation = t.localEulerAngles;
        frame._Scale = t.localScale;
        return frame;
    }

    /// <summary>
    /// Overwrites position, rotation and scale of an existing keyframe (index below the count) from
    /// any transform, keeping its enabled flag.
    /// </summary>
    public virtual void StoreTransformDataAtIndex(int zIndex, Transform zTransform)
    {
        if (zIndex < 0 || zIndex >= GetKeyframeCount())
        {
            Debug.Log("Index is out of range [0," + _keyframes.Count + "] : " + zIndex);
            return;
        }

        if (Target == null)
        {
            Debug.Log("You haven't set a target yet, so go away");
            return;
        }

        GetKeyframe(zIndex)._Position = zTransform.localPosition;
        GetKeyframe(zIndex)._Rotation = zTransform.localEulerAngles;
        GetKeyframe(zIndex)._Scale = zTransform.localScale;
    }

    /// <summary>
    /// Builds a new keyframe from the source so the two slots never hold the same object; zTo must
    /// already exist, since this replaces rather than appends.
    /// </summary>
    public virtual void CopyKeyframe(int zFrom, int zTo)
    {
        var newframe = new TL_Keyframe(_keyframes[zFrom]);
        _keyframes[zTo] = newframe;
    }

    /// <summary>
    /// Applies up to four tracks picked by zTrackMask: 0 active state, 1 position, 2 rotation, 3
    /// scale. Returns false only when the target is missing.
    /// </summary>
    protected bool EvaluateProgress(TL_Keyframe zFrameFrom, TL_Keyframe zFrameTo, float zProgress, int zTrackMask, bool zZeroZPos)
    {
        if (!Target)
            return false;

        if (TL_Keyframe.IsTrackEnabled(0, zTrackMask))
        {
            // Active state is stepped, not blended: the end frame's value is used only at progress
            // exactly 1.
            Target.SetActive(zProgress == 1 ? zFrameTo._Enabled : zFrameFrom._Enabled);
        }

        var t = Target.transform;

        if (TL_Keyframe.IsTrackEnabled(1, zTrackMask))
        {
            // At progress 0 or below, the start values are set directly. zFrameTo is read only
            // above 0, so a single keyframe can pass null with progress forced to 0.
            var trackPosition = zProgress > 0 ? TL_Extensions.UnClampedLerpTo(zFrameFrom._Position, zFrameTo._Position, zProgress) : zFrameFrom._Position;
            // zZeroZPos keeps the object's current local z and animates only x and y.
            if (zZeroZPos) trackPosition.z = t.localPosition.z;
            t.localPosition = trackPosition;
        }

        if (TL_Keyframe.IsTrackEnabled(2, zTrackMask))
        {
            t.localEulerAngles = zProgress > 0 ? TL_Extensions.UnClampedRotationLerpTo(zFrameFrom._Rotation, zFrameTo._Rotation, zProgress) : zFrameFrom._Rotation;
        }

        if (TL_Keyframe.IsTrackEnabled(3, zTrackMask))
        {
            t.localScale = zProgress > 0 ? TL_Extensions.UnClampedLerpTo(zFrameFrom._Scale, zFrameTo._Scale, zProgress) : zFrameFrom._Scale;
        }
        return true;
    }

    /// <summary>
    /// Plays the segment from keyframe zKeyframe to zKeyframe + 1, so with two or more frames
    /// zKeyframe must be below count - 1. With one frame, progress is forced to 0 and that frame is
    /// applied as is.
    /// </summary>
    public virtual bool EvaluateProgressAtFrame(int zKeyframe, float zProgress, int zTrackMask, bool zZeroZPos)
    {
        var frameFrom = GetKeyframe(zKeyframe);
        TL_Keyframe frameTo = null;
        if (GetKeyframeCount() > 1)
            frameTo = GetKeyframe(zKeyframe + 1);
        else
            zProgress = 0;

        return EvaluateProgress(frameFrom, frameTo, zProgress, zTrackMask, zZeroZPos);
    }

    /// <summary>
    /// Leaves the target in its last recorded pose: the final segment at progress 1, or frame 0
    /// when only one exists.
    /// </summary>
    public virtual void EvaluateProgressAtLastFrame(int zTrackMask)
    {
        if (GetKeyframeCount() > 1)
            EvaluateProgressAtFrame(GetKeyframeCount() - 2, 1, zTrackMask, false);
        else
            EvaluateProgressAtFrame(0, 0, zTrackMask, false);
    }

    /// <summary>
    /// Rebinds the keyframes to another object, keeping the motion but starting it where the new
    /// object stands; keyframe 0 sets the offset, so at least one keyframe is needed.
    /// </summary>
    public virtual void SwitchTarget(GameObject newTarget)
    {
        // Without a current target, the new object's scale is used, which leaves recorded scales
        // unchanged.
        var originalScale = Target != null ? Target.transform.localScale : newTarget.transform.localScale;
        Target = newTarget;
        // Keyframe 0 at (1,0,0) and a new object at (3,2,0) give an offset of (2,2,0), which is
        // added to every keyframe.
        var offsetPosition = Target.transform.localPosition - GetKeyframe(0)._Position;
        var offsetRotation = Target.transform.localEulerAngles - GetKeyframe(0)._Rotation;
        var offsetScale = Target.transform.localScale;

        for (var i = 0; i < GetKeyframeCount(); i++)
        {
            var frame = GetKeyframe(i);

            frame._Position += offsetPosition;
            frame._Rotation += offsetRotation;

            // Scale is rescaled rather than offset: a recorded 2 with old scale 1 and new scale
            // 0.5 becomes 2 / 1 * 0.5 = 1.
            var x = frame._Scale.x / originalScale.x * offsetScale.x;
            var y = frame._Scale.y / originalScale.y * offsetScale.y;
            var z = frame._Scale.z / originalScale.z * offsetScale.z;
            frame._Scale = new Vector3(x, y, z);
        }
    }

    public virtual void RemoveKeyframe(int zIndex)
    {
        _keyframes.RemoveAt(zIndex);
    }

    /// <summary>
    /// Does nothing here; the material and UGUI targets replace a keyframe's RGB and keep its
    /// alpha.
    /// </summary>
    public virtual void OverrideColour(int zIndex, Color zColour)
    {

    }

    /// <summary>
    /// Copies a transform into an existing keyframe without a range check, keeping the enabled
    /// flag.
    /// </summary>
    public virtual void OverrideTransform(int zIndex, Transform zTransform)
    {
        var frame = GetKeyframe(zIndex);

        frame._Position = zTransform.localPosition;
        frame._Rotation = zTransform.localEulerAngles;
        frame._Scale = zTransform.localScale;
    }
}
