/*
 * Turns this object every frame to face the opposite wheel's transform.
 */
using UnityEngine;

public class AxleFx : MonoBehaviour {

    [SerializeField]
    Transform OppositeWheel;

    void Update()
    {
        transform.LookAt(OppositeWheel);
    }
}
