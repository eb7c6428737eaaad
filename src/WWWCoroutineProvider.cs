/// <summary>
/// A persistent object that runs coroutines for objects that are not MonoBehaviours, such as
/// service requests.
/// </summary>
public class WWWCoroutineProvider : LazilyCreatedSceneSingleton<WWWCoroutineProvider>
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
