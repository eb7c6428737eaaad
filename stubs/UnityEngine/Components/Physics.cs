// Stand-in for Unity's Physics, colliders, RaycastHit, Collision and ContactPoint (UnityEngine): rays and contacts against world AABBs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public Vector3 impulse;
		public ContactPoint[] contacts;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
		/// <summary>
		/// Any collider type that does not override this is a unit cube round its transform here,
		/// whatever shape it has in Unity.
		/// </summary>
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
		public Bounds bounds => BoundsIn(null);
		// The local box's eight corners taken to the frame's space (world space when null), then boxed again.
		internal Bounds BoundsIn(Transform frame)
		{
			Bounds l = LocalBounds, w = default(Bounds);
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
				if (frame != null) p = frame.InverseTransformPoint(p);
				if (i == 0) w = new Bounds(p, Vector3.zero); else w.Encapsulate(p);
			}
			return w;
		}
		internal bool Live => this && enabled && gameObject.activeInHierarchy && !(this is WheelCollider);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		protected override Bounds LocalBounds => new Bounds(center, size);
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// The game's layer collision matrix: a car being respotted (or a practice ghost) passes through the other cars.
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)> { Layers(LayerMask.NameToLayer("Cars"), LayerMask.NameToLayer("RespotCar")), Layers(LayerMask.NameToLayer("RespotCar"), LayerMask.NameToLayer("RespotCar")) };
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		static (Collider, Collider) Key(Collider a, Collider b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }
		static (int, int) Layers(int a, int b) { return a < b ? (a, b) : (b, a); }
		/// <summary>
		/// Answers from the fixed pairs above; in Unity the answer follows the project's layer
		/// collision matrix and any Physics.IgnoreLayerCollision calls.
		/// </summary>
		public static bool GetIgnoreLayerCollision(int a, int b) { return ignoredLayers.Contains(Layers(a, b)); }

		internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			// A ray that starts inside a collider does not hit it, as in Unity.
			hit = default(RaycastHit);
			Bounds b = c.bounds;
			float d;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d), n = Vector3.zero, rel = p - b.center;
			int axis = 0;
			float best = -1;
			for (int i = 0; i < 3; i++) { float f = b.extents[i] > 0 ? Math.Abs(rel[i]) / b.extents[i] : 1; if (f > best) { best = f; axis = i; } }
			n[axis] = rel[axis] >= 0 ? 1 : -1;
			hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
			return true;
		}

		internal static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, bool hitTriggers, Rigidbody ignore)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !hitTriggers) continue;
				if (ignore != null && c.attachedRigidbody == ignore) continue;
				RaycastHit h;
				if (Hit(c, ray, maxDistance, out h)) hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = Cast(new Ray(origin, direction), maxDistance, layerMask, true, null);
			hitInfo = hits.FirstOrDefault();
			return hits.Count > 0;
		}

		// After each fixed step: pairs of overlapping boxes where one side has a Rigidbody get
		// trigger or collision messages (enter, stay, exit), sent to both colliders' objects and their bodies' objects.
		internal static void Contacts()
		{
			// Only messages come of an overlap here: the bodies are not pushed apart or slowed,
			// whereas Unity's solver keeps colliders that are not triggers from passing through
			// each other.
			var cols = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			var sends = new List<Action>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					if (!Overlap(ba, bb)) continue;
					var k = Key(a, b);
					now[k] = trigger;
					string phase = touching.ContainsKey(k) ? "Stay" : "Enter";
					sends.Add(() => Send(a, b, trigger, phase));
				}
			foreach (var kv in touching)
				if (!now.ContainsKey(kv.Key) && kv.Key.Item1.Live && kv.Key.Item2.Live)
				{
					var k = kv.Key; bool trigger = kv.Value;
					sends.Add(() => Send(k.Item1, k.Item2, trigger, "Exit"));
				}
			touching = now;
			foreach (var s in sends) s();
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			return a0.x < b1.x && a1.x > b0.x && a0.y < b1.y && a1.y > b0.y && a0.z < b1.z && a1.z > b0.z;
		}

		static void Send(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger) { Deliver(a, "OnTrigger" + phase, b); Deliver(b, "OnTrigger" + phase, a); return; }
			Deliver(a, "OnCollision" + phase, Describe(a, b));
			Deliver(b, "OnCollision" + phase, Describe(b, a));
		}

		static void Deliver(Collider self, string message, object arg)
		{
			if (!self) return;
			GameObject go = self.gameObject;
			Rigidbody r = self.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (r != null && r.gameObject != go && r) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static Collision Describe(Collider self, Collider other)
		{
			Bounds s = self.bounds, o = other.bounds;
			Vector3 lo = Vector3.Max(s.min, o.min), hi = Vector3.Min(s.max, o.max), depth = hi - lo, n = Vector3.zero;
			int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
			n[axis] = s.center[axis] >= o.center[axis] ? 1 : -1;
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			Vector3 vs = rs != null ? rs.velocity : Vector3.zero, vo = ro != null ? ro.velocity : Vector3.zero;
			// A single contact at the middle of the overlap box, where Unity reports the contact
			// points its solver found, often several.
			var cp = new ContactPoint { point = (lo + hi) * 0.5f, normal = n, otherCollider = other };
			// The impulse that would stop the approach along the contact normal, for the lighter body.
			float mass = Mathf.Min(rs != null ? rs.mass : float.MaxValue, ro != null ? ro.mass : float.MaxValue);
			return new Collision { collider = other, relativeVelocity = vs - vo, impulse = n * Mathf.Abs(Vector3.Dot(vs - vo, n)) * mass, contacts = new[] { cp } };
		}
	}
}
