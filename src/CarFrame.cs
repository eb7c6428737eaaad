/*
 * Holds one snapshot of a car's position, rotation and velocities together with its six steering,
 * throttle and drift input flags, marked serializable for Unity.
 */
using System;
using UnityEngine;
[Serializable]
public struct CarFrame
{
	public Vector3 _Position;

	public Quaternion _Rotation;

	public Vector3 _Velocity;

	public Vector3 _AngularVelocity;

	public bool _Left;

	public bool _Right;

	public bool _Accel;

	public bool _Brake;

	public bool _LeftDrift;

	public bool _RightDrift;
}
