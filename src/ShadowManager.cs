using UnityEngine;

/// <summary>
/// The ball's blob shadow, kept on the ground under the ball while enabled.
/// </summary>
public class ShadowManager : MonoBehaviour
{
    [SerializeField]
    private Transform ball;
    [SerializeField]
    private LayerMask groundLayer;
    [SerializeField]
    private float maxDistance = 20f;

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        RaycastHit hit;
        if (Physics.Raycast(ball.position, Vector3.down, out hit, maxDistance, groundLayer))
        {
            transform.position = hit.point + hit.normal * 0.01f;
        }
    }
}
