using UnityEngine;

/// <summary>
/// Keyframe target on a camera object; plays the base visibility and transform tracks.
/// </summary>
[System.Serializable]
public class TL_CameraKeyframeTarget : TL_KeyframeTarget
{
	public Camera _Camera;

	public TL_CameraKeyframeTarget(GameObject zTarget)
		: base(zTarget)
	{
		if (zTarget != null)
		{
			_Camera = zTarget.GetComponent<Camera>();
		}
	}
}
