using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Components of this object and of each parent up to and including stopAt (to the root when
	/// stopAt is not above it), nearest first.
	/// </summary>
	public static List<T> GetComponentsInThisAndParents<T>(this GameObject gameObject, Transform stopAt) where T : Component
	{
		List<T> found = new List<T>();
		for (Transform t = gameObject.transform; t != null; t = t.parent)
		{
			found.AddRange(t.GetComponents<T>());
			if (t == stopAt)
			{
				break;
			}
		}
		return found;
	}
}
