/// <summary>
/// A debug number set in the scene or prefab.
/// </summary>
[System.Serializable]
public class IntDebugVariable
{
	public int _Value;

	public int Value
	{
		get { return _Value; }
	}
}
