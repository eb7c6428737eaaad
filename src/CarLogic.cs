/*
 * Front for the car's LapLogic, SoundController2D and CarInputs2D components. Race code calls the
 * Init methods to place, wire and enable a car, then reads lap and race timing and triggers
 * respots through it. Component references are fetched lazily with GetComponent, so several calls
 * work even if they come before Start.
 */
using UnityEngine;

public class CarLogic : MonoBehaviour
{
	private bool respotting;
	private float respotTimer;
	public float respotEffectLength = 1;
	Vector3 respotPosition = Vector3.zero;
	Quaternion respotRotation = Quaternion.identity;

	private LapLogic lapLogic;
	private CarInputs2D carController2D;
	private SoundController2D soundController;

	// Use this for initialization
	void Start ()
	{
		lapLogic = GetComponent<LapLogic>();
		soundController = GetComponent<SoundController2D>();
	}

	public void InitCarMarker()
	{
		CarMarker carMarker = GetComponentInChildren<CarMarker>();
		carMarker.GetComponent<Renderer>().enabled = true;
	}

	public void InitCarPosition(GridSlot gridSlot)
	{
		transform.position = gridSlot.transform.position;
		transform.rotation = gridSlot.transform.rotation;
	}

	public void InitTrackSpline(TrackSpline trackSpline, int numberOfLaps, bool reverse)
	{
		// Fetched again here because this can run before Start has cached the component.
		lapLogic = GetComponent<LapLogic>();
		lapLogic.Init(trackSpline, numberOfLaps, reverse);
	}

	public void InitCarAudio()
	{
		if (soundController == null)
		{
			soundController = GetComponent<SoundController2D>();
		}

		soundController.Init();
	}

	public void SetCarAudioOnOff(bool on)
	{
		if (soundController == null)
		{
			soundController = GetComponent<SoundController2D>();
		}

		soundController.enabled = on;
	}

	int materialIndex = 0;

	public void InitController()
	{
		if (carController2D == null)
		{
			carController2D = GetComponent<CarInputs2D>();
		}

		carController2D.Init();
	}

	/// <summary>
	/// Relies on InitController having already cached the input component.
	/// </summary>
	public void DisableInputs()
	{
		carController2D.DisableInputs();
	}

	/// <summary>
	/// LapLogic picks the position, rotation, track node and distance for the given respot index.
	/// </summary>
	public void GetRespotTransform(int index, out Vector3 position, out Quaternion rotation, out int respotNode, out float distance)
	{
		lapLogic.GetRespotTransform(index, out position, out rotation, out respotNode, out distance);
	}

	public void RespotCar()
	{
		lapLogic.RespotCar();

		respotTimer = respotEffectLength;
	}

	public void RespotCar(Vector3 position, Quaternion rotation, int respotNode, float distance)
	{
		RaycastHit groundHit;
		// Snaps to ground found within two units below the given point; with no hit the point is
		// kept as given.
		if (Physics.Raycast(position, Vector3.down, out groundHit, 2))
		{
			position = groundHit.point;
		}
		// The 0.6 lift is applied whether or not the raycast hit.
		transform.position = position + Vector3.up * 0.6f;
		transform.rotation = rotation;

		// All linear and angular motion is cleared, so the car restarts at rest.
		transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
		transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

		// Resyncs LapLogic's segment tracking to the respot node and distance, using the method
		// that matches the race direction.
		if (lapLogic.reverse)
		{
			lapLogic.NewSegmentBackward(respotNode, distance);	
		}
		else
		{
			lapLogic.NewSegmentForward(respotNode, distance);	
		}
		
	}

	public int GetNumLapsCompleted()
	{
		return lapLogic.currentLapTimeIndex;
	}

	public float GetRaceTime()
	{
		return lapLogic.raceTime;
	}

	public float GetLapTime()
	{
		return lapLogic.currentLapTime;
	}

	public float GetBestLapTime()
	{
		// Before the first completed lap the best time is reported as 0, whatever bestLapTime
		// holds.
		return lapLogic.currentLapTimeIndex > 0 ? lapLogic.bestLapTime : 0;
	}

	public float GetLastLapTime()
	{
		return lapLogic.lastLapTime;
	}

	public void FreezeCarPosition(bool value)
	{
		if (value)
		{
			// Only X and Z position are frozen; the car can still move vertically and rotate.
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
	}

	public float GetRaceDistance()
	{
		return lapLogic.GetRaceDistance();
	}

	public Vector3 GetVelocity()
	{
		if (carController2D == null)
		{
			// Zero until InitController has cached the input component.
			return Vector3.zero;
		}
		return carController2D.GetVelocity();
	}

	public void StartRace()
	{
		lapLogic.StartRace();
	}
}
