using UnityEngine;

/// <summary>
/// On the Resources prefab "CameraManager", instantiated by each track scene. The main camera
/// follows the current camera: the menu camera ("MainMenu") in the menus, the track's game camera
/// in an event.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public static CameraManager Instance { get; private set; }

	public Camera _MainCamera;
	public Camera _MenuCamera;

	public Camera MainCamera
	{
		get { return _MainCamera; }
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public Camera GetCurrentCamera()
	{
		if (EventConfig._ActiveGameMode != GameMode.Boot && Track.Instance && Track.Instance.GameCamera)
		{
			Camera gameCamera = Track.Instance.GameCamera.GetComponent<Camera>();
			if (gameCamera)
			{
				return gameCamera;
			}
		}
		return _MenuCamera;
	}

	void LateUpdate()
	{
		Camera current = GetCurrentCamera();
		if (current && _MainCamera && current != _MainCamera)
		{
			_MainCamera.transform.position = current.transform.position;
			_MainCamera.transform.rotation = current.transform.rotation;
		}
	}
}
