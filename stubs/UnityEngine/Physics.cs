// Stand-in for UnityEngine.Physics, Collider (Sphere, Box, Capsule, Mesh), Rigidbody, RaycastHit, Collision, ForceMode, CollisionDetectionMode: raycasts against enabled sphere, box and capsule colliders; a plain step that moves bodies, reports contacts and stops a body where it meets a solid collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }

	public enum CollisionDetectionMode { Continuous = 1 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	// Sent with OnCollisionEnter; the scripts read nothing from it.
	public class Collision { }

	public static class Physics
	{
		const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return Raycast(origin, direction, out RaycastHit hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		// The nearest hit among enabled colliders on active objects whose layer is in the mask.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool any = false;
			foreach (GameObject g in EngineCore.SceneObjects())
			{
				if (!g.m_active || ((1 << g.layer) & layerMask) == 0) continue;
				foreach (Component c in g.comps)
				{
					if (!(c is Collider col) || !col.enabled || c.destroyed) continue;
					if (col.Intersect(origin, dir, out float t, out Vector3 n) && t <= distance && (!any || t < hitInfo.distance))
					{
						any = true;
						hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = col };
					}
				}
			}
			return any;
		}

		/// <summary>
		/// This is fixed here, while in Unity gravity is Physics.gravity, which scripts can read
		/// and set.
		/// </summary>
		static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
		static readonly bool[,] ignoredLayers = new bool[32, 32];
		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<long> contacts = new HashSet<long>();

		static long Key(Collider a, Collider b) { return a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id; }
		public static void IgnoreCollision(Collider collider1, Collider collider2) { if (collider1 != null && collider2 != null) ignored.Add(Key(collider1, collider2)); }
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore; }

		// One fixed step: each non-kinematic body falls (useGravity) and moves by its velocity. Then each pair of enabled colliders
		// that starts to touch sends, to both objects, OnTriggerEnter (one is a trigger, a body is involved) or OnCollisionEnter
		// (a non-kinematic body is involved); a moving body that touches a solid collider goes back to where it was and stops.
		internal static void Step(float dt)
		{
			List<Collider> all = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			Dictionary<Rigidbody, Vector3> before = new Dictionary<Rigidbody, Vector3>();
			foreach (GameObject g in EngineCore.SceneObjects())
			{
				if (!g.m_active) continue;
				Rigidbody own = g.GetComponent<Rigidbody>();
				// Drag, mass, angular velocity and collision detection mode play no part in this
				// step, unlike Unity, where drag slows the body and angular velocity turns it.
				if (own != null && !own.isKinematic)
				{
					if (own.useGravity) own.velocity += Gravity * dt;
					before[own] = g.transform.position;
					g.transform.position += own.velocity * dt;
				}
				foreach (Component c in g.comps)
				{
					if (!(c is Collider col) || !col.enabled || col.Radius < 0f) continue;
					Transform t = g.transform;
					while (t != null && t.gameObject.GetComponent<Rigidbody>() == null) t = t.parent;
					all.Add(col);
					bodies.Add(t == null ? null : t.gameObject.GetComponent<Rigidbody>());
				}
			}
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					bool trigger = a.isTrigger || b.isTrigger;
					long key = Key(a, b);
					if (ReferenceEquals(ra, rb) || (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic))) continue;
					if (ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31] || ignored.Contains(key) || !Touch(a, b)) continue;
					// A solid contact puts the body back and zeroes its velocity, with no bounce,
					// friction or pushing, while Unity resolves contacts by moving and bouncing
					// the bodies.
					foreach (Rigidbody r in new[] { ra, rb })
						if (!trigger && r != null && before.TryGetValue(r, out Vector3 at)) { r.transform.position = at; r.velocity = Vector3.zero; }
					now.Add(key);
					// contacts only marks pairs already touching last step, so only OnTriggerEnter
					// or OnCollisionEnter goes out; Unity also sends Stay and Exit messages, which
					// this stub never does.
					if (contacts.Contains(key)) continue;
					EngineCore.Send(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision());
					EngineCore.Send(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision());
				}
			contacts = now;
		}

		// Each shape is a core (point, segment or box) grown by a radius; the closest points of two convex cores are found by
		// projecting back and forth between them (exact at once when one core is a point).
		static bool Touch(Collider a, Collider b)
		{
			Vector3 q = b.Core(a.bounds.center), p = a.Core(q);
			for (int k = 0; k < 20; k++) { q = b.Core(p); p = a.Core(q); }
			return (p - q).magnitude <= a.Radius + b.Radius + 1e-3f;
		}

		// Ray against a sphere along a unit direction; as in Unity, a ray starting inside does not hit.
		internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
			t = 0f;
			if (cc <= 0f || b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 n) { t = 0f; n = Vector3.zero; return false; }
		internal float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		static int s_ids;
		internal readonly int id = ++s_ids;
		// The point of the shape's core nearest to p, and the radius around the core; a negative radius: no shape to touch.
		internal virtual Vector3 Core(Vector3 p) { return p; }
		internal virtual float Radius { get { return -1f; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { float r = radius * MaxScale; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }
		internal override Vector3 Core(Vector3 p) { return transform.TransformPoint(center); }
		internal override float Radius { get { return radius * MaxScale; } }
		internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 c = transform.TransformPoint(center);
			bool hit = Physics.RaySphere(o, d, c, radius * MaxScale, out t);
			n = (o + d * t - c).normalized;
			return hit;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
		internal override Vector3 Core(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p), min = center - size * 0.5f, max = center + size * 0.5f;
			return transform.TransformPoint(new Vector3(Mathf.Clamp(l.x, min.x, max.x), Mathf.Clamp(l.y, min.y, max.y), Mathf.Clamp(l.z, min.z, max.z)));
		}
		internal override float Radius { get { return 0f; } }
		// Slab test in the box's local space; t stays in world units because the local direction is not renormalized.
		internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 lo = transform.InverseTransformPoint(o), ld = transform.InverseTransformPoint(o + d) - lo;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tmin = 0f, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			t = 0f; n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ld[i]) < 1e-9f) { if (lo[i] < min[i] || lo[i] > max[i]) return false; continue; }
				float t1 = (min[i] - lo[i]) / ld[i], t2 = (max[i] - lo[i]) / ld[i];
				float s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			t = tmin;
			Vector3 ln = Vector3.zero;
			ln[axis] = sign;
			n = transform.TransformDirection(ln).normalized;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// The axis of the capsule: 0 = X, 1 = Y, 2 = Z.
		public int direction { get; set; } = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = new Vector3(2f * radius, 2f * radius, 2f * radius);
				s[direction] = Math.Max(height, 2f * radius);
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(s, transform.lossyScale));
			}
		}
		internal override Vector3 Core(Vector3 p)
		{
			Vector3 axis = Vector3.zero;
			axis[direction] = Math.Max(0f, height * 0.5f - radius);
			Vector3 a = transform.TransformPoint(center - axis), ba = transform.TransformPoint(center + axis) - a;
			return a + ba * (ba.sqrMagnitude > 1e-9f ? Mathf.Clamp01(Vector3.Dot(p - a, ba) / ba.sqrMagnitude) : 0f);
		}
		internal override float Radius { get { return radius * MaxScale; } }
		internal override bool Intersect(Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			Vector3 axis = Vector3.zero;
			axis[direction] = Math.Max(0f, height * 0.5f - radius);
			Vector3 a = transform.TransformPoint(center - axis), b = transform.TransformPoint(center + axis);
			float r = radius * MaxScale;
			t = float.PositiveInfinity; n = Vector3.zero;
			bool hit = false;
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			if ((oa - ba * (baba > 1e-9f ? Mathf.Clamp01(baoa / baba) : 0f)).sqrMagnitude <= r * r) { t = 0f; return false; }
			// The cylinder between the two caps.
			float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
			if (baba > 1e-9f && Math.Abs(k2) > 1e-9f)
			{
				float h = k1 * k1 - k2 * k0;
				if (h >= 0f)
				{
					float tc = (-k1 - (float)Math.Sqrt(h)) / k2;
					float y = baoa + tc * bard;
					if (tc >= 0f && y > 0f && y < baba) { t = tc; hit = true; }
				}
			}
			foreach (Vector3 cap in new[] { a, b })
				if (Physics.RaySphere(o, d, cap, r, out float ts) && ts < t) { t = ts; hit = true; }
			if (!hit) { t = 0f; return false; }
			Vector3 p = o + d * t;
			float u = baba > 1e-9f ? Mathf.Clamp01(Vector3.Dot(p - a, ba) / baba) : 0f;
			n = (p - (a + ba * u)).normalized;
			return true;
		}
	}

	/// <summary>
	/// This has no shape here (negative radius, no ray test), so rays pass through it and nothing
	/// touches it, unlike Unity's mesh collider.
	/// </summary>
	public class MeshCollider : Collider
	{
		public bool convex { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		/// <summary>
		/// This is the object's position here, while Unity's is the body's centre of mass, which
		/// colliders or centerOfMass can move off the position.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		/// <summary>
		/// ForceMode.Force does nothing here, while in Unity it adds the force times the fixed
		/// step, divided by mass, to the velocity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) velocity += force;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
		}
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// ForceMode.Force does nothing here, unlike Unity, where it turns the body over the step;
		/// angular velocity itself is never applied.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange) angularVelocity += torque;
			else if (mode == ForceMode.Impulse) angularVelocity += torque / mass;
		}
		/// <summary>
		/// This is empty here, while in Unity it pushes the body away from the explosion point.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
	}
}
