/*
 * Starting-grid marker that sorts by gridSlotIndex; a null compares as smaller, so nulls sort
 * first.
 */
using UnityEngine;
using System;

public class GridSlot : MonoBehaviour, IComparable
{
	public int gridSlotIndex;
	public bool reverse;

	public int CompareTo(object obj)
	{
		if (obj == null)
		{
			return 1;
		}

		GridSlot gs = obj as GridSlot;

		return gridSlotIndex.CompareTo(gs.gridSlotIndex);
	}
}
