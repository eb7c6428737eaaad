/*
 * On start, chooses a platform from a debug override and sends the Timeline on the same GameObject
 * to the label named after that platform.
 */
using UnityEngine;
using UnityEngine.UI;


public class SetTimelineToPlatform : MonoBehaviour
{
    public enum PlatformOverride
    {
        None,
        Android,
        tvOS,
        Amazon
    }

    [EnumDebugVariable(typeof(PlatformOverride))]
    public EnumDebugVariable _DebugPlatformOverride;

    private Timeline _targetTimeline;

    private Timeline TargetTimeline
    {
        get
        {
            // Unity's object truth test also treats a destroyed component as missing, so the
            // lookup repeats.
            if (!_targetTimeline)
            {
                _targetTimeline = GetComponent<Timeline>();
            }
            return _targetTimeline;
        }
    }

    void Start()
    {
        // The debug override when set; else Android, the platform of this build.
        PlatformOverride platform = _DebugPlatformOverride.Value<PlatformOverride>();
        if (platform == PlatformOverride.None)
        {
            platform = PlatformOverride.Android;
        }
        // The label passed is the enum member's exact name, e.g. tvOS gives "tvOS".
        TargetTimeline.GotoLabel(platform.ToString());

    }
}
