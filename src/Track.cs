using UnityEngine;
using System.Collections.Generic;

public class Track : MonoBehaviour 
{

	[System.Serializable]
	public class TrackInfo
	{
		public TrackSpline 	_TrackSpline;
		public GameObject 	_Grid;
		public GameObject 	_Collision;
		public WholeTrackCameraV3	_GameCamera;

		[EnumArray(typeof(EventTimelines))]
		public Timeline[]				_Timelines;
	}


	/// <summary>
	/// Direction = Forward
	/// </summary>
	public TrackInfo		_Forward;
	/// <summary>
	/// Direction = Reverse
	/// </summary>
	public TrackInfo		_Reverse;

	List<GridSlot>	_gridSlots;

	/// <summary>
	/// Defines the path for the cameras in the main that sweep across the track
	/// </summary>
	public Timeline		_MainMenuCameras;
	/// <summary>
	/// Image to be used in the main menu when low quality is desired
	/// </summary>
	public GameObject	_ImageBackground;

	/// <summary>
	/// Game camera that will be used for the in-game cameras
	/// </summary>
	public WholeTrackCameraV3		_GameCamera;
	public WholeTrackCameraV3 GameCamera {get;set;}

	public TrackSpline ActiveTrackSpline
	{
		// EventConfig._Reverse selects which of the two track layouts is live.
		get{return EventConfig._Reverse ? _Reverse._TrackSpline : _Forward._TrackSpline;}
	}

	public Timeline[] Timelines
	{
		get{return EventConfig._Reverse ? _Reverse._Timelines : _Forward._Timelines;}
	}

	public static Track _instance;

	public static Track Instance
	{
		get{return _instance;}
	}

	public void Awake () 
	{
		UpdateTrackDirection();
		_ImageBackground.SetActive(false);		

		_instance = this;
	}

	public void UpdateTrackDirection()
	{
		// Exactly one direction is enabled; the enabled one rebuilds the grid slot list and the
		// camera.
		GameCamera = null;
		SetupDirection(_Forward, !EventConfig._Reverse);
		SetupDirection(_Reverse, EventConfig._Reverse);

		// Falls back to the shared camera when the enabled direction has none of its own.
		if(GameCamera == null)
		{
			GameCamera = _GameCamera;
		}
	}

	void SetupDirection(TrackInfo trackInfo, bool enabled)
	{
		trackInfo._Collision.SetActive(enabled);
		trackInfo._Grid.SetActive(enabled);
		trackInfo._TrackSpline.gameObject.SetActive(enabled);

		if(trackInfo._GameCamera != null)
		{
			trackInfo._GameCamera.gameObject.SetActive(enabled);
		}

		if(enabled)
		{
			// Sorted by gridSlotIndex so slot numbers do not depend on child order.
			_gridSlots = new List<GridSlot>(trackInfo._Grid.GetComponentsInChildren<GridSlot> ());		

			_gridSlots.Sort(delegate(GridSlot a, GridSlot b) { 
				
				return a.gridSlotIndex.CompareTo (b.gridSlotIndex);		
			}
			);

			if(trackInfo._GameCamera != null)
			{
				GameCamera = trackInfo._GameCamera;
			}
		}
	}

	void Update()
	{
		// Low quality swaps the menu camera sweep for a static image.
		if(CameraManager.Instance.GetCurrentCamera().name == "MainMenu")
		{
			if(QualityManager.Instance.LowQualityEnabled)
			{
				CameraManager.Instance.MainCamera.enabled = false;
				_ImageBackground.SetActive(true);
			}
			else if(_MainMenuCameras.isPlaying == false)
			{
				_MainMenuCameras.Play();
			}
		}
		else
		{
			if(QualityManager.Instance.LowQualityEnabled)
			{
				CameraManager.Instance.MainCamera.enabled = true;
				_ImageBackground.SetActive(false);
			}
			else
			{
				// Jumps to the Safe label before stopping so the menu camera rests in a known
				// state.
				_MainMenuCameras.GotoLabel("Safe");
				_MainMenuCameras.Stop();
			}
		}
	}

	public void SetGridSlotTransform(Transform objTransform, int gridSlot)
	{
		objTransform.position = _gridSlots[gridSlot].transform.position;
		objTransform.rotation = _gridSlots[gridSlot].transform.rotation;
	}

	void OnDestroy()
	{
		_instance = null;
	}
}
