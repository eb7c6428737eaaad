/*
 * Tracks one car's progress around a closed TrackSpline. Each frame, Update finds the car on the
 * spline, turns segment changes into lap counts, and runs the race and lap timers until the lap
 * target is reached. Init must supply the spline first, because Update does nothing while
 * trackSpline is null. Reverse races measure distance from the other end of the lap and count laps
 * with the mirrored wrap rule.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using Fabric;

public class LapLogic : MonoBehaviour
{
	public System.Action LapCompleted { get; set; }
	
    public TrackSpline			trackSpline;
	/// <summary>
	/// Starts at -1, so the first crossing of the start line makes it 0, which also starts the
	/// timers.
	/// </summary>
	public int					lapNumber = -1;
	public int					currentSegmentIndex;
	public float				currentTotalDistance;
	public float				raceTime;
	public bool					raceTimeStarted				= false;
	/// <summary>
	/// Highest lap reached so far. LapCompleted fires only when lapNumber passes it, so backing
	/// over the line and crossing again does not count twice.
	/// </summary>
	public int					currentLapTimeIndex			= -1;
	public float				currentLapTime				= 0.0f;
	public float				lastLapTime					= 0.0f;
	public float				bestLapTime					= float.MaxValue;
	public bool					raceFinished				= false;
	public float				respotHeightAboveTrack		= 1.0f;
	public bool					reverse						= false;
	public int					numberLaps					= 5;
	public bool					lapTimingStarted			= false;

	private CarController2D     _carController;

	private CarController2D CarControler
	{
		get
		{
			if (_carController == null)
			{
				_carController = GetComponent<CarController2D>();
			}
			return _carController;
		}
	}

	void Start()
	{
	}

	public void Init(TrackSpline inTrackSpline, int inNumberLaps, bool inReverse)
	{
		currentLapTimeIndex		= -1;
		lapNumber				= -1;
		currentSegmentIndex		= 0;
		currentTotalDistance	= 0.0f;
		bestLapTime				= float.MaxValue;
		lastLapTime				= 0.0f;
		raceTime				= 0.0f;
		currentLapTime			= 0.0f;
		trackSpline				= inTrackSpline;
		// Segment 0 is only the search hint; GetDistance returns the distance along the lap and
		// moves currentSegmentIndex to the segment it found.
		currentTotalDistance	= trackSpline.GetDistance(transform.position, ref currentSegmentIndex);
		raceFinished			= false;
		raceTimeStarted			= false;
		lapTimingStarted		= false;
		numberLaps				= inNumberLaps;
		reverse					= inReverse;
	}

	/// <summary>
	/// Shared buffer that both formatters write into; each call copies the used part into a new
	/// string.
	/// </summary>
	static char[] _FixedCharArray = new char[9];

	public string FormatedCurrentLap
	{
		get
		{
			if (lapTimingStarted)
			{
				return LaptimeFormat(currentLapTime);
			}
			return "-:--.---";
		}
	}

	/// <summary>
	/// 75.5 s gives minutes 1, seconds 15 and milliseconds 500, so "1:15.500". 605.5 s gives
	/// "10:05.50", because two-digit minutes drop the last millisecond digit. Minutes are clamped
	/// to 99.
	/// </summary>
	public static string LaptimeFormat(float time)
	{
		int minutes = (int)Mathf.Floor(time) / 60;
		minutes = Mathf.Clamp(minutes, 0, 99);
		int seconds = (int)Mathf.Floor(time) % 60;
		int milliseconds = (int)Mathf.Floor((time * 1000) % 1000);
		
		int i = 0;
		
		if (minutes > 9)
		{
			_FixedCharArray[i++] = (char) ('0' + (minutes / 10));
		}
		
		_FixedCharArray[i++] = (char) ('0' + (minutes % 10));
		_FixedCharArray[i++] = ':';
		_FixedCharArray[i++] = (char) ('0' + (seconds / 10));
		_FixedCharArray[i++] = (char) ('0' + (seconds % 10));
		_FixedCharArray[i++] = '.';
		_FixedCharArray[i++] = (char) ('0' + (milliseconds / 100));
		_FixedCharArray[i++] = (char) ('0' + ((milliseconds % 100) / 10));
		if(minutes < 10)
			_FixedCharArray[i++] = (char) ('0' + (milliseconds % 10));
		return new string(_FixedCharArray, 0, i);
	}

	/// <summary>
	/// Shows only the seconds within the minute and is always six characters: 75.5 s gives
	/// "15.500".
	/// </summary>
	public static string LaptimeShortFormat(float time)
	{
		int minutes = (int)Mathf.Floor(time) / 60;
		minutes = Mathf.Clamp(minutes, 0, 99);
		int seconds = (int)Mathf.Floor(time) % 60;
		int milliseconds = (int)Mathf.Floor((time * 1000) % 1000);
		
		int i = 0;
		
		
		_FixedCharArray[i++] = (char) ('0' + (seconds / 10));
		_FixedCharArray[i++] = (char) ('0' + (seconds % 10));
		_FixedCharArray[i++] = '.';
		_FixedCharArray[i++] = (char) ('0' + (milliseconds / 100));
		_FixedCharArray[i++] = (char) ('0' + ((milliseconds % 100) / 10));
		_FixedCharArray[i++] = (char) ('0' + ((milliseconds % 100) % 10));
		
		return new string(_FixedCharArray, 0, 6);
	}

	public string FormatedLastLap
	{
		get
		{
			if (lastLapTime > 0)
			{
				return LaptimeFormat(lastLapTime);
			}
			return "-:--.---";
		}
	}

	public string FormatedBestLap
	{
		get
		{
			if (bestLapTime < float.MaxValue)
			{
				return LaptimeFormat(bestLapTime);
			}
			return "-:--.---";
		}
	}

	void Update()
	{
		if (trackSpline == null)
			return;

		if (!reverse)
		{
			UpdateLapLogicForward();
		}
		else
		{
			UpdateLapLogicBackwards();
		}

		// A numberLaps of -1 means no lap limit. With 5 laps, the index reaches 5 on the sixth
		// crossing, because the first crossing only makes it 0.
		if(currentLapTimeIndex >= numberLaps && numberLaps != -1)
		{
			raceFinished = true;
		}

		if (raceTimeStarted && !raceFinished)
		{
            raceTime += Time.deltaTime;
			// Lap time runs only after the start line has been crossed; race time can start
			// earlier through StartRace.
			if(lapTimingStarted)
            	currentLapTime += Time.deltaTime;
		}
	}

	public void FinishEvent()
	{
		raceFinished = true;
	}

	public void StartRace()
	{
		raceTimeStarted			= true;
	}
	
	private void UpdateLapLogicForward()
	{
		int newSegmentIndex = currentSegmentIndex;
		float newTotalDistance = trackSpline.GetDistance(transform.position, ref newSegmentIndex);
		NewSegmentForward(newSegmentIndex, newTotalDistance);
	}

	/// <summary>
	/// A jump of more than half the node count is read as crossing the start line. With 20 nodes,
	/// moving from 19 to 0 gives diff -19, which flips to 19, so the lap goes up. Moving from 0
	/// back to 19 flips 19 to -19, so the lap goes down.
	/// </summary>
	public void NewSegmentForward(int newSegmentIndex, float newTotalDistance)
	{
		int diff = newSegmentIndex - currentSegmentIndex;

		if (diff > 2)
			Debug.Log("segmenting! " + currentSegmentIndex + " , " + newSegmentIndex);

		bool inc = false;
		bool dec = false;

		if (Mathf.Abs(diff) > trackSpline.trackNodes.Count / 2)
		{
			diff = -diff;
			if (diff < 0)
			{
				dec = true;
			}
			else
			{
				inc = true;
			}
		}

		if (dec)
		{
			lapNumber--;
		}
		if (inc)
		{
			lapNumber++;

			if (lapNumber > currentLapTimeIndex)
			{	
				// Fires before the lap times are updated, including on the first crossing to lap
				// 0, while lapTimingStarted is still false.
				LapCompleted();
				currentLapTimeIndex = lapNumber;
				// The start-line crossing records no best lap, because lapTimingStarted is only
				// set after this check.
				if(currentLapTime < bestLapTime && lapTimingStarted && !raceFinished)
				{
					bestLapTime = currentLapTime;
				}
				
				lastLapTime = currentLapTime;
				currentLapTime = 0.0f;
			}

			if (lapNumber == 0)
			{
				raceTimeStarted = true;
				lapTimingStarted = true;
            }
		}

		currentSegmentIndex = newSegmentIndex;
		currentTotalDistance = newTotalDistance;
	}

	private void UpdateLapLogicBackwards()
	{
		int newSegmentIndex = currentSegmentIndex;
		// Distance is measured from the far end of the lap, so it grows as the car drives toward
		// lower node indices.
		float newTotalDistance = trackSpline.lapLength - trackSpline.GetDistance(transform.position, ref newSegmentIndex);
		NewSegmentBackward(newSegmentIndex, newTotalDistance);
	}

	/// <summary>
	/// Mirror of NewSegmentForward: here a wrap with positive flipped diff lowers the lap.
	/// </summary>
	public void NewSegmentBackward(int newSegmentIndex, float newTotalDistance)
	{
		// With 20 nodes, moving from 0 to 19 gives diff 19, which flips to -19 and raises the lap
		// in this direction.
		int diff = newSegmentIndex - currentSegmentIndex;
		
		bool inc = false;
		bool dec = false;
		
		if (Mathf.Abs(diff) > trackSpline.trackNodes.Count / 2)
		{
			diff = -diff;
			if (diff > 0)
			{
				dec = true;
			}
			else
			{
				inc = true;
			}
		}
		
		if (dec)
		{
			Debug.Log("Lap Changed: " + transform.position);
			lapNumber--;
		}
		if (inc)
		{
			lapNumber++;
			Debug.Log("Lap Changed: " + transform.position);
			
			if (lapNumber > currentLapTimeIndex)
			{	
				LapCompleted();
				currentLapTimeIndex = lapNumber;
				if(currentLapTime < bestLapTime && lapTimingStarted && !raceFinished)
				{
					bestLapTime = currentLapTime;
				}
				lastLapTime = currentLapTime;
				currentLapTime = 0.0f;
			}
			
			if (lapNumber == 0)
			{
				raceTimeStarted = true;
				lapTimingStarted = true;
			}
		}
		
		currentSegmentIndex = newSegmentIndex;
		currentTotalDistance = newTotalDistance;
	}

	public void RespotCar()
	{
		// Forward respots use the current segment's start node. In reverse, the car enters a
		// segment from its higher node, so the next index is used, wrapping to 0.
		int nextSegmentIndex = currentSegmentIndex;
		if (reverse)
		{
			nextSegmentIndex++;
			if (nextSegmentIndex >= trackSpline.trackNodes.Count)
			{
				nextSegmentIndex = 0;
			}
		}
		
		TrackSplineNode trackNode = trackSpline.trackNodes[nextSegmentIndex];
		
		Vector3 newPosition = trackNode.nodePos + respotHeightAboveTrack * Vector3.up;
		transform.position = newPosition;
		
		Quaternion rotation = Quaternion.LookRotation(reverse ? -trackNode.tangent : trackNode.tangent, Vector3.up);
		transform.rotation = rotation;

		transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
		transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		
		if (reverse)
		{
			// Passed through the lap logic so that the segment and distance match the new
			// position.
			NewSegmentBackward(nextSegmentIndex, trackNode.distance);
		}
		else
		{
			NewSegmentForward(nextSegmentIndex, trackNode.distance);
		}
	}
	
	public void GetRespotTransform(out Vector3 position, out Quaternion rotation)
    {
		int nextSegmentIndex = currentSegmentIndex;
		if(reverse)
		{
			nextSegmentIndex++;
			if (nextSegmentIndex >= trackSpline.trackNodes.Count)
			{
				nextSegmentIndex = 0;
			}
		}
		TrackSplineNode trackNode = trackSpline.trackNodes[nextSegmentIndex];

		position = trackNode.nodePos + respotHeightAboveTrack * Vector3.up;
		rotation = Quaternion.LookRotation(reverse ? -trackNode.tangent : trackNode.tangent, Vector3.up);
	}

	public void GetRespotTransform(int index, out Vector3 position, out Quaternion rotation, out int respotSegment, out float segmentDistance)
	{
		int segmentIndex = currentSegmentIndex;
		// Probes 0.1 units ahead of the car to pick the segment it is heading into.
		float distance = trackSpline.GetDistance(transform.position + (transform.forward * 0.1f), ref segmentIndex);

		respotSegment = segmentIndex;

		// index counts segments ahead in the direction of travel. With 20 nodes, going forward
		// from segment 19 with index 2 gives 21, which wraps to 1; in reverse the offset is 1 -
		// index.
		if(reverse)
		{
			respotSegment = respotSegment + 1 - index;
        }
		else
		{
			respotSegment = respotSegment + index;
		}
		
		if (respotSegment >= trackSpline.trackNodes.Count)
		{
			respotSegment = respotSegment - trackSpline.trackNodes.Count;
		}
		else if(respotSegment < 0)
		{
			respotSegment = trackSpline.trackNodes.Count + respotSegment;
		}
		
		TrackSplineNode trackNode = trackSpline.trackNodes[respotSegment];
		
		position = trackNode.nodePos;
		rotation = Quaternion.LookRotation(reverse ? -trackNode.tangent : trackNode.tangent, Vector3.up);
		segmentDistance = trackNode.distance;
	}

	public float GetRaceDistance()
	{
		// A lap length of 1000, lap 2 and 250 along gives 2250; before the start line, lap -1 at
		// 900 gives -100.
		return (trackSpline.lapLength * (float)lapNumber) + currentTotalDistance;
	}

	public int LapIndex 
	{
		get
		{
			return lapNumber;
		}
	}

	public bool RaceFinished
	{
		get
		{
			return raceFinished;
		}
	}

}	// End of LapLogic class
