/*
 * Tints the inherited Widget with the UI colour indexed by the player's number.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerColourItem : PlayerDisplayItem
{
	public enum Colour
	{
		Player,
	}

	public Colour _Colour;

	public override void Initialise(Player player)
	{
		switch(_Colour)
		{
		case Colour.Player:
			Widget.color = Cars.Instance._UIColours[player._PlayerNumber];
			break;
		}
		
	}
}
