using System;
using UnityEngine;

/// <summary>
/// Inspector only: names the enum an EnumDebugVariable field lists.
/// </summary>
public class EnumDebugVariableAttribute : PropertyAttribute
{
	public EnumDebugVariableAttribute(Type enumType)
	{
	}
}
