// Stand-in for the engine's colliders: simple shapes that the physics queries test against (no collision solving).
using System;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The body that moves this collider: on its own object or a parent.</summary>
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

		/// <summary>World-space box around the shape.</summary>
		public Bounds bounds => TryGetLocalBox(out Vector3 center, out Vector3 size) ? Bounds.FromLocal(transform, center, size) : new Bounds(transform.position, Vector3.zero);

		internal bool isActiveInScene => enabled && gameObject != null && gameObject.InScene && gameObject.activeInHierarchy && !destroyed;

		/// <summary>The shape as a box in local space; false when there is no shape to test.</summary>
		internal virtual bool TryGetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = size = Vector3.zero;
			return false;
		}

		public Vector3 ClosestPoint(Vector3 position)
		{
			if (!TryGetLocalBox(out Vector3 center, out Vector3 size))
			{
				return position;
			}
			Vector3 local = transform.InverseTransformPoint(position) - center;
			Vector3 half = size * 0.5f;
			// SphereCollider and CapsuleCollider do not override this, so the point is clamped to
			// their local box: for a unit-scale sphere of radius 0.5 at the origin, a query at (5,
			// 5, 0) returns the corner (0.5, 0.5, 0), where Unity returns about (0.35, 0.35, 0) on
			// the sphere.
			local = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
			return transform.TransformPoint(local + center);
		}

		/// <summary>Sweeps a sphere of the given radius (0 for a ray) from origin along a unit direction.</summary>
		internal virtual bool Sweep(Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			if (!TryGetLocalBox(out Vector3 center, out Vector3 size))
			{
				return false;
			}
			float length = Math.Min(maxDistance, 1e6f);
			Vector3 scale = transform.lossyScale;
			Vector3 inflate = new Vector3(radius / Math.Max(Math.Abs(scale.x), 1e-6f), radius / Math.Max(Math.Abs(scale.y), 1e-6f), radius / Math.Max(Math.Abs(scale.z), 1e-6f));
			Vector3 localStart = transform.InverseTransformPoint(origin);
			Vector3 localEnd = transform.InverseTransformPoint(origin + direction * length);
			Vector3 localDirection = localEnd - localStart;
			var box = new Bounds(center, size + inflate * 2f);
			if (!box.IntersectRay(new Ray(localStart, localDirection), out float localDistance) || (localDistance <= 0f && radius <= 0f))
			{
				return false;
			}
			float fraction = localDistance / Math.Max(localDirection.magnitude, 1e-9f);
			if (fraction > 1f)
			{
				return false;
			}
			Vector3 localHit = localStart + localDirection.normalized * localDistance;
			Vector3 surface = ClosestPoint(transform.TransformPoint(localHit));
			Vector3 normal = LocalBoxNormal(localHit - center, size * 0.5f + inflate);
			hit = new RaycastHit(this, surface, transform.rotation * Vector3.Scale(normal, new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z)).normalized, fraction * length);
			return true;
		}

		/// <summary>True when the shape reaches within radius of the point.</summary>
		internal virtual bool Overlaps(Vector3 point, float radius) =>
			TryGetLocalBox(out _, out _) && (ClosestPoint(point) - point).sqrMagnitude <= radius * radius;

		private static Vector3 LocalBoxNormal(Vector3 p, Vector3 half)
		{
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float d = Math.Abs(p[i]) / Math.Max(half[i], 1e-6f);
				if (d > best)
				{
					best = d;
					axis = i;
				}
			}
			Vector3 normal = Vector3.zero;
			normal[axis] = p[axis] >= 0f ? 1f : -1f;
			return normal;
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool TryGetLocalBox(out Vector3 boxCenter, out Vector3 boxSize)
		{
			boxCenter = center;
			boxSize = size;
			return true;
		}
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		private float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool TryGetLocalBox(out Vector3 boxCenter, out Vector3 boxSize)
		{
			boxCenter = center;
			boxSize = Vector3.one * radius * 2f;
			return true;
		}

		internal override bool Overlaps(Vector3 point, float range) => (transform.TransformPoint(center) - point).magnitude <= worldRadius + range;

		internal override bool Sweep(Vector3 origin, Vector3 direction, float castRadius, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			Vector3 c = transform.TransformPoint(center);
			float r = worldRadius + castRadius;
			Vector3 toOrigin = origin - c;
			float b = Vector3.Dot(toOrigin, direction);
			float q = toOrigin.sqrMagnitude - r * r;
			float distance;
			if (q <= 0f)
			{
				if (castRadius <= 0f)
				{
					return false;
				}
				distance = 0f;
			}
			else
			{
				float discriminant = b * b - q;
				if (b > 0f || discriminant < 0f)
				{
					return false;
				}
				distance = -b - (float)Math.Sqrt(discriminant);
			}
			if (distance > maxDistance)
			{
				return false;
			}
			Vector3 normal = (origin + direction * distance - c).normalized;
			hit = new RaycastHit(this, c + normal * worldRadius, normal, distance);
			return true;
		}
	}

	public partial class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		/// <summary>The capsule's axis: 0 = X, 1 = Y, 2 = Z.</summary>
		public int direction { get; set; } = 1;

		/// <summary>Tested as the box around the capsule.</summary>
		internal override bool TryGetLocalBox(out Vector3 boxCenter, out Vector3 boxSize)
		{
			boxCenter = center;
			boxSize = Vector3.one * radius * 2f;
			boxSize[direction] = Math.Max(height, radius * 2f);
			return true;
		}
	}

	/// <summary>Tested as the box around its mesh; no mesh (or a blank one) means no shape.</summary>
	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override bool TryGetLocalBox(out Vector3 boxCenter, out Vector3 boxSize)
		{
			boxCenter = boxSize = Vector3.zero;
			if (sharedMesh == null || sharedMesh.bounds.size == Vector3.zero)
			{
				return false;
			}
			boxCenter = sharedMesh.bounds.center;
			boxSize = sharedMesh.bounds.size;
			return true;
		}
	}
}
