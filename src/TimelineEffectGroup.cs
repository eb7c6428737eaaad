/*
 * Groups effects under a Timeline; Timeline.UpdateEffects refills its effect and subgroup lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimelineEffectGroup : MonoBehaviour
{
	public bool expanded = true;
	public List<TimelineEffect> effects = new List<TimelineEffect>();
	public List<TimelineEffectGroup> groups = new List<TimelineEffectGroup>();
	public float sortOrder = -1.0f;
}
