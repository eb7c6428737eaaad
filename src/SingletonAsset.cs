/*
 * Gives each ScriptableObject subtype one shared asset, loaded through Resources by the type's
 * name and cached in a static field per T; an asset with that name must exist under a Resources
 * folder.
 */
using UnityEngine;

public abstract class SingletonAsset<T> : ConfigDiffObject where T : ScriptableObject
{
	protected static T _instance;
	public static T Instance
	{
		get
		{
			// Unity's overloaded equality counts a destroyed asset as null, so it reloads here, as
			// it does after Dispose.
			if (SingletonAsset<T>._instance == null)
			{
				SingletonAsset<T>._instance = (Resources.Load(typeof(T).Name, typeof(T)) as T);
				(SingletonAsset<T>._instance as SingletonAsset<T>).OnInitialise();
			}
			return SingletonAsset<T>._instance;
		}
	}

	public static T Instance_Immediate
	{
		get
		{
			return SingletonAsset<T>._instance;
		}
	}

	protected SingletonAsset()
	{
	}

	protected virtual void OnInitialise()
	{
	}

	public static void InitialiseNow()
	{
		SingletonAsset<T>._instance = (Resources.Load(typeof(T).Name, typeof(T)) as T);
		(SingletonAsset<T>._instance as SingletonAsset<T>).OnInitialise();
	}

	public static void Dispose()
	{
		SingletonAsset<T>._instance = null;
	}
}
