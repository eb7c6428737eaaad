/*
 * Records and replays a UI element's graphic colour, image sprite and fill, canvas group alpha,
 * and rect transform anchors and size, on top of the base transform and active-state tracks.
 * Components are cached when the target is built and refreshed when it is switched, and keyframes
 * capture only the components found, leaving other fields at their defaults.
 * EvaluateProgressAtFrame first applies the base tracks through EvaluateProgress and stops if the
 * target is gone. It then sets each UI track that the mask enables and whose component exists.
 * NullOutTargetAndRememberFixupPath and SwitchTarget work together to rescale keyframes when a
 * timeline is rebound.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TL_UGUIKeyframeTarget : TL_KeyframeTarget
{
    /// <summary>
    /// Cached components; any left null skips its fields on capture and its tracks on playback.
    /// </summary>
    [SerializeField]
    public ICanvasElement _CanvasElement;
    [SerializeField]
    public Graphic _Graphic;
    [SerializeField]
    public RectTransform _RectTransform;
    [SerializeField]
    public Image _Image;
    [SerializeField]
    public CanvasGroup _CanvasGroup;

    /// <summary>
    /// This target's keyframes; GetKeyframe and GetKeyframeCount read this list, so inherited
    /// helpers use it too.
    /// </summary>
    [SerializeField]
    private List<TL_UGUIKeyframe> _nguikeyframes;
    /// <summary>
    /// Set when the target is nulled out and cleared by SwitchTarget, so the remembered scale
    /// serves one switch.
    /// </summary>
    [SerializeField]
    private bool _useFixupScale;
    [SerializeField]
    private Vector3 _scaleOfNulledOutTargetForFixup = Vector3.one;

    /// <summary>
    /// The Image is looked up only when the object also has an ICanvasElement.
    /// </summary>
    public TL_UGUIKeyframeTarget([NotNull] GameObject zTarget)
        : base(zTarget)
    {
        if (zTarget == null)
        {
            _CanvasElement = null;      
            _Image = null;
            _CanvasGroup = null;
            _RectTransform = null;
            _Graphic = null;
        }
        else
        {
            _CanvasElement = zTarget.GetComponent<ICanvasElement>();
            if (_CanvasElement != null)
            {
                _Image = zTarget.GetComponent<Image>();     
            }
            _CanvasGroup = zTarget.GetComponent<CanvasGroup>();
            _RectTransform = zTarget.GetComponent<RectTransform>();
            _Graphic = zTarget.GetComponent<Graphic>();
        }

        _nguikeyframes = new List<TL_UGUIKeyframe>();
    }

    public virtual ICanvasElement CanvasElement { get { return _CanvasElement; } set { _CanvasElement = value; } }
    public virtual Graphic Graphic { get { return _Graphic; } set { _Graphic = value; } }
    public RectTransform RectTransform { get { return _RectTransform; } set { _RectTransform = value; } }
    public virtual Image Image { get { return _Image; } set { _Image = value; } }
    public virtual CanvasGroup CanvasGroup { get { return _CanvasGroup; } set { _CanvasGroup = value; } }
    public override int GetKeyframeCount() { return _nguikeyframes.Count; }
    public override TL_Keyframe GetKeyframe(int zIndex) { return _nguikeyframes[zIndex]; }

    /// <summary>
    /// The index may run from 0 to the count. The count appends, and a lower index inserts and
    /// shifts later frames when zInsert is set, otherwise it replaces.
    /// </summary>
    public override void StoreCurrentDataAtIndex(int zIndex, bool zInsert)
    {
        if (zIndex < 0 || zIndex > _nguikeyframes.Count)
        {
            Debug.Log("Index is out of range [0," + _nguikeyframes.Count + "] : " + zIndex);
            return;
        }

        if (Target == null)
        {
            Debug.Log("You haven't set a target yet, so go away");
            return;
        }

        var frame = CreateKeyframe();
        if (zIndex == _nguikeyframes.Count)
        {
            _nguikeyframes.Add(frame);
        }
        else if (zInsert)
        {
            _nguikeyframes.Insert(zIndex, frame);
        }
        else
        {
            _nguikeyframes[zIndex] = frame;
        }
    }

    /// <summary>
    /// Transform and active state are captured every time; each UI field is captured only when its
    /// component exists.
    /// </summary>
    private TL_UGUIKeyframe CreateKeyframe()
    {
        var t = Target.transform;

        var frame = new TL_UGUIKeyframe();
        frame._Enabled = Target.activeSelf;
        frame._Position = t.localPosition;
        frame._Rotation = t.localEulerAngles;
        frame._Scale = t.localScale;

        if (_Graphic != null)
        {
            frame._Color = _Graphic.color;
        }
        if (_Image != null)
        {
            frame._Sprite = _Image.sprite;
            frame._SpriteFill = _Image.fillAmount;
        }
        if (_CanvasGroup != null)
        {
            frame._GroupAlpha = _CanvasGroup.alpha;
        }
        if (_RectTransform != null)
        {
            frame._AnchorMinPos = _RectTransform.anchorMin;
            frame._AnchorMaxPos = _RectTransform.anchorMax;
            frame._SizeDelta = _RectTransform.sizeDelta;
        }

        return frame;
    }

    /// <summary>
    /// A new keyframe is built from the source so two slots never share one; zTo must already
    /// exist.
    /// </summary>
    public override void CopyKeyframe(int zFrom, int zTo)
    {
        var newframe = new TL_UGUIKeyframe(_nguikeyframes[zFrom]);
        _nguikeyframes[zTo] = newframe;
    }

    public override bool EvaluateProgressAtFrame(int zKeyframe, float zProgress, int zTrackMask, bool zZeroZPos)
    {
        var frameFrom = _nguikeyframes[zKeyframe];
        // A single keyframe is both ends, so the fill and rect lerps below hold it.
        TL_UGUIKeyframe frameTo = frameFrom;
        if (GetKeyframeCount() > 1)
            frameTo = _nguikeyframes[zKeyframe + 1];
        else
            zProgress = 0;

        // Applies the active, position, rotation and scale tracks; false means the target is
        // missing, and the UI tracks are then skipped.
        var result = EvaluateProgress(frameFrom, frameTo, zProgress, zTrackMask, zZeroZPos);

        if (!result) return false;

        // Feeds the stepped sprite track: the end frame's sprite is used only at progress exactly
        // 1.
        var frame = zProgress == 1 ? frameTo : frameFrom;

        if (_Graphic != null && TL_Keyframe.IsTrackEnabled((int)TL_UGUIKeyframe.eTracks.COLOR, zTrackMask))
        {
            if (zProgress > 0)
            {
                // Color.Lerp clamps progress to 0..1; at 0 or below, the start colour is set
                // directly.
                _Graphic.color = Color.Lerp(frameFrom._Color, frameTo._Color, zProgress);
            }
            else
            {
                _Graphic.color = frameFrom._Color;
            }
        }

        if (_Image != null)
        {
            if (TL_Keyframe.IsTrackEnabled((int)TL_UGUIKeyframe.eTracks.SPRITE, zTrackMask) && (_Image != null))
            {
                _Image.sprite = frame._Sprite;
            }

            if (TL_Keyframe.IsTrackEnabled((int)TL_UGUIKeyframe.eTracks.SPRITE_FILL, zTrackMask) && (_Image != null))
            {
                // Fill and rect values use plain Lerp even at progress 0. Mathf.Lerp and
                // Vector2.Lerp clamp progress to 0..1.
                _Image.fillAmount = Mathf.Lerp(frameFrom._SpriteFill, frameTo._SpriteFill, zProgress);
            }
        }

        if (_RectTransform != null && TL_Keyframe.IsTrackEnabled((int)TL_UGUIKeyframe.eTracks.RECT_TRANSFORM, zTrackMask))
        {
            RectTransform.anchorMin = Vector2.Lerp(frameFrom._AnchorMinPos, frameTo._AnchorMinPos, zProgress);
            RectTransform.anchorMax = Vector2.Lerp(frameFrom._AnchorMaxPos, frameTo._AnchorMaxPos, zProgress);
            RectTransform.sizeDelta = Vector2.Lerp(frameFrom._SizeDelta, frameTo._SizeDelta, zProgress);
        }

        // At progress 0 or below, the start alpha is set directly instead of blended.
        if (TL_Keyframe.IsTrackEnabled((int)TL_UGUIKeyframe.eTracks.GROUPALPHA, zTrackMask) && (_CanvasGroup != null))
        {
            if (zProgress > 0)
            {
                _CanvasGroup.alpha = Mathf.Lerp(frameFrom._GroupAlpha, frameTo._GroupAlpha, zProgress);
            }
            else
            {
                _CanvasGroup.alpha = frameFrom._GroupAlpha;
            }
        }

        return true;
    }

    public override void NullOutTargetAndRememberFixupPath(string fixupPath)
    {
        // The target must still be set here; its scale is kept for the next SwitchTarget.
        _scaleOfNulledOutTargetForFixup = Target.transform.localScale;
        _useFixupScale = true;
        base.NullOutTargetAndRememberFixupPath(fixupPath);
    }

    /// <summary>
    /// Scale is compared against the current target's, else the remembered one, else the new
    /// target's. With a remembered 2, a new 0.5 and a recorded 1, the result is 1 / 2 * 0.5 = 0.25.
    /// </summary>
    public override void SwitchTarget(GameObject newTarget)
    {
        var originalScale = newTarget.transform.localScale;
        if (Target != null)
        {
            originalScale = Target.transform.localScale;
        }
        else if (_useFixupScale)
        {
            originalScale = _scaleOfNulledOutTargetForFixup;
        }
        
		// The UI components are looked up again on the new target.
		Target = newTarget;
        _Image = Target.GetComponent<Image>();

        if (_Image != null)
        {
            // Every keyframe takes the new image's current sprite, so the sprite track then
            // replays that one sprite.
            foreach (var frame in _nguikeyframes)
            {
                frame._Sprite = _Image.sprite;
            }
        }

        _CanvasGroup = Target.GetComponent<CanvasGroup>();
        _Graphic = Target.GetComponent<Graphic>();
        _RectTransform = Target.GetComponent<RectTransform>();

        // Offsets come from keyframe 0, so at least one keyframe is needed. Keyframe 0 at (0,10,0)
        // and a new target at (5,10,0) shift every keyframe by (5,0,0).
        var offsetPosition = Target.transform.localPosition - _nguikeyframes[0]._Position;
        var offsetRotation = Target.transform.localEulerAngles - _nguikeyframes[0]._Rotation;
        var offsetScale = Target.transform.localScale;

        for (int i = 0; i < _nguikeyframes.Count; i++)
        {
            _nguikeyframes[i]._Position += offsetPosition;
            _nguikeyframes[i]._Rotation += offsetRotation;

            var x = _nguikeyframes[i]._Scale.x / originalScale.x * offsetScale.x;
            var y = _nguikeyframes[i]._Scale.y / originalScale.y * offsetScale.y;
            var z = _nguikeyframes[i]._Scale.z / originalScale.z * offsetScale.z;
            _nguikeyframes[i]._Scale = new Vector3(x, y, z);
        }
        _useFixupScale = false;
    }

    public override void RemoveKeyframe(int zIndex)
    {
        _nguikeyframes.RemoveAt(zIndex);
    }

    public override void OverrideColour(int zIndex, Color zColour)
    {
        // The palette colour replaces RGB while the stored alpha is kept.
        _nguikeyframes[zIndex]._Color = new Color(zColour.r, zColour.g, zColour.b, _nguikeyframes[zIndex]._Color.a);
    }
}
