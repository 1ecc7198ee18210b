// Stand-in for the engine's physics: Rigidbody integration with gravity and forces, contact reports; no collision solving.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public static partial class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal static readonly List<Rigidbody> Bodies = new List<Rigidbody>();

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Bodies.ToArray())
			{
				if (body.isActiveInScene)
				{
					body.Integrate(dt);
				}
			}
			ReportContacts();
		}
	}

	/// <summary>Integrates velocity (with gravity and the forces of the step) into the transform at each fixed step.</summary>
	public partial class Rigidbody : Component
	{
		private Vector3 force;
		private Vector3 torque;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 centerOfMass { get; set; }

		private const float MaxAngularVelocity = 7f;

		public Vector3 position
		{
			get => transform.position;
			set => transform.position = value;
		}

		public Quaternion rotation
		{
			get => transform.rotation;
			set => transform.rotation = value;
		}

		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		internal bool isActiveInScene => gameObject != null && gameObject.InScene && gameObject.activeInHierarchy;

		private void Awake() => Physics.Bodies.Add(this);

		private void OnDestroy() => Physics.Bodies.Remove(this);

		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);

		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			switch (mode)
			{
				case ForceMode.Force:
					force += f;
					break;
				case ForceMode.Acceleration:
					force += f * mass;
					break;
				case ForceMode.Impulse:
					velocity += f / mass;
					break;
				case ForceMode.VelocityChange:
					velocity += f;
					break;
			}
		}

		public void AddForceAtPosition(Vector3 f, Vector3 point, ForceMode mode = ForceMode.Force)
		{
			AddForce(f, mode);
			AddTorque(Vector3.Cross(point - worldCenterOfMass, f), mode);
		}

		public void AddTorque(Vector3 t) => AddTorque(t, ForceMode.Force);

		public void AddTorque(Vector3 t, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			switch (mode)
			{
				case ForceMode.Force:
					torque += t / mass;
					break;
				case ForceMode.Acceleration:
					torque += t;
					break;
				case ForceMode.Impulse:
					angularVelocity += t / mass;
					break;
				case ForceMode.VelocityChange:
					angularVelocity += t;
					break;
			}
		}

		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(t), mode);

		/// <summary>Moves the body; a kinematic body reports the move of the step as its velocity.</summary>
		public void MovePosition(Vector3 target)
		{
			if (isKinematic)
			{
				velocity = (target - transform.position) / Time.fixedDeltaTime;
			}
			transform.position = target;
		}

		public void MoveRotation(Quaternion target) => transform.rotation = target;
		public Vector3 GetPointVelocity(Vector3 point) => velocity + Vector3.Cross(angularVelocity, point - worldCenterOfMass);

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				force = torque = Vector3.zero;
				return;
			}
			Vector3 acceleration = force / mass + (useGravity ? Physics.gravity : Vector3.zero);
			velocity = (velocity + acceleration * dt) * Mathf.Clamp01(1f - drag * dt);
			angularVelocity = Vector3.ClampMagnitude((angularVelocity + torque * dt) * Mathf.Clamp01(1f - angularDrag * dt), MaxAngularVelocity);
			force = torque = Vector3.zero;

			Vector3 v = velocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			Vector3 w = angularVelocity;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			velocity = v;
			angularVelocity = w;

			transform.position += v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 1e-6f)
			{
				transform.rotation = Quaternion.AngleAxis(angle, w) * transform.rotation;
			}
		}
	}
}
