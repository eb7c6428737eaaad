// Stand-in for Unity's WheelCollider, WheelHit and WheelFrictionCurve (UnityEngine): ground found by a short ray down; the tyre grips sideways and holds the body up (Rigidbody's step), no spring or forward friction.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20;
		public float motorTorque, brakeTorque, steerAngle;
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1 };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1 };
		protected override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2);

		Vector3 Top => transform.TransformPoint(center);
		Quaternion Steered => transform.rotation * Quaternion.Euler(0, steerAngle, 0);
		Vector3 GroundVelocity { get { Rigidbody r = attachedRigidbody; return r != null ? r.GetPointVelocity(Top) : Vector3.zero; } }

		// Revolutions a minute of a wheel rolling without slip at the body's speed along the steered heading.
		public float rpm => Vector3.Dot(GroundVelocity, Steered * Vector3.forward) / (2 * Mathf.PI * radius) * 60f;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			if (!enabled || !gameObject.activeInHierarchy) return false;
			var hits = Physics.Cast(new Ray(Top, -transform.up), suspensionDistance + radius, Physics.DefaultRaycastLayers, false, attachedRigidbody);
			if (hits.Count == 0) return false;
			RaycastHit h = hits[0];
			Vector3 fwd = Vector3.ProjectOnPlane(Steered * Vector3.forward, h.normal).normalized, side = Vector3.Cross(h.normal, fwd);
			hit = new WheelHit
			{
				collider = h.collider, point = h.point, normal = h.normal, forwardDir = fwd, sidewaysDir = side,
				sidewaysSlip = Vector3.Dot(GroundVelocity, side)
			};
			return true;
		}

		// The tyre on the ground stops the sideways slide at the wheel centre, pushing at most its
		// friction (the sideways curve's extremum times stiffness) times the weight it carries.
		internal void Grip(Rigidbody body, float weight)
		{
			WheelHit hit;
			if (!GetGroundHit(out hit)) return;
			Vector3 r = Top - body.worldCenterOfMass, n = hit.sidewaysDir;
			// The body's mass as felt at the wheel along n, so one push cancels the slide there.
			float k = 1 / body.mass + Vector3.Dot(Vector3.Cross(body.PerInertia(Vector3.Cross(r, n)), r), n);
			float max = sidewaysFriction.extremumValue * sidewaysFriction.stiffness * weight * Time.fixedDeltaTime;
			body.AddForceAtPosition(n * Mathf.Clamp(-hit.sidewaysSlip / k, -max, max), Top, ForceMode.Impulse);
		}

		// The wheel rests on the ground within half its suspension travel (where Unity's spring aims).
		internal bool Resting
		{
			get { WheelHit hit; return GetGroundHit(out hit) && Vector3.Distance(Top, hit.point) <= radius + suspensionDistance / 2; }
		}
	}
}
