using System.Collections.Generic;
using UnityEngine;

public static class GameObjectUtils
{
	public static GameObject Instantiate(GameObject original)
	{
		return Object.Instantiate(original);
	}

	/// <summary>
	/// Clones original as a child of parent; with worldPositionStays false the clone keeps the
	/// original's local position, rotation and scale.
	/// </summary>
	public static GameObject InstantiateAndAttach(GameObject original, GameObject parent, bool worldPositionStays)
	{
		return Object.Instantiate(original, parent.transform, worldPositionStays);
	}

	/// <summary>
	/// Every component of type T in the loaded scenes, inactive objects included (prefab assets,
	/// which belong to no scene, are left out).
	/// </summary>
	public static List<T> GetAllObjectsOfType<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (T component in Resources.FindObjectsOfTypeAll<T>())
		{
			if (component.gameObject.scene.IsValid())
			{
				found.Add(component);
			}
		}
		return found;
	}

	/// <summary>
	/// The path from root down to t, usable with root.Find; empty when t is root.
	/// </summary>
	public static string GetRelativePath(Transform root, Transform t)
	{
		string path = string.Empty;
		while (t != null && t != root)
		{
			path = (path.Length == 0) ? t.name : t.name + "/" + path;
			t = t.parent;
		}
		return path;
	}

	public static void SetActiveRecursively(GameObject gameObject, bool active)
	{
		gameObject.SetActive(active);
		Transform transform = gameObject.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			SetActiveRecursively(transform.GetChild(i).gameObject, active);
		}
	}
}
