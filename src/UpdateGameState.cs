/*
 * Sets the game state and pushes it to connected clients through NetworkControllerServer.
 */
using UnityEngine;

public class UpdateGameState : EventReceiver {
	public GameState _GameState;

	public override void Trigger()
	{
		EventConfig._GameState = _GameState;
		NetworkControllerServer.Instance.UpdateGameState();
	}
}
