using UnityEngine;

/// <summary>
/// Placeholder component: Awake and Update hold no logic, so attaching it changes nothing.
/// </summary>
public class FindObjectsAndAttachToMarker : MonoBehaviour {

	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {

	}
}
