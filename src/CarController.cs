using System;
using UnityEngine;
using System.Collections.Generic;

public class CarController : MonoBehaviour {
    public List<AxleInfo> _AxleInfos;

    // Car Values
    public float _CarPower;
    public float _LowEndPowerMultiplier;
    public float maxSteeringAngle;
    public float _HighSpeed;

    public float _ThrottleInput;
    public float _SteeringInput;

    /// <summary>
    /// Throttle in -1..1 scales the speed-dependent power, then halves it, so throttle 1 with
    /// CarPower 280 gives 140.
    /// </summary>
    private float EngineForce {
        get {
            float power = _ThrottleInput * CarPower;
            power /= 2;
            return power;
        }
    }

    /// <summary>
    /// Blends low-end and full power by speed/_HighSpeed; Mathf.Lerp clamps the ratio to 0..1, and
    /// past _HighSpeed it folds back (1.5x gives 0.5). Example: _CarPower 100, multiplier 2, speed
    /// 3, _HighSpeed 30: low 200*1.5=300, ratio 0.1, result 280.
    /// </summary>
    private float CarPower {
        get {
            float lowSpeedAcceleration = _CarPower * _LowEndPowerMultiplier;
            float highSpeedAcceleration = _CarPower;
            float speed = GetComponent<Rigidbody>().velocity.magnitude;
            if(speed < 6f) {
                lowSpeedAcceleration *= 1.5f;
            }

            float currentAcceleration = speed / _HighSpeed;
            if(currentAcceleration > 1f) {
                currentAcceleration = 1f - (currentAcceleration - 1f);
            }

            return Mathf.Lerp(lowSpeedAcceleration, highSpeedAcceleration, currentAcceleration);
        }
    }

    /// <summary>
    /// Input is read on every physics step; steering becomes degrees by scaling the axis with
    /// maxSteeringAngle.
    /// </summary>
    public void FixedUpdate() {
        _ThrottleInput = Input.GetAxis("Vertical");
        _SteeringInput = maxSteeringAngle * Input.GetAxis("Horizontal");

        foreach(AxleInfo axleInfo in _AxleInfos) {
            if(axleInfo.steering) {
                axleInfo.leftWheel.steerAngle = _SteeringInput;
                axleInfo.rightWheel.steerAngle = _SteeringInput;
            }
            if(axleInfo.motor) {
                ApplyEngineForce(axleInfo);
            }
        }
    }

    private void ApplyEngineForce(AxleInfo axleInfo) {
        float power = EngineForce;

        //Slow down that car!
        float movingDirection = Vector3.Dot(GetComponent<Rigidbody>().velocity.normalized, transform.forward);
        if(movingDirection < 0f) {
            power *= 0.5f;
        }

        axleInfo.leftWheel.motorTorque = 1e-05f;
        axleInfo.rightWheel.motorTorque = 1e-05f;

        // Drive comes from forces along each wheel's forward, so steered wheels push in their
        // turned direction.
        Vector3 leftWheelVelocity = axleInfo.leftWheel.transform.forward * power;
        Vector3 rightWheelVelocity = axleInfo.rightWheel.transform.forward * power;

        GetComponent<Rigidbody>().AddForceAtPosition(leftWheelVelocity, axleInfo.leftWheel.transform.position);
        GetComponent<Rigidbody>().AddForceAtPosition(rightWheelVelocity, axleInfo.rightWheel.transform.position);
    }
}

/// <summary>
/// Serializable so the axle list shows up as editable entries on the component.
/// </summary>
[Serializable]
public class AxleInfo {
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
}
