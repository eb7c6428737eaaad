/// <summary>
/// How ManagedAssets loads an asset from Resources.
/// </summary>
public enum LoadMethod
{
	Sync,
	Async
}
