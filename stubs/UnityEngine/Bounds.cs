// Stand-in for the engine's Bounds: an axis-aligned box given by its centre and extents.
using System;

namespace UnityEngine
{
	[Serializable]
	public partial struct Bounds
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get => m_Center;
			set => m_Center = value;
		}

		public Vector3 extents
		{
			get => m_Extents;
			set => m_Extents = value;
		}

		public Vector3 size
		{
			get => m_Extents * 2f;
			set => m_Extents = value * 0.5f;
		}

		public Vector3 min => m_Center - m_Extents;
		public Vector3 max => m_Center + m_Extents;

		public bool Contains(Vector3 point) =>
			point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;

		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

		public void SetMinMax(Vector3 newMin, Vector3 newMax)
		{
			m_Extents = (newMax - newMin) * 0.5f;
			m_Center = newMin + m_Extents;
		}

		public Vector3 ClosestPoint(Vector3 point) => Vector3.Min(Vector3.Max(point, min), max);

		/// <summary>Entry distance of a ray into the box (0 when it starts inside), or false if it misses.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			float enter = 0f, exit = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = ray.origin[axis], direction = ray.direction[axis];
				float low = min[axis], high = max[axis];
				if (Math.Abs(direction) < 1e-9f)
				{
					if (origin < low || origin > high)
					{
						return false;
					}
					continue;
				}
				float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
				if (enter > exit)
				{
					return false;
				}
			}
			distance = enter;
			return true;
		}

		public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

		/// <summary>The world-space box around a local box seen through a transform.</summary>
		internal static Bounds FromLocal(Transform transform, Vector3 localCenter, Vector3 localSize)
		{
			// Unity's Bounds has no such member. Starting from the transformed centre, the box
			// grows around the eight transformed corners; bits 0, 1 and 2 of i choose the sign on
			// x, y and z, so i = 5 gives (+x, -y, +z).
			var result = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
			Vector3 half = localSize * 0.5f;
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				result.Encapsulate(transform.TransformPoint(localCenter + corner));
			}
			return result;
		}

		public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
	}
}
