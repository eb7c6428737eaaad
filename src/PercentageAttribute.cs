using UnityEngine;

/// <summary>
/// Inspector only: edits the field as a percentage, 0..100 unless a range is given.
/// </summary>
public class PercentageAttribute : PropertyAttribute
{
	public PercentageAttribute()
	{
	}

	public PercentageAttribute(float min, float max)
	{
	}
}
