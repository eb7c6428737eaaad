/*
 * Asset holding recorded frame lists, one CarFrames entry per recorded car.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CarRecorderData : ScriptableObject
{
	[Serializable]
	public class CarFrames
	{
	    public List<CarFrame> _Frames = new List<CarFrame>();
	}

	public CarFrames[]	_CarFrames;
}
