using UnityEngine;

/// <summary>
/// The in-game camera of a track direction; each event type copies its HUD safe zone into it.
/// CameraManager makes the main camera follow its Camera during an event.
/// </summary>
[RequireComponent(typeof(Camera))]
public class WholeTrackCameraV3 : MonoBehaviour
{
	public ScreenSafeZone _HUDSafeZone = new ScreenSafeZone();
}
