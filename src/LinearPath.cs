using UnityEngine;

/// <summary>
/// A path of straight segments through a list of points. A point on it is found by a fraction of its
/// length (0 = first point, 1 = last point, or the first again when the path is looped back).
/// </summary>
public class LinearPath
{
	public Vector3[] points;

	// Path length from the first point up to each point; the extra last entry closes the loop
	private float[] distances;

	public LinearPath(Vector3[] points)
	{
		this.points = points;
	}

	/// <summary>
	/// Number of points
	/// </summary>
	public int Length
	{
		get { return points.Length; }
	}

	/// <summary>
	/// Measures the segments; call again after moving the points
	/// </summary>
	public void InitDistances()
	{
		distances = new float[points.Length + 1];
		for (int i = 1; i < points.Length; i++)
		{
			distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
		}

		if (points.Length > 0)
		{
			distances[points.Length] = distances[points.Length - 1] + Vector3.Distance(points[points.Length - 1], points[0]);
		}
	}

	/// <summary>
	/// Length from the first point to the last
	/// </summary>
	public float GetTotalDistance()
	{
		EnsureDistances();
		return points.Length > 0 ? distances[points.Length - 1] : 0f;
	}

	/// <summary>
	/// The point at the given fraction of the path. With loop the path runs on from the last point back to
	/// the first and the fraction wraps around; with evenSegments every segment takes an equal share of the
	/// fraction instead of a share by its length.
	/// </summary>
	public Vector3 GetPointOnPath(float percentage, bool loop, bool evenSegments)
	{
		if (points.Length == 0)
		{
			return Vector3.zero;
		}
		if (points.Length == 1)
		{
			return points[0];
		}

		EnsureDistances();

		int segmentCount = loop ? points.Length : points.Length - 1;
		percentage = loop ? Mathf.Repeat(percentage, 1f) : Mathf.Clamp01(percentage);

		int segment;
		float t;

		if (evenSegments)
		{
			float position = percentage * segmentCount;
			segment = Mathf.Min(Mathf.FloorToInt(position), segmentCount - 1);
			t = position - segment;
		}
		else
		{
			float totalDistance = distances[segmentCount];
			if (totalDistance <= 0f)
			{
				return points[0];
			}

			float distance = percentage * totalDistance;
			segment = 0;
			while (segment < segmentCount - 1 && distances[segment + 1] < distance)
			{
				segment++;
			}

			float segmentLength = distances[segment + 1] - distances[segment];
			t = segmentLength > 0f ? (distance - distances[segment]) / segmentLength : 0f;
		}

		Vector3 from = points[segment];
		Vector3 to = points[(segment + 1) % points.Length];
		return Vector3.Lerp(from, to, t);
	}

	private void EnsureDistances()
	{
		if (distances == null || distances.Length != points.Length + 1)
		{
			InitDistances();
		}
	}
}
