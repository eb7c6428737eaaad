using UnityEngine;

/// <summary>
/// Base of helpers that need no scene data: Instance finds the one in the scene or creates a new
/// GameObject carrying it. Subclasses have their own Awake.
/// </summary>
public abstract class LazilyCreatedSceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	public static bool IsInitialised()
	{
		return _instance != null;
	}

	public static void EnsureInitialised()
	{
		_instance = Instance;
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
