/*
 * Reports the first car to pass through this trigger to the CheckPointObstacle on its parent
 * transform, once only; isHit is set before the report and is never cleared here.
 */
using UnityEngine;

public class ObstacleCheckPoint : MonoBehaviour
{
    [HideInInspector] public bool isHit;
    
    private CheckPointObstacle parent;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Car"))
        {
            return;
        }
        
        var vp = other.GetComponentInParent<VehicleParent>();
        if (vp == null)
        {
            return;
        }
        
        parent = transform.parent.GetComponent<CheckPointObstacle>();
        if (parent != null && !isHit)
        {
            isHit = true;
            parent.CheckpointHit(vp, this);
        }
    }
}
