// Stand-in for the engine's collision reports (Collision, ContactPoint), which hosts and tests build and send.
namespace UnityEngine
{
	public partial struct ContactPoint
	{
		/// <summary>
		/// Unity's ContactPoint has no public constructor like this one.
		/// </summary>
		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation = 0f)
		{
			this.point = point;
			this.normal = normal;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
			this.separation = separation;
		}

		public Vector3 point { get; }
		public Vector3 normal { get; }
		public Collider thisCollider { get; }
		public Collider otherCollider { get; }
		public float separation { get; }
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receive: the other collider and the contacts.</summary>
	public partial class Collision
	{
		public Collision(Collider collider, ContactPoint[] contacts, Vector3 relativeVelocity, Vector3 impulse = default)
		{
			this.collider = collider;
			this.contacts = contacts ?? new ContactPoint[0];
			this.relativeVelocity = relativeVelocity;
			this.impulse = impulse;
		}

		public Collider collider { get; }
		public ContactPoint[] contacts { get; }
		public Vector3 relativeVelocity { get; }
		public Vector3 impulse { get; }
		/// <summary>
		/// Unity prefers the hit rigidbody's object and transform when there is one; these always
		/// use the collider's.
		/// </summary>
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => collider != null ? collider.transform : null;
	}
}
