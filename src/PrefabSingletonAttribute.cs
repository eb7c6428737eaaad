using System;

/// <summary>
/// Resources path of the prefab that PrefabSingleton instantiates; without it the class name is
/// used.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabSingletonAttribute : Attribute
{
	public readonly string _Path;

	public PrefabSingletonAttribute(string path)
	{
		_Path = path;
	}
}
