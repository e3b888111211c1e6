using UnityEngine;

/// <summary>
/// The ball's spin: a collision gives the ball the spin of rolling along the contact surface, which
/// turns the ball and fades with the angular drag.
/// </summary>
public class BallPhysics : MonoBehaviour
{
    [SerializeField]
    private float radius = 0.1f;
    [SerializeField]
    private float angularDrag = 0.05f;

    public Vector3 AngularVelocity;

    private void FixedUpdate()
    {
        if (AngularVelocity == Vector3.zero)
        {
            return;
        }
        transform.Rotate(AngularVelocity * (Mathf.Rad2Deg * Time.fixedDeltaTime), Space.World);
        AngularVelocity *= Mathf.Clamp01(1f - angularDrag);
    }

    public void ResolveCollision(Vector3 velocity, Vector3 normal, float angularDragFactor)
    {
        Vector3 tangentVelocity = velocity - Vector3.Project(velocity, normal);
        AngularVelocity = Vector3.Cross(normal, tangentVelocity) * (angularDragFactor / radius);
    }
}
