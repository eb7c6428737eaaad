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

    /// <summary>
    /// Cached after the first successful lookup.
    /// </summary>
    private Timeline TargetTimeline
    {
        get
        {
            // Unity's bool check treats a destroyed component as missing, so the lookup runs
            // again.
            if (!_targetTimeline)
            {
                _targetTimeline = GetComponent<Timeline>();
            }
            return _targetTimeline;
        }
    }

    /// <summary>
    /// Jumps to the label named after the platform: the debug override when set, else tvOS, Amazon
    /// (by device model, as it runs the Android build) or Android.
    /// </summary>
    void Start()
    {
        PlatformOverride platform = _DebugPlatformOverride.Value<PlatformOverride>();
        if (platform == PlatformOverride.None)
        {
            platform = Application.platform == RuntimePlatform.tvOS ? PlatformOverride.tvOS
                : SystemInfo.deviceModel.StartsWith("Amazon") ? PlatformOverride.Amazon : PlatformOverride.Android;
        }
        TargetTimeline.GotoLabel(platform.ToString());

    }
}
