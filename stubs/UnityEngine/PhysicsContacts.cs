// Stand-in for the engine's contact reports: trigger and collision messages from overlapping shapes, without solving.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics
	{
		internal static readonly List<Collider> Colliders = new List<Collider>();

		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// After each step: every solid collider of a moving body that overlaps another collider (the nearest point of
		/// the other's shape lies in its own) sends OnTriggerEnter to both sides for a trigger, else OnCollisionEnter
		/// (then OnCollisionStay) to the body. Kinematic bodies get no collisions; ignored pairs get nothing.
		/// </summary>
		internal static void ReportContacts()
		{
			var now = new HashSet<(Collider, Collider)>();
			var shapes = Colliders.Where(c => c.isActiveInScene && c.TryGetLocalBox(out _, out _)).Select(c => (c, c.attachedRigidbody)).ToArray();
			foreach (var (own, body) in shapes)
			{
				if (own.isTrigger || body == null || !body.isActiveInScene)
				{
					continue;
				}
				Vector3 center = own.bounds.center;
				foreach (var (other, otherBody) in shapes)
				{
					Vector3 point = other.ClosestPoint(center);
					if (otherBody == body || (!other.isTrigger && body.isKinematic) || ignoredPairs.Contains((own, other)) || (own.ClosestPoint(point) - point).sqrMagnitude > 1e-6f)
					{
						continue;
					}
					now.Add((own, other));
					bool entered = !touching.Contains((own, other));
					if (other.isTrigger)
					{
						if (entered)
						{
							Send(other.gameObject, "OnTriggerEnter", own);
							Send(body.gameObject, "OnTriggerEnter", other);
						}
						continue;
					}
					Vector3 normal = center - point;
					normal = normal.sqrMagnitude > 1e-8f ? normal.normalized : (center - other.bounds.center).normalized;
					var contact = new ContactPoint(point, normal, own, other);
					Vector3 relative = body.velocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
					Send(body.gameObject, entered ? "OnCollisionEnter" : "OnCollisionStay", new Collision(other, new[] { contact }, relative));
				}
			}
			touching = now;
		}

		private static void Send(GameObject target, string message, object argument)
		{
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
			{
				PlayerLoop.Call(behaviour, message, argument);
			}
		}
	}

	public partial class Collider
	{
		private void Awake() => Physics.Colliders.Add(this);

		private void OnDestroy() => Physics.Colliders.Remove(this);
	}
}
