/*
 * Copies the GameMode set on this component into EventConfig when triggered.
 */
using UnityEngine;

public class SetGameMode : EventReceiver
{
	public GameMode _GameMode;

	public override void Trigger()
	{
		EventConfig._GameMode = _GameMode;
	}
}
