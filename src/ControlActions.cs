/// <summary>
/// Lists the car control commands: steer left or right, accelerate, brake and respot, numbered 0 to
/// 4 in that order.
/// </summary>
public enum ControlActions
{
	Left,
	Right,
	Accel,
	Brake,
	Respot
}
