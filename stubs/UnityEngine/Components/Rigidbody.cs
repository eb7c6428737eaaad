// Stand-in for Unity's Rigidbody (UnityEngine): keeps forces and velocities and moves its transform each fixed step, with gravity and the wheels' grip and support (Wheel.cs); no other simulation.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}


	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 centerOfMass { get; set; }
		bool sleeping;

		static Rigidbody() { StandIn.FixedStep += Step; }

		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Moves the transform at once here, while Unity carries the move out during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { position = p; }
		public void MoveRotation(Quaternion r) { rotation = r; }
		public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }

		// Inertia of a solid box round the body's colliders in its own axes (a unit cube when it has none).
		public Vector3 inertiaTensor
		{
			get
			{
				Bounds b = new Bounds(Vector3.zero, Vector3.one);
				bool any = false;
				foreach (Collider c in GetComponentsInChildren<Collider>())
				{
					if (!c.Live) continue;
					Bounds l = c.BoundsIn(transform);
					if (any) b.Encapsulate(l); else b = l;
					any = true;
				}
				Vector3 s = b.size;
				return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
			}
		}

		/// <summary>
		/// Changes velocity at once, so reading it right after shows the change, and does so even
		/// on a kinematic body; Unity gathers forces for the next step and ignores them on a
		/// kinematic body, which Step here still never moves.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			sleeping = false;
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * dt; break;
				case ForceMode.Acceleration: velocity += force * dt; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			sleeping = false;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) torque = PerInertia(torque);
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) torque *= Time.fixedDeltaTime;
			angularVelocity += torque;
		}

		// A world torque divided by the inertia about each of the body's own axes.
		internal Vector3 PerInertia(Vector3 torque)
		{
			Quaternion r = rotation;
			Vector3 local = Quaternion.Inverse(r) * torque, inertia = inertiaTensor;
			for (int i = 0; i < 3; i++) local[i] = inertia[i] > 1e-6f ? local[i] / inertia[i] : 0;
			return r * local;
		}
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }

		static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (!rb || rb.isKinematic || rb.sleeping || !rb.gameObject.activeInHierarchy) continue;
				// Gravity, then the wheels: each grips on the ground, carrying an equal share of the
				// weight, and a wheel resting on the ground stops the body falling.
				rb.velocity += Physics.gravity * dt;
				WheelCollider[] wheels = rb.GetComponentsInChildren<WheelCollider>();
				foreach (WheelCollider wheel in wheels) wheel.Grip(rb, rb.mass * Physics.gravity.magnitude / wheels.Length);
				if (rb.velocity.y < 0 && wheels.Any(wheel => wheel.Resting)) rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
				Vector3 v = rb.velocity / (1 + rb.drag * dt), w = rb.angularVelocity / (1 + rb.angularDrag * dt);
				if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
				var c = rb.constraints;
				for (int i = 0; i < 3; i++)
				{
					if (((int)c & (2 << i)) != 0) v[i] = 0;
					if (((int)c & (16 << i)) != 0) w[i] = 0;
				}
				rb.velocity = v; rb.angularVelocity = w;
				rb.transform.position += v * dt;
				if (w.sqrMagnitude == 0) continue;
				Vector3 com = rb.worldCenterOfMass;
				rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
				rb.transform.position += com - rb.worldCenterOfMass;
			}
			Physics.Contacts();
		}
	}
}
