using UnityEngine;

/// <summary>
/// Lerps that do not clamp the progress, so values outside 0..1 overshoot.
/// </summary>
public static class TL_Extensions
{
	public static Vector3 UnClampedLerpTo(this Vector3 zFrom, Vector3 zTo, float zProgress)
	{
		return zFrom + (zTo - zFrom) * zProgress;
	}

	public static Vector2 UnClampedLerpTo(this Vector2 zFrom, Vector2 zTo, float zProgress)
	{
		return zFrom + (zTo - zFrom) * zProgress;
	}

	/// <summary>
	/// Euler angles; each axis turns the short way round, so 350 to 10 passes through 0.
	/// </summary>
	public static Vector3 UnClampedRotationLerpTo(this Vector3 zFrom, Vector3 zTo, float zProgress)
	{
		return new Vector3(zFrom.x + ShortAngle(zFrom.x, zTo.x) * zProgress,
			zFrom.y + ShortAngle(zFrom.y, zTo.y) * zProgress,
			zFrom.z + ShortAngle(zFrom.z, zTo.z) * zProgress);
	}

	private static float ShortAngle(float zFrom, float zTo)
	{
		float delta = (zTo - zFrom) % 360f;
		if (delta > 180f) delta -= 360f;
		else if (delta < -180f) delta += 360f;
		return delta;
	}
}
