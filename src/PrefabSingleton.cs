using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of managers that come from a Resources prefab. Instance returns the existing one, else
/// the one in the scene (inactive included), else instantiates the prefab named by
/// [PrefabSingletonAttribute] or by the class name. Subclasses have their own Awake.
/// </summary>
public abstract class PrefabSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				List<T> inScene = GameObjectUtils.GetAllObjectsOfType<T>();
				if (inScene.Count > 0)
				{
					_instance = inScene[0];
				}
			}
			if (_instance == null)
			{
				PrefabSingletonAttribute attribute = (PrefabSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabSingletonAttribute));
				string path = (attribute != null) ? attribute._Path : typeof(T).Name;
				GameObject prefab = Resources.Load(path) as GameObject;
				_instance = Instantiate(prefab).GetComponent<T>();
			}
			return _instance;
		}
	}

	public static bool IsInitialised
	{
		get { return _instance != null; }
	}
}
