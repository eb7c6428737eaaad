/*
 * Random failure switches that the request code reads before sending and after receiving, with
 * each read drawing a fresh number.
 */
using System;
using UnityEngine;

public static class RandomBadConnectionSimulator
{
	public static bool Enabled { get; set; }
	public static float ProbabilityOfOutboundFailure { get; set; }
	public static float ProbabilityOfInboundFailure { get; set; }
	
	static readonly System.Random _Random;

	static RandomBadConnectionSimulator()
	{
		_Random = new System.Random();
	}

	public static bool FailOnWayToServer
	{
		get
		{
			// With Enabled true and a probability of 0.25, about a quarter of reads return true.
			return Enabled && _Random.NextDouble() < ProbabilityOfOutboundFailure;
		}
	}

	public static bool FailOnWayBackFromServer
	{
		get
		{
			return Enabled && _Random.NextDouble() < ProbabilityOfInboundFailure;
		}
	}
}
