using UnityEngine;

/// <summary>
/// Base of objects placed in a scene: Awake registers the object, OnDestroy clears it. Instance
/// falls back to the one in the scene when read before that object's Awake.
/// </summary>
public abstract class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	public static bool IsInitialised
	{
		get { return _instance != null; }
	}

	protected virtual void Awake()
	{
		_instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
