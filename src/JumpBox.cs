/*
 * Drives cars along a parabolic arc through a box trigger and draws that arc as debug lines. In
 * OnTriggerStay the car's position is taken into the box's local space, where x runs from minus to
 * plus the half-width, and its rigidbody position, velocity and rotation are blended toward the
 * arc height, a curve-based speed and the arc's tangent. Cars moving toward -x are pushed back and
 * held short of the hardEnd line, and near the +x end the car's controller is told to land. Start
 * and OnDrawGizmos cache half the collider size, which the height and speed functions scale by.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class JumpBox : MonoBehaviour
{
	private BoxCollider box;
	private Vector3 halfExtents;

	public List<float> heights = new List<float>();
	public List<float> heights0 = new List<float>();

	public AudioSource launchSound;
	public AudioSource midPointSound;

	/// <summary>
	/// Distances measured inward along local x: hardEnd and exitEnd from the +x end, enterEnd from
	/// the -x end, matching the green, red and white gizmo markers.
	/// </summary>
	public float hardEnd;
	public float enterEnd;
	public float enterEffect;
	public float exitEffect;
	public float exitEnd;

	public float exitSpeed;

	/// <summary>
	/// Per-step blend weights, multiplied by enterEffect in the entry zone, by exitEffect in the
	/// exit zone and by 1 elsewhere.
	/// </summary>
	public float positionLerp;
	public float velocityLerp;
	public float orientationLerp;

	public AnimationCurve speedCurve;
	public float speedmax;

	public float landingAngle;

	public bool reverse;

	/// <summary>
	/// Sound latches: the midpoint sound fires once per pass through the middle window and re-arms
	/// the launch sound, while the entry zone plays the launch sound once and re-arms the midpoint.
	/// </summary>
	private bool triggeredMidPointSound;
	private bool triggeredLaunchSound;
	public float middleWindowForSoundTrigger = 2;

	// Use this for initialization
	void Start ()
	{
		box = gameObject.GetComponent<BoxCollider>();

		halfExtents.x = box.size.x / 2;
		halfExtents.y = box.size.y / 2;
		halfExtents.z = box.size.z / 2;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnDrawGizmos()
	{
		halfExtents.x = box.size.x / 2;
		halfExtents.y = box.size.y / 2;
		halfExtents.z = box.size.z / 2;

		// Draws 2 × resolution segments, each 1/resolution wide in normalised x, from -1 to +1 on
		// three z planes; blue and green fade by 5% per segment so the direction of travel shows.
		float resolution = 10;

		float x = -1;

		Vector3 p0 = new Vector3(0,0,0);
		Vector3 p1 = new Vector3(0,0,0);

		Color c = Color.white;

		for(int i = 0 ; i < resolution * 2 ; i++)
		{
			float x0 = x * halfExtents.x;
			float x1 = (x + (1.0f / resolution)) * halfExtents.x;

			c.b *= 0.95f;
			c.g *= 0.95f;

			p0.x = x0;
			p0.y = GetHeight(x0);

			p1.x = x1;
			p1.y = GetHeight(x1);

			p0.z = 0;
			p1.z = 0;
			DrawLine(p0,p1, c);

			p0.z = halfExtents.z;
			p1.z = halfExtents.z;
			DrawLine(p0,p1, c);

			p0.z = -halfExtents.z;
			p1.z = -halfExtents.z;
			DrawLine(p0,p1, c);

			x += (1.0f / resolution);
		}

		DrawEnd(halfExtents.x - exitEnd, Color.red);
		DrawEnd(enterEnd - halfExtents.x, Color.white);
		DrawEnd(halfExtents.x - hardEnd, Color.green);
	}

	void DrawEnd(float zx, Color zcolour)
	{
		Vector3 p0 = new Vector3(0,0,0);
		Vector3 p1 = new Vector3(0,0,0);

		p0.x = zx;
		p0.y = halfExtents.y;
		p0.z = halfExtents.z;

		p1.x = zx;
		p1.y = halfExtents.y;
		p1.z = -halfExtents.z;

		DrawLine(p0,p1, zcolour);

		p0.y = -halfExtents.y;
		p1.y = -halfExtents.y;

		DrawLine(p0,p1, zcolour);

		p0.y = halfExtents.y;
		p1.y = -halfExtents.y;
		p0.z = halfExtents.z;
		p1.z = halfExtents.z;
		DrawLine(p0,p1, zcolour);

		p0.z = -halfExtents.z;
		p1.z = -halfExtents.z;
		DrawLine(p0,p1, zcolour);
	}

	void DrawLine(Vector3 start, Vector3 end, Color colour)
	{
		start = transform.TransformPoint(start);
		end = transform.TransformPoint(end);
		Debug.DrawLine(start,end,colour);
	}

	public void OnTriggerStay(Collider coll)
	{
		// Kinematic bodies are left alone.
		if (coll.attachedRigidbody.isKinematic)
		{
			return;
		}

		Vector3 pos = transform.InverseTransformPoint(coll.transform.position);

		Vector3 velocity = coll.attachedRigidbody.velocity;
		velocity = transform.InverseTransformDirection(velocity);

		// The sign of local x velocity picks the case: negative means travelling backward through
		// the box.
		float dot = Vector3.Dot(velocity, Vector3.right);

		if (dot < 0)
		{
			// Backward cars are resisted only short of the hardEnd line; e.g. halfExtents.x 10 and
			// hardEnd 2 put the line at 8, so a car at x 9 gives exitDistance 1 and is ignored.
			float exitDistance = (pos.x) - (halfExtents.x - hardEnd);
			if (exitDistance > 0)
			{
				return;
			}

			// Takes away 60% of the momentum, kept in the box's x-y plane and divided by
			// fixedDeltaTime so that AddForce delivers it within one physics step.
			Vector3 impulse = -coll.attachedRigidbody.mass * velocity * 0.6f;
			impulse.z = 0;

			impulse = transform.TransformDirection(impulse);
			impulse /= Time.fixedDeltaTime;

			coll.attachedRigidbody.AddForce(impulse);

			// The body is also moved 5% of the way toward the hardEnd line each step.
			pos.x = Mathf.Lerp(pos.x, halfExtents.x - hardEnd, 0.05f);
			pos = transform.TransformPoint(pos);

			coll.attachedRigidbody.position = pos;

			return;
		}

		CarController2D carController2D = coll.attachedRigidbody.gameObject.GetComponent<CarController2D>();

		// Within one exitSpeed step of either end the arc is not enforced; at the +x end the
		// controller is switched to LANDING.
		if (Mathf.Abs(pos.x) + Time.fixedDeltaTime * exitSpeed > halfExtents.x)
		{
			if (carController2D != null && pos.x > 0)
			{
				carController2D.SetJumpBoxState(CarController2D.eJumpBoxState.LANDING);
			}
			return;
		}

		bool enter = false;
		bool exit = false;

		float time = 0;
		if (!triggeredMidPointSound && pos.x > -middleWindowForSoundTrigger && pos.x < middleWindowForSoundTrigger)
		{
			triggeredMidPointSound = true;
			triggeredLaunchSound = false;

			midPointSound.Play();
		}

		if (pos.x < (enterEnd - halfExtents.x))
		{
			enter = true;
			triggeredMidPointSound = false;

			if (!triggeredLaunchSound)
			{
				launchSound.Play();
			}
			triggeredLaunchSound = true;

			time = (enterEnd - halfExtents.x) - pos.x;
		}
		else if (pos.x > (halfExtents.x - exitEnd))
		{
			exit = true;
			// Exit progress runs from 0 at the exit line to 1 at the box end; e.g. halfExtents.x
			// 10, exitEnd 4 and x 8 give (8 − 6) / 4 = 0.5, which squared moves speed a quarter of
			// the way to exitSpeed.
			time = ((pos.x) - (halfExtents.x - exitEnd)) / exitEnd;
		}

		float deltaTime = Time.fixedDeltaTime;

		// Height change over an x step of fixedDeltaTime; the pair (deltaTime, rate) is the arc's
		// tangent, used for both velocity direction and facing.
		float h0 = GetHeight(pos.x);
		float h1 = GetHeight(pos.x + deltaTime);
		float rate = h1 - h0;

		float lerp = 1;

		float speed = GetSpeed(pos.x);

		if (enter)
		{
			lerp = enterEffect;
		}
		else if (exit)
		{
			lerp = exitEffect;
		}

		pos.y = h0;
		// Pulls the car 10% toward the centre line when it is more than 0.9 local units off it in
		// z.
		if(Mathf.Abs(pos.z) > 0.9f)
		{
			pos.z *= 0.9f;
		}
		
		pos = transform.TransformPoint(pos);

		// Position, velocity and rotation are blended, not set, so the car eases onto the arc.
		pos = Vector3.Lerp(coll.transform.position, pos, lerp * positionLerp);

		Vector3 v = new Vector3(0,0,0);

		v.x = deltaTime;
		v.y = rate;
		v = transform.TransformDirection(v);
		v.Normalize();
		if (exit)
		{
			speed = Mathf.Lerp(speed,exitSpeed,time*time);
			v *= speed;
		}
		else
		{
			v *= speed;		
		}

		v = Vector3.Lerp(coll.attachedRigidbody.velocity, v, lerp * velocityLerp);

		Vector3 fwd = new Vector3(0,0,0);
		fwd.x = deltaTime;
		fwd.y = rate;

		if (exit)
		{
			// In the exit zone the facing slope creeps 1% per step toward landingAngle.
			fwd.y = Mathf.Lerp(fwd.y, landingAngle, 0.01f);
		}

		fwd = transform.TransformDirection(fwd);

		Quaternion quat = Quaternion.LookRotation(fwd);

		quat = Quaternion.Lerp(coll.attachedRigidbody.rotation, quat, lerp * orientationLerp);

		coll.attachedRigidbody.position = pos;
		coll.attachedRigidbody.rotation = quat;

		coll.attachedRigidbody.velocity = v;
		// Angular velocity is zeroed each step, so rotation comes only from the blend above.
		coll.attachedRigidbody.angularVelocity = Vector3.zero;

		if (carController2D != null)
		{
			carController2D.SetJumpBoxState(CarController2D.eJumpBoxState.IN_JUMPBOX);
		}
	}
	
	/// <summary>
	/// Parabola over the box: halfExtents.y at x 0, falling to 0 at ±halfExtents.x and clamped
	/// beyond; e.g. x at half the half-width gives 0.75 × halfExtents.y.
	/// </summary>
	private float GetHeight(float xpos)
	{
		float v = xpos / halfExtents.x;

		if (v > 1)
		{
			v = 1;
		}
		if (v < -1)
		{
			v = -1;
		}

		float height = 1 - (v*v);

		height *= halfExtents.y;

		return height;
	}

	/// <summary>
	/// Maps x from minus half to plus half onto 0..1 for speedCurve, then scales by speedmax; e.g.
	/// x 0 evaluates the curve at 0.5.
	/// </summary>
	private float GetSpeed(float xpos)
	{
		xpos += halfExtents.x;
		float v = xpos / (halfExtents.x * 2);

		float speed = speedCurve.Evaluate(v);

		return speed * speedmax;
	}
}
