/*
 * Shows its object only while PlayerManager counts the player as king.
 */
using UnityEngine;

public class PlayerKingIcon : PlayerDisplayItem
{
	public GameObject _KingObject;

	public override void Initialise(Player player)
	{
		_KingObject.SetActive(PlayerManager.Instance.IsKing(player));
	}
}
