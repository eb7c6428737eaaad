/*
 * Treats a Vector2 as a min-max range and returns a random float between x and y.
 */
using UnityEngine;

public static class Vector2Extensions
{
	public static float RandomFloat(this Vector2 vector2)
	{
		return Random.Range(vector2.x,vector2.y);
	}
}
