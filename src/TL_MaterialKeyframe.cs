/*
 * Extends the base keyframe with a material colour, a main texture, and that texture's UV offset
 * and scale, and names the four material tracks.
 */
using UnityEngine;

[System.Serializable]
public class TL_MaterialKeyframe : TL_Keyframe
{
	/// <summary>
	/// Numbered from 0 and counted by NUM_TRACKS, which gives 4; the material target reads these
	/// indices on their own, apart from the base transform tracks.
	/// </summary>
	public enum eTracks
	{
		COLOR,
		TEXTURE,
		UV_OFFSET,
		UV_SCALE,
		NUM_TRACKS // must be the last track
	}

	public Color _Color;
	public Texture _Texture;
	public Vector2 _UVOffset;
	public Vector2 _UVScale;

	public TL_MaterialKeyframe() {}

	public TL_MaterialKeyframe(TL_MaterialKeyframe zKeyframeToCopy) : base(zKeyframeToCopy)
	{
		_Color = zKeyframeToCopy._Color;
		_Texture = zKeyframeToCopy._Texture;
		_UVOffset = zKeyframeToCopy._UVOffset;
		_UVScale = zKeyframeToCopy._UVScale;
	}

	/// <summary>
	/// Hides the base static method rather than overriding it, so the result depends on which class
	/// the call names.
	/// </summary>
	public static new int GetNumTracks()
	{
		return (int)eTracks.NUM_TRACKS;
	}

	public static new string GetTrackName(int zTrack)
	{
		switch ((eTracks)zTrack)
		{
			case eTracks.COLOR:			return "Color";
			case eTracks.TEXTURE:		return "Texture";
			case eTracks.UV_OFFSET:		return "UV Offset";
			case eTracks.UV_SCALE:		return "UV Scale";
		}

		return "unknown";
	}
}
