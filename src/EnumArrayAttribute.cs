using System;
using UnityEngine;

/// <summary>
/// Inspector only: labels the array elements with the names of the enum, one element per value.
/// </summary>
public class EnumArrayAttribute : PropertyAttribute
{
	public EnumArrayAttribute(Type enumType)
	{
	}
}
