/*
 * Marks a sphere of Radius around this transform; the boundary counts as inside.
 */
using UnityEngine;

public class CameraDeadZone : MonoBehaviour
{
    public float Radius;

    public bool IsInArea(Vector3 position)
    {
        return Vector3.Distance(transform.position, position) <= Radius;
    }
}
