/*
 * Turns the world positions of the assigned transforms into a LinearPath once in Awake, and
 * answers grind queries against it. Direction and Percentage use only the first and last points,
 * treating the rail as a straight line. ReachedEnd tracks the distance to an end point between
 * calls, and EndGrind resets that tracking.
 */
using UnityEngine;

public class Rail : MonoBehaviour
{
    /// <summary>
    /// Read only in Awake; moving these transforms later doesn't change the path.
    /// </summary>
    [SerializeField] private Transform[] transforms;
    [SerializeField] public Collider myCollider;
    
    private LinearPath path;
    private float currentMagnitude;
    private float lastMagnitude = float.MaxValue;
    
    private void Awake()
    {
        var points = new Vector3[transforms.Length];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = transforms[i].position;
        }

        path = new LinearPath(points);
        path.InitDistances();
    }

    public Vector3 Direction()
    {
        // Points from the last point toward the first.
        var direction = path.points[0] - path.points[path.points.Length - 1];
        return direction.normalized;
    }

    public Vector3 Perpendicular()
    {
        var forward = path.points[0];
        var back = path.points[path.points.Length - 1];
        var cross = Vector3.Cross(forward, back);
        return cross.normalized;
    }

    public float Distance()
    {
        return path.GetTotalDistance();
    }

    public Vector3 PointOnRail(float percentage)
    {
        return path.GetPointOnPath(percentage, false, false);
    }

    /// <summary>
    /// Projects the point onto the line from first to last point and returns its distance from the
    /// first point over the rail length; with ends at (0,0,0) and (10,0,0), the point (3,2,0) gives
    /// 0.3. The result is never negative, because it is a magnitude ratio.
    /// </summary>
    public float Percentage(Vector3 point)
    {
        var initial = path.points[0];
        var final = path.points[path.points.Length - 1];
        var inverseProjected = Vector3.Project(initial-point, Direction());
        var projected = initial - inverseProjected;
        
        var dist = (initial - final).magnitude;
        var distToPoint = (initial - projected).magnitude;
        
        return distToPoint / dist;
    }

    /// <summary>
    /// Returns true on the first call where the squared distance to the chosen end grows compared
    /// with the previous call; until EndGrind resets it, the stored minimum carries over between
    /// calls.
    /// </summary>
    public bool ReachedEnd(bool direction, Vector3 point)
    {
        var destination = direction ? path.points[0] : path.points[path.Length - 1];

        currentMagnitude = (point - destination).sqrMagnitude;
        if (currentMagnitude > lastMagnitude)
        {
            return true;
        }

        lastMagnitude = currentMagnitude;
        return false;
    }
    
    public void EndGrind()
    {
        lastMagnitude = float.MaxValue;
    }

    private void OnDrawGizmos()
    {
        if (path != null)
        {
            if (path.points != null)
            {
                foreach (var point in path.points)
                {
                    Gizmos.DrawSphere(point, 1);
                }
            }
        }
    }
}
