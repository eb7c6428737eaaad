/*
 * Drives one wheel's visual model from its WheelCollider and decides whether the wheel is
 * drifting. Update spins and steers the model, reads the ground hit for slip values and the
 * normal, and moves the model vertically toward the contact point. Drift is called from outside
 * with the wheel's point velocity. It stores that velocity and a slip value, and updates the flag
 * that InDrift, Slip and GetWheelRight expose to other components.
 */
using UnityEngine;

public class Wheel2D : MonoBehaviour {

	WheelCollider wc;
	public GameObject model;
	WheelHit hit;
	bool onGround;

	public Vector3 groundNormal;

	Vector3 originalWheelPos;
	Vector3 wheelPos;
	Vector3 velocity = Vector3.zero;

	float spin;
	float turn;

	bool drift;
	float slip;
	public float _LongSlip;
	public float _LatSlip;

	public bool networked = false;

	public bool _OverrideDrift;
	public bool _OverridenDriftValue;

    public void Awake()
    {
        wc = gameObject.GetComponent<WheelCollider>();
        hit = new WheelHit();
        originalWheelPos = model.transform.localPosition;
    }

    public void UpdateWheel() 
    {
    }

    public void Update()
    {
        // Multiplying rpm by 360/60 gives degrees per second, so 60 rpm spins the model 360
        // degrees each second.
        float degreesPerSec = 360f * wc.rpm / 60f;
        spin += degreesPerSec * Time.deltaTime;

        float newTurn = wc.steerAngle;
        turn = Mathf.Lerp(turn, newTurn, 0.3f);

        onGround = wc.GetGroundHit(out hit);

        _LongSlip = hit.forwardSlip;
        _LatSlip = hit.sidewaysSlip;

        groundNormal.x = hit.normal.x;
        groundNormal.y = hit.normal.y;
        groundNormal.z = hit.normal.z;

        // A normal with no upward component counts as airborne.
        if (Vector3.Dot(groundNormal, Vector3.up) <= 0)
        {
            onGround = false;
        }

        model.transform.localRotation = Quaternion.Euler(spin, turn, 0);

        if (onGround)
        {
            wheelPos = hit.point + (Vector3.up * wc.radius);
        }
        else
        {
            wheelPos = transform.position - (Vector3.up * wc.suspensionDistance);
        }

        // Only the model's height follows the ground. x and z keep their original local values,
        // while y is clamped to between -2r and 0 (-0.8 to 0 for r 0.4) and moved 80% of the way
        // toward the target.
        var newModelWheelPos = model.transform.parent.InverseTransformPoint(wheelPos);
        newModelWheelPos.x = originalWheelPos.x;
        newModelWheelPos.z = originalWheelPos.z;

        float newYPos = newModelWheelPos.y;
        float modelWheelRadius = wc.radius;


        newYPos = Mathf.Clamp(newYPos, -modelWheelRadius * 2, 0);
        newYPos = Mathf.Lerp(model.transform.localPosition.y, newYPos, 0.8f);

        newModelWheelPos.y = newYPos;

        model.transform.position = model.transform.parent.TransformPoint(newModelWheelPos);
    }

    public bool Drift(Vector3 pointVel, float intoDriftFactor, float outOfDriftFactor)
    {
        // Below 1 unit per second it returns false but leaves velocity, slip and the drift flag
        // untouched, so InDrift still reports the last state.
        if (pointVel.magnitude < 1)
        {
            return false;
        }

        velocity = pointVel;

        Vector3 wheelForward = transform.forward;

        Quaternion wheelRotation = Quaternion.Euler(0, turn, 0);
        wheelForward = wheelRotation * wheelForward;

        // This is the cosine of the angle between travel and the steered heading: 1 straight
        // ahead, 0 sideways, 0.5 at 60 degrees.
        slip = Vector3.Dot(pointVel.normalized, wheelForward);

        // Hysteresis: with intoDriftFactor 0.4 and outOfDriftFactor 0.6, a slip of 0.5 does not
        // start a drift but keeps one going.
        if (!drift)
        {
            if (Mathf.Abs(slip) < intoDriftFactor)
            {
                drift = true; //into drift
            }
            else
            {
                drift = false;
            }
        }
        else
        {
            if (Mathf.Abs(slip) < outOfDriftFactor)
            {
                drift = true; //stay in drift
            }
            else
            {
                drift = false;
            }
        }

        return drift;
    }

    public Vector3 GetGroundContactPos()
    {
        return model.transform.position - (groundNormal * wc.radius);
    }

    public Vector3 GetWheelRight()
    {
        // Uses the velocity stored by the last Drift call that reached the slip calculation.
        return Vector3.Cross(velocity.normalized, Vector3.down);
    }

    public bool InDrift()
    {
        if (_OverrideDrift)
        {
            return _OverridenDriftValue;
        }
        return drift;
    }

    public bool OnGround()
    {
        return onGround;
    }

    public void NoDrift()
    {
        drift = false;
    }

    public float Slip()
    {
        return slip;
    }


}
