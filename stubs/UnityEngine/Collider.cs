// Stand-in for UnityEngine.Collider and BoxCollider (Unity engine): an oriented box in the world that
// Physics tests rays and overlaps against; enabled, isTrigger, bounds, attachedRigidbody, center, size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		/// <summary>Every collider made and not yet removed (scene and prefab ones; Physics filters).</summary>
		internal static readonly List<Collider> all = new List<Collider>();

		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		internal Collider() { all.Add(this); }
		internal override void OnRemoved() { all.Remove(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				bool active;
				Rigidbody body;
				Walk(out active, out body);
				return body;
			}
		}

		/// <summary>The world box's axis-aligned bounds.</summary>
		public Bounds bounds
		{
			get
			{
				Box b = WorldBox();
				Vector3 r = b.AabbExtents();
				return new Bounds(b.center, r * 2f);
			}
		}

		/// <summary>The box in the object's local space (before its scale).</summary>
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		/// <summary>Takes part in physics: live, in the scene, enabled and on an active object.</summary>
		internal bool Live
		{
			get { return !destroyed && go != null && !go.isAsset && !go.destroyed && m_Enabled && go.activeInHierarchy; }
		}

		internal Box WorldBox()
		{
			bool active;
			Rigidbody body;
			return Walk(out active, out body);
		}

		/// <summary>Live, with its world box and rigidbody, found in one walk up the hierarchy.</summary>
		internal bool Prepare(out Box box, out Rigidbody body)
		{
			bool active;
			box = default(Box);
			body = null;
			if (destroyed || go == null || go.isAsset || go.destroyed || !m_Enabled) return false;
			box = Walk(out active, out body);
			return active;
		}

		static readonly List<Transform> chain = new List<Transform>();
		// The same sums as Transform.position/rotation/lossyScale, done once from the root down.
		Box Walk(out bool active, out Rigidbody body)
		{
			active = true;
			body = null;
			chain.Clear();
			for (Transform t = transform; t != null; t = t.parent)
			{
				GameObject g = t.gameObject;
				if (!g.activeSelf) active = false;
				if (body == null)
					foreach (Component c in g.components)
						if (c is Rigidbody && !c.destroyed) { body = (Rigidbody)c; break; }
				chain.Add(t);
			}
			Vector3 pos = Vector3.zero, scale = Vector3.one;
			Quaternion rot = Quaternion.identity;
			for (int i = chain.Count - 1; i >= 0; i--)
			{
				Transform t = chain[i];
				pos = pos + rot * Vector3.Scale(scale, t.localPosition);
				rot = rot * t.localRotation;
				scale = Vector3.Scale(scale, t.localScale);
			}
			Vector3 size = Vector3.Scale(LocalSize, scale);
			Box b;
			b.center = pos + rot * Vector3.Scale(scale, LocalCenter);
			b.axisX = rot * Vector3.right;
			b.axisY = rot * Vector3.up;
			b.axisZ = rot * Vector3.forward;
			b.half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Vector3 LocalCenter { get { return m_Center; } }
		internal override Vector3 LocalSize { get { return m_Size; } }
	}

	/// <summary>An oriented box in world space: centre, unit axes and half extents along them.</summary>
	internal struct Box
	{
		public Vector3 center, axisX, axisY, axisZ, half;

		public Vector3 Axis(int i) { return i == 0 ? axisX : i == 1 ? axisY : axisZ; }
		public float Half(int i) { return i == 0 ? half.x : i == 1 ? half.y : half.z; }

		/// <summary>Half the size of the axis-aligned box around it.</summary>
		public Vector3 AabbExtents()
		{
			return new Vector3(
				Math.Abs(axisX.x) * half.x + Math.Abs(axisY.x) * half.y + Math.Abs(axisZ.x) * half.z,
				Math.Abs(axisX.y) * half.x + Math.Abs(axisY.y) * half.y + Math.Abs(axisZ.y) * half.z,
				Math.Abs(axisX.z) * half.x + Math.Abs(axisY.z) * half.y + Math.Abs(axisZ.z) * half.z);
		}

		/// <summary>Half the box's extent along a unit direction.</summary>
		public float Radius(Vector3 dir)
		{
			return Math.Abs(Vector3.Dot(axisX, dir)) * half.x + Math.Abs(Vector3.Dot(axisY, dir)) * half.y + Math.Abs(Vector3.Dot(axisZ, dir)) * half.z;
		}
	}
}
