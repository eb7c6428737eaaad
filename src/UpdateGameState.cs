using UnityEngine;

public class UpdateGameState : EventReceiver {
	public GameState _GameState;

	public override void Trigger()
	{
		// Always sets pre-event; the serialised _GameState field is not used.
		EventConfig._GameState = GameState.PreEvent;
		NetworkControllerServer.Instance.UpdateGameState();
	}
}
