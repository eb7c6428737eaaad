/*
 * Records and replays a renderer's material colour, main texture, and UV offset and scale for one
 * object, alongside the transform values kept in every keyframe. The renderer is found when the
 * target is built, on SwitchTarget, and lazily before storing or evaluating, because it is not
 * serialized. Evaluation writes only the material tracks and leaves the transform and active state
 * alone. NullOutTargetAndRememberFixupPath stores the old target's scale so that a later
 * SwitchTarget can rescale keyframes against it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[System.Serializable]
public class TL_MaterialKeyframeTarget : TL_KeyframeTarget
{
	[System.NonSerialized]
	private Renderer _Renderer;

	/// <summary>
	/// Name of the colour property that is read and written; the constructor replaces it with the
	/// first entry of _validColorNames that the shared material has.
	/// </summary>
	[SerializeField]
	public string _ColorName = "_Color";

	/// <summary>
	/// Checked in this order, so a material with both _Color and _TintColor uses _Color; when the
	/// material has none of them, _Color is kept.
	/// </summary>
	private static string[] _validColorNames = { "_Color", "_TintColor", "_SpecColor", "_Emission", "_ReflectColor" };

	[SerializeField]
	private List<TL_MaterialKeyframe> _materialKeyframes;
    /// <summary>
    /// Set by NullOutTargetAndRememberFixupPath and cleared by SwitchTarget, so the remembered
    /// scale is used for one switch only.
    /// </summary>
    [SerializeField]
    private bool _useFixupScale;
    [SerializeField]
    private Vector3 _scaleOfNulledOutTargetForFixup = Vector3.one;

	public TL_MaterialKeyframeTarget ([NotNull] GameObject zTarget)
        : base(zTarget)
	{
		if (zTarget == null)
		{
			_Renderer = null;
		}
		else
		{
			GetRenderer();
		}

		if (_Renderer != null && _Renderer.sharedMaterial != null)
		{
			foreach (var name in _validColorNames)
			{
				if (_Renderer.sharedMaterial.HasProperty(name))
				{
					_ColorName = name;
					break;
				}
			}
		}

		_materialKeyframes = new List<TL_MaterialKeyframe>();
	}

	public virtual Renderer Renderer { get { return _Renderer; } set { _Renderer = value; } }
	public override int GetKeyframeCount() { return _materialKeyframes.Count; }

	public override TL_Keyframe GetKeyframe(int zIndex) { return _materialKeyframes[zIndex]; }

	public void GetRenderer()
	{
	    if (Target)
	    {
	        _Renderer = Target.GetComponent<Renderer>();

	    }
	}

	/// <summary>
	/// Follows the same index rules as the base method. Transform values are captured too so
	/// SwitchTarget can offset them, and material fields stay at their defaults when the target has
	/// no renderer.
	/// </summary>
	public override void StoreCurrentDataAtIndex(int zIndex, bool zInsert)
	{
		if (zIndex < 0 || zIndex > _materialKeyframes.Count)
		{
			Debug.Log ("Index is out of range [0," + _materialKeyframes.Count + "] : " + zIndex);
			return;
		}

		if (Target == null)
		{
			Debug.Log("You haven't set a target yet, so go away");
			return;
		}

        var t = Target.transform;
        
        var frame = new TL_MaterialKeyframe();
        frame._Enabled = Target.activeSelf;
        frame._Position = t.localPosition;
        frame._Rotation = t.localEulerAngles;
        frame._Scale = t.localScale;

        if (_Renderer == null)
		{
			GetRenderer();
		}

		if (_Renderer != null)
		{
			// Reads the shared material, or the renderer's own material when no shared one is set.
			var material = _Renderer.sharedMaterial;

			if (material == null)
			{
				material = _Renderer.material;
			}

			if (!string.IsNullOrEmpty(_ColorName) && material.HasProperty(_ColorName))
			{
				frame._Color = material.GetColor(_ColorName);
			}
			else
			{
				// White is stored when the colour property is unnamed or absent from the material.
				frame._Color = Color.white;
			}

			frame._Texture = material.mainTexture;
			frame._UVOffset = material.mainTextureOffset;
			frame._UVScale = material.mainTextureScale;
		}

		if (zIndex == _materialKeyframes.Count)
		{
			_materialKeyframes.Add(frame);
		}
		else if (zInsert)
		{
			_materialKeyframes.Insert(zIndex, frame);
		}
		else
		{
			_materialKeyframes[zIndex] = frame;
		}
    }

    public override void CopyKeyframe(int zFrom, int zTo)
	{
		var newframe = new TL_MaterialKeyframe(_materialKeyframes[zFrom]);
		_materialKeyframes[zTo] = newframe;
	}

	/// <summary>
	/// Writes to the renderer's own material. With one keyframe, progress is forced to 0 and only
	/// frameFrom is read. Returns true in every case, even with no renderer.
	/// </summary>
	public override bool EvaluateProgressAtFrame(int zKeyframe, float zProgress, int zTrackMask, bool zZeroZPos)
    {
        var frameFrom = _materialKeyframes[zKeyframe];
        TL_MaterialKeyframe frameTo = null;
        if (GetKeyframeCount() > 1) 
            frameTo = _materialKeyframes[zKeyframe + 1];
        else
            zProgress = 0;

         // Feeds the stepped texture track: the end frame's texture appears only at progress
         // exactly 1.
         var frame = zProgress == 1 ? frameTo : frameFrom;

        // Not serialized, so it is fetched here too when the target was loaded.
        if (_Renderer == null)
		{
			GetRenderer();
		}

        if (_Renderer != null)
		{            
			var material = _Renderer.material;

			if (TL_Keyframe.IsTrackEnabled((int)TL_MaterialKeyframe.eTracks.COLOR, zTrackMask) && !string.IsNullOrEmpty(_ColorName))
			{
				if (zProgress > 0)
				{
					// Color.Lerp clamps progress to 0..1; at 0 or below, the start colour is set
					// directly.
					material.SetColor(_ColorName, Color.Lerp(frameFrom._Color, frameTo._Color, zProgress));
				}
				else
				{
					material.SetColor(_ColorName, frameFrom._Color);
				}
			}

			if (TL_Keyframe.IsTrackEnabled((int)TL_MaterialKeyframe.eTracks.TEXTURE, zTrackMask))
			{
                material.mainTexture = frame._Texture;
			}

			if (TL_Keyframe.IsTrackEnabled((int)TL_MaterialKeyframe.eTracks.UV_OFFSET, zTrackMask))
			{
				if (zProgress > 0)
				{
					material.mainTextureOffset = TL_Extensions.UnClampedLerpTo(frameFrom._UVOffset, frameTo._UVOffset, zProgress);
				}
				else
				{
					material.mainTextureOffset = frameFrom._UVOffset;
				}
			}

			if (TL_Keyframe.IsTrackEnabled((int)TL_MaterialKeyframe.eTracks.UV_SCALE, zTrackMask))
			{
				if (zProgress > 0)
				{
					material.mainTextureScale = TL_Extensions.UnClampedLerpTo(frameFrom._UVScale, frameTo._UVScale, zProgress);
				}
				else
				{
					material.mainTextureScale = frameFrom._UVScale;
				}
			}
		}
        return true;
    }

    /// <summary>
    /// The target must still be set, since its scale is read before the base clears it.
    /// </summary>
    public override void NullOutTargetAndRememberFixupPath(string fixupPath)
    {
        _scaleOfNulledOutTargetForFixup = Target.transform.localScale;
        _useFixupScale = true;
        base.NullOutTargetAndRememberFixupPath(fixupPath);
    }

    /// <summary>
    /// The scale compared against is, in order, the current target's, the one remembered when it
    /// was nulled out, or the new target's. A remembered scale of 2, a new scale of 1 and a
    /// recorded scale of 4 give 4 / 2 * 1 = 2.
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
        Target = newTarget;
        // The renderer is fetched from the new target before any evaluation uses it.
        GetRenderer();

        var offsetPosition = Target.transform.localPosition - _materialKeyframes[0]._Position;
        var offsetRotation = Target.transform.localEulerAngles - _materialKeyframes[0]._Rotation;
        var offsetScale = Target.transform.localScale;

        for (int i = 0; i < _materialKeyframes.Count; i++)
        {
            _materialKeyframes[i]._Position += offsetPosition;
            _materialKeyframes[i]._Rotation += offsetRotation;

            var x = _materialKeyframes[i]._Scale.x/originalScale.x*offsetScale.x;
            var y = _materialKeyframes[i]._Scale.y/originalScale.y*offsetScale.y;
            var z = _materialKeyframes[i]._Scale.z/originalScale.z*offsetScale.z;
            _materialKeyframes[i]._Scale = new Vector3(x, y, z);
        }

        _useFixupScale = false;
	}

	public override void RemoveKeyframe(int zIndex)
	{
		_materialKeyframes.RemoveAt(zIndex);
	}

	public override void OverrideColour(int zIndex, Color zColour)
	{
		// Takes RGB from the palette colour but keeps the stored alpha: a stored (1,1,1,0.5) given
		// red becomes (1,0,0,0.5).
		_materialKeyframes [zIndex]._Color = new Color (zColour.r, zColour.g, zColour.b, _materialKeyframes [zIndex]._Color.a);
	}
}
