using System;

/// <summary>
/// A debug enum choice set in the scene or prefab, stored as the enum's number; the field's
/// [EnumDebugVariable(typeof(X))] names the enum.
/// </summary>
[Serializable]
public class EnumDebugVariable
{
	public int _Value;

	public T Value<T>() where T : struct
	{
		return (T)Enum.ToObject(typeof(T), _Value);
	}
}
