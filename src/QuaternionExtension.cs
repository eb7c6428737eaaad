/*
 * Gives a rotation's forward, up and right directions by rotating Unity's unit axis vectors.
 */
using UnityEngine;

public static class QuaternionExtension 
{
	public static Vector3 forward(this Quaternion q)
	{
		return q * Vector3.forward;
	}

	public static Vector3 up(this Quaternion q)
	{
		return q * Vector3.up;
	}

	public static Vector3 right(this Quaternion q)
	{
		return q * Vector3.right;
	}
}
