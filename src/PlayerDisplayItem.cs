/*
 * Base for UI items refreshed from a Player; the default Initialise does nothing.
 */
using UnityEngine;

public abstract class PlayerDisplayItem : DisplayItem
{
	public virtual void Initialise(Player player)
	{
	}
}
