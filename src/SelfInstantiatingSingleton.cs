/// <summary>
/// Plain (non-Unity) singleton, created with new T() on first use.
/// </summary>
public abstract class SelfInstantiatingSingleton<T> where T : class, new()
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}
