/*
 * Drives a car without a player. It holds the throttle from an inspector flag and steers toward a
 * point from the lap logic's respot query. It sends the same accel, brake, left and right button
 * messages to this GameObject that CarRecorder sends in playback.
 */
using UnityEngine;
using EasyWiFi.Core;

public class CarAI : MonoBehaviour
{
	private Car						_car;
	public bool						_Throttle;
	private Rigidbody				_rigidBody;
	public float					_TurnTolerance = 0.1f;
	private ButtonControllerType	_accel = new ButtonControllerType();
	private ButtonControllerType	_brake = new ButtonControllerType();
	private ButtonControllerType	_left = new ButtonControllerType();
	private ButtonControllerType	_right = new ButtonControllerType();

	private Car CarObj
	{
		get
		{
		    if (_car == null)
		    {
		        _car = GetComponent<Car>();
		    }
		    return _car;
		}
	}

	void Start()
	{
		_rigidBody = GetComponent<Rigidbody>(); 
	}

	void Update()
	{
	    _accel.BUTTON_STATE_IS_PRESSED = _Throttle;

        Vector3 anchorPos;
        Quaternion anchorRot;
        int segmentIndex;
        float t;

		// Only the anchor position is used; the rotation, segment index and t outputs are ignored.
		CarObj._LapLogic.GetRespotTransform(2, out anchorPos, out anchorRot, out segmentIndex, out t);
	    Vector3 difference = anchorPos - _rigidBody.position;
	    difference.y = 0;
	    difference.Normalize();
	    Vector3 forward = transform.right;
	    forward.y = 0;
	    forward.Normalize();
	
		// The car's right axis is dotted with the flat direction to the anchor: above the
		// tolerance presses right, below its negative presses left, e.g. with 0.1 a dot of 0.05
		// leaves both released.
		float dot = Vector3.Dot(forward, difference);

		_right.BUTTON_STATE_IS_PRESSED = false;
		_left.BUTTON_STATE_IS_PRESSED = false;
	    if (dot > _TurnTolerance)
	    {
			_right.BUTTON_STATE_IS_PRESSED = true;
	    }
		else if (dot < -_TurnTolerance)
        {
            _left.BUTTON_STATE_IS_PRESSED = true;
	    }

		// SendMessage reaches methods of these names on every component here; brake is sent but
		// never pressed.
		SendMessage("accel",_accel);
		SendMessage("brake",_brake);
		SendMessage("left",_left);
		SendMessage("right",_right);
	}
}
