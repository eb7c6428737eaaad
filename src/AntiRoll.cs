/*
 * Acts as an anti-roll bar for one axle: each physics step it compares how far the two wheel
 * suspensions hang and applies opposite vertical forces at the grounded wheels, lifting the more
 * compressed side and pressing down the other.
 */
using UnityEngine;

public class AntiRoll : MonoBehaviour
{
	public WheelCollider _WheelL;

	public WheelCollider _WheelR;

	public Rigidbody _RigidBody;

	public float _AntiRoll = 5000f;

	private void FixedUpdate()
	{
		WheelHit hit;
		float travelL = 1f;
		float travelR = 1f;
		bool groundedL = _WheelL.GetGroundHit(out hit);
		if (groundedL)
		{
			// Travel is the suspension extension as a fraction of suspensionDistance, larger when
			// the wheel hangs lower; an airborne wheel keeps 1.
			travelL = (-_WheelL.transform.InverseTransformPoint(hit.point).y - _WheelL.radius) / _WheelL.suspensionDistance;
		}
		bool groundedR = _WheelR.GetGroundHit(out hit);
		if (groundedR)
		{
			travelR = (-_WheelR.transform.InverseTransformPoint(hit.point).y - _WheelR.radius) / _WheelR.suspensionDistance;
		}
		float antiRollForce = (travelL - travelR) * _AntiRoll;
		if (groundedL)
		{
			_RigidBody.AddForceAtPosition(_WheelL.transform.up * -antiRollForce, _WheelL.transform.position);
		}
		if (groundedR)
		{
			_RigidBody.AddForceAtPosition(_WheelR.transform.up * antiRollForce, _WheelR.transform.position);
		}
	}
}
