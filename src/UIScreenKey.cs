/*
 * Property attribute holding an optional label override and a flag saying whether its display can
 * be toggled.
 */
using UnityEngine;

public class UIScreenKey : PropertyAttribute
{
	public string LabelOverride { get; private set; }

	public bool CanToggleDisplay { get; private set; }

	public UIScreenKey(string labelOverride = null, bool canToggleDisplay = false)
	{
		LabelOverride = labelOverride;
		CanToggleDisplay = canToggleDisplay;
	}
}
