/*
 * Wraps one car's lap timing and physics body for the event logic. InitTrack must run first, since
 * it hooks LapComplete onto the lap logic, and StartRace then resets both clean flags and
 * unfreezes the body. A collision during timed racing marks the lap and race unclean, and each
 * clean timed lap adds to the saved stats.
 */
using UnityEngine;
using Rewired;

public class Car : MonoBehaviour 
{
	public CarController2D	_CarController;
	public LapLogic			_LapLogic;
	public RespotLogic		_RespotLogic;
	public Transform		_CameraTarget;
	public Transform		_UIAnchorPoint;

	private bool					_cleanLap = true;
	private bool					_cleanRace;
	private Rigidbody				_rigidBody;

	public float	RaceTime
	{
		get
		{
			return _LapLogic.raceTime;
		}
	}

	public float	TotalRaceDistance
	{
		get
		{
			return _LapLogic.GetRaceDistance();
		}
	}

	public int	LapIndex
	{
		get
		{	
			return _LapLogic.LapIndex;
		}
	}

	public bool	CleanRace
	{
		get
		{
			return _cleanRace;
		}
	}

	void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
	}

	public void InitTrack(TrackSpline trackSpline,int numberOfLaps,bool reverse)
	{
		_LapLogic.Init(trackSpline,numberOfLaps,reverse);
		_LapLogic.LapCompleted+=LapComplete;
	}

	void LapComplete()
	{
		// Laps finished before lap timing began are not counted, but the flag still resets for the
		// next lap.
		if(_cleanLap && _LapLogic.lapTimingStarted)
		{
			GameStats.Instance._NumberOfCleanLaps++;
			GameStats.Instance.Save();
		}
		_cleanLap = true;
	}

	void OnCollisionEnter(Collision collision) 
	{
		if(!_LapLogic.raceFinished && _LapLogic.raceTimeStarted)
		{
			_cleanLap = false;
			_cleanRace = false;
		}
	}

	public void FreezeCarPosition(bool freeze)
	{
		if(!_rigidBody)return;
		if(freeze)
		{
			// Only X and Z position are locked, so the body can still move vertically and rotate.
			_rigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			_rigidBody.constraints = RigidbodyConstraints.None;
		}
	}

	public bool Frozen
	{
		get
		{
			return _rigidBody.constraints != RigidbodyConstraints.None;
		}
	}

	public void StartRace()
	{
		_cleanRace = true;
		_cleanLap = true;
		FreezeCarPosition(false);
		_LapLogic.StartRace();
	}
	
	public void DisableInputs()
	{
		_CarController.DisableInputs();
	}


	public Color CarColour
	{
		get
		{
			return Cars.Instance._Colours[_CarController.playerNum];
		}
	}
}
