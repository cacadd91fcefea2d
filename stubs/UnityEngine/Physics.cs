// Stand-in for UnityEngine.Physics, RaycastHit and Collision (Unity engine): rays against the enabled
// colliders' boxes with layer masks, and the fixed step that moves rigidbodies, keeps them out of other
// colliders and sends OnTriggerEnter/OnTriggerExit and OnCollisionEnter to both sides of a new overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		/// <summary>Touching collision pairs closer than this stay in contact (no new OnCollisionEnter).</summary>
		const float ContactSkin = 0.01f;

		sealed class Pair { public Collider a, b; public bool trigger; }
		static readonly Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();
		static readonly HashSet<long> ignored = new HashSet<long>();

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int s = x; x = y; y = s; }
			return ((long)x << 32) | (uint)y;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			long key = Key(collider1, collider2);
			if (ignore) { ignored.Add(key); pairs.Remove(key); }
			else ignored.Remove(key);
		}

		// ---------------------------------------------------------------- rays
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length < 1e-6f) return false;
			Vector3 dir = direction / length;
			bool found = false;
			float best = distance;
			foreach (Collider c in Collider.all)
			{
				if (c.gameObject == null || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Box box;
				Rigidbody body;
				if (!c.Prepare(out box, out body)) continue;
				float t;
				Vector3 normal;
				if (!RayBox(origin, dir, box, out t, out normal) || t > best) continue;
				best = t;
				found = true;
				hitInfo = new RaycastHit(origin + dir * t, normal, t, c);
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		/// <summary>Slab test in the box's own axes. A ray starting inside the box does not hit it (as in Unity).</summary>
		static bool RayBox(Vector3 origin, Vector3 dir, Box box, out float tHit, out Vector3 normal)
		{
			tHit = 0f;
			normal = Vector3.zero;
			Vector3 rel = origin - box.center;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = box.Axis(i);
				float h = box.Half(i);
				float o = Vector3.Dot(rel, axis), d = Vector3.Dot(dir, axis);
				if (Math.Abs(d) < 1e-9f)
				{
					if (Math.Abs(o) > h) return false;
					continue;
				}
				float t1 = (-h - o) / d, t2 = (h - o) / d;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) { tMin = t1; normal = d > 0f ? -axis : axis; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMin < 0f) return false;
			tHit = tMin;
			return true;
		}

		// ---------------------------------------------------------------- the fixed step
		/// <summary>Clears the overlapping pairs, ignored pairs and the registries (Engine.Reset).</summary>
		internal static void Reset()
		{
			pairs.Clear();
			ignored.Clear();
			Collider.all.Clear();
			Rigidbody.all.Clear();
		}

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Rigidbody.all)
			{
				if (rb.destroyed || rb.gameObject == null || rb.gameObject.isAsset || !rb.gameObject.activeInHierarchy) continue;
				if (rb.isKinematic) rb.ClearForces();
				else rb.Integrate(dt, gravity);
			}
			Contacts();
		}

		struct Entry { public Collider col; public Rigidbody rb; public Box box; public Vector3 ext; public int body; }
		struct Message { public string name; public Collider a, b; public Vector3 relativeVelocity; }

		static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }
		static Vector3 Velocity(Rigidbody rb) { return rb == null ? Vector3.zero : rb.velocity; }

		static void Contacts()
		{
			List<Entry> live = new List<Entry>();
			List<int> bodies = new List<int>();
			foreach (Collider c in Collider.all)
			{
				Entry e = new Entry { col = c, body = -1 };
				if (!c.Prepare(out e.box, out e.rb)) continue;
				e.ext = e.box.AabbExtents();
				if (e.rb != null) { e.body = bodies.Count; bodies.Add(live.Count); }
				live.Add(e);
			}

			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			List<Message> messages = new List<Message>();
			for (int bi = 0; bi < bodies.Count; bi++)
			{
				Entry a = live[bodies[bi]];
				for (int j = 0; j < live.Count; j++)
				{
					Entry b = live[j];
					if (b.body >= 0 && b.body <= bi) continue;
					if (b.rb != null && b.rb == a.rb) continue;
					bool trigger = a.col.isTrigger || b.col.isTrigger;
					if (!trigger && !Dynamic(a.rb) && !Dynamic(b.rb)) continue;
					long key = Key(a.col, b.col);
					if (ignored.Contains(key)) continue;
					Pair old;
					pairs.TryGetValue(key, out old);
					if (old != null && old.trigger != trigger) old = null;
					float margin = old != null && !trigger ? ContactSkin : 0f;
					Vector3 d = a.box.center - b.box.center;
					if (Math.Abs(d.x) > a.ext.x + b.ext.x + margin || Math.Abs(d.y) > a.ext.y + b.ext.y + margin || Math.Abs(d.z) > a.ext.z + b.ext.z + margin) continue;
					Vector3 normal;
					float depth;
					float separation = Overlap(a.box, b.box, out normal, out depth);
					if (separation <= -margin || (old == null && separation <= 0f)) continue;
					Pair p = old ?? new Pair { a = a.col, b = b.col, trigger = trigger };
					now[key] = p;
					if (trigger)
					{
						if (old == null) messages.Add(new Message { name = "OnTriggerEnter", a = a.col, b = b.col });
						continue;
					}
					Vector3 relative = Velocity(a.rb) - Velocity(b.rb);
					if (old == null) messages.Add(new Message { name = "OnCollisionEnter", a = a.col, b = b.col, relativeVelocity = relative });
					if (separation > 0f) Resolve(a.rb, b.rb, normal, depth);
				}
			}

			foreach (KeyValuePair<long, Pair> kv in pairs)
			{
				if (now.ContainsKey(kv.Key)) continue;
				Pair p = kv.Value;
				// As in Unity, a collider that was disabled, deactivated or destroyed sends no exit.
				if (p.trigger && p.a.Live && p.b.Live) messages.Add(new Message { name = "OnTriggerExit", a = p.a, b = p.b });
			}
			pairs.Clear();
			foreach (KeyValuePair<long, Pair> kv in now) pairs[kv.Key] = kv.Value;

			foreach (Message m in messages)
			{
				bool collision = m.name == "OnCollisionEnter";
				Send(m.a, m.name, collision ? (object)new Collision(m.b, m.relativeVelocity) : m.b);
				Send(m.b, m.name, collision ? (object)new Collision(m.a, -m.relativeVelocity) : m.a);
			}
		}

		/// <summary>To the collider's object and, when the collider is on a child, to its rigidbody's object.</summary>
		static void Send(Collider to, string name, object arg)
		{
			GameObject go = to.gameObject;
			if (go == null || go.destroyed) return;
			Rigidbody rb = to.attachedRigidbody;
			Engine.Deliver(go, name, arg);
			if (rb != null && rb.gameObject != go && !rb.gameObject.destroyed) Engine.Deliver(rb.gameObject, name, arg);
		}

		/// <summary>Pushes the dynamic side(s) out along the normal (from b to a) and takes away the closing speed.</summary>
		static void Resolve(Rigidbody a, Rigidbody b, Vector3 normal, float depth)
		{
			float invA = Dynamic(a) ? 1f / Math.Max(a.mass, 1e-6f) : 0f;
			float invB = Dynamic(b) ? 1f / Math.Max(b.mass, 1e-6f) : 0f;
			float sum = invA + invB;
			if (sum <= 0f) return;
			if (invA > 0f) a.transform.position += normal * (depth * invA / sum);
			if (invB > 0f) b.transform.position -= normal * (depth * invB / sum);
			float closing = Vector3.Dot(Velocity(a) - Velocity(b), normal);
			if (closing >= 0f) return;
			float j = -closing / sum;
			if (invA > 0f) a.velocity += normal * (j * invA);
			if (invB > 0f) b.velocity -= normal * (j * invB);
		}

		/// <summary>
		/// Separating-axis test of two oriented boxes. Returns the smallest overlap over all axes (negative
		/// when apart); depth and normal (pointing from b to a) are those of the axis to push along, a face
		/// axis unless an edge axis is clearly shallower.
		/// </summary>
		static float Overlap(Box a, Box b, out Vector3 normal, out float depth)
		{
			Vector3 d = a.center - b.center;
			float least = float.PositiveInfinity, score = float.PositiveInfinity;
			normal = Vector3.up;
			depth = 0f;
			for (int k = 0; k < 15; k++)
			{
				Vector3 axis;
				bool edge = k >= 6;
				if (k < 3) axis = a.Axis(k);
				else if (k < 6) axis = b.Axis(k - 3);
				else
				{
					axis = Vector3.Cross(a.Axis((k - 6) / 3), b.Axis((k - 6) % 3));
					float len = axis.magnitude;
					if (len < 1e-4f) continue;
					axis /= len;
				}
				float dist = Vector3.Dot(d, axis);
				float o = a.Radius(axis) + b.Radius(axis) - Math.Abs(dist);
				if (o < least) least = o;
				float s = edge ? o * 1.05f + 0.001f : o;
				if (s < score)
				{
					score = s;
					depth = o;
					normal = dist < 0f ? -axis : axis;
				}
			}
			return least;
		}
	}

	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point; m_Normal = normal; m_Distance = distance; m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>As in Unity: the rigidbody's transform when the collider belongs to one, else the collider's.</summary>
		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	public class Collision
	{
		readonly Collider m_Collider;
		readonly Rigidbody m_Rigidbody;
		readonly Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_Rigidbody = other.attachedRigidbody;
			m_RelativeVelocity = relativeVelocity;
		}

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		/// <summary>As in Unity: the other rigidbody's object when it has one, else the other collider's.</summary>
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
	}
}
