using UnityEngine;

/// <summary>
/// Triggers on the chosen platform, with _Not inverting the result.
/// </summary>
public class PlatformTimelineCondition : TriggerCondition
{
	public enum ePlatform
	{
		Android,
		tvOS,
		Amazon,
	}

	public enum PlatformOverride
	{
		None,
		Android,
		tvOS,
		Amazon,
	}

	public ePlatform _Platform;

	public bool _Not;
	[EnumDebugVariableAttribute(typeof(PlatformOverride))]
	public EnumDebugVariable _DebugPlatformOverride;

	public override bool ShouldTrigger ()
	{
		bool trigger = false;

		// Android is always treated as the current platform, so only the Android setting triggers
		// unless _Not is set.
		trigger = _Platform == ePlatform.Android;

		// Equivalent to trigger XOR _Not.
		return (trigger && !_Not) || (!trigger && _Not);
	}

}
