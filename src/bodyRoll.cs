using UnityEngine;

public class bodyRoll : MonoBehaviour
{
	public Rigidbody RB;

	private Vector3 eulerAngles;

	private Vector3 velocityVec;

	private Vector3 forwardVec;

	public float angle;

	private int cross;

	public float angleRange;

	private float rollVelocity;

	public float smoothTime = 0.3f;

	private void Update()
	{
		this.velocityVec = this.RB.velocity.normalized;
		this.velocityVec.y = 0f;
		this.forwardVec = base.transform.parent.forward.normalized;
		this.forwardVec.y = 0f;
		this.angle = Vector3.Angle(this.velocityVec, this.forwardVec);
		// The sign of the cross product tells which side the velocity points to, relative to the
		// parent's facing.
		this.cross = ((Vector3.Cross(this.velocityVec, this.forwardVec).y < 0f) ? 1 : -1);
		// Vector3.Angle gives 0 to 180, so the negated value falls in [-angleRange, 0]. For
		// example, 30 with a range of 20 gives -20.
		this.angle = Mathf.Clamp(-this.angle, -this.angleRange, this.angleRange);
		// rollVelocity keeps the damping state between frames, and damping goes on from the body's own
		// roll the short way round, so a negative target is not reached through 360.
		this.eulerAngles = new Vector3(base.transform.parent.rotation.eulerAngles.x, base.transform.parent.rotation.eulerAngles.y, Mathf.SmoothDampAngle(base.transform.eulerAngles.z, this.cross * this.angle, ref this.rollVelocity, this.smoothTime));
		base.transform.eulerAngles = this.eulerAngles;
	}
}
