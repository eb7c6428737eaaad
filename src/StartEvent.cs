using UnityEngine;
using UnityEngine.SceneManagement;

public class StartEvent : EventReceiver
{
	public override void Trigger()
	{
		// Input is disabled for the one second delay so no further menu action can start.
		EventSystemPrefab.Instance._EventSystem.enabled = false;

		Invoke("StartEventImpl", 1.0f);
	}

	private void LateUpdate()
	{
		// UIScreenController enables the event system again every frame, so the lock is renewed
		// until the load.
		if (IsInvoking("StartEventImpl"))
		{
			EventSystemPrefab.Instance._EventSystem.enabled = false;
		}
	}

	private void StartEventImpl()
	{
		EventConfig._Testing = false;
		// The event system is enabled again after the load call, so it stays usable when the next
		// scene loads.
		SceneManager.LoadScene(EventConfig._Track._Scene);
		EventSystemPrefab.Instance._EventSystem.enabled = true;
	}
}
