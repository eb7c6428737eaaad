/*
 * Triggers when the configured platform matches the current one, compared by enum name, with _Not
 * inverting the result.
 */
using UnityEngine;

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

		// The debug override when set, else Android, the platform of this build.
		PlatformOverride platform = _DebugPlatformOverride.Value<PlatformOverride>();
		trigger = _Platform.ToString() == (platform == PlatformOverride.None ? PlatformOverride.Android : platform).ToString();

		// This is an exclusive-or: with _Not set, a match returns false and a mismatch returns
		// true.
		return (trigger && !_Not) || (!trigger && _Not);
	}

}
