// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine): a body that collects the forces and
// torques it is given and is moved by them, gravity and drag at each fixed step (Physics.Simulate).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();
		/// <summary>PhysX's default cap on the spin (radians per second).</summary>
		const float MaxAngularVelocity = 7f;

		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		[SerializeField] float m_AngularDrag = 0.05f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;

		Vector3 _velocity, _angularVelocity;
		Vector3 _centerOfMass;
		bool _centerOfMassSet;
		// Collected since the last step: forces (N) and impulses (N s), torques and angular impulses, in world space.
		Vector3 _force, _impulse, _torque, _angularImpulse;

		internal Rigidbody() { all.Add(this); }
		internal override void OnRemoved() { all.Remove(this); }

		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }

		/// <summary>Local to the body (its position and rotation, not its scale); by default the colliders' centre.</summary>
		public Vector3 centerOfMass
		{
			get { return _centerOfMassSet ? _centerOfMass : MassBox().center; }
			set { _centerOfMass = value; _centerOfMassSet = true; }
		}
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddAngular(transform.rotation * torque, mode); }
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddLinear(force, mode);
			AddAngular(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// <summary>Velocity of the body's point at a world position (linear plus spin about the centre of mass).</summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return _velocity + Vector3.Cross(_angularVelocity, worldPoint - worldCenterOfMass);
		}

		void AddLinear(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: _force += f; break;
				case ForceMode.Acceleration: _force += f * m_Mass; break;
				case ForceMode.Impulse: _impulse += f; break;
				case ForceMode.VelocityChange: _impulse += f * m_Mass; break;
			}
		}
		void AddAngular(Vector3 t, ForceMode mode)
		{
			// Acceleration and VelocityChange ignore the inertia: they are turned into torques that give exactly that change.
			switch (mode)
			{
				case ForceMode.Force: _torque += t; break;
				case ForceMode.Acceleration: _torque += ApplyInertia(t); break;
				case ForceMode.Impulse: _angularImpulse += t; break;
				case ForceMode.VelocityChange: _angularImpulse += ApplyInertia(t); break;
			}
		}

		/// <summary>Box around the colliders that belong to this body, in the body's frame (position and rotation).</summary>
		internal Bounds MassBox()
		{
			Transform t = transform;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 origin = t.position;
			bool any = false;
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			foreach (Component c in t.Collect(typeof(Collider), true, false))
			{
				Collider col = (Collider)c;
				if (!col.enabled || col.isTrigger || col.attachedRigidbody != this) continue;
				Box b = col.WorldBox();
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = b.center + b.axisX * ((i & 1) == 0 ? -b.half.x : b.half.x)
						+ b.axisY * ((i & 2) == 0 ? -b.half.y : b.half.y) + b.axisZ * ((i & 4) == 0 ? -b.half.z : b.half.z);
					Vector3 p = inv * (corner - origin);
					if (!any) { lo = hi = p; any = true; }
					else { lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p); }
				}
			}
			if (!any) return new Bounds(Vector3.zero, Vector3.one);
			Bounds box = new Bounds();
			box.SetMinMax(lo, hi);
			return box;
		}

		/// <summary>Principal moments of a solid box of this body's mass (in the body's frame).</summary>
		Vector3 Inertia()
		{
			Vector3 s = MassBox().size;
			float k = Math.Max(m_Mass, 1e-6f) / 12f;
			return new Vector3(
				Math.Max(k * (s.y * s.y + s.z * s.z), 1e-6f),
				Math.Max(k * (s.x * s.x + s.z * s.z), 1e-6f),
				Math.Max(k * (s.x * s.x + s.y * s.y), 1e-6f));
		}
		Vector3 ApplyInertia(Vector3 worldVector)
		{
			Quaternion r = transform.rotation;
			return r * Vector3.Scale(Inertia(), Quaternion.Inverse(r) * worldVector);
		}

		/// <summary>One step: semi-implicit Euler on the collected forces, gravity and drag; moves the transform.</summary>
		internal void Integrate(float dt, Vector3 gravity)
		{
			Transform t = transform;
			float m = Math.Max(m_Mass, 1e-6f);
			Vector3 com = centerOfMass;
			Quaternion rot = t.rotation;
			Vector3 worldCom = t.position + rot * com;

			_velocity += _force * (dt / m) + _impulse / m;
			if (m_UseGravity) _velocity += gravity * dt;
			_velocity *= 1f / (1f + m_Drag * dt);

			Vector3 inertia = Inertia();
			Quaternion inv = Quaternion.Inverse(rot);
			Vector3 localTorque = inv * (_torque * dt + _angularImpulse);
			Vector3 localSpin = inv * _angularVelocity;
			localSpin += new Vector3(localTorque.x / inertia.x, localTorque.y / inertia.y, localTorque.z / inertia.z);
			_angularVelocity = rot * localSpin;
			_angularVelocity *= 1f / (1f + m_AngularDrag * dt);
			if (_angularVelocity.magnitude > MaxAngularVelocity) _angularVelocity = _angularVelocity.normalized * MaxAngularVelocity;

			worldCom += _velocity * dt;
			float spin = _angularVelocity.magnitude * dt;
			if (spin > 0f) rot = Normalized(Quaternion.AngleAxis(spin * Mathf.Rad2Deg, _angularVelocity) * rot);
			t.rotation = rot;
			t.position = worldCom - rot * com;
			ClearForces();
		}

		internal void ClearForces() { _force = _impulse = _torque = _angularImpulse = Vector3.zero; }

		static Quaternion Normalized(Quaternion q)
		{
			float n = (float)Math.Sqrt(Quaternion.Dot(q, q));
			return n > 0f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : Quaternion.identity;
		}
	}
}
