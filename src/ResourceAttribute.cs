using System;
using UnityEngine;

/// <summary>
/// Inspector only: picks a string field's value from the assets of a Resources folder.
/// </summary>
public class ResourceAttribute : PropertyAttribute
{
	public ResourceAttribute(string folder, string extension, Type assetType, string filter = null, bool allowEmpty = false, bool rawString = false)
	{
	}
}
