/*
 * Records or replays a car's motion once per physics step. In record mode it appends a CarFrame of
 * rigidbody state, wheel drift and input directions to Frames. In playback it writes those values
 * back onto the body and wheels and resends the inputs as button messages. Nothing runs until
 * Frames is set and the controller's player input has been fetched.
 */
using UnityEngine;
using EasyWiFi.Core;
using Rewired;

public class CarRecorder : MonoBehaviour 
{
	public Wheel2D		_LeftWheel;
	public Wheel2D		_RightWheel;
	public bool			_PlayBack = false;
	public bool			_Loop;
	public int			_StartFrame;
	public int			_EndFrame;
	private	Rigidbody	_rigidBody;
	private Rewired.Player		_playerInput;
	private int			_frame;
	public int CurrentFrame
	{
		get
		{
			return _frame;
		}
	}
	private ButtonControllerType	_accel = new ButtonControllerType();
	private ButtonControllerType	_brake = new ButtonControllerType();
	private ButtonControllerType	_left = new ButtonControllerType();
	private ButtonControllerType	_right = new ButtonControllerType();

	void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
	}

	public CarRecorderData.CarFrames 	Frames
	{
		get;
		set;
	}

	void FixedUpdate()
	{
		if(_playerInput == null)
		{
			// This first step only fetches input; recording or playback begins on the next physics
			// step.
			_playerInput = GetComponent<CarController2D>().PlayerInput;
		}
		else
		{
			if(Frames == null)return;

			if(!_PlayBack)
			{
				CarFrame frame = new CarFrame();
				frame._Position = _rigidBody.position;
				frame._Rotation = _rigidBody.rotation;
				frame._AngularVelocity = _rigidBody.angularVelocity;
				frame._Velocity = _rigidBody.velocity;
				frame._LeftDrift = _LeftWheel.InDrift();
				frame._RightDrift = _RightWheel.InDrift();

				// Axis signs become flags: positive means right or accel, negative means left or
				// brake, and zero sets neither.
				if(_playerInput.GetAxis("Move Horizontal") > 0.0f)
				{
					frame._Right = true;
				}
				else if(_playerInput.GetAxis("Move Horizontal") < 0.0f)
				{
					frame._Left = true;
				}
				if(_playerInput.GetAxis("Move Vertical") > 0.0f)
				{
					frame._Accel = true;
				}
				else if(_playerInput.GetAxis("Move Vertical") < 0.0f)
				{
					frame._Brake = true;
				}
				Frames._Frames.Add(frame);
			}
			else
			{
				// Indexes the list directly, so _frame must stay below the recorded frame count.
				CarFrame frame = Frames._Frames[_frame];
				_rigidBody.MovePosition(frame._Position);
				_rigidBody.MoveRotation(frame._Rotation);
				_rigidBody.velocity = frame._Velocity;
				_rigidBody.angularVelocity = frame._AngularVelocity;
				_LeftWheel._OverrideDrift = true;
				_LeftWheel._OverridenDriftValue = frame._LeftDrift;
				_RightWheel._OverrideDrift = true;
				_RightWheel._OverridenDriftValue = frame._RightDrift;
				_right.BUTTON_STATE_IS_PRESSED = frame._Right;
				_left.BUTTON_STATE_IS_PRESSED = frame._Left;
				_accel.BUTTON_STATE_IS_PRESSED = frame._Accel;
				_brake.BUTTON_STATE_IS_PRESSED= frame._Brake;

				SendMessage("accel",_accel);
				SendMessage("brake",_brake);
				SendMessage("left",_left);
				SendMessage("right",_right);
				// With _Loop, _StartFrame 10 and _EndFrame 50, frame 50 plays, _frame becomes 51
				// and wraps to 10; otherwise it wraps to 0 only on reaching the frame count.
				_frame ++;
				if(_Loop && _frame > _EndFrame)
				{
					_frame = _StartFrame;
				}
				if(_frame == Frames._Frames.Count)
				{
					_frame = 0;
				}
			}
		}
	}
}
