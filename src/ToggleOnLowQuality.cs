/*
 * Keeps this object active only when _EnabledInLowQuality matches the low-quality setting, checked
 * once in Awake.
 */
using UnityEngine;

public class ToggleOnLowQuality : MonoBehaviour {
	public bool _EnabledInLowQuality = false;

	void Awake()
	{
		gameObject.SetActive( (_EnabledInLowQuality && QualityManager.Instance.LowQualityEnabled) || (!_EnabledInLowQuality && !QualityManager.Instance.LowQualityEnabled) );
	}
}
