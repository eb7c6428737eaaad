/// <summary>
/// A debug switch set in the scene or prefab.
/// </summary>
[System.Serializable]
public class BoolDebugVariable
{
	public bool _Value;

	public bool Value
	{
		get { return _Value; }
	}
}
