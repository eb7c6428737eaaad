/*
 * Extends the base keyframe with UGUI values (sprite, colour, group alpha, rect anchors and size,
 * image fill) and names their tracks.
 */
using UnityEngine;

[System.Serializable]
public class TL_UGUIKeyframe : TL_Keyframe
{
    /// <summary>
    /// Numbered from 4 so these follow the base tracks 0..3 within one mask; NUM_TRACKS comes out
    /// as 9.
    /// </summary>
    public enum eTracks
    {
        SPRITE = 4,
        COLOR = 5,
        GROUPALPHA = 6,
        RECT_TRANSFORM = 7,
        SPRITE_FILL = 8,
        NUM_TRACKS // must be last track
    }

    public Color _Color;
    public float _GroupAlpha;
    public Sprite _Sprite;
    public Vector2 _AnchorMinPos;
    public Vector2 _AnchorMaxPos;
    public Vector2 _SizeDelta;
    public float _SpriteFill;

    public TL_UGUIKeyframe() {}

    public TL_UGUIKeyframe(TL_UGUIKeyframe zKeyframeToCopy) : base(zKeyframeToCopy)
    {
        _Sprite = zKeyframeToCopy._Sprite;
        _Color = zKeyframeToCopy._Color;
        _GroupAlpha = zKeyframeToCopy._GroupAlpha;
        _AnchorMinPos = zKeyframeToCopy._AnchorMinPos;
        _AnchorMaxPos = zKeyframeToCopy._AnchorMaxPos;
        _SizeDelta = zKeyframeToCopy._SizeDelta;
        _SpriteFill = zKeyframeToCopy._SpriteFill;
    }

	public static new int GetNumTracks()
	{
		return (int)eTracks.NUM_TRACKS;
	}

	/// <summary>
	/// The base class names indices below 4; any other value not listed gives "unknown".
	/// </summary>
	public static new string GetTrackName(int zTrack)
	{
        if (zTrack < 4) return TL_Keyframe.GetTrackName(zTrack);

		switch ((eTracks)zTrack)
		{
			case eTracks.SPRITE:			return "Sprite";
			case eTracks.COLOR:				return "Color";
			case eTracks.GROUPALPHA:		return "Group Alpha";
			case eTracks.RECT_TRANSFORM:	return "Rect Transform";
            case eTracks.SPRITE_FILL:       return "Sprite Fill";
		}

		return "unknown";
	}
}
