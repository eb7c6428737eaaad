using System;
using UnityEngine;

/// <summary>
/// One recorded state of a target. Tracks: 0 visibility, 1 position, 2 rotation, 3 scale, each a
/// bit in a track mask.
/// </summary>
[Serializable]
public class TL_Keyframe
{
	public bool _Enabled = true;
	public Vector3 _Position;
	public Vector3 _Rotation;
	public Vector3 _Scale = Vector3.one;

	public TL_Keyframe() {}

	public TL_Keyframe(TL_Keyframe zKeyframeToCopy)
	{
		_Enabled = zKeyframeToCopy._Enabled;
		_Position = zKeyframeToCopy._Position;
		_Rotation = zKeyframeToCopy._Rotation;
		_Scale = zKeyframeToCopy._Scale;
	}

	public static bool IsTrackEnabled(int zTrack, int zTrackMask)
	{
		return (zTrackMask & (1 << zTrack)) != 0;
	}

	public static int GetNumTracks()
	{
		return 4;
	}

	public static string GetTrackName(int zTrack)
	{
		switch (zTrack)
		{
			case 0:	return "Enabled";
			case 1:	return "Position";
			case 2:	return "Rotation";
			case 3:	return "Scale";
		}

		return "unknown";
	}
}
