using UnityEngine;

/// <summary>
/// The exit prompt's quit button: ends the application.
/// </summary>
public class QuitApplication : EventReceiver
{
	public override void Trigger()
	{
		Application.Quit();
	}
}
