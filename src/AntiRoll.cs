using UnityEngine;

public class AntiRoll : MonoBehaviour
{
	public WheelCollider _WheelL;

	public WheelCollider _WheelR;

	public Rigidbody _RigidBody;

	public float _AntiRoll = 5000f;

	/// <summary>
	/// Compression per wheel runs from 0 to 1, and 1 (fully extended) is used when airborne.
	/// Example: 0.2 against 0.6 with stiffness 5000 gives 2000 N, pushing the left wheel up and the
	/// right wheel down.
	/// </summary>
	private void FixedUpdate()
	{
		WheelHit hit;
		float num = 1f;
		float num2 = 1f;
		bool groundHit = _WheelL.GetGroundHit(out hit);
		if (groundHit)
		{
			num = (0f - _WheelL.transform.InverseTransformPoint(hit.point).y - _WheelL.radius) / _WheelL.suspensionDistance;
		}
		bool groundHit2 = _WheelR.GetGroundHit(out hit);
		if (groundHit2)
		{
			num2 = (0f - _WheelR.transform.InverseTransformPoint(hit.point).y - _WheelR.radius) / _WheelR.suspensionDistance;
		}
		float num3 = (num - num2) * _AntiRoll;
		if (groundHit)
		{
			_RigidBody.AddForceAtPosition(_WheelL.transform.up * (0f - num3), _WheelL.transform.position);
		}
		if (groundHit2)
		{
			_RigidBody.AddForceAtPosition(_WheelR.transform.up * num3, _WheelR.transform.position);
		}
	}
}
